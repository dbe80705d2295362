/*
 * Two teardown routines end either a target or the active route navigation. Each then brings map
 * drawing, the app bar and both info navigation panels in line with the new state.
 */
using MyTrax.Model;
using MyTrax.Controls;
using MyTrax.Model.Track;
using System.Windows.Controls;
using Microsoft.Devices;
using System.Windows;
using MyTrax;

namespace MyTrax.Pages
{
    public partial class PageMap : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        protected void StopTarget()
        {
            App.UnselectTarget(true);

            TriggerDrawMap(false);

            ShowAppBar(App.IsMapDownloadMode);

            InfoNavigationPanel.InitTargetPage(App.MapProjection.View);
            InfoNavigationPanel2.InitTargetPage(App.MapProjection.View);
        }

        protected void StopNavigation()
        {
            // The active route's drawing is hidden first; after App.StopNavigation the client
            // tracks are rebuilt and added again so the map shows the remaining tracks.
            HideTrack(App.RouteManager.ActiveRoute);
            App.StopNavigation();

            BuildClientTracks();
            AddTracksToVisualTree();

            TriggerDrawMap(false);

            ShowAppBar(App.IsMapDownloadMode);

            InfoNavigationPanel.InitTargetPage(App.MapProjection.View);
            InfoNavigationPanel2.InitTargetPage(App.MapProjection.View);
        }
    }
}
