using System.IO;
using ProtoBuf;

namespace Common
{
    public static class ProtoHelper
    {
        /// <summary>
        /// The object in protobuf form, through the default type model.
        /// </summary>
        public static byte[] SerializeToBytes<T>(this T obj)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The object read back from its protobuf form, through the given type model or the
        /// default one.
        /// </summary>
        public static T Deserialize<T>(this byte[] bytes, ProtoBuf.Meta.TypeModel model = null)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return model == null ? Serializer.Deserialize<T>(stream) : (T)model.Deserialize(stream, null, typeof(T));
            }
        }

        /// <summary>
        /// A deep copy made through protobuf: only the stored members are copied.
        /// </summary>
        public static T CloneByProto<T>(this T obj)
        {
            return Serializer.DeepClone(obj);
        }
    }
}
