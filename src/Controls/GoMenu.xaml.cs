/*
 * Shows a pop-up menu of actions for one map target and reports which one was picked. FadeIn fills
 * the buttons from a GoMenuSettings and keeps that instance. A tap on any entry runs
 * MenuItem_Click, which hides the menu, reads the entry from the button's Tag and reads the route
 * type from the radio buttons. The outside directions app takes its destination from the kept
 * settings. Every other entry except cancel reaches MenuSelected later through the dispatcher.
 */
using System;
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Maps.Services;
using Microsoft.Phone.Tasks;

namespace MyTrax.Controls
{
    // Cancel and the outside navigation app are handled here; every other entry goes to MenuSelected.
    public partial class GoMenu : UserControl
    {
        /// <summary>
        /// Each FadeIn replaces this, and MenuItem_Click reads the target name and position from
        /// whatever instance was stored last.
        /// </summary>
        protected GoMenuSettings mSettings = new GoMenuSettings();

        public event EventHandler<GoMenuEventArgs> MenuSelected;

        public GoMenu()
        {
            InitializeComponent();
        }

        public void FadeIn(GoMenuSettings settings)
        {
            mSettings = settings;
            TargetName.Text = settings.TargetName;
            ButtonGo.IsEnabled = settings.TargetEnabled;
            ButtonCenter.IsEnabled = settings.CenterEnabled;
            ButtonNavigation.IsEnabled = settings.NavigationEnabled;
            ButtonRouteNavigation.Visibility = settings.RouteNavigationVisible ? Visibility.Visible : Visibility.Collapsed;
            RoutePanel.Visibility = settings.RouteCalcVisible ? Visibility.Visible : Visibility.Collapsed;
            ButtonRouteA.IsEnabled = ButtonRouteB.IsEnabled = settings.RouteEnabled;
            // A to B needs a start point set earlier with RouteA.
            ButtonRouteAB.IsEnabled = settings.RouteEnabled && settings.RouteAEnabled;
            RouteWalk.IsChecked = settings.RouteType == GoMenuRouteType.Walk;
            RouteBike.IsChecked = settings.RouteType == GoMenuRouteType.Bike;
            RouteCar.IsChecked = settings.RouteType == GoMenuRouteType.Car;
            Visibility = Visibility.Visible;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Each button's Tag must spell a GoMenuItem member exactly, otherwise Enum.Parse
            // throws.
            GoMenuItem item = (GoMenuItem)Enum.Parse(typeof(GoMenuItem), (string)((FrameworkElement)sender).Tag);
            // Bike wins over Car, and Walk is the fallback when neither is checked, so
            // settings.RouteType only sets the starting choice.
            GoMenuRouteType route_type = RouteBike.IsChecked == true ? GoMenuRouteType.Bike : (RouteCar.IsChecked == true ? GoMenuRouteType.Car : GoMenuRouteType.Walk);
            Visibility = Visibility.Collapsed;
            if (item == GoMenuItem.NavigationExtern)
            {
                MapsDirectionsTask task = new MapsDirectionsTask();
                task.End = new LabeledMapLocation(mSettings.TargetName, new GeoCoordinate(mSettings.TargetPosition.Latitude, mSettings.TargetPosition.Longitude));
                task.Show();
                return;
            }
            if (item == GoMenuItem.Canceled)
            {
                return;
            }
            // Queued on the dispatcher, so subscribers run after this click handler has returned
            // and the menu is already collapsed.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (MenuSelected != null)
                {
                    MenuSelected(this, new GoMenuEventArgs(item, route_type, mSettings.TargetPosition));
                }
            });
        }
    }
}
