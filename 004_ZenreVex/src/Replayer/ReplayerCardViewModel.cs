/*
 * Holds the state of one card in the replayer: its placement rectangle (a WPF Rect), whether it is
 * hidden, and which poker card it is.
 */
namespace ZenreVex.Replayer
{
using global::Common;

using ZenreVex.Poker;

using System.Windows;

public class ReplayerCardViewModel : ObservableObject
{
    private Rect bounds;

    private bool isHidden;

    private Card card;

    public Rect Bounds
    {
        get => this.bounds;
        set => this.bounds = value;
    }

    public bool IsHidden
    {
        get => this.isHidden;
        set => this.isHidden = value;
    }

    public Card Card
    {
        get => this.card;
        set => this.card = value;
    }
}
}
