using System.Windows.Media;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How postflop diagrams are shown, unless a diagram cell has options of its own.
    /// </summary>
    [ProtoContract]
    public class ConfigPostflopDiagram : global::Common.SingleFileObject<ConfigPostflopDiagram>
    {
        public static ConfigPostflopDiagram I => _instance ?? (_instance = new ConfigPostflopDiagram().Load());
        private static ConfigPostflopDiagram _instance;

        /// <summary>
        /// The text of a diagram shown as group abbreviations where restrictions apply.
        /// </summary>
        public static Brush RestrictedDiagramTextForegound => "#FFB0B0B0".ToBrush();

        /// <summary>
        /// The share of weak hands is shown on the diagram.
        /// </summary>
        [ProtoMember(1)]
        public bool ShowWeakHandsPercent;
    }
}
