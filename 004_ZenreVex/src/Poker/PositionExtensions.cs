/*
 * Helpers for the Positions flags enum: named seat groups built by OR-ing members, conversions
 * between members and text labels, and seat arithmetic that treats each member as one bit whose
 * index GetPositionIndex returns. Moving to a neighbouring seat is either a shift of that bit
 * (GetNextPosition, GetNextPositionToTheLeft) or an index change with wrap-around
 * (GetPositionShifted). In these, Straddle and BB are handled as special cases. The comparisons in
 * IsInPosition and IsInPositionPreflop rely on the enum's numeric order. GetDescription and
 * ToStringRepresentation render a combined mask as text through ToPosAbbr or the enum's ToString.
 */
namespace ZenreVex.Poker
{
    #region

    using System;
    using System.Linq;
    using global::Common;

    #endregion


    public static class PositionExtensions
    {
        /// <summary>
        /// Every seat member in one mask, usable with Intersect or Overlaps; the groups below are
        /// each a subset of it.
        /// </summary>
        public const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP |
                                              Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        public const Positions AllPositionsExceptStraddle = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP |
                                                            Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        public const Positions EarlyPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2;
        public const Positions Blinds = Positions.Straddle | Positions.SB | Positions.BB;
        public const Positions BtnCo = Positions.CO | Positions.BTN;
        public const Positions AllExceptBB = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB;


        public static Positions ToPosition(this string str)
        {
            // ToUpper makes the match case-insensitive, so the "Straddle" label produced by
            // ToPosAbbr parses back; a null input fails here, before the switch.
            var abbr = str.ToUpper();
            switch (abbr)
            {
                case "CO":
                    return Positions.CO;
                case "SB":
                    return Positions.SB;
                case "MP1":
                    return Positions.MP1;
                case "UTG":
                    return Positions.UTG;
                case "BTN":
                    return Positions.BTN;
                case "STRADDLE":
                    return Positions.Straddle;
                case "MP":
                    return Positions.MP;
                case "MP2":
                    return Positions.MP2;
                case "UTG2":
                    return Positions.UTG2;
                case "UTG1":
                    return Positions.UTG1;
                case "BB":
                    return Positions.BB;
            }

            // Any label not matched above ends here, with the input quoted in the message.
            throw new ArgumentException("ToPosition: " + str);
        }


        /// <summary>
        /// Counts seats back from the button: BTN 0, CO 1, up to UTG 7, then BB 8 and SB 9;
        /// Straddle shares UTG's 7, and a combined mask or any other value throws.
        /// </summary>
        public static int DistanceToBtn(this Positions pos)
        {
            switch (pos)
            {
                case Positions.MP:
                    return 4;
                case Positions.MP1:
                    return 3;
                case Positions.MP2:
                    return 2;
                case Positions.CO:
                    return 1;
                case Positions.BTN:
                    return 0;
                case Positions.SB:
                    return 9;
                case Positions.BB:
                    return 8;
                case Positions.UTG2:
                    return 5;
                case Positions.UTG1:
                    return 6;
                case Positions.UTG:
                    return 7;
                case Positions.Straddle:
                    return 7;
            }

            throw new NotImplementedException();
        }


        /// <summary>
        /// Returns the label for a single member, or null for a combined mask or an unlisted value;
        /// Straddle is the only label not in capitals.
        /// </summary>
        public static string ToPosAbbr(this Positions pos)
        {
            switch (pos)
            {
                case Positions.MP:
                    return "MP";
                case Positions.MP1:
                    return "MP1";
                case Positions.MP2:
                    return "MP2";
                case Positions.CO:
                    return "CO";
                case Positions.BTN:
                    return "BTN";
                case Positions.SB:
                    return "SB";
                case Positions.BB:
                    return "BB";
                case Positions.UTG2:
                    return "UTG2";
                case Positions.UTG1:
                    return "UTG1";
                case Positions.UTG:
                    return "UTG";
                case Positions.Straddle:
                    return "Straddle";
            }

            return null;
        }

