/*
 * Builds lookups and orderings over the Rooms enum: a cached count of rooms other than
 * Unrecognized, an abbreviation-to-room dictionary behind RoomFromAbbreviation and
 * IsRoomAbbreviation, a priority-ordered room sequence, and a comparer with its own priority rule.
 * The count and the dictionary are filled on first access and then reused from static fields.
 * AllSupportedRooms is filled once by the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Common;

using ZenreVex.Common;

// ReSharper disable InconsistentNaming
namespace ZenreVex.Poker
{
    public static class RoomsHelper
    {
        private static int? poker_rooms_count;
        private static Dictionary<string, Rooms> dict;

        /// <summary>
        /// Returns sequence of all poker rooms excluding unrecognized
        /// </summary>
        public static IEnumerable<Rooms> AllRooms => EnumHelper.GetValues<Rooms>().NotEqual(Rooms.Unrecognized);

        /// <summary>
        /// Returns total number of poker rooms
        /// </summary>
        public static int RoomsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (poker_rooms_count = poker_rooms_count ?? AllRooms.Count()).Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        private static Dictionary<string, Rooms> abbreviation_to_room_dictionary()
        {
            // Built from every enum value, Unrecognized included, keyed by ToAbbreviation(). If
            // two values share an abbreviation, ToDictionary throws ArgumentException on first
            // use.
            return dict = dict ?? EnumHelper.GetValues<Rooms>().ToDictionary(x => x.ToAbbreviation(), x => x);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rooms RoomFromAbbreviation(string abbreviation)
        {
            // Unknown abbreviations throw InvalidOperationException rather than mapping to
            // Unrecognized, and a null abbreviation makes TryGetValue throw ArgumentNullException.
            if (!abbreviation_to_room_dictionary().TryGetValue(abbreviation, out Rooms result))
            {
                throw new InvalidOperationException($"Room with abbreviation {abbreviation} not found");
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRoomAbbreviation([CanBeNull] string abbreviation)
        {
            // Dictionary.ContainsKey throws on a null key, so null is answered here.
            if (abbreviation == null) return false;

            return abbreviation_to_room_dictionary().ContainsKey(abbreviation);
        }

#region Priority

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static IEnumerable<Rooms> RoomsSortedByPriority()
        {
            var highPriorityRooms = new List<Rooms>();
            // High rooms keep the order EnumHelper.GetValues yields them in. Rooms whose priority
            // is neither High nor Low are left out of the result.
            foreach (Rooms r in EnumHelper.GetValues<Rooms>().Where(x => x.Priority() == RoomsPriority.High))
            {
                highPriorityRooms.Add(r);
            }

            var lowPriorityRooms = new List<Rooms>();
            foreach (Rooms r in EnumHelper.GetValues<Rooms>().Where(x => x.Priority() == RoomsPriority.Low))
            {
                lowPriorityRooms.Add(r);
            }

            lowPriorityRooms.SortBy(x => x.FullName());

            // Union drops duplicates and keeps first-seen order, so all High rooms come before the
            // Low ones.
            return highPriorityRooms.Union(lowPriorityRooms);
        }

#endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RoomsHelper()
        {
            // Uses the same filter as AllRooms, but builds the list once when the class is first
            // used.
            AllSupportedRooms = EnumHelper.GetValues<Rooms>().Where(x => x != Rooms.Unrecognized).ToList();
        }

        public static List<Rooms> AllSupportedRooms;
    }

    public class RoomsPriorityComparer : IComparer<Rooms>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(Rooms x, Rooms y)
        {
            // Unrecognized ranks below every other room, so it comes first in an ascending sort.
            if (x == y) return 0;
            if (x == Rooms.Unrecognized) return -1;
            if (y == Rooms.Unrecognized) return 1;

            RoomsPriority priorityX = x.Priority();
            RoomsPriority priorityY = y.Priority();
            if (priorityX != priorityY)
            {
                // The sign is negated, so the priority with the larger enum value ranks lower and
                // sorts first in ascending order.
                return -priorityX.CompareTo(priorityY);
            }

            if (priorityX == RoomsPriority.High)
            {
                // Within High, PokerStars ranks above every other room and sorts last in ascending
                // order; the other High rooms compare in reverse enum order.
                if (x == Rooms.PokerStars)
                {
                    return 1;
                }

                if (y == Rooms.PokerStars)
                {
                    return -1;
                }

                return -x.CompareTo(y);
            }

            // Low rooms compare by FullName in reverse ordinal order, so a name starting with B
            // ranks below one starting with A.
            return -string.Compare(x.FullName(), y.FullName(), StringComparison.Ordinal);
        }
    }
}
