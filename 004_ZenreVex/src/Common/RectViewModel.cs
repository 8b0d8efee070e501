using System.Windows;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A rectangle that a view binds to and follows as it changes.
    /// </summary>
    public class RectViewModel : ObservableObject
    {
        Rect rect;

        public RectViewModel(Rect rect)
        {
            this.rect = rect;
        }

        public Rect Rect
        {
            get { return rect; }
            set
            {
                rect = value;
                RaisePropertyChanged(nameof(Rect));
            }
        }
    }
}
