/*
 * Computes a card cell's left padding as (deepest card tree level − its ParentCard's level) ×
 * IndentPerTreeLevel, so shallower cells indent further and all cells line up on the right.
 */
using System;
using System.Globalization;
using System.Windows;
using Common;

namespace ZenreVex.FilterEditor
{
	public class HandStrengthCardCellPaddingConverter : MarkupConverter
	{
		public double IndentPerTreeLevel { get; set; }
		
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var cell = (HandStrengthCardCellViewModel)value;
			var root = cell.FindRootParent<HandStrengthExpressionPanelViewModel>();
			
			if (root != null && cell.ParentCard != null)
				return new Thickness((root.MaxCardsTreeLevel - cell.ParentCard.TreeLevel) * this.IndentPerTreeLevel, 0, 0, 0);

			// Without a panel root, the deepest level comes from the root card's own cards; e.g.
			// max 3, parent level 1, indent 10 gives a left padding of 20.
			if (cell.ParentCard != null && root == null && cell.FindRootParent<HandStrengthCardViewModel>() != null)
				return new Thickness((cell.FindRootParent<HandStrengthCardViewModel>().GetAllCards().MaxOrDefault(x => x.TreeLevel) - cell.ParentCard.TreeLevel) * this.IndentPerTreeLevel, 0, 0, 0);
			
			return new Thickness();
		}
	}
}
