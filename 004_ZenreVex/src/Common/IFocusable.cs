using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item that can hold the focus, one at a time within its scope.
    /// </summary>
    public interface IFocusable<T>
    {
        bool IsFocused { get; set; }

        event Action<T> GotFocus;

        event Action<T> LostFocus;
    }
}
