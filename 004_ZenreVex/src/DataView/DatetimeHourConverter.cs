/*
 * Turns an int into a two-digit hour string such as 7 into "07:00"; any other value is passed back
 * unchanged.
 */
using Common;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
	public class DatetimeHourConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is int)
			{
				return $"{((int)value).ToString("00")}:00";
			}
			else
			{
				return value;
			}
		}
	}
}
