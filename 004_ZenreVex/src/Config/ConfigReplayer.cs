using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Replayer settings.
    /// </summary>
    [ProtoContract]
    public class ConfigReplayer : global::Common.SingleFileObject<ConfigReplayer>
    {
        public static ConfigReplayer I => _instance ?? (_instance = new ConfigReplayer().Load());
        private static ConfigReplayer _instance;

        /// <summary>
        /// When set, moving a HUD panel over the replayer moves it over the real tables too, and
        /// the other way round.
        /// </summary>
        [ProtoMember(1)]
        public bool SynscronizeHUDWithRealGame;
    }
}
