/*
 * Handles the info navigation panel buttons. The target button opens details of the target
 * waypoint's parent, and any other button opens the map options page with its info fields shown.
 */
using System;
using MyTrax.Model;
using MyTrax.Controls;
using MyTrax.Model.Track;
using System.Windows;
using System.Device.Location;

namespace MyTrax.Pages
{
    public partial class PageMap : Microsoft.Phone.Controls.PhoneApplicationPage
    {

        private void InfoNavigationPanel_ButtonPressed(object sender, InfoNavigationPanelEventArgs e)
        {
            if (e.Button == InfoNavigationPanelButton.Target)
                ShowWayPointDetails(App.GetParentOfWaypoint(App.MapProjection.View.TargetWayPoint), false);
            else
                NavigationService.Navigate(new Uri("/Pages/PageMapOptions2.xaml?ShowInfoFields=true", UriKind.Relative));
        }
    }
}
