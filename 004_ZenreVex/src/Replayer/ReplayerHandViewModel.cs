/*
 * Replays a processed hand by turning its streets into a flat list of steps: a deal step per
 * street after preflop, one step per action, and a final showdown step. ShowState recomputes the
 * whole table from scratch for any prefix of that list. Navigation moves the position forward,
 * back, to a street, to the start or to the end, then starts seat animations on the new state.
 * Moving forward sends bets to the pot before the state is recomputed. Seats are placed once round
 * an ellipse when the hand is loaded, and StateUpdated fires after each recomputation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A processed hand replayed step by step: each step is an action, or the deal of a street
    /// that moves the bets into the pot, and the last step pays the winners.
    /// </summary>
    public class ReplayerHandViewModel : ObservableObject, IReplayerHandNavigationObserver, IReplayerHandNavigationStateProvider
    {
        /// <summary>
        /// Built once in the constructor; its count is the highest valid position.
        /// </summary>
        private readonly List<Step> _steps = new List<Step>();
        /// <summary>
        /// The number of steps already applied, from 0 to _steps.Count; the next step to run is
        /// _steps[_position].
        /// </summary>
        private int _position;
        private double _pot;
        private Streets _currentStreet;

        public event Action StateUpdated;

        public ReplayerHandViewModel(Hand hand, ReplayerProfile replayerProfile)
        {
            Hand = hand;
            ReplayerSize = new Size(800, 560);
            PotChipsStartPoint = new Point(ReplayerSize.Width / 2, ReplayerSize.Height / 2);

            // Preflop gets no deal step, so position 0 is the start of preflop with blinds posted.
            foreach (StreetData streetData in hand.StreetDatas)
            {
                if (streetData.Street != Streets.Preflop)
                    _steps.Add(new Step { Street = streetData });
                _steps.AddRange(streetData.Actions.Select(x => new Step { Action = x }));
            }
            _steps.Add(new Step { IsShowdown = true });

            // Seat numbers above TableSize still fit on the ellipse. With no players and no table
            // size the value is 1, so the seat angle never divides by zero.
            int tableSize = Math.Max(hand.TableSize, hand.Players.Count == 0 ? 1 : hand.Players.Max(x => x.SeatNmb));
            foreach (PlayerInHand player in hand.Players)
                Seats.Add(CreateSeat(player, replayerProfile, tableSize));

            // The start shows the blinds as bets; animating the seats that have a bet puts their
            // chips on the table when the hand loads.
            ShowState(0);
            foreach (ReplayerSeatViewModel seat in Seats.Where(x => x.BetAmount > 0))
                seat.AnimateChips();
        }

        public Hand Hand { get; }

        /// <summary>
        /// The size of the drawn table; the HUD over the replayer follows it.
        /// </summary>
        public Size ReplayerSize { get; }

        /// <summary>
        /// The middle of the table, where the pot's chips lie.
        /// </summary>
        public Point PotChipsStartPoint { get; }

        public ObservableCollection<ReplayerSeatViewModel> Seats { get; } = new ObservableCollection<ReplayerSeatViewModel>();

        public ObservableCollection<ReplayerCardViewModel> BoardCards { get; } = new ObservableCollection<ReplayerCardViewModel>();

        /// <summary>
        /// The seats paid at the end of the hand.
        /// </summary>
        public ObservableCollection<ReplayerSeatViewModel> WinnersViewModels { get; } = new ObservableCollection<ReplayerSeatViewModel>();

        /// <summary>
        /// The chips collected from the streets before the current one.
        /// </summary>
        public double Pot
        {
            get { return _pot; }
            private set { _pot = value; RaisePropertyChanged(); }
        }

        public Streets CurrentStreet
        {
            get { return _currentStreet; }
            private set { _currentStreet = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// A hand with no streets counts as preflop.
        /// </summary>
        public Streets LastStreet => Hand.StreetDatas.Count == 0 ? Streets.Preflop : Hand.StreetDatas.Last().Street;

        public bool IsNextActionAvailable => _position < _steps.Count;

        public bool IsPreviousActionAvailable => _position > 0;

        public ReplayerSeatViewModel GetSeat(string nickname)
        {
            return Seats.FirstOrDefault(x => x.Nickname == nickname);
        }

        public void OnNextAction()
        {
            if (!IsNextActionAvailable) return;

            Step step = _steps[_position];
            // Bets are sent to the pot before ShowState zeroes them for the new street, so the
            // animation starts from the old bets.
            if (step.Street != null)
            {
                foreach (ReplayerSeatViewModel seat in Seats.Where(x => x.BetAmount > 0))
                    seat.AnimateChipsToPot(PotChipsStartPoint);
            }

            ShowState(_position + 1);

            if (step.Action != null)
            {
                // The acting seat's new chips are shown by its animation, which adds them to the bet.
                ReplayerSeatViewModel seat = GetSeat(step.Action.Nickname);
                double amount = step.Action.AmountInvestedByAction;
                seat.BetAmount -= amount;
                seat.ChipsAmount -= amount;
                seat.AnimateAction(step.Action.Type, amount);
            }
            else if (step.IsShowdown)
            {
                // Each winner's chips are its net result: its end stack minus its start stack.
                foreach (ReplayerSeatViewModel winner in WinnersViewModels)
                    winner.AnimateChipsToWinner(winner.Player.StacksizeOnHandsEnd - winner.Player.InitialStacksize);
            }
        }

        public void OnPreviousAction()
        {
            if (!IsPreviousActionAvailable) return;

            // The step undone is the last one applied. The state is set first, and the animation
            // then plays backwards over it.
            Step step = _steps[_position - 1];
            ShowState(_position - 1);

            if (step.Action != null)
                GetSeat(step.Action.Nickname).AnimateActionBack(step.Action.Type, step.Action.AmountInvestedByAction);
            else if (step.Street != null)
            {
                foreach (ReplayerSeatViewModel seat in Seats.Where(x => x.BetAmount > 0))
                    seat.AnimateChipsToPotBack(PotChipsStartPoint);
            }
        }

        /// <summary>
        /// Shows the start of the street: its cards dealt, no action taken on it yet.
        /// </summary>
        public void OnSwitchStreet(Streets street)
        {
            // Finds the street's deal step; index + 1 is just after the deal, so a flop deal at
            // index 4 shows state 5. Preflop, or a street the hand never reached, goes to the
            // start.
            int index = _steps.FindIndex(x => x.Street?.Street == street);
            ShowState(street == Streets.Preflop || index < 0 ? 0 : index + 1);
        }

        public void OnReset()
        {
            ShowState(0);
        }

        public void OnSkipToEnd()
        {
            // With all steps applied, the state is finished: stacks take their end values and
            // winners are listed.
            ShowState(_steps.Count);
        }

        /// <summary>
        /// Sets every seat, the board and the pot as they stand after the first count steps.
        /// </summary>
        private void ShowState(int count)
        {
            // Recomputing from the steps, rather than applying a change, lets every navigation
            // jump to any position.
            _position = count;
            List<Step> done = _steps.Take(count).ToList();
            bool isFinished = count == _steps.Count;
            // The current street is the last one dealt among the applied steps; if none has been
            // dealt, it is preflop.
            StreetData street = done.LastOrDefault(x => x.Street != null)?.Street;
            CurrentStreet = street?.Street ?? Streets.Preflop;

            BoardCards.Clear();
            // The board is rebuilt from every dealt street, so going back removes cards as well.
            foreach (Step deal in done.Where(x => x.Street != null))
                foreach (Card card in deal.Street.StreetBoardCards ?? new List<Card>())
                    BoardCards.Add(new ReplayerCardViewModel { Card = card });

            double pot = 0;
            foreach (ReplayerSeatViewModel seat in Seats)
            {
                PlayerInHand player = seat.Player;
                // Blinds count as invested for the whole hand, but as a bet only on preflop.
                double blinds = player.PostedSmallBlindAmount + player.PostedBigBlindAmount;
                List<ActionInHand> actions = done.Where(x => x.Action != null && x.Action.Nickname == player.Nickname).Select(x => x.Action).ToList();
                List<ActionInHand> streetActions = actions.Where(x => x.Street == CurrentStreet).ToList();
                // For example, with ante 0.5, blinds 1 and preflop actions of 3: invested is 4.5
                // and the bet is 4, so 0.5 goes to the pot. Once the flop is dealt and before
                // anyone acts on it, the bet is 0 and all 4.5 counts in the pot.
                double invested = player.PostedAnteAmount + blinds + actions.Sum(x => x.AmountInvestedByAction);
                double bet = (CurrentStreet == Streets.Preflop ? blinds : 0) + streetActions.Sum(x => x.AmountInvestedByAction);

                seat.IsFolded = actions.Any(x => x.Type == ActionTypes.Fold);
                seat.LastAction = streetActions.LastOrDefault()?.Type;
                // At the end the stored final stack replaces the computed one, which would leave
                // out winnings.
                seat.Stacksize = isFinished ? player.StacksizeOnHandsEnd : (player.InitialStacksize - invested).Rounded(2);
                // At the end no bets remain and the pot is 0; the showdown step's animation shows
                // the winnings.
                seat.BetAmount = seat.ChipsAmount = isFinished ? 0 : bet.Rounded(2);
                seat.IsCardsHidden = !seat.IsFolded && seat.HiddenCards.Count > 0;
                seat.IsCardsVisible = !seat.IsFolded && seat.VisibleCards.Count > 0;
                pot += invested - seat.BetAmount;
            }
            Pot = isFinished ? 0 : pot.Rounded(2);

            // Only an action step names a seat to act, so before a deal or the showdown no seat is
            // active.
            string nextToAct = count < _steps.Count ? _steps[count].Action?.Nickname : null;
            foreach (ReplayerSeatViewModel seat in Seats)
                seat.IsActive = seat.Nickname == nextToAct;

            WinnersViewModels.Clear();
            // Winners are listed only in the finished state, and OnNextAction's showdown step
            // reads them after ShowState.
            if (isFinished)
                foreach (ReplayerSeatViewModel seat in Seats.Where(x => x.Player.IsWinner))
                    WinnersViewModels.Add(seat);

            StateUpdated?.Invoke();
        }

        /// <summary>
        /// Seats go round an ellipse by seat number; the bet lies between the seat and the pot.
        /// </summary>
        private ReplayerSeatViewModel CreateSeat(PlayerInHand player, ReplayerProfile replayerProfile, int tableSize)
        {
            // WPF's y axis points down, so seat 1 at π/2 sits below the middle and the seats go
            // round clockwise on screen; seat 4 of 6 lands at 3π/2, straight above. The radii are
            // 0.4 of the width and 0.38 of the height, 320 and 212.8 at 800 × 560.
            double angle = Math.PI / 2 + 2 * Math.PI * (player.SeatNmb - 1) / tableSize;
            var center = new Point(PotChipsStartPoint.X + 0.4 * ReplayerSize.Width * Math.Cos(angle), PotChipsStartPoint.Y + 0.38 * ReplayerSize.Height * Math.Sin(angle));
            // The seat box is 120 × 60 around its point, and its chips lie 40% of the way from the
            // seat to the pot.
            var seat = new ReplayerSeatViewModel(player, this, replayerProfile)
            {
                SeatBounds = new Rect(center.X - 60, center.Y - 30, 120, 60),
                ChipsLeftBottomCorner = new Point(center.X + 0.4 * (PotChipsStartPoint.X - center.X), center.Y + 0.4 * (PotChipsStartPoint.Y - center.Y))
            };

            // Known cards are shown face up; unknown ones get face-down backs, four for Omaha and
            // two otherwise.
            if (player.PocketCards != null)
                foreach (Card card in player.PocketCards.Cards)
                    seat.VisibleCards.Add(new ReplayerCardViewModel { Card = card });
            else
                for (int i = 0; i < (Hand.IsOmaha ? 4 : 2); i++)
                    seat.HiddenCards.Add(new ReplayerCardViewModel { IsHidden = true });
            return seat;
        }

        /// <summary>
        /// The constructor sets exactly one of the three fields on each step.
        /// </summary>
        private class Step
        {
            public ActionInHand Action;
            public StreetData Street;
            public bool IsShowdown;
        }
    }
}
