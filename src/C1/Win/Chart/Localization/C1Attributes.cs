using System.ComponentModel;

namespace C1.Win.Chart.Localization
{
    /// <summary>
    /// A description shown by property grids; the key names the text.
    /// </summary>
    internal class C1DescriptionAttribute : DescriptionAttribute
    {
        public C1DescriptionAttribute(string key, string text)
            : base(text)
        {
        }
    }

    /// <summary>
    /// A property grid category.
    /// </summary>
    internal class C1CategoryAttribute : CategoryAttribute
    {
        public C1CategoryAttribute(string name)
            : base(name)
        {
        }
    }
}
