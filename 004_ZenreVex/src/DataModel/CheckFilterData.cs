using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Hit: the hand strength part of the filter holds. Case: the hand meets the whole filter. Opp:
    /// the situation of the filter came up for the player (always true with Case).
    /// </summary>
    public struct HitCaseOpp
    {
        public bool Hit;
        public bool Case;
        public bool Opp;
    }

    /// <summary>
    /// One bet sizing option of a filter checked against the player's hit action.
    /// </summary>
    public class BetSizingCheckData
    {
        public int Id;
        public bool Case;
        public bool Opp;
        public BetSizingOption BetSizingOption;
    }

    /// <summary>
    /// What one processed hand tells about one player for one filter; StatData.Update counts it.
    /// </summary>
    public class CheckFilterData
    {
        public Hand Hand;
        public PlayerInHand PlayerInHand;
        public Filter Filter;
        public HitCaseOpp HitCaseOpp;
        public bool IsPreflopFilter;

        public double AmountWon;
        public double ActionProfit;

        /// <summary>
        /// The player's action that the filter's last player action matched; null when the filter
        /// checks no action of the player.
        /// </summary>
        public ActionInHand HitedAction;
        public ActionTypes HitedActionType;
        public ActionTypes? LastHerosActionTypeInFilter;

        public ActionInHand NextHerosAction;
        public ActionTypes? NextHerosActionType;
        public ActionInHand NextVillainsAction;
        public ActionTypes? NextVillainsActionType;

        public bool IsVsHero;
        public byte HeroId;

        public List<BetSizingCheckData> BetSizingData = new List<BetSizingCheckData>();
        public List<int> HitedGroups;
        public List<byte> HitedBoardGroups;
    }
}
