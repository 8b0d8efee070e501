using System.Windows;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// The stored form of a horizontal alignment: the enum's number, without the WPF type, so that
    /// a model holding one loads where WPF does not. Converts to and from the WPF enum by itself.
    /// </summary>
    [ProtoContract]
    public struct SerializableHorizontalAlignment
    {
        [ProtoMember(1)]
        public int Value { get; set; }

        public static SerializableHorizontalAlignment Center => new SerializableHorizontalAlignment { Value = 1 };

        public static implicit operator HorizontalAlignment(SerializableHorizontalAlignment alignment)
        {
            return (HorizontalAlignment)alignment.Value;
        }

        public static implicit operator SerializableHorizontalAlignment(HorizontalAlignment alignment)
        {
            return new SerializableHorizontalAlignment { Value = (int)alignment };
        }
    }

    /// <summary>
    /// The stored form of a vertical alignment, as SerializableHorizontalAlignment.
    /// </summary>
    [ProtoContract]
    public struct SerializableVerticalAlignment
    {
        [ProtoMember(1)]
        public int Value { get; set; }

        public static SerializableVerticalAlignment Center => new SerializableVerticalAlignment { Value = 1 };

        public static implicit operator VerticalAlignment(SerializableVerticalAlignment alignment)
        {
            return (VerticalAlignment)alignment.Value;
        }

        public static implicit operator SerializableVerticalAlignment(VerticalAlignment alignment)
        {
            return new SerializableVerticalAlignment { Value = (int)alignment };
        }
    }
}
