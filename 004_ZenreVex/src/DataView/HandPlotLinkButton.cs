/*
 * A button that posts the hand's history to HandPostService and opens the returned link in a
 * browser. While the post is pending, the button shows a spinner instead of its icon-and-caption
 * content. The IsPosting setter does every content swap, so GetLinkExecute only toggles that flag
 * around the awaited call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using Common.Helpers;
using ZenreVex.Properties;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
	public class HandPlotLinkButton : Button
	{
		private readonly HandPlotInfo hand;
		private Thickness padding;
		private bool isPosting;

		public HandPlotLinkButton(HandPlotInfo hand)
		{
			this.hand = hand;
			IsPosting = false;
			Click += (sender, e) => GetLinkExecute();
		}

		public bool IsPosting
		{
			get
			{
				return isPosting;
			}
			set
			{
				isPosting = value;

				if (value)
				{
					// Before the spinner goes in, the padding is saved and the current rendered
					// size is pinned. This stops the smaller 16x16 ring from shrinking the button
					// while the post runs.
					padding = Padding;
					Height = ActualHeight;
					Width = ActualWidth;
					Content = new ProgressRing
					{
                        IsActive = true,
						Width = 16,
						Height = 16,
                        Foreground = Brushes.Black,
						Padding = new Thickness(0)
					};
				}
				else
                {
					// The saved padding is reapplied only if one was captured. On the first call
					// from the constructor, nothing has been saved yet.
					if (!padding.IsDefault())
					{
						Padding = padding;
					}

					// Setting NaN clears the fixed size pinned while posting, so the button sizes
					// to its content again.
					Width = double.NaN;
					Height = double.NaN;

                    Content = new StackPanel { Orientation = Orientation.Horizontal }.WithChildren(
                        new Image {
                            Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/HandView/link-ico.png", System.UriKind.RelativeOrAbsolute)),
                            Width=15,
                            Height=15
                            }.AlignLeftCenter(),
                        new TextBlock
                        {
                            Foreground = Brushes.Black,
						    FontSize = HandPlotView.ButtonsFont.FontSize,
						    Text = PropertiesHelper<Properties.Common>.GetValue("GetLink").ToUpper()
					    }.WithMargin(8, 0, 0, 0).AlignLeftCenter());
                    
                }
			}
		}

		/// <summary>
		/// The method is async void because it is called from the Click handler. IsPosting is reset
		/// only if the post finishes without throwing, and an empty or whitespace link opens
		/// nothing.
		/// </summary>
		public async void GetLinkExecute()
		{
			IsPosting = true;

			var link = await HandPostService.Post(hand.HandHistory);

			if (!string.IsNullOrWhiteSpace(link))
			{
				UrlHelper.OpenUrl(link);
			}

			IsPosting = false;
		}
	}
}
