/*
 * Accumulates the counts behind one poker statistic: how often a situation arose (opportunities)
 * and how often the filtered action happened (cases). It also holds win and showdown counts, the
 * mean and spread of action profit, per-hero splits, board-group splits, next-action tallies,
 * bet-sizing tallies and preflop and postflop diagram data. Update folds in one hand's
 * CheckFilterData, creating nested sets on first use through the lazy getters, and counts Cases
 * and Opportunities only at its very end. AddData merges a whole other StatData and Clone
 * deep-copies one; the stat-value properties turn the counts into ratios for display, and
 * protobuf-net serializes the public members by their numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class StatData
    {
        /// <summary>
        /// На скольких раздачах удовлетворяет фильтру
        /// </summary>
        [ProtoMember(1)]
        public int Cases;

        /// <summary>
        /// На скольких раздачах встречается ситуация
        /// </summary>
        [ProtoMember(2)]
        public int Opportunities;

        /// <summary>
        /// Preflop hand diagram; stays null until GetPreflopDiagramData, a preflop Update or a
        /// merge creates it.
        /// </summary>
        [ProtoMember(3)]
        public PreflopDiagramDataMemoryLight PreflopDiagramData;

        /// <summary>
        /// Postflop diagram, filled by Update only for non-preflop filters with hit groups and read
        /// back through GetPostlopDiagramDataProxy.
        /// </summary>
        [ProtoMember(4)]
        public PostflopDiagramDataMemoryLight PostflopDiagramData;

        /// <summary>
        /// На скольких раздачах героя присутствовал такой вилладж
        /// </summary>
        [ProtoMember(5)]
        public int VsHeroCases;

        /// <summary>
        /// На скольких раздачах героя находятся все вилладжи для которых удовлетворяется фильтр
        /// </summary>
        [ProtoMember(6)]
        public int VsHeroOpps;

        /// <summary>
        /// One entry per BoardGroupId; Update and AddData look entries up by that id and append
        /// missing ones, so each id should appear at most once.
        /// </summary>
        [ProtoMember(8)]
        public List<BoardGroupStatData> BoardStatDatas;

        /// <summary>
        /// Hero and villain next-action tallies, counted only for cases whose hit action type is
        /// not None.
        /// </summary>
        [ProtoMember(9)]
        public NextActionStatDataSet NextActionsStatDatas;

        /// <summary>
        /// Hands counted as cases in which the player won; WonHandStatValue divides it by Cases.
        /// </summary>
        [ProtoMember(10)]
        public int WonHandCases;

        /// <summary>
        /// Case hands in which the player went to showdown; it is the denominator of
        /// WonAtSdStatValue.
        /// </summary>
        [ProtoMember(11)]
        public int WentToSdCases;

        /// <summary>
        /// Case hands both won and taken to showdown, so it never exceeds WonHandCases or
        /// WentToSdCases when filled by Update.
        /// </summary>
        [ProtoMember(12)]
        public int WonHandAtSdCases;

        [ProtoMember(13)]
        public BetSizingDataSet BetSizingDataSet;

        /// <summary>
        /// Running sum of action profit over case hands; unlike the average below it also grows for
        /// cases whose hit action type is None.
        /// </summary>
        [ProtoMember(14)]
        public float ActionProfit;

        /// <summary>
        /// Mean action profit over counted cases, kept together with Cases so AddData can weight it
        /// by case count.
        /// </summary>
        [ProtoMember(15)]
        public float ActionProfitAverage;

        /// <summary>
        /// Population standard deviation of action profit, updated incrementally in Update and
        /// pooled in AddData.
        /// </summary>
        [ProtoMember(16)]
        public float ActionProfitDispersion;

        /// <summary>
        /// Backing field for AmountWon; protobuf-net serializes the property rather than this
        /// field.
        /// </summary>
        private float amountWon;

        /// <summary>
        /// Sum of AmountWon over case hands only; opportunity-only hands leave it unchanged.
        /// </summary>
        [ProtoMember(17)]
        public float AmountWon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return amountWon; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { amountWon = value; }
        }

        /// <summary>
        /// Per-hero case and opportunity counts, one entry per HeroId, filled only for hands
        /// flagged as vs hero.
        /// </summary>
        [ProtoMember(18)]
        public List<StatVsHeroData> StatVsHeroDatas;

        //CLONE
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData Clone()
        {
            // Nested objects are cloned and lists are rebuilt from cloned elements, so the copy
            // shares no mutable state with this instance; null members stay null.
            var clone = new StatData()
            {
                Cases = Cases,
                Opportunities = Opportunities,
                PreflopDiagramData = PreflopDiagramData?.Clone(),
                PostflopDiagramData = PostflopDiagramData?.Clone(),
                VsHeroCases = VsHeroCases,
                VsHeroOpps = VsHeroOpps,
                BoardStatDatas = BoardStatDatas?.Select(x => x.Clone()).ToList(),
                NextActionsStatDatas = NextActionsStatDatas?.Clone(),
                WonHandCases = WonHandCases,
                WentToSdCases = WentToSdCases,
                WonHandAtSdCases = WonHandAtSdCases,
                BetSizingDataSet = BetSizingDataSet?.Clone(),
                ActionProfit = ActionProfit,
                ActionProfitAverage = ActionProfitAverage,
                ActionProfitDispersion = ActionProfitDispersion,
                AmountWon = this.AmountWon,
                StatVsHeroDatas = StatVsHeroDatas?.Select(x => x.Clone()).ToList()
            };
            return clone;
        }

        //Increment
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData AddData(StatData statData)
        {
            // Skipped when both sides have zero cases, since the pooled mean would divide by zero;
            // the average and dispersion then keep their current values.
            if (Cases + statData.Cases > 0)
            {
                // Case-weighted mean of both averages; e.g. 2 cases averaging 10 merged with 2
                // averaging 20 gives (20 + 40) / 4 = 15.
                var ave = (statData.ActionProfitAverage * statData.Cases + ActionProfitAverage * Cases) / (statData.Cases + Cases);
                // Pools two population deviations using the old averages and counts, so it must
                // run before ActionProfitAverage and Cases change. With both deviations 0 in the
                // example above: sqrt(1/4 * (200 + 800 - 2 * 15 * 60 + 4 * 225)) = sqrt(25) = 5.
                ActionProfitDispersion = (float)Math.Sqrt((1.0 / (Cases + statData.Cases)) * ((Math.Pow(ActionProfitDispersion, 2) * Cases + Math.Pow(ActionProfitAverage, 2) * Cases + Math.Pow(statData.ActionProfitDispersion, 2) * statData.Cases + Math.Pow(statData.ActionProfitAverage, 2) * statData.Cases) - 2 * ave * (Cases * ActionProfitAverage + statData.Cases * statData.ActionProfitAverage) + (Cases + statData.Cases) * Math.Pow(ave, 2)));
                ActionProfitAverage = ave;
            }
            ActionProfit += statData.ActionProfit;
            Cases += statData.Cases;
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;
            AmountWon += statData.AmountWon;

            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            //STAT VS HERO DATAS
            if (statData.StatVsHeroDatas != null)
            {
                if (StatVsHeroDatas == null)
                {
                    // Clones rather than copying the list so later increments on this instance
                    // cannot change the merged-in StatData.
                    StatVsHeroDatas = statData.StatVsHeroDatas.Select(x => x.Clone()).ToList();
                }
                else
                {
                    foreach (var other in statData.StatVsHeroDatas)
                    {
                        // Matches by HeroId; a match is incremented in place, anything else is
                        // appended as a clone.
                        var this1 = StatVsHeroDatas.FirstOrDefault(x => x.HeroId == other.HeroId);
                        if (this1 != null)
                        {
                            this1.Increment(other);
                        }
                        else
                        {
                            StatVsHeroDatas.Add(other.Clone());
                        }
                    }
                }
            }

            //PREFLOP DIAGRAM
            if (statData.PreflopDiagramData != null)
            {
                if (PreflopDiagramData == null)
                {
                    // Takes a clone when this side has no diagram yet; otherwise the other diagram
                    // is added into the existing one.
                    PreflopDiagramData = statData.PreflopDiagramData.Clone();
                }
                else
                {
                    PreflopDiagramData.AddData(statData.PreflopDiagramData);
                }
            }

            //POSTFLOP DIAGRAM
            if (statData.PostflopDiagramData != null)
            {
                if (PostflopDiagramData == null)
                {
                    PostflopDiagramData = statData.PostflopDiagramData.Clone();
                }
                else
                {
                    PostflopDiagramData.AddData(statData.PostflopDiagramData);
                }
            }

            //BOARD DATAS
            if (statData.BoardStatDatas != null)
            {
                if (BoardStatDatas == null)
                {
                    BoardStatDatas = statData.BoardStatDatas.Select(x => x.Clone()).ToList();
                }
                else
                {
                    foreach (var otherBoardStatData in statData.BoardStatDatas)
                    {
                        // Board groups merge by BoardGroupId the same way hero entries merge by
                        // HeroId.
                        var thisBoardStatData = BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == otherBoardStatData.BoardGroupId);
                        if (thisBoardStatData != null)
                        {
                            thisBoardStatData.AddData(otherBoardStatData);
                        }
                        else
                        {
                            BoardStatDatas.Add(otherBoardStatData.Clone());
                        }
                    }
                }
            }

            //NEXT ACTIONS DATAS
            if(statData.NextActionsStatDatas != null)
            {
                if (NextActionsStatDatas == null)
                {
                    NextActionsStatDatas = statData.NextActionsStatDatas.Clone();
                }
                else
                {
                    NextActionsStatDatas.AddData(statData.NextActionsStatDatas);
                }
            }

            //BET SIZING DATA
            if(statData.BetSizingDataSet != null)
            {
                if(this.BetSizingDataSet == null)
                {
                    this.BetSizingDataSet = statData.BetSizingDataSet.Clone();
                }
                else
                {
                    this.BetSizingDataSet.AddData(statData.BetSizingDataSet);
                }
            }


            // Returns this so merges can be chained or used in fold expressions.
            return this;
        }

        /// <summary>
        /// Use it as replacement of AddData when no new index to be created
        /// </summary>
        /// <param name="statData"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData IncrementExpressionsVariables(StatData statData)
        {
            // Adds only the count fields; AmountWon, the profit figures, per-hero entries, board
            // groups, diagrams and next-action and bet-sizing sets are left untouched.
            this.Cases += statData.Cases;
            this.Opportunities += statData.Opportunities;
            this.VsHeroCases += statData.VsHeroCases;
            this.VsHeroOpps += statData.VsHeroOpps;

            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            return this;
        }

        /// <summary>
        /// Plain value holder pairing a day count with case and opportunity totals and a 16-bit
        /// LatestDateMask; it carries no logic of its own.
        /// </summary>
        public struct StatDatePreiodicalResult
        {
            public int Days;
            public int Cases;
            public int Opps;
            public UInt16 LatestDateMask;
        }

        //UPDATE
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData Update(CheckFilterData checkData, bool insert = true, bool allowDuplicatesInDiagram = false)
        {
            // A hand that is not even an opportunity leaves every counter unchanged, so Cases and
            // Opportunities are only counted past this point.
            if (checkData.HitCaseOpp.Opp == false)
            {
                return this;
            }

            if (checkData.HitCaseOpp.Case)
            {
                // Amount won, win and showdown counts are recorded only for case hands, so their
                // ratios use Cases as the denominator.
                AmountWon += (float)checkData.AmountWon;
            }

            if (checkData.HitCaseOpp.Case)
            {
                WonHandCases += (ushort)(checkData.PlayerInHand.IsWinner ? 1 : 0);
                WentToSdCases += (ushort)(checkData.PlayerInHand.WentToSd ? 1 : 0);
                WonHandAtSdCases += (ushort)(checkData.PlayerInHand.IsWinner && checkData.PlayerInHand.WentToSd ? 1 : 0);
            }

            // Without a hit action only the counters above and Cases and Opportunities are
            // updated; profit, bet sizing, vs-hero, diagram, board-group and next-action data are
            // skipped.
            if (checkData.HitedAction == null)//UNGROUPED
            {
                IncrementDataCasesOpportunitesNumbers(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);
                return this;
            }

            if(checkData.BetSizingData.Count > 0)
            {
                foreach(var betSizingCheckData in checkData.BetSizingData)
                {
                    // Every bet-sizing entry is passed on, including ones that are not cases, with
                    // its own case and opportunity flags plus the hero's actions and the hand's
                    // profit.
                    GetOrCreateBetSizingDataSet().Increment(betSizingCheckData.Id, betSizingCheckData.Case, betSizingCheckData.Opp, checkData.HitedActionType, checkData.NextHerosAction, checkData.ActionProfit);
                }
            }
            
            // The vs-hero split counts both cases and opportunities for hands marked as played
            // against the hero.
            if (checkData.IsVsHero)
            {
                //Update StatData of vs Hero
                IncrementStatDataVsHero(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp, checkData.HeroId);
            }

            if (checkData.HitCaseOpp.Case)
            {
                // The sum grows for every case, while the average and deviation below ignore cases
                // whose hit action type is None.
                ActionProfit += (float)checkData.ActionProfit;
                if (checkData.HitedAction.Type != ActionTypes.None)
                {
                    // Cases still holds the count before this hand, since it is incremented only
                    // at the end of Update; zero means the mean and deviation are seeded here
                    // instead of updated.
                    if (Cases == 0)
                    {
                        ActionProfitAverage = ActionProfit;
                        ActionProfitDispersion = 0;
                    }
                    else
                    {
                        // Passes the pre-hand Cases as n, so the running mean and deviation
                        // include this hand exactly once.
                        ActionProfitDispersion = Update_Standard_Deviation(ActionProfitDispersion, Cases, checkData.ActionProfit, ActionProfitAverage, out var updatedProfitAverage);
                        ActionProfitAverage = updatedProfitAverage;
                    }
                }
            }

            // Hold'em preflop hands with known pocket cards and a real action qualify either as a
            // case or when the hero's last action type in the filter is known and differs from the
            // hit action type.
            if (checkData.IsPreflopFilter
                && checkData.Hand.IsTexasHoldem
                && checkData.PlayerInHand.IsCardsKnown
                && checkData.HitedActionType != ActionTypes.None
                && (checkData.HitCaseOpp.Case
                    || (checkData.LastHerosActionTypeInFilter.HasValue
                        && checkData.LastHerosActionTypeInFilter != checkData.HitedActionType)))
            {
                // Non-case hands reach the diagram only when the filter asks for the second
                // diagram.
                if (checkData.HitCaseOpp.Case || checkData.Filter.BuildSecondDiagram)
                {
                    // Adds the hand under one bet-sizing id; the raise flag is whether the hit
                    // action was a raise and the faced flag whether the villain's next action was
                    // a raise or bet.
                    Action<int> addPreflopHand = id =>
                    {
                        GetPreflopDiagramData()
                            .AddHand(
                            checkData.PlayerInHand.PocketCardsHoldem,
                            checkData.Hand.IdInDatabase,
                            insert,
                            checkData.IsVsHero,
                            checkData.Hand.DatePlayed.ToDateHash(),
                            checkData.HitedActionType == ActionTypes.Raise,
                            id,
                            checkData.ActionProfit,
                            checkData.NextVillainsActionType == ActionTypes.Raise || checkData.NextVillainsActionType == ActionTypes.Bet,
                            checkData.HeroId,
                            allowDuplicatesInDiagram
                        );
                    };

                    // Keeps bet-sizing entries that are cases or whose option action type is None
                    // or Call; each kept id adds the hand once, so one hand can appear under
                    // several ids.
                    var preflopBetSizingIds = checkData.BetSizingData.Where(x => x.Case || x.BetSizingOption.ActionType == ActionTypes.None || x.BetSizingOption.ActionType == ActionTypes.Call).Select(x => x.Id);
                    if (preflopBetSizingIds.Any())
                    {
                        foreach (var betSizingId in preflopBetSizingIds)
                        {
                            addPreflopHand(betSizingId);
                        }
                    }
                    else
                    {
                        // Id 0 is used when no bet-sizing entry qualifies, so the hand is still
                        // added once.
                        addPreflopHand(0);
                    }
                }
            }

            if (checkData.IsPreflopFilter)
            {
                // The raise stat counts an opportunity only when a raise was possible or made,
                // while the call stat below counts every preflop hand with a hit action.
                if (checkData.HitedAction.IsRaisePossible || checkData.HitedAction.Type == ActionTypes.Raise)
                {
                    GetPreflopDiagramData().IncrementRaiseStat(checkData.HitedAction.Type == ActionTypes.Raise, true);
                }
                GetPreflopDiagramData().IncrementCallStat(checkData.HitedAction.Type == ActionTypes.Call, true);
            }

            // Postflop diagram entries need hit groups and a Hit flag, and go under the hand's hit
            // board groups as well.
            if (checkData.IsPreflopFilter == false && checkData.HitedGroups != null && checkData.HitCaseOpp.Hit)
            {
                Action<int> addPostflopHand = id =>
                {
                    this.GetPostflopDiagramData()
                        .AddHand(
                        checkData.Hand.IdInDatabase,
                        checkData.HitedGroups,
                        insert,
                        checkData.IsVsHero,
                        checkData.HitedBoardGroups,
                        checkData.Hand.DatePlayed.ToDateHash(),
                        id,
                        checkData.ActionProfit,
                        checkData.NextVillainsActionType == ActionTypes.Raise || checkData.NextVillainsActionType == ActionTypes.Bet,
                        checkData.HeroId,
                        allowDuplicatesInDiagram
                    );
                };

                // Unlike the preflop selection, only bet-sizing entries that are cases qualify
                // here; with none, the hand is added once under id 0.
                var postflopBetSizingIds = checkData.BetSizingData.Where(x => x.Case).Select(x => x.Id);
                if (postflopBetSizingIds.Any())
                {
                    foreach (var betSizingId in postflopBetSizingIds)
                    {
                        addPostflopHand(betSizingId);
                    }
                }
                else
                {
                    addPostflopHand(0);
                }
            }

            //HITED BOARD GROUPS
            if (checkData.HitedBoardGroups != null)
            {
                foreach (var hitedBoardGroup in checkData.HitedBoardGroups)
                {
                    // Finds the board group's entry or creates one for that id, then adds this
                    // hand's case and opportunity flags to it.
                    var boardGroupStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == hitedBoardGroup, hitedBoardGroup);
                    boardGroupStatData.Cases += checkData.HitCaseOpp.Case ? 1 : 0;
                    boardGroupStatData.Opportunites += checkData.HitCaseOpp.Opp ? 1 : 0;
                    // Fetched before the checks below, so the group's next-action set is created
                    // even when nothing is added to it.
                    var nextActionData = boardGroupStatData.GetNextHerosActionsStatData();
                    if (checkData.HitCaseOpp.Case)
                    {
                        boardGroupStatData.ActionProfit +=
                            checkData.ActionProfit;
                    }

                    if (checkData.NextHerosActionType.HasValue)
                    {
                        if (checkData.HitCaseOpp.Case)
                        {
                            // The hero's actual next action is recorded with its first flag true,
                            // and each analog type with false; analog Raise is skipped when
                            // raising was not possible.
                            nextActionData.Increment(checkData.NextHerosActionType.Value, true, true);
                            checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
                            {
                                if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                                {
                                    nextActionData.Increment(x, false, true);
                                }
                            });
                        }
                    }
                }
            }

            //NEXT ACTION DATA
            if (checkData.HitCaseOpp.Case && checkData.HitedActionType != ActionTypes.None)
            {
                // Gathers hero and villain follow-up actions for case hands with a hit action type
                // other than None; the first argument is true for hero entries and false for
                // villain entries.
                var nextActionData = GetNextActionStatDatas();

                if (checkData.NextHerosActionType.HasValue)
                {
                    nextActionData.Increment(true, checkData.NextHerosActionType.Value, true, true);
                    checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
                    {
                        if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                        {
                            nextActionData.Increment(true, x, false, true);
                        }
                    });
                }

                // With no villain response recorded, Fold is counted as the villain's action with
                // Call and Raise as alternatives, except after a call flagged almost all-in, where
                // nothing is added.
                if (checkData.NextVillainsActionType.HasValue == false)
                {
                    if (checkData.HitedAction.Type != ActionTypes.Call || !checkData.HitedAction.IsAlmostAllin)
                    {
                        nextActionData.Increment(false, ActionTypes.Fold, true, true);
                        nextActionData.Increment(false, ActionTypes.Call, false, true);
                        nextActionData.Increment(false, ActionTypes.Raise, false, true);
                    }
                }
                else if ((checkData.HitedAction.Type == ActionTypes.Raise || checkData.HitedAction.Type == ActionTypes.Bet)
                    && (checkData.NextVillainsActionType == ActionTypes.Check || checkData.NextVillainsActionType == ActionTypes.Bet))
                {
                    nextActionData.Increment(false, ActionTypes.Fold, true, true);
                    nextActionData.Increment(false, ActionTypes.Call, false, true);
                    nextActionData.Increment(false, ActionTypes.Raise, false, true);
                }
                else
                {
                    // Otherwise the villain's actual action is recorded, plus its analog types,
                    // skipping Raise when the villain could not raise.
                    nextActionData.Increment(false, checkData.NextVillainsActionType.Value, true, true);
                    checkData.NextVillainsActionType.Value.GetAnalogActionTypes().ForEach(x =>
                    {
                        if (x != ActionTypes.Raise || checkData.NextVillainsAction.IsRaisePossible)
                        {
                            nextActionData.Increment(false, x, false, true);
                        }
                    });
                }
            }

            //Update StatData
            IncrementDataCasesOpportunitesNumbers(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);

            return this;
        }

        //Standart deviation new approximation
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static float Update_Standard_Deviation(double lastStdDev, int n, double x, double lastAve, out float newAve)
        {
            // Running mean after one more value; e.g. n = 1, lastAve = 10, x = 20 gives newAve =
            // 15.
            newAve = (float)(1.0 / (n + 1) * (lastAve * n + x));
            var delta = newAve - lastAve;
            // New population deviation from the old one; continuing the example with lastStdDev =
            // 0, delta = 5: sqrt(1/2 * (1 * (0 + 25) + 25)) = 5, matching the spread of the values
            // 10 and 20.
            return (float)Math.Sqrt(1.0 / (n + 1) * (n * (lastStdDev * lastStdDev + delta * delta) + Math.Pow((x - newAve), 2)));
        }

        //Standart deviation mix
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static float Mix_Standard_Deviation(double a, double b, int n, double c, double d, int m, double ave)
        {
            // Pools two groups given their deviations a and c, their means b and d, their counts n
            // and m and the combined mean ave; it is the same formula AddData writes inline.
            return (float)Math.Sqrt((1.0 / (n + m)) * (Math.Pow(a, 2) * n + Math.Pow(b, 2) * n + Math.Pow(c, 2) * m + Math.Pow(d, 2) * m - 2 * ave * (n * b + m * d) + (n + m) * Math.Pow(ave, 2)));
        }

        //POST
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementDataPostInfo(byte boardGroupId, int cases, int opp)
        {
            // Board group entries are found or created by id, as in Update's board-group loop.
            var boardGroupStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == boardGroupId, boardGroupId);
            // Both counts are added only while the opportunity total stays below 32767; otherwise
            // neither changes, so cases and opportunities stay in step.
            if (boardGroupStatData.Opportunites + opp < 32767)
            {
                boardGroupStatData.Cases += (ushort)cases;
                boardGroupStatData.Opportunites += (ushort)opp;
            }
        }

        //CASES & OPP
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementDataCasesOpportunitesNumbers(bool cases, bool opp)
        {
            // Each flag adds at most one, so one Update call counts a hand at most once.
            Cases += cases ? 1 : 0;
            Opportunities += opp ? 1 : 0;
        }

        //VS HERO
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementStatDataVsHero(bool hitedCase, bool hitedOpp, byte heroId)
        {
            // Adds to the totals, then to the entry for heroId, creating that entry with the same
            // 0 or 1 counts when it does not exist.
            VsHeroCases += (ushort)(hitedCase ? 1 : 0);
            VsHeroOpps += (ushort)(hitedOpp ? 1 : 0);

            var statVsHeroDatas = GetOrCreateStatVsHeroDatas();

            var statVsHeroData = statVsHeroDatas.FirstOrDefault(x => x.HeroId == heroId);
            if (statVsHeroData != null)
            {
                statVsHeroData.Increment(hitedCase ? 1 : 0, hitedOpp ? 1 : 0);
                return;
            }

            statVsHeroDatas.Add(new StatVsHeroData()
            {
                HeroId = heroId,
                Cases = hitedCase ? 1 : 0,
                Opps = hitedOpp ? 1 : 0,
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<StatVsHeroData> GetOrCreateStatVsHeroDatas()
        {
            // Creates and stores the list on first use, so callers can add to the result directly.
            return StatVsHeroDatas ?? (StatVsHeroDatas = new List<StatVsHeroData>());
        }

        //IS EMPTY
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEmpty()
        {
            // Looks only at the two counters; diagram contents are checked separately by
            // IsDiagramDataEmpty.
            return Cases == 0
                && Opportunities == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDiagramDataEmpty()
        {
            // A missing diagram counts as empty, so true means neither side has diagram data.
            return (PreflopDiagramData == null || PreflopDiagramData.IsEmpty())
               && (PostflopDiagramData == null || PostflopDiagramData.IsEmpty());
        }

        //GET UNGROUPED HANDS
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetUngroupedHands()
        {
            // Returns a new empty list on every call.
            return new List<int>();
        }

        //GET DIAGRAM DATA
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopDiagramDataMemoryLight GetPreflopDiagramData()
        {
            // Creates the diagram on first request, so Update can add hands without checking for
            // null.
            if (PreflopDiagramData == null)
            {
                PreflopDiagramData = new PreflopDiagramDataMemoryLight();
            }
           
            return PreflopDiagramData;
        }

        //GET POSTFLOP DIAGRAM DATA
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataMemoryLight GetPostflopDiagramData()
        {
            // Same lazy creation as the preflop getter, used by Update's postflop branch.
            if (PostflopDiagramData == null)
            {
                PostflopDiagramData = new PostflopDiagramDataMemoryLight();
            }

            return PostflopDiagramData;
        }


        //STAT VALUE DOUBLE
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? StatValueDouble()
        {
            // Percentage of opportunities that were cases; e.g. 3 cases over 12 opportunities
            // gives 25.0, and zero opportunities gives null rather than dividing by zero.
            if (Opportunities > 0)
            {
                return Cases / (double)Opportunities * 100;
            }

            return null;
        }

        //STAT VALUE
        public StatValue StatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(Cases, Opportunities); }
        }


        //WON HAND STAT VALUE
        public StatValue WonHandStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WonHandCases, Cases); }
        }

        //WENT TO SD STAT VALUE
        public StatValue WentToSdStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WentToSdCases, Cases); }
        }


        //WON AT SD STAT VALUE
        public StatValue WonAtSdStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WonHandAtSdCases, WentToSdCases); }
        }
        
        //VS HERO STAT VALUE
        public StatValue VsHeroStatValueTotal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(VsHeroCases, VsHeroOpps); }
        }

        //VS HERO STAT VALUE
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatValue VsHeroStatValue(byte heroId)
        {
            // Hero id 0 selects the combined total over all heroes instead of a single entry.
            if (heroId == 0)
            {
                return VsHeroStatValueTotal;
            }

            // A hero with no entry, or a record with no per-hero list, yields the helper's value
            // for zero cases over zero opportunities.
            return StatVsHeroDatas?.FirstOrDefault(x => x.HeroId == heroId)?.StatValue
                   ?? StatValueHelper.GetStatValue(0, 0);
        }

        //AVAILABLE HANDS COUNT
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AvailableHandsCount()
        {
            // Returns 0 unconditionally.
            return 0;
        }

        //GET BOARD STAT DATAS
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BoardGroupStatData> GetBoardStatDatas()
        {
            // Creates the list on first request so Update and IncrementDataPostInfo can look up or
            // add groups without a null check.
            if (BoardStatDatas == null)
            {
                BoardStatDatas = new List<BoardGroupStatData>();
            }

            return BoardStatDatas;
        }

        //GET NEXT ACTION STAT DATAS
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextActionStatDataSet GetNextActionStatDatas()
        {
            // Creates the next-action set lazily, as the other getters do.
            if (NextActionsStatDatas == null)
            {
                NextActionsStatDatas = new NextActionStatDataSet();
            }

            return NextActionsStatDatas;
        }

        //GET BOARD GROUP STAT DATA OR NULL
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardGroupStatData GetBoardGroupStatData(int boardGroupId)
        {
            // Unlike GetBoardStatDatas this never creates anything, returning null when the list
            // or the id is absent.
            if (BoardStatDatas == null)
            {
                return null;
            }

            return BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == boardGroupId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingDataSet GetOrCreateBetSizingDataSet()
        {
            // Creates the bet-sizing set on first use so Update can increment it directly.
            if (this.BetSizingDataSet == null)
            {
                this.BetSizingDataSet = new BetSizingDataSet();
            }
            return this.BetSizingDataSet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataProxy GetPostlopDiagramDataProxy(Filter filter, bool isOmaha, Func<PostflopCellHandData, bool> handFilter = null, bool toSort = true, bool excludeIfFacedRaiseOrBet = false)
        {
            // No postflop diagram means no proxy; callers must handle null.
            if (this.PostflopDiagramData == null)
            {
                return null;
            }

            // The filter provides different postflop group ids for Omaha and Hold'em, chosen by
            // isOmaha.
            var groupsIds = isOmaha ? filter.GetPostflopGroupsIdsOmaha() : filter.GetPostflopGroupsIdsHoldem();

            if (groupsIds.Count > 0)
            {
                // The hand filter, sort flag and raise-or-bet exclusion are passed straight to the
                // diagram, and the proxy gets a link back to this StatData; a filter with no
                // groups returns null.
                var specialData =  this.PostflopDiagramData.GetDataForGroups(groupsIds, handFilter, toSort, excludeIfFacedRaiseOrBet);
                specialData.StatData = this;
                return specialData;
            }

            return null;
        }

    }
}
