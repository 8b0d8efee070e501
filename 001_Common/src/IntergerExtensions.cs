namespace Common
{
    public static class IntergerExtensions
    {
        /// <summary>
        /// Group separator and symbol come from the current culture; 1234567 gives "1,234,567"
        /// under en-US, and 0 gives "0".
        /// </summary>
        public static string ToStringWithComma(this int value)
        {
            return value.ToString("#,0");
        }
    }
}
