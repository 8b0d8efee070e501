using System.Windows;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer over a ReplayerViewModel: its hand list, the table of the hand being replayed
    /// and the buttons that step through the hand and the list.
    /// </summary>
    public partial class ReplayerView
    {
        public ReplayerView()
        {
            InitializeComponent();
        }

        private IReplayerHandListNavigationObserver HandList => DataContext as IReplayerHandListNavigationObserver;

        private IReplayerHandNavigationObserver Hand => (DataContext as ReplayerViewModel)?.CurrentHand;

        private void OnPreviousHand(object sender, RoutedEventArgs e) => HandList?.OnPreviousHand();

        private void OnNextHand(object sender, RoutedEventArgs e) => HandList?.OnNextHand();

        private void OnReset(object sender, RoutedEventArgs e) => Hand?.OnReset();

        private void OnPreviousAction(object sender, RoutedEventArgs e) => Hand?.OnPreviousAction();

        private void OnNextAction(object sender, RoutedEventArgs e) => Hand?.OnNextAction();

        private void OnSkipToEnd(object sender, RoutedEventArgs e) => Hand?.OnSkipToEnd();
    }
}
