/*
 * Holds a compact description of a hand's game. FromReportHandData fills it from ReportHandData,
 * and ToString turns it into a display label.
 */
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public struct ReportGameType
    {
        public bool IsHoldem;
        public bool IsNoLimit;
        public bool IsPotLimit;
        public bool IsLimit;
        public bool IsCash;
        public bool IsTourney;
        public bool IsZoom;
        public bool IsCap;
        public int TableSize;
        public int BBAmount;
        public ZenreVex.Poker.Currencies Currency;
        public bool HasStraddle;
        public bool IsOmaha;

        public static ReportGameType FromReportHandData(ReportHandData data)
        {
            bool isTourney = data.IsTourney;
            ReportGameType result = new ReportGameType();
            // No-limit is inferred when the hand is neither limit nor pot-limit. IsHoldem is not
            // set here and stays false.
            result.IsNoLimit = !data.IsLimit && !data.IsPotLimit;
            result.IsLimit = data.IsLimit;
            result.IsPotLimit = data.IsPotLimit;
            result.IsCash = !isTourney;
            result.IsTourney = isTourney;
            result.IsCap = data.IsCap;
            result.IsZoom = data.IsZoom;
            // A hand that started with two players is labelled heads-up, whatever the table's seat
            // count.
            result.TableSize = (data.InitialPlayersCount == 2) ? 2 : data.TableSize;
            result.BBAmount = data.BBAmount;
            result.Currency = data.Currency;
            result.HasStraddle = data.HasStraddle;
            result.IsOmaha = data.IsOmaha;
            return result;
        }

        public override string ToString()
        {
            string gameType;
            if (IsLimit)
            {
                // Limit stakes divide BBAmount by 100 with integer division and show double that
                // as the upper bet. With abbreviation A, BBAmount 250 at TableSize 6 gives "LIM
                // 2A/4A, 6max".
                gameType = string.Format("LIM {0}{1}/{2}{3}, {4}", (BBAmount / 100),
                      Currency.ToAbbreviation(),
                      (BBAmount / 100 * 2),
                      Currency.ToAbbreviation(),
                      TableSize == 2 ? "HU" : TableSize + "max");
            }
            else if (IsOmaha)
            {
                // Omaha is always labelled PL and shows BBAmount unscaled. A null format argument
                // prints as nothing, so without a straddle the label runs straight to the table
                // size.
                gameType = string.Format("Omaha PL {0}{1}{2}, {3}", BBAmount,
                    Currency.ToAbbreviation(),
                    HasStraddle == true ? ", Straddle" : null,
                    TableSize == 2 ? "HU" : TableSize + "max");
            }
            else
            {
                // Limit hands are handled above, so the prefix here is NL or PL. No-limit,
                // BBAmount 200, straddle and TableSize 9 give "NL 200A, Straddle, 9max".
                gameType = string.Format("{0}{1}{2}{3}, {4}",
                    IsNoLimit == true ? "NL " : IsLimit == true ? "LIM " : "PL ",
                    BBAmount,
                    Currency.ToAbbreviation(),
                    HasStraddle == true ? ", Straddle" : null,
                    TableSize == 2 ? "HU" : TableSize + "max");
            }

            // The cap and fast-table tags are appended after whichever format was chosen.
            if (IsCap == true)
                gameType += ", CAP";

            if (IsZoom == true)
                gameType += ", Fast";

            return gameType;
        }
    }
}
