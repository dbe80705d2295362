/*
 * Shows import sources as tappable panels and sends the user to the chosen source's page. On load
 * it reads TrackMode and HideURL from the query string, hides the URL panel when HideURL is true,
 * and hides the PQ panel in track mode or when App.IsGeocachingVersion is false. Each tap shows
 * the panel's active color, sets App.IsSelectImportPageNavigated and navigates; the Dropbox and
 * SkyDrive targets get "?TrackMode=true" appended when track mode is on. Loading clears the flag
 * and gives every panel its normal color again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Threading;
using Microsoft.Phone.Tasks;

namespace MyTrax.Pages
{
    public partial class PageSelectImport2 : PhoneApplicationPage
    {
        /// <summary>
        /// Taken from the TrackMode query value. It controls whether the PQ panel is hidden and
        /// whether TrackMode is passed on to the Dropbox and SkyDrive pages.
        /// </summary>
        protected bool mIsTrackMode = false;
        protected bool mHideURL = false;

        // Konstruktor
        public PageSelectImport2()
        {
            InitializeComponent();
        }

        #region Events

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.IsSelectImportPageNavigated)
            {
                App.IsSelectImportPageNavigated = false;
            }
            // Both query values go through Convert.ToBoolean, which accepts "true" or "false" in
            // any letter case and throws FormatException on other text; a missing key keeps the
            // field's default of false.
            if (this.NavigationContext.QueryString.ContainsKey("TrackMode"))
            {
                this.mIsTrackMode = System.Convert.ToBoolean(NavigationContext.QueryString["TrackMode"]);
            }
            if (this.NavigationContext.QueryString.ContainsKey("HideURL"))
            {
                this.mHideURL = System.Convert.ToBoolean(NavigationContext.QueryString["HideURL"]);
            }
            if (this.mHideURL)
            {
                PanelURL.Visibility = Visibility.Collapsed;
            }

            // The PQ panel stays visible only when track mode is off and App.IsGeocachingVersion
            // is true.
            if (this.mIsTrackMode || !App.IsGeocachingVersion)
            {
                PanelPQ.Visibility = Visibility.Collapsed;
            }
            
            // Resets all four backgrounds on every load, including panels that are collapsed, so a
            // panel tapped earlier is not left in its active color.
            PanelPQ.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundColor);
            PanelURL.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundColor);
            PanelDropbox.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundColor);
            PanelSkydrive.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundColor);
        }

        private void PanelURL_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            PanelURL.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundActiveColor);
            Thread.Sleep(100);
            App.IsSelectImportPageNavigated = true;

            NavigationService.Navigate(new Uri("/Pages/PageURL.xaml", UriKind.Relative));
        }

        private void PanelDropbox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            PanelDropbox.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundActiveColor);
            Thread.Sleep(100);
            App.IsSelectImportPageNavigated = true;

            // Example: with track mode on, this opens "/Pages/PageDropbox2.xaml?TrackMode=true";
            // otherwise it opens "/Pages/PageDropbox2.xaml" with no query string.
            NavigationService.Navigate(new Uri(string.Format("/Pages/PageDropbox2.xaml{0}", this.mIsTrackMode ? "?TrackMode=true" : "" ), UriKind.Relative));
        }

        private void PanelSkydrive_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            PanelSkydrive.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundActiveColor);
            Thread.Sleep(100);
            App.IsSelectImportPageNavigated = true;

            NavigationService.Navigate(new Uri(string.Format("/Pages/PageSkyDrive.xaml{0}", this.mIsTrackMode ? "?TrackMode=true" : ""), UriKind.Relative));
        }

        private void PanelPQ_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            PanelPQ.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundActiveColor);
            Thread.Sleep(100);
            App.IsSelectImportPageNavigated = true;

            // Unlike the Dropbox and SkyDrive targets, this page gets no TrackMode value; the
            // panel can be tapped only when track mode is off.
            NavigationService.Navigate(new Uri("/Pages/PagePocketQuery.xaml", UriKind.Relative));
        }
        #endregion
    }
}
