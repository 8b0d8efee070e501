/*
 * Sorts seat states by how far each seat lies after a reference seat, wrapping at the table size,
 * so seats come in table order with the reference seat last.
 */
using System;
using System.Collections.Generic;

namespace JalriVo {
    public partial class DynamicSeatSorterByDistance : IComparer<LiveDynamicSeatState> {
        private readonly int dealerSeatNmb;
        private readonly int tableSize;

        public int Compare(LiveDynamicSeatState x, LiveDynamicSeatState y) {
            if (x == null) throw new ArgumentNullException(nameof(x));
            if (y == null) throw new ArgumentNullException(nameof(y));

            var xDealerDistance = CalculateDistance(x.SeatNmb, dealerSeatNmb, tableSize);
            var yDealerDistance = CalculateDistance(y.SeatNmb, dealerSeatNmb, tableSize);

            // With reference 3 and six seats, seat 4 gives -1+6=5, seat 2 gives 1 and seat 3 gives
            // 0; negating puts larger distances first, giving 4,5,6,1,2,3.
            return -xDealerDistance.CompareTo(yDealerDistance);
        }

        private static int CalculateDistance(int seatNmb, int startSeatNmb, int seatCount) {
            var value = startSeatNmb - seatNmb;
            if (value < 0) {
                value += seatCount;
            }

            return value;
        }
    }
}
