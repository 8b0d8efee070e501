/*
 * Turns a news body string into a wrapping TextBlock, showing each "[text](absolute url)" section
 * as a clickable hyperlink and everything else as plain runs. Convert handles plain text itself
 * and otherwise adds the inlines that GetBody yields, in order. GetBody splits the body at each
 * '[' and reads the link text, the address and the trailing text from each piece.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using Common.Helpers;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.NewsFeed
{
    public class NewsFeedBodyConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TextBlock tb = null;
            string str = (string)value;

            // Check to embed link or image
            if (str == null || !str.Contains("["))
            {
                // Null or bracket-free text needs no parsing and becomes one wrapped text block.
                return new TextBlock
                {
                    Text = str,
                    TextWrapping = System.Windows.TextWrapping.Wrap
                };
            }

            tb = new TextBlock
            {
                TextWrapping = System.Windows.TextWrapping.Wrap
            };

            // GetBody is lazy, so its inlines are built here as they are enumerated, in body
            // order.
            GetBody(str).ForEach(x => tb.Inlines.Add(x));

            return tb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<Inline> GetBody(string body)
        {
            string[] splittedNews;

            // Every piece after the first starts just after a '['; for example "See [site](u) now"
            // gives "See " and "site](u) now".
            splittedNews = body.Split(new char[] { '[' });

            for (int i1 = 0; i1 < splittedNews.Length; i1++)
            {
                string newsParagraph = splittedNews[i1];

                // Not contains link text (nothing to do here)
                if (!newsParagraph.Contains("]"))
                {
                    yield return new Run(newsParagraph);

                    continue;
                }
            
                // Find link and image
                var parser = new StringReader(newsParagraph);
                var linkText = parser.ReadUntil(']');
                // Only a '(' right after the ']' (spaces allowed) starts the link's address.
                string link = parser.Skip(1).SkipSpaces().Next("(") ? parser.Skip(1).ReadUntil(')') : null;
                string text = parser.Skip(1).ReadToEnd();

                Uri uri;
                if (link != null && Uri.TryCreate(link, UriKind.Absolute, out uri))
                {
                    var url = new Hyperlink(new Run(linkText))
                    {
                        NavigateUri = uri
                    };

                    // Outside a navigation host WPF does not follow NavigateUri by itself, so a
                    // click hands the raw link string to UrlHelper.
                    url.RequestNavigate += (s, e) => UrlHelper.OpenUrl(link);

                    yield return url;
                }
                else
                {
                    // No usable link target, so show the bracketed text as plain text, and all that
                    // follows its ']' (the skips above read past it)
                    yield return new Run(linkText);
                    // For example "x](bad) y" with a non-absolute "bad": linkText is "x", length
                    // 1, so Substring(2) yields "(bad) y".
                    text = newsParagraph.Substring(linkText.Length + 1);
                }

                if (text != null)
                {
                    yield return new Run(text);
                }
            }
        }
    }
}
