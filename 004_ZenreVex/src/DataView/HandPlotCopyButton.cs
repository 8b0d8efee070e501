/*
 * A button that copies one hand's hand-history text to the clipboard when clicked; its label is
 * the localized copy caption in upper case.
 */
using Common.Helpers;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class HandPlotCopyButton : Button
    {
        private readonly HandPlotInfo hand;

        public HandPlotCopyButton(HandPlotInfo hand)
        {
            this.hand = hand;
            Content = Properties.HandPlot.Copy.ToUpper();
            FontSize = HandPlotView.ButtonsFont.FontSize;
            // The handler reads hand.HandHistory when the click happens, not at construction, so
            // it copies whatever text the hand holds at that moment.
            Click += (sender, e) => copyHandHistory();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void copyHandHistory()
        {
            ClipboardHelper.Copy(hand.HandHistory);
        }
    }
}