        public static string ToPosAbbr(this Positions pos, int tableSize)
        {
            switch (pos)
            {
                case Positions.MP1:
                    // At tables of six or fewer seats, MP1 is labelled UTG and MP2 is labelled MP;
                    // larger tables and all other seats use the plain label.
                    return tableSize <= 6 ? "UTG" : ToPosAbbr(pos);

                case Positions.MP2:
                    return tableSize <= 6 ? "MP" : ToPosAbbr(pos);

                default:
                    return ToPosAbbr(pos);
            }
        }

        /// <summary>
        /// UTG, UTG1, UTG2, MP, MP1, MP2, CO, BTN, SB, BB, Straddle
        /// </summary>
        public static Positions GetNextPosition(this Positions pos, int tableSize, bool hasStraddle)
        {
            int p;
            // Shift binds looser than subtraction, so this is 1 << (tableSize - 2): at a six-seat
            // table with a straddle, the seat with value 16 is followed by Straddle.
            if (hasStraddle && (int)pos == 1 << tableSize - 2)
                return Positions.Straddle;

            // Otherwise the next seat is the next higher bit, and past the top seat bit 1 <<
            // (tableSize - 1) it wraps to BB; e.g. with six seats, value 32 becomes 64, which
            // exceeds 32, so BB is returned.
            p = (int)pos << 1;
            return p <= 1 << tableSize - 1 ? (Positions)p : Positions.BB;
        }


        /// <summary>
        /// UTG, UTG1, UTG2, MP, MP1, MP2, CO, BTN, SB, BB, Straddle
        /// </summary>
        public static Positions GetNextPositionToTheLeft(this Positions pos, int playerCount, bool hasStraddle)
        {
            // Walks the other way: BB goes to Straddle when one is posted, while BB without a
            // straddle, or Straddle itself, goes to the top seat bit (e.g. 32 for six players);
            // every other seat moves one bit down.
            switch (pos)
            {
                case Positions.BB
                when hasStraddle:
                    return Positions.Straddle;
                case Positions.BB:
                case Positions.Straddle:
                    return (Positions)(1 << playerCount - 1);
            }

            return (Positions)((int)pos >> 1);
        }


        /// <summary>
        /// UTG, UTG1, UTG2, MP, MP1, MP2, CO, BTN, SB, BB, Straddle
        /// </summary>
        public static bool IsInPosition(this Positions pos, Positions herosPos, int activePlayersCount, bool hasStraddle)
        {
            // With a straddle, Straddle is in position only against SB or BB, and against a
            // Straddle hero every seat except SB and BB is in position.
            if (hasStraddle)
            {
                if (pos == Positions.Straddle)
                    return herosPos == Positions.BB || herosPos == Positions.SB;
                if (herosPos == Positions.Straddle)
                {
                    if (pos == Positions.BB)
                        return false;

                    return pos != Positions.SB;
                }
            }

            // Heads-up, only SB counts as in position, whatever the hero's seat.
            if (activePlayersCount == 2)
                return pos == Positions.SB;

            // An empty mask on either side is never in position.
            if (pos == 0 || herosPos == 0)
                return false;
            if (pos == Positions.BB && herosPos == Positions.SB)
                return true;
            // Past the special cases, the answer comes from comparing enum values directly, so it
            // depends on their order: values below BTN are out of position, and a value below the
            // hero's is in position. Otherwise it holds only while the hero's value is not above
            // SB.
            if (pos < Positions.BTN)
                return false;
            if (pos < herosPos)
                return true;
            if (herosPos > Positions.SB)
                return false;

            return true;
        }


        /// <summary>
        /// UTG, UTG1, UTG2, MP, MP1, MP2, CO, BTN, SB, BB, Straddle
        /// </summary>
        public static bool IsInPositionPreflop(this Positions pos, Positions heroPos, bool HasStraddle)
        {
            // Preflop, a straddler counts as in position against anyone and as out of position
            // when it is the hero; otherwise a lower enum value than the hero's means in position.
            if (HasStraddle)
            {
                if (pos == Positions.Straddle)
                    return true;
                if (heroPos == Positions.Straddle)
                    return false;
            }

            return (int)pos < (int)heroPos;
        }


        public static bool Intersect(this Positions pos1, Positions pos2)
        {
            // True when the masks share at least one bit; an empty mask never intersects.
            if (pos1 == 0 || pos2 == 0)
                return false;

            return (pos1 & pos2) > 0;
        }


