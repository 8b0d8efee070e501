/*
 * Adds a parameterless ActualWidthChanged event to a template column. The event is raised after
 * the base handling whenever the column's ActualWidth dependency property changes, which lets
 * ActualSizeBindingHelper follow column widths.
 */
namespace ZenreVex.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class NotifyWidthChangedDataGridColumn : DataGridTemplateColumn
    {
        public event Action ActualWidthChanged;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == ActualWidthProperty)
            {
                var handler = this.ActualWidthChanged;
                if (handler != null)
                {
                    handler();
                }
            }
        }
    }
}
