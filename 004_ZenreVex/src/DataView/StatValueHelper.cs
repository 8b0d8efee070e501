using System;
using System.Globalization;
using ZenreVex.Config;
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

        /// <summary>
        /// In the HUD, when its setting asks for it, a one-digit value gets a leading zero ("7" to
        /// "07") so that the columns keep their width.
        /// </summary>
        public static string AddPrecedingZeroIfNeeded(string valueString, StatisticsViewContext context)
        {
            if (context.IsHud && ConfigHudDataView.I.AddPrecedingZero && valueString != null && valueString.Length == 1 && char.IsDigit(valueString[0]))
                return "0" + valueString;

            return valueString;
        }
    }
}
