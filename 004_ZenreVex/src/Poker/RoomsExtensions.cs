using System;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Room properties kept in the attributes of Rooms.
    /// </summary>
    public static class RoomsExtensions
    {
        public static string ToAbbreviation(this Rooms room)
        {
            return room.GetAttribute<AbbreviationAttribute>()?.Abbreviation;
        }

        public static string FullName(this Rooms room)
        {
            return room.GetAttribute<NameAttribute>()?.Name;
        }

        /// <summary>
        /// Window class of the room's table windows; null when the room names none.
        /// </summary>
        public static string GetClassName(this Rooms room)
        {
            return room.GetAttribute<ClassNameAttribute>()?.ClassName;
        }

        /// <summary>
        /// Supported rooms come first; rooms reached only through converters are low priority.
        /// </summary>
        public static RoomsPriority Priority(this Rooms room)
        {
            return room.GetAttribute<SupportedAttribute>() != null ? RoomsPriority.High : RoomsPriority.Low;
        }

        /// <summary>
        /// What the room calls its fast-fold tables; "Fast" where it names them otherwise.
        /// </summary>
        public static string GetZoomName(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars: return "Zoom";
                case Rooms.PartyPoker: return "Fastforward";
                case Rooms.GGNet: return "Rush & Cash";
                case Rooms.Pacific: return "Snap";
                default: return "Fast";
            }
        }

        private static TAttribute GetAttribute<TAttribute>(this Rooms room) where TAttribute : Attribute
        {
            var field = typeof(Rooms).GetField(room.ToString());
            return field == null ? null : (TAttribute)Attribute.GetCustomAttribute(field, typeof(TAttribute));
        }
    }
}
