using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The cell background last applied in the editor.
    /// </summary>
    [ProtoContract]
    public class ConfigEditorBackgroundDialog : global::Common.SingleFileObject<ConfigEditorBackgroundDialog>
    {
        public static ConfigEditorBackgroundDialog I => _instance ?? (_instance = new ConfigEditorBackgroundDialog().Load());
        private static ConfigEditorBackgroundDialog _instance;

        [ProtoMember(1)]
        public CellBackground LastAppliedCustomBackground;

        [ProtoMember(2)]
        public int LastAppliedTemplatedBackgroundId;

        [ProtoMember(3)]
        public bool IsLastAppliedTemplatedBackground;
    }
}
