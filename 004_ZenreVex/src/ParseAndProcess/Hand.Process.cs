/*
 * Turns a parsed poker hand into derived statistics in one pass. Process validates the hand,
 * assigns table positions from seat order, and seeds each player's stack and street bet from
 * posted blinds and antes. It then replays every street's actions, keeping a running pot and a
 * per-player CurrentActionData table of those still in the hand. Each action gets stack, pot and
 * raise-size ratios, and players collect preflop and positional flags. Afterwards it settles
 * uncalled bets, end stacks, next-hand estimates, tournament places and rake shares, plus side
 * pots and all-in equity for completed all-in showdowns. The method runs once per Hand, and
 * dynamic hands stop before the all-in work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// Runs the whole processing pass and returns this same Hand. NoInlining keeps the JIT from
        /// inlining the method. After the argument and already-processed checks, every failure
        /// except LoadingBaseStatsException leaves as a HandProcessingException that carries the
        /// hand and is logged first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Hand Process([NotNull] IRegHelper iRegHelper)
        {
            // Null is rejected before IsProcessed is set, so a null argument leaves the hand still
            // processable.
            if (iRegHelper == null) throw new ArgumentNullException(nameof(iRegHelper));
            if (IsProcessed)
            {
                throw new InvalidOperationException("Hand is already processed");
            }
            // The flag is set before the try block. A hand whose processing throws therefore stays
            // marked processed, and any further call fails here instead of re-running on partly
            // changed data.
            IsProcessed = true;

            try
            {
                // These checks sit inside the try, so they surface wrapped in
                // HandProcessingException. A zero big blind would otherwise turn every InBB ratio
                // below into infinity or NaN.
                if (Players.Count == 1)
                {
                    throw new InvalidOperationException("Players.Count == 1");
                }

                if (GameTypeOption == null)
                {
                    throw new InvalidOperationException("GameTypeOption is null");
                }

                if (BBAmount.IsAlmostZero())
                {
                    throw new InvalidOperationException("BBAmount is zero");
                }

                // Only completed hand histories get their time shifted by room; dynamic hands keep
                // DatePlayed as given.
                if (!IsDynamic)
                {
                    DatePlayed = TimeShiftHelper.GetShifted(DatePlayed, Room);
                }

                if (IsCap)
                {
                    // The cap is a fixed number of big blinds, 30 for one room and 20 otherwise;
                    // with a big blind of 0.5 that is 15 or 10. Every starting stack is then
                    // clamped to it, so all later stack math sees capped stacks.
                    CapAmount = ((Room == Rooms.WinningPokerNetwork ? 30 : 20) * BBAmount).RoundDeviation();
                    foreach (PlayerInHand x in Players)
                    {
                        x.InitialStacksize = Math.Min(CapAmount, x.InitialStacksize);
                    }
                }
                else
                {
                    // With no cap, Double.MaxValue makes every Math.Min(CapAmount, ...) below
                    // return its other argument unchanged.
                    CapAmount = Double.MaxValue;
                }

                // Sitting-out players are dropped only in cash games; tournament players stay
                // dealt in.
                if (!IsTourney) RemoveSitoutedPlayers();

                // Players waiting for the big blind are removed only from finished cash-game
                // histories that contain street data, so they take no position.
                if (!IsDynamic && !IsPartial && !IsTourney && StreetDatas != null &&
                    StreetDatas.Count > 0)
                {
                    Players.RemoveAll(x => x.IsWaitForBB == true);
                }

                // The order set here is what the position loop below walks through, so
                // PositionIndex and Position depend on it.
                Players.Sort(new ComparerLamda<PlayerInHand>(k => k.SeatNmb, k => k.IsHero ? 1 : 0, true));

                // Positions are assigned for completed hands, and in dynamic mode only for the
                // listed room format or live play; otherwise the existing Position values stay as
                // they are.
                if (!IsDynamic || HhFormatRoom == Rooms.PartyPoker || IsLive)
                {
                    // When no player is flagged as big blind, its index comes from the small
                    // blind: one seat later heads-up, two seats later otherwise, wrapping once
                    // past the end. With 6 players and the small blind at index 5 that gives 7,
                    // wrapped to 1.
                    int indexBB = Players.IndexOf(k => k.IsHeroBigBlind);

                    if (indexBB == -1)
                    {
                        int indexSb = Players.IndexOf(t => t.IsHeroSmallBlind);
                        if (Players.Count > 2)
                        {
                            indexBB = indexSb + 2;
                        }
                        else
                        {
                            indexBB = indexSb + 1;
                        }

                        if (indexBB >= Players.Count)
                        {
                            indexBB -= Players.Count;
                        }
                    }

                    if (indexBB == -1)
                    {
                        throw new InvalidOperationException("Can't find BB position");
                    }

                    // Each position is a single bit counted backwards from the big blind in list
                    // order. The big blind gets 1 << 0, the seat before it 1 << 1, and seats after
                    // it wrap around. With 6 players and the big blind at index 2, indices 0 to 5
                    // get shifts 2, 1, 0, 5, 4, 3.
                    for (int i = 0; i < Players.Count; i++)
                    {
                        PlayerInHand p = Players[i];
                        p.PositionIndex = i;
                        // With a straddle, the seat right after the big blind takes Straddle
                        // instead of a bit position; this includes the wrap from the last index to
                        // the first.
                        if (HasStraddle == true && (indexBB - i == -1 || (i == 0 && indexBB == Players.Count - 1)))
                        {
                            p.Position = Positions.Straddle;
                        }
                        else
                        {
                            p.Position = indexBB - i >= 0 ? (Positions) (1 << (indexBB - i)) : (Positions) (1 << (Players.Count + indexBB - i));
                        }

                        // In tournaments of this room format the seats derived as blinds are
                        // marked as the first blind posters; PostedSmallBlindFirst feeds the bet
                        // seeding below.
                        if (HhFormatRoom == Rooms.PartyPoker && IsTourney)
                        {
                            if (p.Position == Positions.BB)
                            {
                                Players[i].PostedBigBlindFirst = true;
                            }
                            else if (p.Position == Positions.SB)
                            {
                                Players[i].PostedSmallBlindFirst = true;
                            }
                        }

                        // Heads-up the small blind is the dealer; otherwise the button is.
                        p.IsDealer = Players.Count == 2 ? p.Position == Positions.SB : p.Position == Positions.BTN;
                    }
                }

                string heronameInConfig = ConfigRooms.I.GetHeroname(Room);
                // A blank configured name falls back to HeroPlayer. Otherwise the first player
                // with that exact nickname is taken, or null when nobody matches, which turns off
                // every config-hero check later.
                HeroPlayerByConfig = String.IsNullOrWhiteSpace(heronameInConfig) ? HeroPlayer : Players.FirstOrDefault(x => x.Nickname == heronameInConfig);
                
                Players.ForEach(k => k.InitialStacksizeInBBDynamic = k.InitialStacksizeDynamic / BBAmount);

                foreach (PlayerInHand p in Players)
                {
                    // Adds every posted ante and blind to M, plus a full small or big blind for
                    // each out-of-queue post and the straddle. Six players with 0.1 antes and
                    // blinds of 0.5 and 1 add 0.6 + 1.5 = 2.1. M then divides stacks and amounts
                    // into the InM values.
                    M += (p.PostedAnteAmount + p.PostedBigBlindAmount + p.PostedSmallBlindAmount);
                    if (p.PostedSmallBlindOutOfQueue)
                    {
                        M += SBAmount;
                    }

                    if (p.PostedBigBlindOutOfQueue)
                    {
                        M += BBAmount;
                    }
                }

                if (HasStraddle)
                {
                    M += Straddle;
                }

                // curDic holds one CurrentActionData per player still in the hand and is the
                // running table the action replay reads and updates; folding removes the entry.
                // activePositions likewise loses a position when its player folds.
                var curDic = new Dictionary<string, CurrentActionData>();
                List<Positions> activePositions = new List<Positions>();

                foreach (PlayerInHand p in Players)
                {
                    // Dictionary.Add throws on a repeated nickname, so two players with the same
                    // name stop processing. The config hero always counts as regular.
                    DicNickname_IsReg.Add(p.Nickname, (iRegHelper != null) && ((p == HeroPlayerByConfig) || (iRegHelper.IsReg(p.Nickname, Room, GameTypeOption))));

                    // Defaults that the replay overwrites when the player acts on, or sees, a
                    // later street.
                    p.LastActionStreet = Streets.River;
                    p.LastSeenStreet = Streets.Preflop;

                    if (p.PostedBigBlindOutOfQueue)
                    {
                        SomebodyPostedBbOutOfQueue = true;
                    }

                    // Only the player whose derived position is the big blind becomes PlayerOnBB;
                    // a straddler is found by the posted flag instead.
                    if (p.Position == Positions.BB)
                    {
                        PlayerOnBB = p;
                    }
                    else if (p.PostedStraddle)
                    {
                        PlayerOnStraddle = p;
                    }

                    p.InitialStacksizeInBB = (p.InitialStacksize / BBAmount).RoundDeviation();
                    p.InitialStacksizeInM = (p.InitialStacksize / M).RoundDeviation();

                    // In tournaments every player counts as active, even when sitting out.
                    if (!p.IsSittingOut || IsTourney)
                    {
                        ActivePlayersCount++;
                    }

                    Chipsum += p.InitialStacksize;

                    double betAmount = 0.0;
                    // Chips already in before any action: the big blind's post, the small blind's
                    // post only if it was posted first, plus ante, out-of-queue blinds and
                    // straddle. A small blind of 0.5 with a 0.1 ante gives 0.6.
                    betAmount = ((p.Position == Positions.BB ? p.PostedBigBlindAmount : (p.Position == Positions.SB && p.PostedSmallBlindFirst ? p.PostedSmallBlindAmount : 0.0)) + p.PostedAnteAmount).RoundDeviation();
                    if (p.PostedBigBlindOutOfQueue)
                    {
                        betAmount += BBAmount;
                    }

                    if (p.PostedSmallBlindOutOfQueue)
                    {
                        betAmount += SBAmount;
                    }

                    if (p.PostedStraddle)
                    {
                        betAmount += Straddle;
                    }

                    // Continuing that example, Stacksize is initial minus 0.6. The street
                    // BetAmount is 0.5, because the ante and a dead out-of-queue small blind do
                    // not count toward matching a bet. InitialStacksizeOnStreet is initial minus
                    // 0.1.
                    curDic.Add(p.Nickname,
                        new CurrentActionData() {
                            Player = p,
                            Stacksize = (p.InitialStacksize - betAmount).RoundDeviation(),
                            BetAmount = (betAmount - p.PostedAnteAmount - (p.PostedSmallBlindOutOfQueue ? SBAmount : 0.0)).RoundDeviation(),
                            InitialStacksizeOnStreet = (p.InitialStacksize - p.PostedAnteAmount - (p.PostedSmallBlindOutOfQueue ? SBAmount : 0.0)).RoundDeviation()
                        });

                    // InvestmentInHand starts with everything posted and grows by each action's
                    // chips during the replay.
                    p.InvestmentInHand = betAmount;

                    // In this room format a player who posted the small blind first without
                    // sitting in the small blind also has that blind added to their investment,
                    // but not to their street bet.
                    if (HhFormatRoom == Rooms.Winamax && p.PostedSmallBlindFirst && p.Position != Positions.SB)
                    {
                        p.InvestmentInHand += SBAmount;
                    }

                    activePositions.Add(p.Position);

                    if (p.IsCardsKnown)
                    {
                        HasKnownCards = true;
                        if (IsTexasHoldem)
                        {
                            p.PreflopCardsNmb = p.PocketCardsHoldem.GetPreflopCellNmb();
                        }
                    }

                    // A fresh dictionary per player; the replay appends each action's short
                    // abbreviation under its street.
                    p.ActionStamps = new Dictionary<Streets, string>();

                    // IsHero is recomputed here from Heroname, after the sort above already used
                    // the earlier value.
                    p.IsHero = p.Nickname == Heroname;
                    if (p.IsHero)
                    {
                        HeroPosition = p.Position;
                        HerosPositionInNextHand = HeroPosition.GetNextPosition(Players.Count, HasStraddle);
                    }
                }

                // The highest position value marks the first player to act. When positions come
                // from the loop above and there is no straddle, that is the seat just after the
                // big blind.
                FirstPlayerToAct = Players.WithMaxValue(x => x.Position);

                FirstPlayerToAct.IsFirstToActInHand = true;

                // The running pot starts from M, the blinds, antes and straddle already posted.
                // totalBetMinusRake tracks the same pot growth within one street, so the rake
                // estimate can use both.
                double totalBet = M;
                double totalBetMinusRake = M;

                // Filled with players who make a non-fold action and emptied of them when they
                // fold; it feeds IsRegVsFishAction.
                var foldedPlayers = new HashSet<string>();
                
                // Actions per player across all streets, used to link each action to the same
                // player's next one.
                var dicAllActionsByPlayer = new Dictionary<string, List<ActionInHand>>();

                IsInInitialState = StreetDatas.Count == 0 || StreetDatas[0].Actions.Count == 0;

                bool heroExists = HasHero;
                bool heroConfigExists = HeroPlayerByConfig != null;

                bool isPreflopRaised = false;
                bool isPreflop3Bet = false;
                bool isPreflopMore3Bomb = false;

                // True when every street is preflop and every action there is an all-in by someone
                // other than SmartHeroname. All is true on an empty sequence, so a hand with no
                // streets, or a preflop street with no actions, also counts.
                IsAutoAllinAfterBlinds = StreetDatas.All(x => x.Street == Streets.Preflop && x.Actions.All(k => k.Nickname != SmartHeroname && k.ParsedData.IsAllin.HasValue && k.ParsedData.IsAllin.Value == true));

                List<string> playersAllined = new List<string>();

                foreach (StreetData streetData in StreetDatas)
                {
                    // Records how many players were already all-in when this street starts.
                    streetData.PlayersInAllinCount = playersAllined.Count;

                    LastStreet = streetData.Street;
                    if (streetData.StreetBoardCards != null)
                    {
                        // Board grows street by street as a concatenation of short card strings.
                        // Each street's BoardCards is parsed from the whole board so far, and a
                        // null Board gives null cards.
                        Board += streetData.StreetBoardCards.AggregateToStr(card =>
                        {
                            card.RiskyFixCard();
                            return card.ToShortStr();
                        });
                    }
                    streetData.BoardCards = Board?.ReadCards();

                    // Heads-up on the flop, each remaining player gets a two-player action stamp.
                    if ((streetData.Street == Streets.Flop && curDic.Count == 2))
                    {
                        curDic.ForEach(x => x.Value.Player.TwoSortHiActionStamp = x.Value.Player.GetTwoSortHiActionStamp());
                    }

                    if (streetData.Street != Streets.Preflop)
                    {
                        curDic.ForEach(player => player.Value.Player.LastSeenStreet = streetData.Street);
                    }

                    // From the flop on, each player's stack at the start of the street is the
                    // stack left after earlier streets.
                    if (streetData.Street != Streets.Preflop)
                    {
                        foreach (var x in curDic)
                        {
                            x.Value.InitialStacksizeOnStreet = x.Value.Stacksize;
                        }
                    }

                    // In this room format, players whose Stacksize is under 0.001 are dropped from
                    // curDic on postflop streets so they are not treated as live players.
                    // RemoveIfExists tolerates names already gone.
                    if (HhFormatRoom == Rooms.PartyPoker && streetData.Street != Streets.Preflop)
                    {
                        foreach (PlayerInHand x in Players.Where(x => x.Stacksize < 0.001))
                        {
                            curDic.RemoveIfExists(x.Nickname);
                        }
                    }

                    // A street without actions only records snapshots. In dynamic mode the
                    // previous street's last action learns who acts next: the non-folded player
                    // with the highest position value. For completed hands the pot and remaining
                    // stacks are stored.
                    if (streetData.Actions.Count == 0)
                    {
                        if (IsDynamic && streetData.Street != Streets.Preflop)
                        {
                            StreetData prevStreet = StreetDatas.PreviousTo(streetData);
                            if (prevStreet.Actions.Count > 0)
                            {
                                prevStreet.Actions.Last().NextPlayerToAct = Players.Where(k => !k.IsFolded).WithMaxValue(k => k.Position);
                            }
                        }

                        if (streetData.Street != Streets.Preflop && IsDynamic == false)
                        {
                            streetData.InitialPot = totalBet;
                            // Each remaining stack here is the initial stack minus everything
                            // invested so far, rounded.
                            Players.Where(x => x.IsFolded == false).ForEach(p => streetData.PlayersStackSizes.Add(p.Nickname, (p.InitialStacksize - p.InvestmentInHand).RoundDeviation()));
                            streetData.InitialPotInBB = (streetData.InitialPot / BBAmount).RoundDeviation();
                        }
                    }
                    else
                    {
                        LastStreetWithAction = streetData.Street;

                        // Each distinct player who acts on the street, folders included, in order
                        // of first action; used after the loop to flag first and last actions.
                        List<string> acceptedNotFoldPlayers = new List<string>();

                        streetData.InitialPot = totalBet;
                        streetData.InitialPotInBB = (totalBet / BBAmount).RoundDeviation();

                        // Holds this street's own value. It picks the limit bet sizes and names
                        // the street in an error message.
                        Streets prevStreet = streetData.Street;

                        bool betIsMade = false;

                        ActionInHand lastNonFoldAction = null;
                        bool streetIsFinished = false;
                        // Preflop the blinds already count as a bet, so an all-in of unknown type
                        // there is treated as a call or raise, never a bet.
                        bool bigBetIsMade = streetData.Street == Streets.Preflop;

                        // currentBet is the largest raise increment so far and biggestBetInRound
                        // the highest total bet; their sum is the minimum raise. Preflop with
                        // PreflopBigBet 1 the minimum raise is 2. After a raise to 3, currentBet
                        // becomes 2 and biggestBetInRound 3, so the next minimum is 5.
                        double currentBet = (streetData.Street == Streets.Preflop ? PreflopBigBet : 0.0);
                        double biggestBetInRound = (streetData.Street == Streets.Preflop ? PreflopBigBet : 0.0);

                        int raisesNmb = 0;
                        string previousActionStamp = null;
                        bool raiseIsMade = false;

                        for (int i = 0; i < streetData.Actions.Count; i++)
                        {
                            ActionInHand action = streetData.Actions[i];

                            // Any non-fold action, a check included, marks the hand as not being a
                            // walk.
                            if (action.Type != ActionTypes.Fold)
                            {
                                SomebodyDidVip = true;
                            }

                            LastAction = action;

                            PlayerInHand playerData = FindPlayer(action.Nickname);

                            // curDic has no entry for a folded player, so an action by one throws
                            // and the whole hand fails.
                            if (!curDic.ContainsKey(action.Nickname))
                            {
                                throw new InvalidOperationException($"{action.Nickname} acts after fold");
                            }

                            CurrentActionData cAct = curDic[action.Nickname];
                                
                            // The hero-left flags are recorded before being cleared, so the hero's
                            // own fold still reports the hero as in the hand.
                            action.IsHero = HasHero && action.Nickname == Heroname;
                            action.IsHeroLeftInHand = heroExists;
                            action.IsHeroByConfigLeftInHand = heroConfigExists;

                            if (action.IsHero && action.Type == ActionTypes.Fold)
                            {
                                heroExists = false;
                            }

                            if (heroConfigExists && action.Nickname == HeroPlayerByConfig.Nickname && action.Type == ActionTypes.Fold)
                            {
                                heroConfigExists = false;
                            }

                            if (IsDynamic == false && !IsLive)
                            {
                                // An all-in with no parsed type gets one: a bet if nobody has bet
                                // on the street, a call if the street bet plus the amount does not
                                // exceed the largest street bet, else a raise. With 0.5 in and a
                                // largest bet of 1, an all-in of 0.5 is a call and one of 2 is a
                                // raise. In one room format that raise amount becomes the total
                                // 2.5.
                                if (action.ParsedData.Type == null && action.ParsedData.IsAllin != null)
                                {
                                    if (action.ParsedData.IsAllin.Value)
                                    {
                                        if (!bigBetIsMade)
                                        {
                                            action.Type = ActionTypes.Bet;
                                        }
                                        else if (cAct.BetAmount + action.Amount <= curDic.Values.Max(t => t.BetAmount))
                                        {
                                            action.Type = ActionTypes.Call;
                                        }
                                        else
                                        {
                                            action.Type = ActionTypes.Raise;
                                            if (HhFormatRoom == Rooms.IPoker)
                                            {
                                                action.Amount = (action.Amount + cAct.BetAmount).RoundDeviation();
                                            }
                                        }
                                    }
                                }
                            }

                            // These formats give raise amounts as the increment; adding the
                            // player's street bet turns them into the total the rest of the loop
                            // expects, so 1 in plus a raise of 2 becomes a raise to 3.
                            // IsDynamicallyProcessed is set at the end of each dynamic action and
                            // keeps an action from being converted twice.
                            if (HhFormatRoom == Rooms.PartyPoker || HhFormatRoom == Rooms.Pacific || HhFormatRoom == Rooms.WinningPokerNetwork)
                            {
                                if (action.Type == ActionTypes.Raise)
                                {
                                    if ((IsDynamic == false || action.IsDynamicallyProcessed == false))
                                    {
                                        action.Amount = (action.Amount + cAct.BetAmount).RoundDeviation();
                                    }
                                }
                            }

                            // Calls from these side-software sources arrive as the total bet, so
                            // the player's street bet is subtracted: 0.5 already in and a call
                            // shown as 2 becomes 1.5.
                            if (IsDynamic && !action.IsDynamicallyProcessed && action.Type == ActionTypes.Call)
                            {
                                if (SideSoftware == SideSoftware.StarsCaption || SideSoftware == SideSoftware.PacificCaption || SideSoftware == SideSoftware.PacificCaption2)
                                {
                                    action.Amount = (action.Amount - cAct.BetAmount).RoundDeviation();
                                }
                            }

                            // In this format a preflop raise by a player who posted the small
                            // blind out of queue is reduced by that dead blind.
                            if (HhFormatRoom == Rooms.Winamax && cAct.Player.PostedSmallBlindOutOfQueue && action.Type == ActionTypes.Raise && streetData.Street == Streets.Preflop)
                            {
                                if (IsDynamic == false || action.IsDynamicallyProcessed == false)
                                {
                                    action.Amount -= SBAmount;
                                }
                            }

                            // A capped action with no parsed type becomes a raise once a bet
                            // exists on the street, else a bet.
                            if (HhFormatRoom == Rooms.WinningPokerNetwork && IsCap && action.ParsedData.Type == null && action.ParsedData.IsCapped != null && action.ParsedData.IsCapped.Value == true)
                            {
                                action.Type = bigBetIsMade ? ActionTypes.Raise : ActionTypes.Bet;
                            }

                            streetData.LastActionType = action.Type;

                            // PreviousActionStamp holds the abbreviations of all earlier preflop
                            // actions. It is null for the first action, and appending to null in
                            // C# yields just the appended text.
                            if (streetData.Street == Streets.Preflop)
                            {
                                action.PreviousActionStamp = previousActionStamp;
                                previousActionStamp += action.Type.ToShortAbr();
                            }

                            action.InitialPotOnStreet = streetData.InitialPot;

                            action.ShortAbbr = action.Type.ToShortAbr();
                            action.IndexOnStreet = i;

                            // data is the same CurrentActionData as cAct; its Stacksize here is
                            // the stack before this action.
                            CurrentActionData data = curDic[action.Nickname];
                            action.Stacksize = data.Stacksize;

                            action.StacksizeToInitialPot = (data.Stacksize / streetData.InitialPot).RoundDeviation();
                            action.StacksizeInBB = (data.Stacksize / BBAmount).RoundDeviation();
                            action.StacksizeInM = (data.Stacksize / M).RoundDeviation();

                            action.PotBeforeAction = totalBet;

                            action.IsReg = DicNickname_IsReg[action.Nickname];
                            action.IsFish = !action.IsReg;
                            // Counts regulars among all players still in, the actor included.
                            action.IsFishOrAtLeast2RegsLeft = action.IsFish || curDic.Keys.Count(t => DicNickname_IsReg[t]) >= 2;
                            // True only when exactly two players remain, one is the config hero,
                            // and the actor is the other.
                            action.DoesOnlyUserLeftAsOpponent = HeroPlayerByConfig != null && curDic.Count == 2 && action.Nickname != HeroPlayerByConfig.Nickname && curDic.Any(t => t.Key == HeroPlayerByConfig.Nickname);

                            // A regular's action counts as against fish when no other regular has
                            // made a non-fold action. Before anyone has, it falls back to the
                            // actor being the only regular still in.
                            action.IsRegVsFishAction = !action.IsFish && !(foldedPlayers.Count > 0 ? foldedPlayers.Any(t => t != action.Nickname && DicNickname_IsReg[t]) : action.IsFishOrAtLeast2RegsLeft);

                            action.PlayersLeftInHand = (byte) curDic.Keys.Count;
                            action.VillainsLeftInHand = curDic.Where(t => t.Key != action.Nickname).Select(t => t.Key).ToList();

                            if (HasStraddle)
                            {
                                action.PostedStraddle = PlayerOnStraddle != null && action.Nickname == PlayerOnStraddle.Nickname;
                            }

                            // Someone acting with nobody else left in the hand is invalid data and
                            // aborts processing.
                            if (action.VillainsLeftInHand.Count == 0)
                            {
                                throw new InvalidOperationException($"No players left except hero in hand when action on {prevStreet} {action}");
                            }

                            // The effective stack is the actor's stack at street start, capped,
                            // and no larger than the deepest villain's remaining stack plus street
                            // bet. Own 100, with villains at 40 + 10 and 80 + 0, gives 80.
                            double maxEffectiveStacksizeAmongVillainPlayers = curDic.Where(t => t.Key != action.Nickname).Max(t => t.Value.Stacksize + t.Value.BetAmount);
                            action.EffStacksize = Math.Min(CapAmount, Math.Min(data.InitialStacksizeOnStreet, maxEffectiveStacksizeAmongVillainPlayers));

                            if (action.EffStacksize > cAct.InitialStacksizeOnStreet)
                            {
                                action.EffStacksize = cAct.InitialStacksizeOnStreet;
                            }

                            // Keeps the opponents who already have chips in this street.
                            List<CurrentActionData> villains = curDic.Where(x => x.Key != action.Nickname && x.Value.BetAmount != 0).Select(t => t.Value).ToList();

                            // DefaultIfEmpty makes this 0 when no villain has chips in this street
                            // yet.
                            action.EffStacksizeAmongVpiped = Math.Min(CapAmount, Math.Min(data.InitialStacksizeOnStreet, villains.Select(x => x.InitialStacksizeOnStreet).DefaultIfEmpty().Max()));
                            action.EffStacksizeAmongVpipedInBB = (action.EffStacksizeAmongVpiped / BBAmount).RoundDeviation();
                            action.EffStacksizeAmongVpipedInM = (action.EffStacksizeAmongVpiped / M).RoundDeviation();

                            // Compares Position values against villains with chips in: in position
                            // when larger than every one, out of position when smaller than every
                            // one. A mixed table leaves both false.
                            if (streetData.Street == Streets.Preflop && villains.Count > 0)
                            {
                                action.IsInPositionToPlayersVpiped = villains.All(x => playerData.Position > x.Player.Position);
                                action.IsOutOfPositionToPlayersVpiped = !action.IsInPositionToPlayersVpiped && villains.All(x => playerData.Position < x.Player.Position);
                            }

                            // The amount used in the ratios is capped at the effective stack, so
                            // chips nobody can call do not inflate them.
                            action.AmountEff = action.Amount;
                            if (action.AmountEff > action.EffStacksize)
                            {
                                action.AmountEff = action.EffStacksize;
                            }

                            action.AmountToCall = GetCallAmount(action.Nickname, curDic);
                            // Raise amounts are totals, so the player's street bet is subtracted
                            // to get what this action adds.
                            action.AmountInvestedByAction = action.Type == ActionTypes.Raise ? action.Amount - cAct.BetAmount : action.Amount;

                            double potBeforeAction = totalBet;

                            // When facing a bet, the effective pot drops each player's street bet,
                            // capped at the level this call would reach. With a pot of 10, the
                            // actor at 0 and a villain at 4, the call reaches 4; 0 + 4 is removed,
                            // leaving 6.
                            if (action.AmountToCall > 0)
                            {
                                double betAmountAfterCall = cAct.BetAmount + action.AmountToCall;
                                potBeforeAction = totalBet - curDic.Values.Sum(x => Math.Min(x.BetAmount, betAmountAfterCall));
                            }

                            action.EffPotBeforeAction = potBeforeAction;

                            action.AmountToEffectiveStack = (action.AmountEff / action.EffStacksize).RoundDeviation();

                            action.AmountEffInBB = (action.AmountEff / BBAmount).RoundDeviation();
                            action.AmountEffInM = (action.AmountEff / M).RoundDeviation();
                            action.AmountToInitialPot = (action.AmountEff / streetData.InitialPot).RoundDeviation();
                            action.AmountToPot = (action.AmountEff / potBeforeAction).RoundDeviation();
                            // Double.MaxValue stands for no earlier non-fold action, or a
                            // zero-sized one, and keeps the ratio defined.
                            action.AmountToPrevAction = (lastNonFoldAction != null && !lastNonFoldAction.AmountEff.IsAlmostZero() ? action.AmountEff / lastNonFoldAction.AmountEff : Double.MaxValue).RoundDeviation();

                            action.EffStacksizeInBB = (action.EffStacksize / BBAmount).RoundDeviation();
                            action.EffStacksizeInM = (action.EffStacksize / M).RoundDeviation();
                            action.EffStacksizeToInitPot = (action.EffStacksize / streetData.InitialPot).RoundDeviation();
                            action.EffStacksizeToPot = (action.EffStacksize / potBeforeAction).RoundDeviation();
                            action.EffStacksizeToPrevAction = lastNonFoldAction != null ? (action.EffStacksize / lastNonFoldAction.AmountEff).RoundDeviation() : 0.0;

                            action.BetAmountEff = cAct.BetAmount;

                            // No-limit: a first bet ranges from one big blind to the effective
                            // stack, and a preflop opening raise starts at twice PreflopBigBet.
                            // Facing a bet, the minimum is currentBet plus biggestBetInRound.
                            // Raising is impossible when the stack left over the current bet
                            // cannot exceed the call.
                            if (IsLimit == false)
                            {
                                if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet)
                                {
                                    if (action.Street == Streets.Preflop)
                                    {
                                        action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, 2.0*PreflopBigBet), action.EffStacksize);
                                    }
                                    else
                                    {
                                        action.PossibleBetAmountRange = new Range(BBAmount, action.EffStacksize);
                                    }
                                }
                                else
                                {
                                    if (action.EffStacksize - action.BetAmountEff <= action.AmountToCall)
                                    {
                                        action.IsRaisePossible = false;
                                    }
                                    else
                                    {
                                        action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, currentBet + biggestBetInRound), action.EffStacksize);
                                    }
                                }
                            }
                            else
                            {
                                // Limit: sizes are fixed, one big blind on the flop and two later
                                // for a bet, and an actual raise keeps its own amount. After a
                                // call or fold, a raise stays possible only below four raises and
                                // with enough stack for one more step.
                                if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet)
                                {
                                    if (action.Street == Streets.Preflop)
                                    {
                                        action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, 2.0*PreflopBigBet), Math.Min(action.EffStacksize, 2.0*PreflopBigBet));
                                    }
                                    else
                                    {
                                        double amount = Math.Min(action.Street == Streets.Flop ? BBAmount : 2.0*BBAmount, action.EffStacksize);
                                        action.PossibleBetAmountRange = new Range(amount, amount);
                                    }
                                }
                                else if (action.Type == ActionTypes.Raise)
                                {
                                    action.IsRaisePossible = true;
                                    action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, action.Amount), Math.Min(action.EffStacksize, action.Amount));
                                }
                                else
                                {
                                    action.IsRaisePossible = raisesNmb < 4 && action.EffStacksize > cAct.BetAmount + (prevStreet <= Streets.Flop ? BBAmount : 2.0*BBAmount);

                                    if (action.IsRaisePossible)
                                    {
                                        double amount = Math.Min(action.EffStacksize, cAct.BetAmount + (prevStreet <= Streets.Flop ? 2.0*BBAmount : 4.0*BBAmount));
                                        action.PossibleRaiseAmountRange = new Range(amount, amount);
                                    }
                                }
                            }

                            // Only bets and raises grow the raise increment and the raise count.
                            // biggestBetInRound also takes calls, counting a call as street bet
                            // plus amount.
                            if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise)
                            {
                                currentBet = Math.Max(currentBet, (action.Type == ActionTypes.Call ? action.BetAmountEff + action.Amount : action.Amount) - biggestBetInRound);
                                raisesNmb++;
                            }
                            biggestBetInRound = Math.Max(biggestBetInRound, action.Type == ActionTypes.Call ? cAct.BetAmount + action.Amount : action.Amount);
                            // Recomputed from the range, so the flags set in the branches above
                            // matter only through the range each set.
                            action.IsRaisePossible = action.PossibleRaiseAmountRange.Right > 0;
                            action.IsRaiseNotAllinPossible = action.IsRaisePossible && action.PossibleRaiseAmountRange.Left < action.EffStacksize;

                            // A call is all-in when the street bet plus the amount to call equals
                            // the effective stack within tolerance.
                            action.IsCallAllinPossible = (action.BetAmountEff + action.AmountToCall).IsAlmostEqual(action.EffStacksize);
                            action.IsCallNotAllinPossible = !action.IsCallAllinPossible;
                            action.Position = playerData.Position;

                            if (action.Type == ActionTypes.Fold)
                            {
                                playerData.FoldedBeforeShowdown = true;
                            }

                            // Raise totals include chips already in, so only the difference leaves
                            // the stack: 1 in and a raise to 3 takes 2.
                            double actionAmmountDif = (action.Amount - (action.Type == ActionTypes.Raise ? cAct.BetAmount : 0)).RoundDeviation();

                            cAct.Stacksize -= actionAmmountDif;

                            // The action keeps the investment from before it; the player's total
                            // then grows by the same difference.
                            action.InvestmentInHand = playerData.InvestmentInHand;
                            playerData.InvestmentInHand += actionAmmountDif;

                            // Preflop, every action before the street's first raise had the option
                            // to limp.
                            if (streetData.Street == Streets.Preflop && !raiseIsMade)
                            {
                                action.HadLimpOpportunity = true;
                            }

                            action.NotFoldHappedBefore = betIsMade;

                            // Until the street's first raise, each action records whether it could
                            // have been that raise; raiseIsMade is per street.
                            if (!raiseIsMade)
                            {
                                if (action.Type == ActionTypes.Raise)
                                {
                                    action.IsFirstRaiseActionOnStreet = true;
                                    action.IsFirstRaiseActionOnStreetPossible = true;

                                    raiseIsMade = true;
                                }
                                else
                                {
                                    action.IsFirstRaiseActionOnStreetPossible = action.IsRaisePossible;
                                }
                            }

                            action.PreviousNonFoldAction = lastNonFoldAction;

                            // The per-player list spans all streets, so a player's first flop
                            // action links back to their last preflop action.
                            ActionInHand prevAction = TryGetLast(dicAllActionsByPlayer, action.Nickname);

                            if (prevAction != null)
                            {
                                prevAction.NextPlayersAction = action;
                                action.IsNotFirstIn = true;
                            }

                            // Runs only on the player's first action. The effective stacks come
                            // from the original stacks of players not folded so far, the second
                            // only from those who already put money in voluntarily.
                            if (prevAction == null)
                            {
                                double maxStackSizeWithVpip = 0;
                                double maxStackSizeAmongVpipOthers = 0;
                                foreach (PlayerInHand p in Players)
                                {
                                    if (p == playerData || p.IsFolded)
                                    {
                                        continue;
                                    }

                                    if (p.InitialStacksize > maxStackSizeWithVpip)
                                    {
                                        maxStackSizeWithVpip = p.InitialStacksize;
                                    }

                                    if (p.DidVpip && p.InitialStacksize > maxStackSizeAmongVpipOthers)
                                    {
                                        maxStackSizeAmongVpipOthers = p.InitialStacksize;
                                    }
                                }
                                // Left unset when every other player has folded or shows no stack.
                                // The vpip variant stays unset until someone else has voluntarily
                                // put money in.
                                if (maxStackSizeWithVpip > 0)
                                {
                                    playerData.EffStackOnFirstAction = Math.Min(playerData.InitialStacksize, maxStackSizeWithVpip);
                                }

                                if (!maxStackSizeAmongVpipOthers.IsAlmostZero())
                                {
                                    playerData.EffStackAmongVpipedOnFirstAction = Math.Min(playerData.InitialStacksize, maxStackSizeAmongVpipOthers);
                                }
                            }

                            // Folding takes the player out of curDic, out of the non-fold set and
                            // out of activePositions, after storing their dynamic stacks. Max has
                            // at least one other entry here, because an action with no villains
                            // already threw.
                            if (action.Type == ActionTypes.Fold)
                            {
                                playerData.IsFolded = true;

                                FoldedPlayers.Add(playerData);

                                playerData.StacksizeInBBDynamic = (playerData.StacksizeDynamic / BBAmount).RoundDeviation();
                                playerData.EffStacksizeInBBDynamic =
                                    (Math.Min(data.InitialStacksizeOnStreet,
                                        curDic.Values.Where(t => t.Player.Nickname != playerData.Nickname).Max(t => t.InitialStacksizeOnStreet)) / BBAmount).RoundDeviation();
                                curDic.Remove(playerData.Nickname);

                                if (foldedPlayers.Contains(action.Nickname))
                                {
                                    foldedPlayers.Remove(action.Nickname);
                                }

                                // List.Remove drops only the first matching position.
                                activePositions.Remove(playerData.Position);
                            }
                            else
                            {
                                // A preflop call before any raise on the street is a limp.
                                if (action.Type == ActionTypes.Call && streetData.Street == Streets.Preflop && !raiseIsMade)
                                {
                                    action.IsLimp = true;
                                }

                                if (!foldedPlayers.Contains(action.Nickname))
                                {
                                    foldedPlayers.Add(action.Nickname);
                                }

                                // betIsMade turns true after any non-fold action, a check
                                // included, and feeds NotFoldHappedBefore of later actions.
                                betIsMade = true;

                                lastNonFoldAction = action;
                            }
                            playerData.LastActionStreet = streetData.Street;

                            dicAllActionsByPlayer.AddOrAddToList(action.Nickname, action);

                            playerData.ActionStamps.AddOrAddToStr(streetData.Street, action.Type.ToShortAbr());

                            // VPIP: money put in preflop by a call or a raise (the big blind's
                            // check puts none).
                            if (action.Street == Streets.Preflop && (action.Type == ActionTypes.Call || action.Type == ActionTypes.Raise))
                            {
                                playerData.DidVpip = true;
                            }

                            // Non-raise amounts add straight to the pot and the street bet. A
                            // raise amount is a total, so the pot grows by it minus the chips
                            // already in: pot 10, street bet 1 and a raise to 4 give pot 13 and
                            // street bet 4.
                            if (action.Type != ActionTypes.Raise)
                            {
                                if (action.AmountEff > 0)
                                {
                                    totalBet = (totalBet + action.AmountEff).RoundDeviation();
                                    totalBetMinusRake = (totalBetMinusRake + action.AmountEff).RoundDeviation();
                                    cAct.BetAmount = (cAct.BetAmount + action.AmountEff).RoundDeviation();
                                }
                            }
                            else
                            {
                                totalBet = totalBet + action.AmountEff - cAct.BetAmount;
                                totalBetMinusRake = (totalBetMinusRake + action.AmountEff - cAct.BetAmount).RoundDeviation();
                                cAct.BetAmount = action.AmountEff;

                                // The first raise in the whole hand is kept, so a postflop raise
                                // counts only if nobody raised earlier.
                                if (PositionOfFirstRaiser == null)
                                {
                                    PositionOfFirstRaiser = action.Position;
                                }
                            }

                            // Folded players are out of curDic, so only live players are checked.
                            // Less than 1.5 big blinds between effective stack and street bet
                            // marks a near all-in, and under 0.01 marks an all-in. An effective
                            // stack of 50 with 49 in is near, but not, all-in.
                            if (curDic.ContainsKey(action.Nickname))
                            {
                                action.IsAlmostAllin = action.EffStacksize - curDic[action.Nickname].BetAmount < 1.5*BBAmount;
                                if (action.IsAlmostAllin)
                                {
                                    playerData.AlmostAllinStreet = streetData.Street;
                                    action.IsAllin = action.EffStacksize - curDic[action.Nickname].BetAmount < 0.01;
                                }
                            }

                            // The all-in street and the list of all-in players feed the per-street
                            // all-in count and, later, the side-pot boards.
                            if (action.IsAllin)
                            {
                                streetData.ContainsAllinAction = true;
                                playerData.AllinStreet = streetData.Street;
                                playersAllined.Add(action.Nickname);
                            }

                            if (!streetIsFinished)
                            {
                                if (!acceptedNotFoldPlayers.Contains(action.Nickname))
                                {
                                    acceptedNotFoldPlayers.Add(action.Nickname);
                                    streetData.ActivePlayersCount++;
                                }
                            }

                            if (action.Street == Streets.Flop)
                            {
                                playerData.SawFlop = true;
                            }

                            if (action.Type != ActionTypes.Fold)
                            {
                                // For non-fold actions the street counts as capped after a check
                                // or call, or once someone is all-in after a bet.
                                streetData.ActionCapped = streetData.ContainsAllinAction && bigBetIsMade || action.Type == ActionTypes.Check || action.Type == ActionTypes.Call;
                            }

                            // After any call, bet or raise, later all-ins of unknown type on this
                            // street become calls or raises.
                            if (action.Type != ActionTypes.Fold && action.Type != ActionTypes.Check)
                            {
                                bigBetIsMade = true;
                            }

                            // Preflop raises are counted in order: the first is the open, the
                            // second the 3-bet, and any later one sets isPreflopMore3Bomb. A call
                            // is a call of the open before a 3-bet, and a call of the 3-bet before
                            // any further raise.
                            if (streetData.Street == Streets.Preflop)
                            {
                                if (action.Type == ActionTypes.Raise)
                                {
                                    if (! isPreflopRaised)
                                    {
                                        playerData.OpenRaisedPreflop = true;
                                        isPreflopRaised = true;
                                    }
                                    else if (!isPreflop3Bet)
                                    {
                                        playerData.Did3betPreflop = true;
                                        isPreflop3Bet = true;
                                    }
                                    else if (isPreflopRaised & isPreflop3Bet)
                                    {
                                        isPreflopMore3Bomb = true;
                                    }
                                }
                                else if (action.Type == ActionTypes.Call)
                                {
                                    if (isPreflopRaised && !isPreflop3Bet)
                                    {
                                        playerData.CalledOpenRaisePreflop = true;
                                    }
                                    else if (isPreflopRaised & isPreflop3Bet && !isPreflopMore3Bomb)
                                    {
                                        playerData.Called3betPreflop = true;
                                    }
                                }
                            }

                            // NotEqual leaves out entries equal to the actor's own position; in
                            // position means a larger value than every remaining one.
                            action.IsInPositionToPlayersLeft = activePositions.NotEqual(playerData.Position).All(x => playerData.Position > x);
                            action.IsOutOfPositionToPlayersLeft = activePositions.NotEqual(playerData.Position).All(x => playerData.Position < x);

                            if (IsDynamic)
                            {
                                // Walks Players from the actor's entry and takes the first player
                                // not folded as the next to act.
                                action.NextPlayerToAct = Players.EnumerateAllFromItem(k => k.Nickname == action.Nickname).FirstOrDefault(k => !k.IsFolded);
                                action.IsDynamicallyProcessed = true;
                            }
                        }

                        // Each acting player gets their first and last action of the street
                        // flagged. Preflop facing comes from the stamp of earlier actions, and
                        // flop position comes from the first flop action.
                        foreach (string player in acceptedNotFoldPlayers)
                        {
                            var firstPlayersActionOnStreet = streetData.Actions.First(x => x.Nickname == player);
                            firstPlayersActionOnStreet.IsFirstPlayersActionOnStreet = true;
                            if (streetData.Street == Streets.Preflop)
                            {
                                FindPlayer(player).PreflopActionFacing = firstPlayersActionOnStreet.PreviousActionStamp.ActionStampToPreflopActionFacing();
                            }

                            streetData.Actions.Last(x => x.Nickname == player).IsLastPlayersActionOnStreet = true;
                            if (streetData.Street == Streets.Flop)
                            {
                                PlayerInHand p = FindPlayer(player);
                                p.IsInPositionFlop = firstPlayersActionOnStreet.IsInPositionToPlayersLeft;
                                p.IsOutOfPositionFlop = firstPlayersActionOnStreet.IsOutOfPositionToPlayersLeft;
                            }
                        }

                        if (lastNonFoldAction != null)
                        {
                            lastNonFoldAction.IsLastNotFoldActionOnStreet = true;
                        }

                        // At street end the pot loses an approximate rake worked from the pot and
                        // this street's growth. Every street bet returns to zero for the next
                        // street.
                        totalBet -= HasRake ? RakeHelper.GetRakeApprox(totalBet, totalBetMinusRake) : 0;
                        totalBetMinusRake = 0;
                        foreach (var x in curDic)
                        {
                            x.Value.BetAmount = 0;
                        }
                    }

                    if (streetData.Street == Streets.Preflop)
                    {
                        // Every player dealt in takes part preflop, also a big blind whom all
                        // fold to and who never acts.
                        streetData.ActivePlayersCount = ActivePlayersCount;
                    }
                }

                // A remaining player's uncalled bet is their total bet above the largest total of
                // any other player, never below 0: 100 against at most 60 gives 40.
                foreach (PlayerInHand player in curDic.Values.Select(k => k.Player))
                {
                    player.UncalledBet = Math.Max(0, GetTotalBetInHand(player) - Players.Where(p => p != player).Max(p => GetTotalBetInHand(p))).RoundDeviation();
                    player.ReturnedBet = player.UncalledBet;

                    if (player.UncalledBet.IsAlmostZero())
                    {
                        continue;
                    }

                    // For these rooms and formats the reported pot won already includes the
                    // returned bet, so the bet is taken back out when the pot is at least that
                    // large. One format does this only for hands flagged that way and played up to
                    // a fixed cutoff time. One room does it only for a walk's big blind.
                    if (IsLive && Room == Rooms.PokerMaster
                        || HhFormatRoom == Rooms.PartyPoker
                        || HhFormatRoom == Rooms.IPoker && ParseResult.PotWonIncludesReturnedBet.Value && ParseResult.DatePlayed != null &&
                        ParseResult.DatePlayed <= new DateTime(2017, 12, 4, 12, 0, 0)
                        || HhFormatRoom == Rooms.Winamax
                        || HhFormatRoom == Rooms.Pacific && !SomebodyDidVip && !IsAutoAllinAfterBlinds && player.Position == Positions.BB)
                    {
                        if (player.PotWonAtSd.IsGreaterZero() && player.PotWonAtSd.IsGreaterOrEqual(player.UncalledBet))
                        {
                            player.PotWonAtSd = Math.Max(0, player.PotWonAtSd - player.UncalledBet);
                        }
                    }
                }

                foreach (CurrentActionData playerData in curDic.Values)
                {
                    playerData.Player.StacksizeInBBDynamic = (playerData.Player.StacksizeDynamic / BBAmount).RoundDeviation();
                    // With one player left, the effective stack is that player's own street-start
                    // stack. The versus-hero value is null once the hero has folded; otherwise the
                    // hero's curDic entry must exist.
                    playerData.Player.EffStacksizeInBBDynamic = curDic.Values.Count > 1
                        ? (Math.Min(playerData.InitialStacksizeOnStreet, curDic.Values.Where(t => t != playerData).Max(t => t.InitialStacksizeOnStreet)) / BBAmount).RoundDeviation()
                        : (playerData.InitialStacksizeOnStreet / BBAmount).RoundDeviation();

                    if (!HasHero)
                    {
                        continue;
                    }

                    if (playerData.Player.IsHero)
                    {
                        continue;
                    }

                    playerData.Player.EffStacksizeVsHeroInBBDynamic = !HeroPlayer.IsFolded
                        ? (Math.Min(playerData.InitialStacksizeOnStreet, curDic[HeroPlayer.Nickname].InitialStacksizeOnStreet) / BBAmount).RoundDeviation()
                        : (double?) null;
                }

                PlayersLeftCount = curDic.Count;

                // A walk means nobody made a non-fold action. Without a straddle the big blind
                // gets back BB minus SB, 1 - 0.5 = 0.5, unless someone posted the big blind out of
                // queue. With a straddle the straddler gets back Straddle minus BB.
                if (!SomebodyDidVip && !IsAutoAllinAfterBlinds)
                {
                    if (!HasStraddle)
                    {
                        PlayerOnBB.UncalledBet = SomebodyPostedBbOutOfQueue ? 0 : BBAmount - SBAmount;
                        PlayerOnBB.PreflopActionFacing = PreflopActionFacing.AllFoldedToBB;
                        PlayerOnBB.LastActionStreet = Streets.Preflop;

                        if (Room == Rooms.Pacific)
                        {
                            // For one room the big blind's winnings are built up from their own
                            // blind, one big blind per folded player and one small blind per
                            // out-of-queue small blind.
                            PlayerOnBB.PotWonAtSd = (PlayerOnBB.PostedBigBlindAmount) + (Players.NotEqual(PlayerOnBB).Count(k => k.IsFolded) * BBAmount) + (Players.NotEqual(PlayerOnBB).Count(k => k.PostedSmallBlindOutOfQueue) * SBAmount);
                        }
                    }
                    else
                    {
                        PlayerOnStraddle.UncalledBet = Straddle - BBAmount;
                        PlayerOnStraddle.PreflopActionFacing = PreflopActionFacing.AllFoldedToStraddle;
                        PlayerOnStraddle.LastActionStreet = Streets.Preflop;
                    }
                }

                foreach (PlayerInHand p in Players)
                {
                    if (Room == Rooms.Pacific && IsAutoAllinAfterBlinds)
                    {
                        // End stack is initial minus the called investment plus pot won, rounded
                        // to cents: 100 with 30 invested, 10 uncalled and no win ends at 80. For
                        // one room's automatic all-ins the uncalled part is not added back.
                        p.StacksizeOnHandsEnd = (p.InitialStacksize - p.InvestmentInHand + p.PotWonAtSd).Rounded(2);
                    }
                    else
                    {
                        p.StacksizeOnHandsEnd = (p.InitialStacksize - (p.InvestmentInHand - p.UncalledBet) + p.PotWonAtSd).Rounded(2);
                    }

                    if (IsTourney)
                    {
                        p.EstimatedInitialStackInNextHand = p.StacksizeOnHandsEnd;
                    }
                    else
                    {
                        // Cash games estimate next hand's stack level: capped hands use the cap,
                        // others the nearest strategy size. A busted player reloads to that size.
                        // A player who started below it, or who ended at or above it, keeps the
                        // end stack. One who started at or above it but dropped below tops up.
                        // With size 100, start 100 and end 60 give 100; start 80 and end 60 give
                        // 60.
                        double nearestStackStrategySize = IsCap ? CapAmount : GetNearestStackStrategyStacksize(p.InitialStacksize);
                        if (p.StacksizeOnHandsEnd.IsAlmostZero())
                        {
                            p.EstimatedInitialStackInNextHand = nearestStackStrategySize;
                        }
                        else if (p.InitialStacksize < nearestStackStrategySize)
                        {
                            p.EstimatedInitialStackInNextHand = p.StacksizeOnHandsEnd;
                        }
                        else if (p.StacksizeOnHandsEnd >= nearestStackStrategySize)
                        {
                            p.EstimatedInitialStackInNextHand = p.StacksizeOnHandsEnd;
                        }
                        else if (p.StacksizeOnHandsEnd < nearestStackStrategySize && p.InitialStacksize >= nearestStackStrategySize)
                        {
                            p.EstimatedInitialStackInNextHand = nearestStackStrategySize;
                        }
                    }
                    p.EstimatedInitialStackInNextHandInBB = (p.EstimatedInitialStackInNextHand / BBAmount).RoundDeviation();
                    p.EstimatedInitialStackInNextHandInM = (p.EstimatedInitialStackInNextHand / M).RoundDeviation();

                    p.IsWinner = p.InitialStacksize < p.StacksizeOnHandsEnd;

                    p.IsReg = DicNickname_IsReg[p.Nickname];

                    // A non-regular on either blind marks the hand as having a fish there.
                    if (!p.IsReg)
                    {
                        if (p.Position == Positions.BB)
                        {
                            IsFishOnBb = true;
                        }
                        else if (p.Position == Positions.SB)
                        {
                            IsFishOnSb = true;
                        }
                    }

                    if (!HasHero)
                    {
                        continue;
                    }

                    if (p.IsHero)
                    {
                        continue;
                    }

                    p.IsInPositionToHero = p.Position.IsInPosition(HeroPosition, ActivePlayersCount, HasStraddle);
                    p.IsInPosistionToHeroPreflop = p.Position.IsInPositionPreflop(HeroPosition, HasStraddle);

                    // Effective stack versus the hero is the smaller starting stack minus the
                    // ante.
                    p.EffInitialStackVsHero = (Math.Min(HeroPlayer.InitialStacksize, p.InitialStacksize) - Ante).RoundDeviation();
                    p.EffInitialStackVsHeroInBB = (p.EffInitialStackVsHero/BBAmount).RoundDeviation();
                    p.EffInitialStackVsHeroInM = (p.EffInitialStackVsHero/M).RoundDeviation();
                }

                // Tournament players with nothing left are not expected next hand; cash tables
                // keep their count.
                EstimatedActivePlayersCountInNextHand = IsTourney ? Players.Count(t => t.StacksizeOnHandsEnd >= 0.001) : Players.Count;

                double applicableRake = 0;
                double applicablePot = 0;
                int allInCounter = 0;

                Streets lastAllInStreet = Streets.Preflop;

                foreach (PlayerInHand p in Players)
                {
                    // Next positions rotate here only when nobody busts; otherwise the tournament
                    // branch below assigns them.
                    if (EstimatedActivePlayersCountInNextHand == Players.Count)
                    {
                        p.EstimatedPositionInNextHand = p.Position.GetNextPosition(EstimatedActivePlayersCountInNextHand, HasStraddle);
                    }

                    p.EffInitialStacksize = (Math.Min(p.InitialStacksize, Players.Where(t => t != p).Max(t => t.InitialStacksize)) - Ante).RoundDeviation();
                    p.EffInitialStacksizeInBB = (p.EffInitialStacksize / BBAmount).RoundDeviation();
                    p.EffInitialStacksizeInM = (p.EffInitialStacksize / M).RoundDeviation();

                    if (p.Position != Positions.BB)
                    {
                        // Measured against the biggest other stack outside the big blind; 0 when
                        // no such player exists.
                        p.EffStackAmongNextPlayers = (Math.Min(p.InitialStacksize, Players.Where(t => t.Position != Positions.BB && t.Position != p.Position).Select(t => t.InitialStacksize).DefaultIfEmpty().Max()) - Ante).RoundDeviation();
                        p.EffStackAmongNextPlayersInBB = (p.EffStackAmongNextPlayers/BBAmount).RoundDeviation();
                        p.EffStackAmongNextPlayersInM = (p.EffStackAmongNextPlayers/M).RoundDeviation();
                    }

                    p.EstimatedEffInitialStackInNextHand = Math.Min(p.EstimatedInitialStackInNextHand, Players.NotEqual(p).Max(k => k.EstimatedInitialStackInNextHand)) -
                                                            Ante;
                    p.EstimatedEffInitialStackInNextHandInBB = (p.EstimatedEffInitialStackInNextHand/BBAmount).RoundDeviation();
                    p.EstimatedEffInitialStackInNextHandInM = (p.EstimatedEffInitialStackInNextHand / M).RoundDeviation();

                    // applicableRake minus applicablePot, total called investment minus total pots
                    // won, is the rake when the parse gives none: 20 in and 19 out means 1. These
                    // sums run for every player before the skip below.
                    applicablePot += p.PotWonAtSd;
                    applicableRake += p.InvestmentInHand - p.UncalledBet;

                    // Among non-folded players, allInCounter counts those never all-in and
                    // lastAllInStreet keeps the latest all-in street. Counting stops once two such
                    // players have been seen.
                    if (p.IsFolded || allInCounter > 1)
                    {
                        continue;
                    }

                    if (p.AllinStreet != null)
                    {
                        if (p.AllinStreet > lastAllInStreet)
                        {
                            lastAllInStreet = (Streets) p.AllinStreet;
                        }
                    }
                    else
                    {
                        allInCounter++;
                    }
                }

                double rakeTemp = ParseResult?.Rake ?? applicableRake - applicablePot;

                if (EstimatedActivePlayersCountInNextHand != Players.Count && IsTourney && IsDynamic == false)
                {
                    // Next-hand seats after busts use the survivors not waiting for the big blind,
                    // in list order. The actual hero is first set as small blind heads-up and
                    // button otherwise, so the big blind sits one or two places later, wrapping
                    // once. The same bit encoding then counts back from it: three survivors with
                    // the hero at 0 put the big blind at 2 and give shifts 2, 1, 0.
                    List<PlayerInHand> orderedPlayers = Players.Where(t => t.IsWaitForBB == false && t.StacksizeOnHandsEnd >= 0.001).ToList();

                    if (EstimatedActivePlayersCountInNextHand >= 2)
                    {
                        PlayerInHand actualHero = FindActualHero();
                        actualHero.EstimatedPositionInNextHand = EstimatedActivePlayersCountInNextHand == 2 ? Positions.SB : Positions.BTN;
                        int indexOfActualHero = orderedPlayers.IndexOf(actualHero) + (EstimatedActivePlayersCountInNextHand == 2 ? 1 : 2);
                        if (indexOfActualHero >= orderedPlayers.Count)
                        {
                            indexOfActualHero -= orderedPlayers.Count;
                        }

                        for (int i = 0; i < orderedPlayers.Count; i++)
                        {
                            orderedPlayers[i].EstimatedPositionInNextHand =
                                indexOfActualHero - i >= 0
                                    ? (Positions) (1 << (indexOfActualHero - i))
                                    : (Positions) (1 << (orderedPlayers.Count + indexOfActualHero - i));
                        }
                    }


                    if (!TournamentInfo.IsShootout)
                    {
                        // Bust players take the places just behind the remaining players, and the
                        // smaller starting stack gets the worse place. With 3 players left and 2
                        // bust, the shorter gets 5 and the other 4.
                        List<PlayerInHand> lostPlayers = Players.Where(t => t.StacksizeOnHandsEnd < 0.001).ToList();
                        if (lostPlayers.Count > 0)
                        {
                            if (lostPlayers.Count > 1)
                            {
                                lostPlayers.SortBy(t => -t.InitialStacksize);
                            }

                            for (int i = 0; i < lostPlayers.Count; i++)
                            {
                                int place = orderedPlayers.Count + i + 1;
                                PlayerInHand player = lostPlayers[i];
                                player.TournamentInfo.Place = place;

                                // A prize of zero is filled from the structure percentage times
                                // TableSize times the buy-in without bounty, rounded to cents.
                                if (player.TournamentInfo.Prize.IsAlmostZero())
                                {
                                    player.TournamentInfo.Prize = (TournamentStructureProvider.GetPrizePercentage(Room, TournamentInfo, place)*TableSize*TournamentInfo.BuyInWithoutBounty).Rounded(2);
                                }
    
                                player.TournamentInfo.LeftTournament = true;
                                // A player finishing second collects the remaining bounty.
                                if (place == 2 && TournamentInfo.HasBounty)
                                {
                                    player.TournamentInfo.Bounty += TournamentInfo.Bounty.Value;
                                }
                            }
                        }

                        // A lone survivor wins: place 1, the bounty, and the first-place prize if
                        // it is missing.
                        if (orderedPlayers.Count == 1)
                        {
                            PlayerInHand actualHero = orderedPlayers[0];
                            actualHero.TournamentInfo.Place = 1;
                            if (TournamentInfo.HasBounty)
                            {
                                actualHero.TournamentInfo.Bounty += TournamentInfo.Bounty.Value;
                            }

                            if (actualHero.TournamentInfo.Prize.IsAlmostZero())
                            {
                                actualHero.TournamentInfo.Prize = (TournamentStructureProvider.GetPrizePercentage(Room, TournamentInfo, 1)*TableSize*TournamentInfo.BuyInWithoutBounty).RoundDeviation();
                            }

                            actualHero.TournamentInfo.LeftTournament = true;
                        }
                    }
                }

                // Flattens every street's actions so each action can look ahead across streets for
                // the next voluntary villain action.
                List<ActionInHand> allActions = StreetDatas.SelectMany(x => x.Actions).ToList();
                foreach (ActionInHand action in allActions)
                {
                    action.NextVpipedVillainsAction = GetNextVpipedVillainsActionTypeParam(action, allActions);
                }

                // A showdown happens whenever more than one player is left after the last action.
                HasShowDown = PlayersLeftCount > 1;

                int numOfBust = 0;
                double totalInitialStacksize = 0.0;

                foreach (PlayerInHand key in Players)
                {
                    key.IsInPositionToHeroInNextHand = key.EstimatedPositionInNextHand.IsInPosition(
                        HerosPositionInNextHand, EstimatedActivePlayersCountInNextHand, HasStraddle);
                    key.IsInPosistionToHeroPreflopNextHand = key.EstimatedPositionInNextHand < HerosPositionInNextHand;
                    key.WentToSd = HasShowDown && !key.FoldedBeforeShowdown;


                    if (Room == Rooms.PokerMaster && key.WentToSd)
                    {
                        // For one room, a player counts as going to showdown only after putting
                        // money in voluntarily, or as a big blind poster in an unraised pot; &&
                        // binds before ||.
                        key.WentToSd = key.DidVpip || (key.PostedBigBlindFirst || key.PostedBigBlindOutOfQueue) && !isPreflopRaised;
                    }

                    // A negative pot won is invalid data and stops processing.
                    if (key.PotWonAtSd.IsLessZero())
                    {
                        throw new InvalidHandDataException(
                            $"Player {key.Nickname} won at showdown negative pot = {key.PotWonAtSd}");
                    }

                    FinalPotSizeInBB += key.PotWonAtSd / BBAmount;

                    FinalPotSize += key.PotWonAtSd;

                    if (key.StacksizeOnHandsEnd < 0.001)
                    {
                        numOfBust++;
                    }

                    if (HasRake)
                    {
                        // Rake is split in proportion to pot won: with rake 1 and a pot of 19, a
                        // player winning all 19 pays 1. With no pot at all, nobody pays.
                        key.RakePaid = applicablePot.IsAlmostZero() ? 0 : (key.PotWonAtSd / applicablePot * rakeTemp).RoundDeviation();
                        Rake += key.RakePaid;
                    }

                    // Amount won is left as it is for one format when no Converter is set, unless
                    // the room is the excepted one. One room's automatic all-in uses the full
                    // investment, and its walk gives the big blind the small blind. For the
                    // excepted room, a positive value already set is kept.
                    if (!(HhFormatRoom == Rooms.WinningPokerNetwork && Converter == null && Room != Rooms.PokerMaster))
                    {
                        if (Room == Rooms.Pacific && IsAutoAllinAfterBlinds)
                        {
                            key.AmountWonInHand = (key.PotWonAtSd - key.InvestmentInHand).RoundDeviation();
                        }
                        else if (Room == Rooms.Pacific && !SomebodyDidVip && key.Position == Positions.BB)
                        {
                            key.AmountWonInHand = SBAmount;
                        }
                        else if (Room != Rooms.PokerMaster || !key.AmountWonInHand.IsGreaterZero())
                        {
                            key.AmountWonInHand = (key.PotWonAtSd - (key.InvestmentInHand - key.ReturnedBet)).RoundDeviation();
                        }
                    }

                    // Sums each player's EffInvestmentInHand as the base for the rake shares
                    // below.
                    totalInitialStacksize += key.EffInvestmentInHand;

                    // When exactly one counted non-folded player never went all-in, that player is
                    // given the latest all-in street too.
                    if (allInCounter == 1 && key.AllinStreet == null)
                    {
                        key.AllinStreet = lastAllInStreet;
                    }

                    if (IsDynamic)
                    {
                        continue;
                    }

                    // Action rows are built only for completed hands.
                    key.PreflopActionRow = ActionRowsHelper.ToPreflopActionRow(key.GetActionStamp(Streets.Preflop));
                    key.FlopActionRow = ActionRowsHelper.ToPostflopActionRow(key.GetActionStamp(Streets.Flop));
                    key.TurnActionRow = ActionRowsHelper.ToPostflopActionRow(key.GetActionStamp(Streets.Turn));
                    key.RiverActionRow = ActionRowsHelper.ToPostflopActionRow(key.GetActionStamp(Streets.River));
                }

                FinalPotSizeInBB = FinalPotSizeInBB.RoundDeviation();
                FinalPotSize = FinalPotSize.RoundDeviation();

                EstimatedPlayersCountInNextHand = IsTourney
                    ? (Players.Count -
                       numOfBust)
                    : Players.Count;

                // For each other player with money in, this takes the hero's rake-adjusted
                // investment times that player's share of the final pot, minus the same the other
                // way round. With no rake, both investing 10 and the villain winning the 20 pot:
                // 10 * 20/20 - 10 * 0/20 = 10.
                if (!IsDynamic && HeroPlayerByConfig != null && HeroPlayerByConfig.InvestmentInHand > 0)
                {
                    foreach (PlayerInHand p in Players)
                    {
                        if (p.IsHero || !(p.InvestmentInHand > 0))
                        {
                            continue;
                        }

                        p.AmountWonFromHero = (((HeroPlayerByConfig.EffInvestmentInHand - Rake * HeroPlayerByConfig.EffInvestmentInHand / totalInitialStacksize) * p.PotWonAtSd / FinalPotSize) -
                                              ((p.EffInvestmentInHand - Rake * p.EffInvestmentInHand / totalInitialStacksize) * HeroPlayerByConfig.PotWonAtSd / FinalPotSize)).Rounded(2);
                    }
                }

                // Dynamic hands stop here; all-in equity is computed only for completed hands.
                if (IsDynamic)
                {
                    return this;
                }

                HasAllinComparison = HasShowDown && Players.Any(t => t.AllinStreet != null);

                if (HasAllinComparison)
                {
                    // Streets up to the last all-in street show the final pot as their starting
                    // pot.
                    foreach (StreetData s in StreetDatas.Where(t => t.Street <= lastAllInStreet))
                    {
                        s.InitialPot = FinalPotSize;
                        s.InitialPotInBB = FinalPotSizeInBB;
                    }

                    List<PlayerInHand> playersInHand =
                        Players.Where(t => !t.IsFolded).ToList();
                    // Side pots are built only when nobody has an uncalled bet left.
                    if (playersInHand.All(t => t.UncalledBet.IsAlmostZero()))
                    {
                        double postedBlindsOutOfQueue = Players.Sum(k => (k.PostedSmallBlindOutOfQueue ? SBAmount : 0) + (k.PostedBigBlindOutOfQueue ? BBAmount : 0));
                        var sidePots = new List<SidePotData>();

                        double calcRake;

                        foreach (PlayerInHand p in playersInHand)
                        {
                            // Each player can win at most every player's investment capped at
                            // their own, less a rake share rounded to cents and dropped below
                            // 0.01. Investments of 100, 50 and 30 give 180, 130 and 90 without
                            // rake.
                            double myTotalBet = Players.Sum(t => Math.Min(t.InvestmentInHand, p.InvestmentInHand)).RoundDeviation();

                            if (HasRake)
                            {
                                calcRake = (Rake * myTotalBet / FinalPotSize).RoundDeviation();
                                calcRake = calcRake < 0.01 ? 0 : Math.Round(calcRake, 2);

                                myTotalBet -= calcRake;
                            }

                            p.MaxPotToWin = myTotalBet;
                        }

                        // Sorted ascending, each player's new amount above the existing pots opens
                        // a pot, and the player joins all pots so far. From 90, 130 and 180 come
                        // pots of 90, 40 and 50. The smallest is contested by all three players
                        // and the largest by the deepest player alone.
                        playersInHand.SortBy(x => x.MaxPotToWin);

                        foreach (PlayerInHand p in playersInHand)
                        {
                            double potToTake = (p.MaxPotToWin - sidePots.Sum(t => t.PotSize)).RoundDeviation();

                            if (potToTake > 0.01)
                            {
                                sidePots.Add(new SidePotData()
                                {
                                    PotSize = potToTake,
                                    Pretenders = new List<string>()
                                });
                                sidePots.ForEach(q => q.Pretenders.Add(p.Nickname));
                            }
                            else
                            {
                                // A player with nothing new to add joins each pot whose running
                                // total does not exceed their maximum, within 0.01, and stops at
                                // the first one that does.
                                double accum = 0.0;
                                foreach (SidePotData t in sidePots)
                                {
                                    accum += t.PotSize;
                                    if (p.MaxPotToWin > accum || Math.Abs(accum - p.MaxPotToWin) < 0.01)
                                    {
                                        t.Pretenders.Add(p.Nickname);
                                        continue;
                                    }

                                    break;
                                }
                            }
                        }

                        foreach (SidePotData sidePot in sidePots)
                        {
                            // Each side pot's board stops at the earliest all-in street among its
                            // contenders: the street's enum value times two characters of Board.
                            // With no all-in contender the value is 0 and the board is null.
                            int minStreetInSidePot = sidePot.Pretenders.Select(streetNickname =>
                                FindPlayer(streetNickname)?.AllinStreet)
                                .Where(t1 => t1 != null)
                                .Select(t1 => (int)t1).DefaultIfEmpty(0).Min();

                            sidePot.Board = minStreetInSidePot == 0
                                ? null
                                : Board.Substring(0, minStreetInSidePot * 2);
                            sidePot.BoardCards = sidePot.Board?.ReadCards();
                        }

                        // Equity is computed over the side pots from holdem or Omaha hole cards; a
                        // player with no pocket cards passes null cards.
                        var allinEvResult = IsOmaha
                            ? AllinEvHelperNew.CalculateAllinEvOmaha(playersInHand.Select(x => new AllinEvPlayerData
                            {
                                Holecards = x.PocketCardsOmaha?.Cards, 
                                Player = x
                            }).ToList(), sidePots)
                            : AllinEvHelperNew.CalculateAllinEvHoldem(playersInHand.Select(x => new AllinEvPlayerData
                            {
                                Holecards = x.PocketCardsHoldem?.Cards, 
                                Player = x
                            }).ToList(), sidePots);

                        // Only players with known cards get equity results: the EV, its difference
                        // from the actual pot won, and the win chance.
                        foreach (PlayerInHand p in playersInHand.Where(x => x.IsCardsKnown))
                        {
                            AllinEvPlayerData info = allinEvResult.First(x => x.Player == p);
                            p.AllInEvInHand = info.AllinEv;
                            p.AllInEvDiff = info.AllinEv - p.PotWonAtSd;
                            p.WinAllInChance = info.WinChance;
                        }

                        playersInHand.ForEach(p => p.AllinHand = AllinEvComparison(p));
                    }
                }
            }
            catch (LoadingBaseStatsException)
            {
                // LoadingBaseStatsException passes through unchanged. Anything else is wrapped
                // with this hand, logged through LogExceptionUnique and thrown.
                throw;
            }
            catch (Exception ex)
            {
                var ex2 = new HandProcessingException(this, ex);
                Logger.Main.LogExceptionUnique("in Process", ex2);
                throw ex2;
            }

            return this;
        }


    }
}
