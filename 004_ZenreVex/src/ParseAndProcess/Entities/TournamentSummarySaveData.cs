/*
 * Pairs parsed tournament summary data with a summary text string.
 */
using ProtoBuf;

namespace ZenreVex.ParseAndProcess.Entities
{
    public class TournamentSummarySaveData
    {
        public TournamentSummaryParseData ParseData;

        public string SummaryText;
    }
}
