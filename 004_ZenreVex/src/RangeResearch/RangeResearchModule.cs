using Common;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchModule
    {
        public void Init()
        {
            // Registers the one instance that the builder resolves through Workflow.Get.
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbServiceOnlyPlayers());
        }
    }
}
