/*
 * Links a preflop range group to an intersection range and a list of hand ids. Each added hand
 * puts its preflop hand number into IntersectionRange and its ids into HandIds. Neither field is
 * set here, so a caller must assign both before calling AddPreflopHand or reading HandsCount.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using ZenreVex.Model;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataModel
{
    public class PreflopRangeGroupData
    {
        #region Members

        public PreflopRangeGroup Group;
        public PreflopRangeHoldem IntersectionRange;
        private List<int> _handIds;

        #endregion

        #region Properties

        public List<int> HandIds { [MethodImpl(MethodImplOptions.NoInlining)] get { return _handIds; } [MethodImpl(MethodImplOptions.NoInlining)] set { _handIds = value; } }

        /// <summary>
        /// Counts ids rather than distinct preflop hand numbers, because the list overload can add
        /// many ids for a single number.
        /// </summary>
        public int HandsCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return HandIds.Count; } }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPreflopHand(int handNumber, int handId)
        {
            IntersectionRange.AddHandNumber(handNumber);
            HandIds.Add(handId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPreflopHand(int preflopHandNumber, List<int> handIds)
        {
            IntersectionRange.AddHandNumber(preflopHandNumber);
            HandIds.AddRange(handIds);
        }

        #endregion
    }
}
