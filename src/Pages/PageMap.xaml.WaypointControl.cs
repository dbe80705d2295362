/*
 * Handles the position info button and its action buttons for a point picked on the map, held in
 * PositionInfoWaypoint. Info and add favorite copy the point into a new App.PositionInfoWaypoint.
 * Add track starts a new two-point track in add mode. Go wraps the point in a target-type waypoint
 * and opens the go menu.
 */
using System;
using MyTrax.Model;
using MyTrax.Controls;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;
using System.Windows;
using System.Windows.Media;
using System.Device.Location;

namespace MyTrax.Pages
{
    public partial class PageMap : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        private void MapPositionInfo_ButtonPressed(object sender, EventArgs e)
        {
            // The pressed state of the button decides whether the action buttons open or the
            // position info closes.
            if (MapPositionInfo.ButtonIsPressed)
                ShowPositionInfoButtons(true);
            else
                ShowPositionInfo(null);
        }

        private void MapPositionInfoButtons_InfoButtonPressed(object sender, EventArgs e)
        {
            // A new MapWaypoint is made on each press and takes a copy of the picked position.
            App.PositionInfoWaypoint = new MapWaypoint();
            App.PositionInfoWaypoint.Position.Set(PositionInfoWaypoint);

            ShowPositionInfo(null);
            ShowWayPointDetails(App.PositionInfoWaypoint);
        }

        private void MapPositionInfoButtons_AddWaypointButtonPressed(object sender, EventArgs e)
        {
            App.PositionInfoWaypoint = new MapWaypoint();
            App.PositionInfoWaypoint.Position.Set(PositionInfoWaypoint);

            ShowPositionInfo(null);

            // In trial mode, adding is refused once 5 favorites exist; with 4, one more may be
            // added.
            if (App.IsTrialMode && App.MapWaypointFavorites.Count >= 5)
            {
                MessageBox.Show(AppResources.String_Trial_Favorites_Limit, AppResources.String_Trial_Mode, MessageBoxButton.OK);
                return;
            }

            // The position is handed over in App.PositionForAddWaypoint, and the query asks the
            // page to keep the map position and not set a target.
            App.PositionForAddWaypoint = new PointD(App.PositionInfoWaypoint.Position.X, App.PositionInfoWaypoint.Position.Y);

            NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml?NoTarget=true&KeepMapPosition=true", UriKind.Relative));
        }

        private void MapPositionInfoButtons_AddTrackButtonPressed(object sender, EventArgs e)
        {
            MyTrax.Model.Track.Track track = new MyTrax.Model.Track.Track();

            // If the observer is over 1000 m from the picked point, both points go on the picked
            // point. Otherwise the track runs from the observer to it; at 800 m, the track starts
            // at the observer.
            if (App.MapProjection.View.ObserverPosition.DistanceMeters(PositionInfoWaypoint) > 1000)
            {
                track.AddPoint(new PointD(PositionInfoWaypoint), 0);
                track.AddPoint(new PointD(PositionInfoWaypoint), 0);
            }
            else
            {
                track.AddPoint(new PointD(App.MapProjection.View.ObserverPosition), 0);
                track.AddPoint(new PointD(PositionInfoWaypoint), 0);
            }

            App.TrackingManager.IsAddMode = true;
            App.TrackingManager.IsNewTrack = true;
            App.TrackingManager.EditTrack = track;

            track.Statistics.Calculate(track, -1);

            track.PopulateWaypoints(App.WayPointTypes);
            UpdateWaypointsEditTrack(null, true);

            // The second point, the end of the track, is selected and kept in TrackMoveWayPoint.
            // This is the same state that pressing Add on a track's last point sets up.
            App.MapProjection.View.SelectedWayPoint = track.Waypoints.AllWayPoints[1];
            TrackMoveWayPoint = (TrackWayPoint)App.MapProjection.View.SelectedWayPoint;

            StartTrackEditMode(track, PositionInfoWaypoint, false);
            // The new track is drawn in black, as AcceptTrackChanges draws new tracks.
            BuildClientTrack(track, Colors.Black);
            AddTracksToVisualTree();

            isWaypointsUpdated = true;
            TriggerDrawMap(false);

            ShowPositionInfo(null);
            ShowAppBar(false);
        }

        private void MapPositionInfoButtons_GoButtonPressed(object sender, EventArgs e)
        {
            MapWaypoint geoloc = new MapWaypoint();
            // The temporary waypoint gets the name "WP" and the "Target" waypoint type before it
            // becomes the selection the go menu snapshots.
            geoloc.Name = "WP";
            geoloc.Position.Set(PositionInfoWaypoint);
            geoloc.WayPointType = App.WayPointTypes.GetType("Target", true);
            App.MapProjection.View.SelectedWayPoint = geoloc;
            GoMenuFadeIn();
        }
    }
}
