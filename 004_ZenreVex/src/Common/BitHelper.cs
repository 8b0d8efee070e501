namespace ZenreVex.Common
{
    /// <summary>
    /// Unsigned counters packed side by side in a long: width bits starting at bit offset.
    /// </summary>
    public static class BitHelper
    {
        public static long GetBits(long value, int width, int offset)
        {
            return (value >> offset) & ((1L << width) - 1);
        }

        /// <summary>
        /// Adds delta to the counter; the counter wraps within its width and never touches its
        /// neighbours.
        /// </summary>
        public static long Increment(long value, int width, int offset, int delta)
        {
            long mask = ((1L << width) - 1) << offset;
            long counter = (GetBits(value, width, offset) + delta) & ((1L << width) - 1);
            return (value & ~mask) | (counter << offset);
        }
    }
}
