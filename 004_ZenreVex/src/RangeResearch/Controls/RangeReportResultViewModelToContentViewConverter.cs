/*
 * Builds the hover popup for a range report result. It returns nothing unless the mouse is over
 * the item, the standard statistics view for ordinary results, and a preflop or postflop stat
 * popup for custom-stat results.
 */
using System;
using System.Text;
using System.Windows.Data;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.RangeResearch.Controls
{
    public class RangeReportResultViewModelToContentViewConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must supply at least four values in this order; a missing value or a
            // wrong type throws on these casts.
            var viewData = (StatisticsViewData) values[0];
            var viewContext = (StatisticsViewContext) values[1];
            var isMouseOver = (bool) values[2];
            var resultVm = (RangeReportResultViewModel) values[3];

            // Returning null leaves the content empty, so a popup is built only while the item is
            // hovered.
            if (!isMouseOver) return null;

            // Ordinary results reuse the standard statistics converter on the result view model's
            // own data and context.
            if (!resultVm.IsCustomStatMode)
            {
                return new StatisticsViewDataConveter().Convert(new object[] {resultVm.StatisticsViewData, resultVm.StatisticsViewContext}, null, null, null);
            }

            // The custom popup path needs StatData filled in; a null one throws instead of
            // producing an empty popup.
            if (resultVm.StatisticsViewData.StatData == null) throw new InvalidOperationException("resultVm.StatisticsViewData.StatData should be filled until building report result view");

            // The report's custom filter picks the popup kind. Both kinds get the same 20-unit
            // left and top margin and the same border.
            return resultVm.Result.Header.Report.CustomFilter.IsPreflopFilter() 
                ? new PreflopStatPopupView(0, resultVm.StatisticsViewData, resultVm.StatisticsViewContext, resultVm.Result.Header.Report.CustomFilter).WithMargin(20, 20, 0, 0).PackIntoBorder("#353535", 3)
                : (object)new PostflopStatPopupView(0, resultVm.StatisticsViewData, resultVm.StatisticsViewContext, resultVm.Result.Header.Report.CustomFilter).WithMargin(20, 20, 0, 0).PackIntoBorder("#353535", 3);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
