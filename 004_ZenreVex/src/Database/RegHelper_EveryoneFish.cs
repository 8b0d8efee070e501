using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// For hands processed without the statistics: nobody counts as a regular.
    /// </summary>
    public class RegHelper_EveryoneFish : IRegHelper
    {
        public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption)
        {
            return false;
        }
    }
}
