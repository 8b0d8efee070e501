/*
 * Computes an operator's left padding as (deepest card tree level − the level of its nearest
 * enclosing card) × IndentPerTreeLevel, taking the deepest level from the expression panel root
 * or, without one, from the root card's cards.
 */
using System;
using System.Globalization;
using System.Windows;
using Common;

namespace ZenreVex.FilterEditor
{
	public class HandStrengthOperatorPaddingConverter : MarkupConverter
	{
		public double IndentPerTreeLevel { get; set; }
		
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var self = (HandStrengthCardOperatorViewModel)value;
			var root = self.FindRootParent<HandStrengthExpressionPanelViewModel>();
			var parent = self.FindParent<HandStrengthCardViewModel>();

			// E.g. MaxCardsTreeLevel 2 and parent level 2 give zero indent, so operators in the
			// deepest cards sit flush left.
			if (root != null && parent != null)
				return new Thickness((root.MaxCardsTreeLevel - parent.TreeLevel) * this.IndentPerTreeLevel, 0, 0, 0);

			if (parent != null && root == null && self.FindRootParent<HandStrengthCardViewModel>() != null)
				return new Thickness((self.FindRootParent<HandStrengthCardViewModel>().GetAllCards().MaxOrDefault(x => x.TreeLevel) - parent.TreeLevel) * this.IndentPerTreeLevel, 0, 0, 0);

			// Any other case, including no enclosing card, gets zero padding.
			return new Thickness();
		}
	}
}
