using System;
using System.Linq;
using Common;
using NCalc;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Evaluates an expression over a player's stats, each stat named in brackets by its filter,
    /// e.g. "[VPIP] > 25 and [PFR] < 10".
    /// </summary>
    public static class StatisticalExpressionHelper
    {
        /// <summary>
        /// statValue gives the value of a filter's stat; a name that no filter has throws
        /// ArgumentException.
        /// </summary>
        public static object Evaluate(string expression, Func<Filter, double> statValue)
        {
            var ncalc = new Expression(expression, ExpressionOptions.NoCache);
            ncalc.EvaluateParameter += (name, args) =>
            {
                var filter = Workflow.Get<Repository<Filter>>()?.ListObjects.FirstOrDefault(x => x.Name == name);
                if (filter == null)
                    throw new ArgumentException("No stat named " + name);
                args.Result = statValue(filter);
            };
            return ncalc.Evaluate();
        }

        /// <summary>
        /// True when the expression reads, names only existing stats, and (shouldBeBoolean) gives
        /// true or false.
        /// </summary>
        public static bool Verify(string expression, bool shouldBeBoolean)
        {
            try
            {
                var result = Evaluate(expression, x => 0);
                return !shouldBeBoolean || result is bool;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
