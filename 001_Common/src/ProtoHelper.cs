using System.IO;
using ProtoBuf;

namespace Common
{
    public static class ProtoHelper
    {
        /// <summary>
        /// The object in protobuf form, through the default type model.
        /// </summary>
        public static byte[] SerializeToBytes<T>(T obj)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, obj);
                return stream.ToArray();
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
