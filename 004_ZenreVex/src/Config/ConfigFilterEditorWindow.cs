using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The filter editor's window: the width the user gave its action details panel.
    /// </summary>
    [ProtoContract]
    public class ConfigFilterEditorWindow : global::Common.SingleFileObject<ConfigFilterEditorWindow>
    {
        public const double DefaultActionDetailsPanelWidth = 300;

        public static ConfigFilterEditorWindow I => _instance ?? (_instance = new ConfigFilterEditorWindow().Load());
        private static ConfigFilterEditorWindow _instance;

        [ProtoMember(1)]
        public double ActionDetailsPanelWidth = DefaultActionDetailsPanelWidth;
    }
}
