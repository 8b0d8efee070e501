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
        /// The string cut to at most maxLength characters.
        /// </summary>
        public static string CutOverflow(this string str, int maxLength)
        {
            return str.Length > maxLength ? str.Substring(0, maxLength) : str;
        }

        /// <summary>
        /// The string read as a whole number, e.g. "8080" gives 8080; other text throws.
        /// </summary>
        public static int ToInt(this string str)
        {
            return int.Parse(str.Trim(), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static int CountOf(this string str, char ch)
        {
            var count = 0;
            foreach (var c in str)
                if (c == ch)
                    count++;

            return count;
        }

        /// <summary>
        /// The string with every character that a file name may not hold replaced by '_'.
        /// </summary>
        public static string ReplaceRestrictedCharsInFileName(this string str)
        {
            foreach (var c in System.IO.Path.GetInvalidFileNameChars())
                str = str.Replace(c, '_');

            return str;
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

        /// <summary>
        /// The string without any occurrence of part.
        /// </summary>
        public static string Remove(this string str, string part)
        {
            return str.Replace(part, string.Empty);
        }

        /// <summary>
        /// The text after the first occurrence of marker; the whole string when there is none.
        /// </summary>
        public static string FromFirstToEnd(this string str, string marker)
        {
            var index = str.IndexOf(marker, System.StringComparison.Ordinal);
            return index < 0 ? str : str.Substring(index + marker.Length);
        }

        /// <summary>
        /// The text after the last occurrence of marker; the whole string when there is none.
        /// </summary>
        public static string FromLastToEnd(this string str, string marker)
        {
            var index = str.LastIndexOf(marker, System.StringComparison.Ordinal);
            return index < 0 ? str : str.Substring(index + marker.Length);
        }

        /// <summary>
        /// The text between the first start (searched from startIndex) and the next end after it;
        /// null when start is missing, the rest of the string when end is.
        /// </summary>
        public static string BetweenFirstAndNext(string str, string start, string end, int startIndex)
        {
            var from = str.IndexOf(start, startIndex, System.StringComparison.Ordinal);
            if (from < 0)
                return null;

            from += start.Length;
            var to = str.IndexOf(end, from, System.StringComparison.Ordinal);
            return to < 0 ? str.Substring(from) : str.Substring(from, to - from);
        }

        /// <summary>
        /// The lines of the text, without their line breaks.
        /// </summary>
        public static System.Collections.Generic.List<string> GetStrokes(this string str)
        {
            return new System.Collections.Generic.List<string>(str.Replace("\r\n", "\n").Split('\n'));
        }

        public static bool EndsWithInteger(this string str)
        {
            return str.Length > 0 && char.IsDigit(str[str.Length - 1]);
        }
    }
}
