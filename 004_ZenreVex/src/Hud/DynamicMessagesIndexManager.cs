/*
 * Counts messages per table window handle. The first call for a handle returns 1 and each later
 * call returns one more. The counts sit in a static dictionary that every caller shares, and
 * nothing here resets them.
 */
namespace ZenreVex.Hud
{
    using System;
    using System.Collections.Generic;

    public class DynamicMessagesIndexManager
    {
        private static readonly Dictionary<IntPtr, int> indices = new Dictionary<IntPtr, int>();

        public static int GetIndexOnTable(IntPtr tableHwnd)
        {
            if (!indices.ContainsKey(tableHwnd))
            {
                indices.Add(tableHwnd, 1);
                return 1;
            }

            indices[tableHwnd]++;
            return indices[tableHwnd];
        }
    }
}
