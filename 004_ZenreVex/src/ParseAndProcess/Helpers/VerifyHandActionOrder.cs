/*
 * Checks that actions on each street happen in seat order. Eligible positions are sorted with the
 * preflop comparer, and each preflop action is tested by IsNextPositionExpectedCorrectly against
 * the previous actor. Play wraps from the last position back to the first. Positions that neither
 * folded nor went all-in carry into positionsCopy, which is re-sorted with the postflop comparer;
 * each later street restarts from a fresh copy of it.
 */
using Common;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyHandActionOrder : IVerifyHand
    {
        public void Verify(Hand hand)
        {
            List<Positions> positions = hand.Players.Where(x => !x.IsSittingOut && x.AmountToInvestIntoBlinds(hand) < x.InitialStacksize).Select(x => x.Position).ToList();
            // Unsorted copy that keeps only players still live after preflop, for the postflop
            // streets.
            var positionsCopy = positions.ToList();

            positions.SortBy(x => x, new PositionsPreflopComparer());
            var positionsWithoutBB = positions.ToList();

            ActionInHand lastAction = null;
            foreach (ActionInHand action in hand.GetStreetData(Streets.Preflop).Actions)
            {
                if (!IsNextPositionExpectedCorrectly(action.Position, lastAction?.Position, positionsWithoutBB, hand))
                    throw new InvalidHandDataException($"Action {action} is out of order", hand);

                // The previous actor is removed only after the current action is checked, so its
                // position is still in the list when IsNextPositionExpectedCorrectly looks up its
                // index.
                if (lastAction != null)
                {
                    if (lastAction.IsAllin || lastAction.Type == ActionTypes.Fold)
                        positionsWithoutBB.Remove(lastAction.Position);
                }

                lastAction = action;

                if (!action.IsAllin && action.Type != ActionTypes.Fold) continue;

                positions.Remove(action.Position);
                positionsCopy.Remove(action.Position);
            }

            positionsCopy.SortBy(x => x, new PositionsPostflopComparer(hand.ActivePlayersCount));
            
            foreach (var streetData in hand.StreetDatas.Where(x=>x.Street != Streets.Preflop))
            {
                // Each street starts from the first remaining position; positionsCopy shrinks as
                // players fold or go all-in, so they drop out of later streets.
                var positionsWithoutBB2 = positionsCopy.ToList();

                lastAction = null;
                foreach (var action in streetData.Actions)
                {
                    if (!IsNextPositionExpectedCorrectly(action.Position, lastAction?.Position, positionsWithoutBB2, hand))
                        throw new InvalidHandDataException($"Action {action} is out of order", hand);

                    if (lastAction != null)
                    {
                        if (lastAction.IsAllin || lastAction.Type == ActionTypes.Fold)
                            positionsWithoutBB2.Remove(lastAction.Position);
                    }

                    lastAction = action;

                    if (action.IsAllin || action.Type == ActionTypes.Fold)
                    {
                        positionsCopy.Remove(action.Position);
                    }
                }
            }
        }

        /// <summary>
        /// Example with list [A, B, C]: previous B and current C gives indexes 2 and 1, so true;
        /// previous C is last, so the current position must be A.
        /// </summary>
        private bool IsNextPositionExpectedCorrectly(Positions currentPosition, Positions? prevPosition, List<Positions> positions, Hand hand)
        {
            if (prevPosition == null)
                return positions.First() == currentPosition;

            if (prevPosition == positions.Last())
                return positions.First() == currentPosition;

            int currentIndex = positions.IndexOf(currentPosition);
            int prevIndex = positions.IndexOf(prevPosition.Value);

            // Reached when either position has already left the list or was never eligible.
            if (currentIndex == -1 || prevIndex == -1)
                throw new InvalidHandDataException("Positions set should contain previous and next positions", hand);

            return currentIndex == prevIndex + 1;
        }
    }
}
