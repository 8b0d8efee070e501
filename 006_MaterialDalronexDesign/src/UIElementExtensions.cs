/*
 * Starts one opacity animation on an element from the given duration in milliseconds, endpoints,
 * easing and fill behaviour.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace MaterialDalronexDesign
{
    public static class UIElementExtensions
    {
        public static void AnimateOpacity(this UIElement el, int durationMs, double from, double to,
            IEasingFunction easing, FillBehavior fillBehavior)
        {
            var animation = new DoubleAnimation(from, to, TimeSpan.FromMilliseconds(durationMs))
            {
                EasingFunction = easing,
                FillBehavior = fillBehavior
            };
            // BeginAnimation replaces any opacity animation already running on the element.
            el.BeginAnimation(UIElement.OpacityProperty, animation);
        }
    }
}
