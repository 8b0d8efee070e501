using System.Windows;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    public delegate void DrawnElementEventHandler(object sender, DrawnElementEventArgs e);

    /// <summary>
    /// An event about one of the parts an element draws itself (e.g. a segment of a diagram).
    /// </summary>
    public class DrawnElementEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The part, as the drawing element describes it.
        /// </summary>
        public object DrawnElement { get; }

        public DrawnElementEventArgs(RoutedEvent routedEvent, object source, object drawnElement)
            : base(routedEvent, source)
        {
            DrawnElement = drawnElement;
        }

        protected override void InvokeEventHandler(System.Delegate genericHandler, object genericTarget)
        {
            ((DrawnElementEventHandler)genericHandler)(genericTarget, this);
        }
    }
}
