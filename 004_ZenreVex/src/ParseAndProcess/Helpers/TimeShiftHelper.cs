using System;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public static class TimeShiftHelper
    {
        /// <summary>
        /// The date a hand history gives, as local time. The one format read here (WPN text from
        /// WPNHandToHhConverter) is written in local time already, so no room is shifted.
        /// </summary>
        public static DateTime GetShifted(DateTime date, Rooms room)
        {
            return date;
        }
    }
}
