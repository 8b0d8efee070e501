/*
 * Formats a DateTime with DateTimeHelper.Format_dd_mmmm_yyyy in the current UI culture; any other
 * value type fails the cast.
 */
using Common;
using System;
using System.Globalization;

namespace ZenreVex.DataView
{
	public class DatetimeToFullMonthFormatConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ((DateTime)value)
				.ToString(DateTimeHelper.Format_dd_mmmm_yyyy, CultureInfo.CurrentUICulture);
		}
	}
}
