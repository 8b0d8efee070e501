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

        /// <summary>
        /// Runs the action on the object and returns the object, for use inside expressions.
        /// </summary>
        public static T Do<T>(this T obj, System.Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}
