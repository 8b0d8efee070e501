using System;
using Common;
using ProtoBuf;

namespace ZenreVex
{
    /// <summary>
    /// A closed interval of doubles; Right may be infinity. Stored with protobuf-net, so the
    /// member numbers must stay.
    /// </summary>
    [ProtoContract]
    public class Range : IEquatable<Range>
    {
        [ProtoMember(1)]
        public double Left { get; set; }

        [ProtoMember(2)]
        public double Right { get; set; }

        public Range()
        {
        }

        public Range(double left, double right)
        {
            Left = left;
            Right = right;
        }

        public static Range ZeroToInf => new Range(0, double.PositiveInfinity);

        public static readonly Range ZeroToInfInstance = ZeroToInf;

        public static Range ZeroTo100 => new Range(0, 100);

        public static Range FromPoint(double point)
        {
            return new Range(point, point);
        }

        public bool IsZeroToInf => Left.IsAlmostZero() && double.IsPositiveInfinity(Right);

        public bool IsFrom2To10 => Left.IsAlmostEqual(2) && Right.IsAlmostEqual(10);

        public bool IsAlmostPoint => Left.IsAlmostEqual(Right);

        public bool Contains(double value, double inaccuracy = 1e-5)
        {
            return value >= Left - inaccuracy && value <= Right + inaccuracy;
        }

        /// <summary>
        /// True when the whole of range lies inside this one.
        /// </summary>
        public bool Contains(Range range, double inaccuracy = 1e-5)
        {
            return Contains(range.Left, inaccuracy) && Contains(range.Right, inaccuracy);
        }

        /// <summary>
        /// True when this range covers the other one: every value of the other lies inside it.
        /// </summary>
        public bool Overlaps(Range range, double inaccuracy = 1e-5)
        {
            return Contains(range, inaccuracy);
        }

        /// <summary>
        /// E.g. "2-10" or "0.5-inf": the ends rounded to two digits.
        /// </summary>
        public string ToStringRounded()
        {
            return Left.Rounded(2) + "-" + (double.IsPositiveInfinity(Right) ? "inf" : Right.Rounded(2).ToString());
        }

        public Range Clone()
        {
            return new Range(Left, Right);
        }

        public bool Equals(Range other)
        {
            return other != null && Left.Equals(other.Left) && Right.Equals(other.Right);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Range);
        }

        public override int GetHashCode()
        {
            return Left.GetHashCode() ^ Right.GetHashCode();
        }
    }
}
