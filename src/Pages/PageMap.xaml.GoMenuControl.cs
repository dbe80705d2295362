/*
 * Shows the go menu for the selected waypoint and carries out the item the user picks. The item
 * can set a navigation target, center the map on the waypoint, start turn-by-turn navigation along
 * a track, or pass the choice to App for route loading. The waypoint is captured in
 * GoMenuSelectedWaypoint when the menu fades in and restored as the selection when an item is
 * picked, so the action applies to the waypoint that opened the menu. Route loading reports
 * completion through App.RouteLoaded. Its handler repeats the track-navigation setup for the
 * loaded route.
 */
using System;
using MyTrax.Model;
using MyTrax.Controls;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;
using System.Windows;
using System.Device.Location;

namespace MyTrax.Pages
{
    public partial class PageMap : Microsoft.Phone.Controls.PhoneApplicationPage
    {

        protected void GoMenuFadeIn()
        {
            // Removing the handler before adding it keeps a single subscription, so opening the
            // menu several times does not make App_RouteLoaded run several times for one load.
            App.RouteLoaded -= new EventHandler<EventArgs>(App_RouteLoaded);
            App.RouteLoaded += new EventHandler<EventArgs>(App_RouteLoaded);

            // Snapshot of the selection that GoMenu_MenuSelected works from, whatever is selected
            // when the item is tapped.
            GoMenuSelectedWaypoint = App.MapProjection.View.SelectedWayPoint;

            App.GoMenuFadeIn(GoMenu, App.MapProjection.View.SelectedWayPoint);
        }

        private void GoMenu_MenuSelected(object sender, GoMenuEventArgs e)
        {
            // Without a snapshot there is nothing to act on, and the preview and position info
            // panels are left as they are.
            if (GoMenuSelectedWaypoint == null)
                return;

            App.MapProjection.View.SelectedWayPoint = GoMenuSelectedWaypoint;

            if (e.MenuItem == GoMenuItem.GoLinear || e.MenuItem == GoMenuItem.Compass)
            {
                // The parent of the selected waypoint decides whether this is a geocache. The
                // exact type comparison means a subclass of GeocacheWayPoint is not treated as
                // one.
                MapWaypoint waypoint = App.GetParentOfWaypoint(App.MapProjection.View.SelectedWayPoint);

                GeocacheWayPoint gc = null;
                if (waypoint != null && waypoint.GetType() == typeof(GeocacheWayPoint))
                    gc = (GeocacheWayPoint)waypoint;

                // The previous target is cleared and the map redrawn before the new target is set.
                StopTarget();

                // The target is set from a clone of the selection, together with the geocache or
                // null.
                App.SetTarget(App.MapProjection.View.SelectedWayPoint.Clone(), gc);
                DrawTargetLine();

                // Stage waypoints held by App.StageManager are put on the map along with the new
                // target.
                if (App.StageManager.Count > 0)
                {
                    foreach (MapWaypoint wp in App.StageManager)
                        AddWayPointToVisualTree(wp);
                }

                AddWayPointToVisualTree(App.MapProjection.View.TargetWayPoint);

                // Both info navigation panels are reinitialized from the view so they show the new
                // target.
                AlignToMapOptions(false);

                InfoNavigationPanel.InitTargetPage(App.MapProjection.View);
                InfoNavigationPanel2.InitTargetPage(App.MapProjection.View);
            }
            else if (e.MenuItem == GoMenuItem.CenterMap)
            {
                // ObserverCenterMap is switched off so the map stays centered on the waypoint
                // rather than on the observer.
                App.MapProjection.View.MapWorldCenterPosition.Set(App.MapProjection.View.SelectedWayPoint.Position);
                App.MapProjection.View.ObserverCenterMap = false;

                AlignToMapOptions(false);
                TriggerDrawMap(false);
            }
            else if (e.MenuItem == GoMenuItem.RouteNavigation)
            {
                // Route navigation acts only on track points. For any other selection this item
                // only hides the preview and position info.
                if (App.MapProjection.View.SelectedWayPoint != null && App.MapProjection.View.SelectedWayPoint.GetType() == typeof(TrackWayPoint))
                {
                    MyTrax.Model.Track.Track track = ((TrackWayPoint)App.MapProjection.View.SelectedWayPoint).Track;

                    // A track without maneuvers still starts navigation; the message only tells
                    // the user it has no turn instructions.
                    if (track.GetNumberOfManeuvers() == 0)
                    {
                        MessageBox.Show(AppResources.String_Track_Has_no_turn_instructions, AppResources.String_Info, MessageBoxButton.OK);
                    }

                    // The track becomes the active navigation track, and its file name is recorded
                    // as the active tracking file before the client tracks are rebuilt.
                    App.StartNavigation(track);
                    App.TrackNavigation.ActiveTrack = track;
                    App.TrackNavigation.Initialize();
                    App.TrackingManager.ActiveTrackingTrackFile = track.FileName;
                    BuildClientTracks();
                    AddTracksToVisualTree();

                    ShowAppBar(App.IsMapDownloadMode);
                }
            }
            else
            {
                // Any other item goes to App along with the progress bar, which App_RouteLoaded
                // later stops.
                App.GoMenuSelectedForRoute(e, PerformanceProgressBar);
            }

            // The preview and position info are hidden after every handled item.
            ShowWaypointPreview(null);
            ShowPositionInfo(null);
        }


        private void App_RouteLoaded(object sender, EventArgs e)
        {
            // Ends the progress indication for the route load and hides the go menu.
            PerformanceProgressBar.IsIndeterminate = false;
            GoMenu.Visibility = System.Windows.Visibility.Collapsed;

            App.TrackNavigation.ActiveTrack = App.RouteManager.ActiveRoute;
            App.TrackNavigation.Initialize();
            // Same setup as track navigation, but a loaded route has no track file, so the active
            // tracking file is cleared.
            App.TrackingManager.ActiveTrackingTrackFile = string.Empty;
            BuildClientTracks();
            AddTracksToVisualTree();

            ShowAppBar(App.IsMapDownloadMode);
        }
    }
}
