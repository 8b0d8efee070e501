using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Common
{
    /// <summary>
    /// Reads a string of a generated resource class (T) by its key, e.g. a key made from an enum
    /// value.
    /// </summary>
    public static class PropertiesHelper<T>
    {
        private static readonly BindingFlags StaticMembers = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

        /// <summary>
        /// Null when the class has no string of this key.
        /// </summary>
        public static string GetValue(string key)
        {
            var resourceManager = (ResourceManager) typeof(T).GetProperty("ResourceManager", StaticMembers).GetValue(null);
            var culture = (CultureInfo) typeof(T).GetProperty("Culture", StaticMembers)?.GetValue(null);
            return resourceManager.GetString(key, culture);
        }
    }
}
