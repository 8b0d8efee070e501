/*
 * Holds the candidate actions a player may have taken between two observed states and narrows them
 * against the next frame. Shrink drops every candidate that ShrinkAction rules out, and pins any
 * survivor whose ranges are still open to the stack difference. ShrinkStrict keeps only the
 * candidate chosen by FindMostProbableAction. Once a single candidate with point ranges remains,
 * IsDefined is true and GetDefinedAction turns it into a live action record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using JalriVo;
using Common;


namespace ZenreVex.Live
{
    public class PossibleHandActionsSet
    {
        public List<PossibleHandAction> PossibleActions;

        public PossibleHandActionsSet()
        {
            PossibleActions = new List<PossibleHandAction>();
        }


        /// <summary>
        /// True only when exactly one candidate is left and both its put-in range and its
        /// resulting-bet range have narrowed to almost a single value.
        /// </summary>
        public Boolean IsDefined
        {
            get { return PossibleActions.Count == 1 && PossibleActions[0].AmountOnRange.IsAlmostPoint && PossibleActions[0].AmountToRange.IsAlmostPoint; }
        }



        public void Shrink(PlayerStateLive playerState, HandFrame nextFrame, Streets currentStateStreet, HandStateLive handState)
        {
            PlayerFrame playerNextFrame = nextFrame.FindPlayerFrame(playerState.SeatNmb);
            if (playerNextFrame == null)
                throw new InvalidHandLiveDataException($"Can't find next player frame");

            // Chips put in between the two states, measured as the drop in stack with pot winnings
            // ignored; a stack of 100 that falls to 85 gives 15.
            Double amountInvested = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;
            
            //go thru all possible actions and remove those that has no sense
            foreach (var possibleAction in PossibleActions.ToList())
            {
                // The loop runs over a copy, so candidates can be removed during it. ShrinkAction
                // may also narrow the ranges of the candidates it keeps.
                if (!ShrinkAction(playerState, possibleAction, playerNextFrame, handState, nextFrame))
                {
                    PossibleActions.Remove(possibleAction);
                    continue;
                }

                //for facing actions we don't have to worry too much
                if (possibleAction.AmountOnRange.IsAlmostPoint && possibleAction.AmountToRange.IsAlmostPoint)
                    continue;

                // The on-amount is pinned to the chips invested and the to-amount to the bet
                // already in front plus those chips, rounded to 2 decimals; a bet of 10 plus 15
                // invested gives 25.
                possibleAction.AmountOnRange = Range.FromPoint(amountInvested.Rounded(2));
                possibleAction.AmountToRange = Range.FromPoint((playerState.BetAmount + amountInvested).Rounded(2));
            }
        }



        /// <summary>
        /// Same as Shrink, but doesn't check if action makes absolute sense, but if action most probable action
        /// </summary>
        /// <param name="playerState"></param>
        /// <param name="nextFrame"></param>
        /// <param name="currentStateStreet"></param>
        /// <param name="handState">STate before action</param>
        public void ShrinkStrict(PlayerStateLive playerState, HandFrame nextFrame, Streets currentStateStreet, HandStateLive handState)
        {
            PlayerFrame playerNextFrame = nextFrame.FindPlayerFrame(playerState.SeatNmb);
            if (playerNextFrame == null)
                throw new InvalidHandLiveDataException($"Can't find next player frame");


            // No rule-based rejection happens here. An empty list leaves everything unchanged;
            // otherwise every candidate but the chosen one is removed.
            PossibleHandAction mostProbableAction = FindMostProbableAction(playerState, PossibleActions, playerNextFrame, handState, nextFrame);
            if (mostProbableAction == null)
                return;
            
            //go thru all possible actions and remove those that has no sense
            PossibleActions.RemoveAll(x => x != mostProbableAction);

            Double amountInvested = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;
            //for facing actions we don't have to worry too much
            if (mostProbableAction.AmountOnRange.IsAlmostPoint && mostProbableAction.AmountToRange.IsAlmostPoint)
                return;

            mostProbableAction.AmountOnRange = Range.FromPoint(amountInvested.Rounded(2));
            mostProbableAction.AmountToRange = Range.FromPoint((playerState.BetAmount + amountInvested).Rounded(2));
        }



        public PossibleHandAction FindMostProbableAction(PlayerStateLive playerState, List<PossibleHandAction> possibleActions, PlayerFrame playerNextFrame, HandStateLive handState, HandFrame nextHandFrame)
        {
            // Order of preference: the first candidate matching both the next frame's last action
            // type and the invested amount, then the first matching either one, then the first in
            // the list. The result is null only when the list is empty.
            Double amountInvested = playerState.Stacksize - playerNextFrame.StacksizeExceptPotWon;
            
            //find actions with same type as something player did on next frame (anyway)
            foreach (var possibleAction in possibleActions)
                if (possibleAction.Type == playerNextFrame.LastActionType && possibleAction.AmountOnRange.Contains(amountInvested))
                    return possibleAction;


            return possibleActions.FirstOrDefault(x => x.Type == playerNextFrame.LastActionType || x.AmountOnRange.Contains(amountInvested))
                ?? possibleActions.FirstOrDefault();
        }



        /// <summary>
        /// Returns false if action is definetly not possible on last frame
        /// </summary>
        /// <returns></returns>
        private Boolean ShrinkAction(PlayerStateLive playerStateLive, PossibleHandAction action, PlayerFrame playerNextFrame, HandStateLive handState, HandFrame nextHandFrame)
        {
            Double amountInvested = playerStateLive.Stacksize - playerNextFrame.StacksizeExceptPotWon;
            // Each check either rejects the candidate or narrows its on-amount range. The invested
            // chips cap what the action could have put in, so a range that starts above them is
            // impossible.
            if (action.AmountOnRange.Left.IsGreater(amountInvested))
                return false;
            action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, amountInvested);


            // A fold candidate survives only if the next frame shows a fold.
            if (action.Type == ActionTypes.Fold && playerNextFrame.LastActionType != ActionTypes.Fold)
                return false;
            

            if (handState.Street != nextHandFrame.StreetFrame.Street)
            {
                // When the street has changed, chips bet on the new street are left out; 40
                // invested with 15 bet on the new street leaves 25 for the earlier action.
                Double amountInvestedExceptCurrentStreet = amountInvested - playerNextFrame.BetAmount;
                if (action.AmountOnRange.Left.IsGreater(amountInvestedExceptCurrentStreet))
                    return false;
                action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, amountInvestedExceptCurrentStreet);

                // Across exactly one street boundary, an observed check or bet that is not guessed
                // and has no new-street action recorded rejects any candidate of a different type.
                if (nextHandFrame.StreetFrame.Street == handState.Street.NextStreet() && action.Type != playerNextFrame.LastActionType && !playerNextFrame.LastAction.IsGuessedFromPreviousKnownState
                    && !playerNextFrame.LastActionOnStreetType.HasValue && (playerNextFrame.LastActionType == ActionTypes.Check || playerNextFrame.LastActionType == ActionTypes.Bet))
                    return false;

                return true;
            }

            if (playerStateLive.LastActionOnStreet.HasValue && (playerNextFrame.LastActionOnStreetType == ActionTypes.Check || playerNextFrame.LastActionOnStreetType == ActionTypes.Bet))
                return false;

            if (action.Type == playerNextFrame.LastActionType)
                return true;

            // From here on, a candidate whose type differs from the observed one needs chips
            // invested, no observed check or bet, and every non-folded player having acted on the
            // street. Its amount is then capped at half of the invested chips.
            if (amountInvested.IsAlmostZero())
                return false;

            if (playerNextFrame.LastActionType == ActionTypes.Bet || playerNextFrame.LastActionType == ActionTypes.Check)
                return false;

            if (nextHandFrame.PlayerFrames.Any(x => !x.IsFolded && !x.LastActionOnStreetType.HasValue))
                return false;

            if (action.AmountOnRange.Left.IsGreater(amountInvested / 2))
                return false;
            action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, amountInvested / 2);



            //Call action can't be after someone checked
            if (action.Type == ActionTypes.Call && handState.Street != Streets.Preflop)
            {
                if (handState.PlayersStatesSet.ActivePlayersCount == 2)
                    return false;
            }


            if (action.Type == ActionTypes.Call && playerNextFrame.LastActionType == ActionTypes.Raise)
            {
                // If the player ended up raising, an earlier call is capped at a third of the
                // raise increment; a bet going from 10 to 40 caps it at 10.
                Double shove = (playerNextFrame.BetAmount - playerStateLive.BetAmount) / 3;

                if (action.AmountOnRange.Left.IsGreater(shove))
                    return false;
                action.AmountOnRange.Right = Math.Min(action.AmountOnRange.Right, shove);
            }
            
            
            // The next player to act who has not folded in the next frame. When there is none, the
            // candidate is rejected.
            PlayerFrame actorNextFrame = FindNextPlayerActor(playerStateLive.PlayerInfo, handState, nextHandFrame);
            if (actorNextFrame == null)
                return false;

            PlayerStateLive actorState = handState.PlayersStatesSet.GetPlayerState(actorNextFrame.Player.SeatNmb);

            if (action.Type == ActionTypes.Check)
            {
                if (actorNextFrame.LastActionType == ActionTypes.Raise || actorNextFrame.LastActionType == ActionTypes.Call)//original on actions are not possible if to act after raise
                    return false;

                // A check is also rejected when that player's next-frame action equals their
                // action in the current state.
                if (actorNextFrame.LastActionType == actorState.LastAction)
                    return false;
            }


            if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Call || action.Type == ActionTypes.Raise)
            {
                // Chip-putting candidates are rejected when the next actor's bet is unchanged
                // between the two states.
                if (handState.PlayersStatesSet.GetPlayerState(actorNextFrame.Player.SeatNmb).BetAmount.IsAlmostEqual(actorNextFrame.BetAmount, 0.000001))
                    return false;
            }

            if (actorNextFrame.LastActionType == ActionTypes.Call)
            {
                // If the next actor called, the candidate must cover that call, capped by stack;
                // an actor bet of 30, an own bet of 10 and a stack of 100 set the on-amount lower
                // bound to 20 and the to-amount lower bound to 30.
                Double maxAmount = Math.Min(playerStateLive.Stacksize, actorNextFrame.BetAmount - playerStateLive.BetAmount);
                if (action.AmountOnRange.Right.IsLess(maxAmount))
                    return false;

                action.AmountOnRange.Left = maxAmount;
                action.AmountToRange.Left = actorNextFrame.BetAmount;
            }

            if (actorNextFrame.LastActionType == ActionTypes.Raise)
            {
                // If the next actor raised, the candidate's to-amount lower bound must not exceed
                // the actor's bet minus its own on-amount lower bound.
                if (action.AmountToRange.Left.IsGreater(actorNextFrame.BetAmount - action.AmountOnRange.Left))
                    return false;
            }

            return true;
        }



        private PlayerFrame FindNextPlayerActor(PlayerInfo actorInfo, HandStateLive currentHandState, HandFrame nextFrame)
        {
            // Returns the first frame, in the order players act after the actor, whose last action
            // is not a fold. Reaching the actor's own folded seat ends the search with null.
            foreach (var actorStateLive in currentHandState.PlayersStatesSet.EnumeratePlayersToActAfter(actorInfo))
            {
                PlayerFrame nextActorFrame = nextFrame.GetPlayerFrame(actorStateLive.SeatNmb);
                if (nextActorFrame.LastActionType != ActionTypes.Fold)
                    return nextActorFrame;

                if (nextActorFrame.Player.IsSame(actorInfo))
                    break;
            }

            return null;
        }



        /// <summary>
        /// If PossibleActions has less than 2 actions
        /// </summary>
        /// <returns></returns>
        public JalriVo.ActionLive GetDefinedAction()
        {
            if (!IsDefined)
                throw new InvalidOperationException("Action is not defined");

            PossibleHandAction action = PossibleActions[0];
            // A raise is reported as the bet total it reached; other types are reported as the
            // chips put in. Both come from the left end of the pinned ranges.
            return new JalriVo.ActionLive
            {
                Type = action.Type.ToActionType(),
                SeatNmb = action.PlayerInfo.SeatNmb,
                Amount = action.Type == ActionTypes.Raise ? action.AmountToRange.Left : action.AmountOnRange.Left
            };
        }



        public PossibleHandAction AddPossibleAction(PossibleHandAction action)
        {
            // Returns the same instance it was given, so the caller holds the object that later
            // Shrink calls narrow or remove.
            PossibleActions.Add(action);

            return action;
        }
    }
}
