using Common;

namespace ZenreVex.Replayer
{
    public class ReplayerModule
    {
        /// <summary>
        /// Registers the service that shows a hand's history text.
        /// </summary>
        public void Initialize()
        {
            Workflow.RegisterInstance<IShowHandHistoryService>(new ShowHandHistoryService());
        }
    }
}
