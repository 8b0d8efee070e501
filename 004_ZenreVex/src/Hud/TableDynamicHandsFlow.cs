using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The latest dynamic hand of a table, and whether the hero has folded in it.
    /// </summary>
    public class TableDynamicHandsFlow
    {
        private Hand _lastHand;

        public long CurrentGamenumber;

        public bool IsHerosFoldHappened;

        public void OnDynamicHandReceived(Hand hand)
        {
            if (hand.GameNumber != CurrentGamenumber)
            {
                CurrentGamenumber = hand.GameNumber;
                IsHerosFoldHappened = false;
            }

            IsHerosFoldHappened |= hand.IsLastActionHerosFold();
            _lastHand = hand;
        }

        public Hand GetLastHand()
        {
            return _lastHand;
        }
    }
}
