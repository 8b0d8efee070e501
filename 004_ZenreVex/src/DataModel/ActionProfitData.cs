/*
 * Plain data holder pairing an action's profit and dispersion with a list of per-hand profits.
 */
using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    public class ActionProfitData
    {
        public double ActionProfit;
        public double Dispersion;
        public List<double> ProfitByHands; 
    }
}
