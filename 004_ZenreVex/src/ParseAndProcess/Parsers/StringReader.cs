using System;
using System.Globalization;

namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// A cursor over one line of a hand history: each read starts where the last one ended.
    /// </summary>
    public class StringReader
    {
        public string Stroke { get; }
        public int Position { get; private set; }

        public StringReader(string stroke)
        {
            Stroke = stroke;
        }

        public StringReader Skip(int count)
        {
            Position += count;
            return this;
        }

        /// <summary>
        /// The digits from the cursor on; null when there are none.
        /// </summary>
        public int? ReadInt()
        {
            string digits = ReadWhile(char.IsDigit);
            return digits.Length == 0 ? (int?) null : int.Parse(digits, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The number from the cursor on, a decimal point or comma allowed.
        /// </summary>
        public double ReadDouble()
        {
            return double.Parse(ReadWhile(c => char.IsDigit(c) || c == '.' || c == ',').Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The text from the cursor up to (not including) index.
        /// </summary>
        public string ReadUntil(int index)
        {
            string result = Stroke.Substring(Position, index - Position);
            Position = index;
            return result;
        }

        /// <summary>
        /// The text from the cursor up to (not including) the next ch; null, with the cursor left
        /// where it was, when no ch follows.
        /// </summary>
        public string ReadUntil(char ch)
        {
            int index = Position < Stroke.Length ? Stroke.IndexOf(ch, Position) : -1;
            return index < 0 ? null : ReadUntil(index);
        }

        public StringReader SkipSpaces()
        {
            ReadWhile(char.IsWhiteSpace);
            return this;
        }

        /// <summary>
        /// The rest of the text; null when the cursor is at or past the end.
        /// </summary>
        public string ReadToEnd()
        {
            return Position < Stroke.Length ? ReadUntil(Stroke.Length) : null;
        }

        private string ReadWhile(Func<char, bool> predicate)
        {
            int start = Position;
            while (Position < Stroke.Length && predicate(Stroke[Position]))
                Position++;
            return Stroke.Substring(start, Position - start);
        }
    }
}
