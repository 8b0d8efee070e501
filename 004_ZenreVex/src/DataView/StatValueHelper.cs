using System;
using System.Globalization;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A stat as shown: the share of opportunities that were cases, in whole percent.
    /// </summary>
    public static class StatValueHelper
    {
        public static StatValue GetStatValue(int cases, int opps)
        {
            double? value = opps > 0 ? cases * 100.0 / opps : (double?)null;
            return new StatValue
            {
                Cases = cases,
                Opps = opps,
                Value = value,
                ValueString = value.HasValue ? Math.Round(value.Value).ToString(CultureInfo.InvariantCulture) : "--"
            };
        }
    }
}
