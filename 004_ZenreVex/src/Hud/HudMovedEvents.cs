using System.Windows;
using Microsoft.Practices.Prism.Events;
using ZenreVex.DataView;
using ZenreVex.Hud.Controls;

namespace ZenreVex.Hud
{
    /// <summary>
    /// A HUD panel was dragged; Delta is a fraction of the table's prescaled client area, so
    /// panels on tables of other sizes follow in proportion and the offset is saved.
    /// </summary>
    public class StatPageItemMovedInHud : CompositePresentationEvent<StatPageItemMovedInHudEventArgs>
    {
    }

    public class StatPageItemMovedInHudEventArgs
    {
        public StatPageItemViewLogical StatPageItemViewLogical;

        public Point Delta;
    }

    public class HudMenuMoved : CompositePresentationEvent<HudMenuMovedEventArgs>
    {
    }

    public class HudMenuMovedEventArgs
    {
        public HudMenuLogical HudMenuLogical;

        public Point Delta;
    }

    public class ShowdownBoardViewMoved : CompositePresentationEvent<ShowdownBoardViewMovedEventArgs>
    {
    }

    public class ShowdownBoardViewMovedEventArgs
    {
        public ShowdownHudBoardViewLogical ViewLogical;

        public Point Delta;
    }

    public class ShowdownSeatViewMoved : CompositePresentationEvent<ShowdownSeatViewMovedEventArgs>
    {
    }

    public class ShowdownSeatViewMovedEventArgs
    {
        public ShowdownHudSeatViewLogical ViewLogical;

        public Point Delta;
    }
}
