/*
 * Handles the info button for the current target. It stores the target's name in
 * App.SelectedWaypointName, opens details of the target's parent waypoint and calls
 * AutoHideButtons(false, false). Nothing happens when there is no target.
 */
using MyTrax.Model;
using MyTrax.Controls;
using MyTrax.Model.Track;
using System.Windows;

namespace MyTrax.Pages
{
    public partial class PageMap : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            if (App.MapProjection.View.TargetWayPoint != null)
            {
                App.SelectedWaypointName = App.MapProjection.View.TargetWayPoint.Name;
                ShowWayPointDetails(App.GetParentOfWaypoint(App.MapProjection.View.TargetWayPoint), false);
                AutoHideButtons(false, false);
            }
        }
    }
}
