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

        /// <summary>
        /// The string read as a whole number, e.g. "8080" gives 8080; other text throws.
        /// </summary>
        public static int ToInt(this string str)
        {
            return int.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The string with every occurrence of part taken out, e.g. "Blue\\" without "\\" gives
        /// "Blue".
        /// </summary>
        public static string Remove(this string str, string part)
        {
            return str.Replace(part, string.Empty);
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

        /// <summary>
        /// Cards written two characters each, with separator between them: "AhKd7c" gives
        /// "Ah Kd 7c" for a space.
        /// </summary>
        public static string SplitCards(this string cards, string separator)
        {
            var result = new System.Text.StringBuilder();
            for (int i = 0; i + 1 < cards.Length; i += 2)
            {
                if (i > 0)
                    result.Append(separator);
                result.Append(cards, i, 2);
            }

            return result.ToString();
        }
    }
}
