namespace Common
{
    public static class Paths
    {
        /// <summary>
        /// The extension of the program's protobuf files.
        /// </summary>
        public static string GetBinaryFileExt => ".bin";
    }
}
