using System.Windows;
using ZenreVex.Entities;

namespace ZenreVex.Hud.Helpers
{
    public static class HudScaleHelper
    {
        /// <summary>
        /// The HUD's area over a table's client area: the client area itself, unscaled, with no gap
        /// around it (no setting gives either).
        /// </summary>
        public static HudTableArea GetHudTableArea(Rect tableClientArea)
        {
            return new HudTableArea { PrescaledArea = tableClientArea, ScaleX = 1, ScaleY = 1 };
        }
    }
}
