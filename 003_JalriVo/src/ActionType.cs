/*
 * The five player actions a live hand records, from fold to raise.
 */
namespace JalriVo {
    public enum ActionType {
        Fold,
        Check,
        Call,
        Bet,
        Raise
    }
}
