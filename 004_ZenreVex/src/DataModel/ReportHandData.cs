/*
 * Keeps one row per player per hand for reports, built from a parsed Hand and its PlayerInHand and
 * stored with protobuf. FromPlayerInHand copies the table facts and the player's actions, converts
 * amounts to cents and big blinds, and works out the other non-regular players: how many there
 * are, their positions merged into one value, and their highest VPIP. CompareTo gives the order
 * the rows are sorted in.
 */
using System;
using System.Linq;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand of a player as reports read it: the table, his seat and actions, and his result.
    /// Ordered by date, then by hand id, then by the player's position (the rows of an alias's
    /// accounts in one hand stay apart).
    /// </summary>
    [ProtoContract]
    public class ReportHandData : IComparable<ReportHandData>
    {
        [ProtoMember(1)] public int HandId;
        [ProtoMember(2)] public DateTime Date;
        [ProtoMember(3)] public bool IsTourney;
        /// <summary>
        /// Zero when the hand has no tournament info.
        /// </summary>
        [ProtoMember(4)] public long TournamentId;
        [ProtoMember(5)] public Rooms Room;
        [ProtoMember(6)] public Currencies Currency;
        /// <summary>
        /// In cents (or chips times 100), as InitialStackSize.
        /// </summary>
        [ProtoMember(7)] public int BBAmount;
        /// <summary>
        /// Tournament rows keep the big blind in chips; cash rows keep it in the relevant currency.
        /// </summary>
        [ProtoMember(8)] public double BbAmountInDollarsOrChips;
        [ProtoMember(9)] public bool IsZoom;
        [ProtoMember(10)] public bool IsCap;
        [ProtoMember(11)] public bool IsLimit;
        [ProtoMember(12)] public bool IsPotLimit;
        [ProtoMember(13)] public bool IsOmaha;
        [ProtoMember(14)] public int TableSize;
        [ProtoMember(15)] public int InitialPlayersCount;
        [ProtoMember(16)] public double InitialStackSize;
        [ProtoMember(17)] public Positions Position;
        [ProtoMember(18)] public Positions? PositionOfFirstRaiser;
        [ProtoMember(19)] public bool IsInPositionFlop;
        [ProtoMember(20)] public bool IsOutOfPositionFlop;
        [ProtoMember(21)] public int FishCount;
        /// <summary>
        /// The other non-regular players' positions combined by bitwise OR, starting from zero, so
        /// a hand with none gives 0.
        /// </summary>
        [ProtoMember(22)] public Positions FishPositions;
        /// <summary>
        /// Zero when there are no such players, and any player whose base stats can't be found
        /// counts as 0.
        /// </summary>
        [ProtoMember(23)] public double MaxFishVpip;
        [ProtoMember(24)] public bool WentToSd;
        [ProtoMember(25)] public bool HasStraddle;
        /// <summary>
        /// Null when the player has no Hold'em pocket cards.
        /// </summary>
        [ProtoMember(26)] public int? HoleCardsCellNmb;
        [ProtoMember(27)] public double AmountWon;
        /// <summary>
        /// Won amount divided by the big blind, e.g. 5 won at a 0.5 blind gives 10; zero when the
        /// big blind is not positive.
        /// </summary>
        [ProtoMember(28)] public double AmountWonInBB;
        [ProtoMember(29)] public double AllInEvDiff;
        [ProtoMember(30)] public PreflopActionFacing PreflopActionFacing;
        [ProtoMember(31)] public PreflopActionRows PreflopActionRow;
        [ProtoMember(32)] public PostflopActionRows FlopActionRow;
        [ProtoMember(33)] public PostflopActionRows TurnActionRow;
        [ProtoMember(34)] public PostflopActionRows RiverActionRow;
        [ProtoMember(35)] public Streets? AllInStreet;
        [ProtoMember(36)] public Streets LastStreet;
        /// <summary>
        /// Counts every player who saw the flop, this player included.
        /// </summary>
        [ProtoMember(37)] public int PlayersCountOnFlop;
        [ProtoMember(38)] public Streets LastActionStreet;
        [ProtoMember(39)] public bool IsWinner;

        public bool IsRegularTable => !IsZoom && !IsCap;

        public static ReportHandData FromPlayerInHand(Hand hand, PlayerInHand player)
        {
            // Every player not marked regular except the one the row is for.
            var fishes = hand.Players.Where(x => !x.IsReg && x != player).ToList();
            // When no base-stats repository is registered, every VPIP below falls back to 0.
            var baseStats = global::Common.Workflow.Get<Database.PlayersBaseStatsRepository>();
            // BBAmount is the blind times 100 rounded, e.g. 0.25 becomes 25, while
            // InitialStackSize is scaled by 100 without rounding.
            return new ReportHandData
            {
                HandId = hand.IdInDatabase,
                Date = hand.DatePlayed,
                IsTourney = hand.IsTourney,
                TournamentId = hand.TournamentInfo?.TournamentId ?? 0,
                Room = hand.Room,
                Currency = hand.Currency,
                BBAmount = (int)System.Math.Round(hand.BBAmount * 100),
                BbAmountInDollarsOrChips = hand.IsTourney ? hand.BBAmount : hand.BBAmountInRelevantCurrency,
                IsZoom = hand.IsZoom,
                IsCap = hand.IsCap,
                IsLimit = hand.IsLimit,
                IsPotLimit = hand.IsPotLimit,
                IsOmaha = hand.IsOmaha,
                TableSize = hand.TableSize,
                InitialPlayersCount = hand.Players.Count,
                InitialStackSize = player.InitialStacksize * 100,
                Position = player.Position,
                PositionOfFirstRaiser = hand.PositionOfFirstRaiser,
                IsInPositionFlop = player.IsInPositionFlop,
                IsOutOfPositionFlop = player.IsOutOfPositionFlop,
                FishCount = fishes.Count,
                FishPositions = fishes.Aggregate((Positions)0, (x, y) => x | y.Position),
                MaxFishVpip = fishes.Select(x => baseStats?.Get(x.Nickname, hand.Room)?.Vpip ?? 0).DefaultIfEmpty().Max(),
                WentToSd = player.WentToSd,
                HasStraddle = hand.HasStraddle,
                HoleCardsCellNmb = player.PocketCardsHoldem?.GetPreflopCellNmb(),
                AmountWon = player.AmountWonInHand,
                AmountWonInBB = hand.BBAmount > 0 ? player.AmountWonInHand / hand.BBAmount : 0,
                AllInEvDiff = player.AllInEvDiff,
                PreflopActionFacing = player.PreflopActionFacing,
                PreflopActionRow = player.PreflopActionRow,
                FlopActionRow = player.FlopActionRow,
                TurnActionRow = player.TurnActionRow,
                RiverActionRow = player.RiverActionRow,
                AllInStreet = player.AllinStreet,
                LastStreet = hand.LastStreet,
                PlayersCountOnFlop = hand.Players.Count(x => x.SawFlop),
                LastActionStreet = player.LastActionStreet,
                IsWinner = player.IsWinner
            };
        }

        public int CompareTo(ReportHandData other)
        {
            int byDate = Date.CompareTo(other.Date);
            // Rows with the same date are told apart by hand id.
            int byHand = byDate != 0 ? byDate : HandId.CompareTo(other.HandId);
            // Two rows of one hand, such as an alias's two accounts at the table, differ by
            // position; equal date, hand and position give 0.
            return byHand != 0 ? byHand : Position.CompareTo(other.Position);
        }
    }
}
