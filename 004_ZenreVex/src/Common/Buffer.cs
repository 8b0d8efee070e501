namespace ZenreVex.Common
{
    /// <summary>
    /// The editor's clipboard: what was copied last (cells, a style), kept within the program.
    /// </summary>
    public static class Buffer
    {
        static object data;

        public static void SetData(object value)
        {
            data = value;
        }

        /// <summary>
        /// Null when the clipboard is empty or holds another kind of data.
        /// </summary>
        public static T GetData<T>() where T : class
        {
            return data as T;
        }
    }
}
