/*
 * Counts how often the hero and the villains took fold, call, raise, bet and check actions
 * ("cases") against how many chances they had ("opportunities"), packing three 21-bit counters
 * into each long field. Increment adds one to a counter pair per observed action, AddData merges
 * another set slot by slot, and Clone builds a copy by merging into a fresh, zeroed set. The
 * read-only properties unpack a case count and an opportunity count from the same slot of a paired
 * Cases/Opps field and pass them to StatValueHelper.GetStatValue. Each Cases field and its Opps
 * field use the same slot layout, so a case count and its opportunity count are always read at the
 * same offset.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class NextActionStatDataSet : ICloneable<NextActionStatDataSet>
    {
        /// <summary>
        /// Each counter takes 21 bits, so three counters fit at offsets 0, 21 and 42 and use bits 0
        /// through 62 of a long. One slot holds at most 2,097,151.
        /// </summary>
        private const int BitsPerStat = 21;
        /// <summary>
        /// The fold/call/raise fields keep raise in bits 0-20, call in bits 21-41 and fold in bits
        /// 42-62.
        /// </summary>
        private const int RaiseOffset = 0;
        private const int CallOffset = 21;
        private const int FoldOffset = 42;
        /// <summary>
        /// The bet/check fields reuse the same positions, with check at 0 and bet at 21. Increment
        /// never writes their slot at 42, but AddSlots still carries it over.
        /// </summary>
        private const int CheckOffset = 0;
        private const int BetOffset = 21;

        /// <summary>
        /// The ProtoMember numbers are the wire tags protobuf-net uses, so renumbering them makes
        /// previously serialized sets load into the wrong fields.
        /// </summary>
        [ProtoMember(1)]
        public long FoldCallRaiseCasesHeros = 0;
        [ProtoMember(2)]
        public long FoldCallRaiseOppsHeros = 0;

        [ProtoMember(3)]
        public long BetCheckCasesHeros = 0;
        [ProtoMember(4)]
        public long BetCheckOppsHeros = 0;

        /// <summary>
        /// The Vills fields mirror the Heros fields with the same slot layouts and record the
        /// villains' side of each stat.
        /// </summary>
        [ProtoMember(5)]
        public long FoldCallRaiseCasesVills = 0;
        [ProtoMember(6)]
        public long FoldCallRaiseOppsVills = 0;

        [ProtoMember(7)]
        public long BetCheckCasesVills = 0;
        [ProtoMember(8)]
        public long BetCheckOppsVills = 0;

        /// <summary>
        /// Merges another set into this one by adding all three slots of every field. It changes
        /// this instance, only reads data, and returns this so calls can be chained. Passing null
        /// throws on the first field access.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextActionStatDataSet AddData(NextActionStatDataSet data)
        {
            FoldCallRaiseCasesHeros = AddSlots(FoldCallRaiseCasesHeros, data.FoldCallRaiseCasesHeros);
            FoldCallRaiseOppsHeros = AddSlots(FoldCallRaiseOppsHeros, data.FoldCallRaiseOppsHeros);

            BetCheckCasesHeros = AddSlots(BetCheckCasesHeros, data.BetCheckCasesHeros);
            BetCheckOppsHeros = AddSlots(BetCheckOppsHeros, data.BetCheckOppsHeros);

            FoldCallRaiseCasesVills = AddSlots(FoldCallRaiseCasesVills, data.FoldCallRaiseCasesVills);
            FoldCallRaiseOppsVills = AddSlots(FoldCallRaiseOppsVills, data.FoldCallRaiseOppsVills);

            BetCheckCasesVills = AddSlots(BetCheckCasesVills, data.BetCheckCasesVills);
            BetCheckOppsVills = AddSlots(BetCheckOppsVills, data.BetCheckOppsVills);

            return this;
        }

        /// <summary>
        /// Adds source to target one 21-bit slot at a time through BitHelper instead of adding the
        /// longs directly, because a plain long sum would let a slot that passes 21 bits carry into
        /// the slot above. Example: a target raise slot of 3 and a source raise slot of 4 give 7,
        /// and the call and fold slots are summed separately.
        /// </summary>
        private static long AddSlots(long target, long source)
        {
            // All three offsets are visited even for bet/check fields, so their unused slot at 42
            // is added too.
            foreach (int offset in new[] { 42, 21, 0 })
            {
                target = BitHelper.Increment(target, BitsPerStat, offset, (int)BitHelper.GetBits(source, BitsPerStat, offset));
            }
            return target;
        }

        /// <summary>
        /// Increments the case and opportunity counters of the given action
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Increment(bool isHerosStat, ActionTypes actionType, bool hitCase, bool hitOpp)
        {
            // isHerosStat chooses which group of four fields changes. The action type chooses the
            // field pair and the slot within it.
            if (isHerosStat)
            {
                // hitCase and hitOpp apply independently, so a caller can record an opportunity
                // without a case, or the reverse. Any action type not listed in the switch leaves
                // every field unchanged.
                switch (actionType)
                {
                    case ActionTypes.Fold:
                        // Example: a hero fold with both flags true adds 1 to the fold slot (bits
                        // 42-62) of both FoldCallRaiseCasesHeros and FoldCallRaiseOppsHeros. A
                        // field whose flag is false is assigned back to itself unchanged.
                        FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, BitsPerStat, FoldOffset, 1) : FoldCallRaiseCasesHeros;
                        FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, BitsPerStat, FoldOffset, 1) : FoldCallRaiseOppsHeros;
                        break;
                    case ActionTypes.Call:
                        FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, BitsPerStat, CallOffset, 1) : FoldCallRaiseCasesHeros;
                        FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, BitsPerStat, CallOffset, 1) : FoldCallRaiseOppsHeros;
                        break;
                    case ActionTypes.Raise:
                        FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, BitsPerStat, RaiseOffset, 1) : FoldCallRaiseCasesHeros;
                        FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, BitsPerStat, RaiseOffset, 1) : FoldCallRaiseOppsHeros;
                        break;
                    // Bet and check go to the separate bet/check pair, so their opportunity counts
                    // stay apart from the fold/call/raise opportunities.
                    case ActionTypes.Bet:
                        BetCheckCasesHeros = hitCase ? BitHelper.Increment(BetCheckCasesHeros, BitsPerStat, BetOffset, 1) : BetCheckCasesHeros;
                        BetCheckOppsHeros = hitOpp ? BitHelper.Increment(BetCheckOppsHeros, BitsPerStat, BetOffset, 1) : BetCheckOppsHeros;
                        break;
                    case ActionTypes.Check:
                        BetCheckCasesHeros = hitCase ? BitHelper.Increment(BetCheckCasesHeros, BitsPerStat, CheckOffset, 1) : BetCheckCasesHeros;
                        BetCheckOppsHeros = hitOpp ? BitHelper.Increment(BetCheckOppsHeros, BitsPerStat, CheckOffset, 1) : BetCheckOppsHeros;
                        break;
                }
            }
            else
            {
                // Uses the same mapping from action to slot as the hero branch, applied to the
                // Vills fields.
                switch (actionType)
                {
                    case ActionTypes.Fold:
                        FoldCallRaiseCasesVills = hitCase ? BitHelper.Increment(FoldCallRaiseCasesVills, BitsPerStat, FoldOffset, 1) : FoldCallRaiseCasesVills;
                        FoldCallRaiseOppsVills = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsVills, BitsPerStat, FoldOffset, 1) : FoldCallRaiseOppsVills;
                        break;
                    case ActionTypes.Call:
                        FoldCallRaiseCasesVills = hitCase ? BitHelper.Increment(FoldCallRaiseCasesVills, BitsPerStat, CallOffset, 1) : FoldCallRaiseCasesVills;
                        FoldCallRaiseOppsVills = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsVills, BitsPerStat, CallOffset, 1) : FoldCallRaiseOppsVills;
                        break;
                    case ActionTypes.Raise:
                        FoldCallRaiseCasesVills = hitCase ? BitHelper.Increment(FoldCallRaiseCasesVills, BitsPerStat, RaiseOffset, 1) : FoldCallRaiseCasesVills;
                        FoldCallRaiseOppsVills = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsVills, BitsPerStat, RaiseOffset, 1) : FoldCallRaiseOppsVills;
                        break;
                    case ActionTypes.Bet:
                        BetCheckCasesVills = hitCase ? BitHelper.Increment(BetCheckCasesVills, BitsPerStat, BetOffset, 1) : BetCheckCasesVills;
                        BetCheckOppsVills = hitOpp ? BitHelper.Increment(BetCheckOppsVills, BitsPerStat, BetOffset, 1) : BetCheckOppsVills;
                        break;
                    case ActionTypes.Check:
                        BetCheckCasesVills = hitCase ? BitHelper.Increment(BetCheckCasesVills, BitsPerStat, CheckOffset, 1) : BetCheckCasesVills;
                        BetCheckOppsVills = hitOpp ? BitHelper.Increment(BetCheckOppsVills, BitsPerStat, CheckOffset, 1) : BetCheckOppsVills;
                        break;
                }
            }
        }

        /// <summary>
        /// Each of the ten ...Value properties reads the case count and the opportunity count from
        /// the same slot of one Cases/Opps pair and passes them to StatValueHelper.GetStatValue as
        /// (cases, opportunities).
        /// </summary>
        public StatValue HeroRaisesValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, BitsPerStat, RaiseOffset),
                                                      (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, BitsPerStat, RaiseOffset)); }
        }

        public StatValue HeroCallsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, BitsPerStat, CallOffset),
                                                      (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, BitsPerStat, CallOffset)); }
        }
        public StatValue HeroFoldsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, BitsPerStat, FoldOffset),
                                                      (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, BitsPerStat, FoldOffset)); }
        }
        public StatValue HeroBetsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesHeros, BitsPerStat, BetOffset),
                                                      (int)BitHelper.GetBits(BetCheckOppsHeros, BitsPerStat, BetOffset)); }
        }
        public StatValue HeroChecksValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesHeros, BitsPerStat, CheckOffset),
                                                      (int)BitHelper.GetBits(BetCheckOppsHeros, BitsPerStat, CheckOffset)); }
        }
        public StatValue VillRaisesValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, BitsPerStat, RaiseOffset),
                                                      (int)BitHelper.GetBits(FoldCallRaiseOppsVills, BitsPerStat, RaiseOffset)); }
        }

        public StatValue VillCallsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, BitsPerStat, CallOffset),
                                                      (int)BitHelper.GetBits(FoldCallRaiseOppsVills, BitsPerStat, CallOffset)); }
        }
        public StatValue VillFoldsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, BitsPerStat, FoldOffset),
                                                      (int)BitHelper.GetBits(FoldCallRaiseOppsVills, BitsPerStat, FoldOffset)); }
        }
        public StatValue VillBetsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesVills, BitsPerStat, BetOffset),
                                                      (int)BitHelper.GetBits(BetCheckOppsVills, BitsPerStat, BetOffset)); }
        }
        public StatValue VillChecksValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesVills, BitsPerStat, CheckOffset),
                                                      (int)BitHelper.GetBits(BetCheckOppsVills, BitsPerStat, CheckOffset)); }
        }

        /// <summary>
        /// Measures villain raise cases against the combined opportunity count from
        /// NextVillOnBBAgainstLimpOpps, not against raise opportunities alone. Example: 3 raise
        /// opportunities and 5 check opportunities give 8 opportunities, so 2 raises become
        /// GetStatValue(2, 8).
        /// </summary>
        public StatValue NextVillOnBBRaiseAgainstLimp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, BitsPerStat, RaiseOffset),
                                                      NextVillOnBBAgainstLimpOpps); }
        }

        /// <summary>
        /// Villain check cases use the same combined denominator, so raises and checks are measured
        /// against one shared pool of opportunities.
        /// </summary>
        public StatValue NextVillOnBBCheckAgainstLimp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesVills, BitsPerStat, CheckOffset),
                                                      NextVillOnBBAgainstLimpOpps); }
        }

        /// <summary>
        /// Adds villain raise opportunities to villain check opportunities. Both counters sit at
        /// offset 0, each in its own field.
        /// </summary>
        public int NextVillOnBBAgainstLimpOpps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)BitHelper.GetBits(FoldCallRaiseOppsVills, BitsPerStat, RaiseOffset) +
                         (int)BitHelper.GetBits(BetCheckOppsVills, BitsPerStat, CheckOffset); }
        }

        /// <summary>
        /// Tests only the villain check-opportunity slot. Bet opportunities at offset 21 are not
        /// counted here.
        /// </summary>
        public bool HasVillBetCheckOpps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)BitHelper.GetBits(BetCheckOppsVills, BitsPerStat, CheckOffset) > 0; }
        }

        /// <summary>
        /// Compares whole fields with zero, so any nonzero slot counts, including the otherwise
        /// unused bet/check slot at 42. Case counters are not examined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasOppsOnHerosAction()
        {
            return FoldCallRaiseOppsHeros != 0 ||
                   BetCheckOppsHeros != 0;
        }

        /// <summary>
        /// Applies the same whole-field test to the villains' two opportunity fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasOppsOnVillsAction()
        {
            return BetCheckOppsVills != 0 ||
                   FoldCallRaiseOppsVills != 0;
        }

        /// <summary>
        /// A new set starts with every field at zero, so merging this set into it yields a copy
        /// with equal counters. The copy shares no state with this set because every field is a
        /// long.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextActionStatDataSet Clone()
        {
            return new NextActionStatDataSet().AddData(this);
        }
    }
}
