using System;

namespace ZenreVex.ParseAndProcess.Helpers
{
    /// <summary>
    /// A hand history (or tournament summary) that could not be read; Text is what was given.
    /// </summary>
    public class HandParsingException : Exception
    {
        public string Text { get; }

        public HandParsingException(string message, string text, Exception inner)
            : base(message, inner)
        {
            Text = text;
        }
    }
}
