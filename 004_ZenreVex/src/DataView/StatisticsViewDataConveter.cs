using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The values are view data and view context; gives the stat pages of the context's range
    /// research report popup, else of the first popup profile, showing the data. Null without a
    /// popup.
    /// </summary>
    public class StatisticsViewDataConveter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var data = (StatisticsViewData)values[0];
            var context = (StatisticsViewContext)values[1];

            var popup = context.RangeResearchReportPopup ?? Workflow.Get<Repository<PopupProfile>>()?.ListObjects.FirstOrDefault()?.Popup;
            return popup == null ? null : StatsTableCellPopupHelper.GetStatPagesView(popup, data, context);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
