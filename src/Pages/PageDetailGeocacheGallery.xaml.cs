/*
 * Shows the photos of the geocache currently chosen for detail and opens a tapped photo on its own
 * page. On load the page subscribes to the live client's completion event. It requests images only
 * when none are held yet, and spins the progress bar meanwhile. Unload removes the subscription. A
 * successful reply is stored and bound to the list and the counter. The chosen item reaches the
 * image page through App.CurrentImageData.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using MyTrax.GCLiveV6;
using MyTrax.Model.WayPoint;
using System.Collections.ObjectModel;

namespace MyTrax.Pages
{
    public partial class PageDetailGeocacheGallery : PhoneApplicationPage
    {
        /// <summary>
        /// Stays null until a successful reply, and is kept when the user comes back from the image
        /// page, so the images are not fetched again.
        /// </summary>
        protected ObservableCollection<ImageData> mImages;

        public PageDetailGeocacheGallery()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.LiveClient.GetImagesForGeocacheCompleted += LiveClient_GetImagesForGeocacheCompleted;
            if (mImages == null)
            {
                App.LiveClient.GetImagesForGeocacheAsync(App.GCLiveSettings.AccessToken, ((GeocacheWayPoint)App.CurrentWaypointForDetail).Code);
                PerformanceProgressBar.IsIndeterminate = true;
            }
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.LiveClient.GetImagesForGeocacheCompleted -= LiveClient_GetImagesForGeocacheCompleted;
        }

        private void PictureListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection is reset after navigating, so tapping the same photo again raises the event.
            if (PictureListBox.SelectedIndex >= 0)
            {
                App.CurrentImageData = mImages[PictureListBox.SelectedIndex];
                NavigationService.Navigate(new Uri("/Pages/PageDetailGeocacheImage.xaml", UriKind.Relative));
                PictureListBox.SelectedIndex = -1;
            }
        }

        private void LiveClient_GetImagesForGeocacheCompleted(object sender, GetImagesForGeocacheCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            // An error or a cancellation only stops the spinner, with no message to the user.
            if ((e.Error != null) || e.Cancelled)
                return;
            // A status code of 0 counts as success; any other code shows the service's own status
            // message.
            if ((e.Result != null) && (e.Result.Status.StatusCode == 0))
            {
                try
                {
                    mImages = e.Result.Images;
                    PictureListBox.DataContext = mImages;
                    Counter.DataContext = mImages;
                }
                catch
                {
                }
            }
            else if (e.Result != null)
            {
                MessageBox.Show(e.Result.Status.StatusMessage, "Error", MessageBoxButton.OK);
            }
        }
    }
}
