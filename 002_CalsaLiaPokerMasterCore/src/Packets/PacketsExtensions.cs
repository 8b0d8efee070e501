using JalriVo;

namespace CalsaLia.PokerMasterCore.Packets
{
    public static class PacketsExtensions
    {
        /// <summary>
        /// The states before the betting, while seats, dealer and blinds are set up.
        /// </summary>
        public static bool IsInitialState(this HandStates state)
        {
            return state == HandStates.WaitBegin || state == HandStates.Begin || state == HandStates.GameStart
                || state == HandStates.SetPosition || state == HandStates.ROOM_GAME_STATE_Ante;
        }

        /// <summary>
        /// The states before anyone has put chips in: no ante, no blind.
        /// </summary>
        public static bool PreceedsAnyInvestments(this HandStates state)
        {
            return state == HandStates.WaitBegin || state == HandStates.Begin;
        }

        /// <summary>
        /// Bet puts in more than the others, so it is a raise (after preflop it may be the street's
        /// first bet: ZenreVex's frame converter leaves that open and the amounts settle it); Call
        /// is a call. An all-in is taken for a raise; states that are no action give null.
        /// </summary>
        public static ActionType? ToAction(this UserGameStates state)
        {
            switch (state)
            {
                case UserGameStates.Check:
                    return ActionType.Check;
                case UserGameStates.Bet:
                    return ActionType.Raise;
                case UserGameStates.Call:
                    return ActionType.Call;
                case UserGameStates.AllIn:
                    return ActionType.Raise;
                case UserGameStates.Fold:
                    return ActionType.Fold;
                default:
                    return null;
            }
        }

        public static bool IsOmaha(this PMGameType gameType)
        {
            return gameType == PMGameType.Omaha || gameType == PMGameType.OmahaTourney;
        }

        public static bool IsTourney(this PMGameType gameType)
        {
            return gameType == PMGameType.HoldemTourney || gameType == PMGameType.OmahaTourney;
        }
    }
}
