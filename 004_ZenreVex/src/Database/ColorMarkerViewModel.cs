using Common;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// A player's colour marker as the players list shows it.
    /// </summary>
    public class ColorMarkerViewModel : ObservableObject
    {
        public ColorMarkerViewModel(ColorMarker model)
        {
            Model = model;
        }

        public ColorMarker Model { get; }
    }
}
