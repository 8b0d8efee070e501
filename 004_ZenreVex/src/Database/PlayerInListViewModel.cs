/*
 * Backs one row of a players list. Update copies a PlayerHandsData, its base stats and a notes
 * flag into properties, and the two HitsFilter overloads test the row against cash or tournament
 * filter ranges. HandsData, BaseStats, HasNotes and ColorMarker raise change notifications. The
 * alias key and title are plain fields set alongside them.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

// ReSharper disable once CheckNamespace
namespace ZenreVex.Database
{
    public class PlayerInListViewModel : ObservableObject
    {
        private PlayerAliasKey _playerAliasKey;
        private string _playerTitle;
        private PlayerHandsData _handsData;
        private BaseStats _baseStats;
        private bool _hasNotes;
        private ColorMarkerViewModel _colorMarker;

        public PlayerInListViewModel()
        {
        }

        public PlayerInListViewModel(PlayerHandsData handsData, BaseStats baseStats, bool hasNotes)
        {
            Update(handsData, baseStats, hasNotes);
        }

        /// <summary>
        /// handsData must be non-null because its key and title are read here. PlayerAliasKey and
        /// PlayerTitle are set last, and unlike the three properties before them they raise no
        /// change notification.
        /// </summary>
        public void Update(PlayerHandsData handsData, BaseStats baseStats, bool hasNotes)
        {
            HandsData = handsData; 
            BaseStats = baseStats;
            HasNotes = hasNotes;
            PlayerAliasKey = handsData.PlayerAliasKey;
            PlayerTitle = handsData.PlayerTitle;
        }

        public PlayerAliasKey PlayerAliasKey
        {
            get => _playerAliasKey;
            set => _playerAliasKey = value;
        }
        public string PlayerTitle
        {
            get => _playerTitle;
            set => _playerTitle = value;
        }

        /// <summary>
        /// A single player's room comes straight from the key. For an alias the room is looked up
        /// with GetEntity, so a missing alias yields null instead of a room.
        /// </summary>
        public Rooms? Room => !PlayerAliasKey.IsAlias ? (Rooms?)PlayerAliasKey.SinglePlayer.Room : PlayerAliasKey.AliasId.GetEntity<PlayerAlias>()?.GetRoom();

        public PlayerHandsData HandsData
        {
            get => _handsData;
            set
            {
                _handsData = value;
                RaisePropertyChanged(nameof(HandsData));
            }
        }

        public BaseStats BaseStats
        {
            get => _baseStats;
            set
            {
                _baseStats = value;
                RaisePropertyChanged(nameof(BaseStats));
            }
        }

        public bool HasNotes
        {
            get => _hasNotes;
            set
            {
                _hasNotes = value;
                RaisePropertyChanged(nameof(HasNotes));
            }
        }

        public ColorMarkerViewModel ColorMarker
        {
            get => _colorMarker;
            set
            {
                _colorMarker = value;
                RaisePropertyChanged(nameof(ColorMarker));
            }
        }

        /// <summary>
        /// A null filter lets every row through. A missing summary or missing stats are tested as
        /// 0, so if HandsRange excludes 0, a player without a summary is filtered out. Only the
        /// cash side of the summary is checked. HandsData itself is dereferenced and must be set.
        /// </summary>
        public bool HitsFilter(PlayersCashFilter filter)
        {
            if (filter == null)
                return true;
            if (!filter.HandsRange.Contains(HandsData.WinningsSummary?.CashWinData.HandsCount ?? 0)
                || !filter.VpipRange.Contains(BaseStats?.Vpip  ?? 0)
                || !filter.PfrRange.Contains(BaseStats?.Pfr?? 0)
                || !filter.WonRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWon ?? 0)
                || !filter.WonEvRange.Contains(HandsData.WinningsSummary?.CashWinData.AllinEv ?? 0)
                || !filter.WinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.WinRate ?? 0)
                || !filter.EvWinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.EvWinRate ?? 0)
                || !filter.WonFromHeroRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWonFromHero ?? 0))
                return false;
            return true;
        }
        
        /// <summary>
        /// Follows the same rule as the cash overload but reads the tournament figures. It adds ROI
        /// and completed-tournament ranges and has no EV or won-from-hero checks.
        /// </summary>
        public bool HitsFilter(PlayersTournametnsFilter filter)
        {
            if (filter == null)
                return true;
            if (!filter.HandsRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.HandsCount ?? 0)
                || !filter.VpipRange.Contains(BaseStats?.Vpip ?? 0)
                || !filter.PfrRange.Contains(BaseStats?.Pfr ?? 0)
                || !filter.WonRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.NetWon ?? 0)
                || !filter.RoiRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.RoiInPercents ?? 0)
                || !filter.TournamentsCountRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.CompletedTournamentsCount ?? 0))
                return false;
            return true;
        }
    }
}
