/*
 * A button that opens the hand's raw history text through the workflow's IShowHandHistoryService
 * and also copies that text to the clipboard.
 */
using System.Windows.Controls;
using Common;
using Common.Helpers;
using ZenreVex.Properties;
using ZenreVex.Replayer;

namespace ZenreVex.DataView
{
	public class HandPlotTextButton : Button
	{
		private readonly HandPlotInfo hand;

		public HandPlotTextButton(HandPlotInfo hand)
		{
			this.hand = hand;
			Content = Properties.HandPlot.ShowText.ToUpper();
			FontSize = HandPlotView.ButtonsFont.FontSize;
			Click += (sender, e) => TextButtonExecute();
		}

		private void TextButtonExecute()
		{
			// GetOrThrow throws if no IShowHandHistoryService is available, and in that case the
			// clipboard copy below does not run.
			Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(hand.HandHistory, false);
			ClipboardHelper.Copy(hand.HandHistory);
		}
	}
}
