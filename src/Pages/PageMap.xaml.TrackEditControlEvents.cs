/*
 * Handles the track editor buttons and the per-point edit buttons while a track is edited. Cancel
 * leaves move mode or ends the session, and Accept commits a pending point move. Speak cycles the
 * turn instruction of the point held in TrackMoveWayPoint. Delete, Add, Move and Info act on the
 * selected track point. Edits go through AcceptTrackChanges, which recalculates the statistics,
 * refreshes the waypoints and redraws the track.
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
        private void TrackEditor_ButtonPressed(object sender, TrackEditorButtonEventArgs e)
        {
            if (e.Button == TrackEditorButton.Cancel)
            {
                TrackEditor_Cancel(null, null);
                return;
            }

            if (e.Button == TrackEditorButton.Accept)
            {
                TrackEditor_Accept(null, null);
                return;
            }

            if (e.Button == TrackEditorButton.Speak)
            {
                // Speak cycles through no maneuver, then TurnType 0 up to 7, then no maneuver
                // again. A point at TurnType 7 loses its maneuver on the next press, and a point
                // without one gains TurnType 0. Waypoints are repopulated only when a maneuver
                // appears or disappears.
                TrackPoint point = App.TrackingManager.EditTrack.GetPoint(TrackMoveWayPoint.PointIndex);

                if (point.Maneuver == null)
                {
                    point.Maneuver = new MyTrax.Model.Route.Maneuver();
                    point.Maneuver.TurnType = 0;
                    App.TrackingManager.EditTrack.PopulateWaypoints(App.WayPointTypes);
                }
                else
                {
                    if (point.Maneuver.TurnType < 7)
                        point.Maneuver.TurnType += 1;
                    else
                    {
                        point.Maneuver = null;
                        App.TrackingManager.EditTrack.PopulateWaypoints(App.WayPointTypes);
                    }
                }

                TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);

                //Speak one time to check the speech quality
                if (point.Maneuver != null)
                {
                    // The narrative is regenerated from the new turn type before it is spoken.
                    point.Maneuver.Narrative = TrackNavigation.GetManeuverText(point.Maneuver);
                    App.Speech(point.Maneuver.Narrative, true);
                }

                // Every Speak press marks the track as changed, so ending edit mode saves it.
                App.TrackingManager.IsChanged = true;
            }
        }

        private void TrackEditor_Cancel(object sender, EventArgs e)
        {
            // Cancel in move mode only drops the move and hides the marker; a second Cancel ends
            // editing.
            if (App.TrackingManager.IsMoveMode)
            {
                App.TrackingManager.IsMoveMode = false;
                ShowTrackMovePoint(null);
            }
            else
                CancelTrackEditMode();
        }

        private void TrackEditor_Accept(object sender, EventArgs e)
        {
            // Accept does nothing outside move mode. TrackMovePoint holds the last position set by
            // ShowTrackMovePoint, and both the track point and its waypoint take it.
            if (App.TrackingManager.IsMoveMode && TrackMoveWayPoint != null)
            {
                App.TrackingManager.IsMoveMode = false;

                TrackPoint tp = App.TrackingManager.EditTrack.GetPoint(TrackMoveWayPoint.PointIndex);

                tp.Position.Set(TrackMovePoint);
                TrackMoveWayPoint.Position.Set(TrackMovePoint);
                TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);

                AcceptTrackChanges();
                ShowTrackMovePoint(null);
                ShowAppBar(false);
            }
        }

        private void TrackPointEditButtons_ButtonPressed(object sender, TrackEditorButtonEventArgs e)
        {
            // The cast throws if the selection is not a TrackWayPoint.
            TrackWayPoint twp = (TrackWayPoint)App.MapProjection.View.SelectedWayPoint;

            if (e.Button == TrackEditorButton.Delete)
            {
                // Deleting changes the point count, so AcceptTrackChanges is asked to repopulate
                // the waypoints.
                App.TrackingManager.EditTrack.DeletePoint(twp.PointIndex);
                AcceptTrackChanges(true);
            }
            else if (e.Button == TrackEditorButton.Add)
            {
                // On the last point, Add switches to add mode instead of inserting; on a 5-point
                // track that is index 4. The point is kept in TrackMoveWayPoint and the edit
                // buttons are hidden. On any other point, a point is inserted at that index and
                // the changes are accepted.
                if (twp.PointIndex == twp.Track.Statistics.Points - 1)
                {
                    App.TrackingManager.IsAddMode = true;
                    TrackEditor.Message.Text = AppResources.String_Track_Add_Mode;
                    TrackMoveWayPoint = twp;
                    TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    App.TrackingManager.EditTrack.AddPoint(twp.PointIndex, null);
                    AcceptTrackChanges(true);
                }

                TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, twp.PointIndex);
            }
            else if (e.Button == TrackEditorButton.Info)
                ShowWayPointDetails(twp, false);
            else if (e.Button == TrackEditorButton.Move)
            {
                TrackEditor.Message.Text = AppResources.String_Move_point;
                TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, twp.PointIndex);

                // Move mode shows the marker with its move circle at the point; TrackEditor_Accept
                // commits the new position.
                App.TrackingManager.IsMoveMode = true;
                TrackMoveWayPoint = twp;
                ShowTrackMovePoint(twp.Position, true);
                TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
                ShowAppBar(false);
            }
        }

        /// <summary>
        /// count_changed is true when points were added or deleted, which is the case that needs
        /// the waypoints rebuilt from the track.
        /// </summary>
        private void AcceptTrackChanges(bool count_changed = false)
        {
            ShowWaypointPreview(null);
            App.TrackingManager.IsChanged = true;

            App.TrackingManager.EditTrack.Statistics.Calculate(App.TrackingManager.EditTrack, -1);

            if (count_changed)
                App.TrackingManager.EditTrack.PopulateWaypoints(App.WayPointTypes);

            UpdateWaypointsEditTrack(null, true);

            // New tracks are drawn in black and existing tracks in their own map color.
            BuildClientTrack(App.TrackingManager.EditTrack, App.TrackingManager.IsNewTrack ? System.Windows.Media.Colors.Black : App.TrackingManager.EditTrack.MapColor);
            AddTracksToVisualTree();

            TrackEditor.ShowInfo(App.TrackingManager.EditTrack);

            isWaypointsUpdated = true;
            TriggerDrawMap(false);
        }

        /// <summary>
        /// Outside edit mode the message is left unchanged. Add mode has its own text; otherwise a
        /// zoom below 16 asks the user to zoom in, and 16 or more shows the selection hint.
        /// </summary>
        private void ShowTrackEditModeMessage()
        {
            if (App.TrackingManager.IsEditMode)
            {
                if (App.TrackingManager.IsAddMode)
                {
                    TrackEditor.Message.Text = AppResources.String_Track_Add_Mode;
                }
                else
                {
                    if (App.MapProjection.View.Zoom < 16)
                    {
                        TrackEditor.Message.Text = AppResources.String_Zoom_In_For_Details;
                    }
                    else
                    {
                        TrackEditor.Message.Text = AppResources.String_Track_Select_Mode;
                    }
                }
            }
        }

    }
}
