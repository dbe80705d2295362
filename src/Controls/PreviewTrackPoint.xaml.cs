/*
 * Fills a preview panel for one track waypoint and reports which of its buttons was pressed.
 * ShowInfo stores the point, sets its icon and name, then shows either the maneuver instruction
 * canvas or the statistics details canvas, and ends with the distance from the map's observer
 * position. The statistics text comes from GetStatisticText, which reads the stored point, so
 * ShowInfo must run first. Each button click queues the ButtonPressed event on the dispatcher,
 * tagged with the pressed button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace MyTrax.Controls
{
    public partial class PreviewTrackPoint : UserControl
    {
        /// <summary>
        /// Raised after a button click, carrying which of Edit, Go or Info was pressed.
        /// </summary>
        public event EventHandler<PreviewTrackPointEventArgs> ButtonPressed;

        /// <summary>
        /// Set by ShowInfo and read by GetStatisticText.
        /// </summary>
        public MyTrax.Model.Track.TrackWayPoint Waypoint { get; set; }

        public string AltitudeText { get; set; }
        public string SpeedText { get; set; }
        public string DistanceStartText { get; set; }
        public string DistanceEndText { get; set; }
        public string TimeStampText { get; set; }

        public PreviewTrackPoint()
        {
            this.InitializeComponent();
        }

        public void ShowInfo(MyTrax.Model.Track.TrackWayPoint track_point)
        {
            Waypoint = track_point;
            Symbol.Source = new BitmapImage(new Uri(Waypoint.WayPointType.IconFile, UriKind.Relative));
            WPName.Text = Waypoint.Name;

            if (Waypoint.Maneuver != null)
            {
                TextInstruction.Text = Waypoint.Maneuver.Narrative;
                // Turn types below 8 map to 45-degree steps, so 3 turns the arrow 135 degrees; 8
                // or more leaves it unrotated.
                ImageTurnTypeTransform.Rotation = Waypoint.Maneuver.TurnType < 8 ? Waypoint.Maneuver.TurnType * 45 : 0;
                // Only one of the two canvases is visible at a time: maneuver points show the
                // instruction, all others show the statistics.
                CanvasInstruction.Visibility = System.Windows.Visibility.Visible;
                CanvasDetails.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                Altitude.Text = GetStatisticText("Altitude");
                Speed.Text = GetStatisticText("Speed");
                DistanceStart.Text = GetStatisticText("DistanceStart");
                DistanceEnd.Text = GetStatisticText("DistanceEnd");
                Timestamp.Text = GetStatisticText("TimeStamp");
                // Formatted with the app-wide coordinate format.
                GPSCoord.Text = App.CoordFormat.GetConverted(Waypoint.Position);
                CanvasInstruction.Visibility = System.Windows.Visibility.Collapsed;
                CanvasDetails.Visibility = System.Windows.Visibility.Visible;
            }
            // The map view's observer position is the reference point, and the unit setting picks
            // English or metric text.
            double dist = Waypoint.Distance(App.MapProjection.View.ObserverPosition, 0, true);
            WPDistance.Text = CoordFormat.UnitText(dist, App.MapOptions.MeasurementsEnglish, false);
        }

        private string GetStatisticText(string attr)
        {
            // Returns the stored text for the key. If there is no waypoint, no dictionary, an
            // empty dictionary or no such key, it returns "---".
            if (Waypoint != null && Waypoint.StatisticsText != null && Waypoint.StatisticsText.Count > 0
                && Waypoint.StatisticsText.ContainsKey(attr))
            {
                return Waypoint.StatisticsText[attr];
            }
            return "---";
        }

        #region Events
        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised later on the dispatcher, and subscribers are checked at that
            // moment. With no handler attached, the click does nothing.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ButtonPressed != null)
                {
                    ButtonPressed(this, new PreviewTrackPointEventArgs(PreviewTrackPointButton.Edit));
                }
            });
        }

        private void ButtonGo_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ButtonPressed != null)
                {
                    ButtonPressed(this, new PreviewTrackPointEventArgs(PreviewTrackPointButton.Go));
                }
            });
        }

        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ButtonPressed != null)
                {
                    ButtonPressed(this, new PreviewTrackPointEventArgs(PreviewTrackPointButton.Info));
                }
            });
        }
        #endregion
    }
}
