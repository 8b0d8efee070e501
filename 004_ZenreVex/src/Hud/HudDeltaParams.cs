using System;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What a HUD panel's saved offset belongs to: the room, the table size, the kind of game, the
    /// seat (0 for the showdown board) and the panel's id in its page; replayer and showdown panels
    /// keep offsets of their own.
    /// </summary>
    [ProtoContract]
    public class HudDeltaParams : IEquatable<HudDeltaParams>
    {
        [ProtoMember(1)]
        public Rooms Room;

        [ProtoMember(2)]
        public int TableSize;

        [ProtoMember(3)]
        public bool IsTourney;

        [ProtoMember(4)]
        public bool IsZoom;

        [ProtoMember(5)]
        public int SeatNmb;

        [ProtoMember(6)]
        public Guid IdInPage;

        [ProtoMember(7)]
        public bool IsReplayer;

        [ProtoMember(8)]
        public bool IsShowdown;

        public HudDeltaParams()
        {
        }

        public HudDeltaParams(Rooms room, int tableSize, GameTypeInHand gameType, int seatNmb, Guid idInPage, bool isReplayer, bool isShowdown = false)
        {
            Room = room;
            TableSize = tableSize;
            IsTourney = gameType?.IsTourney ?? false;
            IsZoom = gameType?.IsZoom ?? false;
            SeatNmb = seatNmb;
            IdInPage = idInPage;
            IsReplayer = isReplayer;
            IsShowdown = isShowdown;
        }

        public bool EqualsIgnoringIsReplayer(HudDeltaParams other)
        {
            return other != null && Room == other.Room && TableSize == other.TableSize && IsTourney == other.IsTourney &&
                   IsZoom == other.IsZoom && SeatNmb == other.SeatNmb && IdInPage == other.IdInPage && IsShowdown == other.IsShowdown;
        }

        public bool Equals(HudDeltaParams other)
        {
            return EqualsIgnoringIsReplayer(other) && IsReplayer == other.IsReplayer;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HudDeltaParams);
        }

        public override int GetHashCode()
        {
            return ((int)Room * 397 ^ TableSize * 31 ^ SeatNmb) ^ IdInPage.GetHashCode();
        }
    }
}
