using System.Windows;
using MaterialDalronexDesign.Controls;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// A busy indicator: while active it runs indeterminately and shows, otherwise it is hidden.
    /// </summary>
    public class ProgressRing : MaterialProgressRing
    {
        public bool IsActive
        {
            get => IsIndeterminate;
            set
            {
                IsIndeterminate = value;
                Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }
    }
}
