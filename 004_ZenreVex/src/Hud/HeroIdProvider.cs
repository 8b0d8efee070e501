using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Which hero's figures the vs-hero statistics show at a table: 1 when a hero sits there,
    /// 0 (all) when not, as FilterChecker counts them.
    /// </summary>
    public class HeroIdProvider
    {
        public byte GetHeroId(ParseAndProcess.Hand hand)
        {
            return (byte)(hand.HasHero ? 1 : 0);
        }
    }
}
