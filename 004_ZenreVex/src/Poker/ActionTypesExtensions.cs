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
        public static string ToLongAbbrWithS(this ActionTypes type)
        {
            return type + "s";
        }
    }
}
