namespace ZenreVex.Hud.Helpers
{
    public static class SeatNmbHelper
    {
        /// <summary>
        /// The seat shown for seatNmb when the table is turned by offset seats: seat 5 of 6 with
        /// offset 3 shows on seat 2, seat 1 with offset 3 on seat 4.
        /// </summary>
        public static int Offset(int seatNmb, int tableSize, int offset)
        {
            return ((seatNmb - 1 - offset) % tableSize + tableSize) % tableSize + 1;
        }
    }
}
