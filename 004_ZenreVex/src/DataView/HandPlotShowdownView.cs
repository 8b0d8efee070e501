/*
 * Builds the showdown or result section of a hand plot. It adds a title and then a two-column grid
 * with one bordered cell per player result. Each cell shows the player's known pocket cards, name,
 * hand value and a won or lost amount, given in big blinds or currency. Clicking a player's name
 * that is not already highlighted reports that player to the view-state observer. Populate must be
 * called after construction to fill the panel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	public class HandPlotShowdownView : StackPanel
	{
		private readonly HandPlotInfo hand;
		private readonly HandPlotOptions options;
		private readonly IHandPlotViewStateObserver observer;

		public HandPlotShowdownView(HandPlotInfo hand, HandPlotOptions options, IHandPlotViewStateObserver observer)
		{
			this.hand = hand;
			this.options = options;
			this.observer = observer;
		}

		public void Populate()
		{
			// показ
			Children.Add(new TextBlock
				{
					Text =
						(hand.Showdown.HasShowdown
							? "Showdown"
							: "Result").HandPlotViewLoc()
							.ToUpper()
				}
				.WithFontOptions(HandPlotView.TitleFont));

			var showdownGrid = new Grid { }.WithMargin(top: 12);
			Children.Add(showdownGrid);

			showdownGrid.AddColumn();
			showdownGrid.AddColumn();

			// Results fill the grid two per row: even indices start a new row in column 0, and odd
			// indices go in column 1 of that row.
			for (var resultIdx = 0; resultIdx < hand.Showdown.PlayerResults.Count; ++resultIdx)
			{
				var result = hand.Showdown.PlayerResults[resultIdx];
				if (resultIdx % 2 == 0) showdownGrid.AddRow();

				// Borders and padding are drawn only between cells, never on the outer edge. For
				// example, with three results: index 0 gets a right and bottom line, index 1 gets
				// only a left line, and index 2 gets a top and right line. The right line is
				// dropped when there is a single result.
				var border = new Border
				{
					BorderThickness = new Thickness(resultIdx % 2 == 0 ? 0 : 1, resultIdx / 2 == 0 ? 0 : 1, resultIdx % 2 == 1 || hand.Showdown.PlayerResults.Count == 1 ? 0 : 1, resultIdx + 2 >= hand.Showdown.PlayerResults.Count ? 0 : 1),
					BorderBrush = "#2F2F2F".ToBrush(),
					Padding = new Thickness(resultIdx % 2 == 0 ? 0 : 23, resultIdx / 2 == 0 ? 0 : 20, resultIdx % 2 == 1 ? 0 : 20, resultIdx + 2 >= hand.Showdown.PlayerResults.Count ? 0 : 20)
				};

				// The cell always goes in the last row, which is the row just added for even
				// indices or reused for odd ones.
				showdownGrid.AddChild(border, column: resultIdx % 2, row: showdownGrid.RowDefinitions.Count - 1);

				var panel = new StackPanel();
				border.Child = panel;

				ShowdownGridPopulate(result, panel);
			}
		}

		private StackPanel ShowdownGridPopulate(PlayerResultHandPlotInfo player, StackPanel panel)
		{
			var nicknamePanel = panel;

			if (player.HasKnownCards)
			{
				panel.Orientation = Orientation.Horizontal;
				panel
					.AddChild(
						HandPlotView.CreateCardsView(player.PocketCards)
						.WithMargin(top: 5))
					.AlignLeftTop();

				// When cards are shown, the panel becomes horizontal with the cards on the left.
				// The name, hand value and result text then stack in a nested vertical panel to
				// their right.
				nicknamePanel = panel.AddChild(new StackPanel()).WithMargin(left: 8);
			}

			bool highlighted = options.HighlightedPlayer == player.Nickname;

			var playerInfo = hand.GetPlayer(player.Nickname);
			var text = playerInfo.IsHero
				? "Hero".HandPlotViewLoc()
				: HandPlotHeaderView.GetNicknameText(options, playerInfo, hand);

			var nicknameText = nicknamePanel.AddChild(new TextBlock { Text = text })
				.WithFontOptions(highlighted
					? HandPlotView.HighlitedNicknameFont
					: HandPlotView.SecondaryTextFont);

			if (player.HandValue.HasValue)
			{
				nicknamePanel.AddChild(new TextBlock { Text = player.HandValue.ToString().HandPlotViewLoc() }.WithFontOptions(
					HandPlotView.CaptionFont));
			}

			// Only names that are not highlighted get the click handler and hand cursor, so
			// clicking the player who is already highlighted does nothing.
			if (!highlighted)
			{
				nicknameText.MouseLeftButtonDown += (s, e) => observer.OnPlayerHighlighted(player.Nickname);
				nicknameText.Cursor = Cursors.Hand;
			}

			// The amount is appended only when it is not near zero, and it is always shown as an
			// absolute value. For example, an AmountWon of -3 with a 0.5 big blind gives the
			// localized "Lost" followed by "6 bb".
			var resultText = ("" + (player.IsWinner ? "Won" : "Lost")).HandPlotViewLoc();

			if (!player.AmountWon.IsAlmostZero())
			{
				if (options.AmountsInBigBlinds)
				{
					resultText += " " + (Math.Abs(player.AmountWon) / hand.GameType.BBAmount).RoundAmountInBb().ToStringInv() + " bb";
				}
				else
				{
					resultText += " " + hand.Currency.ToAbbreviation() + Math.Abs(player.AmountWon).Rounded(2).ToStringInv();
				}
			}

			nicknamePanel.AddTextBlock(resultText)
				.WithFontOptions(player.IsWinner ? HandPlotView.WonTextFont : HandPlotView.LostTextFont);

			// Fixed line heights of font size plus 5 keep the stacked name, value and result lines
			// evenly spaced whatever their fonts are.
			foreach (var textBlock in nicknamePanel.Children.OfType<TextBlock>())
			{
				textBlock.LineStackingStrategy = System.Windows.LineStackingStrategy.BlockLineHeight;
				textBlock.LineHeight = textBlock.FontSize + 5;
			}

			return panel;
		}
	}
}
