using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// An editor part that handles the keys pressed while it is active.
    /// </summary>
    public interface IKeyboardScope
    {
        /// <summary>
        /// True when the key was handled.
        /// </summary>
        bool OnKeyPressed(KeyEventArgs e);
    }
}
