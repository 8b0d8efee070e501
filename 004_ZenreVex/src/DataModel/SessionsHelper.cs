using System;
using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's playing sessions: hands less than MaxInactiveIntervalInSession apart belong to
    /// one session.
    /// </summary>
    public static class SessionsHelper
    {
        public static readonly TimeSpan MaxInactiveIntervalInSession = TimeSpan.FromMinutes(30);

        /// <summary>
        /// The hands split into sessions; the hands must come in date order.
        /// </summary>
        public static List<List<ReportHandData>> GetSessions(IEnumerable<ReportHandData> hands)
        {
            var sessions = new List<List<ReportHandData>>();
            List<ReportHandData> current = null;
            DateTime lastPlayed = DateTime.MinValue;
            foreach (ReportHandData hand in hands)
            {
                if (current == null || hand.Date - lastPlayed > MaxInactiveIntervalInSession)
                {
                    current = new List<ReportHandData>();
                    sessions.Add(current);
                }

                current.Add(hand);
                lastPlayed = hand.Date;
            }

            return sessions;
        }
    }
}
