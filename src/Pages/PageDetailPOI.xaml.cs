/*
 * Shows the name, description, icon and tags of the point of interest held in
 * App.CurrentWaypointForDetail, and offers to add it as a favorite or navigate to it. The
 * constructor fills the page and sets up the app bar. When the point has no tags yet,
 * App.POIManager is asked to load them, and DetailUpdateDone binds them later. That handler is
 * attached while the page is loaded and removed when it unloads.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;

namespace MyTrax.Pages
{
    public partial class PageDetailPOI : PhoneApplicationPage
    {
        private IsolatedStorageFile isoStorage = IsolatedStorageFile.GetUserStoreForApplication();

        public PageDetailPOI()
        {
            InitializeComponent();
            App.AppBarRenameLabels(this.ApplicationBar);
            // Without a waypoint the page stays empty, with its app bar as declared.
            if (App.CurrentWaypointForDetail == null)
            {
                return;
            }
            // The cast requires the waypoint to be a POIWaypoint. Button 0 (add) is enabled only
            // for waypoints that are not already favorites, and button 1 is disabled when the
            // waypoint is already the target. The whole bar hides once both are off.
            FillDetail((Model.WayPoint.POI.POIWaypoint)App.CurrentWaypointForDetail);
            ((Microsoft.Phone.Shell.ApplicationBarIconButton)this.ApplicationBar.Buttons[0]).IsEnabled = !App.IsWaypointFavorite(App.CurrentWaypointForDetail);
            if (App.IsWaypointTarget(App.CurrentWaypointForDetail))
            {
                ((Microsoft.Phone.Shell.ApplicationBarIconButton)this.ApplicationBar.Buttons[1]).IsEnabled = false;
            }
            if (!((Microsoft.Phone.Shell.ApplicationBarIconButton)this.ApplicationBar.Buttons[0]).IsEnabled && !((Microsoft.Phone.Shell.ApplicationBarIconButton)this.ApplicationBar.Buttons[1]).IsEnabled)
            {
                this.ApplicationBar.IsVisible = false;
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription when the page loads again, for
            // example after returning from another page.
            App.POIManager.DetailUpdateDone -= POIManager_DetailUpdateDone;
            App.POIManager.DetailUpdateDone += POIManager_DetailUpdateDone;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.POIManager.DetailUpdateDone -= POIManager_DetailUpdateDone;
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Back first closes an open GoMenu and stays on the page; a second Back navigates
            // away.
            if (GoMenu.Visibility == Visibility.Visible)
            {
                GoMenu.Visibility = Visibility.Collapsed;
                e.Cancel = true;
            }
        }

        protected void FillDetail(MyTrax.Model.WayPoint.POI.POIWaypoint poi)
        {
            POITitle.Text = poi.Name;
            POIType.Text = poi.Description;
            // FileMode.Open requires the icon file named by Symbol to exist in isolated storage,
            // and it throws otherwise.
            using (IsolatedStorageFileStream poiIconStream = isoStorage.OpenFile(poi.Symbol, FileMode.Open, FileAccess.Read))
            {
                BitmapImage bmi = new BitmapImage();
                // Decoding at once is needed because the stream is disposed when the using block
                // ends.
                bmi.CreateOptions = BitmapCreateOptions.None;   //don't delay
                bmi.SetSource(poiIconStream);
                POIImage.Source = bmi;
            }
            // Set before LoadDetails so that DetailUpdateDone reads the tags of this point.
            App.POIManager.CurrentPOI = poi;
            if (poi.Tags.Count == 0)
            {
                // Offline with no tags, the tag list stays unbound.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    App.POIManager.LoadDetails(poi);
                }
            }
            else
            {
                POITags.DataContext = new ViewModel.KeyValueNotifyList(App.POIManager.CurrentPOI.Tags);
            }
        }

        private void AppBar_Add(object sender, EventArgs e)
        {
            // After adding, button 0 is disabled so the same point cannot be added twice from this
            // page.
            App.CloneAndAddAsFavoriteWaypoint(App.CurrentWaypointForDetail, false);
            ((Microsoft.Phone.Shell.ApplicationBarIconButton)this.ApplicationBar.Buttons[0]).IsEnabled = false;
        }

        private void AppBar_Go(object sender, EventArgs e)
        {
            App.GoMenuFadeIn(GoMenu, App.CurrentWaypointForDetail);
        }

        private void GoMenu_MenuSelected(object sender, Controls.GoMenuEventArgs e)
        {
            // Passes the result of Clone rather than the detail waypoint itself.
            App.GoMenuSelected(NavigationService, e, App.CurrentWaypointForDetail.Clone(), PerformanceProgressBar, null);
        }

        private void POIManager_DetailUpdateDone(object sender, EventArgs e)
        {
            POITags.DataContext = new ViewModel.KeyValueNotifyList(App.POIManager.CurrentPOI.Tags);
        }
    }
}
