namespace Common
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The object as T; throws InvalidCastException when it is not one.
        /// </summary>
        public static T Cast<T>(this object obj)
        {
            return (T)obj;
        }
    }
}
