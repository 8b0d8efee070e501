/*
 * Follows one poker hand as it happens by matching each observed hand frame against a running
 * model of players, pot, board and streets. Each frame first updates seating and positions and is
 * recorded in the frames set. Then actions are inferred one at a time (the next deal, the next
 * player's action, cards shown at showdown, the final summary), and each one is applied to the
 * street, board, pot and player sub-states. Start a live hand with FromInitialHandFrame and then
 * pass every later frame to HandleHandFrame. A state can also be rebuilt from a parsed Hand,
 * turned back into one, and checked against another state with CompareOrThrow, which throws on any
 * mismatch.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using JalriVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;

namespace ZenreVex.Live
{
    public class HandStateLive
    {
        public HandInfo Info;
        public PlayersStatesSetLive PlayersStatesSet;

        public PotStateLive PotState;
        public BoardStateLive BoardState;

        /// <summary>
        /// The street the model has reached. In this class it moves forward only in OnDealAction,
        /// or is set directly by FromHand.
        /// </summary>
        public Streets Street;
        /// <summary>
        /// Created the first time HandleHandFrame gets a frame it can process. Until then it stays
        /// null.
        /// </summary>
        public StreetStatesSet StreetStatesSet;

        public HandStateFramesSet FramesSet;

        /// <summary>
        /// Once true it stays true, because HandleHandFrame ORs it with each frame's completion
        /// flag.
        /// </summary>
        public bool IsHandCompleted;

        /// <summary>
        /// Optional. When it is null, every log call is skipped through the null-conditional
        /// operator.
        /// </summary>
        public Session Log;

        /// <summary>
        /// FramesSet and BoardState are always created here. PotState and StreetStatesSet stay null
        /// until HandleHandFrame or FromHand fills them.
        /// </summary>
        public HandStateLive()
        {
            FramesSet = new HandStateFramesSet();
            BoardState = new BoardStateLive();
        }

        /// <summary>
        /// After the preflop this gives the same answer as IsBetPossible. Preflop, only the player
        /// who posted the straddle (or the big blind, when there is no straddle) may check, and
        /// only if no bet goes above MaxBlindAmount. Example: big blind 2 and everyone calls 2, so
        /// the big blind may check. If anyone raises to 6, the check is no longer possible.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsCheckPossible(PlayerInfo player)
        {
            if (Street != Streets.Preflop)
            {
                return IsBetPossible;
            }

            if (Info.HasStraddle && !player.PostedStraddle)
            {
                return false;
            }

            if (!Info.HasStraddle && !player.PostedBigBlind && !player.PostedBigBlindOutOfQueue)
            {
                return false;
            }

            return PlayersStatesSet.EnumeratePlayerStates.All(a => a.BetAmount.IsLessOrEqual(Info.MaxBlindAmount));
        }

        /// <summary>
        /// A bet is possible only after the preflop, and only while every player's current bet is
        /// close to zero.
        /// </summary>
        public bool IsBetPossible => Street != Streets.Preflop &&
                                     this.PlayersStatesSet.EnumeratePlayerStates.All(x => x.BetAmount.IsAlmostZero());

        /// <summary>
        /// Builds the starting state from the first frame. Street keeps its default value, and
        /// PotState stays null until a frame can be processed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandStateLive FromInitialHandFrame(HandFrame handFrame, Session log = null)
        {
            return new HandStateLive()
            {
                Info = handFrame.HandInfo.Clone(),
                PlayersStatesSet = PlayersStatesSetLive.FromInitialHandFrame(handFrame),
                Log = log
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleHandFrame(HandFrame handFrame)
        {
            if (handFrame == null)
            {
                throw new ArgumentNullException(nameof(handFrame));
            }

            // Players who have left are removed before FillPositions runs, so positions are worked
            // out only over the seats still shown in the frame.
            if (IsAnyPlayerLeft(handFrame))
            {
                PlayersStatesSet.RemoveLeftPlayers(handFrame);
            }

            // If the frame shows no dealer, a null seat number is passed in.
            PlayersStatesSet.FillPositions(handFrame.Dealer?.Player.SeatNmb, handFrame.HandInfo.HasStraddle, handFrame.HandInfo.TableSize);

            FramesSet.HandleReceivedFrame(handFrame);

            // The frame is already recorded at this point. No action is inferred until blinds and
            // positions are filled and any ante has been taken from every stack.
            if (!CanBeProcessed())
            {
                return;
            }

            var extractedActions = 0;

            if (StreetStatesSet == null)
            {
                StreetStatesSet = new StreetStatesSet();
            }

            if (PotState == null)
            {
                // The pot is created from the first frame that can be processed, and is never
                // created again after that.
                PotState = PotStateLive.FromHandFrame(handFrame);
            }

            // Each inferred action changes the model, so the next call finds the next deal or the
            // next player to act. The loop ends when nothing more can be inferred from this frame.
            while (true)
            {
                var actions = ExtractLiveAction(handFrame);
                if (actions == null)
                {
                    break;
                }

                extractedActions++;
                // A single frame may give at most 20 actions. More than that is treated as invalid
                // data, which also stops a loop that makes no progress.
                if (extractedActions > 20)
                {
                    throw new InvalidHandLiveDataException("ExtractedActions between frames limit reached");
                }

                if (actions.DealLive != null)
                {
                    OnDealAction(actions.DealLive);
                }

                if (actions.ActionLive != null)
                {
                    OnOrdinaryAction(actions.ActionLive);
                }

                if (actions.ShowedCardsLive?.Count > 0)
                {
                    actions.ShowedCardsLive.ForEach(OnShowedCards);
                }

                if (actions.SummaryLive != null)
                {
                    OnSummary(actions.SummaryLive);
                }

                // Possible actions that come back in a result are stored on the current frame, and
                // inference stops for this frame.
                if (actions.PossibleActionsSet != null)
                {
                    FramesSet.CurrentFrame.ExtractedPossibleActions = actions.PossibleActionsSet;
                    break;
                }

                // Showdown cards and the summary close the hand's action, so nothing more is
                // extracted from this frame after them.
                if (actions.ShowedCardsLive?.Count > 0 || actions.SummaryLive != null)
                {
                    break;
                }
            }

            IsHandCompleted = IsHandCompleted || handFrame.IsCompleted;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsAnyPlayerLeft(HandFrame handFrame)
        {
            // Players are matched by nickname. Any tracked player with no matching player frame
            // counts as having left.
            return PlayersStatesSet.EnumeratePlayerStates.Any(x => handFrame.FindPlayerFrame(x.PlayerInfo.Nickname) == null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanBeProcessed()
        {
            // When there is an ante, every stack must be at most its starting size minus the ante.
            // Example: starting stack 100 and ante 1 means the stack must be 99 or less.
            return PlayersStatesSet.IsBlindsAndPositionsFilled() && (!this.Info.HasAnte || this.PlayersStatesSet.EnumeratePlayerStates
                    .All(x => x.Stacksize.IsLessOrEqual(x.PlayerInfo.InitialStacksize - this.Info.Ante)));
        }

        /// <summary>
        /// Works in three stages. If the next street is due, it returns a deal. If the hand's
        /// action is over, it returns showdown cards and/or a summary. Otherwise it returns the
        /// next player's action. It returns null when the frame does not yet show the next step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExtractLiveActionResult ExtractLiveAction(HandFrame handFrame)
        {
            if (this.IsNextStreetExpected())
            {
                // Returns null here while the frame has not reached the next street.
                if (this.ExtractNextDeal(handFrame) != null)
                {
                    return new ExtractLiveActionResult
                    {
                        DealLive = this.ExtractNextDeal(handFrame)
                    };
                }

                return null;
            }

            if (this.IsHandActionFinished())
            {
                ExtractLiveActionResult result = null;

                // The enumeration is run once here, so each player whose cards are newly visible
                // is reported a single time.
                var showedCards = this.ExtractShowedHands(handFrame).ToList();
                if (showedCards.Count > 0)
                {
                    result = new ExtractLiveActionResult
                    {
                        ShowedCardsLive = showedCards
                    };
                }

                var summary = this.ExtractSummary(handFrame);
                // A missing or empty summary still lets shown cards be returned on their own. If
                // there are no shown cards either, the result is null.
                if (summary == null || summary.SummaryPlayerInfos.Count == 0)
                {
                    return result;
                }

                if (result == null)
                {
                    result = new ExtractLiveActionResult();
                }

                result.SummaryLive = summary;
                return result;
            }

            // If the model finds no player left to act, there is nothing to infer.
            var playerState = this.PlayersStatesSet.FindNextPlayerStateToAct();

            if (playerState == null)
            {
                return null;
            }

            // The next actor is processed only if the frame differs for them or for every player
            // acting after them. Otherwise nothing has happened yet.
            if (!this.CanBeProcessed(playerState.SeatNmb, handFrame) &&
                !this.CanBeProcessed(playerState.PlayerInfo, handFrame))
            {
                return null;
            }

            // Starts from every action the rules allow, then uses Shrink to narrow them against
            // the frame. ShrinkStrict is tried only if the action is still unclear. If neither
            // settles on one action, the method throws.
            var possibleActionsSet = this.CollectPossibleActionsSet(playerState);

            possibleActionsSet.Shrink(playerState, handFrame, this.Street, this);

            if (possibleActionsSet.IsDefined)
            {
                var playerFrame = handFrame.GetPlayerFrame(playerState.PlayerInfo.Nickname);
                var actionLive = possibleActionsSet.GetDefinedAction();
                // If the frame's last action was only guessed from an earlier state and differs
                // from the inferred one, it is replaced with a LiveActionType built from the
                // inferred type.
                if (playerFrame.LastAction.ActionType != actionLive.Type.Value.ToActionTypes() && playerFrame.LastAction.IsGuessedFromPreviousKnownState)
                {
                    playerFrame.LastAction = new LiveActionType(actionLive.Type.Value.ToActionTypes(), true);
                }

                return new ExtractLiveActionResult
                {
                    ActionLive = actionLive
                };
            }

            possibleActionsSet.ShrinkStrict(playerState, handFrame, this.Street, this);

            if (possibleActionsSet.IsDefined)
            {
                var player = handFrame.GetPlayerFrame(playerState.PlayerInfo.Nickname);
                var actionLive = possibleActionsSet.GetDefinedAction();
                if (player.LastAction.ActionType != actionLive.Type.Value.ToActionTypes() && player.LastAction.IsGuessedFromPreviousKnownState)
                {
                    player.LastAction = new LiveActionType(actionLive.Type.Value.ToActionTypes(), true);
                }

                return new ExtractLiveActionResult
                {
                    ActionLive = actionLive
                };
            }

            throw new InvalidHandLiveDataException("Failed to shrink possible actions set");
        }

        /// <summary>
        /// Fold is always offered. Check is added when IsCheckPossible allows it. If nobody has
        /// bet, a bet is offered; otherwise a call (when something is owed) and a raise (when the
        /// stack covers more than the call) are offered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PossibleHandActionsSet CollectPossibleActionsSet(PlayerStateLive playerState)
        {
            var possibleActionsSet = new PossibleHandActionsSet();

            if (IsCheckPossible(playerState.PlayerInfo))
            {
                possibleActionsSet.AddPossibleAction(new PossibleHandAction { Type = ActionTypes.Check, PlayerInfo = playerState.PlayerInfo });
            }

            possibleActionsSet.AddPossibleAction(new PossibleHandAction { Type = ActionTypes.Fold, PlayerInfo = playerState.PlayerInfo });

            if (IsBetPossible)
            {
                // Bet range: stack 50 with MinBet 2 gives 2 to 50. A stack of 1 gives 1 to 1, a
                // forced all-in.
                possibleActionsSet.AddPossibleAction(new PossibleHandAction
                {
                    Type = ActionTypes.Bet,
                    AmountToRange = new Range(Math.Min(playerState.Stacksize, Info.MinBet), playerState.Stacksize),
                    AmountOnRange = new Range(Math.Min(playerState.Stacksize, Info.MinBet), playerState.Stacksize),
                    PlayerInfo = playerState.PlayerInfo
                });
            }
            else
            {
                var maxOtherBet = PlayersStatesSet.PlayerStatesExcept(playerState).Max(x => x.BetAmount);
                // The call is capped at the stack. Example: the largest other bet is 10, the
                // player's own bet is 2, and the stack is 100, so the call is 8. With a stack of
                // 5, the call is 5.
                var toCall = Math.Min(playerState.Stacksize, maxOtherBet - playerState.BetAmount);
                // This is zero when the player has already matched the largest bet, for example a
                // big blind that everyone only called.
                if (!toCall.IsAlmostZero())
                {
                    possibleActionsSet.AddPossibleAction(new PossibleHandAction
                    {
                        Type = ActionTypes.Call,
                        AmountOnRange = Range.FromPoint(toCall),
                        AmountToRange = Range.FromPoint(toCall + playerState.BetAmount),
                        PlayerInfo = playerState.PlayerInfo
                    });
                }

                if (toCall < playerState.Stacksize)
                {
                    // The smallest raise-to is the largest other bet plus one big blind, capped at
                    // all-in. Example: other bet 10, big blind 2, own bet 2, stack 100 gives a
                    // minimum of 12 and a no-limit maximum of 102. In pot limit, the maximum is
                    // the smaller of 102 and 10 plus TotalPot. The "on" range takes off the own
                    // bet, giving 10 to 100.
                    var minPossibleAllin = Math.Min(playerState.Stacksize + playerState.BetAmount, maxOtherBet + Info.BBAmount);
                    var maxPossibleAllin = Info.IsPotLimit ? Math.Min(playerState.Stacksize + playerState.BetAmount, maxOtherBet + PotState.TotalPot) : playerState.Stacksize + playerState.BetAmount;

                    possibleActionsSet.AddPossibleAction(new PossibleHandAction
                    {
                        Type = ActionTypes.Raise,
                        AmountToRange = new Range(minPossibleAllin, maxPossibleAllin),
                        AmountOnRange = new Range(minPossibleAllin - playerState.BetAmount, maxPossibleAllin - playerState.BetAmount),
                        PlayerInfo = playerState.PlayerInfo
                    });
                }
            }

            return possibleActionsSet;
        }

        /// <summary>
        /// Returns true when the frame shows any visible change for this seat: a different street,
        /// a different stack, or a last action (overall or on this street) that is unknown or
        /// differs from the model.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanBeProcessed(int seatNmb, HandFrame handFrame)
        {
            var x = this.PlayersStatesSet.GetPlayerState(seatNmb);
            var y = handFrame.GetPlayerFrame(seatNmb);

            if (this.Street != handFrame.StreetFrame.Street)
            {
                return true;
            }

            if (!x.Stacksize.IsAlmostEqual(y.Stacksize))
            {
                return true;
            }

            if (!y.LastAction.IsKnown || x.LastAction != y.LastAction.ActionType)
            {
                return true;
            }

            if (!y.LastActionOnStreet.IsKnown || x.LastActionOnStreet != y.LastActionOnStreet.ActionType)
            {
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanBeProcessed(PlayerInfo player, HandFrame nextHandFrame)
        {
            // Holds only when every player who acts after the given player shows a change in the
            // frame.
            return PlayersStatesSet.EnumeratePlayersToActAfter(player).All(x => this.CanBeProcessed(x.SeatNmb, nextHandFrame));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsNextStreetExpected()
        {
            // The next street is expected when it is not the river, the betting is capped, and at
            // least two players have not folded.
            return Street != Streets.River && PlayersStatesSet.IsActionCapped() &&
                   PlayersStatesSet.EnumeratePlayerStates.CountAtLeast(2, x => !x.IsFolded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsHandActionFinished()
        {
            // The && binds tighter than the ||. Action is finished when the river betting is
            // capped, or when fewer than two players are left unfolded on any street.
            return Street == Streets.River && PlayersStatesSet.IsActionCapped() ||
                   !PlayersStatesSet.EnumeratePlayerStates.CountAtLeast(2, x => !x.IsFolded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DealLive ExtractNextDeal(HandFrame handFrame)
        {
            var nextStreet = Street.NextStreet();

            if (!nextStreet.HasValue)
            {
                throw new InvalidOperationException("Can't extract next deal when the current street is river");
            }

            // Returns null while the frame still shows an earlier street than the one expected.
            if (handFrame.StreetFrame.Street < nextStreet)
            {
                return null;
            }

            return new DealLive
            {
                Street = nextStreet.Value.ToStreet(),
                Board = handFrame.StreetFrame.Board?.Substring(0, (int)nextStreet.Value * 2)
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<ShowedCardsLive> ExtractShowedHands(HandFrame handFrame)
        {
            // Only players whose cards the model does not know yet are checked. Cards only become
            // known when they appear in the frame.
            foreach (var playerState in this.PlayersStatesSet.EnumeratePlayerStates.Where(x => x.PocketCards == null))
            {
                var playerFrame = handFrame.GetPlayerFrame(playerState.SeatNmb);
                if (playerFrame.PocketCards == null)
                {
                    continue;
                }

                yield return new ShowedCardsLive
                {
                    PoketCards = playerFrame.PocketCards.AbbreviationAhJs,
                    SeatNmb = playerFrame.Player.SeatNmb
                };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private SummaryLive ExtractSummary(HandFrame handFrame)
        {
            var summary = this.ExtractSummaryPlayerInfos(handFrame).ToList();

            // Returns null when no player won a pot or got a bet back, so callers never get an
            // empty summary from here.
            return summary.Count <= 0 ? null : new SummaryLive { SummaryPlayerInfos = summary };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<SummaryPlayerInfoLive> ExtractSummaryPlayerInfos(HandFrame handFrame)
        {
            // AmountWon is the final stack minus the starting stack. Example: starting at 100 and
            // ending at 160 gives 60.
            foreach (var playerFrame in handFrame.PlayerFrames.Where(a => a.PotWon > 0 || a.ReturnedBet > 0))
            {
                var playerState = this.PlayersStatesSet.GetPlayerState(playerFrame.Player.SeatNmb);

                yield return new SummaryPlayerInfoLive
                {
                    SeatNmb = playerState.SeatNmb,
                    PotWon = playerFrame.PotWon,
                    ReturnedBet = playerFrame.ReturnedBet,
                    AmountWon = playerFrame.Stacksize - playerState.PlayerInfo.InitialStacksize
                };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAnyPlayerJoined(HandFrame nextFrame)
        {
            // Returns true when any nickname in the frame is not among the tracked player states.
            return nextFrame.PlayerFrames.Any(x =>
                !this.PlayersStatesSet.EnumeratePlayerStates.Any(y => y.PlayerInfo.Nickname == x.Player.Nickname));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDealAction(DealLive action)
        {
            this.Log?.LogMessage($"DEAL {action.Street} [{action.Board}] ({this.Info.GameNumber})");

            // Street is set first because PlayersStatesSet.HandleDeal is given the new street.
            this.Street = action.Street.ToStreets();
            this.BoardState.HandleDeal(action);
            this.PotState.HandleDeal();
            this.StreetStatesSet.HandleDeal(action);
            this.PlayersStatesSet.HandleDeal(this.Street);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSummary(SummaryLive action)
        {
            this.Log?.LogMessage($"SUMMARY {action} ({this.Info.GameNumber})");

            // Each listed seat must already have a player state. The values are copied from the
            // summary onto that state.
            foreach (var info in action.SummaryPlayerInfos)
            {
                var playerState = this.PlayersStatesSet.GetPlayerState(info.SeatNmb);
                playerState.PotWon = info.PotWon;
                playerState.ReturnedBet = info.ReturnedBet;
                playerState.AmountWon = info.AmountWon;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowedCards(ShowedCardsLive action)
        {
            this.Log?.LogMessage($"SHOWEDCARDS {action} ({this.Info.GameNumber})");

            // The shown cards are parsed from their text form into the player's pocket cards.
            this.PlayersStatesSet.GetPlayerState(action.SeatNmb).PocketCards =
                action.PoketCards.TryParsePocketCards();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOrdinaryAction(JalriVo.ActionLive action)
        {
            this.Log?.LogMessage($"ACTION {action} ({this.Info.GameNumber})");

            // Turns the live action into the model's action type, using the PlayerInfo found for
            // the action's seat.
            var actionStatic = ActionLive.FromActionLive(action, this.PlayersStatesSet.GetPlayerState(action.SeatNmb).PlayerInfo);
            this.StreetStatesSet.HandleAction(actionStatic);
            this.PlayersStatesSet.HandleAction(actionStatic);
            // The pot is updated last because it reads PotInCenter after the player states have
            // taken in the action.
            this.PotState.HandlePotInCenterChanged(this.PlayersStatesSet.PotInCenter);
        }

        /// <summary>
        /// Rebuilds a live state from a parsed hand. The total pot is the last action's pot before
        /// it plus the amount it put in, or hand.M when there was no action. Example: pot before 30
        /// plus 10 put in gives 40. With 10 still in open bets, the pot in the center is 30.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandStateLive FromHand(Hand hand)
        {
            var result = new HandStateLive
            {
                Info = HandInfo.FromHand(hand),
                Street = hand.LastStreet,
                BoardState = new BoardStateLive { Board = hand.Board != null ? new Board(hand.Board) : null },
                IsHandCompleted = !hand.IsPartial
            };

            var framesSet = PlayerFramesSet.FromHand(hand);
            result.PlayersStatesSet = new PlayersStatesSetLive
            {
                ActivePlayersCount = hand.ActivePlayersCount
            }.SetPlayerStates(framesSet.PlayerFrames.Select(PlayerStateLive.FromPlayerFrame).ToList(), hand.LastStreet);
            result.PlayersStatesSet.LastActedPlayer = hand.LastAction != null ?
                result.PlayersStatesSet.GetPlayerState(hand.LastAction.Nickname).PlayerInfo :
                null;
            // The last actor on the street is set only when the hand's last street recorded any
            // actions.
            result.PlayersStatesSet.LastActedPlayerOnStreet = hand.StreetDatas.Last().Actions.Count > 0 ?
                result.PlayersStatesSet.LastActedPlayer :
                null;
            result.StreetStatesSet = StreetStatesSet.FromHand(hand, result);
            var initialPot = 0.0;
            if (hand.LastAction == null)
            {
                initialPot = hand.M;
            }
            else
            {
                initialPot = hand.LastAction.PotBeforeAction + hand.LastAction.AmountInvestedByAction;
            }

            result.PotState = new PotStateLive
            {
                TotalPot = initialPot,
                PotInCenter = initialPot - result.PlayersStatesSet.EnumeratePlayerStates.Sum(a => a.BetAmount)
            };

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand ToHandUnprocessed()
        {
            var hand = this.Info.ToHand();
            hand.Players = this.PlayersStatesSet.EnumeratePlayerStates.Select(x => x.ToPlayerInHand()).ToList();

            hand.IsPartial = !IsHandCompleted;
            hand.IsLive = true;
            hand.IsDynamic = true;
            // If there is no street state yet, the hand gets an empty list of streets instead of
            // null.
            hand.StreetDatas = this.StreetStatesSet?.StreetActionsSets?.Select(a => a.ToStreetData(this.BoardState)).ToList() ?? new List<StreetData>();
            hand.GameTypeOption = ZenreVex.Model.GameTypeHelper.GetGameTypeOption(hand) ?? ZenreVex.Model.GameTypeOption.Unrecognized;

            // Hero fields are filled only when the player set names a hero. The hero player is
            // looked up by nickname among the hand's players.
            var playerInfo = this.PlayersStatesSet.Hero;
            if (playerInfo != null)
            {
                hand.HasHero = true;
                hand.Heroname = playerInfo.Nickname;
                hand.HeroPlayer = hand.FindPlayer(playerInfo.Nickname);
            }

            return hand;
        }

        /// <summary>
        /// HandInfo is checked first, and the player, board and street sub-sets throw their own
        /// errors. After that, Street and IsHandCompleted are compared. PotState and FramesSet are
        /// not compared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CompareOrThrow(HandStateLive other)
        {
            if (this.Info.Equals(other.Info))
            {
                this.PlayersStatesSet.CompareOrThrow(other.PlayersStatesSet);
                this.BoardState.CompareOrThrow(other.BoardState);
                this.StreetStatesSet.CompareOrThrow(other.StreetStatesSet);
            }
            else
            {
                throw new InvalidHandLiveDataException("Comparing two states has failed: HandInfo");
            }

            if (this.Street != other.Street)
            {
                throw new InvalidHandLiveDataException("Comparing two states had failed: Street");
            }

            if (this.IsHandCompleted != other.IsHandCompleted)
            {
                throw new InvalidHandLiveDataException($"Comparing two states had failed: {nameof(this.IsHandCompleted)}");
            }
        }

        /// <summary>
        /// Any mix of these fields may be set. HandleHandFrame applies them in a fixed order: deal,
        /// then action, then shown cards, then summary.
        /// </summary>
        public class ExtractLiveActionResult
        {
            public PossibleHandActionsSet PossibleActionsSet;

            public JalriVo.ActionLive ActionLive;
            public DealLive DealLive;
            public List<ShowedCardsLive> ShowedCardsLive;
            public SummaryLive SummaryLive;
        }
    }
}
