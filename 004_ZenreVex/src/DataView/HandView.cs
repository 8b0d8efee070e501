using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What a hand view shows: the hand, the player whose cards and result it shows (named, or
    /// found by a provider when not), and the diagram group it was counted in.
    /// </summary>
    public class HandViewProps
    {
        public Hand Hand { get; private set; }

        public string PlayerNickname { get; private set; }

        public IFocusedPlayerProvider FocusedPlayerProvider { get; private set; }

        public FilterGroup FilterGroup { get; private set; }

        public static HandViewProps Create(Hand hand)
        {
            return new HandViewProps { Hand = hand };
        }

        public HandViewProps Player(string nickname)
        {
            PlayerNickname = nickname;
            return this;
        }

        public HandViewProps Player(IFocusedPlayerProvider provider)
        {
            FocusedPlayerProvider = provider;
            return this;
        }

        public HandViewProps Group(FilterGroup group)
        {
            FilterGroup = group;
            return this;
        }

        /// <summary>
        /// A hand view shows no notes, so the note groups are not kept.
        /// </summary>
        public HandViewProps NoteGroups(List<NoteGroup> noteGroups)
        {
            return this;
        }

        /// <summary>
        /// The named player, else the one the provider finds; null when neither gives one.
        /// </summary>
        public PlayerInHand GetPlayer()
        {
            return (PlayerNickname == null ? null : Hand.FindPlayer(PlayerNickname)) ?? FocusedPlayerProvider?.GetFocusedPlayer(Hand);
        }

        public HandViewProps Build()
        {
            return this;
        }
    }

    /// <summary>
    /// A hand in one line: its number and date, the player's position and cards, the board and
    /// the diagram group in its colour. A click opens the hand's plot; it can be dragged into a note.
    /// </summary>
    public class HandView : Border
    {
        public Hand Hand { get; }

        public HandView(Hand hand, string nickname)
            : this(HandViewProps.Create(hand).Player(nickname).Build())
        {
        }

        public HandView(HandViewProps props)
        {
            Hand = props.Hand;
            Padding = new Thickness(4, 2, 4, 2);
            Background = "#FF2C2C2C".ToBrush();

            var text = new TextBlock { Foreground = "White".ToBrush() };
            text.Inlines.Add(new Run("#" + Hand.GameNumber.ToString(CultureInfo.InvariantCulture) + " " + Hand.DatePlayed.ToString("g", CultureInfo.InvariantCulture)));

            var player = props.GetPlayer();
            if (player != null)
                text.Inlines.Add(new Bold(new Run("  " + player.Nickname + " " + player.Position + (player.IsCardsKnown ? " " + player.PocketCards : null))));

            if (!string.IsNullOrEmpty(Hand.Board))
                text.Inlines.Add(new Run("  " + Hand.Board));

            if (props.FilterGroup != null)
                text.Inlines.Add(new Run("  " + props.FilterGroup.Abbreviation) { Foreground = props.FilterGroup.Color.ToBrush() });

            Child = text;

            MouseLeftButtonUp += (sender, e) =>
            {
                HandPlotView.Show(HandPlotInfo.FromHand(Hand), player?.Nickname);
                e.Handled = true;
            };

            // Dragged, the hand can be dropped into a note (NoteBox).
            StartDragEvent.SetEnabled(this, true);
            StartDragEvent.AddDragInitiatedHandler(this, (sender, e) => DragDrop.DoDragDrop(this, new DataObject(typeof(Hand), Hand), DragDropEffects.Copy));
        }
    }
}
