namespace Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// Drops the last character; null and empty strings come back unchanged.
        /// </summary>
        public static string CutLastChar(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            return str.Substring(0, str.Length - 1);
        }

        public static int CountOf(this string str, char ch)
        {
            var count = 0;
            foreach (var c in str)
                if (c == ch)
                    count++;

            return count;
        }

        public static string RemoveSpaces(this string str)
        {
            return str.Replace(" ", string.Empty);
        }
    }
}
