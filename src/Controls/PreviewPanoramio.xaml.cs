/*
 * Fills a Panoramio photo preview from one PanoramioWayPoint and reports Info and Go presses
 * through ButtonPressed, which is queued on the UI dispatcher. ShowInfo stores the waypoint and
 * loads the photo over the network, or a local image when no network is available. It then shows
 * the distance from the map view's observer position and the favourite marker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MyTrax.Model.WayPoint;
using System.Windows.Media.Imaging;
using System.Device.Location;

namespace MyTrax.Controls
{
    public partial class PreviewPanoramio : UserControl
    {
        public PreviewPanoramio()
        {
            InitializeComponent();
        }

        protected PanoramioWayPoint Waypoint
        {
            get;
            set;
        }

        public void ShowInfo(PanoramioWayPoint wp)
        {
            Waypoint = wp;

            WPName.Text = this.Waypoint.Name;

            // Lade Bild aus dem Internet
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                // Each occurrence of "thumbnail" in the photo address is replaced with "medium"
                // before loading; the result must be an absolute URI, or the Uri constructor
                // throws.
                this.PictureDetailImage.Source = new BitmapImage(new Uri(this.Waypoint.PhotoFile.Replace("thumbnail", "medium"), UriKind.Absolute));
            }
            else 
            {
                this.PictureDetailImage.Source = new BitmapImage(new Uri("/MyTrax;component/Images/no_internet.png", UriKind.Relative));
                // The local fallback image is drawn at its own size instead of being stretched to
                // fill the image area.
                this.PictureDetailImage.Stretch = System.Windows.Media.Stretch.None;
            }

            double distance = this.Waypoint.Distance(App.MapProjection.View.ObserverPosition, 0, true);
            this.Waypoint.DistanceToCenterText = CoordFormat.UnitText(distance, App.MapOptions.MeasurementsEnglish, false);
            // As in the geocache preview, the distance text is cached on the waypoint itself.
            this.WPDistance.Text = this.Waypoint.DistanceToCenterText;
            this.IsFavorite.Visibility = App.IsWaypointFavorite(this.Waypoint) ? Visibility.Visible : Visibility.Collapsed;
        }

        public event EventHandler<PreviewButtonEventArgs> ButtonPressed;

        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(delegate()
            {
                if (this.ButtonPressed != null)
                {
                    this.ButtonPressed(this, new PreviewButtonEventArgs(PreviewButton.Info));
                }
            });
        }

        private void ButtonGo_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(delegate()
            {
                if (this.ButtonPressed != null)
                {
                    this.ButtonPressed(this, new PreviewButtonEventArgs(PreviewButton.Go));
                }
            });
        }
    }
}
