/*
 * Shows a rotatable, scalable map made of a 5x5 grid of 256-pixel tile images, with a track drawn
 * as stacked polylines and waypoint icons on top, and pans it by drag gestures and zoom buttons.
 * All geometry comes from MapProjection.View. DrawMap turns the world center into a fractional
 * tile position, fetches the 25 bitmaps around it from App.MapManager and sets the shared
 * translation. SetMapOrigin, SetMapRotation and SetMapScale make every tile transform about the
 * same map point. During a drag only render transforms are shifted; when it completes, the
 * projection is moved and everything is reprojected, which also zeroes those transforms. A 500 ms
 * timer redraws the tiles whenever the manager reports finished loads, except while dragging, and
 * Init must run after TrackToDraw and WayPoints are set for Draw to show them.
 */
using Microsoft.Phone.Controls;
using MyTrax.Model;
using MyTrax.Model.MapPresentation;
using MyTrax.Model.WayPoint;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace MyTrax.Controls
{
    public partial class MapControlTiles : UserControl
    {
        /// <summary>
        /// Index is column * 5 + row, as SetMapOrigin walks them, so 12 is the center tile, 7 and
        /// 17 are its left and right neighbours, and 11 and 13 are those above and below.
        /// </summary>
        protected Image[] mMapImageTiles = new Image[25]; 		// we have to use all 25 tile (5x5 images, one in the middel, not each is displayed)
        /// <summary>
        /// Parallel to mMapImageTiles: transform i belongs to tile i, and all 25 receive the same
        /// translation, rotation and scale.
        /// </summary>
        protected CompositeTransform[] mMapImageTileTransform = new CompositeTransform[25]; // we have to use each of the 25 tiles    		
        /// <summary>
        /// Polls for finished tile loads; it is started in UserControl_Loaded and stopped in
        /// UserControl_Unloaded.
        /// </summary>
        protected DispatcherTimer mUpdateTimer = new DispatcherTimer();
        protected DateTime mLastTimestampDrawMap = DateTime.Now;

        protected bool isMoving;
        /// <summary>
        /// Set between a drag start and its completion; mUpdateTimer_Tick skips redraws while it is
        /// true, so tiles keep their positions during the drag.
        /// </summary>
        protected bool isDraging;
        /// <summary>
        /// Running sum of drag deltas with the vertical component negated; it is reset at each drag
        /// start and consumed by OnDragCompleted.
        /// </summary>
        protected PointD startDragPoint;

        public MapProjection MapProjection { get; set; }
        public Model.Track.Track TrackToDraw { get; set; }
        public Model.Track.TrackingStrokeType StrokeType { get; set; }
        public bool MapDragEnabled { get; set; }
        public MapWaypoints WayPoints { get; set; }

        public event EventHandler<EventArgs> DragStarted;

        public MapControlTiles()
        {
            this.InitializeComponent();

            // Copies the 25 tiles named in XAML into the array so the rest of the class can
            // address them by index.
            mMapImageTiles[0] = MapImageTile1;
            mMapImageTiles[1] = MapImageTile2;
            mMapImageTiles[2] = MapImageTile3;
            mMapImageTiles[3] = MapImageTile4;
            mMapImageTiles[4] = MapImageTile5;

            mMapImageTiles[5] = MapImageTile6;
            mMapImageTiles[6] = MapImageTile7;
            mMapImageTiles[7] = MapImageTile8;
            mMapImageTiles[8] = MapImageTile9;
            mMapImageTiles[9] = MapImageTile10;

            mMapImageTiles[10] = MapImageTile11;
            mMapImageTiles[11] = MapImageTile12;
            mMapImageTiles[12] = MapImageTile13;
            mMapImageTiles[13] = MapImageTile14;
            mMapImageTiles[14] = MapImageTile15;

            mMapImageTiles[15] = MapImageTile16;
            mMapImageTiles[16] = MapImageTile17;
            mMapImageTiles[17] = MapImageTile18;
            mMapImageTiles[18] = MapImageTile19;
            mMapImageTiles[19] = MapImageTile20;

            mMapImageTiles[20] = MapImageTile21;
            mMapImageTiles[21] = MapImageTile22;
            mMapImageTiles[22] = MapImageTile23;
            mMapImageTiles[23] = MapImageTile24;
            mMapImageTiles[24] = MapImageTile25;

            mMapImageTileTransform[0] = MapTransform1;
            mMapImageTileTransform[1] = MapTransform2;
            mMapImageTileTransform[2] = MapTransform3;
            mMapImageTileTransform[3] = MapTransform4;
            mMapImageTileTransform[4] = MapTransform5;

            mMapImageTileTransform[5] = MapTransform6;
            mMapImageTileTransform[6] = MapTransform7;
            mMapImageTileTransform[7] = MapTransform8;
            mMapImageTileTransform[8] = MapTransform9;
            mMapImageTileTransform[9] = MapTransform10;

            mMapImageTileTransform[10] = MapTransform11;
            mMapImageTileTransform[11] = MapTransform12;
            mMapImageTileTransform[12] = MapTransform13;
            mMapImageTileTransform[13] = MapTransform14;
            mMapImageTileTransform[14] = MapTransform15;

            mMapImageTileTransform[15] = MapTransform16;
            mMapImageTileTransform[16] = MapTransform17;
            mMapImageTileTransform[17] = MapTransform18;
            mMapImageTileTransform[18] = MapTransform19;
            mMapImageTileTransform[19] = MapTransform20;

            mMapImageTileTransform[20] = MapTransform21;
            mMapImageTileTransform[21] = MapTransform22;
            mMapImageTileTransform[22] = MapTransform23;
            mMapImageTileTransform[23] = MapTransform24;
            mMapImageTileTransform[24] = MapTransform25;

            // Each tile is half a pixel larger than the 256-pixel grid step, so neighbouring tiles
            // overlap by half a pixel.
            for (int i = 0; i < mMapImageTiles.Length; i++)
            {
                mMapImageTiles[i].Width = 256.5;
                mMapImageTiles[i].Height = 256.5;
            }

            MapProjection = new MapProjection();
            MapDragEnabled = false;
            StrokeType = Model.Track.TrackingStrokeType.WhiteBorderline;

            // 500 ms interval; the Tick handler itself is attached on Loaded.
            mUpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // AlignToControlSize must come first because the origin, rotation, scale and
            // translation steps read view values it computes; the tile margins are written here
            // once, through SetMapOrigin(true).
            AlignToControlSize();
            SetMapOrigin(true);
            SetMapRotation();
            SetMapScale();
            SetMapTranslation();

            // Subscribed here and removed in UserControl_Unloaded, so each load/unload pair leaves
            // the timer with a single handler.
            this.mUpdateTimer.Tick += this.mUpdateTimer_Tick;
            this.mUpdateTimer.Start();

            Draw(true);
        }

        private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.mUpdateTimer.Stop();
            this.mUpdateTimer.Tick -= this.mUpdateTimer_Tick;
        }

        protected void AlignToControlSize()
        {
            // Falls back to 460 x 460 when Width or Height is not set (NaN).
            double w = 460;
            double h = 460;

            if (Double.IsNaN(this.Width) == false) w = this.Width;
            if (Double.IsNaN(this.Height) == false) h = this.Height;

            MapProjection.View.ClientHeight = (int)h;
            MapProjection.View.ClientWidth = (int)w;
            // The tile layer is 5 x 5 tiles of 256 pixels, 1280 pixels square; the client center
            // computed next becomes the initial translation.
            MapProjection.View.MapSize.Set(5 * 256, 5 * 256, false);
            MapProjection.View.CalcProperties();
            MapProjection.View.MapTranslation.Set(MapProjection.View.MapClientCenter);
            MapProjection.CalcVisibleWorld();

            Content.Width = w;
            Content.Height = h;

            ClipRect.Rect = new Rect(0, 0, w, h);
            // Centers the 41-pixel crosshair: for w = 460 its left margin is (460 - 41) * 0.5 =
            // 209.5.
            CrosshairImage.Margin = new Thickness((w - 41) * 0.5, (h - 41) * 0.5, 0, 0);
            CanvasZoomPlus.Margin = new Thickness(w - 90, h - 190, 0, 0);
            CanvasZoomMinus.Margin = new Thickness(w - 90, h - 180, 0, 0);
            CanvasCopyright.Margin = new Thickness(3, h - 27, 0, 0);

            MapCopyright.Text = App.MapManager.Source.Copyright;
            MapCopyrightBG1.Text = App.MapManager.Source.Copyright;
            MapCopyrightBG2.Text = App.MapManager.Source.Copyright;
            MapCopyrightBG3.Text = App.MapManager.Source.Copyright;
            MapCopyrightBG4.Text = App.MapManager.Source.Copyright;
        }

        private void mUpdateTimer_Tick(object sender, EventArgs e)
        {
            bool isMapUpdate = false;

            // if we are still moving, don't update
            if (isDraging == true) return;

            // Any finished load since the last tick triggers one redraw with bitmaps and position
            // recomputed; resetting the counter keeps later ticks idle until more loads finish.
            if (App.MapManager.LoadDoneCounter > 0)
            {
                App.MapManager.LoadDoneCounter = 0;
                isMapUpdate = true;
            }

            // if updated not wait for the next re-draw trigger
            if (isMapUpdate == true) DrawMap(true, true);
        }

        #region visualization

        /// <summary>
        /// Builds the track polylines in the given color, then puts them and the waypoint icons
        /// into Content. AddTrackToVisualTree clears Content, so the waypoints have to be added
        /// after it. Nothing is positioned until Draw runs.
        /// </summary>
        public void Init(Color color_track)
        {
            if (TrackToDraw != null)
            {
                BuildClientTrack(TrackToDraw, color_track);
                AddTrackToVisualTree();
            }

            if (WayPoints != null)
            {
                AddWayPointsToVisualTree();
            }
        }

        /// <summary>
        /// Order matters: DrawMap recomputes MapCenterOffset, which SetMapOrigin then uses for the
        /// transform origins. The track and waypoints are then reprojected, which also clears any
        /// drag translation on them.
        /// </summary>
        public void Draw(bool update_bitmaps = true)
        {
            DrawMap(update_bitmaps);
            SetMapOrigin(false);
            DrawTrack(TrackToDraw);
            DrawWayPoints(WayPoints);
        }

                      
        protected void SetMapTranslation()
        {
            // Every tile gets the same translation; each tile's place in the grid comes from its
            // margin, not from this transform.
            for (int t = 0; t < mMapImageTileTransform.Length; t++)
            {
                mMapImageTileTransform[t].TranslateX = MapProjection.View.MapTranslation.X;
                mMapImageTileTransform[t].TranslateY = MapProjection.View.MapTranslation.Y;
            }
        }

        /// <summary>
        /// Sets each tile's RenderTransformOrigin, in units of its own size, so all 25 tiles rotate
        /// and scale about the same map point. The center tile (x = y = 2) gets MapCenterOffset
        /// itself, and every other tile is shifted by whole tiles; with an offset of 0.25, the tile
        /// at x = 0 gets 2.5 - 0 + 0.25 - 0.5 = 2.25. The grid margins are written only when
        /// with_margin is true.
        /// </summary>
        protected void SetMapOrigin(bool with_margin = true)
        {
            int ind = 0;
            double x_of = MapProjection.View.MapCenterOffset.X - 0.5;
            double y_of = MapProjection.View.MapCenterOffset.Y - 0.5;

            // x is the column and y the row, and ind advances with y fastest, giving ind = x * 5 +
            // y.
            for (int x = 0; x <= 4; x++)
            {
                for (int y = 0; y <= 4; y++)
                {
                    if (with_margin == true)
                    {
                        mMapImageTiles[ind].Margin = new Thickness(-MapProjection.View.MapSize.X + 256f * x, -MapProjection.View.MapSize.X + 256f * y, 0, 0);
                    }

                    mMapImageTiles[ind].RenderTransformOrigin = new Point(2.5 - x + x_of, 2.5 - y + y_of);
                    ind++;
                }
            }
        }

        protected void SetMapRotation()
        {
            for (int t = 0; t < mMapImageTileTransform.Length; t++)
            {
                mMapImageTileTransform[t].Rotation = MapProjection.View.MapRotation;
            }
        }

        protected void SetMapScale()
        {
            for (int t = 0; t < mMapImageTileTransform.Length; t++)
            {
                // Scale is uniform: ScaleY is assigned first, and its value is copied into ScaleX.
                mMapImageTileTransform[t].ScaleX = mMapImageTileTransform[t].ScaleY = MapProjection.View.MapScale;
            }
        }

        /// <summary>
        /// With update_position, derives the fractional center tile from the world center, updates
        /// MapCenterOffset and the shared tile translation, and reports both to App.MapManager;
        /// without it, the stored center tile is reused. Bitmaps for the 5x5 block around the
        /// center tile are set when requested or when the center has moved into another tile.
        /// </summary>
        protected void DrawMap(bool update_bitmaps = true, bool update_position = true)
        {
            int old_tx;
            int old_ty;
            int tx;
            int ty;
            PointD new_tile;

            MapView mv = MapProjection.View;

            if (update_position == true)
            {
                // Integer tile of the previous center; if the new center lies in a different tile,
                // all bitmaps are reloaded even when the caller passed update_bitmaps false.
                old_tx = Convert.ToInt32(Math.Floor(mv.MapCenterTile.X));
                old_ty = Convert.ToInt32(Math.Floor(mv.MapCenterTile.Y));
                new_tile = MapProjection.WorldToTilePosD(mv.MapWorldCenterPosition.X, mv.MapWorldCenterPosition.Y);

                tx = Convert.ToInt32(Math.Floor(new_tile.X));
                ty = Convert.ToInt32(Math.Floor(new_tile.Y));
                if (tx != old_tx || ty != old_ty) 
                    update_bitmaps = true;

                mv.MapCenterTile = new_tile;
                // MapCenterOffset is the fractional position inside the center tile, from 0 up to
                // but not including 1.
                mv.MapCenterOffset.X = mv.MapCenterTile.X - Math.Floor(mv.MapCenterTile.X);
                mv.MapCenterOffset.Y = mv.MapCenterTile.Y - Math.Floor(mv.MapCenterTile.Y);
                // Shifts the tile layer so the center point lands on the client center: with a
                // client center X of 230 and an offset X of 0.75, translation X is 230 - (0.75 -
                // 0.5) * 256 = 166.
                mv.MapTranslation.X = mv.MapClientCenter.X - (mv.MapCenterOffset.X - 0.5) * 256;
                mv.MapTranslation.Y = mv.MapClientCenter.Y - (mv.MapCenterOffset.Y - 0.5) * 256;
                SetMapTranslation();

                // The manager is kept informed of the current center tile and zoom.
                App.MapManager.MapCenterTile = new_tile;
                App.MapManager.Zoom = mv.Zoom;
            }
            else
            {
                tx = Convert.ToInt32(Math.Floor(MapProjection.View.MapCenterTile.X));
                ty = Convert.ToInt32(Math.Floor(MapProjection.View.MapCenterTile.Y));
            }

            if (update_bitmaps == true)
            {
                // set the map tiles
                SetTileBitmap(12, mv.Zoom, tx, ty);

                // A tile offset dx, dy from the center goes to index (dx + 2) * 5 + (dy + 2),
                // matching the layout from SetMapOrigin; for example, tx - 1, ty + 2 goes to 1 * 5
                // + 4 = 9.
                SetTileBitmap(11, mv.Zoom, tx, ty - 1);
                SetTileBitmap(13, mv.Zoom, tx, ty + 1);
                SetTileBitmap(7, mv.Zoom, tx - 1, ty);
                SetTileBitmap(17, mv.Zoom, tx + 1, ty);

                SetTileBitmap(6, mv.Zoom, tx - 1, ty - 1);
                SetTileBitmap(16, mv.Zoom, tx + 1, ty - 1);
                SetTileBitmap(8, mv.Zoom, tx - 1, ty + 1);
                SetTileBitmap(18, mv.Zoom, tx + 1, ty + 1);

                SetTileBitmap(10, mv.Zoom, tx, ty - 2);
                SetTileBitmap(14, mv.Zoom, tx, ty + 2);
                SetTileBitmap(2, mv.Zoom, tx - 2, ty);
                SetTileBitmap(22, mv.Zoom, tx + 2, ty);

                SetTileBitmap(1, mv.Zoom, tx - 2, ty - 1);
                SetTileBitmap(21, mv.Zoom, tx + 2, ty - 1);
                SetTileBitmap(3, mv.Zoom, tx - 2, ty + 1);
                SetTileBitmap(23, mv.Zoom, tx + 2, ty + 1);

                SetTileBitmap(5, mv.Zoom, tx - 1, ty - 2);
                SetTileBitmap(9, mv.Zoom, tx - 1, ty + 2);
                SetTileBitmap(15, mv.Zoom, tx + 1, ty - 2);
                SetTileBitmap(19, mv.Zoom, tx + 1, ty + 2);

                SetTileBitmap(0, mv.Zoom, tx - 2, ty - 2);
                SetTileBitmap(4, mv.Zoom, tx - 2, ty + 2);
                SetTileBitmap(20, mv.Zoom, tx + 2, ty - 2);
                SetTileBitmap(24, mv.Zoom, tx + 2, ty + 2);
            }

            mLastTimestampDrawMap = DateTime.Now;
        }



        /// <summary>
        /// Uses the cached bitmap if there is one. Otherwise it asks the manager to load the tile,
        /// checks the cache once more, and falls back to the MapWait image. A tile left on MapWait
        /// is replaced on a later redraw, which mUpdateTimer_Tick triggers once LoadDoneCounter
        /// becomes nonzero.
        /// </summary>
        protected void SetTileBitmap(int ind, int zoom, int tx, int ty)
        {
            // have we precached it?
            MapBitmap cache_bitmap = App.MapManager.Get(zoom, tx, ty);

            if (cache_bitmap != null)
            {
                this.mMapImageTiles[ind].Source = cache_bitmap.Bitmap;
                return;
            }

            // no get and update again
            App.MapManager.Load(zoom, tx, ty);

            // try again
            cache_bitmap = App.MapManager.Get(zoom, tx, ty);

            if (cache_bitmap != null)
            {
                this.mMapImageTiles[ind].Source = cache_bitmap.Bitmap;
            }
            else
            {
                this.mMapImageTiles[ind].Source = MapWait.Source;
            }
        }

        protected PointD GetClientCoords(PointD latlon)
        {
            // WorldToClientPosD takes longitude as X and latitude as Y.
            PointD client_pos = MapProjection.WorldToClientPosD(latlon.Longitude, latlon.Latitude);

            return client_pos;
        }


        /// <summary>
        /// Reprojects the whole track into client pixels. The first polyline is filled with at most
        /// 10000 points across all segments, and each further polyline gets a copy of the same
        /// points so the stacked strokes coincide. Transforms are zeroed first because drags only
        /// shift them.
        /// </summary>
        protected void DrawTrack(Model.Track.Track t)
        {            
            if (t == null || t.ClientLines.Count == 0) return;

            // clear the lines
            int count = 0;
            foreach (Polyline pline in t.ClientLines)
            {
                pline.Points.Clear();
                (pline.RenderTransform as CompositeTransform).TranslateX = 0;
                (pline.RenderTransform as CompositeTransform).TranslateY = 0;
                (pline.RenderTransform as CompositeTransform).Rotation = 0;
            }

            // we will use the first line as the master
            Polyline first = t.ClientLines[0];

            foreach (Model.Track.TrackSegment seg in t.Path)
            {
                foreach (Model.Track.TrackPoint p in seg.Points)
                {
                    PointD client_point = GetClientCoords(p.Position);
                    first.Points.Add(new Point(client_point.X, client_point.Y));
                    count++;
                    // This break only leaves the current segment; the check after the inner loop
                    // stops the outer loop too.
                    if (count >= 10000) break;
                }

                if (count >= 10000) break;
            }

            first.Visibility = Visibility.Visible;

            // Copies exactly count points, the number written to the first line.
            for (int i = 1; i < t.ClientLines.Count; i++)
            {
                Polyline npline = t.ClientLines[i];

                for (int j = 0; j < count; j++)
                {
                    Point p = first.Points[j];
                    npline.Points.Add(new Point(p.X, p.Y));
                }

                npline.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Replaces the track's polylines with one per stroke layer: three for DirectionVisible,
        /// two for WhiteBorderline and one for Default. The first line added is drawn beneath the
        /// later ones. Dash array values scale with stroke thickness, so 0.3 and 1.2 on a 6-pixel
        /// line give 1.8-pixel dashes and 7.2-pixel gaps.
        /// </summary>
        protected void BuildClientTrack(Model.Track.Track t, Color col)
        {
            t.ClientLines.Clear();
            t.ClientLines.Add(new Polyline());

            if (StrokeType == Model.Track.TrackingStrokeType.DirectionVisible)
            {
                t.ClientLines.Add(new Polyline());
                t.ClientLines.Add(new Polyline());

                t.ClientLines[0].Stroke = new SolidColorBrush(Colors.White);
                t.ClientLines[0].StrokeThickness = 8;

                t.ClientLines[1].Stroke = new SolidColorBrush(col);
                t.ClientLines[1].StrokeThickness = 6;
                t.ClientLines[1].StrokeDashArray = new DoubleCollection();
                t.ClientLines[1].StrokeDashArray.Add(0.3);
                t.ClientLines[1].StrokeDashArray.Add(1.2);
                t.ClientLines[1].StrokeDashOffset = 0;

                t.ClientLines[2].Stroke = new SolidColorBrush(col);
                t.ClientLines[2].StrokeThickness = 3;
                t.ClientLines[2].StrokeDashArray = new DoubleCollection();
                t.ClientLines[2].StrokeDashArray.Add(1.3);
                t.ClientLines[2].StrokeDashArray.Add(1.7);
                t.ClientLines[2].StrokeDashOffset = 0;
            }
            else if (StrokeType == Model.Track.TrackingStrokeType.WhiteBorderline)
            {
                t.ClientLines.Add(new Polyline());

                t.ClientLines[0].Stroke = new SolidColorBrush(Colors.White);
                t.ClientLines[0].StrokeThickness = 6;

                t.ClientLines[1].Stroke = new SolidColorBrush(col);
                t.ClientLines[1].StrokeThickness = 4;
            }
            else if (StrokeType == Model.Track.TrackingStrokeType.Default)
            {
                t.ClientLines[0].Stroke = new SolidColorBrush(col);
                t.ClientLines[0].StrokeThickness = 6;
            }

            // Each line needs a CompositeTransform, because DrawTrack and AddMapTranslation cast
            // RenderTransform to that type.
            foreach (Polyline pline in t.ClientLines)
            {
                pline.RenderTransform = new CompositeTransform();
                pline.StrokeLineJoin = PenLineJoin.Round;
                pline.StrokeStartLineCap = PenLineCap.Round;
                pline.StrokeEndLineCap = PenLineCap.Round;
            }
        }

        /// <summary>
        /// Clears everything in Content, waypoint icons included, before adding the lines; the
        /// order in Children makes earlier lines render beneath later ones.
        /// </summary>
        protected void AddTrackToVisualTree()
        {
            Content.Children.Clear();

            foreach (Polyline pl in TrackToDraw.ClientLines)
            {
                Content.Children.Add(pl);
            }
        }

        protected void AddWayPointsToVisualTree()
        {
            foreach (MapWaypoint mwp in this.WayPoints)
            {
                AddWayPointToVisualTree(mwp);
            }
        }

        /// <summary>
        /// Creates the icon on first use and keeps it collapsed until DrawWayPoint places it. The
        /// Contains check stops a repeated call from adding it twice, and any exception from Add is
        /// caught and ignored.
        /// </summary>
        protected void AddWayPointToVisualTree(MapWaypoint mwp)
        {            
            if (mwp.Image == null)
            {
                mwp.SetIcon();
                mwp.Image.Visibility = Visibility.Collapsed;
            }

            try
            {
                if (Content.Children.Contains(mwp.Image) == false) Content.Children.Add(mwp.Image);
            }
            catch { }
        }

        protected void DrawWayPoints(MapWaypoints list)
        {
            if (list == null) return;
            
            foreach (MapWaypoint mwp in list)
            {
                DrawWayPoint(mwp);
            }
        }

        protected void DrawWayPoint(MapWaypoint mwp)
        {
            // The icon's top-left corner is placed 20 pixels left of and above the client point,
            // plus the waypoint type's offset.
            double ofx = 20;
            double ofy = 20;

            if (mwp == null || mwp.Image == null) return;

            PointD client_pos = GetClientCoords(mwp.Position);

            // Icons more than 200 pixels (10 * 20) outside the client area of App.MapProjection's
            // view are collapsed and marked as not drawn.
            if (client_pos.X < -ofx * 10 || client_pos.X > App.MapProjection.View.ClientWidth + ofx * 10 || client_pos.Y < -ofy * 10 || client_pos.Y > App.MapProjection.View.ClientHeight + ofy * 10)
            {
                mwp.Image.Visibility = System.Windows.Visibility.Collapsed;
                mwp.IsDrawn = false;
                return;
            }

            mwp.ClientPosition.Set(client_pos);
            mwp.IsDrawn = true;
            mwp.Image.Margin = new Thickness(client_pos.X - ofx + mwp.WayPointType.OffsetX, client_pos.Y - ofy + mwp.WayPointType.OffsetY, 0, 0);
            // Shown with its drag translation cleared, since the new margin already holds the
            // reprojected position.
            mwp.Image.Visibility = System.Windows.Visibility.Visible;

            (mwp.Image.RenderTransform as CompositeTransform).TranslateX = 0;
            (mwp.Image.RenderTransform as CompositeTransform).TranslateY = 0;
            (mwp.Image.RenderTransform as CompositeTransform).Rotation = 0;
        }

        #endregion

        /// <summary>
        /// Zooming in is limited by the source's MaxZoom; the visible world is recalculated before
        /// the full redraw with fresh bitmaps.
        /// </summary>
        private void ButtonZoomIn_Click(object sender, RoutedEventArgs e)
        {
            if (App.MapManager.Source.MaxZoom > MapProjection.View.Zoom)
            {
                MapProjection.View.Zoom = MapProjection.View.Zoom + 1;
                MapProjection.CalcVisibleWorld();
                Draw(true);
            }                
        }

        private void ButtonZoomOut_Click(object sender, RoutedEventArgs e)
        {
            MapProjection.View.Zoom = MapProjection.View.Zoom - 1;
            MapProjection.CalcVisibleWorld();
            Draw(true);
        }

        /// <summary>
        /// Starts a drag only when MapDragEnabled is set; DragStarted is raised later through the
        /// dispatcher rather than inside the gesture callback.
        /// </summary>
        private void OnDragStarted(object sender, DragStartedGestureEventArgs e)
        {
            if (MapDragEnabled == true)
            {
                isMoving = true;
                isDraging = true;
                startDragPoint = new PointD(0, 0);
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            if (DragStarted != null) DragStarted(this, new EventArgs());
                        });
            }
        }

        /// <summary>
        /// Sets the same drag state as OnDragStarted but does not raise DragStarted.
        /// </summary>
        public void StartDrag()
        {
            if (MapDragEnabled == true)
            {
                isMoving = true;
                isDraging = true;
                startDragPoint = new PointD(0, 0);
            }            
        }

        /// <summary>
        /// While dragging, only render transforms move, and the vertical change is stored negated;
        /// after deltas of (+30, +10), startDragPoint holds (30, -10).
        /// </summary>
        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            if (MapDragEnabled == true && isDraging == true)
            {
                startDragPoint.Add(e.HorizontalChange, -e.VerticalChange);
                AddMapTranslation(e.HorizontalChange, e.VerticalChange);
            }
        }

        private void OnDragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
            if (MapDragEnabled == true)
            {
                // In that example MoveClient receives (-30, -10), moving the view opposite to the
                // finger. Draw(false) then recomputes the position, reloading bitmaps if the
                // center tile changed, which overwrites the accumulated tile translation, and
                // reprojects the track and waypoints.
                MapProjection.MoveClient(-startDragPoint.X, startDragPoint.Y);
                isMoving = false;
                isDraging = false;

                SetMapOrigin(false);
                Draw(false);
            }
        }

        /// <summary>
        /// Shifts tiles, track lines and waypoint icons by the same pixel delta, so they stay
        /// aligned during a drag without reprojection.
        /// </summary>
        protected void AddMapTranslation(double x, double y)
        {
            // map image translation
            for (int t = 0; t < mMapImageTileTransform.Length; t++)
            {
                mMapImageTileTransform[t].TranslateX += x;
                mMapImageTileTransform[t].TranslateY += y;
            }

            // track translation
            if (TrackToDraw != null)
            {
                foreach (Polyline pline in TrackToDraw.ClientLines)
                {
                    (pline.RenderTransform as CompositeTransform).TranslateX += x;
                    (pline.RenderTransform as CompositeTransform).TranslateY += y;
                }
            }

            // waypoints
            if (WayPoints != null)
            {
                foreach (MapWaypoint mwp in this.WayPoints)
                {
                    AddMapTranslation(mwp, x, y);
                }
            }
        }

        /// <summary>
        /// Skips waypoints whose icon has not been created yet.
        /// </summary>
        protected void AddMapTranslation(MapWaypoint mwp, double x, double y)
        {
            if (mwp == null || mwp.Image == null) return;

            (mwp.Image.RenderTransform as CompositeTransform).TranslateX += x;
            (mwp.Image.RenderTransform as CompositeTransform).TranslateY += y;
        }

        private void GestureListener_Tap(object sender, GestureEventArgs e)
        {
        }
    }
}
