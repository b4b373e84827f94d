// Stand-in for the licensing library, which cannot be had here. It finds no licence and always
// refuses; no key, setting or date makes it pass.
using System;

namespace C1.Util.Licensing
{
    /// <summary>
    /// Checks the licence of a component.
    /// </summary>
    internal static class ProviderInfo
    {
        /// <summary>Validates the licence of a type; this stand-in always refuses.</summary>
        public static bool Validate(Type type, object instance)
        {
            return false;
        }
    }
}
