/*
 * Holds the players list's cash and tournament filters as protobuf-serialized ranges, one for each
 * figure, each unbounded at first. IsDefault on either filter asks PlayersFilterRanges whether
 * every range still runs from negative to positive infinity.
 */
using System.Linq;
using ProtoBuf;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list's cash filter: each figure of a player must lie in its range. The default
    /// ranges take every value.
    /// </summary>
    [ProtoContract]
    public class PlayersCashFilter
    {
        /// <summary>
        /// The ProtoMember numbers fix the stored layout. Renumbering or reusing one changes how
        /// filters that were already saved are read back.
        /// </summary>
        [ProtoMember(1)] public Range HandsRange = PlayersFilterRanges.All;
        [ProtoMember(2)] public Range VpipRange = PlayersFilterRanges.All;
        [ProtoMember(3)] public Range PfrRange = PlayersFilterRanges.All;
        [ProtoMember(4)] public Range WonRange = PlayersFilterRanges.All;
        [ProtoMember(5)] public Range WonEvRange = PlayersFilterRanges.All;
        [ProtoMember(6)] public Range WinRateRange = PlayersFilterRanges.All;
        [ProtoMember(7)] public Range EvWinRateRange = PlayersFilterRanges.All;
        [ProtoMember(8)] public Range WonFromHeroRange = PlayersFilterRanges.All;

        public bool IsDefault()
        {
            return PlayersFilterRanges.AreAll(HandsRange, VpipRange, PfrRange, WonRange, WonEvRange, WinRateRange, EvWinRateRange, WonFromHeroRange);
        }
    }

    /// <summary>
    /// The tournament filter of the players list; ROI in percent.
    /// </summary>
    [ProtoContract]
    public class PlayersTournametnsFilter
    {
        /// <summary>
        /// Numbered on its own from 1, since this is a separate contract from the cash filter.
        /// </summary>
        [ProtoMember(1)] public Range HandsRange = PlayersFilterRanges.All;
        [ProtoMember(2)] public Range VpipRange = PlayersFilterRanges.All;
        [ProtoMember(3)] public Range PfrRange = PlayersFilterRanges.All;
        [ProtoMember(4)] public Range WonRange = PlayersFilterRanges.All;
        [ProtoMember(5)] public Range RoiRange = PlayersFilterRanges.All;
        [ProtoMember(6)] public Range TournamentsCountRange = PlayersFilterRanges.All;

        public bool IsDefault()
        {
            return PlayersFilterRanges.AreAll(HandsRange, VpipRange, PfrRange, WonRange, RoiRange, TournamentsCountRange);
        }
    }

    internal static class PlayersFilterRanges
    {
        /// <summary>
        /// A new range on each read, from negative to positive infinity.
        /// </summary>
        public static Range All => new Range(double.NegativeInfinity, double.PositiveInfinity);

        public static bool AreAll(params Range[] ranges)
        {
            // Only exact infinite bounds count. A range of -infinity to 1e300 is not default, even
            // though it takes every usual value. With no ranges given, All gives true.
            return ranges.All(x => double.IsNegativeInfinity(x.Left) && double.IsPositiveInfinity(x.Right));
        }
    }
}
