/*
 * Holds the preflop-grid rows of one filter together with its raise and call counters, serialized
 * with protobuf by member number, so renumbering a ProtoMember breaks reading stored data. AddHand
 * turns pocket cards and hand facts into one PreflopCellHandData row and puts it at the front or
 * back of Hands, optionally skipping a repeat. The Increment methods bump the counters apart from
 * the rows. Clone makes a copy that shares no rows, and AddData merges another instance into this
 * one.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A hand of the preflop diagram: the cell of the player's pocket cards and how the hand went.
    /// </summary>
    [ProtoContract]
    public class PreflopCellHandData
    {
        [ProtoMember(1)]
        public int HandId;

        /// <summary>
        /// The pocket cards' cell number from GetPreflopCellNmb, cast to byte when the row is
        /// built.
        /// </summary>
        [ProtoMember(2)]
        public byte CellNmb;

        [ProtoMember(3)]
        public ushort DateHash;

        [ProtoMember(4)]
        public bool VsHero;

        [ProtoMember(5)]
        public byte HeroId;

        [ProtoMember(6)]
        public bool IsRaise;

        [ProtoMember(7)]
        public int BetSizingId;

        /// <summary>
        /// Stored as float, so AddHand narrows the double profit it is given and may lose
        /// precision.
        /// </summary>
        [ProtoMember(8)]
        public float ActionProfit;

        [ProtoMember(9)]
        public bool VillainRaisedOrBet;

        public PreflopCellHandData Clone()
        {
            // A shallow copy is a full copy here because every field is a value type.
            return (PreflopCellHandData)MemberwiseClone();
        }
    }

    /// <summary>
    /// The hands of a preflop filter by cell of the 13x13 grid, with the raise and call
    /// frequencies of the spot.
    /// </summary>
    [ProtoContract]
    public class PreflopDiagramDataMemoryLight
    {
        [ProtoMember(1)]
        public List<PreflopCellHandData> Hands = new List<PreflopCellHandData>();

        [ProtoMember(2)]
        public int RaiseCases;

        [ProtoMember(3)]
        public int RaiseOpps;

        [ProtoMember(4)]
        public int CallCases;

        [ProtoMember(5)]
        public int CallOpps;

        public bool IsEmpty()
        {
            return Hands.Count == 0;
        }

        /// <summary>
        /// The double actionProfit and the cell number are narrowed to the stored float and byte.
        /// </summary>
        public void AddHand(PocketCardsHoldem pocketCards, int handId, bool insert, bool isVsHero, ushort dateHash, bool isRaise,
            int betSizingId, double actionProfit, bool villainRaisedOrBet, byte heroId, bool allowDuplicates)
        {
            // A scan over every row, so each checked add costs time in proportion to Hands; a row
            // counts as a repeat only when hand id, bet sizing id and hero id all match, so the
            // same hand with another bet sizing id is still added.
            if (!allowDuplicates && Hands.Any(x => x.HandId == handId && x.BetSizingId == betSizingId && x.HeroId == heroId))
            {
                return;
            }

            var hand = new PreflopCellHandData
            {
                HandId = handId,
                CellNmb = (byte)pocketCards.GetPreflopCellNmb(),
                DateHash = dateHash,
                VsHero = isVsHero,
                HeroId = heroId,
                IsRaise = isRaise,
                BetSizingId = betSizingId,
                ActionProfit = (float)actionProfit,
                VillainRaisedOrBet = villainRaisedOrBet
            };

            // Insert puts the newest hand first, as hands arrive in date order.
            if (insert)
                Hands.Insert(0, hand);
            else
                Hands.Add(hand);
        }

        public void IncrementRaiseStat(bool hitCase, bool hitOpp)
        {
            // Each flag adds one on its own: (true, true) raises both counters, (false, true)
            // raises only the opportunities.
            RaiseCases += hitCase ? 1 : 0;
            RaiseOpps += hitOpp ? 1 : 0;
        }

        public void IncrementCallStat(bool hitCase, bool hitOpp)
        {
            CallCases += hitCase ? 1 : 0;
            CallOpps += hitOpp ? 1 : 0;
        }

        public PreflopDiagramDataMemoryLight Clone()
        {
            // The rows are cloned so that changing the copy's rows leaves this instance's rows as
            // they were.
            return new PreflopDiagramDataMemoryLight
            {
                Hands = Hands.Select(x => x.Clone()).ToList(),
                RaiseCases = RaiseCases,
                RaiseOpps = RaiseOpps,
                CallCases = CallCases,
                CallOpps = CallOpps
            };
        }

        public PreflopDiagramDataMemoryLight AddData(PreflopDiagramDataMemoryLight other)
        {
            // Unlike AddHand there is no repeat check, so merging the same data twice doubles its
            // rows and counters; returning this lets merges chain.
            Hands.AddRange(other.Hands.Select(x => x.Clone()));
            RaiseCases += other.RaiseCases;
            RaiseOpps += other.RaiseOpps;
            CallCases += other.CallCases;
            CallOpps += other.CallOpps;
            return this;
        }
    }
}
