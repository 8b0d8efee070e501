using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The look of the players' notes: font sizes and colours (as "#AARRGGBB" text).
    /// </summary>
    [ProtoContract]
    public class ConfigNotes : global::Common.SingleFileObject<ConfigNotes>
    {
        /// <summary>
        /// Loaded from its file on first access and then shared.
        /// </summary>
        public static ConfigNotes I => _instance ?? (_instance = new ConfigNotes().Load());
        private static ConfigNotes _instance;

        /// <summary>
        /// The ProtoMember numbers identify the fields in the saved file. Changing or reusing a
        /// number misreads existing files.
        /// </summary>
        [ProtoMember(1)]
        public double NotesFontSize = 12;

        [ProtoMember(2)]
        public double DateFontSize = 10;

        [ProtoMember(3)]
        public string NotesForeground = "#FF000000";

        [ProtoMember(4)]
        public string DateForeground = "#FF808080";

        [ProtoMember(5)]
        public string Background = "#FFFFFFE0";

        [ProtoMember(6)]
        public string SeparatorBrush = "#FFC0C0C0";

        /// <summary>
        /// Colours are kept as "#AARRGGBB" text, like the others here.
        /// </summary>
        [ProtoMember(7)]
        public string StatNoteMarkerBrush = "#FFFF0000";
    }
}
