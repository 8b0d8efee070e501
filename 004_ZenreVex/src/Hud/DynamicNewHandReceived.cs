using System;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Published once a game number, the first time any feed brings a hand of it.
    /// </summary>
    public class DynamicNewHandReceived : CompositePresentationEvent<DynamicHandData>
    {
    }

    public class DynamicHandData
    {
        public long GameNumber;

        public Rooms Room;

        public IntPtr TableHwnd;

        public SideSoftware SideSoftware;

        public DynamicHandData(long gameNumber, Rooms room, IntPtr tableHwnd, SideSoftware sideSoftware)
        {
            GameNumber = gameNumber;
            Room = room;
            TableHwnd = tableHwnd;
            SideSoftware = sideSoftware;
        }
    }
}
