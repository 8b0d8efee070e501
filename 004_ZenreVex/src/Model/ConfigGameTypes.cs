using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The game types that hands are counted under, and their options.
    /// </summary>
    [ProtoContract]
    public class ConfigGameTypes : global::Common.SingleFileObject<ConfigGameTypes>
    {
        public static ConfigGameTypes I => _instance ?? (_instance = new ConfigGameTypes().Load());
        private static ConfigGameTypes _instance;
    }
}
