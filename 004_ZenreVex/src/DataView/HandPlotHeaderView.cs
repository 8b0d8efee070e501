/*
 * Builds a hand view's header grid: a game-type title, a caption with player count, date, optional
 * zoom pool name and room, then one row per player with position, nickname, stack in currency and
 * in big blinds, and optional VPIP/PFR. The constructor only stores its inputs, and Populate
 * appends rows and columns without clearing them, so a second call would add a duplicate set.
 * Clicking a player who is not highlighted passes that nickname to the state observer.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ZenreVex.DataView
{
    public class HandPlotHeaderView : Grid
    {
        private readonly HandPlotInfo hand;

        private readonly HandPlotOptions options;

        private readonly IHandPlotViewStateObserver stateObserver;

        public HandPlotHeaderView(HandPlotInfo hand, HandPlotOptions options, IHandPlotViewStateObserver stateObserver)
        {
            this.hand = hand;
            this.options = options;
            this.stateObserver = stateObserver;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Populate()
        {
            // Rows 0 and 1 hold the title and caption. Columns 0 to 5 hold position, nickname,
            // stack, stack in bb, a separator dot and stats. The nickname column is the only
            // star-sized one, so it takes the leftover width.
            this.AddRowsAutoHeight(2);
            this.AddColumn(GridUnitType.Auto, 1);
            ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1.0, GridUnitType.Star)
            });
            this.AddColumn(GridUnitType.Auto, 1);
            this.AddColumn(GridUnitType.Auto, 1);
            this.AddColumn(GridUnitType.Auto, 1);
            this.AddColumn(GridUnitType.Auto, 1);
            this.AddTextBlock(hand.GameTypeString, HandPlotView.TitleFont, 0, 0, 6, 1);
            // A null argument formats as empty text, so non-zoom games show no pool name. For zoom
            // games ", " plus the pool name is inserted between the date and the room.
            this.AddTextBlock(string.Format("{0} {1}{2}, {3}{4}, {5}", new object[]
            {
                hand.PlayersCount,
                Properties.HandPlot.Player,
                LanguageHelper.GetNumericSuffix(hand.PlayersCount, NumericStringKeys.Players, ConfigLanguage.I.Language),
                hand.DatePlayed.ToString(DateTimeHelper.Format_dd_mmmm_yyyy_H_mm_ss),
                hand.GameType.IsZoom ? ", " + hand.Room.GetZoomName() : null,
                hand.Room.ToString()
            }), HandPlotView.CaptionFont, 0, 1, 6, 1).AlignLeftTop();

            DockPanel dockPanel = new DockPanel();
            dockPanel.VerticalAlignment = VerticalAlignment.Top;
            dockPanel.HorizontalAlignment = HorizontalAlignment.Left;
            this.AddChild(dockPanel, 2, 0, 0.0, 4, 2);
            // This fixed 12-pixel spacer becomes row 2, so the first player row has index 3.
            this.AddRow(GridUnitType.Pixel, 12);

            List<PlayerHandPlotInfo> players = hand.Players.ToList();
            // In the sort key a straddle gets 0 and every other player gets its negated numeric
            // position. For example, position values 2 and 5 give keys -2 and -5.
            players.SortBy(x => x.Position == Positions.Straddle ? 0 : -(int)x.Position);

            foreach (PlayerHandPlotInfo player in players)
            {
                this.AddRowAutoHeight();
                // Each player uses the row just added, so its index is the new row count minus
                // one.
                int row = RowDefinitions.Count - 1;
                string nicknameText = GetNicknameText(options, player, hand);
                // An explicit HighlightedPlayer takes precedence. The hero is highlighted only
                // when none is set, so if another player is chosen, the hero row renders plain.
                bool highlighted = options.HighlightedPlayer != null ? player.Nickname == options.HighlightedPlayer : player.IsHero;
                this.AddTextBlock(player.Position.ToPosAbbr(hand.GameType.TableSize), highlighted ? HandPlotView.HighlightedTextFont : HandPlotView.SecondaryTextFont, 0, row, 1, 1);

                TextBlock nicknameBlock;
                if (highlighted)
                {
                    // A highlighted name gets its own TextBlock, so the hero suffix can be a
                    // second run in a different font from the name.
                    nicknameBlock = this.AddChild(new TextBlock(), 1, row, 0.0, 1, 1).WithMargin(16.0, 0.0, 0.0, 0.0);
                    if (player.IsHero)
                    {
                        nicknameBlock.WithInlines(new Inline[]
                        {
                            new Run { Text = nicknameText }.WithFontOptions(HandPlotView.HighlitedNicknameFont),
                            new Run { Text = string.Format(" ({0})", "Hero".HandPlotViewLoc()) }.WithFontOptions(HandPlotView.HighlightedTextFont)
                        });
                    }
                    else
                    {
                        nicknameBlock.Text = nicknameText;
                        nicknameBlock.WithFontOptions(HandPlotView.HighlitedNicknameFont, null);
                    }
                }
                else
                {
                    if (player.IsHero)
                    {
                        // In a plain row the hero suffix is appended to the same string and shares
                        // one font.
                        nicknameText += string.Format(" ({0})", "Hero".HandPlotViewLoc());
                    }
                    nicknameBlock = this.AddTextBlock(nicknameText, highlighted ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont, 1, row, 1, 1).WithMargin(16.0, 0.0, 0.0, 0.0);
                }

                if (!highlighted)
                {
                    // Only non-highlighted names are clickable. The handler captures this
                    // iteration's player and does nothing when stateObserver is null.
                    nicknameBlock.MouseLeftButtonDown += (sender, e) => stateObserver?.OnPlayerHighlighted(player.Nickname);
                    nicknameBlock.Cursor = Cursors.Hand;
                }

                this.AddTextBlock(string.Format("{0}{1}", hand.Currency.ToAbbreviation(), player.Stacksize.Rounded(2).ToStringInv()), HandPlotView.TextFont, 2, row, 1, 1).WithMargin(20.0, 0.0, 0.0, 0.0);
                this.AddTextBlock(string.Format("{0} bb", player.StacksizeInBb.RoundAmountInBb().ToStringInv()), HandPlotView.SecondaryTextFont, 3, row, 1, 1).WithMargin(16.0, 0.0, 0.0, 0.0);

                // A VPIP near zero hides both stats. Otherwise VPIP and PFR print rounded to 0
                // decimals as "VPIP/PFR".
                if (options.ShowStats && !player.Vpip.IsAlmostZero())
                {
                    this.AddTextBlock("·", HandPlotView.SecondaryTextFont, 4, row, 1, 1).WithMargin(8.0, 0.0, 0.0, 0.0);
                    this.AddTextBlock(string.Format("{0}/{1}", player.Vpip.Rounded(0), player.Pfr.Rounded(0)), HandPlotView.SecondaryTextFont, 5, row, 1, 1).WithMargin(8.0, 0.0, 0.0, 0.0);
                }
            }

            // This runs after every row is added, so it reaches each TextBlock that is a direct
            // child, title and caption included. For example, a font size of 13 gets a line height
            // of 20.
            foreach (TextBlock textBlock in Children.OfType<TextBlock>())
            {
                textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
                textBlock.LineHeight = textBlock.FontSize + 7.0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNicknameText(HandPlotOptions options, PlayerHandPlotInfo player, HandPlotInfo hand)
        {
            // When HideNicknames is set, the nickname is replaced by the localized "Player on"
            // text plus the position abbreviation for the table size.
            return (!options.HideNicknames) ? player.Nickname : ("Player on".HandPlotViewLoc() + " " + player.Position.ToPosAbbr(hand.GameType.TableSize));
        }
    }
}
