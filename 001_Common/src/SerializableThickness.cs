using ProtoBuf;

namespace Common
{
    /// <summary>
    /// The stored form of a thickness (padding, border): the four edges, without the WPF type, so
    /// that a model holding one loads where WPF does not. ThicknessExtensions converts both ways.
    /// </summary>
    [ProtoContract]
    public class SerializableThickness
    {
        [ProtoMember(1)]
        public double Left { get; set; }

        [ProtoMember(2)]
        public double Top { get; set; }

        [ProtoMember(3)]
        public double Right { get; set; }

        [ProtoMember(4)]
        public double Bottom { get; set; }

        public SerializableThickness()
        {
        }

        public SerializableThickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
