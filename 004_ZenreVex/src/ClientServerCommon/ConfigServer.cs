using Common;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// Where the licence and version server listens. Here it is this machine, where
    /// stubs/LicenseServer runs.
    /// </summary>
    [ProtoContract]
    public class ConfigServer : SingleFileObject<ConfigServer>
    {
        public static ConfigServer I => _instance ?? (_instance = new ConfigServer().Load());
        private static ConfigServer _instance;

        [ProtoMember(1)]
        public string Host = "127.0.0.1";

        [ProtoMember(2)]
        public int Port = 7431;

        [ProtoMember(3)]
        public string UpdateUrl = "http://127.0.0.1:7432/CalsaLiaSetup.exe";
    }
}
