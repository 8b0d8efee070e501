namespace ZenreVex.Poker
{
    public static class ActionTypesExtensions
    {
        /// <summary>
        /// The one-letter code of action stamps: F, X, C, B or R; other types give an empty string.
        /// </summary>
        public static string ToShortAbr(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return "F";
                case ActionTypes.Check:
                    return "X";
                case ActionTypes.Call:
                    return "C";
                case ActionTypes.Bet:
                    return "B";
                case ActionTypes.Raise:
                    return "R";
            }

            return "";
        }

        /// <summary>
        /// The name with an "s", e.g. "Raises".
        /// </summary>
        /// <summary>
        /// The action's full name, e.g. "Raise"; the replayer shows it at the seat that acted.
        /// </summary>
        public static string ToLongAbbr(this ActionTypes type)
        {
            return type.ToString();
        }

        public static string ToLongAbbrWithS(this ActionTypes type)
        {
            return type + "s";
        }

        /// <summary>
        /// The live model's action type of the same name.
        /// </summary>
        public static ActionTypes ToActionTypes(this JalriVo.ActionType type)
        {
            switch (type)
            {
                case JalriVo.ActionType.Fold:
                    return ActionTypes.Fold;
                case JalriVo.ActionType.Check:
                    return ActionTypes.Check;
                case JalriVo.ActionType.Call:
                    return ActionTypes.Call;
                case JalriVo.ActionType.Bet:
                    return ActionTypes.Bet;
                case JalriVo.ActionType.Raise:
                    return ActionTypes.Raise;
            }

            throw new System.InvalidOperationException($"Can't convert {type} to ActionTypes");
        }

        /// <summary>
        /// Fold, check, call, bet and raise; other types have no live counterpart and throw.
        /// </summary>
        public static JalriVo.ActionType ToActionType(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return JalriVo.ActionType.Fold;
                case ActionTypes.Check:
                    return JalriVo.ActionType.Check;
                case ActionTypes.Call:
                    return JalriVo.ActionType.Call;
                case ActionTypes.Bet:
                    return JalriVo.ActionType.Bet;
                case ActionTypes.Raise:
                    return JalriVo.ActionType.Raise;
            }

            throw new System.InvalidOperationException($"Can't convert {type} to JalriVo.ActionType");
        }

        /// <summary>
        /// The other actions open in the same spot: fold, call and raise when facing a bet, check
        /// and bet when not.
        /// </summary>
        public static System.Collections.Generic.List<ActionTypes> GetAnalogActionTypes(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return new System.Collections.Generic.List<ActionTypes> { ActionTypes.Call, ActionTypes.Raise };
                case ActionTypes.Call:
                    return new System.Collections.Generic.List<ActionTypes> { ActionTypes.Fold, ActionTypes.Raise };
                case ActionTypes.Raise:
                    return new System.Collections.Generic.List<ActionTypes> { ActionTypes.Fold, ActionTypes.Call };
                case ActionTypes.Check:
                    return new System.Collections.Generic.List<ActionTypes> { ActionTypes.Bet };
                case ActionTypes.Bet:
                    return new System.Collections.Generic.List<ActionTypes> { ActionTypes.Check };
            }

            return new System.Collections.Generic.List<ActionTypes>();
        }
    }
}
