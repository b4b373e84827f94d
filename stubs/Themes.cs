// Stand-in for the theming library, which cannot be had here. A theme is a dictionary of property
// names to values; applying it sets each writable property of the target named by a key.
using System.Collections.Generic;

namespace C1.Win.Themes.Shared
{
    /// <summary>
    /// A control that takes themes.
    /// </summary>
    public interface IC1ThemeControl
    {
        /// <summary>Applies a theme; null resets to the defaults.</summary>
        void ThemeChanged(object theme);
    }
}

namespace C1.Win
{
    /// <summary>
    /// Applies a theme to objects.
    /// </summary>
    internal class ThemeApplier
    {
        private IDictionary<string, object> _theme;

        public ThemeApplier(object theme)
        {
            _theme = theme as IDictionary<string, object> ?? new Dictionary<string, object>();
        }

        /// <summary>Sets each writable property of the target that the theme names.</summary>
        public void ApplyThemeToObject(object target)
        {
            foreach (var p in target.GetType().GetProperties())
            {
                if (p.CanWrite && _theme.ContainsKey(p.Name))
                    p.SetValue(target, _theme[p.Name], null);
            }
        }
    }
}
