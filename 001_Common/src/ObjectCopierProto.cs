namespace Common
{
    /// <summary>
    /// Copies objects deeply through protobuf, so the copy shares nothing with the original.
    /// </summary>
    public class ObjectCopierProto
    {
        public T Clone<T>(T obj)
        {
            return obj.CloneByProto();
        }
    }
}
