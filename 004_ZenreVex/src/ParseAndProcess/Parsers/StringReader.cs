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
        /// The character at the cursor; '\0' past the end.
        /// </summary>
        public char Current => Position >= 0 && Position < Stroke.Length ? Stroke[Position] : '\0';

        public StringReader SkipTo(int index)
        {
            Position = index;
            return this;
        }

        /// <summary>
        /// Moves the cursor past the next occurrence of marker, or to the end when there is none.
        /// </summary>
        public StringReader SkipAfter(string marker)
        {
            int index = Stroke.IndexOf(marker, Position, StringComparison.Ordinal);
            Position = index < 0 ? Stroke.Length : index + marker.Length;
            return this;
        }

        /// <summary>
        /// Whether the text at the cursor starts with marker; the cursor stays.
        /// </summary>
        public bool Next(string marker)
        {
            return string.CompareOrdinal(Stroke, Position, marker, 0, marker.Length) == 0;
        }

        /// <summary>
        /// Calls action when marker occurs from the cursor on (case matters); the cursor stays.
        /// </summary>
        public StringReader On(string marker, Action<StringReader> action)
        {
            if (Stroke.IndexOf(marker, Position, StringComparison.Ordinal) >= 0)
                action(this);
            return this;
        }

        /// <summary>
        /// As ReadUntil(ch), handing the text to action when there is one.
        /// </summary>
        public StringReader ReadUntil(char ch, Action<string> action)
        {
            string text = ReadUntil(ch);
            if (text != null)
                action(text);
            return this;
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
        /// The number written at the cursor; null when no digit stands there, or an exception
        /// unless nullIfNone.
        /// </summary>
        public int? ReadIntFromCurrent(bool nullIfNone)
        {
            int? result = Position < Stroke.Length ? ReadInt() : null;
            if (result == null && !nullIfNone)
                throw new FormatException("No number at " + Position + " in '" + Stroke + "'");
            return result;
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
