/*
 * Holds the message kind, game number, table window handle and raw text of a hand history message.
 */
namespace ZenreVex.Hud
{
    using System;

    public class DynamicHandHistoryMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }

        public long GameNumber { get; set; }

        public IntPtr TableHwnd { get; set; }

        public string OriginalMessage { get; set; }
    }
}
