using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Base of the stored objects that are kept under a base-typed member, such as the content of
    /// a stats table cell; each subtype has its own number here, which must not change.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(TextCellContent))]
    [ProtoInclude(101, typeof(StatsTable))]
    [ProtoInclude(102, typeof(StatCellContent))]
    [ProtoInclude(103, typeof(SystemStatCellContent))]
    [ProtoInclude(104, typeof(PostflopDiagramCellContent))]
    [ProtoInclude(105, typeof(BadgeCellContent))]
    public abstract class ProtoObject
    {
    }
}
