/*
 * Handles touch gestures and rendering for the map page, with everything working on the shared
 * App.MapProjection view: zoom, rotation, scale and pan offset. Gestures change that view and then
 * call TriggerDrawMap, which sets two flags and starts mDrawTimer, so several requests made before
 * the next tick lead to a single redraw. The tick redraws the 5x5 tile grid through DrawMap and
 * SetTileBitmap, then places the observer, ring, waypoints, tracks and target line in client
 * coordinates. While a drag or pinch is running, the isMoving and isDraging flags reduce what gets
 * drawn, and mUpdateTimer stays stopped until the gesture ends. Drawing a waypoint also stores its
 * client position and tracks the waypoint nearest to a fixed client point; the nearest-waypoint
 * lookups and the quick info use that data.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using System.Device.Location;
using AmCharts.Windows.QuickCharts;
using Windows.Storage.Streams;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Windows.Threading;

using MyTrax.Controls;
using MyTrax.Model;
using MyTrax.Model.Track;
using MyTrax.Model.MapPresentation;
using MyTrax.Model.WayPoint;

namespace MyTrax.Pages
{
    partial class PageMap
    {
        #region private heper methods

        /// <summary>
        /// Tests whether a client point lies inside the canvas, using the canvas margin as its
        /// top-left corner, DesiredSize for its width and ActualHeight for its height. The left and
        /// right edges count as inside, but the top and bottom edges do not.
        /// </summary>
        private bool IsInCanvas(Canvas ctrl, Point p)
        {
            Size s = ((FrameworkElement)App.Current.RootVisual).DesiredSize;
            double w = s.Width;

            FrameworkElement f = (FrameworkElement)ctrl;
            double cw = f.DesiredSize.Width;
            double ch = f.ActualHeight;

            if (p.X >= ctrl.Margin.Left && p.Y > ctrl.Margin.Top && p.X <= (ctrl.Margin.Left + cw) && p.Y < (ctrl.Margin.Top + ch))
                return true;
            return false;
        }
       
        /// <summary>
        /// Used to find the nearest waypoint across several managers. The current best distance is
        /// passed in as the bound, so a manager only replaces nearest_wp when it has a waypoint
        /// that is strictly closer. is_read_only then records the read_only flag of the manager
        /// that won. Disabled managers are skipped and leave every ref value unchanged.
        /// </summary>
        private void SearchNearestWaypoint(MapWayPointManager wp_manager, ref MapWaypoint nearest_wp, PointD pos, ref double nearest_dist, ref bool is_read_only, bool read_only)
        {
            if (!wp_manager.IsEnabled) return;
            MapWaypoint wp = GetNearestWaypoint(wp_manager, pos, nearest_dist);
            if (wp != null)
            {
                nearest_wp = wp;
                // The distance is recomputed from the winner so the next manager searched must
                // beat this exact value.
                nearest_dist = nearest_wp.ClientPosition.Distance(pos);
                is_read_only = read_only;
            }
        }

        /// <summary>
        /// Returns the drawn waypoint closest to client_pos that is strictly closer than min_dist,
        /// or null if there is none. Because the comparison is strict, the first waypoint found
        /// wins a tie. Waypoints with IsDrawn false are ignored, and so are any whose
        /// ClientPosition was not refreshed by DrawWayPoint.
        /// </summary>
        private MapWaypoint GetNearestWaypoint(MapWaypoints list, PointD client_pos, double min_dist = 1000000.0)
        {
            double neares_dist = min_dist;
            MapWaypoint nearest_wp = null;
            double d;

            foreach (MapWaypoint value in list)
            {
                if (!value.IsDrawn) continue;
                d = value.ClientPosition.Distance(client_pos);
                if (d < neares_dist)
                {
                    neares_dist = d;
                    nearest_wp = value;
                }
            }
            return nearest_wp;
        }
        
        #endregion

        #region gesture events

        /// <summary>
        /// A double tap zooms in by exactly one level, as long as the tile source allows a higher
        /// zoom. The map scale is first set to 2, so the current tiles appear doubled until the
        /// redraw. When digital zoom is off, the draw tick then resets the scale to 1.
        /// </summary>
        private void OnDoubleTap(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            isOnDoubleTap = true;
            // Marks the gesture as a double tap and stops the pending tap timer, so the tap action
            // started by OnHold does not also fire.
            mOnTapOutsideCounter = 0;

            Point p = e.GetPosition(null);

            //Clipping, Hack dadurch umgehen
            p.Y -= mVerticalOffset720p;
            if (IsClipControl(p)) return;

            mTapTimer.Stop();


            if (App.MapManager.Source.MaxZoom > App.MapProjection.View.Zoom)
            {
                App.MapProjection.View.Zoom += 1;
                SetZoomLevelText(App.MapProjection.View.Zoom.ToString());

                App.MapProjection.View.MapScale = 2;
                UpdateDownloadInfo(true);

                App.MapProjection.CalcVisibleWorld();
                SetMapScale();
                TriggerDrawMap(true, true);
                ShowPositionInfo();

            }
            return;

        }

        private void OnHold(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            isOnHold = true;

            if (App.IsMapDownloadMode || App.TrackingManager.IsEditMode)
                return; //kein Add WayPoint in Download Mode
            Point p = e.GetPosition(null);

            //Clipping, Hack dadurch umgehen
            p.Y -= mVerticalOffset720p;
            if (IsClipControl(p)) return;

            // Holds in a region at the right edge, above the lowest in-map button position minus
            // 20, are ignored. These presumably belong to the on-map buttons.
            if (p.X > 395)
                if (p.Y > mMinInMapButtonY - 20)
                    return;
            // The hold position is stored in mTapPoint, and mTapTimer is started only when one of
            // the tap actions is enabled in the options.
            if (App.MapOptions.AddWaypointOnTap || App.MapOptions.RefreshOnlineServicesOnTap)
            {
                mTapPoint = p;
                mTapTimer.Start();
            }
        }

        /// <summary>
        /// Starts a pan by resetting the accumulated drag offset and pausing mUpdateTimer. In track
        /// edit move mode, a drag that starts within 100 client pixels of the move point moves that
        /// point instead of the map. Otherwise the move info icon is hidden.
        /// </summary>
        private void OnDragStarted(object sender, DragStartedGestureEventArgs e)
        {
            isOnDrag = true;
            isMoving = true;
            isDraging = true;
            startDragPoint = new PointD(0, 0);
            mUpdateTimer.Stop();

            isMoveTrackPoint = false;
            if (App.TrackingManager.IsEditMode && App.TrackingManager.IsMoveMode && TrackMovePointClientPosition.X > 0)
            {
                Point p = e.GetPosition(null);
                startDragPosition = new PointD(p.X, p.Y);

                double d = startDragPosition.Distance(TrackMovePointClientPosition);
                if (d < 100)
                {
                    isMoveTrackPoint = true;
                    // Stores how far the grab position is from the point, so the point keeps that
                    // offset while it is dragged instead of jumping under the finger.
                    TrackMovePointOffset.Set(TrackMovePointClientPosition.X - startDragPosition.X, TrackMovePointClientPosition.Y - startDragPosition.Y);
                }
                else
                {
                    TrackMoveInfoIcon.Visibility = System.Windows.Visibility.Collapsed;
                }
            }

            ShowWaypointPreview();
            ShowPositionInfo();
            ShowInfoCanvas(false);
        }

        /// <summary>
        /// Adds each delta to startDragPoint with the vertical change negated, so the total drag is
        /// kept with Y pointing up. When a track point is being moved, the original finger position
        /// plus the total drag (Y flipped back) plus the grab offset gives the point's client
        /// position. That position is turned into world coordinates and shown with its formatted
        /// coordinates. Otherwise the map layer is only translated visually, and the projection is
        /// not changed until the drag completes.
        /// </summary>
        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            if (!isDraging) return;

            startDragPoint.Add(e.HorizontalChange, -e.VerticalChange);

            if (isMoveTrackPoint)
            {
                PointD p = new PointD(startDragPosition.X, startDragPosition.Y);
                p.Add(startDragPoint.X, -startDragPoint.Y);
                p.Add(TrackMovePointOffset.X, TrackMovePointOffset.Y);
                PointD p1 = GetWorldCoords(p);
                ShowTrackMovePoint(p1);
                TrackEditor.Message.Text = App.CoordFormat.GetConverted(TrackMovePoint);
            }
            else
            {
                AddMapTranslation(e.HorizontalChange, e.VerticalChange);
            }
        }

        private void OnDragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
            DragCompleted();
        }

        /// <summary>
        /// Finishes a drag. For a map pan, the total drag is rotated by the map rotation and
        /// applied to the projection. With digital zoom on, the drag is also divided by MapScale.
        /// For example, a 100 pixel drag to the right at scale 2 becomes MoveClient(-50, 0).
        /// Panning turns off observer centering, so the map no longer follows the position.
        /// </summary>
        private void DragCompleted()
        {
            isMoving = false;
            isDraging = false;

            if (isMoveTrackPoint)
            {
                isMoveTrackPoint = false;
            }
            else
            {
                // Rotating first turns the screen-space drag into the map's unrotated axes before
                // the projection is moved.
                startDragPoint.RotateDegree(App.MapProjection.View.MapRotation);
                if (App.MapOptions.MapDigitalZoom)
                    App.MapProjection.MoveClient(-startDragPoint.X / App.MapProjection.View.MapScale, startDragPoint.Y / App.MapProjection.View.MapScale);
                else
                    App.MapProjection.MoveClient(-startDragPoint.X, startDragPoint.Y);
                TriggerDrawMap(false, true);
                UpdateInfoPanels();
                UpdateDownloadInfo(false);
                App.MapProjection.View.ObserverCenterMap = false;
                PositionButtons();
                ShowCrosshairs();
            }

            if (App.TrackingManager.IsEditMode && App.TrackingManager.IsMoveMode)
            {
                ShowTrackMovePoint(TrackMovePoint, true);
            }

            ShowQuickInfo();
            mUpdateTimer.Start();

            // The centered compass is shown only when the map follows the observer. After a pan,
            // ObserverCenterMap was just cleared, so the compass ends up collapsed.
            CompassCanvasCenter.Visibility = (App.MapOptions.CenterCompass && !App.IsMapDownloadMode && App.MapProjection.View.ObserverCenterMap) ? Visibility.Visible : Visibility.Collapsed;

            UpdateProgressStatus();
        }

        /// <summary>
        /// Records the starting rotation and scale, so pinch deltas are applied to those values and
        /// do not add up from one event to the next.
        /// </summary>
        private void OnPinchStarted(Object sender, PinchStartedGestureEventArgs e)
        {
            initialAngle = mMapImageTileTransform[0].Rotation;
            initialScale = App.MapProjection.View.MapScale;
            isMoving = true;
            isOnPinch = true;
            mUpdateTimer.Stop();

            ShowWaypointPreview();
            ShowPositionInfo();
            ShowInfoCanvas(false);
            HideTrackPointMove();
        }

        /// <summary>
        /// Rotation follows the pinch only in free alignment, or in observer-direction or compass
        /// alignment while the map is not centered on the observer; it never does in download mode.
        /// Scale is 0.5 * DistanceRatio + 0.5, so a ratio of 2 gives 1.5 and a ratio of 0.5 gives
        /// 0.75. With digital zoom, initialScale - 1 is added: starting at 1.2, a ratio of 2 gives
        /// 1.7.
        /// </summary>
        private void OnPinchDelta(Object sender, PinchGestureEventArgs e)
        {
            if (App.MapOptions.MapAlignment == Model.MapPresentation.MapAlignment.Free ||
                ((App.MapOptions.MapAlignment == Model.MapPresentation.MapAlignment.ObserverDirection || App.MapOptions.MapAlignment == Model.MapPresentation.MapAlignment.Compass) && !App.MapProjection.View.ObserverCenterMap))
            {
                if (!App.IsMapDownloadMode)
                {
                    App.MapProjection.View.MapRotation = initialAngle + e.TotalAngleDelta;
                    SetMapRotation();
                }
            }
            if (App.MapOptions.MapDigitalZoom)
            {
                App.MapProjection.View.MapScale = 0.5 * e.DistanceRatio + 0.5 + (initialScale - 1);
                mLabelStates.SetState("MAP_SCALE", true, string.Format("{0:0}%", App.MapProjection.View.MapScale * 100));
            }
            else
            {
                App.MapProjection.View.MapScale = 0.5 * e.DistanceRatio + 0.5;
            }
            SetMapScale();
            DrawObserver();
            DrawWayPoints();
            DrawTracks();
            DrawTargetLine();

        }

        /// <summary>
        /// Converts the pinch scale into whole zoom levels when the source allows it. Above 1.7 the
        /// zoom goes up one level, and with digital zoom 1 is subtracted from the scale, so 1.9
        /// becomes 0.9. Below 0.75 the zoom goes down one level, and with digital zoom the scale is
        /// doubled, so 0.6 becomes 1.2. Only one level changes per pinch.
        /// </summary>
        private void OnPinchCompleted(Object sender, PinchGestureEventArgs e)
        {
            bool zoom = false;
            if (App.MapProjection.View.MapScale > 1.7 && App.MapManager.Source.MaxZoom > App.MapProjection.View.Zoom)
            {
                App.MapProjection.View.Zoom += 1;
                if (App.MapOptions.MapDigitalZoom)
                {
                    App.MapProjection.View.MapScale -= 1;
                    mLabelStates.SetState("MAP_SCALE", true, string.Format("{0:0}%", App.MapProjection.View.MapScale * 100));
                }
                SetZoomLevelText(App.MapProjection.View.Zoom.ToString());
                zoom = true;
            }
            else if (App.MapProjection.View.MapScale < 0.75 && App.MapManager.Source.MinZoom < App.MapProjection.View.Zoom)
            {
                App.MapProjection.View.Zoom -= 1;
                if (App.MapOptions.MapDigitalZoom)
                {
                    App.MapProjection.View.MapScale *= 2;
                    mLabelStates.SetState("MAP_SCALE", true, string.Format("{0:0}%", App.MapProjection.View.MapScale * 100));
                }
                SetZoomLevelText(App.MapProjection.View.Zoom.ToString());
                zoom = true;
            }
            // A zoom with a total rotation below mRotationThreshold puts back the angle the pinch
            // started with.
            if (e.TotalAngleDelta < mRotationThreshold)
            {
                if (zoom)
                {
                    //Zoomed but no rotation so prevent accidental map rotation
                    App.MapProjection.View.MapRotation = initialAngle;
                    SetMapRotation();
                    ShowTrackEditModeMessage();
                }
            }
            // Setting mRedrawScale makes the next draw tick reset MapScale to 1 when digital zoom
            // is off, because the new zoom level's tiles take over the scaling.
            mRedrawScale = true;
            App.MapProjection.CalcVisibleWorld();
            TriggerDrawMap(true, true);
            UpdateInfoPanels();
            UpdateDownloadInfo(true);
            mUpdateTimer.Start();
            isMoving = false;
        }

        private void OnFlick(object sender, FlickGestureEventArgs e)
        {
            return;
        }

        #endregion

        #region map methods

        /// <summary>
        /// The timer is stopped first, so each TriggerDrawMap call produces at most one draw per
        /// start. While a gesture is moving, waypoints, the ring and tracks are skipped, but the
        /// observer and target line still follow. Any exception is caught and only written to debug
        /// output, so a failed draw does not escape the timer handler.
        /// </summary>
        private void mDrawTimer_Tick(object sender, EventArgs e)
        {
            mDrawTimer.Stop();
            try
            {
                DrawMap(mRedrawMapBitmaps);
                SetMapOrigin(false);

                if (mRedrawScale)
                {
                    if (!App.MapOptions.MapDigitalZoom)
                    {
                        App.MapProjection.View.MapScale = 1;
                    }
                    SetMapScale();
                }
                SetMapRotation();
                if (!App.IsMapDownloadMode)
                {
                    DrawObserver();
                    if (!isMoving) DrawWayPoints();
                    if (!isMoving) DrawRing(true);
                    if (!isMoving) DrawTracks();
                    DrawTargetLine();
                    if (App.TrackingManager.IsEditMode && App.TrackingManager.IsMoveMode)
                    {
                        ShowTrackMovePoint(TrackMovePoint, true);
                    }
                }
                DrawMapLegend();

                // LocalNotExist growing past the last seen count means more tiles are missing
                // locally. When it grows, the OFFLINE label is set (it is not shown in download
                // mode) and mOfflineShowCounter is set to 3.
                if (App.MapManager.LocalNotExist.Count > mOfflineCounter)
                {
                    mOfflineCounter = App.MapManager.LocalNotExist.Count;
                    mLabelStates.SetState("OFFLINE", !App.IsMapDownloadMode);
                    mOfflineShowCounter = 3;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// After reactivation, the waypoint images are added to the visual tree again and overlays
        /// are redrawn without reloading tile bitmaps.
        /// </summary>
        private void App_ApplicationReactivated(object sender, EventArgs e)
        {
            AddWayPointsToVisualTree();
            TriggerDrawMap(false, false);
        }

        /// <summary>
        /// Both flags are overwritten on every call, so the last call before the tick decides
        /// whether bitmaps are reloaded and the scale is reset. The timer is only started if it is
        /// not already running, which merges bursts of requests into one draw.
        /// </summary>
        protected void TriggerDrawMap(bool update_bitmaps = true, bool reset_scale = false)
        {
            mRedrawMapBitmaps = update_bitmaps;
            mRedrawScale = reset_scale;
            if (!mDrawTimer.IsEnabled)
            {   
                mDrawTimer.Start();
            }
        }

        /// <summary>
        /// If the current center tile lies outside the available map data, the view jumps to the
        /// center tile and zoom of the map package and redraws with a scale reset. Otherwise it
        /// just redraws with fresh bitmaps.
        /// </summary>
        private void MapManager_ReadyForUsage(object sender, EventArgs e)
        {
            int tx = Convert.ToInt32(System.Math.Floor(App.MapProjection.View.MapCenterTile.X));
            int ty = Convert.ToInt32(System.Math.Floor(App.MapProjection.View.MapCenterTile.Y));
            if (!App.MapManager.IsMapTileInRange(App.MapProjection.View.Zoom, tx, ty))
            {
                Map map_pack = App.MapManager.GetCenterTileOfMapPackage();

                App.MapProjection.View.MapCenterTile.Set(map_pack.X, map_pack.Y);
                App.MapProjection.View.Zoom = map_pack.Zoom;
                PointF p = App.MapProjection.TileToWorldPos(map_pack.X, map_pack.Y, map_pack.Zoom);
                App.MapProjection.View.MapWorldCenterPosition.Set(p.X, p.Y);
                TriggerDrawMap(true, true);
                return;
            }
            TriggerDrawMap(true);
        }

        /// <summary>
        /// Creates a map bitmap
        /// </summary>
        /// <param name="update_bitmaps">If set to <c>true</c> [update_bitmaps].</param>
        protected void DrawMap(bool update_bitmaps = true, bool update_position = true)
        {
            // Computes the fractional tile position of the world center, places the tile layer so
            // the center tile's fractional part lines up with MapClientCenter, and fills the 5x5
            // tile grid. Each tile is 256 pixels: a center offset X of 0.25 gives a translation of
            // MapClientCenter.X + 64. Crossing into a different whole tile forces a bitmap reload
            // even when the caller asked for none.
            int tx, ty;
            int tile_x, tile_y;

            MapView view = App.MapProjection.View;

            System.Diagnostics.Stopwatch aStopWatch = new System.Diagnostics.Stopwatch();
            aStopWatch.Start();

            if (update_position)
            {
                tx = Convert.ToInt32(Math.Floor(view.MapCenterTile.X));
                ty = Convert.ToInt32(Math.Floor(view.MapCenterTile.Y));

                PointD p = App.MapProjection.WorldToTilePosD(view.MapWorldCenterPosition.X, view.MapWorldCenterPosition.Y);
                tile_x = Convert.ToInt32(Math.Floor(p.X));
                tile_y = Convert.ToInt32(Math.Floor(p.Y));

                if (tile_x != tx || tile_y != ty)
                    update_bitmaps = true;

                view.MapCenterTile = p;
                view.MapCenterOffset.X = view.MapCenterTile.X - Math.Floor(view.MapCenterTile.X);
                view.MapCenterOffset.Y = view.MapCenterTile.Y - Math.Floor(view.MapCenterTile.Y);

                view.MapTranslation.X = view.MapClientCenter.X - (view.MapCenterOffset.X - 0.5) * 256;
                view.MapTranslation.Y = view.MapClientCenter.Y - (view.MapCenterOffset.Y - 0.5) * 256;

                SetMapTranslation();

                App.MapManager.MapCenterTile = p;
                App.MapManager.Zoom = view.Zoom;
            }
            else
            {
                tile_x = Convert.ToInt32(System.Math.Floor(App.MapProjection.View.MapCenterTile.X));
                tile_y = Convert.ToInt32(System.Math.Floor(App.MapProjection.View.MapCenterTile.Y));
            }

            // isUpdateBitmaps keeps a nested call from starting a second fill while one is in
            // progress.
            if (update_bitmaps && !isUpdateBitmaps)
            {
                isUpdateBitmaps = true;

                // Grid slots follow index = (dx + 2) * 5 + (dy + 2), where dx and dy are tile
                // offsets from the center. For example, dx = 1, dy = -1 gives slot 16. The center
                // tile is filled first, then the ring at distance one, then the outer ring.
                SetTileBitmap(12, view.Zoom, tile_x, tile_y);
                SetTileBitmap(11, view.Zoom, tile_x, tile_y - 1);
                SetTileBitmap(13, view.Zoom, tile_x, tile_y + 1);
                SetTileBitmap(7, view.Zoom, tile_x - 1, tile_y);
                SetTileBitmap(17, view.Zoom, tile_x + 1, tile_y);
                SetTileBitmap(6, view.Zoom, tile_x - 1, tile_y - 1);
                SetTileBitmap(16, view.Zoom, tile_x + 1, tile_y - 1);
                SetTileBitmap(8, view.Zoom, tile_x - 1, tile_y + 1);
                SetTileBitmap(18, view.Zoom, tile_x + 1, tile_y + 1);

                SetTileBitmap(10, view.Zoom, tile_x, tile_y - 2);
                SetTileBitmap(14, view.Zoom, tile_x, tile_y + 2);
                SetTileBitmap(2, view.Zoom, tile_x - 2, tile_y);
                SetTileBitmap(22, view.Zoom, tile_x + 2, tile_y);
                SetTileBitmap(1, view.Zoom, tile_x - 2, tile_y - 1);
                SetTileBitmap(21, view.Zoom, tile_x + 2, tile_y - 1);
                SetTileBitmap(3, view.Zoom, tile_x - 2, tile_y + 1);
                SetTileBitmap(23, view.Zoom, tile_x + 2, tile_y + 1);
                SetTileBitmap(5, view.Zoom, tile_x - 1, tile_y - 2);
                SetTileBitmap(9, view.Zoom, tile_x - 1, tile_y + 2);
                SetTileBitmap(15, view.Zoom, tile_x + 1, tile_y - 2);
                SetTileBitmap(19, view.Zoom, tile_x + 1, tile_y + 2);
                SetTileBitmap(0, view.Zoom, tile_x - 2, tile_y - 2);
                SetTileBitmap(4, view.Zoom, tile_x - 2, tile_y + 2);
                SetTileBitmap(20, view.Zoom, tile_x + 2, tile_y - 2);
                SetTileBitmap(24, view.Zoom, tile_x + 2, tile_y + 2);

                isUpdateBitmaps = false;
            }

            aStopWatch.Stop();
            mLastTimestampDrawMap = System.DateTime.Now;

        }

        /// <summary>
        /// Uses the cached bitmap if one exists. Otherwise it calls Load and tries again, which
        /// covers a load that finishes synchronously. If the tile is still missing, the slot shows
        /// the MapWait image until a later redraw.
        /// </summary>
        protected void SetTileBitmap(int ind, int zoom, int tx, int ty)
        {
            MapBitmap mb = App.MapManager.Get(zoom, tx, ty);
            if (mb != null)
            {
                mMapImageTiles[ind].Source = mb.Bitmap;
                return;
            }
            App.MapManager.Load(zoom, tx, ty);
            mb = App.MapManager.Get(zoom, tx, ty);
            if (mb != null)
            {
                mMapImageTiles[ind].Source = mb.Bitmap;
                return;
            }
            mMapImageTiles[ind].Source = this.MapWait.Source;
        }

        /// <summary>
        /// Creates an Observer bitmap of the observer position
        /// </summary>
        protected void DrawObserver()
        {
            // When the observer is more than 240 pixels outside the client area, both the observer
            // and compass view are hidden and nothing else is updated.
            PointD p = GetClientCoords(App.MapProjection.View.ObserverPosition);

            if (p.X < -240 || p.X > (App.MapProjection.View.ClientWidth + 240) ||
                p.Y < -240 || p.Y > (App.MapProjection.View.ClientHeight + 240))
            {
                Observer.Visibility = System.Windows.Visibility.Collapsed;
                CompassView.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            Observer.Margin = new Thickness(p.X - 24, p.Y - 24, 0, 0);
            Observer.Visibility = System.Windows.Visibility.Visible;
            ObserverTransform.TranslateX = 0;
            ObserverTransform.TranslateY = 0;

            // In observer-direction alignment with the map centered on the observer, the map
            // itself is rotated, so the icon stays unrotated. In every other case, the icon turns
            // by the map rotation plus the observer heading, and a NaN heading adds nothing.
            if (App.MapOptions.MapAlignment == Model.MapPresentation.MapAlignment.ObserverDirection && App.MapProjection.View.ObserverCenterMap)
            {
                ObserverTransform.Rotation = 0;
            }
            else
            {
                double a = App.MapProjection.View.MapRotation;
                if (!Double.IsNaN(App.MapProjection.View.ObserverRotation))
                    a += App.MapProjection.View.ObserverRotation;
                ObserverTransform.Rotation = a;
            }

            if (App.MapOptions.ShowViewAngle)
            {
                CompassView.Margin = new Thickness(p.X - 75, p.Y - 75, 0, 0);
                CompassViewTransform.TranslateX = 0;
                CompassViewTransform.TranslateY = 0;

                // The same rule applies to the view cone in compass alignment, using the compass
                // heading.
                if (App.MapOptions.MapAlignment == Model.MapPresentation.MapAlignment.Compass && App.MapProjection.View.ObserverCenterMap)
                {
                    CompassViewTransform.Rotation = 0;
                }
                else
                {
                    double a = App.MapProjection.View.MapRotation;
                    if (!Double.IsNaN(App.MapProjection.View.CompassRotation))
                        a += App.MapProjection.View.CompassRotation;
                    CompassViewTransform.Rotation = a;
                }
                CompassView.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                CompassView.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The centered compass dial is turned against the compass heading; a NaN heading shows
            // it at 0.
            if (App.MapOptions.CenterCompass && App.MapProjection.View.ObserverCenterMap)
            {
                double p_deg = 0;
                if (!Double.IsNaN(App.MapProjection.View.CompassRotation))
                    p_deg = -App.MapProjection.View.CompassRotation;
                CompassDegreeTransform.Rotation = p_deg;
            }
        }

        /// <summary>
        /// Creates a Ring bitmap of the selected waypoint
        /// </summary>
        protected void DrawRing(bool visible = true)
        {
            // Shows a ring around the selected waypoint. It is hidden when there is no selection,
            // when visible is false, or when the waypoint is more than 300 pixels outside the
            // client area.
            if (App.MapProjection.View.SelectedWayPoint == null || !visible)
            {
                Ring.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            PointD p = GetClientCoords(App.MapProjection.View.SelectedWayPoint.Position);

            if (p.X < -300 || p.X > (App.MapProjection.View.ClientWidth + 300) ||
                p.Y < -300 || p.Y > (App.MapProjection.View.ClientHeight + 300))
            {
                Ring.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            Ring.Margin = new Thickness(p.X - 30, p.Y - 30, 0, 0);
            Ring.Visibility = System.Windows.Visibility.Visible;
            RingTransform.TranslateX = 0;
            RingTransform.TranslateY = 0;
        }

        /// <summary>
        /// Creates a WayPoint bitmap for every waypoint of the enabled waypoint sources
        /// </summary>
        protected void DrawWayPoints()
        {
            // Resets the nearest-to-center search before any source is drawn, because each
            // DrawWayPoint call below competes for it.
            mNearestWaypointToCenter = null;
            mNearestWaypointToCenterDistance = 1000 * 1000;

            WayPointCanvas.Visibility = System.Windows.Visibility.Visible;

            if (App.MapOptions.ShowFavorites) DrawWayPoints(App.MapWaypointFavorites);
            else HideWayPoints(App.MapWaypointFavorites);

            // Panoramio and Geocaching waypoints are still drawn during a gesture when their count
            // is below mMaxWaypointsWhileMovement. GPSies and POI waypoints are always hidden
            // while dragging or moving.
            if (App.PanoramioManager.IsEnabled && ((!isDraging && !isMoving) || App.PanoramioManager.Count < mMaxWaypointsWhileMovement)) DrawWayPoints(App.PanoramioManager);
            else HideWayPoints(App.PanoramioManager);

            if (App.GPSiesManager.IsEnabled && (!isDraging && !isMoving)) DrawWayPoints(App.GPSiesManager);
            else HideWayPoints(App.GPSiesManager);

            if (App.POIManager.IsEnabled && (!isDraging && !isMoving)) DrawWayPoints(App.POIManager);
            else HideWayPoints(App.POIManager);
            
            if (App.GeocachingManager.IsEnabled && ((!isDraging && !isMoving) || App.GeocachingManager.Count < mMaxWaypointsWhileMovement)) DrawWayPoints(App.GeocachingManager);
            else HideWayPoints(App.GeocachingManager);

            // Stage waypoints are drawn only while a target waypoint is set. They are never hidden
            // here.
            if (App.MapProjection.View.TargetWayPoint != null) DrawWayPoints(App.StageManager);

            if (App.LocalFileWayPointManager.IsEnabled)
            {
                // The loading background is hidden once local waypoints exist, and shown while a
                // load has started with none yet. In any other case it keeps its current
                // visibility.
                if (App.LocalFileWayPointManager.Count > 0) LoadWPBG.Visibility = System.Windows.Visibility.Collapsed;
                else if (App.LocalFileWayPointManager.IsLoadStarted) LoadWPBG.Visibility = System.Windows.Visibility.Visible;
                if ((isMoving && App.LocalFileWayPointManager.Count < mMaxWaypointsWhileMovement) || !isMoving)
                    DrawWayPoints(App.LocalFileWayPointManager);
                else
                    HideWayPoints(App.LocalFileWayPointManager);
            }
        }

        /// <summary>
        /// Does nothing while following the observer, in edit mode, in download mode, or when quick
        /// info is disabled. Otherwise, it previews the waypoint nearest the fixed client point
        /// (240, 400) if the crosshairs are visible and that waypoint is under 18 pixels away; in
        /// every other case the preview is cleared.
        /// </summary>
        protected void ShowQuickInfo()
        {
            if (App.MapProjection.View.ObserverCenterMap || App.TrackingManager.IsEditMode || !App.MapOptions.ShowQuickInfo || App.IsMapDownloadMode)
                return;

            if (CrosshairImage.Visibility == System.Windows.Visibility.Visible && mNearestWaypointToCenter != null && mNearestWaypointToCenterDistance < 18)
            {
                ShowWaypointPreview(mNearestWaypointToCenter);
            }
            else
            {
                ShowWaypointPreview(null);
            }
        }

        /// <summary>
        /// Creates a WayPoint bitmap of the "list"
        /// </summary>
        /// <param name="list">The list.</param>
        protected void DrawWayPoints(MapWaypoints list)
        {
            // Clearing IsDrawnHidden allows the next HideWayPoints call to collapse these images
            // again.
            if (list == null) return;

            foreach (MapWaypoint wp in list)
            {
                DrawWayPoint(wp);
            }
            list.IsDrawnHidden = false;
        }

        /// <summary>
        /// With geocaches_only set, only waypoints whose exact type is GeocacheWayPoint are drawn,
        /// because GetType equality excludes subclasses. The others are collapsed without changing
        /// their IsDrawn flag.
        /// </summary>
        protected void DrawWayPoints(MapWaypoints list, bool geocaches_only)
        {
            foreach (MapWaypoint wp in list)
            {
                if (geocaches_only)
                {
                    if (wp.GetType() == typeof(GeocacheWayPoint))
                        DrawWayPoint(wp);
                    else
                        if (wp.Image != null)
                            wp.Image.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    DrawWayPoint(wp);
                }
            }
            list.IsDrawnHidden = false;
        }

        /// <summary>
        /// Creates a WayPoint bitmap of the "waypoint"
        /// </summary>
        /// <param name="mwp">The waypoint.</param>
        protected void DrawWayPoint(MapWaypoint mwp)
        {
            // A waypoint more than ten times the half size (200 pixels) outside the client area is
            // collapsed and marked not drawn. Only drawn waypoints get a fresh ClientPosition, and
            // only they take part in the nearest-waypoint searches.
            double iw2 = 20;
            double ih2 = 20;
            if (mwp == null || mwp.Image == null) return;

            PointD p = GetClientCoords(mwp.Position);
            if (p.X < -iw2 * 10 || p.X > (App.MapProjection.View.ClientWidth + iw2 * 10) ||
                p.Y < -ih2 * 10 || p.Y > (App.MapProjection.View.ClientHeight + ih2 * 10))
            {
                mwp.Image.Visibility = System.Windows.Visibility.Collapsed;
                mwp.IsDrawn = false;
                return;
            }
            mwp.ClientPosition.Set(p);
            mwp.IsDrawn = true;

            // The image is centered on the point using the 20 pixel half size, then shifted by the
            // waypoint type's own offset.
            mwp.Image.Margin = new Thickness(p.X - iw2 + mwp.WayPointType.OffsetX, p.Y - ih2 + mwp.WayPointType.OffsetY, 0, 0);
            mwp.Image.Visibility = System.Windows.Visibility.Visible;
            // Competes for the nearest waypoint to the fixed client point (240, 400) that
            // ShowQuickInfo reads.
            double d = p.Distance(new PointD(240, 400));
            if (d < mNearestWaypointToCenterDistance)
            {
                mNearestWaypointToCenterDistance = d;
                mNearestWaypointToCenter = mwp;
            }


            ((CompositeTransform)mwp.Image.RenderTransform).TranslateX = 0;
            ((CompositeTransform)mwp.Image.RenderTransform).TranslateY = 0;
            ((CompositeTransform)mwp.Image.RenderTransform).Rotation = 0;

        }

        /// <summary>
        /// Hide all WayPoint bitmaps of the "list"
        /// </summary>
        /// <param name="list">The list.</param>
        protected void HideWayPoints(MapWaypoints list)
        {
            // IsDrawnHidden skips the loop when the list is already hidden. Any DrawWayPoints call
            // on the list clears it.
            if (list == null) return;
            if (list.IsDrawnHidden) return;

            foreach (MapWaypoint wp in list)
            {
                if (wp.Image != null) wp.Image.Visibility = System.Windows.Visibility.Collapsed;
            }
            list.IsDrawnHidden = true;
        }

        protected void DrawTargetLine()
        {
            // Without a target, or in download mode, both lines are hidden. DrawWayPoint is still
            // called, but it returns at once when the target is null.
            if (App.MapProjection.View.TargetWayPoint == null || App.IsMapDownloadMode)
            {
                TargetLine.Visibility = System.Windows.Visibility.Collapsed;
                TargetLine2.Visibility = System.Windows.Visibility.Collapsed;
                DrawWayPoint(App.MapProjection.View.TargetWayPoint);
                return;
            }


            PointD d1 = GetClientCoords(App.MapProjection.View.ObserverPosition);
            PointD d2 = GetClientCoords(App.MapProjection.View.TargetWayPoint.Position);

            double d = d2.Distance(d1);
            // Lines longer than 1000 pixels are shortened by moving the endpoint farther from the
            // screen center toward the other endpoint until the line is exactly 1000 pixels long.
            // For example, a 4000 pixel line has that end pulled in to a quarter of the way. The
            // Longitude and Latitude fields hold client X and Y here.
            if (d > 1000)
            {
                PointD center = new PointD(Application.Current.Host.Content.ActualWidth * 0.5, Application.Current.Host.Content.ActualHeight * 0.5);
                double dc1 = center.Distance(d1);
                double dc2 = center.Distance(d2);
                if (dc1 < dc2)
                {
                    d2.Add(-d1.Longitude, -d1.Latitude);
                    d2.Scale(1000.0 / d);
                    d2.Add(d1.Longitude, d1.Latitude);
                }
                else
                {
                    d1.Add(-d2.Longitude, -d2.Latitude);
                    d1.Scale(1000.0 / d);
                    d1.Add(d2.Longitude, d2.Latitude);
                }
            }

            // Both lines get the same endpoints and reset transforms, so they are drawn on top of
            // each other.
            TargetLine.X1 = TargetLine2.X1 = d1.Longitude;
            TargetLine.Y1 = TargetLine2.Y1 = d1.Latitude;
            TargetLine.X2 = TargetLine2.X2 = d2.Longitude;
            TargetLine.Y2 = TargetLine2.Y2 = d2.Latitude;
            TargetLineTransform.TranslateX = 0;
            TargetLineTransform.TranslateY = 0;
            TargetLineTransform2.TranslateX = 0;
            TargetLineTransform2.TranslateY = 0;
            TargetLine.Visibility = System.Windows.Visibility.Visible;
            TargetLine2.Visibility = System.Windows.Visibility.Visible;

            DrawWayPoint(App.MapProjection.View.TargetWayPoint);
        }

        #endregion
    }
}
