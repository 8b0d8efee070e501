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

		private void TextButtonExecute()
		{
			// The history is shown first, then copied to the clipboard.
			Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(hand.HandHistory, false);
			ClipboardHelper.Copy(hand.HandHistory);
		}
	}
}
