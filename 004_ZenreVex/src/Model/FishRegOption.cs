using ProtoBuf;
using ZenreVex.Database;

namespace ZenreVex.Model
{
    /// <summary>
    /// When a player of a game type counts as a regular: he plays no more hands than MaxVpip and
    /// raises preflop at least MinPfr (both in percent of his hands).
    /// </summary>
    [ProtoContract]
    public class FishRegOption
    {
        [ProtoMember(1)]
        public double MaxVpip = 30;

        [ProtoMember(2)]
        public double MinPfr = 10;

        public bool IsReg(BaseStats stats)
        {
            return stats.Vpip <= MaxVpip && stats.Pfr >= MinPfr;
        }
    }
}
