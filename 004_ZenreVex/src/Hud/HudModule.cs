using Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Starts the HUD: the parts its tables read (profiles by game type, per-table statistics,
    /// the players' display data), HudManager, and its feeds: the side software's messages
    /// (DynamicMessagesReceiver), the live module's hands (it finds HudManager here), the
    /// auto-imported hands and the overlay host's closed table windows.
    /// </summary>
    public class HudModule
    {
        public void Initialize()
        {
            var findTable = new FindTableHelper();
            IRegHelper regHelper = Workflow.Get<IRegHelper>();
            Workflow.RegisterInstance<IFindTable>(findTable);
            Workflow.RegisterInstance<IDynamicHandHelper>(new DynamicHandHelperPartyCaption(
                HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker), regHelper));

            var tablesPsdCache = new TablesPsdCache();
            Workflow.RegisterInstance(tablesPsdCache);
            Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfileForGametypeProvider());
            Workflow.RegisterInstance(new HudProfileProxyProvider());
            Workflow.RegisterInstance(new DisplayDataChangedEventAggregator());
            Workflow.RegisterInstance(new PlayerStacksizeDataChangedEventAggregator());
            var handsOnTableProvider = new HandsOnTableProvider();
            Workflow.RegisterInstance(handsOnTableProvider);
            Workflow.RegisterInstance<IHandsOnTableProvider>(handsOnTableProvider);

            var hudManager = new HudManager(findTable, regHelper, tablesPsdCache);
            Workflow.RegisterInstance(hudManager);
            Workflow.RegisterInstance(new DynamicMessagesReceiver(hudManager.OnDynamicMessagesReceived));
            // After HudManager, which sets the hand's table window when it finds it.
            Workflow.EventAggregator.GetEvent<Import.HandAutoImported>().Subscribe(hudManager.HandleHandAutoImported);
            Workflow.EventAggregator.GetEvent<Import.HandAutoImported>().Subscribe(handsOnTableProvider.OnHandFinished);
            Workflow.EventAggregator.GetEvent<Import.HandAutoImported>().Subscribe(tablesPsdCache.AddHand);

            var hudBaseController = Workflow.Get<global::HudBase.HudBaseController>();
            hudBaseController.WindowClosed += hudManager.OnTableClosed;
            hudBaseController.WindowClosed += handsOnTableProvider.OnTableClosed;
        }
    }
}
