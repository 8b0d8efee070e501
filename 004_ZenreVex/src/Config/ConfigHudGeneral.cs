using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// General HUD settings.
    /// </summary>
    [ProtoContract]
    public class ConfigHudGeneral : global::Common.SingleFileObject<ConfigHudGeneral>
    {
        public static ConfigHudGeneral I => _instance ?? (_instance = new ConfigHudGeneral().Load());
        private static ConfigHudGeneral _instance;

        /// <summary>
        /// A player's panels are hidden once he folds.
        /// </summary>
        [ProtoMember(1)]
        public bool HideHudIfFolded;

        /// <summary>
        /// Clicks on HUD cells open no popups.
        /// </summary>
        [ProtoMember(2)]
        public bool DisablePopups;

        /// <summary>
        /// Tables are also looked for among windows of any class, for hands converted from
        /// another room's histories.
        /// </summary>
        [ProtoMember(3)]
        public bool EnableHudBasedOnConvertedHh;

        /// <summary>
        /// HUD panels cannot be dragged.
        /// </summary>
        [ProtoMember(4)]
        public bool IsHudLocked;

        /// <summary>
        /// During a hand the HUD changes only when the hero is next to act.
        /// </summary>
        [ProtoMember(5)]
        public bool UpdateHudOnlyOnHerosAction;

        /// <summary>
        /// All panels are hidden once the hero folds.
        /// </summary>
        [ProtoMember(6)]
        public bool HideHudIfHeroFolded;

        /// <summary>
        /// The cards shown at the last showdown are laid over the seats.
        /// </summary>
        [ProtoMember(7)]
        public bool ShowLastShowdown = true;
    }
}
