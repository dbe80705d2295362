/*
 * Draws a track and waypoints on a phone Map control, keeping a MapProjection alongside it as the
 * source of center, zoom and rotation. On load it applies App.MapOptions, sizes the map and its
 * overlays, then sets the map center and heading from the projection. Init sets the zoom and
 * draws: the track as MapPolylines in MapElements, and the waypoints as image overlays on a new
 * MapLayer. Unload removes both. The zoom buttons copy the map's current zoom back into the
 * projection before stepping it, so gestures on the map are not lost.
 */
using System;
using System.Device.Location;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Phone.Maps;
using Microsoft.Phone.Maps.Controls;
using MyTrax.Model;
using MyTrax.Model.MapPresentation;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;

namespace MyTrax.Controls
{
    /// <summary>
    /// MapPresentation contol class using the Microsoft Here Maps API
    /// </summary>
    public partial class MapControlHere : UserControl
    {
        /// <summary>
        /// Holds view size, center, zoom and rotation; the map reads its center, heading and zoom
        /// from it.
        /// </summary>
        public MapProjection MapProjection { get; set; }

        public Track TrackToDraw { get; set; }
        public TrackingStrokeType StrokeType { get; set; }
        public bool MapDragEnabled { get; set; }
        /// <summary>
        /// Waypoints to show; AddLayersToMap gives them the MapLayer that later deletes clear.
        /// </summary>
        public MapWaypoints WayPoints { get; set; }

        public MapControlHere()
        {
            InitializeComponent();
            MapProjection = new MapProjection();
            MapDragEnabled = false;
            StrokeType = TrackingStrokeType.WhiteBorderline;
        }

        /// <summary>
        /// Any exception while applying the options is caught, so sizing, centering and rotation
        /// below still run.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                HereMap.PedestrianFeaturesEnabled = App.MapOptions.MapShowPedestrian;
                HereMap.LandmarksEnabled = App.MapOptions.MapShowLandmarks;
                HereMap.WatermarkMode = MapWatermarkMode.None;
                HereMap.Pitch = App.MapOptions.MapPitch;
                HereMap.ColorMode = App.MapOptions.MapNightMode ? MapColorMode.Dark : MapColorMode.Light;
                // Hybrid when App.MapCode contains "hybrid" in any letter case, otherwise Road.
                HereMap.CartographicMode = App.MapCode.ToLower().Contains("hybrid") ?  MapCartographicMode.Hybrid : MapCartographicMode.Road;

                MapsSettings.ApplicationContext.ApplicationId = "YOUR_MAPS_APPLICATION_ID";
                MapsSettings.ApplicationContext.AuthenticationToken = "YOUR_MAPS_AUTHENTICATION_TOKEN";
            }
            catch (Exception)
            {
                
            }

            // Make sure control has right size
            AlignToControlSize();

            // Center map
            SetMapOrigin();

