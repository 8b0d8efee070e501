using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A hand of the postflop diagram: the hand-strength groups and board groups it hit.
    /// </summary>
    [ProtoContract]
    public class PostflopCellHandData
    {
        [ProtoMember(1)]
        public int HandId;

        [ProtoMember(2)]
        public List<int> Groups = new List<int>();

        [ProtoMember(3)]
        public List<byte> BoardGroups = new List<byte>();

        [ProtoMember(4)]
        public ushort DateHash;

        [ProtoMember(5)]
        public bool VsHero;

        [ProtoMember(6)]
        public byte HeroId;

        [ProtoMember(7)]
        public int BetSizingId;

        [ProtoMember(8)]
        public float ActionProfit;

        [ProtoMember(9)]
        public bool VillainRaisedOrBet;

        /// <summary>
        /// The first board group the hand hit, 0 when none.
        /// </summary>
        public byte BoardGroupId => BoardGroups.Count > 0 ? BoardGroups[0] : (byte)0;

        public PostflopCellHandData Clone()
        {
            var clone = (PostflopCellHandData)MemberwiseClone();
            clone.Groups = Groups.ToList();
            clone.BoardGroups = BoardGroups.ToList();
            return clone;
        }
    }

    /// <summary>
    /// The hands of a postflop filter with the hand-strength groups each hit.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramDataMemoryLight
    {
        [ProtoMember(1)]
        public List<PostflopCellHandData> Hands = new List<PostflopCellHandData>();

        public bool IsEmpty()
        {
            return Hands.Count == 0;
        }

        public void AddHand(int handId, List<int> hitedGroups, bool insert, bool isVsHero, List<byte> hitedBoardGroups, ushort dateHash,
            int betSizingId, double actionProfit, bool villainRaisedOrBet, byte heroId, bool allowDuplicates)
        {
            if (!allowDuplicates && Hands.Any(x => x.HandId == handId && x.BetSizingId == betSizingId && x.HeroId == heroId))
            {
                return;
            }

            var hand = new PostflopCellHandData
            {
                HandId = handId,
                Groups = hitedGroups.ToList(),
                BoardGroups = hitedBoardGroups?.ToList() ?? new List<byte>(),
                DateHash = dateHash,
                VsHero = isVsHero,
                HeroId = heroId,
                BetSizingId = betSizingId,
                ActionProfit = (float)actionProfit,
                VillainRaisedOrBet = villainRaisedOrBet
            };

            if (insert)
                Hands.Insert(0, hand);
            else
                Hands.Add(hand);
        }

        /// <summary>
        /// The hands by group, in the order of the group ids asked for; a hand goes to the first
        /// of those groups it hit.
        /// </summary>
        public PostflopDiagramDataProxy GetDataForGroups(List<int> groupsIds, Func<PostflopCellHandData, bool> handFilter, bool toSort,
            bool excludeIfFacedRaiseOrBet)
        {
            var proxy = new PostflopDiagramDataProxy();
            var cells = groupsIds.Select(x => new PostflopCellDataProxy { GroupId = x }).ToList();
            foreach (var hand in Hands)
            {
                if (handFilter != null && !handFilter(hand))
                    continue;
                if (excludeIfFacedRaiseOrBet && hand.VillainRaisedOrBet)
                    continue;

                var cell = cells.FirstOrDefault(x => hand.Groups.Contains(x.GroupId));
                if (cell == null)
                    continue;

                cell.Hands.Add(hand);
                proxy.TotalHands++;
            }

            proxy.ListCellDataProxies = toSort ? cells.OrderByDescending(x => x.HitedHandsCount).ToList() : cells;
            return proxy;
        }

        public PostflopDiagramDataMemoryLight Clone()
        {
            return new PostflopDiagramDataMemoryLight { Hands = Hands.Select(x => x.Clone()).ToList() };
        }

        public PostflopDiagramDataMemoryLight AddData(PostflopDiagramDataMemoryLight other)
        {
            Hands.AddRange(other.Hands.Select(x => x.Clone()));
            return this;
        }
    }

    /// <summary>
    /// The hands of one hand-strength group.
    /// </summary>
    public class PostflopCellDataProxy
    {
        public int GroupId;
        public List<PostflopCellHandData> Hands = new List<PostflopCellHandData>();

        public int HitedHandsCount => Hands.Count;

        public FilterGroup FilterGroup => _filterGroup ?? (_filterGroup = GroupId.GetEntity<FilterGroup>());
        private FilterGroup _filterGroup;

        public IEnumerable<PostflopGroupHand> GroupHands => Hands.Select(x => new PostflopGroupHand(x.HandId, FilterGroup));
    }

    /// <summary>
    /// A hand of the postflop diagram with the group it was counted in; the hand itself is read
    /// from the database when first asked for.
    /// </summary>
    public class PostflopGroupHand
    {
        public readonly int HandId;
        public readonly FilterGroup Group;
        private Hand _hand;

        public PostflopGroupHand(int handId, FilterGroup group)
        {
            HandId = handId;
            Group = group;
        }

        public Hand Hand => _hand ?? (_hand = HandsFromDatabaseProvider.GetHand(HandId));
    }

    /// <summary>
    /// The postflop diagram of a filter split into its hand-strength groups. The hands are
    /// listed lazily, each read from the database only when its Hand is asked for.
    /// </summary>
    public class PostflopDiagramDataProxy
    {
        public StatData StatData;
        public int TotalHands;
        public List<PostflopCellDataProxy> ListCellDataProxies = new List<PostflopCellDataProxy>();

        /// <summary>
        /// The group's hands that are still stored.
        /// </summary>
        public IEnumerable<PostflopGroupHand> GetHandsForGroup(int groupId)
        {
            return GetHandsIdsForGroup(groupId).Where(x => x.Hand != null);
        }

        public IEnumerable<PostflopGroupHand> GetHandsIdsForGroup(int groupId)
        {
            return ListCellDataProxies.Where(x => x.GroupId == groupId).SelectMany(x => x.GroupHands);
        }

        /// <summary>
        /// The hands of every group that are still stored, group after group.
        /// </summary>
        public IEnumerable<PostflopGroupHand> GetAllHandsGrouped()
        {
            return GetAllHandsIdsGrouped().Where(x => x.Hand != null);
        }

        public IEnumerable<PostflopGroupHand> GetAllHandsIdsGrouped()
        {
            return ListCellDataProxies.SelectMany(x => x.GroupHands);
        }
    }
}
