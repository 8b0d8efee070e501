/*
 * Maps the four betting streets between the Streets enum, short labels, full names, the
 * JalriVo.Street enum and a two-valued HandStage, and steps to the neighbouring street. The
 * short-label and JalriVo conversions come in matched pairs that invert each other. The lookups
 * and street steps throw on a value outside the four streets, except ToLongAbbr, which returns
 * null.
 */
namespace ZenreVex.Poker
{
    #region

    using System;
    using System.Runtime.CompilerServices;
    using JalriVo;

    #endregion

    /// <summary>
    /// Conversions between Streets, short labels, the JalriVo.Street enum and HandStage.
    /// </summary>
    public static class StreetsExtensions
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method into its callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Streets ToStreet(this string streetStr)
        {
            // Matching is exact and case-sensitive; a null or any other string reaches default and
            // throws ArgumentException quoting the input.
            switch (streetStr)
            {
                case "PF":
                    return Streets.Preflop;
                case "F":
                    return Streets.Flop;
                case "T":
                    return Streets.Turn;
                case "R":
                    return Streets.River;
                default:
                    throw new ArgumentException(string.Format("Can't convert \"{0}\" to Street", streetStr));
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToShortAbbr(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return "PF";
                case Streets.Flop:
                    return "F";
                case Streets.Turn:
                    return "T";
                case Streets.River:
                    return "R";
                // Values outside the four streets throw here, unlike ToLongAbbr, which returns
                // null for them.
                default:
                    throw new NotImplementedException();
            }
        }

        public static string ToLongAbbr(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return "Preflop";
                case Streets.Flop:
                    return "Flop";
                case Streets.Turn:
                    return "Turn";
                case Streets.River:
                    return "River";
                default:
                    return null;
            }
        }


        /// <summary>
        /// River has no next street and yields null; a value outside the four streets throws.
        /// </summary>
        public static Streets? NextStreet(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return Streets.Flop;
                case Streets.Flop:
                    return Streets.Turn;
                case Streets.Turn:
                    return Streets.River;
                case Streets.River:
                    return null;
                default:
                    throw new NotImplementedException();
            }
        }


        /// <summary>
        /// Mirror of NextStreet: Preflop yields null, and an unknown value throws
        /// InvalidOperationException rather than NotImplementedException.
        /// </summary>
        public static Streets? PreviousStreet(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return null;
                case Streets.Flop:
                    return Streets.Preflop;
                case Streets.Turn:
                    return Streets.Flop;
                case Streets.River:
                    return Streets.Turn;
            }

            throw new InvalidOperationException();
        }


        #region convert

        /// <summary>
        /// Maps one to one with the JalriVo enum. Any other member throws.
        /// </summary>
        public static Streets ToStreets(this JalriVo.Street street)
        {
            switch (street)
            {
                case JalriVo.Street.Pf:
                    return Streets.Preflop;
                case JalriVo.Street.Fl:
                    return Streets.Flop;
                case JalriVo.Street.Tn:
                    return Streets.Turn;
                case JalriVo.Street.Rv:
                    return Streets.River;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Inverse of ToStreets; it shares the ToStreet name with the string parser and is told
        /// apart from it by the receiver type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static JalriVo.Street ToStreet(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return JalriVo.Street.Pf;
                case Streets.Flop:
                    return JalriVo.Street.Fl;
                case Streets.Turn:
                    return JalriVo.Street.Tn;
                case Streets.River:
                    return JalriVo.Street.Rv;
            }

            throw new InvalidOperationException();
        }

        #endregion


        public static HandStage ToHandStage(this Streets street)
        {
            // Only Preflop maps to HandStage.Preflop; every other value, the three later streets
            // included, becomes Postflop.
            return street == Streets.Preflop ? HandStage.Preflop : HandStage.Postflop;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetStreetIndex(this Streets street)
        {
            // Preflop is index 0 and the rest are their underlying value minus 2, so the result
            // depends on how Streets is numbered; an underlying value of 4, for instance, gives 2.
            if (street == Streets.Preflop)
                return 0;
            return (int)street - 2;
        }
    }
}
