/*
 * Builds a wrapping, width-limited TextBlock describing a filter: an optional bold name, then,
 * unless the auto description is hidden, one line per non-default street.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public static class FilterDescriptionView
    {
        /// <summary>
        /// The filter's name and, unless hidden, the description of its actions street by street.
        /// </summary>
        public static UIElement GetDescriptionView(this Filter filter, bool withName)
        {
            var textBlock = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 400 };
            if (withName)
                textBlock.Inlines.Add(new Bold(new Run(filter.Name)));

            if (filter.IsAutoDescriptionHidden)
                return textBlock;

            // Streets left at their defaults are skipped, so an empty filter shows only its name.
            foreach (var street in filter.Streets.Where(x => !x.IsDefault()))
            {
                // A break goes in only when something precedes, so without a name the text starts
                // directly with the first street.
                if (textBlock.Inlines.Count > 0)
                    textBlock.Inlines.Add(new LineBreak());
                textBlock.Inlines.Add(new Run(street.Street + ": "));
                // The actions of all the street's action rows, taken in order, follow on one line.
                foreach (var action in street.ActionRows.SelectMany(x => x.Actions))
                    textBlock.Inlines.AddRange(action.GetDescriptionInlines().ToList());
            }

            return textBlock;
        }
    }
}
