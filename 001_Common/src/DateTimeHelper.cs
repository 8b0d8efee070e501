using System;

namespace Common
{
    public static class DateTimeHelper
    {
        public static DateTime Min(DateTime first, DateTime second)
        {
            return first < second ? first : second;
        }

        public static DateTime Max(DateTime first, DateTime second)
        {
            return first > second ? first : second;
        }
    }
}
