using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What a hand view shows: the hand, and the player whose cards and result it shows.
    /// </summary>
    public class HandViewProps
    {
        public Hand Hand { get; private set; }

        public string PlayerNickname { get; private set; }

        public static HandViewProps Create(Hand hand)
        {
            return new HandViewProps { Hand = hand };
        }

        public HandViewProps Player(string nickname)
        {
            PlayerNickname = nickname;
            return this;
        }

        public HandViewProps Build()
        {
            return this;
        }
    }

    /// <summary>
    /// A hand in one line: its number and date, the player's position and cards, and the board.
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

            var player = props.PlayerNickname == null ? null : Hand.FindPlayer(props.PlayerNickname);
            if (player != null)
                text.Inlines.Add(new Bold(new Run("  " + player.Nickname + " " + player.Position + (player.IsCardsKnown ? " " + player.PocketCards : null))));

            if (!string.IsNullOrEmpty(Hand.Board))
                text.Inlines.Add(new Run("  " + Hand.Board));

            Child = text;
        }
    }
}
