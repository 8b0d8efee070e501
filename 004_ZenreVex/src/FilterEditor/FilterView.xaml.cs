/*
 * Code-behind for the filter editor view. It restores the action details side panel to the width
 * saved in config, lets the user resize it by dragging, and saves the new width when the drag
 * ends. Each add or remove button reads the view model from the clicked element's DataContext and
 * calls the add or remove method on it or on its parent. A hole cards check box writes its state
 * into the preflop tab's Cells, at the index of its item in the chart.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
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
        /// <summary>
        /// Lower bound for both the panel's width and its MaxWidth while it is dragged.
        /// </summary>
        public double SidePanelsDefaultWidth;

        /// <summary>
        /// The action details panel starts at the width the user left it.
        /// </summary>
        public FilterView()
        {
            InitializeComponent();
            // The default comes from a static config value, while the current width comes from the
            // config instance the user last saved.
            SidePanelsDefaultWidth = ConfigFilterEditorWindow.DefaultActionDetailsPanelWidth;
            ActionDetailsView.Width = ConfigFilterEditorWindow.I.ActionDetailsPanelWidth;
        }

        private void ActionDetailsView_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Dragging left gives a negative HorizontalChange and raises MaxWidth, but it never
            // falls below the default. With a default of 300 and a MaxWidth of 400, a change of
            // -50 gives 450, and a change of +150 gives 300.
            ActionDetailsView.MaxWidth = Math.Max(SidePanelsDefaultWidth, ActionDetailsView.MaxWidth - e.HorizontalChange);
            // A NaN width means the panel is auto-sized, so only MaxWidth moves and no explicit
            // width is set.
            if (!double.IsNaN(ActionDetailsView.Width))
            {
                // The width is clamped between the default and MaxWidth. With a default of 300 and
                // a width of 320, a change of +50 gives 270, which is raised to 300.
                ActionDetailsView.Width = Math.Max(SidePanelsDefaultWidth, Math.Min(ActionDetailsView.MaxWidth, ActionDetailsView.Width - e.HorizontalChange));
            }
        }

        private void ActionDetailsView_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Width is written and saved once, when the drag ends, not on every DragDelta.
            ConfigFilterEditorWindow.I.ActionDetailsPanelWidth = ActionDetailsView.Width;
            ConfigFilterEditorWindow.I.Save();
        }

        // The editor's buttons call the view models' own add and remove methods (undoable) on the
        // item they stand on.

        private void AddActionRow_Click(object sender, RoutedEventArgs e)
        {
            ((StreetFilterOptionsViewModel)((FrameworkElement)sender).DataContext).AddActionRow();
        }

        /// <summary>
        /// The row's Parent must be a StreetFilterOptionsViewModel, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private void RemoveActionRow_Click(object sender, RoutedEventArgs e)
        {
            var row = (ActionRowViewModel)((FrameworkElement)sender).DataContext;
            ((StreetFilterOptionsViewModel)row.Parent).RemoveActionRow(row);
        }

        /// <summary>
        /// A new action is the player's call; its type is then picked in the row.
        /// </summary>
        private void AddAction_Click(object sender, RoutedEventArgs e)
        {
            ((ActionRowViewModel)((FrameworkElement)sender).DataContext).AddAction(new ActionInFilter(ActionTypes.Call, true));
        }

        /// <summary>
        /// The action's Parent must be an ActionRowViewModel, or the cast throws.
        /// </summary>
        private void RemoveAction_Click(object sender, RoutedEventArgs e)
        {
            var action = (ActionInFilterViewModel)((FrameworkElement)sender).DataContext;
            ((ActionRowViewModel)action.Parent).RemoveAction(action);
        }

        /// <summary>
        /// The cell of the hole cards chart is the check box's place in the chart.
        /// </summary>
        private void HoleCard_Click(object sender, RoutedEventArgs e)
        {
            var box = (CheckBox)sender;
            // ContainerFromElement finds the item container that holds the check box, and
            // IndexFromContainer turns it into the item's position in HoleCards. That position is
            // used directly as the index into Cells.
            int cell = HoleCards.ItemContainerGenerator.IndexFromContainer(ItemsControl.ContainerFromElement(HoleCards, box));
            ((FilterViewModel)DataContext).PreflopTab.Cells[cell] = box.IsChecked == true;
        }

        /// <summary>
        /// A new empty cell is joined to the card's existing cells with And.
        /// </summary>
        private void AddHandStrengthCell_Click(object sender, RoutedEventArgs e)
        {
            ((HandStrengthCardViewModel)((FrameworkElement)sender).DataContext).AddCell(new HandStrengthCardCell(), HandStrengthOperators.And);
        }

        /// <summary>
        /// A new nested card is added with the And operator.
        /// </summary>
        private void AddHandStrengthCard_Click(object sender, RoutedEventArgs e)
        {
            ((HandStrengthCardViewModel)((FrameworkElement)sender).DataContext).AddCard(HandStrengthOperators.And);
        }

        private void RemoveHandStrengthCell_Click(object sender, RoutedEventArgs e)
        {
            var cell = (HandStrengthCardCellViewModel)((FrameworkElement)sender).DataContext;
            // The cell is removed through the card that owns it, not through the tab.
            cell.ParentCard.Remove(cell);
        }

        /// <summary>
        /// The root card stays: only a card nested in another is removed.
        /// </summary>
        private void RemoveHandStrengthCard_Click(object sender, RoutedEventArgs e)
        {
            var card = (HandStrengthCardViewModel)((FrameworkElement)sender).DataContext;
            (card.Parent as HandStrengthCardViewModel)?.Remove(card);
        }

        /// <summary>
        /// The group's Model, not its view model, is appended to the Hold'em list of the Groups
        /// tab.
        /// </summary>
        private void AddHoldemGroup_Click(object sender, RoutedEventArgs e)
        {
            ((FilterViewModel)DataContext).Groups.HoldemGroups.Add(((FilterGroupViewModel)((FrameworkElement)sender).DataContext).Model);
        }

        /// <summary>
        /// The same as for Hold'em, but the group's Model goes into the Omaha list.
        /// </summary>
        private void AddOmahaGroup_Click(object sender, RoutedEventArgs e)
        {
            ((FilterViewModel)DataContext).Groups.OmahaGroups.Add(((FilterGroupViewModel)((FrameworkElement)sender).DataContext).Model);
        }

        private void RemoveGroup_Click(object sender, RoutedEventArgs e)
        {
            // The group's Parent is the list view model that holds it, so it is removed from
            // whichever list it sits in.
            var group = (FilterGroupViewModel)((FrameworkElement)sender).DataContext;
            ((ListViewModel<FilterGroup, FilterGroupViewModel>)group.Parent).Remove(group);
        }
    }
}
