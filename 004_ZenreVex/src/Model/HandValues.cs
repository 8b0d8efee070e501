using System;

namespace ZenreVex.Model
{
    /// <summary>
    /// What pocket cards hold on a street, as HandValueEvaluator finds it: one made-hand value,
    /// plus the draws before the river. A filter cell matches a hand sharing any of its flags.
    /// </summary>
    [Flags]
    public enum HandValues
    {
        None = 0,
        HighCard = 1 << 0,
        /// <summary>A pocket pair below every board card.</summary>
        Underpair = 1 << 1,
        BottomPair = 1 << 2,
        /// <summary>A pair with a board card that is neither highest nor lowest, or a pocket pair between them.</summary>
        MiddlePair = 1 << 3,
        TopPair = 1 << 4,
        Overpair = 1 << 5,
        /// <summary>The pair is the board's own; only with the board counted.</summary>
        PairOnBoard = 1 << 6,
        TwoPair = 1 << 7,
        /// <summary>Three of a kind with a pair on the board (TripsTypes.Trips).</summary>
        Trips = 1 << 8,
        /// <summary>Three of a kind with a pocket pair (TripsTypes.Set).</summary>
        Set = 1 << 9,
        Straight = 1 << 10,
        Flush = 1 << 11,
        FullHouse = 1 << 12,
        Quads = 1 << 13,
        StraightFlush = 1 << 14,
        FlushDraw = 1 << 15,
        BackdoorFlushDraw = 1 << 16,
        /// <summary>An open-ended straight draw, or two gutshots.</summary>
        StraightDraw = 1 << 17,
        Gutshot = 1 << 18
    }
}
