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

        public static T Deserialize<T>(this byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }
    }
}
