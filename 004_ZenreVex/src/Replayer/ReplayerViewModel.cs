/*
 * Holds the replayer's hand list, built once from the parsed hands and the hero's name, and the
 * hand being replayed. Selecting an item builds that hand's view model with the shared profile.
 * The previous and next commands, called by the view through IReplayerHandListNavigationObserver,
 * move the selection one place in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer.Helpers;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer: a list of hands and the one being replayed.
    /// </summary>
    public class ReplayerViewModel : ObservableObject, IReplayerHandListNavigationObserver, IReplayerHandListNavigationStateProvider
    {
        private ReplayerHandListItem _selectedHand;
        private ReplayerHandViewModel _currentHand;

        public ReplayerViewModel(IEnumerable<Hand> hands, string heroname, ReplayerProfile replayerProfile = null)
        {
            // Without a profile the default chip set is used, and this one profile goes to every
            // hand view model built later.
            ReplayerProfile = replayerProfile ?? ReplayerProfile.Default;
            Hands = ReplayerHandListItemHelper.Convert(hands, heroname).ToList();
            SelectedHand = Hands.FirstOrDefault();
        }

        public ReplayerProfile ReplayerProfile { get; }

        public List<ReplayerHandListItem> Hands { get; }

        /// <summary>
        /// Choosing a hand starts its replay from the beginning.
        /// </summary>
        public ReplayerHandListItem SelectedHand
        {
            get { return _selectedHand; }
            set
            {
                _selectedHand = value;
                RaisePropertyChanged();
                // A new hand view model is built on each assignment, even of the same item, so
                // reselecting restarts the hand; null clears the table.
                CurrentHand = value == null ? null : new ReplayerHandViewModel(value.Hand, ReplayerProfile);
            }
        }

        public ReplayerHandViewModel CurrentHand
        {
            get { return _currentHand; }
            private set { _currentHand = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Compares the selection's index with the last index: with three hands and the third
        /// selected, 2 &lt; 2 is false.
        /// </summary>
        public bool IsNextHandAvailable => Hands.IndexOf(SelectedHand) < Hands.Count - 1;

        public bool IsPreviousHandAvailable => Hands.IndexOf(SelectedHand) > 0;

        public void OnPreviousHand()
        {
            if (IsPreviousHandAvailable)
                SelectedHand = Hands[Hands.IndexOf(SelectedHand) - 1];
        }

        public void OnNextHand()
        {
            if (IsNextHandAvailable)
                SelectedHand = Hands[Hands.IndexOf(SelectedHand) + 1];
        }
    }
}
