using System;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// The table, stakes and hero of a live hand: what stays the same from frame to frame.
    /// </summary>
    public class HandInfo : IEquatable<HandInfo>
    {
        public Rooms Room;
        public long GameNumber;
        public string TableName;
        public int TableSize;
        public DateTime StartDate;
        public Currencies Currency;

        public bool IsOmaha;
        public bool IsTourney;
        public bool IsPotLimit;

        public double SBAmount;
        public double BBAmount;
        public double Ante;
        public double Straddle;

        public bool HasHero;
        public string Heroname;

        public bool HasStraddle => Straddle > 0;

        public bool HasAnte => Ante > 0;

        /// <summary>
        /// The biggest forced bet preflop: the straddle when there is one, else the big blind.
        /// </summary>
        public double MaxBlindAmount => HasStraddle ? Straddle : BBAmount;

        public double MinBet => BBAmount;

        public HandInfo Clone()
        {
            return (HandInfo)MemberwiseClone();
        }

        public static HandInfo FromHand(Hand hand)
        {
            return new HandInfo
            {
                Room = hand.Room,
                GameNumber = hand.GameNumber,
                TableName = hand.TableName,
                TableSize = hand.TableSize,
                StartDate = hand.DatePlayed,
                Currency = hand.Currency,
                IsOmaha = hand.IsOmaha,
                IsTourney = hand.IsTourney,
                IsPotLimit = hand.IsPotLimit,
                SBAmount = hand.SBAmount,
                BBAmount = hand.BBAmount,
                Ante = hand.Ante,
                Straddle = hand.Straddle,
                HasHero = hand.HasHero,
                Heroname = hand.Heroname
            };
        }

        /// <summary>
        /// A hand with this table and stakes and no players or streets yet.
        /// </summary>
        public Hand ToHand()
        {
            return new Hand
            {
                Room = Room,
                GameNumber = GameNumber,
                TableName = TableName,
                TableSize = TableSize,
                DatePlayed = StartDate,
                Currency = Currency,
                IsOmaha = IsOmaha,
                IsTourney = IsTourney,
                IsPotLimit = IsPotLimit,
                SBAmount = SBAmount,
                BBAmount = BBAmount,
                Ante = Ante,
                Straddle = Straddle,
                HasHero = HasHero,
                Heroname = Heroname
            };
        }

        /// <summary>
        /// Compares the table and stakes; the start date and currency are left out.
        /// </summary>
        public bool Equals(HandInfo other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            return Room == other.Room && GameNumber == other.GameNumber && TableName == other.TableName && TableSize == other.TableSize
                   && IsOmaha == other.IsOmaha && IsTourney == other.IsTourney && IsPotLimit == other.IsPotLimit
                   && SBAmount.IsAlmostEqual(other.SBAmount) && BBAmount.IsAlmostEqual(other.BBAmount)
                   && Ante.IsAlmostEqual(other.Ante) && Straddle.IsAlmostEqual(other.Straddle)
                   && HasHero == other.HasHero && Heroname == other.Heroname;
        }
    }
}
