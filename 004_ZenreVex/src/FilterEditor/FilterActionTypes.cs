/*
 * Converts between the game's action types and the editor's filter actions, and declares the
 * events for selecting and unselecting an action in the editor. The enum's order carries the
 * mapping: player actions take 0 to 4 and villain actions 5 to 9 in the same order, so GetType
 * adds 5 for a villain and GetActionType takes the value modulo 5.
 */
using Microsoft.Practices.Prism.Events;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The action of a filter as the editor offers it: by the player or by a villain.
    /// </summary>
    public enum FilterActionTypes
    {
        /// <summary>
        /// Both helper conversions rely on this order, so inserting or reordering a member breaks
        /// them.
        /// </summary>
        PlayerFold,
        PlayerCheck,
        PlayerCall,
        PlayerBet,
        PlayerRaise,
        VillainFold,
        VillainCheck,
        VillainCall,
        VillainBet,
        VillainRaise
    }

    public static class FilterActionTypesHelper
    {
        public static FilterActionTypes GetType(ActionTypes actionType, bool isPlayersAction)
        {
            int index;
            switch (actionType)
            {
                case ActionTypes.Check: index = 1; break;
                case ActionTypes.Call: index = 2; break;
                case ActionTypes.Bet: index = 3; break;
                case ActionTypes.Raise: index = 4; break;
                // Fold and any other action type fall to index 0, giving PlayerFold or
                // VillainFold.
                default: index = 0; break;
            }
            // A villain's bet: 3 + 5 = 8, VillainBet.
            return (FilterActionTypes)(isPlayersAction ? index : index + 5);
        }

        public static ActionTypes GetActionType(FilterActionTypes filterActionType)
        {
            // VillainBet (8) % 5 = 3 gives Bet, the same as PlayerBet (3); which side acted is
            // lost.
            switch ((int)filterActionType % 5)
            {
                case 1: return ActionTypes.Check;
                case 2: return ActionTypes.Call;
                case 3: return ActionTypes.Bet;
                case 4: return ActionTypes.Raise;
                default: return ActionTypes.Fold;
            }
        }
    }

    /// <summary>
    /// Published with the action that the user selected in the filter editor.
    /// </summary>
    public class ActionInFilterSelected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    public class ActionInFilterUnselected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }
}
