/*
 * Computes where each seat's HUD is drawn inside a table window, and keeps it inside the allowed
 * area. GetPosition scales a seat origin to the window size, adds the area gap and the stored user
 * delta, and checks the result with IsInVisibleArea. That check relies on GetHudAreaSize.
 * GetDeltaToHitVisibleArea gives the shift needed to clamp a point back into the area.
 */
using Common;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Maintains HUD positioning on the screen
    /// </summary>
    public class HudDeltaHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetPosition(HudDeltaParams pars, Size tableWindowAreSize, double hudAreaGapX, double hudAreaGapY)
        {
            // Deltas are fractions of the window size and are scaled by its width and height
            // below.
            var delta = ConfigHudDeltas.I.GetDelta(pars);

            // PokerMaster tables take origins from their own config. Every other room uses
            // HudOriginsProvider.
            var origin = pars.Room == ZenreVex.Poker.Rooms.PokerMaster
                ? PokerMaster.ConfigPokerMaster.I.GetHudOrigin(pars.TableSize, pars.SeatNmb)
                : HudOriginsProvider.GetOrigin(pars.SeatNmb, pars.TableSize);

            // For example, if the origin scales to X = 400 in an 800-wide window, with gap 10 and
            // delta.X 0.05, the result is 400 + 10 + 40 = 450.
            var newHudPoint = origin.Scale(tableWindowAreSize.Width, tableWindowAreSize.Height)
                                    .Shift(hudAreaGapX, hudAreaGapY)
                                    .Shift(delta.X * tableWindowAreSize.Width, delta.Y * tableWindowAreSize.Height);

            var wasInVisibleAreaPreviously = IsInVisibleArea(newHudPoint, tableWindowAreSize, hudAreaGapX, hudAreaGapY);

            // When the delta pushes the HUD out of the area, the default spot is used instead.
            // Every stored user delta matching pars is deleted and saved, so it does not apply
            // again.
            if (!wasInVisibleAreaPreviously)
            {
                newHudPoint = origin.Scale(tableWindowAreSize.Width, tableWindowAreSize.Height)
                                    .Shift(hudAreaGapX, hudAreaGapY);

                ConfigHudDeltas.I.HudUserDeltas.RemoveAll(x => x.Hits(pars));
                ConfigHudDeltas.I.Save();
            }

            return newHudPoint;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInVisibleArea(Point point, Size tableWindowAreaSize, double hudAreaGapX, double hudAreaGapY)
        {
            var hudAreaSize = GetHudAreaSize(tableWindowAreaSize, hudAreaGapX, hudAreaGapY);
            // Bounds are inclusive. With width 800 and gap 10, X from 0 to 820 counts as visible.
            return point.X >= 0 && point.X <= hudAreaSize.Width && point.Y >= 0 && point.Y <= hudAreaSize.Height;
        }

        /// <param name="hudAreaGapX">Horizontal gap between table window borders and area where HUD could be displayed</param>
        /// <param name="hudAreaGapY">Vertical gap between table window borders and area where HUD could be displayed</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size GetHudAreaSize(Size tableWindowAreaSize, double hudAreaGapX, double hudAreaGapY)
        {
            // The gap is added on both sides, so each dimension grows by twice the gap.
            return new Size(tableWindowAreaSize.Width + 2 * hudAreaGapX, tableWindowAreaSize.Height + 2 * hudAreaGapY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetDeltaToHitVisibleArea(Point position, Size hudAreaSize)
        {
            // Each coordinate is clamped to the range from 0 to the area size. The returned shift
            // is zero for a point already inside. For example, X = -15 gives +15, and X = 850 in
            // an 820-wide area gives -30.
            var correctedPosition = new Point(Math.Max(0, Math.Min(position.X, hudAreaSize.Width)),
                                               Math.Max(0, Math.Min(position.Y, hudAreaSize.Height)));

            return new Point(correctedPosition.X - position.X, correctedPosition.Y - position.Y);
        }
    }
}
