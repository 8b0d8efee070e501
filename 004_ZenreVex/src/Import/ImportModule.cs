using Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Registers the import's access to the stored hands and tournament summaries.
    /// </summary>
    public class ImportModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
            Workflow.RegisterInstance(new UnbuiltTournamentSummariesProvider());
        }
    }
}
