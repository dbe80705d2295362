/*
 * Menu page with two buttons, one leading to the map manager and one to the waypoint layer page.
 * On load it takes the button images and background colours from the current theme. Each button
 * passes RemovePage=true in the query string so that the target page can drop this menu from the
 * back stack.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Device.Location;
using System.Windows.Navigation;

namespace MyTrax.Pages
{
	public partial class PageLayerMapChoose : PhoneApplicationPage
	{
		public PageLayerMapChoose()
		{
			InitializeComponent();
		}

		// ---------------------------------------------------------------------
		// Event management
		// ---------------------------------------------------------------------
		#region event
		private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
		{
			// Set icons style
			MapImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Themes.GetStringProperty(ThemeStringPropertyEnumeration.MapButtonImage), UriKind.RelativeOrAbsolute));
			// The theme supplies the image path as a string, which may be relative or absolute.
			WPImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Themes.GetStringProperty(ThemeStringPropertyEnumeration.WaypointsImage), UriKind.RelativeOrAbsolute));

			// Each rectangle gets its own brush of the same theme colour.
			MapButtonBackground.Fill = new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.ButtonBackgound));
			MapButtonBackground2.Fill = new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.ButtonBackgound));

			WPButtonBackground.Fill = new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.ButtonBackgound));
			WPButtonBackground2.Fill = new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.ButtonBackgound));
		}

		private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
		{
        }
        #endregion

        // ---------------------------------------------------------------------
        // User interface events methods
        // ---------------------------------------------------------------------
        #region user interface

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
		{
        }

		private void WPButton_Click(object sender, RoutedEventArgs e)
		{
			// PageLayerWaypoints sees RemovePage and removes one back entry, so Back from there
			// skips this menu.
			NavigationService.Navigate(new Uri("/Pages/PageLayerWaypoints.xaml?RemovePage=true", UriKind.Relative));
		}

		private void MapButton_Click(object sender, RoutedEventArgs e)
		{
			// Passes the same query flag to the map manager page.
			NavigationService.Navigate(new Uri("/Pages/PageMapManager2.xaml?RemovePage=true", UriKind.Relative));
		}
		#endregion user interface
	}
}
