using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Turns a tree of view logicals into WPF elements, and later brings those elements in line
    /// with the logicals (new, removed and changed ones) without rebuilding the rest.
    /// </summary>
    public static class ManualTreeHelper
    {
        /// <summary>
        /// Builds the element of the logical and of all its children. With a panel as parent, the
        /// element is added to it. A cancel that answers true stops the build; what was built so
        /// far is returned.
        /// </summary>
        public static FrameworkElement BuildVisualTree(FrameworkElement parent, FrameworkElementLogical logical, Func<bool> toCancel)
        {
            var rootView = BuildView(logical, toCancel);

            (parent as Panel)?.Children.Add(rootView);

            return rootView;
        }

        /// <summary>
        /// Walks the built tree: views of removed logicals leave their parents, logicals with no
        /// view yet (or flagged as removed from the visual tree) are built and added, and those
        /// that require an update are updated.
        /// </summary>
        public static void UpdateVisualTree(FrameworkElementLogical logical, Func<bool> toCancel)
        {
            if (logical.RootView == null || toCancel?.Invoke() == true)
                return;

            if (logical.RequiresUpdate)
            {
                var updated = logical.UpdateRootView(logical.RootView);
                logical.RequiresUpdate = false;
                if (!ReferenceEquals(updated, logical.RootView))
                {
                    ReplaceView(logical, updated);
                    return;
                }
            }

            var currentViews = new HashSet<FrameworkElement>(logical.Children.Where(x => x.RootView != null && !x.IsRemovedFromVisualTree).Select(x => x.RootView));
            foreach (var view in logical.GetChildrenViews(logical.RootView).ToList())
            {
                if (!currentViews.Contains(view))
                    logical.RemoveChild(logical.RootView, view);
            }

            foreach (var child in logical.Children.ToList())
            {
                if (toCancel?.Invoke() == true)
                    return;

                if (child.RootView == null || child.IsRemovedFromVisualTree)
                {
                    child.IsRemovedFromVisualTree = false;
                    logical.AddChild(logical.RootView, BuildView(child, toCancel));
                }
                else
                {
                    UpdateVisualTree(child, toCancel);
                }
            }
        }

        private static FrameworkElement BuildView(FrameworkElementLogical logical, Func<bool> toCancel)
        {
            var rootView = logical.GetRootView();
            logical.RootView = rootView;
            logical.PopulateRootView(rootView);
            logical.IsInitialized = true;
            logical.RequiresUpdate = false;

            foreach (var child in logical.Children)
            {
                if (toCancel?.Invoke() == true)
                    break;

                child.Parent = logical;
                child.IsRemovedFromVisualTree = false;
                logical.AddChild(rootView, BuildView(child, toCancel));
            }

            return rootView;
        }

        /// <summary>
        /// Puts a new element of the logical where its old one stood in the parent's element.
        /// </summary>
        private static void ReplaceView(FrameworkElementLogical logical, FrameworkElement view)
        {
            var oldView = logical.RootView;
            logical.RootView = view;
            if (logical.Parent?.RootView == null)
                return;

            logical.Parent.RemoveChild(logical.Parent.RootView, oldView);
            logical.Parent.AddChild(logical.Parent.RootView, view);
        }
    }
}
