/*
 * A value describing a tournament kind: room, format, stakes, currency and variant flags.
 * FromTournamentInfo builds it, ToString renders it as a short label, and CompareTo orders values
 * for sorting. As a struct it is copied on assignment, so changing a copy does not affect the
 * original.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System.Runtime.CompilerServices;


namespace ZenreVex.DataModel
{
    public struct TournamentType : IComparable<TournamentType>, IHasCurrency
    {
        #region Members

        public Rooms Room;
        public bool IsMTT;
        public int TableSize;
        /// <summary>
        /// Holds the buy-in net of rake, or null when it is unknown.
        /// </summary>
        public double? BuyIn;
        public double? Rake;
        private Currencies _currency;
        public bool HasBounty;
        public bool IsDoubleOrNothing;
        public bool IsOmaha;
        public bool IsLimit;
        public string UniqueTournamentName;

        #endregion

        #region Properties

        public Currencies Currency { [MethodImpl(MethodImplOptions.NoInlining)] get { return _currency; } [MethodImpl(MethodImplOptions.NoInlining)] set { _currency = value; } }

        /// <summary>
        /// True only for PartyPoker tables with three seats.
        /// </summary>
        public bool IsSpinNGo { [MethodImpl(MethodImplOptions.NoInlining)] get { return Room == Rooms.PartyPoker && TableSize == 3; } }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TournamentType FromTournamentInfo(TournamentInfo info)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            TournamentType type = new TournamentType();
            type.Room = info.Room;
            // A null MTT flag is treated as not MTT.
            type.IsMTT = info.IsMtt ?? false;
            // Rake is subtracted here. For example, 11 with a rake of 1 stores 10 here and 1 in
            // Rake.
            type.BuyIn = info.BuyIn - info.Rake;
            type.Rake = info.Rake;
            type.Currency = info.Currency;
            type.IsDoubleOrNothing = info.IsDoubleOrNothing;
            type.HasBounty = info.HasBounty;
            type.IsLimit = info.IsLimit;
            type.IsOmaha = info.IsOmaha;
            type.TableSize = info.TableSize;
            type.UniqueTournamentName = info.UniqueTournamentName;
            return type;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Starts as null, and string concatenation treats null as empty, so the first += needs
            // no special case.
            string result = null;

            if (BuyIn.HasValue)
            {
                // Money currencies put the abbreviation before each amount and add "+rake" when
                // the rake is positive. Points put the abbreviation after the buy-in and never
                // show rake.
                if (Currency != Currencies.Points)
                {
                    result += Currency.ToAbbreviation() + BuyIn.Value.Rounded(2);
                    if (Rake.HasValue && Rake > 0)
                    {
                        result += "+" + Currency.ToAbbreviation() + Rake.Value.Rounded(2);
                    }
                }
                else
                    result += BuyIn.Value.Rounded(2) + Currency.ToAbbreviation();
            }
            else
                result = Properties.Poker.UnknownBuyin;

            // A unique name replaces the MTT/STT word and also suppresses the Fifty50 and Knockout
            // tags below.
            if (!string.IsNullOrWhiteSpace(UniqueTournamentName))
                result += " " + UniqueTournamentName;
            else
                result += " " + (IsMTT ? "MTT" : "STT");

            if (IsOmaha)
                result += " Omaha";

            if (IsLimit)
                result += " LIM";

            // The double-or-nothing tag is added only for PokerStars. Other rooms append nothing.
            if (IsDoubleOrNothing  && string.IsNullOrWhiteSpace(UniqueTournamentName))
                result += Room == Rooms.PokerStars ? " Fifty50" : "";

            if (HasBounty && string.IsNullOrWhiteSpace(UniqueTournamentName))
            {
                result += " Knockout";
            }

            // A table size of 2 shows as ", HU", and any other size as, for example, ", 6max".
            if (TableSize == 2)
                result += ", HU";
            else
                result += string.Format(", {0}max", TableSize);
            
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(TournamentType other)
        {
            // The order of these checks sets the sort priority: game, limit, MTT,
            // double-or-nothing, Spin, bounty, size, buy-in, rake, currency, room. For each flag,
            // false sorts before true.
            if (IsOmaha != other.IsOmaha)
                return IsOmaha.CompareTo(other.IsOmaha);
            if (IsLimit != other.IsLimit)
                return IsLimit.CompareTo(other.IsLimit);

            if (IsMTT != other.IsMTT)
                return IsMTT.CompareTo(other.IsMTT);

            if (IsDoubleOrNothing != other.IsDoubleOrNothing)
                return IsDoubleOrNothing.CompareTo(other.IsDoubleOrNothing);

            if (IsSpinNGo != other.IsSpinNGo)
                return IsSpinNGo.CompareTo(other.IsSpinNGo);

            if (HasBounty != other.HasBounty)
                return HasBounty.CompareTo(other.HasBounty);

            if (TableSize != other.TableSize)
                return TableSize.CompareTo(other.TableSize);

            // An unknown buy-in returns -1 and so sorts first. A known one compares its value
            // against the boxed other value, and a null there compares lowest, so the two
            // directions agree.
            if (BuyIn != other.BuyIn)
            {
                if (BuyIn.HasValue)
                    return BuyIn.Value.CompareTo(other.BuyIn);
                return -1;
            }

            if (Rake != other.Rake)
            {
                if (Rake.HasValue)
                    return Rake.Value.CompareTo(other.Rake);
                return -1;
            }

            if (Currency != other.Currency)
                return Currency.CompareTo(other.Currency);

            if (Room != other.Room)
                return Room.CompareTo(other.Room);

            // The final tie-break uses hash codes, so two values that differ only in fields not
            // checked above can still compare as 0.
            var hashCode = GetHashCode();
            return hashCode.CompareTo(other.GetHashCode());
        }

        #endregion
    }
}
