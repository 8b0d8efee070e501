using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Fonts and indentation of filter descriptions.
    /// </summary>
    [ProtoContract]
    public class ConfigFilterDescription : SingleFileObject<ConfigFilterDescription>
    {
        private static ConfigFilterDescription _I;
        /// <summary>
        /// The first read creates and loads the instance; later reads return the same one.
        /// </summary>
        public static ConfigFilterDescription I => _I ?? (_I = new ConfigFilterDescription().Load());

        [ProtoMember(1)]
        public FontOptions PlayersActionFont { get; set; } = new FontOptions { Foreground = "#FF1E88E5", FontSize = 13 };

        [ProtoMember(2)]
        public FontOptions VillainsActionFont { get; set; } = new FontOptions { Foreground = "#FFE53935", FontSize = 13 };

        [ProtoMember(3)]
        public FontOptions DetailsFont { get; set; } = new FontOptions { Foreground = "Black", FontSize = 12 };

        [ProtoMember(4)]
        public FontOptions FootnoteFont { get; set; } = new FontOptions { Foreground = "Gray", FontSize = 11 };

        /// <summary>
        /// Put before each detail line.
        /// </summary>
        [ProtoMember(5)]
        public string Indent { get; set; } = "    ";
    }
}
