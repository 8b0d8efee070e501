using Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchModule
    {
        public void Init()
        {
            // Registers the one instance that the builder resolves through Workflow.Get.
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbServiceOnlyPlayers());
            // The reports themselves, which the report view model saves as the user edits them.
            Workflow.RegisterInstance(new Repository<RangeReport>().Load());
        }
    }
}
