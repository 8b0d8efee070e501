/*
 * Checks that preflop and later actions come only from players still able to act, and that the
 * players left at the end fit whether there was a showdown. Eligible players are collected once.
 * Each preflop action removes its actor from the no-action list, and a fold or all-in also removes
 * the actor from the involved list. When hand.SomebodyDidVip holds and someone acted without going
 * all-in, later streets are checked against the shrinking involved list. Failures throw
 * InvalidHandDataException.
 */
using Common;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyHandActionOnStreet : IVerifyHand
    {
        public void Verify(Hand hand)
        {
            // Players sitting out, or whose blind amount is at least their initial stack, are left
            // out because they are never expected to act.
            List<string> playersWithoutAction = hand.Players.Where(x => !x.IsSittingOut && x.AmountToInvestIntoBlinds(hand) < x.InitialStacksize).Select(x => x.Nickname).ToList();

            StreetData preflop = hand.StreetDatas.First(x => x.Street == Streets.Preflop);
            // This is a copy, so the two lists shrink independently: one loses every actor, the
            // other loses only actors who fold or go all-in.
            List<string> playersInvolvedInPot = playersWithoutAction.ToList();

            ActionInHand lastAction = null;
            bool somebodyPlayedWithoutAllin = false;

            foreach (ActionInHand action in preflop.Actions)
            {
                playersWithoutAction.Remove(action.Nickname);
                // A nickname missing here belongs to someone who already folded, went all-in or
                // was never eligible.
                if (!playersInvolvedInPot.Contains(action.Nickname))
                    throw new InvalidHandDataException($"Action {action} was out of order", hand);

                if (action.IsAllin || action.Type == ActionTypes.Fold)
                    playersInvolvedInPot.Remove(action.Nickname);

                if (action.Type == ActionTypes.Fold) continue;

                // Folds never become lastAction; an all-in last action later excuses a hand that
                // ends without showdown with several players left.
                lastAction = action;
                if (action.IsAllin) continue;

                somebodyPlayedWithoutAllin = true;
            }

            if (hand.SomebodyDidVip && somebodyPlayedWithoutAllin)
            {
                foreach (var streetData in hand.StreetDatas.Where(x => x.Street != Streets.Preflop))
                {
                    // Example: three players still involved but only two distinct nicknames act on
                    // the flop; this passes only when the street's first action is a fold.
                    if (playersInvolvedInPot.Count > 1
                        && playersInvolvedInPot.Count != streetData.Actions.Select(x => x.Nickname).Distinct().Count())
                    {
                        ActionInHand first = streetData.Actions.FirstOrDefault();
                        if (first == null || first.Type != ActionTypes.Fold)
                            throw new InvalidHandDataException($"Wrong count of player involved in the actions on {streetData.Street}", hand);
                    }

                    foreach (var action in streetData.Actions)
                    {
                        if (!playersInvolvedInPot.Contains(action.Nickname))
                            throw new InvalidHandDataException($"Action {action} was out of order", hand);

                        if (action.IsAllin || action.Type == ActionTypes.Fold)
                            playersInvolvedInPot.Remove(action.Nickname);

                        if (action.Type != ActionTypes.Fold)
                            lastAction = action;
                    }
                }

                // With no showdown, exactly one player should remain unless the last non-fold
                // action was an all-in.
                if (!hand.HasShowDown && playersInvolvedInPot.Count != 1)
                {
                    if (lastAction == null || !lastAction.IsAllin)
                        throw new InvalidHandDataException($"Invalid players count = {playersInvolvedInPot.Count} left at the end of the hand without a showdown", hand);
                }
            }

            if (playersWithoutAction.Count > 0 && hand.SomebodyDidVip && somebodyPlayedWithoutAllin)
                throw new InvalidHandDataException($"Player \"{playersWithoutAction.AggregateToStr(",")}\" have not made any action preflop but should", hand);

            // Example: every preflop action is a fold, so exactly one eligible player should be
            // left without any action.
            if (!hand.SomebodyDidVip && !somebodyPlayedWithoutAllin && playersWithoutAction.Count != 1)
                throw new InvalidHandDataException($"Everyone folded but players count without action should be 1 but {playersWithoutAction.Count}", hand);
        }
    }
}
