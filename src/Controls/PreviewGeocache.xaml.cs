/*
 * Fills a geocache preview panel from one GeocacheWayPoint and reports Info and Go presses through
 * a single ButtonPressed event. ShowInfo stores the waypoint, sets texts and icons from its
 * fields, and measures the distance from the map view's observer position, so App.MapProjection
 * and App.MapOptions must be set before it is called. The button handlers queue the event on the
 * UI dispatcher and tell the subscriber which button was pressed through PreviewButtonEventArgs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using MyTrax.Model.WayPoint;
using System.Globalization;
using System.Device.Location;

namespace MyTrax.Controls
{
    public partial class PreviewGeocache : UserControl
    {
        public PreviewGeocache()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by ShowInfo and read back there for the favourite check.
        /// </summary>
        protected GeocacheWayPoint Geocache
        {
            get;
            set;
        }

        public void ShowInfo(GeocacheWayPoint geocache)
        {
            Geocache = geocache;
            // A fixed culture keeps the star image name independent of the device culture: a
            // fractional value such as 2.5 gives icon_stars2.5.png, where a comma-decimal culture
            // would put a comma in the file name.
            CultureInfo culture = new CultureInfo("en-US");

            // The marker is shown only when the cache is not available.
            GCAvailable.Visibility = geocache.Available ? Visibility.Collapsed : Visibility.Visible;

            GCSymbol.Source = new BitmapImage(new Uri(geocache.WayPointType.IconFile, UriKind.Relative));
            GCSize.Text = Enum.GetName(typeof(GeocacheSize), geocache.Container);
            GCName.Text = geocache.Description;
            GCCode.Text = geocache.Name;

            // Both ratings are shown against a fixed maximum of 5.
            GCDifficulty.Text = string.Format(AppResources.String_Value_of_Max, geocache.Difficulty, 5d);
            GCTerrain.Text = string.Format(AppResources.String_Value_of_Max, geocache.Terrain, 5d);
            GCImageD.Source = new BitmapImage(new Uri(string.Format("/MyTrax;component/Images/icon_stars{0}.png", Convert.ToString(geocache.Difficulty, culture)), UriKind.Relative));
            GCImageT.Source = new BitmapImage(new Uri(string.Format("/MyTrax;component/Images/icon_stars{0}.png", Convert.ToString(geocache.Terrain, culture)), UriKind.Relative));
            GCFavorites.Text = "";
            // A negative count leaves the field blank, while zero is still shown as 0.
            if (geocache.FavoritePoints >= 0)
            {
                GCFavorites.Text = geocache.FavoritePoints.ToString();
            }

            switch (geocache.Container)
            {
                case GeocacheSize.Big:
                    GCImageS.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_container_big.png", UriKind.Relative));
                    break;
                case GeocacheSize.Micro:
                    GCImageS.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_container_micro.png", UriKind.Relative));
                    break;
                case GeocacheSize.Regular:
                    GCImageS.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_container_regular.png", UriKind.Relative));
                    break;
                case GeocacheSize.Small:
                    GCImageS.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_container_small.png", UriKind.Relative));
                    break;
                // Any container value other than the four listed, including undefined ones, gets
                // the not-chosen icon.
                default:
                    GCImageS.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_container_not_chosen.png", UriKind.Relative));
                    break;
            }
            double distance = geocache.Distance(App.MapProjection.View.ObserverPosition, 0, true);
            // The formatted text is also written back onto the waypoint, so ShowInfo changes the
            // object passed in.
            geocache.DistanceToCenterText = CoordFormat.UnitText(distance, App.MapOptions.MeasurementsEnglish, false);
            GCDistance.Text = geocache.DistanceToCenterText;
            IsFavorite.Visibility = App.IsWaypointFavorite(this.Geocache) ? Visibility.Visible : Visibility.Collapsed;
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
