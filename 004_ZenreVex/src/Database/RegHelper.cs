/*
 * Decides whether a player or an alias counts as a regular and memoises each answer in two
 * dictionaries guarded by one lock. A single player is checked in this order: hero names, then a
 * color marker, then base stats from the repository. An alias is a regular when its regular
 * members hold at least as many hands as its other members. Entries are dropped per player or per
 * alias, or all at once after a manual import stops.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public class RegHelper:IRegHelper
    {
        private PlayersBaseStatsRepository _repository = Workflow.Get<PlayersBaseStatsRepository>();
        private IColorMarkersProvider _colorMarkersProvider;
        /// <summary>
        /// Keyed by nickname and room only, so the first answer stored for a player is returned for
        /// any later gameTypeOption.
        /// </summary>
        public Dictionary<NicknameRoom, bool> _cache = new Dictionary<NicknameRoom, bool>();
        public Dictionary<int, bool> _aliasCache = new Dictionary<int, bool>();
        /// <summary>
        /// Monitor locks are re-entrant, so the alias overload can call the player overload while
        /// it holds this lock.
        /// </summary>
        public object _lockObject = new object();

        /// <summary>
        /// A player's answer is dropped when his base stats change or go (a build, a clearing),
        /// and every player's when an import stops.
        /// </summary>
        public RegHelper()
        {
            _repository.AnyStatRecordUpdated += x => RemoveFromCache(x.Player);
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(x => OnImportFinished(null));
        }

        /// <summary>
        /// Resolved on first use and then kept in the field.
        /// </summary>
        private IColorMarkersProvider ColorMarkersProvider => _colorMarkersProvider ??
                                                              (_colorMarkersProvider =
                                                                  Workflow.Get<IColorMarkersProvider>());

        public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption)
        {
            lock (_lockObject)
            {
                var key = nickname.ToNicknameRoom(room);
                if (_cache.ContainsKey(key))
                    return _cache[key];

                // Hero names return true before the marker and stats checks, and that answer is
                // not written to the cache.
                if (Config.ConfigRooms.I.GetHeroname(room) == nickname)
                    return true;
                if (Config.ConfigHeronames.I.IsHero(nickname, room))
                    return true;
                // A color marker takes precedence over base stats. The repository is consulted
                // only when no marker is set.
                var marker = ColorMarkersProvider.GetMarkerSetByUser(nickname.ToNicknameRoom(room).ToPlayerAliasKey());
                bool retval;
                if (marker != null)
                    retval = marker.IsReg;
                else
                {
                    // Waits on the repository's player loading before reading. A player with no
                    // stats record counts as not a regular.
                    _repository.WaitLoadingPlayers();
                    var data = _repository.Get(nickname, room);
                    retval = data != null ? gameTypeOption.FishRegOption.IsReg(data) : false;
                }

                // Add cannot collide here because the key was checked as absent under the same
                // lock.
                _cache.Add(key,retval);
                return retval;
            }
        }

        public bool IsReg(int aliasId, GameTypeOption gameTypeOption)
        {
            lock (_lockObject)
            {
                bool retval;
                if(_aliasCache.TryGetValue(aliasId, out retval))
                    return retval;
                    
                var alias = aliasId.GetEntity<PlayerAlias>();
                // A missing alias returns false without caching, so it is looked up again on the
                // next call.
                if (alias == null)
                    return false;
                int regHands = 0;
                int fishHands = 0;
                foreach (var player in alias.Players)
                {
                    var isReg = IsReg(player.Nickname, player.Room, gameTypeOption);
                    var data = _repository.Get(player.Nickname, player.Room);
                    if (isReg)
                        regHands += data?.Hands ?? 0;
                    else
                        fishHands += data?.Hands ?? 0;
                }

                // For example, members with 300 regular hands and 200 other hands give true. 200
                // and 200 also give true, and so does an alias with no members (0 >= 0).
                retval = regHands >= fishHands;
                _aliasCache.Add(aliasId, retval);
                return retval;
            }
        }

        /// <summary>
        /// Routes by key type to the alias entry or the player entry. Removing a player does not
        /// remove alias answers computed from that player.
        /// </summary>
        public void RemoveFromCache(PlayerAliasKey playerAliasKey)
        {
            if (playerAliasKey.IsAlias)
                RemoveFromCache(playerAliasKey.AliasId);
            else
                RemoveFromCache(playerAliasKey.SinglePlayer);
        }

        public void RemoveFromCache(int aliasId)
        {
            lock (_lockObject)
            {
                _aliasCache.RemoveIfExists(aliasId);
            }
        }

        public void RemoveFromCache(NicknameRoom player)
        {
            lock (_lockObject)
            {
                _cache.RemoveIfExists(player);
            }
        }

        /// <summary>
        /// The dgct argument is ignored, and every cached player and alias answer is cleared.
        /// </summary>
        private void OnImportFinished(ConfigGameTypes dgct)
        {
            lock (_lockObject)
            {
                _cache.Clear();
                _aliasCache.Clear();
            }
        }

        private void OnColorMarkerChanged(ColorMarkerChangedEventArgs obj)
        {
            RemoveFromCache(obj.PlayerAliasKey);
        }
    }
}
