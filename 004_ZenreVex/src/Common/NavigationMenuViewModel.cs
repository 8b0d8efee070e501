using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The vertical navigation menu of a window.
    /// </summary>
    public class NavigationMenuViewModel : ObservableObject
    {
    }
}
