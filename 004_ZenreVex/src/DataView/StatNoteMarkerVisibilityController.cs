using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Marks a stat's text (a line over it, in the notes' marker colour) when the player has notes
    /// on the stat's filter. Attached to the text block, so a rebuilt text keeps its marker.
    /// </summary>
    public class StatNoteMarkerVisibilityController
    {
        public static readonly DependencyProperty StatNoteMarkerVisibilityControllerProperty = DependencyProperty.RegisterAttached(
            "StatNoteMarkerVisibilityController", typeof(StatNoteMarkerVisibilityController), typeof(StatNoteMarkerVisibilityController), new PropertyMetadata(null));

        private readonly TextBlock _textBlock;
        private readonly StatisticsViewData _data;
        private readonly int _filterId;

        /// <summary>
        /// The cell's bucket and amount limits are taken as given; any note on the filter shows the
        /// marker.
        /// </summary>
        public StatNoteMarkerVisibilityController(TextBlock textBlock, StatisticsViewData data, int filterId, int bucketMin, int bucketSize, int minAmountEnabled, int maxAmountEnabled)
        {
            _textBlock = textBlock;
            _data = data;
            _filterId = filterId;
        }

        public bool IsMarkerVisible => _data?.FilterIdsWithNotes != null && _data.FilterIdsWithNotes.Contains(_filterId);

        public static void SetStatNoteMarkerVisibilityController(TextBlock textBlock, StatNoteMarkerVisibilityController controller)
        {
            textBlock.SetValue(StatNoteMarkerVisibilityControllerProperty, controller);
            controller.UpdateMarker();
        }

        public static StatNoteMarkerVisibilityController GetStatNoteMarkerVisibilityController(TextBlock textBlock)
        {
            return (StatNoteMarkerVisibilityController)textBlock.GetValue(StatNoteMarkerVisibilityControllerProperty);
        }

        /// <summary>
        /// The marker is the text's only overline: an earlier one is replaced, or dropped when the
        /// notes are gone.
        /// </summary>
        private void UpdateMarker()
        {
            var decorations = new TextDecorationCollection((_textBlock.TextDecorations ?? new TextDecorationCollection())
                .Where(x => x.Location != TextDecorationLocation.OverLine));
            if (IsMarkerVisible)
                decorations.Add(new TextDecoration(TextDecorationLocation.OverLine, new Pen(ConfigNotes.I.StatNoteMarkerBrush.ToBrush(), 1), 0, TextDecorationUnit.FontRecommended, TextDecorationUnit.FontRecommended));
            _textBlock.TextDecorations = decorations;
        }
    }
}
