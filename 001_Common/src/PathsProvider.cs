using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// Where the files of an entity type are kept: a folder named after the type under the working
    /// directory, one file an entity, with the type name as extension (an "l" added when locked).
    /// </summary>
    public static class PathsProvider
    {
        /// <summary>
        /// E.g. "\Filter" for Filter; callers put the working directory in front.
        /// </summary>
        public static string GetRelativeDir<T>()
        {
            return Path.DirectorySeparatorChar + typeof(T).Name;
        }

        public static string GetAbsoluteDir<T>()
        {
            return Environment.CurrentDirectory + GetRelativeDir<T>();
        }

        /// <summary>
        /// E.g. ".filter" for Filter.
        /// </summary>
        public static string GetExtension<T>()
        {
            return "." + typeof(T).Name.ToLowerInvariant();
        }

        /// <summary>
        /// The extension of the files of a locked pack, e.g. ".filterl".
        /// </summary>
        public static string GetExtensionLocked<T>()
        {
            return GetExtension<T>() + "l";
        }
    }
}
