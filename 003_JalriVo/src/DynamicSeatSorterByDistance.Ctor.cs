/*
 * Stores the starting seat as the dealer seat, with the table size.
 */
namespace JalriVo {
    public partial class DynamicSeatSorterByDistance {
        public DynamicSeatSorterByDistance(int startSeatNmb, int tableSize) {
            dealerSeatNmb = startSeatNmb;
            this.tableSize = tableSize;
        }
    }
}
