using ZenreVex.Common;
using ZenreVex.Config;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Логика взаимодействия для FilterView.xaml
    /// </summary>
    public partial class FilterView : UserControl
    {
        public double SidePanelsDefaultWidth;

        /// <summary>
        /// The action details panel starts at the width the user left it.
        /// </summary>
        public FilterView()
        {
            InitializeComponent();
            SidePanelsDefaultWidth = ConfigFilterEditorWindow.DefaultActionDetailsPanelWidth;
            ActionDetailsView.Width = ConfigFilterEditorWindow.I.ActionDetailsPanelWidth;
        }

        private void ActionDetailsView_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Dragging the thumb left gives a negative change, which widens the panel. MaxWidth
            // and Width never drop below SidePanelsDefaultWidth. An Auto (NaN) width is left
            // unchanged.
            ActionDetailsView.MaxWidth = Math.Max(SidePanelsDefaultWidth, ActionDetailsView.MaxWidth - e.HorizontalChange);
            if (!double.IsNaN(ActionDetailsView.Width))
            {
                ActionDetailsView.Width = Math.Max(SidePanelsDefaultWidth, Math.Min(ActionDetailsView.MaxWidth, ActionDetailsView.Width - e.HorizontalChange));
            }
        }

        private void ActionDetailsView_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // The width is saved once, when the drag ends, not on every delta.
            ConfigFilterEditorWindow.I.ActionDetailsPanelWidth = ActionDetailsView.Width;
            ConfigFilterEditorWindow.I.Save();
        }
    }
}