        public static bool Overlaps(this Positions pos1, Positions pos2)
        {
            // True when every bit of pos2 is already in pos1, e.g. (CO | BTN).Overlaps(BTN) is
            // true; an empty pos2 always gives true.
            return (pos1 | pos2) == pos1;
        }


        public static string GetDescription(this Positions pos)
        {
            var s = (string)null;
            var utgCondition = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP |
                               Positions.MP1;
            // Only when all five of UTG through MP1 are set are they collapsed into one UTG-MP1
            // label; XOR then clears exactly those bits so they are not listed again.
            if ((pos & utgCondition) == utgCondition)
            {
                s = "UTG-MP1,";
                pos ^= utgCondition;
            }

            // Bits 10 down to 0 are each labelled through ToPosAbbr with a trailing comma, and the
            // joined string is passed to CutLastChar; higher bits are ignored.
            for (var i = 10; i >= 0; i--)
                if (((int)pos & (1 << i)) > 0)
                    s += ((Positions)(1 << i)).ToPosAbbr() + ",";

            return s.CutLastChar();
        }


        public static string ToStringRepresentation(this Positions positions)
        {
            // An empty set of flags gives null, and a single flag gives the enum's own ToString.
            var list = ZenreVex.Common.EnumHelper.GetFlags(positions).ToList();

            if (list.Count == 0)
                return null;


            if (list.Count == 1)
                return positions.ToString();


            var s = (string)null;
            // The run test below, l / flag == 2, expects each flag to be half of the one before,
            // so the list is ordered by falling value. In the loop, last starts a run, l ends it,
            // and max is the final list element.
            list.SortBy(r => -(int)r);
            var max = list.Last();
            var last = list.First();
            var l = last;
            foreach (var positionsFlag in list.NotEqual(last))
            {
                // A flag that is the next bit below the previous one extends the current run; a
                // gap closes the run through get and starts a new run at this flag.
                if ((int)l / (int)positionsFlag == 2 && positionsFlag != max)
                {
                    l = positionsFlag;
                    continue;
                }

                // The final flag either ends the open run or follows it after a comma; e.g. values
                // 64, 32, 16 and 4 give the name of 64, a dash, the name of 16, then a comma and
                // the name of 4.
                if (positionsFlag == max)
                {
                    s += s != null ? "," : "";

                    if ((int)l / (int)positionsFlag == 2)
                        s += get(last, positionsFlag);
                    else
                        s += get(last, l) +
                             "," + positionsFlag;

                    continue;
                }

                s = s + (s != null ? "," : "") + get(last, l);

                last = l = positionsFlag;
            }

            return s;
        }

        private static string get(Positions a, Positions b)
        {
            // Renders a run from a down to b: one name when they are equal, a comma when b is the
            // next bit below a, and a dash for a longer run.
            return a != b ? string.Format("{0}{1}{2}", a, (int)a / (int)b == 2 ? "," : "-", b) : a.ToString()
                    ;
        }

        public static Positions GetPositionShifted(this Positions pos, int delta, int playersCount, bool hasStraddle)
        {
            int p;
            // With a straddle, Straddle takes index -1 and the result is wrapped once into -1 to
            // playersCount - 1; both ends of that range map to Straddle.
            if (hasStraddle)
            {
                p = (pos == Positions.Straddle ? -1 : pos.GetPositionIndex()) - delta;

                if (p < -1)
                    p += playersCount;
                else if (p > playersCount - 1)
                    p -= playersCount;

                if (p == -1 || p == playersCount - 1)
                    return Positions.Straddle;

                return (Positions)(1 << p);
            }

            // A positive delta lowers the bit index, and one add or subtract of playersCount wraps
            // it; e.g. six players, index 1 and delta 3 give -2, then 4, so value 16. The wrap is
            // applied once, so it covers deltas within one table length.
            p = pos.GetPositionIndex() - delta;

            if (p < 0)
                p += playersCount;
            else if (p > playersCount - 1)
                p -= playersCount;

            return (Positions)(1 << p);
        }


        public static int GetPositionIndex(this Positions pos)
        {
            // Base-2 logarithm truncated to int, which is the bit index of a single member; e.g.
            // 16 gives 4.
            return (int)Math.Log((int)pos, 2);
        }
    }
}
