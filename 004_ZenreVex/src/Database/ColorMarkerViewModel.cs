using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// A player's colour marker as the players list shows it.
    /// </summary>
    public class ColorMarkerViewModel : ObservableObject
    {
    }
}
