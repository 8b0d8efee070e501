/*
 * Builds the panel for one street of a hand. It shows a separator line over a dark band, then a
 * grid with the street title, player count and pot. Street value 0 shows hero's cards and a logo
 * image; other streets show the board cards. Below that comes a wrapping text of the street's
 * actions. The constructor only stores inputs and Populate appends children, so a second call
 * would duplicate them. HandPlotOptions flags decide how names and amounts print, and clicking a
 * non-highlighted actor reports that nickname to the state observer.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ZenreVex.DataView
{
    public class HandPlotStreetView : StackPanel
    {
        private readonly StreetHandPlotInfo street;

        private readonly HandPlotOptions options;

        private readonly HandPlotInfo hand;

        private readonly IHandPlotViewStateObserver stateObserver;

        public HandPlotStreetView(StreetHandPlotInfo street, HandPlotOptions options, HandPlotInfo hand, IHandPlotViewStateObserver stateObserver)
        {
            this.street = street;
            this.options = options;
            this.hand = hand;
            this.stateObserver = stateObserver;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Populate()
        {
            Children.Add(new Separator
            {
                Background = "#424242".ToBrush(),
                Height = 1.0
            });
            Background = "#2C2C2C".ToBrush();
            StackPanel stackPanel = new StackPanel
            {
                Margin = new Thickness(20.0, 12.0, 20.0, 12.0)
            };
            Children.Add(stackPanel);
            Grid grid = new Grid();
            stackPanel.Children.Add(grid);
            grid.AddColumn(GridUnitType.Auto, 1);
            grid.AddColumn(GridUnitType.Star, 1);
            // The title goes in row 0 and the caption in row 1 of auto-width column 0. Star column
            // 1 holds the cards or logo and spans both rows.
            grid.AddRows(2);
            grid.AddTextBlock(street.Street.ToString().HandPlotViewLoc().ToUpper(), HandPlotView.TitleFont, 0, 0, 1, 1);

            // In bb mode the pot prints as the rounded bb figure with no unit. Otherwise it prints
            // as the currency abbreviation plus the pot rounded to 2 decimals.
            string potText = options.AmountsInBigBlinds
                ? street.PotInBb.RoundAmountInBb().ToStringInv()
                : hand.Currency.ToAbbreviation() + street.Pot.Rounded(2).ToStringInv();
            grid.AddTextBlock(string.Format("{0} {1}{2}, {3}", street.PlayersCount, "player".HandPlotViewLoc(), LanguageHelper.GetNumericSuffix(street.PlayersCount, NumericStringKeys.Players, ConfigLanguage.I.Language), potText), HandPlotView.CaptionFont, 0, 1, 1, 1);

            if (street.Street == 0)
            {
                DockPanel dockPanel = new DockPanel();
                grid.AddChild(dockPanel.WithMargin(32.0, 0.0, 0.0, 0.0), 1, 0, 0.0, 1, 2);
                string herosCards = hand.GetHerosCards();
                // Hero's cards appear only when GetHerosCards returns a value; otherwise the dock
                // holds just the logo.
                if (herosCards != null)
                {
                    FrameworkElement cardsView = HandPlotView.CreateCardsView(herosCards);
                    dockPanel.Children.Add(cardsView.AlignLeftCenter());
                    DockPanel.SetDock(cardsView, Dock.Left);
                }
                Image logo = new Image
                {
                    Source = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/h2n-logo-handview_preview.png")),
                    Width = 106.0,
                    Height = 22.0
                }.AlignRightCenter().WithMargin(32.0, 0.0, 0.0, 0.0);
                dockPanel.Children.Add(logo);
                // The cards dock left and the logo docks right with right alignment, so they sit
                // at opposite ends of the column.
                DockPanel.SetDock(logo, Dock.Right);
            }
            else
            {
                grid.AddChild(HandPlotView.CreateCardsView(street.Board).WithMargin(32.0, 0.0, 0.0, 0.0), 1, 0, 0.0, 1, 2);
            }

            List<IActionHandPlotInfo> actions = street.Actions;
            // With a null or empty action list the method stops here, and no actions TextBlock is
            // added.
            if (actions == null || actions.Count <= 0)
            {
                return;
            }

            TextBlock actionsBlock = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                LineStackingStrategy = LineStackingStrategy.BlockLineHeight,
                LineHeight = HandPlotView.TextFont.FontSize + 7.0
            }.WithMargin(0.0, 12.0, 0.0, 0.0);
            stackPanel.Children.Add(actionsBlock);

            for (int index = 0; index < street.Actions.Count; index++)
            {
                IActionHandPlotInfo action = street.Actions[index];
                // The last entry gets no trailing ", ", so the actions read as one comma-separated
                // line.
                bool isLast = index == street.Actions.Count - 1;

                MultipleFoldsActionHandPlotInfo folds = action as MultipleFoldsActionHandPlotInfo;
                if (folds != null)
                {
                    // A grouped fold prints its count, the lower-cased localized fold word and the
                    // numeric suffix chosen for that count.
                    actionsBlock.AddRun(string.Format("{0} {1}{2}{3}", new object[]
                    {
                        folds.FoldsCount,
                        "fold".HandPlotViewLoc().ToLower(),
                        LanguageHelper.GetNumericSuffix(folds.FoldsCount, NumericStringKeys.Players, ConfigLanguage.I.Language),
                        isLast ? null : ", "
                    }), HandPlotView.SecondaryTextFont);
                    continue;
                }

                SingleActionHandPlotInfo singleAction = action as SingleActionHandPlotInfo;
                if (singleAction == null)
                {
                    // Entries that are neither grouped folds nor single actions produce no text.
                    continue;
                }

                string nicknameText = singleAction.Nickname;
                if (options.HideNicknames)
                {
                    // With names hidden, the player is looked up by the real nickname and shown as
                    // the localized Hero label or as the position abbreviation.
                    PlayerHandPlotInfo player = hand.GetPlayer(nicknameText);
                    nicknameText = player.IsHero
                        ? "Hero".HandPlotViewLoc()
                        : player.Position.ToPosAbbr(hand.GameType.TableSize);
                }

                string amountText;
                // No amount is shown when the amount is near zero or bet sizing is turned off.
                // amountText then stays null and formats as empty.
                if (singleAction.Amount.IsAlmostZero() || !options.ShowBetSizings)
                {
                    amountText = null;
                }
                else
                {
                    // In bb mode the amount is divided by the big blind. For example, 3.0 with a
                    // 0.5 big blind gives "6 bb".
                    amountText = options.AmountsInBigBlinds
                        ? (singleAction.Amount / hand.GameType.BBAmount).RoundAmountInBb().ToStringInv() + " bb"
                        : hand.Currency.ToAbbreviation() + singleAction.Amount.Rounded(2).ToStringInv();
                    if (singleAction.IsAllin)
                    {
                        amountText = amountText + " " + "and is all-in".HandPlotViewLoc();
                    }
                }

                // The localization key is the enum name plus "s", with " to" added for Raise. For
                // example, Raise becomes "Raises to" before lookup.
                string actionText = singleAction.Type.ToString() + "s";
                if (singleAction.Type == ActionTypes.Raise)
                {
                    actionText += " to";
                }
                actionText = actionText.HandPlotViewLoc();

                // Highlighting compares the real nickname, not the displayed text, so it still
                // works when names are hidden.
                bool highlighted = options.HighlightedPlayer == singleAction.Nickname;
                Run nicknameRun = actionsBlock.AddRun(nicknameText, highlighted ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont);
                if (!highlighted)
                {
                    // singleAction is declared inside the loop, so each handler reports its own
                    // actor's nickname, and nothing happens when stateObserver is null.
                    nicknameRun.MouseLeftButtonDown += (sender, e) => stateObserver?.OnPlayerHighlighted(singleAction.Nickname);
                    nicknameRun.Cursor = Cursors.Hand;
                }
                // The action text and amount share one run, and its font follows the actor's
                // highlight state.
                actionsBlock.AddRun(string.Format(" {0} {1}{2}", actionText, amountText, isLast ? null : ", "), highlighted ? HandPlotView.HighlightedTextFont : HandPlotView.TextFont);
            }
        }
    }
}
