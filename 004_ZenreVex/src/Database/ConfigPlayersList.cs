using System;
using ProtoBuf;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list's settings: the mode chosen (cash or tournaments; none yet when null), the
    /// filters of both modes and whether the filters are expanded.
    /// </summary>
    [ProtoContract]
    public class ConfigPlayersList : global::Common.SingleFileObject<ConfigPlayersList>
    {
        public static ConfigPlayersList I => _instance ?? (_instance = new ConfigPlayersList().Load());
        private static ConfigPlayersList _instance;

        [ProtoMember(1)]
        public bool? IsCashSelected;

        [ProtoMember(2)]
        public bool IsExpanded;

        [ProtoMember(3)]
        public PlayersCashFilter PlayersCashFilter = new PlayersCashFilter();

        [ProtoMember(4)]
        public PlayersTournametnsFilter PlayersTournamentsFilter = new PlayersTournametnsFilter();

        /// <summary>
        /// Raised when another part of the program chooses the mode.
        /// </summary>
        public event Action<object> ModeChanged;
    }
}
