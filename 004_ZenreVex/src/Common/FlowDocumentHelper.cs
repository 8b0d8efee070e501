/*
 * Lets a bound Paragraph become the whole content of a FlowDocument, swapping it in each time the
 * attached value changes.
 */
using System.Windows;
using System.Windows.Documents;

namespace ZenreVex.Common
{
	/// <summary>
	/// Helper class for defining FlowDocuments completely from ViewModel
	/// </summary>
	public class FlowDocumentHelper
	{
		public static readonly DependencyProperty ParagraphProperty =
			DependencyProperty.RegisterAttached("Paragraph", typeof(Paragraph), typeof(FlowDocumentHelper),
				new PropertyMetadata(null, HandleParagraphChanged));

		/// <summary>
		/// Clears the document's blocks first, so a null value leaves it empty and a new paragraph
		/// replaces the old one rather than joining it.
		/// </summary>
		private static void HandleParagraphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FlowDocument flowDoc = d as FlowDocument;
			flowDoc.Blocks.Clear();
			Paragraph paragraph = GetParagraph(d);
			if (paragraph != null)
				flowDoc.Blocks.Add(paragraph);
		}

		#region Paragraph

		public static Paragraph GetParagraph(DependencyObject obj)
		{
			return (Paragraph)obj.GetValue(ParagraphProperty);
		}

		public static void SetParagraph(DependencyObject obj, Paragraph value)
		{
			obj.SetValue(ParagraphProperty, value);
		}

		#endregion
	}
}
