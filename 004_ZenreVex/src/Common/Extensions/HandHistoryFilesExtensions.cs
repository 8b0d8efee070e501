using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenreVex.Common.Extensions
{
    public static class HandHistoryFilesExtensions
    {
        /// <summary>
        /// The files with the extension of hand-history files (.txt), or null for null.
        /// </summary>
        public static IEnumerable<string> WithHandHistoryFilesExtensions(this IEnumerable<string> files)
        {
            return files?.Where(x => string.Equals(Path.GetExtension(x), ".txt", StringComparison.OrdinalIgnoreCase));
        }
    }
}
