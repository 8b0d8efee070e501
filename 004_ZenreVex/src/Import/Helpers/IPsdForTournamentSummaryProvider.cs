using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Import.Helpers
{
    /// <summary>
    /// The statistics that a tournament summary's result goes into: the player's, made when he
    /// has none, and stored with the next save.
    /// </summary>
    public interface IPsdForTournamentSummaryProvider
    {
        PlayerStatisticsData GetPsd(string nickname, Rooms room, long tournamentId);
    }
}
