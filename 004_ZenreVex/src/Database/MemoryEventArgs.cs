using System;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells that the information held in memory about an entity (an alias's players) was updated.
    /// </summary>
    public class MemoryEventArgs : EventArgs
    {
    }
}
