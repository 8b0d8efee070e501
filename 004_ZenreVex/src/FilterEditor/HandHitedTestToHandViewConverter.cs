/*
 * Turns a HandHitedTest into a HandView for binding, built from the test's hand with the hit
 * player set as the view's player.
 */
using System;
using System.Globalization;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.FilterEditor
{
	public class HandHitedTestToHandViewConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var test = (HandHitedTest)value;
			return new HandView(HandViewProps.Create(test.Hand)
				.Player(test.HitedPlayer)
				.Build());
		}
	}
}
