namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// The ROOM_GAME_STATE_* names are the ones PMHandLiveActionConverter uses, the short names the
    /// ones ZenreVex uses; a pair names one state.
    /// </summary>
    public enum HandStates
    {
        WaitBegin = 0,
        ROOM_GAME_STATE_GameWait = WaitBegin,
        Begin = 1,
        GameStart = 2,
        ROOM_GAME_STATE_GameStart = GameStart,
        SetPosition = 3,
        ROOM_GAME_STATE_Ante = 4,
        Bet = 5,
        PlayerWin = 6,
        ROOM_GAME_STATE_Result = PlayerWin,
        HandFinish = 7,
        EndOfHand = 8,
        ROOM_GAME_STATE_SHOWCARD = EndOfHand,
        EndOfHandNoCards = 9
    }
}
