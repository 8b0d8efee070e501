using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The colour markers the user can set on players.
    /// </summary>
    [ProtoContract]
    public class ConfigColorMarkers : global::Common.SingleFileObject<ConfigColorMarkers>
    {
        public static ConfigColorMarkers I => _instance ?? (_instance = new ConfigColorMarkers().Load());
        private static ConfigColorMarkers _instance;

        [ProtoMember(1)]
        public List<ColorMarker> ColorMarkers = new List<ColorMarker>();
    }
}
