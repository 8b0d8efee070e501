namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// 0 is a seat without a blind; the ER_* and USER_GAME_ROLE_* names of a role share a value.
    /// </summary>
    public enum UserGameRoles
    {
        ER_SB = 1,
        USER_GAME_ROLE_SMALL_BLIND = ER_SB,
        ER_BB = 2,
        USER_GAME_ROLE_BIG_BLIND = ER_BB,
        ER_Third = 3,
        USER_GAME_ROLE_STRADDLE = ER_Third
    }
}
