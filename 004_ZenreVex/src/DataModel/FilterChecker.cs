using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A filter ready to check hands: its streets with the rows of expected actions, and its
    /// hand-strength part.
    /// </summary>
    public class CompiledFilter
    {
        public Filter Filter;

        /// <summary>
        /// The streets in order. Every street before the last one must be a case; the last one
        /// holds the player's decision, whose rows without their last player action are in
        /// ActionsOpp.
        /// </summary>
        public List<StreetInFilter> Streets = new List<StreetInFilter>();

        /// <summary>
        /// Null when the filter sets no hand strength.
        /// </summary>
        public HandStrengthProxy HsProxy;

        public bool IsPreflopFilter => Streets.Count > 0 && Streets.All(x => x.Street == Poker.Streets.Preflop);

        /// <summary>
        /// The filter as its editor made it: its streets' action rows and its hand-strength card,
        /// whose cells, then nested cards (in brackets), are joined by their operators
        /// (c0 &amp;&amp; c1 || (c2 || c3)).
        /// </summary>
        public static CompiledFilter FromFilter(Filter filter)
        {
            HandStrengthProxy hsProxy = null;
            if (!filter.HandStregth.IsDefault())
            {
                hsProxy = new HandStrengthProxy();
                hsProxy.Exression = CompileCard(filter.HandStregth.Card, hsProxy);
            }

            return Create(filter, filter.Streets.Select(x => new KeyValuePair<Streets, List<ActionInFilterRow>>(x.Street, x.ActionRows)), hsProxy, filter.IsStreetsOR);
        }

        /// <summary>
        /// Builds the streets from the rows of expected actions per street.
        /// </summary>
        /// <remarks>With isStreetsOR every street is checked on its own and one is enough.</remarks>
        public static CompiledFilter Create(Filter filter, IEnumerable<KeyValuePair<Streets, List<ActionInFilterRow>>> streetRows, HandStrengthProxy hsProxy = null,
            bool isStreetsOR = false)
        {
            var compiled = new CompiledFilter { Filter = filter, HsProxy = hsProxy };
            foreach (var pair in streetRows.Where(x => x.Value.Any(r => r.Actions.Count > 0)).OrderBy(x => x.Key))
            {
                compiled.Streets.Add(new StreetInFilter
                {
                    Street = pair.Key,
                    HasAction = true,
                    ActionsCase = pair.Value.Where(x => x.Actions.Count > 0).ToList(),
                    CheckOppsIsNotRequired = true,
                });
            }

            foreach (StreetInFilter street in compiled.Streets.Where(x => isStreetsOR || x == compiled.Streets.Last()))
            {
                street.IsLastStreet = street == compiled.Streets.Last();
                street.CheckOppsIsNotRequired = false;
                street.ActionsOpp = street.ActionsCase.Select(FilterChecker.GetOppRow).ToList();
            }

            return compiled;
        }

        /// <summary>
        /// The card's expression; its cells are keyed c0, c1, ... in the proxy, on from the cells
        /// of the cards compiled before. An empty nested card sets no condition.
        /// </summary>
        private static string CompileCard(HandStrengthCard card, HandStrengthProxy hsProxy)
        {
            var expression = new System.Text.StringBuilder();
            for (int i = 0; i < card.Cells.Count + card.Cards.Count; i++)
            {
                if (i > 0)
                    expression.Append(card.Operators.Count >= i && card.Operators[i - 1].Operator == HandStrengthOperators.Or ? " || " : " && ");
                if (i < card.Cells.Count)
                {
                    string key = "c" + hsProxy.Cells.Count;
                    expression.Append(key);
                    hsProxy.Cells[key] = card.Cells[i];
                }
                else
                    expression.Append(card.Cards[i - card.Cells.Count].IsEmpty ? "True" : "(" + CompileCard(card.Cards[i - card.Cells.Count], hsProxy) + ")");
            }

            return expression.ToString();
        }
    }

    /// <summary>
    /// Checks one player of a processed hand against a filter: whether its situation came up
    /// (opportunity), whether he acted as it asks (case), and the action he took there.
    /// </summary>
    public static class FilterChecker
    {
        private const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2
                                               | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO
                                               | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// Whether all the filter's streets are preflop, as its compiled form says.
        /// </summary>
        public static bool IsPreflopFilter(this Filter filter)
        {
            return CompiledFilter.FromFilter(filter).IsPreflopFilter;
        }

        public static CheckFilterData Check(Hand hand, PlayerInHand player, CompiledFilter filter, HandStrengthAnalyzer hsAnalyzer)
        {
            var data = new CheckFilterData
            {
                Hand = hand,
                PlayerInHand = player,
                Filter = filter.Filter,
                IsPreflopFilter = filter.IsPreflopFilter,
                AmountWon = player.AmountWonInHand,
                IsVsHero = hand.HasHero && !player.IsHero,
                // One hero a database: his id is 1, 0 stands for all heroes.
                HeroId = (byte)(hand.HasHero && !player.IsHero ? 1 : 0),
            };

            if (!HitsHandOptions(filter.Filter, hand, player))
            {
                return data;
            }

            bool isCase = true;
            bool isOpp = true;
            int hitedIndex = -1;
            ActionInHand hitedAction = null;
            bool isDecisionSeen = false;
            foreach (StreetInFilter street in filter.Streets)
            {
                if (isCase && isDecisionSeen)
                    break;

                List<ActionInHand> actions = hand.GetStreetData(street.Street)?.Actions ?? new List<ActionInHand>();
                if (street.CheckOppsIsNotRequired)
                {
                    // An earlier street is only a condition: it must be met in full.
                    if (!street.ActionsCase.Any(x => MatchRow(x.Actions, actions, player.Nickname, 0, out _, out _)))
                    {
                        return data;
                    }

                    continue;
                }

                // Decision streets (the last one, or each of an OR filter) add up: one is enough.
                if (!isDecisionSeen)
                {
                    isOpp = false;
                    isCase = false;
                    isDecisionSeen = true;
                }

                for (int i = 0; i < street.ActionsOpp.Count; i++)
                {
                    // The situation: the row up to the player's decision, then his next action.
                    if (!MatchRow(street.ActionsOpp[i].Actions, actions, player.Nickname, 0, out int afterOpp, out _))
                        continue;

                    var caseActions = street.ActionsCase[i].Actions.Skip(street.ActionsOpp[i].Actions.Count).ToList();
                    int decisionIndex = actions.FindIndex(afterOpp, x => x.Nickname == player.Nickname);
                    if (decisionIndex < 0 || (caseActions.Count > 0 && !Matches(caseActions[0], actions[decisionIndex], true)))
                        continue;

                    isOpp = true;
                    if (hitedAction == null)
                    {
                        hitedAction = actions[decisionIndex];
                        hitedIndex = decisionIndex;
                    }

                    if (MatchRow(caseActions, actions, player.Nickname, decisionIndex, out _, out _))
                    {
                        isCase = true;
                        hitedAction = actions[decisionIndex];
                        hitedIndex = decisionIndex;
                        data.LastHerosActionTypeInFilter = caseActions.FirstOrDefault()?.Type;
                        break;
                    }
                }
            }

            // A filter of hand options only: every hand of the player is an opportunity and a case.
            bool isHit = true;
            if (filter.HsProxy != null && (isOpp || isCase))
            {
                CaseOpp hsCaseOpp = HandStrengthAnalyzerCheck(hsAnalyzer, filter.HsProxy, player.Nickname);
                isHit = hsCaseOpp.Case;
                isCase = isCase && hsCaseOpp.Case;
                isOpp = isOpp && hsCaseOpp.Opp;
            }

            data.HitCaseOpp = new HitCaseOpp { Hit = isHit && isOpp, Case = isCase && isOpp, Opp = isOpp };
            // The postflop diagram splits the hits into the filter's hand-strength groups, each
            // taking the hands that its own filter picks out.
            if (!data.IsPreflopFilter && data.HitCaseOpp.Hit)
            {
                data.HitedGroups = (hand.IsOmaha ? filter.Filter.GetPostflopGroupsIdsOmaha() : filter.Filter.GetPostflopGroupsIdsHoldem())
                    .Where(x => HitsGroup(x.GetEntity<FilterGroup>(), hand, player, hsAnalyzer)).ToList();
            }

            if (hitedAction != null)
            {
                data.HitedAction = hitedAction;
                data.HitedActionType = hitedAction.Type;
                data.ActionProfit = player.AmountWonInHand;
                List<ActionInHand> streetActions = hand.GetStreetData(hitedAction.Street).Actions;
                ActionInHand nextHerosAction = hand.GetAllActions().SkipWhile(x => x != hitedAction).Skip(1).FirstOrDefault(x => x.Nickname == player.Nickname);
                ActionInHand nextVillainsAction = streetActions.Skip(hitedIndex + 1).FirstOrDefault(x => x.Nickname != player.Nickname && x.Type != ActionTypes.Fold);
                data.NextHerosAction = nextHerosAction;
                data.NextHerosActionType = nextHerosAction?.Type;
                data.NextVillainsAction = nextVillainsAction;
                data.NextVillainsActionType = nextVillainsAction?.Type;
                data.BetSizingData = CheckBetSizings(filter.Filter, hitedAction);
            }

            return data;
        }

        /// <summary>
        /// The filter's bet sizings of the street stage of the player's action: an option is an
        /// opportunity when its action was open to him there, a case when he made it in its range.
        /// </summary>
        private static List<BetSizingCheckData> CheckBetSizings(Filter filter, ActionInHand action)
        {
            HandStage stage = action.Street == Poker.Streets.Preflop ? HandStage.Preflop : HandStage.Postflop;
            return filter.BetSizing.BetSizingOptions.Where(x => x.HandStage == stage).Select(x =>
            {
                bool isOpen = x.ActionType == ActionTypes.None || x.ActionType == action.Type ||
                              (action.Type.GetAnalogActionTypes().Contains(x.ActionType) && (x.ActionType != ActionTypes.Raise || action.IsRaisePossible));
                return new BetSizingCheckData
                {
                    Id = x.IdShort,
                    BetSizingOption = x,
                    Opp = isOpen,
                    Case = isOpen && (x.ActionType == ActionTypes.None || x.ActionType == action.Type) && HitsAmount(x, action)
                };
            }).Where(x => x.Opp).ToList();
        }

        private static bool HitsAmount(BetSizingOption option, ActionInHand action)
        {
            double amount = option.InBB ? action.AmountEffInBB
                : option.InM ? action.AmountEffInM
                : option.ToPrevAction ? action.AmountToPrevAction
                : action.AmountToPot;
            return In(option.AmountRange, amount)
                   && In(option.StacksizeToXRange, action.EffStacksizeToPrevAction)
                   && (!option.IsAllin || action.IsAllin)
                   && (!option.NotAllin || !action.IsAllin);
        }

        private static CaseOpp HandStrengthAnalyzerCheck(HandStrengthAnalyzer hsAnalyzer, HandStrengthProxy hsProxy, string nickname)
        {
            bool hit = hsAnalyzer.HitsCase(hsProxy, nickname);
            return new CaseOpp { Case = hit, Opp = true };
        }

        private static bool HitsGroup(FilterGroup group, Hand hand, PlayerInHand player, HandStrengthAnalyzer hsAnalyzer)
        {
            Filter groupFilter = group?.FilterId.GetEntity<Filter>();
            HandStrengthProxy hsProxy = groupFilter == null ? null : CompiledFilter.FromFilter(groupFilter).HsProxy;
            return groupFilter != null && HitsHandOptions(groupFilter, hand, player) && (hsProxy == null || hsAnalyzer.HitsCase(hsProxy, player.Nickname));
        }

        /// <summary>
        /// The row up to its last action of the player: the situation he decides in.
        /// </summary>
        public static ActionInFilterRow GetOppRow(ActionInFilterRow row)
        {
            int lastPlayersAction = row.Actions.FindLastIndex(x => x.IsPlayersAction);
            return new ActionInFilterRow { Actions = row.Actions.Take(lastPlayersAction < 0 ? row.Actions.Count : lastPlayersAction).ToList() };
        }

        /// <summary>
        /// Finds the expected actions in order among the street's actions from start on. A
        /// player's action must be his next one; a villain's may come after others.
        /// </summary>
        public static bool MatchRow(List<ActionInFilter> expected, List<ActionInHand> actions, string nickname, int start, out int end, out ActionInHand lastPlayersAction)
        {
            end = start;
            lastPlayersAction = null;
            foreach (ActionInFilter expectedAction in expected)
            {
                int found = -1;
                for (int i = end; i < actions.Count; i++)
                {
                    bool isPlayers = actions[i].Nickname == nickname;
                    if (expectedAction.IsPlayersAction != isPlayers)
                        continue;

                    if (Matches(expectedAction, actions[i]))
                    {
                        found = i;
                        break;
                    }

                    if (isPlayers)
                        break;
                }

                if (found < 0)
                    return false;

                if (expectedAction.IsPlayersAction)
                    lastPlayersAction = actions[found];
                end = found + 1;
            }

            return true;
        }

        /// <summary>
        /// With situationOnly, only what the player faced is checked (positions, stacks, what was
        /// possible), not the action he took: that is the opportunity of his decision.
        /// </summary>
        public static bool Matches(ActionInFilter expected, ActionInHand action, bool situationOnly = false)
        {
            if (!situationOnly && expected.Type != ActionTypes.None && expected.Type != action.Type)
                return false;

            if (expected.Positions != AllPositions && !expected.Positions.Intersect(action.Position))
                return false;

            var pars = new ActionParametersHelper(expected.Pars).Build();
            bool situation = Is(pars.IsFirstRaiseOnStreetPossible, action.IsFirstRaiseActionOnStreetPossible)
                   && Is(pars.IsFirstPlayersActionOnStreet, action.IsFirstPlayersActionOnStreet)
                   && Is(pars.IsLastPlayersActionOnStreet, action.IsLastPlayersActionOnStreet)
                   && Is(pars.IsFirstNonFoldActionOnStreet, !action.NotFoldHappedBefore)
                   && Is(pars.IsLastNonFoldActionOnStreet, action.IsLastNotFoldActionOnStreet)
                   && Is(pars.HadLimpOpp, action.HadLimpOpportunity)
                   && Is(pars.IsRaisePossible, action.IsRaisePossible)
                   && Is(pars.IsRaiseNotAllinPossible, action.IsRaiseNotAllinPossible)
                   && Is(pars.IsCallAllinPossible, action.IsCallAllinPossible)
                   && Is(pars.IsCallNotAllinPossible, action.IsCallNotAllinPossible)
                   && Is(pars.IsReg, action.IsReg)
                   && Is(pars.IsFish, action.IsFish)
                   && Is(pars.IsFishOrAtLeast2RegsLeft, action.IsFishOrAtLeast2RegsLeft)
                   && Is(pars.IsHeroByNickname, action.IsHero)
                   && Is(pars.IsNotHeroByNickname, !action.IsHero)
                   && Is(pars.IsHeroLeftInHand, action.IsHeroLeftInHand)
                   && Is(pars.PostedStraddle, action.PostedStraddle)
                   && Is(pars.NotPostedStraddle, !action.PostedStraddle)
                   && Is(pars.IsInPositionToEveryone, action.IsInPositionToPlayersLeft)
                   && Is(pars.IsOutOfPositionToEveryone, action.IsOutOfPositionToPlayersLeft)
                   && Is(pars.IsInPositionPostflopToAllVpiped, action.IsInPositionToPlayersVpiped)
                   && Is(pars.IsOutOfPositionPostflopToAllVpiped, action.IsOutOfPositionToPlayersVpiped)
                   && In(pars.PotBeforeActionRange, action.PotBeforeAction)
                   && In(pars.StacksizeInBBRange, action.StacksizeInBB)
                   && In(pars.StacksizeInMRange, action.StacksizeInM)
                   && In(pars.StacksizeToInitPotRange, action.StacksizeToInitialPot)
                   && In(pars.EffStacksizeInBBRange, action.EffStacksizeInBB)
                   && In(pars.EffStacksizeInMRange, action.EffStacksizeInM)
                   && In(pars.EffStacksizeToInitPotRange, action.EffStacksizeToInitPot)
                   && In(pars.EffStacksizeToPotRange, action.EffStacksizeToPot)
                   && In(pars.EffStacksizeToPrevActionRange, action.EffStacksizeToPrevAction)
                   && In(pars.EffStacksizeAmongVpipedInBBRange, action.EffStacksizeAmongVpipedInBB)
                   && In(pars.EffStacksizeAmongVpipedInMRange, action.EffStacksizeAmongVpipedInM)
                   && In(pars.PlayersLeftInHandRange, action.PlayersLeftInHand);
            if (!situation || situationOnly)
                return situation;

            return Is(pars.IsFirstRaiseOnStreet, action.IsFirstRaiseActionOnStreet)
                   && Is(pars.IsLimp, action.IsLimp)
                   && Is(pars.IsNotLimp, !action.IsLimp)
                   && Is(pars.OnlyAllin, action.IsAllin)
                   && Is(pars.ExcludeAllin, !action.IsAllin)
                   && In(pars.AmountInBBRange, action.AmountEffInBB)
                   && In(pars.AmountInMRange, action.AmountEffInM)
                   && In(pars.AmountToPotRange, action.AmountToPot)
                   && In(pars.AmountToInitialPotRange, action.AmountToInitialPot)
                   && In(pars.AmountToPrevActionRange, action.AmountToPrevAction)
                   && In(pars.BetSizeToEffStackRange, action.AmountToEffectiveStack);
        }

        /// <summary>
        /// The hand-wide conditions of the filter; one that fails makes the hand no opportunity.
        /// </summary>
        public static bool HitsHandOptions(Filter filter, Hand hand, PlayerInHand player)
        {
            var options = new HandOptionsParametersOverlayHelper(filter.HandOptions).Build();
            Positions? heroPosition = hand.HeroPlayer?.Position;
            return In(options.BigBlindRange, hand.BBAmount)
                   && (hand.IsTourney ? In(options.BuyInHiddenRange, hand.TournamentInfo.BuyInWithRake) : In(options.BBHiddenRange, hand.BBAmount))
                   && In(options.AnteRange, hand.Ante)
                   && In(options.ChipsumRange, hand.Chipsum)
                   && In(options.PlayersInHandRange, hand.Players.Count)
                   && Is(options.IsZoom, hand.IsZoom)
                   && Is(options.IsOmaha, hand.IsOmaha)
                   && Is(options.IsHoldem, !hand.IsOmaha)
                   && Is(options.HasStraddle, hand.HasStraddle)
                   && Is(options.HasNoStraddle, !hand.HasStraddle)
                   && Is(options.IsFishOnBB, hand.IsFishOnBb)
                   && Is(options.IsFishOnSB, hand.IsFishOnSb)
                   && Is(options.IsFishOnSBorBB, hand.IsFishOnBb || hand.IsFishOnSb)
                   && Is(options.IsRegsOnBlinds, !hand.IsFishOnBb && !hand.IsFishOnSb)
                   && Is(options.IsSomebodyPostedBlindsOutOfQueue, hand.SomebodyPostedBbOutOfQueue)
                   && Is(options.HeroOnBB, heroPosition == Positions.BB)
                   && Is(options.HeroOnSB, heroPosition == Positions.SB)
                   && Is(options.HeroOnSbOrBB, heroPosition == Positions.SB || heroPosition == Positions.BB)
                   && Is(options.IsHeroOnStraddle, heroPosition == Positions.Straddle)
                   && (!options.PlayersPosition.HasValue || options.PlayersPosition.Value.Intersect(player.Position))
                   && (filter.PreflopRange.Count == 0 || (player.PocketCardsHoldem != null && filter.PreflopRange.Contains(player.PocketCardsHoldem.GetPreflopCellNmb())));
        }

        private static bool Is(bool? condition, bool value)
        {
            return !condition.HasValue || condition.Value == value;
        }

        private static bool In(Range range, double value)
        {
            return range == null || range.Contains(value);
        }
    }
}
