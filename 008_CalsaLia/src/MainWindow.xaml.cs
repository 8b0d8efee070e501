using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using Microsoft.Win32;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.PopupHudEditor;
using ZenreVex.Telemetry;

namespace CalsaLia
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reports the window shown and how long the loading took (the loader's clock).
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            Telemetric.TrackEvent(TeleEvents.MainWindowLoaded, TeleMetrics.ApplicationLoadingTimeSec, Loader.LoadingClock.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// The editor's keys (undo, redo, delete) while it has the focus.
        /// </summary>
        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = ((MainWindowViewModel)DataContext).Editor.OnKeyPressed(e);
        }

        /// <summary>
        /// A click on a cell selects and focuses it, the page's other cells are unselected unless
        /// Ctrl is held; the cell takes the keyboard focus, so its table gets the keys.
        /// </summary>
        private void OnCellMouseDown(object sender, MouseButtonEventArgs e)
        {
            var cell = (StatsTableCellViewModel)((FrameworkElement)sender).DataContext;
            if (Keyboard.Modifiers != ModifierKeys.Control)
                cell.FindParent<StatPageViewModel>().GetSelectedCells().Where(x => x != cell).ForEach(x => { x.IsSelected = false; x.IsFocused = false; });
            cell.IsSelected = true;
            cell.IsFocused = true;
            ((UIElement)sender).Focus();
        }

        /// <summary>
        /// The keys of a table (copy, cut, paste, delete) while one of its cells has the focus,
        /// after the editor's own.
        /// </summary>
        private void OnTableKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = ((StatsTableViewModel)((FrameworkElement)sender).DataContext).OnKeyPressed(e);
        }

        /// <summary>
        /// The start menu of an empty stat page adds a table of the size set in the editor's add-table
        /// boxes, at the page's corner like the toolbar's Add table; set again each time the menu opens.
        /// </summary>
        private void OnStartMenuOpening(object sender, RoutedEventArgs e)
        {
            var dialog = ((MainWindowViewModel)DataContext).Editor.AddTableDialog;
            ((StatPageStartingDialogView)sender).CreateTableCommandParameter = new CreateTableCommandParameter(0, 0, dialog.Columns, dialog.Rows);
        }

        /// <summary>
        /// Opens the replayer over the hands of a hand-history file the user picks.
        /// </summary>
        private void OnOpenReplayer(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Hand histories (*.txt)|*.txt|All files (*.*)|*.*" };
            if (dialog.ShowDialog(this) == true)
                ((MainWindowViewModel)DataContext).OpenReplayer(dialog.FileName);
        }

        /// <summary>
        /// The program shuts down explicitly (App), so closing the main window ends it here; the editor
        /// keeps its panels' state first.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            ((MainWindowViewModel)DataContext).Editor.OnParentWindowClosing();
            ApplicationHelper.ShutDown();
        }
    }
}
