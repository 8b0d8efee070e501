/*
 * Records a live hand's actions as a list of per-street sets. A new set is appended on each deal,
 * and every action goes into the set appended last, so deals and actions must arrive in table
 * order. FromHand builds the same shape from a processed hand. CompareOrThrow checks two records
 * street by street, and ToStreetData turns one set back into a StreetData with its board cards.
 */
using System.Collections.Generic;
using System.Linq;
using JalriVo;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// The actions of a live hand street by street; it starts on preflop.
    /// </summary>
    public class StreetStatesSet
    {
        /// <summary>
        /// Starts with a preflop set so that actions taken before any deal have a set to land in;
        /// FromHand replaces the whole list.
        /// </summary>
        public List<StreetActionsSet> StreetActionsSets = new List<StreetActionsSet> { new StreetActionsSet { Street = Streets.Preflop } };

        public void HandleDeal(DealLive action)
        {
            StreetActionsSets.Add(new StreetActionsSet { Street = action.Street.ToStreets() });
        }

        public void HandleAction(ActionLive action)
        {
            // Last() throws when the list is empty, which happens after FromHand on a hand with no
            // street data.
            StreetActionsSets.Last().Actions.Add(action);
        }

        public static StreetStatesSet FromHand(Hand hand, HandStateLive handState)
        {
            return new StreetStatesSet
            {
                StreetActionsSets = hand.StreetDatas.Select(x => new StreetActionsSet
                {
                    Street = x.Street,
                    Actions = x.Actions.Select(a => ActionLive.FromActionInHand(a, handState)).ToList()
                }).ToList()
            };
        }

        public void CompareOrThrow(StreetStatesSet other)
        {
            if (StreetActionsSets.Count != other.StreetActionsSets.Count)
            {
                throw new InvalidHandLiveDataException($"Comparing two states has failed: {nameof(StreetActionsSets)}.Count");
            }

            for (int i = 0; i < StreetActionsSets.Count; i++)
            {
                var x = StreetActionsSets[i];
                var y = other.StreetActionsSets[i];
                // SequenceEqual compares the actions pair by pair, in order, with ActionLive's own
                // equality.
                if (x.Street != y.Street || !x.Actions.SequenceEqual(y.Actions))
                {
                    throw new InvalidHandLiveDataException($"Comparing two states has failed: actions on {x.Street}");
                }
            }
        }
    }

    public class StreetActionsSet
    {
        public Streets Street;
        public List<ActionLive> Actions = new List<ActionLive>();

        /// <summary>
        /// The street with its actions and the board cards dealt on it.
        /// </summary>
        public StreetData ToStreetData(BoardStateLive boardState)
        {
            var streetData = new StreetData { Street = Street };
            if (Street != Streets.Preflop && boardState?.Board != null)
            {
                // The flop takes the first three board cards; any later street takes the one card
                // at index (int)Street - 1, so the Streets values must match each card's place on
                // the board.
                streetData.StreetBoardCards = Street == Streets.Flop
                    ? boardState.Board.Cards.Take(3).ToList()
                    : boardState.Board.Cards.Skip((int)Street - 1).Take(1).ToList();
            }

            foreach (var action in Actions)
            {
                var actionInHand = action.ToActionInHand();
                // Each action is stamped with this set's street, whatever street ToActionInHand
                // gave it.
                actionInHand.Street = Street;
                streetData.Actions.Add(actionInHand);
            }

            return streetData;
        }
    }
}
