/*
 * Drives an animated popup menu of "add" buttons on a stat page. A toggle button opens and closes
 * the popup, and each open runs a chained animation: the menu widens, then rises into place, then
 * its header and buttons fade and slide in one after another. The ignoreClick flag stays set for
 * the whole chain so toggle clicks can't interrupt it, and every stage checks Popup.IsOpen so a
 * close partway through stops the chain and clears the flag. The add-table button passes
 * CreateTableCommandParameter to the view model's command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for StatPageStartingDialogView.xaml
    /// </summary>
    public partial class StatPageStartingDialogView : UserControl
    {
        private const int AnimationDurationShortMilliseconds = 100;
        /// <summary>
        /// Duration of the rise step, in which the menu moves up from its lowered start position.
        /// </summary>
        private const int AnimationDurationLongMilliseconds = 150;
        /// <summary>
        /// True while the open animation chain runs; AddButton_Click drops toggle clicks until the
        /// chain finishes or the popup is closed mid-chain.
        /// </summary>
        private bool ignoreClick;
       /// <summary>
       /// Handed unchanged to CreateTableInCenterCommand when the add-table button is clicked.
       /// </summary>
       private CreateTableCommandParameter createTableCommandParameter;

        public CreateTableCommandParameter CreateTableCommandParameter
        {
            get
            {
                return createTableCommandParameter;
            }

            set
            {
                createTableCommandParameter = value;
            }
        }

        public StatPageStartingDialogView()
        {
            InitializeComponent();
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            // Hides everything, including the popup itself, so nothing shows before an animation
            // fades it in.
            SetOpacity(0);
        }

        private void SetOpacity(int opacity)
        {
            // Base (local) opacities set here are what elements revert to when a FillBehavior.Stop
            // animation ends, so Completed handlers must set the final value themselves.
            Popup.Opacity = opacity;
            CreateTextBlock.Opacity = opacity;
            CloseButton.Opacity = opacity;
            ButtonAddTable.Opacity = opacity;
            ButtonAddHands.Opacity = opacity;
            ButtonAddTabs.Opacity = opacity;
            ButtonAddPreflopDiagram.Opacity = opacity;
            ButtonAddHands.Opacity = opacity;
            ButtonAddNotes.Opacity = opacity;
        }

        private DoubleAnimation BeginElementShow(UIElement el, int durationMillisecons, int delayMilliseconds)
        {
            // Each call gives the element a fresh transform, replacing any RenderTransform it had.
            TranslateTransform tb = new TranslateTransform();
            el.RenderTransform = tb;

            // Slides the element from 60 units left of its place to its place, fast at first and
            // slowing at the end.
            var animX = new DoubleAnimation(-60, 0, TimeSpan.FromMilliseconds(durationMillisecons))
            {
                BeginTime = TimeSpan.FromMilliseconds(delayMilliseconds),
                EasingFunction = new ExponentialEase()
                {
                    EasingMode = EasingMode.EaseOut
                }
            };
            tb.BeginAnimation(TranslateTransform.XProperty, animX);

            var animOp = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(durationMillisecons), FillBehavior.Stop)
            {
                BeginTime = TimeSpan.FromMilliseconds(delayMilliseconds)
            };
            animOp.Completed += new EventHandler(
                delegate (object s, EventArgs e)
                {
                    // The fade used FillBehavior.Stop, so opacity falls back to the 0 set by
                    // SetOpacity unless set here: 1 if the popup is still open, else 0.
                    el.Opacity = Popup.IsOpen ? 1 : 0;
                });

            el.BeginAnimation(UIElement.OpacityProperty, animOp);

            // Returned so the caller can act when this element's fade ends.
            return animOp;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // A click during the open animation is ignored, so the popup can't be closed
            // mid-animation by this button.
            if (ignoreClick)
            {
                return;
            }

            Popup.IsOpen = !Popup.IsOpen;
        }

        private void Popup_Opened_1(object sender, EventArgs e)
        {
            this.ignoreClick = true;
            SetOpacity(0);
            Popup.Opacity = 1;

            // The grid starts lowered by the border height less 20; with a 220-high border it
            // starts 200 down and rises to 0.
            var tMove = new TranslateTransform(0, RootBorder.ActualHeight - 20);

            TransformGroup tg = new TransformGroup();
            tg.Children.Add(tMove);
            // Scales around the grid's horizontal centre so it widens from half width evenly on
            // both sides.
            var tScale = new ScaleTransform(0.5, 1) { CenterX = this.RootGrid.ActualWidth / 2 };
           tg.Children.Add(tScale);
           RootGrid.RenderTransform = tg;

            // Despite its name, this animates ScaleX from 0.5 to 1 over 75 ms; it is the first
            // stage of the chain.
            var doubleAnimationOpacity =
                new DoubleAnimation(1, TimeSpan.FromMilliseconds(75))
                {
                    EasingFunction = new ExponentialEase()
                    {
                        EasingMode = EasingMode.EaseInOut,
                    }
                };
            doubleAnimationOpacity.Completed += new EventHandler(
                delegate (object s2, EventArgs e2)
                {
                    // Popup closed during the widen stage: stop the chain and allow toggle clicks
                    // again.
                    if (Popup.IsOpen == false)
                    {
                        this.ignoreClick = false;
                        return;
                    }

                    // Second stage: moves the grid up to its resting position over 150 ms.
                    var animOp = new DoubleAnimation(0, TimeSpan.FromMilliseconds(AnimationDurationLongMilliseconds))
                    {
                        EasingFunction = new ExponentialEase()
                        {
                            EasingMode = EasingMode.EaseInOut
                        }
                    };
                    animOp.Completed += new EventHandler(
                        delegate (object s1, EventArgs e1)
                        {
                            if (Popup.IsOpen == false)
                            {
                                this.ignoreClick = false;
                                return;
                            }

                            // Third stage: header and close button fade in over 75 ms, and their
                            // callbacks set final opacity from Popup.IsOpen.
                            CloseButton.AnimateOpacity(1, 75, new ExponentialEase()
                            {
                                EasingMode = EasingMode.EaseOut
                            }, FillBehavior.Stop,
                                new Action(delegate
                                {
                                    CloseButton.Opacity = Popup.IsOpen ? 1 : 0;
                                }));
                            CreateTextBlock.AnimateOpacity(1, 75, new ExponentialEase()
                            {
                                EasingMode = EasingMode.EaseOut,
                            }, FillBehavior.Stop,
                                new Action(delegate
                                {
                                    CreateTextBlock.Opacity = Popup.IsOpen ? 1 : 0;
                                }));
                            // Buttons start 100 ms apart (75 to 475 ms), each taking 150 ms, so
                            // the last finishes 625 ms after this stage begins.
                            BeginElementShow(this.ButtonAddTable, 150, 75);
                            BeginElementShow(this.ButtonAddTabs, 150, 175);
                            BeginElementShow(this.ButtonAddPreflopDiagram, 150, 275);
                            BeginElementShow(this.ButtonAddHands, 150, 375);
                            // The last button's fade is the final step, so toggle clicks are
                            // accepted again only after it completes.
                            BeginElementShow(this.ButtonAddNotes, 150, 475).Completed += new EventHandler(
                                delegate (object s, EventArgs e3)
                                {
                                    this.ignoreClick = false;
                                });
                        });
                    tMove.BeginAnimation(TranslateTransform.YProperty, animOp);
                });
            tScale.BeginAnimation(ScaleTransform.ScaleXProperty, doubleAnimationOpacity);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }

        private void AddButton_Click_1(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }

        /// <summary>
        /// Closes the popup and has the stat page shown (the DataContext) add a table as the
        /// host set out in <see cref="CreateTableCommandParameter"/>.
        /// </summary>
        private void ButtonAddTable_Click(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not a StatPageViewModel, the popup still closes but no table
            // is created.
            Popup.IsOpen = false;
            (DataContext as StatPageViewModel)?.CreateTableInCenterCommand.Execute(CreateTableCommandParameter);
        }
    }
}
