using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A condition on a player's stat: the value of the stat of filter FilterId lies in Range.
    /// </summary>
    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public Range Range;

        /// <summary>
        /// E.g. "VPIP: 20 - 30"; the filter must exist.
        /// </summary>
        public string GetDescription()
        {
            return $"{FilterId.GetFilter().Name}: {Range.Left} - {Range.Right}";
        }
    }
}
