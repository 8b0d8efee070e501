using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace ZenreVex.Common
{
    public static class FlowDocumentExtensions
    {
        /// <summary>
        /// No text but white space and no embedded element (such as a hand).
        /// </summary>
        public static bool IsEmpty(this FlowDocument document)
        {
            return string.IsNullOrWhiteSpace(new TextRange(document.ContentStart, document.ContentEnd).Text)
                && !document.Blocks.OfType<Paragraph>().SelectMany(x => x.Inlines).OfType<InlineUIContainer>().Any();
        }

        /// <summary>
        /// The dragged object if it is a T, else null.
        /// </summary>
        public static T GetDragData<T>(this DragEventArgs e) where T : class
        {
            return e.Data.GetData(typeof(T)) as T;
        }
    }
}
