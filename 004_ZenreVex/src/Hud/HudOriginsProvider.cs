using System;
using System.Windows;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Where a seat's HUD stands before the user moves it, as fractions of the table's size.
    /// </summary>
    public static class HudOriginsProvider
    {
        /// <summary>
        /// Seats go clockwise round an ellipse from the top, seat 1 first; seat 0 (the showdown
        /// board) is the centre.
        /// </summary>
        public static Point GetOrigin(int seatNmb, int tableSize)
        {
            if (seatNmb <= 0 || tableSize <= 0)
                return new Point(0.5, 0.5);

            var angle = 2 * Math.PI * (seatNmb - 1) / tableSize;
            return new Point(0.5 + 0.4 * Math.Sin(angle), 0.5 - 0.4 * Math.Cos(angle));
        }
    }
}
