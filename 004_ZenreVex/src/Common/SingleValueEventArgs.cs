using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Event arguments that carry one value, e.g. the newly selected colour.
    /// </summary>
    public class SingleValueEventArgs<T> : EventArgs
    {
        public SingleValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
