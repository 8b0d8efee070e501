using System;
using System.Text;
using ZenreVex.Common;
using ZenreVex.Database;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// The first message the side software sent for the hand's game.
        /// </summary>
        public bool IsStartupDynamicHand;

        /// <summary>
        /// Reads the hand history the caption tool sends while a hand is played, and processes it;
        /// null when it cannot be read or processed (the cause is logged). The room's own format
        /// shows nowhere in the code, so only the format FromHandHistory reads is taken.
        /// </summary>
        public static Hand FromPartyPokerDynamicHhOrCatch(string hh, IRegHelper regHelper, IntPtr tableHwnd)
        {
            try
            {
                var hand = FromHandHistory(new StringBuilder(hh));
                hand.TableHwnd = tableHwnd;
                return hand.Process(regHelper);
            }
            catch (Exception e)
            {
                LogSessions.Hud.LogExceptionUnique("in Hand.FromPartyPokerDynamicHhOrCatch\n" + hh, e);
                return null;
            }
        }
    }
}
