/*
 * Holds one protobuf-tagged setting, a report popup profile id, behind a shared instance that is
 * created and filled by Load on first access.
 */
using Newtonsoft.Json;
using ProtoBuf;
using Common;
using ZenreVex.Hud;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class ConfigRangeResearch : SingleFileObject<ConfigRangeResearch>
    {
        [ProtoMember(1)] public int ReportPopupProfileId;

        private static ConfigRangeResearch instance;
        public static ConfigRangeResearch I => instance ?? (instance = new ConfigRangeResearch().Load());
    }
}
