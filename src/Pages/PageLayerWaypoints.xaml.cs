/*
 * Lets the user choose which waypoint sources appear on the map and which imported file feeds the
 * local-file layer. Loaded copies each source's enabled state into its checkbox and binds the
 * import list to App.DropboxLocalFiles. The OK button writes the choices back through ApplyChanges
 * and then goes back, while the back key leaves without applying them. The geocaching and track
 * layers are visible only in the matching paid versions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Device.Location;
using System.Runtime.Serialization.Json;
using System.Windows.Threading;
using Microsoft.Phone.Net.NetworkInformation;

namespace MyTrax.Pages
{
	public partial class PageLayerWaypoints : PhoneApplicationPage
	{
		/// <summary>
		/// Set when the user touches the import list, so the next Loaded, after returning from the
		/// picker, keeps the user's choice instead of reselecting the stored file.
		/// </summary>
		protected bool IsReturnFromFileChooser = false;
		/// <summary>
		/// Makes the back-stack removal happen once per page instance, since Loaded runs again on
		/// each return to the page.
		/// </summary>
		protected bool mRemovePageDone = false;

		public PageLayerWaypoints()
		{
			InitializeComponent();
			App.AppBarRenameLabels(ApplicationBar);
		}

		// ---------------------------------------------------------------------
		// Event management
		// ---------------------------------------------------------------------
		#region event
		private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
		{
			if ((NavigationContext.QueryString.ContainsKey("RemovePage")) && (!mRemovePageDone))
			{
				// Removes the page below this one, such as the layer menu, so Back goes past it.
				NavigationService.RemoveBackEntry();
				mRemovePageDone = true;
			}

			// Set visibility of PRO layers
			CanvasGeocaching.Visibility = App.IsGeocachingVersion ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			// A hidden layer keeps its checkbox value, and ApplyChanges still writes it.
			CanvasTracks.Visibility = App.IsOutdoorVersion ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

			chkPanoramio.IsChecked = App.PanoramioManager.IsEnabled;
			chkImport.IsChecked = App.LocalFileWayPointManager.IsEnabled;
			chkGeocaching.IsChecked = App.GeocachingManager.IsEnabled;
			chkFavorites.IsChecked = App.MapOptions.ShowFavorites;
			chkGPSies.IsChecked = App.GPSiesManager.IsEnabled;
			chkPOI.IsChecked = App.POIManager.IsEnabled;

			ImportList.DataContext = App.DropboxLocalFiles;

			if (!IsReturnFromFileChooser) // Only at first loading
			{
				// Compares each file name with the stored GPX path; if several match, the last one
				// is selected, and with no match the selection stays as it was.
				int i = 0;
				foreach (MyTrax.Model.Dropbox.DropboxItem item in App.DropboxLocalFiles)
				{
					if (item.FileName.Equals(App.LocalFileWayPointManager.GPXFilePath))
					{
						ImportList.SelectedIndex = i;
					}
					i++;
				}
			}
			// Cleared so that a touch on the list skips the reselection for one reload only.
			IsReturnFromFileChooser = false;
		}

		private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
		{
		}
		#endregion event

		// ---------------------------------------------------------------------
		// User interface events methods
		// ---------------------------------------------------------------------
		#region user interface
		private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void appbar_ok_Click(object sender, EventArgs e)
		{
			ApplyChanges();
			NavigationService.GoBack();
		}

		private void menuOption_Click(object sender, EventArgs e)
		{
			NavigationService.Navigate(new Uri("/Pages/PageSearchOptions.xaml", UriKind.Relative));
		}

		protected void ApplyChanges()
		{
			App.PanoramioManager.IsEnabled = chkPanoramio.IsChecked.Value;
			App.LocalFileWayPointManager.IsEnabled = chkImport.IsChecked.Value;
			App.GeocachingManager.IsEnabled = chkGeocaching.IsChecked.Value;
			App.MapOptions.ShowFavorites = chkFavorites.IsChecked.Value;
			App.GPSiesManager.IsEnabled = chkGPSies.IsChecked.Value;
			App.POIManager.IsEnabled = chkPOI.IsChecked.Value;

			// With no selection, the stored GPX path is left unchanged.
			if (ImportList.SelectedIndex >= 0)
			{
				App.LocalFileWayPointManager.GPXFilePath = ((MyTrax.Model.Dropbox.DropboxItem)ImportList.SelectedItem).FileName;
			}
		}

		private void ImportList_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
		{
			// Fires on any touch of the list, including a scroll, and not only when the picker
			// opens.
			IsReturnFromFileChooser = true;
		}

		#region filter
		private void Filter_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			NavigationService.Navigate(new Uri("/Pages/PageFilter.xaml", UriKind.Relative));
		}

		private void FilterTracks_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			NavigationService.Navigate(new Uri("/Pages/PageTrackFilter.xaml", UriKind.Relative));
		}

		private void FilterPOI_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			// Without a network the POI filter page is not opened and only a message is shown.
			if(System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
			{
				NavigationService.Navigate(new Uri("/Pages/PageFilterPOI.xaml", UriKind.Relative));
			}
			else
			{
				MessageBox.Show(AppResources.String_No_Internet, AppResources.String_Info, MessageBoxButton.OK);
			}
		}
		#endregion filter
		#endregion user interface

		// ---------------------------------------------------------------------
		// Private methods
		// ---------------------------------------------------------------------
		#region private method
		#endregion
	}
}
