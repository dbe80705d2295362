/*
 * Fills a preview panel for a map waypoint and reports Info and Go button presses. ShowInfo stores
 * the waypoint and shows its name and icon, its description or comment, its distance from the
 * map's observer position and a favorite marker. Button clicks queue ButtonPressed on the
 * dispatcher with the pressed button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using MyTrax.Model.WayPoint;

namespace MyTrax.Controls
{
    public partial class PreviewWaypoint : UserControl
    {        
        protected MapWaypoint Waypoint { get; set; }

        public event EventHandler<PreviewButtonEventArgs> ButtonPressed;

        public PreviewWaypoint()
        {
            this.InitializeComponent();
        }

        public void ShowInfo(MyTrax.Model.WayPoint.MapWaypoint wp)
        {
            Waypoint = wp;
            WPName.Text = Waypoint.Name;
            WPSymbol.Source = new BitmapImage(new Uri(Waypoint.WayPointType.IconFile, UriKind.Relative));
            WPText.Text = Waypoint.Description;
            // The comment replaces the description only when the description is empty. Description
            // is dereferenced here, so it must not be null.
            if (Waypoint.Description.Length == 0)
            {
                WPText.Text = Waypoint.Comment;
            }

            double dist = Waypoint.Distance(App.MapProjection.View.ObserverPosition, 0, true);
            // The formatted distance is also written back onto the waypoint, so the model keeps
            // the latest text.
            Waypoint.DistanceToCenterText = CoordFormat.UnitText(dist, App.MapOptions.MeasurementsEnglish, false);
            WPDistance.Text = Waypoint.DistanceToCenterText; 
            // The star shows only when the app lists this waypoint among the favorites.
            IsFavorite.Visibility = App.IsWaypointFavorite(Waypoint) ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Events

        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            // Raised later on the dispatcher, and nothing happens if no handler is attached at
            // that moment.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ButtonPressed != null)
                {
                    ButtonPressed(this, new PreviewButtonEventArgs(PreviewButton.Info));
                }
            });
        }

        private void ButtonGo_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ButtonPressed != null)
                {
                    ButtonPressed(this, new PreviewButtonEventArgs(PreviewButton.Go));
                }
            });
        }

        #endregion

    }
}
