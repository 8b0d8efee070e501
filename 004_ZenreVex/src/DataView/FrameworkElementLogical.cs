/*
 * Base for a tree of view descriptions kept apart from the WPF elements they produce. Each node
 * keeps layout values, a Children list linked back through Parent, and the element built for it in
 * RootView. Subclasses supply GetRootView and may override the virtual hooks for adding, removing
 * and listing child views, which do nothing here. SetProperties copies the stored layout onto a
 * built element, and the fluent setters return the node so calls can be chained.
 */
using Common;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public abstract class FrameworkElementLogical
    {
        public FrameworkElementLogical Parent;

        public bool IsInitialized;

        public bool RequiresUpdate;

        public Thickness Margin;

        public VerticalAlignment VerticalAlignment;

        public HorizontalAlignment HorizontalAlignment;

        /// <summary>
        /// Initialised here so AddLogicalChild and GetAllChildren work on a freshly created node.
        /// </summary>
        public List<FrameworkElementLogical> Children = new List<FrameworkElementLogical>();

        public int Column;
        public int Row;

        public int ColumnSpan;
        public int RowSpan;

        public bool IsRemovedFromVisualTree;

        public Dock? Dock;



        private FrameworkElement rootView;
        public FrameworkElement RootView
        {
            get => rootView;
            set => rootView = value;
        }

        public abstract FrameworkElement GetRootView();

        public virtual void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
        }

        public virtual void RemoveChild(FrameworkElement rootView,FrameworkElement child)
        {
        }

        /// <summary>
        /// Yields nothing by default; container subclasses such as GridLogical return their
        /// element's children.
        /// </summary>
        public virtual IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            yield break;
        }

        public virtual void PopulateRootView( FrameworkElement rootView )
        {
        }

        public virtual FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return rootView;
        }

        /// <summary>
        /// Null when the node has no children.
        /// </summary>
        public FrameworkElementLogical FirstChild => Children.Count > 0 ? Children[0] : null;

        /// <summary>
        /// Sets Parent before adding so the child can reach its container; adding the same child
        /// twice puts it in the list twice.
        /// </summary>
        public void AddLogicalChild(FrameworkElementLogical child)
        {
            child.Parent = this;

            Children.Add(child);
        }

        /// <summary>
        /// Marks the child as removed even if it was not in the list.
        /// </summary>
        public void RemoveLogicalChild(FrameworkElementLogical child)
        {
            if (child == null) throw new ArgumentNullException("child");

            if (Children != null)
            {
                Children.Remove(child);
            }

            child.IsRemovedFromVisualTree = true;
        }

        public T SetProperties<T>(T el) where T : FrameworkElement
        {
            el.Margin = Margin;
            
            el.VerticalAlignment = VerticalAlignment;
            
            el.HorizontalAlignment = HorizontalAlignment;
            
            // In WPF, column and row default to 0 and spans default to 1, so these checks write
            // only values that differ from those defaults.
            if (Column > 0)
            {
                Grid.SetColumn(el, Column);
            }
            
            if (Row > 0)
            {
                Grid.SetRow(el, Row);
            }
            
            if (ColumnSpan > 1)
            {
                Grid.SetColumnSpan(el, ColumnSpan);
            }
            
            if (RowSpan > 1)
            {
                Grid.SetRowSpan(el, RowSpan);
            }
            
            // Dock is nullable, so a node with no docking leaves DockPanel's default in place.
            if (Dock != null)
            {
                DockPanel.SetDock(el, Dock.Value);
            }
            
            return el;
        }

        public FrameworkElementLogical AlignTopLeft()
        {
            VerticalAlignment = VerticalAlignment.Top;
            
            HorizontalAlignment = HorizontalAlignment.Left;

            return this;
        }

        public FrameworkElementLogical AlignToCenter()
        {
            VerticalAlignment = VerticalAlignment.Center;

            HorizontalAlignment = HorizontalAlignment.Center;

            return this;
        }

        public FrameworkElementLogical WithMargin(double left, double top = 0, double right = 0, double bottom = 0)
        {
            Margin = new Thickness(left, top, right, bottom);

            return this;
        }

        /// <summary>
        /// Walks depth-first and yields each child before its descendants: a node with children B
        /// (which holds C) and D yields B, C, D.
        /// </summary>
        public IEnumerable<FrameworkElementLogical> GetAllChildren()
        {
            foreach ( var child in Children )
            {
                yield return child;

                foreach ( var grandChild in child.GetAllChildren() )
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>
        /// Spans default to 1, which SetProperties treats as no span.
        /// </summary>
        public FrameworkElementLogical SetColumnRow(int column, int row, int columnSpan = 1, int rowSpan = 1)
        {
            Column = column;
            Row = row;

            ColumnSpan = columnSpan;
            RowSpan = rowSpan;

            return this;
        }
    }
}
