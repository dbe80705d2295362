/*
 * Shows a Panoramio photo waypoint: the medium-size picture, its name and owner, and on request
 * the owner's Panoramio user page in an embedded browser. The constructor fills the view from
 * App.CurrentWaypointForDetail and sets the two app bar buttons, hiding the bar when both are
 * disabled. The browser navigates only once mPanoramioBrowserLoaded is set. Both the link click
 * and the browser's Loaded event call SetPanoramioBrowserUrl, and whichever runs once the browser
 * is ready and visible does the navigation. While loaded, the page listens for RouteLoaded so it
 * can leave once a route from the Go menu is ready.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Net.NetworkInformation;
using MyTrax.Model;
using MyTrax.Model.Route;
using MyTrax.Model.WayPoint;

namespace MyTrax.Pages
{
    public partial class PageDetailPanoramio : PhoneApplicationPage
    {
        /// <summary>
        /// Instance Variables
        /// </summary>
        protected bool mPanoramioBrowserLoaded;

        public PageDetailPanoramio()
        {
            InitializeComponent();

            App.AppBarRenameLabels(ApplicationBar);

            // With no current waypoint the controls stay empty and the app bar is left as
            // declared.
            if (App.CurrentWaypointForDetail == null) return;

            // The cast requires a PanoramioWayPoint; any other waypoint type throws
            // InvalidCastException.
            FillDetail((PanoramioWayPoint)App.CurrentWaypointForDetail);

            ApplicationBarIconButton appBarButton = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
            appBarButton.IsEnabled = !App.IsWaypointFavorite(App.CurrentWaypointForDetail);

            // Button 1 is disabled when arriving from favorites or the waypoint list, or when the
            // waypoint is the current target.
            if (App.IsComeFromFavorites || App.IsComeFromWaypoints || App.IsWaypointTarget(App.CurrentWaypointForDetail))
            {
                appBarButton = (ApplicationBarIconButton)ApplicationBar.Buttons[1];
                appBarButton.IsEnabled = false;
            }

            // Switch off Application bar if everything is disabled
            if (!((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled &&
                !((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled) ApplicationBar.IsVisible = false;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.RouteManager.Loader.RouteLoaded += Loader_RouteLoaded;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.RouteManager.Loader.RouteLoaded -= Loader_RouteLoaded;
        }
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Back closes the picture browser first, then the Go menu, and leaves the page only
            // when neither is open.
            if (PictureBrowser.Visibility == Visibility.Visible)
            {
                PictureBrowser.Visibility = Visibility.Collapsed;
                PictureWebBrowser.Visibility = Visibility.Collapsed;
                e.Cancel = true;
                return;
            }
            if (GoMenu.Visibility == Visibility.Visible)
            {
                GoMenu.Visibility = Visibility.Collapsed;
                e.Cancel = true;
            }
        }
        private void Loader_RouteLoaded(object sender, RouteLoadedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            GoMenu.Visibility = Visibility.Collapsed;

            // If we came from maps page, we need to back to there, 
            if (App.IsComeFromMap)
            {
                NavigationService.GoBack();
            }
            else
            {
                NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?ShowRoute=true", UriKind.Relative));
            }
        }

        protected void FillDetail(PanoramioWayPoint panoramio)
        {
            // Load picture detail page
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // Example: a PhotoFile URL containing thumbnail is loaded with that part replaced
                // by medium, giving the larger picture.
                PictureDetailImage.Source = new BitmapImage(new Uri(panoramio.PhotoFile.Replace("thumbnail", "medium"), UriKind.Absolute));
            }
            else
            {
                // Offline, a packaged placeholder is shown at its natural size and the link to the
                // user page is hidden.
                PictureDetailImage.Source = new BitmapImage(new Uri("/MyTrax;component/Images/no_internet.png", UriKind.Relative));
                PictureDetailImage.Stretch = Stretch.None;

                PictureDetailLink.Visibility = Visibility.Collapsed;
            }

            PictureDetailName.Text = panoramio.Name;
            PictureDetailOwner.Text = panoramio.UserName;


            // Make sure, that no browser is shown when this view first appear
            PictureBrowser.Visibility = Visibility.Collapsed;
            PictureWebBrowser.Visibility = Visibility.Collapsed;
        }

        private void PictureDetailLink_Click(object sender, RoutedEventArgs e)
        {
            // If the browser has not yet loaded while visible, the call below returns at once and
            // PictureWebBrowser_Loaded navigates instead.
            PictureBrowser.Visibility = Visibility.Visible;
            PictureWebBrowser.Visibility = Visibility.Visible;
            SetPanoramioBrowserUrl();


            // Lade Panoramio Mappages in den Browser, der nach Sichtbarkeitsumschaltung auch erstmals genutzt wird

        }

        protected void SetPanoramioBrowserUrl()
        {
            // ifPANO Browser noch nicht geladen, dann 
            if (!mPanoramioBrowserLoaded) return;

            // Lade Seite des Benutzers
            String strUrl = String.Format("http://www.panoramio.com/user/{0}", ((PanoramioWayPoint)App.CurrentWaypointForDetail).UserId);
            // Navigates only when the browser shows no page or a different one, so opening the
            // view again does not reload the same user page. The progress bar runs until
            // LoadCompleted.
            if ((null == PictureWebBrowser.Source) || (!PictureWebBrowser.Source.AbsoluteUri.Equals(strUrl)))
            {
                PerformanceProgressBar.IsIndeterminate = true;
                PictureWebBrowser.Navigate(new Uri(strUrl));
            }

        }

        private void PictureWebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
        }

        private void PictureWebBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            // Just Proceed if browser is ready for usage
            if (PictureBrowser.Visibility == Visibility.Collapsed) return;

            // Jetzt sind wir hier
            this.mPanoramioBrowserLoaded = true;

            // Set URL
            SetPanoramioBrowserUrl();
        }

        private void AppBar_Add(object sender, EventArgs e)
        {

            // No edits exist on this page, so the photo waypoint is added as loaded.
            App.CloneAndAddAsFavoriteWaypoint(App.CurrentWaypointForDetail);

            // disable button, after this waypoint is added.
            ApplicationBarIconButton appBarButton = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
            appBarButton.IsEnabled = false;
        }

        private void AppBar_Go(object sender, EventArgs e)
        {
            App.GoMenuFadeIn(GoMenu, App.CurrentWaypointForDetail);
        }

        private void GoMenu_MenuSelected(object sender, MyTrax.Controls.GoMenuEventArgs e)
        {
            // A clone is passed rather than the waypoint shown on this page.
            App.GoMenuSelected(NavigationService, e, App.CurrentWaypointForDetail.Clone(), PerformanceProgressBar);
        }
    }
}
