/*
 * A tab control for the main popup. It closes its window when the template's close button is
 * clicked, and pins that window when the view model's context reports a range research report.
 * TabsPlacement is a dependency property that defaults to TopLeft.
 */
using Common;
using ZenreVex.Common;
using System.Linq;
using System.Windows.Media.TextFormatting;
using System.Windows.Controls;
using MaterialDalronexDesign;
using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class MainPopupView : MaterialTabControl
	{
		public static readonly DependencyProperty TabsPlacementProperty =
			DependencyProperty.Register( "TabsPlacement", typeof( PopupTabsPlacement ),
				typeof( MainPopupView ), new PropertyMetadata( PopupTabsPlacement.TopLeft ) );



		private Button CloseButton => GetTemplateChild("PART_CloseButton") as Button;

		private Button MinimizeButton => GetTemplateChild("PART_MinimizeButton") as Button;



		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The template must contain a Button named PART_CloseButton; otherwise this line
			// throws.
			CloseButton.Click += CloseButton_Click;

			// Comparing with true treats a missing view model as not pinned.
			if (DataContext.Cast<MainPopupViewModel>()?.Context.IsRangeResearchReport == true)
				PinableWindowHelper.SetIsPinned(this.FindParentWindow(), true);
		}

		public PopupTabsPlacement TabsPlacement
		{
			get { return (PopupTabsPlacement)GetValue( TabsPlacementProperty ); }
			set { SetValue( TabsPlacementProperty, value ); }
		}



		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			Window window = this.FindParentWindow();

			window.Close();
		}
	}
}
