using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The stats worked out from the hand being played rather than from the stored statistics.
    /// </summary>
    public enum SystemStats
    {
        Stacksize = 0,
        EffStacksize = 1,
        EffStacksizeVsHero = 2
    }

    /// <summary>
    /// A stats table cell that shows a stat of the hand being played (see SystemStats).
    /// </summary>
    [ProtoContract]
    public class SystemStatCellContent : StatCellContent
    {
        [ProtoMember(1)]
        public SystemStats Stat { get; set; }
    }
}
