/*
 * Ends a track editing session and draws the marker used to move a track point.
 * CancelTrackEditMode saves changes, asking first for a new track. It then restores the track's
 * waypoints or removes the temporary ones, resets the edit flags on TrackingManager and redraws.
 * ShowTrackMovePoint places the point marker, and optionally the move circle, at the client
 * position of a map point. It stores both positions in TrackMovePoint and
 * TrackMovePointClientPosition, and TrackEditor_Accept later applies TrackMovePoint to the track.
 */
using System;
using MyTrax.Model;
using MyTrax.Controls;
using MyTrax.Model.Track;
using System.Windows;
using System.Device.Location;
using System.Windows.Shapes;
using System.Windows.Media;
using MyTrax;

namespace MyTrax.Pages
{
    public partial class PageMap : Microsoft.Phone.Controls.PhoneApplicationPage
    {

        private void CancelTrackEditMode()
        {
            // Saving happens only when the track was changed while in edit mode.
            if (App.TrackingManager.IsChanged && App.TrackingManager.IsEditMode)
            {
                if (App.TrackingManager.IsNewTrack)
                {
                    // A new track with exactly two points less than a meter apart is dropped
                    // without asking. For example, the add track button puts both points on the
                    // picked spot when the observer is over 1000 m away, so an unextended track
                    // measures 0 m.
                    if (App.TrackingManager.EditTrack.Statistics.Points == 2 &&
                        App.TrackingManager.EditTrack.Path[0].Points[0].Position.DistanceMeters(App.TrackingManager.EditTrack.Path[0].Points[1].Position) < 1)
                    {
                    }
                    else
                    {
                        if (
                            MessageBox.Show(AppResources.String_Save_Track, AppResources.String_Save, MessageBoxButton.OKCancel) ==
                            MessageBoxResult.OK)
                        {
                            // A new track gets a unique name based on the default track name, then
                            // is saved and activated.
                            string name = App.TrackingManager.GetUniqueName(AppResources.String_MyTrack);
                            App.TrackingManager.EditTrack.Name = name;
                            App.TrackingManager.SaveTrack(App.TrackingManager.EditTrack, false, string.Empty);
                            App.TrackingManager.ActivateTrack(App.TrackingManager.EditTrack, true, true);
                        }
                    }
                }
                else
                    App.TrackingManager.SaveTrack(App.TrackingManager.EditTrack, false, string.Empty);
            }

            // For a new track, the temporary waypoints are unsubscribed and taken off the map. For
            // an existing track, the waypoints are rebuilt from its edited points.
            if (App.TrackingManager.IsNewTrack)
            {
                App.TrackingManager.EditTrack.Waypoints.UpdateDone -= new EventHandler<EventArgs>(Waypoints_UpdateDone);
                HideWayPoints(App.TrackingManager.EditTrack.Waypoints);
            }
            else
                App.TrackingManager.EditTrack.PopulateWaypoints(App.WayPointTypes);

            // If the edited track is also being navigated, navigation is reinitialized so it uses
            // the edited points.
            if (App.TrackingManager.EditTrack == App.TrackNavigation.ActiveTrack)
                App.TrackNavigation.Initialize();

            // All edit state is cleared before the preview and edit UI are refreshed.
            App.TrackingManager.EditTrack = null;
            App.TrackingManager.IsEditMode = false;
            App.TrackingManager.IsMoveMode = false;
            App.TrackingManager.IsAddMode = false;

            ShowWaypointPreview(null);
            ShowTrackEditMode();

            // IsNewTrack is reset only here, after the earlier branches have read it; then the
            // client tracks are rebuilt.
            if (App.TrackingManager.IsNewTrack)
            {
                App.TrackingManager.IsNewTrack = false;
                BuildClientTracks();
                AddTracksToVisualTree();
            }

            ShowAppBar(false);

            TriggerDrawMap(true);
        }

        protected void ShowTrackMovePoint(PointD wp, bool show_move_circle = false)
        {
            // Null hides the marker and leaves the stored positions unchanged.
            if (wp == null)
            {
                HideTrackPointMove();
                return;
            }
            PointD p = GetClientCoords(wp);

            // The marker is hidden when the point lies more than 240 pixels outside the client
            // area. With a width of 480, X from -240 to 720 stays visible.
            if (p.X < -240 || p.X > App.MapProjection.View.ClientWidth + 240 || p.Y < -240 || p.Y > App.MapProjection.View.ClientHeight + 240)
                HideTrackPointMove();
            else
            {
                // Margins are offset 24 pixels for the point marker and 100 for the move circle.
                // Render translations are reset to zero so only the margin sets the position.
                TrackPositionInfo.Margin = new Thickness(p.X - 24, p.Y - 24, 0, 0);
                TrackPositionInfo.Visibility = Visibility.Visible;
                ((CompositeTransform)TrackPositionInfo.RenderTransform).TranslateX = 0;
                ((CompositeTransform)TrackPositionInfo.RenderTransform).TranslateY = 0;

                if (show_move_circle)
                {
                    TrackMoveInfoIcon.Margin = new Thickness(p.X - 100, p.Y - 100, 0, 0);
                    TrackMoveInfoIcon.Visibility = Visibility.Visible;
                    ((CompositeTransform)TrackMoveInfoIcon.RenderTransform).TranslateX = 0;
                    ((CompositeTransform)TrackMoveInfoIcon.RenderTransform).TranslateY = 0;
                }
                else
                    TrackMoveInfoIcon.Visibility = Visibility.Collapsed;
            }

            // Both positions are stored even when the marker is hidden off screen.
            TrackMovePoint.Set(wp);
            TrackMovePointClientPosition.Set(p);

            mLastMapTouch = System.DateTime.Now;
        }

        private void HideTrackPointMove()
        {
            TrackPositionInfo.Visibility = Visibility.Collapsed;
            TrackMoveInfoIcon.Visibility = Visibility.Collapsed;
        }
    }
}
