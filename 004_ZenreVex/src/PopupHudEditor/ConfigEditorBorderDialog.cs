using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The cell border last applied in the editor.
    /// </summary>
    [ProtoContract]
    public class ConfigEditorBorderDialog : global::Common.SingleFileObject<ConfigEditorBorderDialog>
    {
        public static ConfigEditorBorderDialog I => _instance ?? (_instance = new ConfigEditorBorderDialog().Load());
        private static ConfigEditorBorderDialog _instance;

        [ProtoMember(1)]
        public BorderOptions LastAppliedCustomBorder;

        [ProtoMember(2)]
        public int LastAppliedTemplatedBorderId;

        [ProtoMember(3)]
        public bool IsLastAppliedTemplatedBorder;
    }
}
