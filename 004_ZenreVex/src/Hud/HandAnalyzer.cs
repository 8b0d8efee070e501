using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What each player's play in a hand so far hit: a display filter's case per nickname, kept
    /// by filter id once checked.
    /// </summary>
    public class ActionHitsRanges
    {
        public readonly Dictionary<int, List<string>> PlayersHitByFilterId = new Dictionary<int, List<string>>();
    }

    /// <summary>
    /// Checks a hand as it stands against the HUD profile's display filters.
    /// </summary>
    public class HandAnalyzer
    {
        private readonly Hand _hand;
        private readonly ActionHitsRanges _hits;
        private HandStrengthAnalyzer _hsAnalyzer;

        public HandAnalyzer(Hand hand, ActionHitsRanges hits)
        {
            _hand = hand;
            _hits = hits;
        }

        /// <summary>
        /// The nicknames of the players whose play hit the filter's case.
        /// </summary>
        public List<string> CheckCases(DisplayFilterProxy filterProxy)
        {
            if (_hits.PlayersHitByFilterId.TryGetValue(filterProxy.BaseFilter.Id, out List<string> nicknames))
                return nicknames;

            _hsAnalyzer = _hsAnalyzer ?? new HandStrengthAnalyzer(_hand);
            nicknames = _hand.Players
                .Where(x => FilterChecker.Check(_hand, x, filterProxy.CompiledFilter, _hsAnalyzer).HitCaseOpp.Case)
                .Select(x => x.Nickname)
                .ToList();
            return _hits.PlayersHitByFilterId[filterProxy.BaseFilter.Id] = nicknames;
        }
    }

    /// <summary>
    /// A player's part in a hand as it stands, for the panels' dynamic display options.
    /// </summary>
    public static class PlayerDynamicDisplayDataHelper
    {
        public static PlayerDynamicDisplayData GetData(Hand hand, PlayerInHand player, List<int> hitFilterIds)
        {
            var data = new PlayerDynamicDisplayData
            {
                Player = player.Nickname.ToNicknameRoom(hand.Room),
                CurrentStreet = hand.LastStreet,
                PlayersLeftCount = hand.PlayersLeftCount,
                IsFolded = player.IsFolded,
                IsHeroFolded = hand.HeroPlayerByConfig?.IsFolded ?? false,
                IsHeadsUpOnFlop = hand.GetStreetData(Poker.Streets.Flop)?.ActivePlayersCount == 2,
                HitedDisplayFiltersIds = new HashSet<int>(hitFilterIds ?? new List<int>())
            };

            // Preflop raises are counted in order: the first is the open raise, the second the 3-bet.
            int raises = 0;
            foreach (ActionInHand action in hand.GetStreetData(Poker.Streets.Preflop)?.Actions ?? new List<ActionInHand>())
            {
                bool isPlayers = action.Nickname == player.Nickname;
                if (isPlayers && data.EffStackOnFirstActionInBB == null)
                {
                    data.EffStackOnFirstActionInBB = action.EffStacksizeInBB;
                    data.EffStackOnFirstActionInM = action.EffStacksizeInM;
                    data.EffStackOnFirstActionAmongVpipedInBB = action.EffStacksizeAmongVpipedInBB;
                    data.EffStackOnFirstActionAmongVpipedInM = action.EffStacksizeAmongVpipedInM;
                }

                if (action.Type == Poker.ActionTypes.Raise)
                {
                    raises++;
                    if (isPlayers && raises == 1)
                        data.OpenRaisedPreflop = true;
                    if (isPlayers && raises == 2)
                        data.Did3betPreflop = true;
                }
                else if (action.Type == Poker.ActionTypes.Call && isPlayers)
                {
                    if (raises == 1)
                        data.CalledOpenRaisePreflop = true;
                    if (raises == 2)
                        data.Called3betPreflop = true;
                }
            }

            return data;
        }
    }
}
