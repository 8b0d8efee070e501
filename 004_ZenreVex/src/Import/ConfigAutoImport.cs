using Common;
using ProtoBuf;

namespace ZenreVex.Import
{
    /// <summary>
    /// The import's settings of another tracker's database: the server last used.
    /// </summary>
    [ProtoContract]
    public class ConfigAutoImport : global::Common.SingleFileObject<ConfigAutoImport>
    {
        public static ConfigAutoImport I => _instance ?? (_instance = new ConfigAutoImport().Load());
        private static ConfigAutoImport _instance;

        [ProtoMember(1)]
        public ServerConnection SideServerConnection;
    }
}
