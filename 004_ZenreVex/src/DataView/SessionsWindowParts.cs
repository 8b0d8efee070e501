/*
 * Parts of the sessions window. A dialog view model passes the player or alias the user picked on
 * to its observer. A date range view model reports every edit of either end as a new
 * ReportDateRange. ConfigSessions holds the window's settings, stored with protobuf and loaded
 * from file on the first read of I.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ProtoBuf;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Told which player or alias the user picked.
    /// </summary>
    public interface IPlayerDialogObserver
    {
        void OnPlayerSelected(NicknameRoom player);
        void OnPlayerAliasSelected(PlayerAlias alias);
    }

    /// <summary>
    /// Picks a stored player or an alias for its observer.
    /// </summary>
    public class PlayerDialogViewModel : ObservableObject
    {
        private readonly IPlayerDialogObserver _observer;

        public PlayerDialogViewModel(IPlayerDialogObserver observer)
        {
            _observer = observer;
            SelectPlayerCommand = new RelayCommand<NicknameRoom>(x => _observer.OnPlayerSelected(x));
            SelectAliasCommand = new RelayCommand<PlayerAlias>(x => _observer.OnPlayerAliasSelected(x));
        }

        /// <summary>
        /// Rebuilt from the alias repository on each read; empty when that repository is null.
        /// </summary>
        public List<PlayerAlias> Aliases => RepositoriesContainer.PlayerAliases?.ListObjects.ToList() ?? new List<PlayerAlias>();

        public ICommand SelectPlayerCommand { get; }
        public ICommand SelectAliasCommand { get; }
    }

    /// <summary>
    /// The date range of the sessions window; DateRangeChaged tells each change.
    /// </summary>
    public class ReportDateRangeViewModel : ObservableObject
    {
        private DateTime? _from;
        private DateTime? _to;

        public event Action<ReportDateRange> DateRangeChaged;

        public ReportDateRangeViewModel(ReportDateRange range)
        {
            // A null range leaves both ends open.
            _from = range?.From;
            _to = range?.To;
        }

        public DateTime? From
        {
            get { return _from; }
            set
            {
                _from = value;
                RaisePropertyChanged();
                // Raised after every set, even with the same value. Each time it carries a new
                // ReportDateRange, so listeners do not share this object's fields.
                DateRangeChaged?.Invoke(GetModel());
            }
        }

        public DateTime? To
        {
            get { return _to; }
            set
            {
                _to = value;
                RaisePropertyChanged();
                DateRangeChaged?.Invoke(GetModel());
            }
        }

        public ReportDateRange GetModel()
        {
            return new ReportDateRange { From = _from, To = _to };
        }
    }

    /// <summary>
    /// What the sessions window remembers: the player or alias, the tab and the dates.
    /// </summary>
    [ProtoContract]
    public class ConfigSessions : SingleFileObject<ConfigSessions>
    {
        /// <summary>
        /// Loaded from its file on the first access, then kept for every later one.
        /// </summary>
        public static ConfigSessions I => _instance ?? (_instance = new ConfigSessions().Load());
        private static ConfigSessions _instance;

        [ProtoMember(1)]
        public NicknameRoom? LastSelectedPlayer;

        [ProtoMember(2)]
        public int LastSelectedAliasId;

        /// <summary>
        /// Which tab was last open: tournament sessions when true, cash sessions otherwise.
        /// </summary>
        [ProtoMember(3)]
        public bool IsTourniesSessionsSelected;

        [ProtoMember(4)]
        public ReportDateRange DateRange = new ReportDateRange();
    }
}
