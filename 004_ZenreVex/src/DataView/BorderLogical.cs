/*
 * Holds a Border's settings as plain data and builds the view from them. GetRootView passes a new
 * Border through UpdateView, which copies the thickness, the optional brushes and the shared
 * layout values, then lets the optional popup helper attach.
 */
using Common;
using ZenreVex.DataView.LogicalTree.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class BorderLogical : FrameworkElementLogical
    {
        public Thickness BorderThickness;
        public string BorderBrush;
        public string Background;

        public IAssignPopupHelper AssignPopupHelper;

        public override FrameworkElement GetRootView()
        {
            return UpdateView(new Border());
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as Border).Child = child;
        }

        public FrameworkElement UpdateView(FrameworkElement view)
        {
            // The view must be a Border; otherwise el is null and the next line throws.
            var el = view as Border;

            el.BorderThickness = BorderThickness;

            // A null brush name leaves the Border's existing brush as it is.
            if (BorderBrush != null)
            {
                el.BorderBrush = BrushCache.Default.GetBrush(BorderBrush);
            }

            if (Background != null)
            {
                el.Background = BrushCache.Default.GetBrush(Background);
            }

            SetProperties(el);

            AssignPopupHelper?.AssignPopup(el);

            return view;
        }
    }
}
