/*
 * Routes button presses from the waypoint preview panels. The geocache, waypoint, Panoramio and
 * POI previews share one handler: Info opens details of the selected waypoint's parent, and Go
 * opens the go menu. Track point previews work only in the outdoor version. Their buttons open
 * track details, start editing the point's track, or open the go menu.
 */
using System;
using System.Windows;
using MyTrax.Model;
using MyTrax.Controls;
using MyTrax.Model.Track;

namespace MyTrax.Pages
{
    public partial class PageMap : Microsoft.Phone.Controls.PhoneApplicationPage
    {

        private void PreviewGeocache_ButtonPressed(object sender, PreviewButtonEventArgs e)
        {
            PreviewGeneric_ButtonPressed(sender, e);
        }

        private void PreviewWaypoint_ButtonPressed(object sender, PreviewButtonEventArgs e)
        {
            PreviewGeneric_ButtonPressed(sender, e);
        }

        private void PreviewPanoramio_ButtonPressed(object sender, PreviewButtonEventArgs e)
        {
            PreviewGeneric_ButtonPressed(sender, e);
        }

        private void PreviewPOI_ButtonPressed(object sender, PreviewButtonEventArgs e)
        {
            PreviewGeneric_ButtonPressed(sender, e);
        }

        private void PreviewGeneric_ButtonPressed(object sender, PreviewButtonEventArgs e)
        {
            if (e.Button == PreviewButton.Info)
            {
                // Info does nothing when no waypoint is selected. After the details are shown, the
                // preview is closed.
                if (App.MapProjection.View.SelectedWayPoint != null)
                {
                    ShowWayPointDetails(App.GetParentOfWaypoint(App.MapProjection.View.SelectedWayPoint), false);
                    ShowWaypointPreview(null);
                }
            }
            else if (e.Button == PreviewButton.Go)
                GoMenuFadeIn();
        }

        private void PreviewTrackPoint_ButtonPressed(object sender, PreviewTrackPointEventArgs e)
        {
            // Without the outdoor version, every track point button only shows the outdoor feature
            // message.
            if (!App.IsOutdoorVersion)
            {
                MessageBox.Show(AppResources.String_OutdoorInApp_Message,AppResources.String_Outdoor_feature, MessageBoxButton.OK);
                return;
            }

            if (e.Button == PreviewTrackPointButton.Info)
            {
                if (App.MapProjection.View.SelectedWayPoint != null)
                {
                    // The cast throws if the selection is not a TrackWayPoint. The point's track
                    // becomes TrackingManager.CurrentTrack before the track details page opens.
                    var tp = (TrackWayPoint)App.MapProjection.View.SelectedWayPoint;
                    App.TrackingManager.CurrentTrack = tp.Track;
                    NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml", UriKind.Relative));
                }
            }
            else if (e.Button == PreviewTrackPointButton.Edit)
            {
                if (App.MapProjection.View.SelectedWayPoint != null)
                {
                    TrackWayPoint tp = (TrackWayPoint)App.MapProjection.View.SelectedWayPoint;

                    // While a different track is being edited, Edit ends that session instead of
                    // switching tracks, and the user must press Edit again.
                    if (App.TrackingManager.IsEditMode && App.TrackingManager.EditTrack != tp.Track)
                    {
                        ShowWaypointPreview(null);
                        CancelTrackEditMode();
                        return;
                    }

                    // TrackMoveWayPoint remembers the point for later move, add and speak actions.
                    // Editing starts at the point's position, and the editor shows the maneuver at
                    // its point index.
                    TrackMoveWayPoint = (TrackWayPoint)App.MapProjection.View.SelectedWayPoint;
                    StartTrackEditMode(tp.Track, tp.Position, true);
                    TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);
                }
            }
            else if (e.Button == PreviewTrackPointButton.Go)
                GoMenuFadeIn();
        }
    }
}
