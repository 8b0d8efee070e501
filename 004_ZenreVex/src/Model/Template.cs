using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named style (a font, a cell background, a border) that cells share by its id.
    /// </summary>
    [ProtoContract]
    public class Template<T>
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public T Value { get; set; }
    }
}
