/*
 * Seat states; ToAction maps values 4 to 8 to actions and lower values to null.
 */
namespace CalsaLia.PokerMasterCore.Packets
{
    public enum UserGameStates
    {
        invalid = 0,
        Leave = 1,
        JoinPublic = 2,
        JoinSpecial = 3,
        Check = 4,
        Bet = 5,
        AllIn = 6,
        Fold = 7,
        Call = 8
    }
}
