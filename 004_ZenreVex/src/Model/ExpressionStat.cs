/*
 * Holds only MultiEntity's fields; LoadProtoMetadata registers it as subtype 101.
 */
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class ExpressionStat : MultiEntity
    {
    }
}
