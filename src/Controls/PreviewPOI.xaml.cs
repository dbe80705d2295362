/*
 * Shows a point-of-interest waypoint in a preview panel and reports taps on its two buttons.
 * ShowInfo keeps the waypoint and fills the name and the symbol image, read from the application's
 * isolated storage by the waypoint's Symbol path. It also fills the text, the distance from the
 * map's observer position and the favorite marker. Both click handlers raise ButtonPressed through
 * the dispatcher, tagged Info or Go.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using System.IO;
using MyTrax.Model.WayPoint.POI;

namespace MyTrax.Controls
{
    public partial class PreviewPOI : UserControl
    {
        IsolatedStorageFile isoStorage = IsolatedStorageFile.GetUserStoreForApplication();
        public event EventHandler<PreviewButtonEventArgs> ButtonPressed;
        protected POIWaypoint Waypoint { get; set; }

        public PreviewPOI()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Replaces the waypoint shown; it can be called again to refresh every field.
        /// </summary>
        public void ShowInfo(POIWaypoint wp)
        {
            this.Waypoint = wp;
            CultureInfo locale = new CultureInfo("en-US");

            //Name
            WPName.Text = Waypoint.Name;

            //Symbol
            using (IsolatedStorageFileStream isoFileStream = isoStorage.OpenFile(wp.Symbol, FileMode.Open, FileAccess.Read))
            {
                BitmapImage image = new BitmapImage();
                // With None, the bitmap decodes during SetSource, so the image is complete before
                // the using block closes the stream.
                image.CreateOptions = BitmapCreateOptions.None;
                image.SetSource(isoFileStream);
                WPSymbol.Source = image;
            }
            //Comment
            WPText.Text = Waypoint.Description;
            // An empty description falls back to the waypoint's comment.
            if (Waypoint.Description.Length == 0)
            {
                WPText.Text = Waypoint.Comment;
            }
            ;
            //Distance
            double dist = Waypoint.Distance(App.MapProjection.View.ObserverPosition, 0d, true);
            // The formatted distance is stored on the waypoint as well as displayed, in English or
            // metric units per the map options.
            Waypoint.DistanceToCenterText = CoordFormat.UnitText(dist, App.MapOptions.MeasurementsEnglish, false);
            WPDistance.Text = Waypoint.DistanceToCenterText;

            // The marker is collapsed, not hidden, so it takes no layout space for non-favorites.
            IsFavorite.Visibility = App.IsWaypointFavorite(Waypoint)?Visibility.Visible:Visibility.Collapsed;
        }

        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            // Queuing the raise lets the click handler return before subscribers run.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (this.ButtonPressed != null)
                {
                    this.ButtonPressed(this, new PreviewButtonEventArgs(PreviewButton.Info));
                }
            });
        }

        private void ButtonGo_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (this.ButtonPressed != null)
                {
                    this.ButtonPressed(this, new PreviewButtonEventArgs(PreviewButton.Go));
                }
            });
        }
    }
}
