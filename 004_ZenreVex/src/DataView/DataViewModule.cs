using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class DataViewModule
    {
        /// <summary>
        /// Registers the players' statistics that the HUD, the popups and the import share.
        /// </summary>
        public void Initialize()
        {
            Workflow.RegisterInstance<PsdCache>(new PsdCache());
            Workflow.RegisterInstance(new Database.AliasPsdCache { ClearOnManualImportStopped = true });
            Workflow.RegisterInstance(new PreflopChartsDetectionManager());
        }
    }
}
