namespace ZenreVex.Common
{
    /// <summary>
    /// Wraps a value that may be null so that a list can offer null as a choice of its own.
    /// </summary>
    public class NullableItem<T>
    {
        public NullableItem(T value)
        {
            Value = value;
        }

        public T Value { get; }

        /// <summary>
        /// Items are equal by value, so a list's item is found again for a freshly wrapped value.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is NullableItem<T> other && Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? 0;
        }
    }
}
