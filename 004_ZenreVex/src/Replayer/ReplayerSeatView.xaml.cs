/*
 * Drives the animations of one poker seat in the replayer from events raised by its
 * ReplayerSeatViewModel: chips sliding between seat, bet spot, pot and winner, cards fading on
 * fold, a brief action label and the active-seat shadow. The view model is held in one field and
 * gets one handler per event; handlers are attached when the DataContext changes or the control
 * loads, and detached when it unloads or is replaced. Every chip movement goes through
 * AnimateTranslate, which moves an element by a fresh TranslateTransform offset relative to the
 * chips' bottom-left corner. Some completion callbacks write BetAmount and ChipsAmount back to the
 * view model, so the displayed amounts change only after the motion ends.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

using Common;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Interaction logic for ReplayerSeatView.xaml
    /// </summary>
    public partial class ReplayerSeatView
    {
        /// <summary>
        /// Duration used by AnimateTranslate for both axes and for its fade, so every chip movement
        /// takes the same time.
        /// </summary>
        public int ChipsAnimationDurationMs = 600;
        public int FoldAnimationDurationMs = 700;
        public int ActionAnimationDurationMs = 350;
        public int IsActiveAnimationDurationMs = 350;
        public int ChipsFromPotAtSdAnimDelayMs = 2500;
        /// <summary>
        /// How long the action label stays fully visible between fading in and fading out, used as
        /// the fade-out's BeginTime.
        /// </summary>
        public int LastActionShowDurationMs { get { return 200; } }

        public ReplayerSeatView()
        {
            InitializeComponent();
        }

        private ReplayerSeatViewModel _viewModel;
        public ReplayerSeatViewModel ViewModel
        {
            get { return _viewModel; }
            set { _viewModel = value; }
        }

        /// <summary>
        /// Detaches from the previous model before taking the new one, so events from a replaced
        /// seat model no longer move this view; a non-null DataContext of another type makes the
        /// cast throw.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ViewModel != null)
                UnsubscribeFromViewModel(ViewModel);

            ViewModel = (ReplayerSeatViewModel)e.NewValue;
            if (ViewModel != null)
            {
                SubscribeToViewModel(ViewModel);
            }
        }

        /// <summary>
        /// Unloaded detaches the handlers, so loading again must reattach them to the current
        /// model.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SubscribeToViewModel(ViewModel);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnsubscribeFromViewModel(ViewModel);
        }

        private void SubscribeToViewModel(ReplayerSeatViewModel viewModel)
        {
            if (viewModel == null) return;

            // Removing a delegate that is not attached does nothing in C#, so this makes repeated
            // subscribe calls leave each handler attached exactly once.
            UnsubscribeFromViewModel(viewModel);

            viewModel.ChipsAnimated += OnChipsAnimated;
            viewModel.ChipsToPotAnimated += OnChipsToPotAnimated;
            viewModel.ChipsBackAnimated += OnChipsBackAnimated;
            viewModel.ExtraChipsAnimated += OnExtraChipsAnimated;
            viewModel.ExtraChipsBackAnimated += OnExtraChipsBackAnimated;
            viewModel.ChipsToPotBackAnimated += OnChipsToPotBackAnimated;
            viewModel.ActionAnimated += OnActionAnimated;
            viewModel.FoldAnimated += OnFoldAnimated;
            viewModel.FoldBackAnimated += OnFoldBackAnimated;
            viewModel.ChipsToWinnerAnimated += OnChipsToWinnerAnimated;
            viewModel.IsActiveAnimated += OnIsActiveAnimated;
        }

        private void UnsubscribeFromViewModel(ReplayerSeatViewModel viewModel)
        {
            if (viewModel == null) return;

            viewModel.ChipsAnimated -= OnChipsAnimated;
            viewModel.ChipsToPotAnimated -= OnChipsToPotAnimated;
            viewModel.ChipsBackAnimated -= OnChipsBackAnimated;
            viewModel.ExtraChipsAnimated -= OnExtraChipsAnimated;
            viewModel.ExtraChipsBackAnimated -= OnExtraChipsBackAnimated;
            viewModel.ChipsToPotBackAnimated -= OnChipsToPotBackAnimated;
            viewModel.ActionAnimated -= OnActionAnimated;
            viewModel.FoldAnimated -= OnFoldAnimated;
            viewModel.FoldBackAnimated -= OnFoldBackAnimated;
            viewModel.ChipsToWinnerAnimated -= OnChipsToWinnerAnimated;
            viewModel.IsActiveAnimated -= OnIsActiveAnimated;
        }

        /// <summary>
        /// The element that AnimateTranslate moves for the seat's own bet chips.
        /// </summary>
        public FrameworkElement ChipsView { get { return ChipsStackPanel; } }

        #region animations

        public void OnChipsAnimated()
        {
            // The offset that puts the chips on the seat's center; animating from it to zero
            // slides chips out of the seat to the bet spot. Example: center (200,150), corner
            // (260,100) gives a start offset of (-60,50).
            double deltaX = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
            double deltaY = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

            AnimateTranslate(ChipsView, deltaX, deltaY, 0, 0, EasingMode.EaseOut, EasingMode.EaseInOut, 1, null);
        }

        public void OnChipsBackAnimated()
        {
            double deltaX = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
            double deltaY = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

            // Reverse of OnChipsAnimated: slides back into the seat while fading out, then clears
            // both amounts once the X animation completes.
            AnimateTranslate(ChipsView, 0, 0, deltaX, deltaY, EasingMode.EaseIn, EasingMode.EaseIn, 0, SetBetAmountToZero);
        }

        public void OnExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            // Uses the absolute value, so a negative delta still builds a chip stack.
            ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2).Abs());
            // Made visible first, because it fades to zero as it moves into the seat.
            ExtraChips.Opacity = 1;

            double deltaX = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
            double deltaY = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

            AnimateTranslate(ExtraChips, 0, 0, deltaX, deltaY, EasingMode.EaseIn, EasingMode.EaseIn, 0, null);
        }

        public void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2));

            double deltaX = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
            double deltaY = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

            // After the slide, the absolute deltas are added to the amounts, e.g. a bet of 10 with
            // deltaBetAmount 2.5 becomes 12.5; the bet delta is rounded, the chips delta is not.
            AnimateTranslate(ExtraChips, deltaX, deltaY, 0, 0, EasingMode.EaseOut, EasingMode.EaseIn, 1, () =>
            {
                var viewModel = ViewModel;
                if (viewModel != null)
                {
                    viewModel.BetAmount += deltaBetAmount.Rounded(2).Abs();
                    viewModel.ChipsAmount += deltaChipsAmount.Abs();
                }

                // keepOpacity false releases the fade when it ends, so opacity is zeroed by hand
                // to hide the extra stack.
                if (ExtraChips != null)
                    ExtraChips.Opacity = 0;
            }, keepOpacity: false);
        }


        public void OnChipsToPotAnimated(Point potCenter)
        {
            var viewModel = ViewModel;
            if (viewModel == null) return;

            // Both the translation and the fade use Stop, so after SetBetAmountToZero runs the
            // panel keeps neither the pot offset nor the faded opacity.
            AnimateTranslate(ChipsView,
                0,
                0,
                potCenter.X - viewModel.ChipsLeftBottomCorner.X,
                potCenter.Y - viewModel.ChipsLeftBottomCorner.Y,
                EasingMode.EaseInOut,
                EasingMode.EaseInOut,
                0,
                SetBetAmountToZero,
                keepOpacity: false,
                fillBehavior: FillBehavior.Stop);
        }
        public void OnChipsToPotBackAnimated(Point potCenterPoint)
        {
            // Hidden first so the chips start invisible at the pot and fade in as they return to
            // the bet spot.
            ChipsView.Opacity = 0;

            double deltaX = -ViewModel.ChipsLeftBottomCorner.X + potCenterPoint.X;
            double deltaY = -ViewModel.ChipsLeftBottomCorner.Y + potCenterPoint.Y;

            AnimateTranslate(ChipsView, deltaX, deltaY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, 1, null);
        }

        public void OnIsActiveAnimated()
        {
            // Each DoubleAnimation sets only To, so toggling mid-animation continues from the
            // current shadow value instead of jumping.
            if (ViewModel.IsActive)
            {
                SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(15, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(5, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
            }
            else
            {
                SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
            }
        }

        public void OnChipsToWinnerAnimated(double wonchips, double wonamount)
        {
            double deltaX = ViewModel.ParentHandViewModel.PotChipsStartPoint.X - ViewModel.ChipsLeftBottomCorner.X;
            double deltaY = ViewModel.ParentHandViewModel.PotChipsStartPoint.Y - ViewModel.ChipsLeftBottomCorner.Y;

            // opacityTo of -1 skips the opacity animation, so only the position moves from the pot
            // start point to the bet spot.
            AnimateTranslate(ChipsView, deltaX, deltaY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, -1, null, true);
        }

        public void OnFoldBackAnimated()
        {
            if (ViewModel == null) return;

            // Hidden cards fade in only when the list has items; visible cards fade in whenever
            // the list is non-null, even if empty.
            if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
            {
                HiddenCards.Opacity = 0;
                HiddenCards.AnimateOpacity(1, FoldAnimationDurationMs);
            }
            if (ViewModel.VisibleCards == null) return;
            VisibleCards.Opacity = 0;
            VisibleCards.AnimateOpacity(1, FoldAnimationDurationMs);
        }

        public void OnFoldAnimated()
        {
            if (ViewModel == null) return;

            // The flag is set to true during the fade and reset to false by the completion
            // callback; the fade uses Stop, so opacity is not held at zero afterwards.
            if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
            {
                ViewModel.IsCardsHidden = true;
                HiddenCards.AnimateOpacity(0, FoldAnimationDurationMs, null, FillBehavior.Stop, () => ViewModel.IsCardsHidden = false);
            }
            if (ViewModel.VisibleCards != null && ViewModel.VisibleCards.Count > 0)
            {
                ViewModel.IsCardsVisible = true;
                VisibleCards.AnimateOpacity(0, FoldAnimationDurationMs, null, FillBehavior.Stop, () => ViewModel.IsCardsVisible = false);
            }
        }

        public void OnActionAnimated(ActionTypes actionType)
        {
            NicknameTextBlock.Opacity = 0;
            // Nickname and action share the spot; the nickname is hidden while the label shows.
            // Timing is 350 ms in, 200 ms held, 350 ms out.
            ActionTextBlock.Text = actionType.ToLongAbbr().ToUpper();

            DoubleAnimation animation = new DoubleAnimation
            {
                To = 1,
                Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs)
            };
            animation.Completed += (s, e) =>
            {
                // Without a model or parent hand, the fade-back is skipped and winners are not
                // cleared.
                var handViewModel = ViewModel?.ParentHandViewModel;
                if (handViewModel == null) return;

                DoubleAnimation fadeBackAnimation = new DoubleAnimation() 
                { 
                    To = 0,
                    Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs),
                    BeginTime = TimeSpan.FromMilliseconds(LastActionShowDurationMs)
                };

                fadeBackAnimation.Completed += (s2, e2) =>
                {
                    // The nickname comes back only if the label actually ended near zero opacity.
                    if (ActionTextBlock.Opacity.IsAlmostZero(1e-5))
                        NicknameTextBlock.Opacity = 1;
                };
                ActionTextBlock.BeginAnimation(OpacityProperty, fadeBackAnimation);

                // Runs when the fade-in completes, before the fade-out starts.
                handViewModel.WinnersViewModels.Clear();
            };
            ActionTextBlock.BeginAnimation(OpacityProperty, animation);
        }

        #endregion

        #region helpers
        /// <summary>
        /// Moves view from (fromX,fromY) to (toX,toY) over ChipsAnimationDurationMs with separate
        /// easing per axis. A negative opacityTo leaves opacity alone; keepOpacity picks HoldEnd or
        /// Stop for the fade.
        /// </summary>
        public void AnimateTranslate(FrameworkElement view,
                                    double fromX,
                                    double fromY,
                                    double toX,
                                    double toY,
                                    EasingMode easeX,
                                    EasingMode easeY,
                                    double opacityTo,
                                    Action onCompleted,
                                    bool keepOpacity = true,
                                    int delayMs = 0,
                                    FillBehavior fillBehavior = FillBehavior.HoldEnd)
        {
            // A new transform replaces any earlier one, dropping translations still running on
            // this view; its initial offsets act as the start values because the animations set
            // only To.
            var translateTransform = new TranslateTransform(fromX, fromY);
            view.RenderTransform = translateTransform;

            var animationX = new DoubleAnimation
            {
                To = toX,
                Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase { EasingMode = easeX },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };
            var animationY = new DoubleAnimation
            {
                To = toY,
                Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase { EasingMode = easeY },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };

            // Attached to X only; both axes share duration and delay, so one callback fires per
            // move.
            if (onCompleted != null)
                animationX.Completed += (s, e) => onCompleted();

            translateTransform.BeginAnimation(TranslateTransform.XProperty, animationX);
            translateTransform.BeginAnimation(TranslateTransform.YProperty, animationY);

            if (opacityTo >= 0)
            {
                // Fading to zero eases in and other fades ease out, using the same delay as the
                // movement.
                view.AnimateOpacity(opacityTo, ChipsAnimationDurationMs,
                    new ExponentialEase() { EasingMode = opacityTo.IsAlmostZero(1e-5) ? EasingMode.EaseIn : EasingMode.EaseOut },
                    keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop,
                    null, delayMs);
            }
        }

        public ChipsView CreateChipsView(double chipsAmount)
        {
            // Splits the amount into denominations from the profile's chip set, then groups them
            // into heaps capped by MaxChipHeapsInBet and MaxChipsInHeap.
            var chipsView = new ChipsView { ChipWidth = ViewModel.ChipWidth };

            var chips = ChipHelper.GetChips(chipsAmount, ViewModel.ReplayerProfile.Chips);
            chipsView.Chips = ChipHelper.GetChipHeaps(chips, ViewModel.ReplayerProfile.MaxChipHeapsInBet, ViewModel.ReplayerProfile.MaxChipsInHeap);
            return chipsView;
        }

        public void SetBetAmountToZero()
        {
            // Clears both amounts; used as the completion step when chips go back to the seat or
            // into the pot.
            ViewModel.BetAmount = 0;
            ViewModel.ChipsAmount = 0;
        }
        #endregion
    }
}
