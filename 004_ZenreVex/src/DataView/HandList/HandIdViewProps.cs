using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// A hand of a list known by its id until it is read from the database, with how to find the
    /// player it is shown for: by nickname, by alias, by the provider, or (in a range research
    /// report, where the players are many) as the player whose play the filter hit.
    /// </summary>
    public class HandIdViewProps
    {
        public int HandId { get; private set; }

        private string _nickname;
        private PlayerAliasKey? _playerAliasKey;
        private IFocusedPlayerProvider _focusedPlayerProvider;
        private bool _detectPlayerBasedOnFilter;
        private int _filterId;
        private Filter _customFilter;
        private FilterGroup _group;

        public static HandIdViewProps Create(int handId)
        {
            return new HandIdViewProps { HandId = handId };
        }

        public HandIdViewProps Player(string nickname)
        {
            _nickname = nickname;
            return this;
        }

        public HandIdViewProps Player(PlayerAliasKey? playerAliasKey)
        {
            _playerAliasKey = playerAliasKey;
            return this;
        }

        public HandIdViewProps Player(IFocusedPlayerProvider provider)
        {
            _focusedPlayerProvider = provider;
            return this;
        }

        public HandIdViewProps DetectPlayerBasedOnFilter(bool value)
        {
            _detectPlayerBasedOnFilter = value;
            return this;
        }

        public HandIdViewProps Filter(int filterId)
        {
            _filterId = filterId;
            return this;
        }

        /// <summary>
        /// Used when the filter id names no filter.
        /// </summary>
        public HandIdViewProps CustomFilter(Filter filter)
        {
            _customFilter = filter;
            return this;
        }

        public HandIdViewProps Group(FilterGroup group)
        {
            _group = group;
            return this;
        }

        /// <summary>
        /// A hand view shows no notes, so the note groups are not kept.
        /// </summary>
        public HandIdViewProps NoteGroups(List<NoteGroup> noteGroups)
        {
            return this;
        }

        public HandIdViewProps Build()
        {
            return this;
        }

        /// <summary>
        /// The view of the hand once read.
        /// </summary>
        public HandViewProps ForHand(Hand hand)
        {
            var nickname = _nickname
                           ?? (_playerAliasKey == null ? null : hand.FindPlayer(_playerAliasKey.Value)?.Nickname)
                           ?? (_detectPlayerBasedOnFilter ? DetectPlayer(hand)?.Nickname : null);

            return HandViewProps.Create(hand)
                .Player(nickname)
                .Player(_focusedPlayerProvider)
                .Group(_group)
                .Build();
        }

        private PlayerInHand DetectPlayer(Hand hand)
        {
            var filter = _filterId.GetEntity<Filter>() ?? _customFilter;
            if (filter == null)
                return null;

            var compiledFilter = CompiledFilter.FromFilter(filter);
            var hsAnalyzer = new HandStrengthAnalyzer(hand);
            return hand.Players.FirstOrDefault(x => FilterChecker.Check(hand, x, compiledFilter, hsAnalyzer).HitCaseOpp.Hit);
        }
    }
}
