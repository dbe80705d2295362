/*
 * ShowInfo formats through the app-wide CoordFormat and takes the observer position and unit
 * choice from App on each call, so it always shows the settings current at that moment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MyTrax.Model.WayPoint;

namespace MyTrax.Controls
{
    // Coordinates of a tapped map position and its distance from the observer; a tap toggles ButtonIsPressed.
    public partial class MapPositionInfo : UserControl
    {
        public bool ButtonIsPressed { get; set; }

        public event EventHandler<EventArgs> ButtonPressed;

        public MapPositionInfo()
        {
            InitializeComponent();
        }

        public void ShowInfo(MapWaypoint wp)
        {
            PositionText.Text = App.CoordFormat.GetConverted(wp.Position);
            // Passes height as false, so distances of one kilometre or one mile and more switch to
            // km or mi.
            DistanceText.Text = CoordFormat.UnitText(wp.Position.DistanceMeters(App.MapProjection.View.ObserverPosition), App.MapOptions.MeasurementsEnglish, false);
        }

        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            // Flipped before the queued event fires, so handlers already see the new state.
            ButtonIsPressed = !ButtonIsPressed;
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ButtonPressed != null)
                {
                    ButtonPressed(this, new EventArgs());
                }
            });
        }
    }
}
