/*
 * Turns a note's stored form into a FlowDocument with live HandView elements, and back again.
 * Saving strips hand views out of the document, keeping each hand's history text and its symbol
 * offset, then serialises the remaining document as XAML. Loading parses that XAML and reinserts
 * each hand at its recorded offset, showing the nickname for the player key given at construction.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using System.Windows.Markup;

namespace ZenreVex.DataView
{
    public class NoteDocumentConverter : IConverter<NoteBoxData, FlowDocument>,
                                         IConverter<FlowDocument, NoteBoxData>
    {
        private readonly PlayerAliasKey _currentPlayerAliasKey;

        /// <summary>
        /// The hands of a note show the cards of the note's player.
        /// </summary>
        public NoteDocumentConverter(PlayerAliasKey currentPlayerAliasKey)
        {
            _currentPlayerAliasKey = currentPlayerAliasKey;
        }

        /// <summary>
        /// Null data gives an empty document. Hands whose history text doesn't parse to a Hand are
        /// left out.
        /// </summary>
        public FlowDocument Convert(NoteBoxData data)
        {
            if (data == null)
            {
                return new FlowDocument();
            }

            var doc = (FlowDocument)XamlReader.Parse(data.DocumentsXaml);

            // Offsets were recorded in document order with every earlier hand still present, so
            // restoring in list order reinserts earlier hands before later offsets are resolved.
            foreach (var item in data.NotedHands)
            {
                var hand = Hand.FromHandHistory(new StringBuilder(item.Hh));

                if (hand != null)
                {
                    PutHandBack(doc, item.OffsetIndex, hand);
                }
            }

            return doc;
        }

        /// <summary>
        /// Changes the document passed in: every hand container found is removed from it before it
        /// is serialised.
        /// </summary>
        public NoteBoxData Convert(FlowDocument doc)
        {
            var paragraphChilds = new System.Collections.Generic.List<System.Tuple<Paragraph, Inline>>();

            var data = new NoteBoxData();
            foreach (var block in doc.Blocks.OfType<Paragraph>())
            {
                // Only InlineUIContainers sitting directly in top-level paragraphs are considered.
                foreach (var run in block.Inlines.OfType<InlineUIContainer>())
                {
                    if (!(run.Child is HandView))
                        continue;

                    data.NotedHands.Add(new NotedHand()
                    {
                        Hh = (run.Child as HandView).Hand.HH.ToString(),
                        OffsetIndex = doc.ContentStart.GetOffsetToPosition(run.ContentStart)
                    });

                    // Removals are collected and done after the scan, because removing an inline
                    // while enumerating Inlines would break the enumeration.
                    paragraphChilds.Add(new System.Tuple<Paragraph, Inline>(block, run));
                }
            }

            foreach (var tag in paragraphChilds)
            {
                tag.Item1.Inlines.Remove(tag.Item2);
            }

            data.DocumentsXaml = XamlWriter.Save(doc);

            return data;
        }

        /// <summary>
        /// One symbol before the recorded content start is where the container began. If that
        /// position lies within an inline, the hand goes after it; if it lies directly in a
        /// paragraph, the InlineUIContainer constructor inserts it there; otherwise it is appended
        /// to the first paragraph, which is created if missing.
        /// </summary>
        private void PutHandBack(FlowDocument document, int offset, Hand hand)
        {
            TextPointer pointer = document.ContentStart.GetPositionAtOffset(offset - 1);

            if (pointer != null && pointer.Paragraph != null && pointer.Parent is Inline)
            {
                pointer.Paragraph.Inlines.InsertAfter(pointer.Parent as Inline,
                    new InlineUIContainer(new HandView(hand, hand.FindPlayer(_currentPlayerAliasKey)?.Nickname)));
            }
            else if (pointer != null && pointer.Paragraph != null)
            {
                if (!(pointer.Parent is Inline))
                {
                    new InlineUIContainer(
                     new HandView(hand, hand.FindPlayer(_currentPlayerAliasKey)?.Nickname), pointer);

                }
            }
            else
            {
                var run = new InlineUIContainer(new HandView(hand, hand.FindPlayer(_currentPlayerAliasKey)?.Nickname));
                AcquireRootParagraph(document).Inlines.Add(run);
            }
        }

        private Paragraph AcquireRootParagraph(FlowDocument document)
        {
            var paragraph = document.Blocks.OfType<Paragraph>().FirstOrDefault();
            if (paragraph == null)
            {
                paragraph = new Paragraph();
                document.Blocks.Add(paragraph);
            }

            return paragraph;
        }
    }
}
