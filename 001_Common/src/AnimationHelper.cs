/*
 * Attached properties for WPF animation. One tags any dependency object, typically an animation
 * timeline, with a Guid so it can be told apart later. The other makes a FrameworkElement run an
 * opacity animation when it loads. WithSessionId sets the tag and returns the same instance so it
 * can be chained while an animation is built.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class AnimationHelper
    {
        // The guid.
        public static readonly DependencyProperty GuidProperty = DependencyProperty.RegisterAttached("Guid", typeof(Guid), typeof(AnimationHelper), new PropertyMetadata(Guid.Empty));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Guid GetGuid(DependencyObject obj)
        {
            return (Guid)obj.GetValue(GuidProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGuid(DependencyObject obj, Guid value)
        {
            obj.SetValue(GuidProperty, value);
        }

        /// <summary>
        /// Returns the argument typed as T rather than AnimationTimeline, so the caller keeps its
        /// concrete animation type after tagging.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T WithSessionId<T>(this T anim, Guid sessionId) where T : AnimationTimeline
        {
            SetGuid(anim, sessionId);
            return anim;
        }

        public static readonly DependencyProperty AnimateOpacityOnLoadedProperty =
            DependencyProperty.RegisterAttached
            (
                "AnimateOpacityOnLoaded",
                typeof(bool),
                typeof(AnimationHelper),
                new PropertyMetadata(false, (a, b) =>
                {
                    // Only a change to true does anything, and the cast below requires the target
                    // to be a FrameworkElement.
                    if((bool)b.NewValue)
                    {
                        var el = (FrameworkElement)a;
                        // The animation runs on every Loaded event, and WPF raises Loaded again
                        // when the element is put back into a loaded tree.
                        el.Loaded += (s, e1) =>
                        {
                            AnimationExtensions.AnimateOpacity(el, 1.0, 150, null, FillBehavior.HoldEnd, null, 0);
                        };
                    }
                })
            );

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetAnimateOpacityOnLoaded(DependencyObject obj)
        {
            return (bool)obj.GetValue(AnimateOpacityOnLoadedProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetAnimateOpacityOnLoaded(DependencyObject obj, bool value)
        {
            obj.SetValue(AnimateOpacityOnLoadedProperty, value);
        }
    }
}
