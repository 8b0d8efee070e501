namespace ZenreVex.Hud
{
    using System;
    using System.Linq;

    using ZenreVex.Common;
    using ZenreVex.Poker;

    public static class SideSoftwareExtensions
    {
        /// <summary>
        /// Caption tools read the table window's caption: they send the window handle in hex,
        /// amounts in cents and the hero's name.
        /// </summary>
        public static bool IsCaption(this SideSoftware sideSoftware)
        {
            return sideSoftware.ToString().Contains("Caption");
        }

        public static bool IsPacific(this SideSoftware sideSoftware)
        {
            return sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.PacificCaption2;
        }

        /// <summary>
        /// The capitals of the name, for log lines: PartyCaption gives PC.
        /// </summary>
        public static string ToAbbr(this SideSoftware sideSoftware)
        {
            return new string(sideSoftware.ToString().Where(char.IsUpper).ToArray());
        }

        /// <summary>
        /// The room whose SideSoftware attribute names this tool; Unrecognized when none does.
        /// </summary>
        public static Rooms ToRoom(this SideSoftware sideSoftware)
        {
            foreach (Rooms room in Enum.GetValues(typeof(Rooms)))
            {
                var field = typeof(Rooms).GetField(room.ToString());
                var attribute = (SideSoftwareAttribute)Attribute.GetCustomAttribute(field, typeof(SideSoftwareAttribute));
                if (attribute != null && attribute.SideSoftware.Contains(sideSoftware))
                    return room;
            }

            return Rooms.Unrecognized;
        }
    }
}
