/*
 * Evaluates boolean expression strings with NCalc and remembers each result per exact input string
 * in one of two static caches, chosen by length. Four- and five-character inputs return true and
 * false without parsing. Each cache is first checked without a lock, then checked again under its
 * own lock before evaluating, so a missed string is evaluated and added once.
 */
using System;
using System.Collections.Generic;
using NCalc;

namespace ZenreVex
{
    public class HandStrengthExpressionHelper
    {
        public static Dictionary<string, bool> ShortCache = new Dictionary<string, bool>();
        public static Dictionary<string, bool> LongCache = new Dictionary<string, bool>();

        /// <summary>
        /// A null expression throws on the Length check; a 25-character string uses ShortCache,
        /// while a 26-character one uses LongCache.
        /// </summary>
        public static bool Evaluate(string expression)
        {
            bool evalResult;
            if (expression.Length == 4)
            {
                return true;
            }

            if (expression.Length == 5)
            {
                return false;
            }

            if (expression.Length <= 25)
            {
                if (ShortCache.TryGetValue(expression, out evalResult))
                {
                    return evalResult;
                }

                lock (ShortCache)
                {
                    if (!ShortCache.TryGetValue(expression, out evalResult))
                    {
                        // The text is lowercased before parsing but cached under its original
                        // casing, so inputs that differ only in case are evaluated and stored
                        // separately; NCalc's own cache is turned off.
                        evalResult = Convert.ToBoolean(new Expression(expression.ToLower(), ExpressionOptions.NoCache).Evaluate());
                        ShortCache.Add(expression, evalResult);
                    }
                }

                return evalResult;
            }

            if (LongCache.TryGetValue(expression, out bool longEvalResult))
            {
                return longEvalResult;
            }

            lock (LongCache)
            {
                if (!LongCache.TryGetValue(expression, out longEvalResult))
                {
                    longEvalResult = Convert.ToBoolean(new Expression(expression.ToLower(), ExpressionOptions.NoCache).Evaluate());
                    LongCache.Add(expression, longEvalResult);
                }
            }

            return longEvalResult;
        }
    }
}
