using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The font last applied in the editor, offered again next time.
    /// </summary>
    [ProtoContract]
    public class ConfigEditorFontDialog : global::Common.SingleFileObject<ConfigEditorFontDialog>
    {
        public static ConfigEditorFontDialog I => _instance ?? (_instance = new ConfigEditorFontDialog().Load());
        private static ConfigEditorFontDialog _instance;

        [ProtoMember(1)]
        public FontOptions LastAppliedFont;

        [ProtoMember(2)]
        public int LastAppliedTemplatedFontId;

        [ProtoMember(3)]
        public bool IsLastAppliedTemplatedFont;
    }
}
