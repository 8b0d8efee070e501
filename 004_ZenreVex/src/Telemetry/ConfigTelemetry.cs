using Common;
using ProtoBuf;

namespace ZenreVex.Telemetry
{
    /// <summary>
    /// Where telemetry is sent. Here it is this machine, so nothing leaves it.
    /// </summary>
    [ProtoContract]
    public class ConfigTelemetry : SingleFileObject<ConfigTelemetry>
    {
        public static ConfigTelemetry I => _instance ?? (_instance = new ConfigTelemetry().Load());
        private static ConfigTelemetry _instance;

        [ProtoMember(1)]
        public string EndpointAddress = "http://127.0.0.1:7433/v2/track";
    }
}
