/*
 * Turns a ReplayerProfile value into a string built from its RootDir.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common;

namespace ZenreVex.Replayer
{
	public class ReplayerProfileToNameConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null or non-ReplayerProfile value throws, because the cast and RootDir access are
			// unchecked.
			return ((ReplayerProfile)value).RootDir.Remove("\\");
		}
	}
}
