/*
 * Keeps a running total of action profit and a hand count, so the average per hand can be read at
 * any time.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    public class ActionProfitHandCount
    {
        #region Members

        public double TotalActionProfit;
        public int HandsCount;

        #endregion

        #region Properties

        /// <summary>
        /// This is double division, so with no hands it gives NaN, or infinity for a nonzero total,
        /// instead of throwing.
        /// </summary>
        public double ActionProfitAverage { [MethodImpl(MethodImplOptions.NoInlining)] get { return TotalActionProfit / HandsCount; } }

        #endregion
        
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionProfitHandCount Increment(double actionProfit)
        {
            TotalActionProfit += actionProfit;
            HandsCount++;

            // Returns the same instance so that calls can be chained.
            return this;
        }

        #endregion
    }
}
