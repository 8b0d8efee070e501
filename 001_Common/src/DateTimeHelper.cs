using System;

namespace Common
{
    public static class DateTimeHelper
    {
        public const string Format_dd_mmmm_yyyy = "dd MMMM yyyy";
        public const string Format_dd_mmmm_yyyy_H_mm_ss = "dd MMMM yyyy H:mm:ss";

        public static DateTime Min(DateTime first, DateTime second)
        {
            return first < second ? first : second;
        }

        public static DateTime Max(DateTime first, DateTime second)
        {
            return first > second ? first : second;
        }

        /// <summary>
        /// The day as a number of days since 1 January 2000, the date stamp of stored hands.
        /// </summary>
        public static ushort ToDateHash(this DateTime date)
        {
            return (ushort)(date.Date - new DateTime(2000, 1, 1)).TotalDays;
        }
    }
}
