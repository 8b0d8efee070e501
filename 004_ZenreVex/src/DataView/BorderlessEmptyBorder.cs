/*
 * Measures to zero size when its content adds no width or height beyond the border thickness, and
 * skips drawing while its height is almost zero.
 */
using Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.DataView
{
	public class BorderlessEmptyBorder : Border
	{
		protected override Size MeasureOverride(Size constraint)
		{
			Size size = base.MeasureOverride(constraint);

			if (size.Width <= BorderThickness.Left + BorderThickness.Right || size.Height <= BorderThickness.Top + BorderThickness.Bottom)
				return new Size();

			return size;
		}

		protected override void OnRender(DrawingContext dc)
		{
			if (!ActualHeight.IsAlmostZero())
				base.OnRender(dc);
		}
	}

}
