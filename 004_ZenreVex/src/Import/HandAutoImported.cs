using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published for each hand the auto-import stores.
    /// </summary>
    public class HandAutoImported : CompositePresentationEvent<Hand>
    {
    }

    /// <summary>
    /// Published for each tournament summary the auto-import stores.
    /// </summary>
    public class TournamentSummaryAutoImported : CompositePresentationEvent<TournamentSummaryParseData>
    {
    }
}
