using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Common
{
    public static class AnimationExtensions
    {
        /// <summary>
        /// Animates Opacity from its current value to the given one; onCompleted runs when the
        /// animation ends, delayMs postpones its start.
        /// </summary>
        public static void AnimateOpacity(this UIElement el, double to, int durationMs,
            IEasingFunction easing = null, FillBehavior fillBehavior = FillBehavior.HoldEnd,
            Action onCompleted = null, int delayMs = 0)
        {
            var animation = new DoubleAnimation
            {
                To = to,
                Duration = TimeSpan.FromMilliseconds(durationMs),
                EasingFunction = easing,
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };
            if (onCompleted != null)
                animation.Completed += (s, e) => onCompleted();

            el.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        /// <summary>
        /// Runs the animation on the element's property; onCompleted runs when it ends.
        /// </summary>
        public static void Animate(this UIElement el, DependencyProperty property, AnimationTimeline animation, Action onCompleted = null)
        {
            if (onCompleted != null)
                animation.Completed += (s, e) => onCompleted();

            el.BeginAnimation(property, animation);
        }
    }
}
