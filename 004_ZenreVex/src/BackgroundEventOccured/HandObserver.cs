using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.BackgroundEventOccured
{
    /// <summary>
    /// Tells of each hand that the program stores while it runs (the auto-import, which is not in
    /// the code yet, would raise it).
    /// </summary>
    public class HandObserver
    {
        public static HandObserver I { get; } = new HandObserver();

        public event Action<Hand> HandAdded;
    }
}
