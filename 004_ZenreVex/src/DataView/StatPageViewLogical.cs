/*
 * Lays out a stat page as a StatsPagePanel, where each child view is appended to the panel's
 * Children in the order it is added, so the root must be that panel type.
 */
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public partial class StatPageViewLogical : FrameworkElementLogical
    {
        private static PreflopChartsDetectionManager preflopChartsDetectionManager = Workflow.Get<PreflopChartsDetectionManager>();

        public string Header;

        public override FrameworkElement GetRootView()
        {
            return new StatsPagePanel();
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as StatsPagePanel).Children.Add(child);
        }
    }
}