            // Rotate
            SetMapRotation();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DelWayPointsFromVisualTree();
            DelTracksFromVisualTree();
        }
        #region Business Logic

        /// <summary>
        /// Width and Height are NaN when not set, so each falls back to 460. The projection gets
        /// the client size, a 1280x1280 map size and a translation at the client center before
        /// CalcVisibleWorld runs. The 41-pixel crosshair is centered: for 460 its margin is
        /// (460-41)*0.5 = 209.5. The zoom buttons sit near the lower right, at top margins of 270
        /// and 280 for a height of 460.
        /// </summary>
        protected void AlignToControlSize()
        {
            double width = 460; // Default
            double height = 460; // Default

            if (!Double.IsNaN(Width)) width = Width;
            if (!Double.IsNaN(Height)) height = Height;

            MapProjection.View.ClientHeight = (int) height;
            MapProjection.View.ClientWidth = (int) width;

            MapProjection.View.MapSize.Set(1280, 1280, false);
            MapProjection.View.CalcProperties();

            MapProjection.View.MapTranslation.Set(MapProjection.View.MapClientCenter);
            MapProjection.CalcVisibleWorld();

            HereMap.Width = width;
            HereMap.Height = height;

            ClipRect.Rect = new Rect(0, 0, width, height);

            CrosshairImage.Margin = new Thickness((width - 41) * 0.5, (height - 41) * 0.5, 0, 0);

            CanvasZoomPlus.Margin = new Thickness(width - 90, height - 190, 0, 0);
            CanvasZoomMinus.Margin = new Thickness(width - 90, height - 180, 0, 0);

            CanvasCopyright.Margin = new Thickness(3, height - 27, 0, 0);
            MapCopyright.Text = App.MapManager.Source.Copyright;
            MapCopyrightBG1.Text = App.MapManager.Source.Copyright;
            MapCopyrightBG2.Text = App.MapManager.Source.Copyright;
            MapCopyrightBG3.Text = App.MapManager.Source.Copyright;
            MapCopyrightBG4.Text = App.MapManager.Source.Copyright;
        }

        /// <summary>
        /// The center comes from the projection's world center position.
        /// </summary>
        protected void SetMapOrigin(bool with_margin = true)
        {
            HereMap.Center = new GeoCoordinate(MapProjection.View.MapWorldCenterPosition.Latitude, MapProjection.View.MapWorldCenterPosition.Longitude);
        }

        /// <summary>
        /// Map heading is the complement of the projection rotation, for example a rotation of 90
        /// gives a heading of 270.
        /// </summary>
        protected void SetMapRotation()
        {
            HereMap.Heading = 360 - MapProjection.View.MapRotation;
        }

        #endregion

        #region VisualTreeHandling

        /// <summary>
        /// The zoom is set before drawing. The track is drawn only when TrackToDraw is set, and map
        /// layers are replaced only when waypoints exist.
        /// </summary>
        public void Init(Color color_track)
        {
            HereMap.ZoomLevel = MapProjection.View.Zoom;

            // Draw track onto map
            if (TrackToDraw != null)
            {
                AddTracksToVisualTree();
            }

            // Add waypoints
            if (WayPoints != null)
            {
                AddLayersToMap();
                AddWayPointsToVisualTree(WayPoints);
            }
        }

        /// <summary>
        /// Clearing Layers removes every layer, not just an earlier waypoint layer. The new layer
        /// is stored on WayPoints so later deletes can find it.
        /// </summary>
        protected void AddLayersToMap()
        {
            HereMap.Layers.Clear();
            WayPoints.MapLayer = new MapLayer();
            HereMap.Layers.Add(WayPoints.MapLayer);
        }

        /// <summary>
        /// The layer is emptied first, so repeated calls do not stack duplicate overlays.
        /// </summary>
        protected void AddWayPointsToVisualTree(MapWaypoints wps)
        {
            DelWayPointsFromVisualTree(wps.MapLayer);
            foreach (MapWaypoint wp in wps)
            {
                AddWayPointToVisualTree(wp, wps.MapLayer);
            }
        }

        /// <summary>
        /// The 40x40 icon is shifted by half its size so its center sits on the coordinate, then by
        /// the type's offsets; with offset 0 it moves by -20 on both axes. The Tag keeps the
        /// waypoint for anything reading it from the image. If building the overlay fails, for
        /// example on the icon URI, only that waypoint is skipped.
        /// </summary>
        protected void AddWayPointToVisualTree(MapWaypoint mwp, MapLayer layer)
        {
            try
            {
                Image img = new Image
                {
                    Source = new BitmapImage(new Uri(mwp.WayPointType.IconFile, UriKind.Relative)),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 40,
                    Height = 40,
                    Opacity = 0.8,
                    RenderTransform = new CompositeTransform(),
                    RenderTransformOrigin = new Point(0.5, 0.5)
                };
                ((CompositeTransform)img.RenderTransform).TranslateX = -img.Width / 2 + mwp.WayPointType.OffsetX;
                ((CompositeTransform)img.RenderTransform).TranslateY = -img.Height / 2 + mwp.WayPointType.OffsetY;
                img.Tag = mwp;

                MapOverlay overlay = new MapOverlay();
                overlay.Content = img;
                overlay.GeoCoordinate = new GeoCoordinate(mwp.Position.Latitude, mwp.Position.Longitude);

                layer.Add(overlay);
            }
            catch (Exception)
            {
            }
        }

        protected void DelWayPointsFromVisualTree()
        {
            if (WayPoints == null) return;
            DelWayPointsFromVisualTree(WayPoints.MapLayer);
        }

        /// <summary>
        /// Each overlay's content is detached before the layer is cleared.
        /// </summary>
        protected void DelWayPointsFromVisualTree(MapLayer layer)
        {
            if (layer == null) return;
            foreach (MapOverlay overlay in layer)
            {
                overlay.Content = null;
            }
            
            layer.Clear();
        }

        /// <summary>
        /// Clearing MapElements first leaves this track as the only drawn element; index -1 gives
        /// it red.
        /// </summary>
        protected void AddTracksToVisualTree()
        {
            HereMap.MapElements.Clear();
            AddTrackToVisualTree(TrackToDraw, -1);
        }

        protected void DelTracksFromVisualTree()
        {
            HereMap.MapElements.Clear();
        }

        /// <summary>
        /// Border styles draw an 8-pixel white line first and a 5-pixel colored line over it; other
        /// styles draw one 8-pixel colored line. The style comes from App.MapOptions. A
        /// non-negative index takes the active-track color for that index and selection. Each
        /// polyline holds at most 10000 points, counted across all segments.
        /// </summary>
        protected void AddTrackToVisualTree(Track t, int index)
        {
            if(App.MapOptions.StrokeType == TrackingStrokeType.WhiteBorderline || App.MapOptions.StrokeType == TrackingStrokeType.DirectionVisible)
            {
                // Draw white border first
                MapPolyline polyline_border = new MapPolyline();
                polyline_border.StrokeColor = Colors.White;
                polyline_border.StrokeThickness = 8;

                long count = 0;
                foreach (TrackSegment seg in t.Path)
                {
                    foreach (TrackPoint p in seg.Points)
                    {
                        polyline_border.Path.Add(new GeoCoordinate(p.Position.Latitude, p.Position.Longitude));
                        count++;
                        // The inner break ends the current segment, and the check after the loop
                        // stops the remaining segments.
                        if (count >= 10000) break;
                    }
                    if (count >= 10000) break;
                }
 
                HereMap.MapElements.Add(polyline_border);

                // After that draw colored part on top
                MapPolyline polyline = new MapPolyline();
                polyline.StrokeColor = index >= 0 ? TrackingManager.GetColorOfActiveIndex(index, t.IsSelected) : Colors.Red;
                polyline.StrokeThickness = 5;

                count = 0;
                foreach (TrackSegment seg in t.Path)
                {
                    foreach (TrackPoint p in seg.Points)
                    {
                        polyline.Path.Add(new GeoCoordinate(p.Position.Latitude, p.Position.Longitude));
                        count++;
                        if (count >= 10000) break;
                    }
                    if (count >= 10000) break;
                }

                HereMap.MapElements.Add(polyline);
            }
            else
            {
                MapPolyline polyline = new MapPolyline();
                polyline.StrokeColor = index >= 0 ? TrackingManager.GetColorOfActiveIndex(index, t.IsSelected) : Colors.Red;
                polyline.StrokeThickness = 8;

                long count = 0;
                foreach (TrackSegment seg in t.Path)
                {
                    foreach (TrackPoint p in seg.Points)
                    {
                        polyline.Path.Add(new GeoCoordinate(p.Position.Latitude, p.Position.Longitude));
                        count++;
                        if (count >= 10000) break;
                    }
                    if (count >= 10000) break;
                }

                HereMap.MapElements.Add(polyline);
            }
        }
        #endregion

        /// <summary>
        /// Called when map has to be actualized
        /// </summary>
        public void Draw()
        {
            SetMapOrigin(false);
        }

        #region EventHandling

        private void ButtonZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // The map zoom is truncated before stepping, so 14.6 becomes 14 and then 15, and only
            // while that is below the source's MaxZoom.
            int cur_zoom = (int)HereMap.ZoomLevel;

            if (App.MapManager.Source.MaxZoom > cur_zoom)
            {
                MapProjection.View.Zoom = cur_zoom;
                MapProjection.View.Zoom += 1;
                // The projection is recomputed before its zoom is pushed back to the map.
                MapProjection.CalcVisibleWorld();
                HereMap.ZoomLevel = MapProjection.View.Zoom;
            }
        }

        private void ButtonZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // Same sync and truncation as zoom in, stepping down by one.
            int cur_zoom = (int)HereMap.ZoomLevel;
            MapProjection.View.Zoom = cur_zoom;
            MapProjection.View.Zoom -= 1;
            MapProjection.CalcVisibleWorld();
            HereMap.ZoomLevel = MapProjection.View.Zoom;
        }
        #endregion
    }
}
