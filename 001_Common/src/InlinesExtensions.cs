/*
 * Builds text out of inlines: single runs, line breaks, or a whole array at once.
 */
using System.Windows.Controls;
using System.Windows.Documents;
namespace Common
{
    public static class InlinesExtensions
    {
        /// <summary>
        /// Returns the new Run rather than the collection so the caller can still style it, while
        /// AddLinebreak returns the collection for chaining.
        /// </summary>
        public static Run AddRun(this InlineCollection col, string text)
        {
            var run = new Run(text);
            col.Add(run);
            return run;
        }

        public static InlineCollection AddLinebreak(this InlineCollection col)
        {
            col.Add(new LineBreak());
            return col;
        }

        public static TextBlock WithInlines(this TextBlock textBlock, Inline[] inlines)
        {
            textBlock.Inlines.AddRange(inlines);
            return textBlock;
        }
    }
}
