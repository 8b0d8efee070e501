using Common;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Starts the HUD's parts that are built: finding a hand's table window, and reading the
    /// PartyPoker caption tool's hands. HudManager, which these feed, is not built yet.
    /// </summary>
    public class HudModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IFindTable>(new FindTableHelper());
            Workflow.RegisterInstance<IDynamicHandHelper>(new DynamicHandHelperPartyCaption(
                HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker),
                Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish()));
        }
    }
}
