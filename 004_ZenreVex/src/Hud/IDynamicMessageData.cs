namespace ZenreVex.Hud
{
    using System;

    /// <summary>
    /// One message from the side software, tied to a game number and a table window handle.
    /// </summary>
    public interface IDynamicMessageData
    {
        DynamicMessageTypes Type { get; set; }

        long GameNumber { get; set; }

        IntPtr TableHwnd { get; set; }

        string OriginalMessage { get; set; }
    }
}
