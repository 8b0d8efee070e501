using ProtoBuf;

namespace ZenreVex.Import
{
    /// <summary>
    /// The manual import's settings: the period chosen (its index among the periods offered, 0
    /// for all hands) and the last folder imported.
    /// </summary>
    [ProtoContract]
    public class ConfigImport : global::Common.SingleFileObject<ConfigImport>
    {
        public static ConfigImport I => _instance ?? (_instance = new ConfigImport().Load());
        private static ConfigImport _instance;

        [ProtoMember(1)]
        public int LastMonthsToImport;

        [ProtoMember(2)]
        public string LastImportDirectory;
    }
}
