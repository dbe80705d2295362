/*
 * Drives a map page that draws the map from a 5 by 5 grid of image tiles, each with its own
 * transform, and lays waypoints, track editing, compass and info panels over it. The constructor
 * binds the tile arrays to the XAML elements, creates the timers and gives the shared map view its
 * starting size. The Loaded handler subscribes to application-wide GPS, waypoint, map, tracking
 * and compass events, starts the timers and asks for a first map draw. Unloaded removes the same
 * handlers, stops the timers and saves the view state. The back key closes one open layer or mode
 * per press before navigation is allowed. A one-second clock tick refreshes the panels, counts
 * down the display counters and hides the buttons after a period without map touches.
 */
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using MyTrax.Controls;
using MyTrax.Model;
using MyTrax.Model.MapPresentation;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;
using MyTrax.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace MyTrax.Pages
{
    public partial class PageMap : PhoneApplicationPage
    {
        /// <summary>
        /// The 25 tiles are held as a flat array; the constructor fills index i with
        /// MapImageTile(i+1), and the transform array below uses the same index, so both arrays
        /// must stay in step.
        /// </summary>
        protected Image[] mMapImageTiles = new Image[5*5];
        protected CompositeTransform[] mMapImageTileTransform = new CompositeTransform[5 * 5];
        public MapDebug MapDebug = new MapDebug();

        protected double initialAngle = 0;
        protected double initialScale = 1;
        protected bool isMoving = false;
        
        protected bool isDraging = false;
        protected bool isUpdateBitmaps = false;
        protected bool isPreviewVisible = false;
        protected bool wasPreviewVisible = false;
        protected bool isPositionInfoVisible = false;

        protected BitmapImage mMapWait = new BitmapImage();
        /// <summary>
        /// Set to one hour before the page is built, so at start this stamp never counts as a
        /// recent draw.
        /// </summary>
        protected DateTime mLastTimestampDrawMap = DateTime.Now.Subtract(new TimeSpan(1, 0, 0));
        protected DispatcherTimer mDrawTimer = new DispatcherTimer();
        protected DispatcherTimer mClockTimer = new DispatcherTimer();
        protected DispatcherTimer mUpdateTimer = new DispatcherTimer();
        protected DispatcherTimer mCompassTimer = new DispatcherTimer();
        protected DispatcherTimer mTapTimer = new DispatcherTimer();

        protected DispatcherTimer mInMapSliderTimer = new DispatcherTimer();

        protected MyTrax.ViewModel.MapInfoPanel mInfoPanel = new MyTrax.ViewModel.MapInfoPanel();

        protected String MapCodePrevious = String.Empty;

        protected PointD startDragPoint = null;
        protected PointD startDragPosition = null;

        protected bool isMoveTrackPoint = false;
        protected bool isWaypointsUpdated = false;
        protected PointD PreviewGPSPosition = new PointD();
        protected PointD PositionInfoWaypoint = new PointD();
        protected PointD PositionInfoClientPosition = new PointD();

        protected bool isOnTap = false;
        protected bool isOnDrag = false;
        protected bool isOnPinch = false;
        protected bool isOnHold = false;
        protected bool isOnDoubleTap = false;

        protected Point mTapPoint = new Point();

        protected PointD TrackMovePoint = new PointD();
        protected PointD TrackMovePointClientPosition = new PointD();
        protected PointD TrackMovePointOffset = new PointD();
        protected TrackWayPoint TrackMoveWayPoint;

        protected MapTileCollector mMapTileCollector = new MapTileCollector();

        protected bool mRedrawMapBitmaps = false;
        protected bool mRedrawScale = false;

        protected MapWaypoint mNearestWaypointToCenter;
        protected double mNearestWaypointToCenterDistance = 1000000;
        protected double mRightStackOffset = 0;
        protected double mRotationThreshold = 20;
        protected int mMinInMapButtonY = 0;
        protected bool mDrawRing = false;
        protected bool mGPSPositionChanged = false;
        protected bool mGPSStatusChanged = false;
        protected bool mForceWayPointManagerUpdate = false;
        protected int mMaxWaypointsWhileMovement = 100;
        protected int mCompassAvoidTime = 0;
        protected bool mCompassHasChanged = false;

        protected bool mDisableNextTap = false;

        protected MarketplaceDetailTask _marketPlaceDetailTask;

        protected StateCollection mLabelStates = new StateCollection();

        /// <summary>
        /// The clock tick compares the seconds since this time with App.MapOptions.AutoHideSeconds;
        /// starting at construction time means no auto-hide happens until that many seconds have
        /// passed.
        /// </summary>
        protected DateTime mLastMapTouch = System.DateTime.Now;
        protected bool mAutoHideButtons_Active = true;
        protected bool mAutoHideButtons_WasActive = true;

        /// <summary>
        /// Counts seconds: the clock tick decrements it once per tick and clears the zoom level
        /// text on every tick where it is zero. For example, a value of 3 clears the text on the
        /// third tick.
        /// </summary>
        protected int mZoomLevelTextCounter = 0;

        protected double mRotationDelta = 0.0;

        protected long mOfflineCounter = 0;
        /// <summary>
        /// The clock tick counts this down by one per second and shows the OFFLINE label only while
        /// it is above zero and the page is not in download mode.
        /// </summary>
        protected int mOfflineShowCounter = 0;

        protected double mVerticalOffset720p;
        protected int mOnTapOutsideCounter;
        protected bool TrackWaypointEventHandlersAdded;
        protected bool mRouteIsActiveTrack;
        protected MapWaypoint GoMenuSelectedWaypoint;

        protected PointD mLastTapPosition = new PointD();
        protected PointD mLastUpdateWayPointsCenter = new PointD();
        protected DateTime mLastRecordUpdate = DateTime.MinValue;

        public PageMap()
        {
            InitializeComponent();

            // Placeholder image shared by the page, loaded from the application package by
            // relative path.
            mMapWait = new BitmapImage(new Uri("/Images/map_wait.png", UriKind.Relative));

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

            // Each of the 25 slots gets the same size; this relies on every slot having been
            // filled above, since an empty slot would throw here.
            for (int i=0; i<mMapImageTiles.Length; i++)
            {
                mMapImageTiles[i].Width = 256.5;
                mMapImageTiles[i].Height = 256.5;
            }

            // The draw timer is set to 20 ms and wired here but is not started by the constructor.
            mDrawTimer.Interval = new TimeSpan( 0,0,0,0,20);
            mDrawTimer.Tick += new EventHandler(mDrawTimer_Tick);

            // The one-second clock drives the countdown counters, the trial prompt and the
            // auto-hide check in mClockTimer_Tick.
            mClockTimer.Interval = new TimeSpan(0, 0, 1);
            mClockTimer.Tick += new EventHandler(mClockTimer_Tick);
            mClockTimer.Start();

            mUpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            mUpdateTimer.Tick += new EventHandler(mUpdateTimer_Tick);
            mUpdateTimer.Start();

            // Left stopped here; PhoneApplicationPage_Loaded starts it whether or not a compass is
            // available.
            mCompassTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            mCompassTimer.Tick += new EventHandler(mCompassTimer_Tick);
            mCompassTimer.Stop();

            // Set to 300 ms but left stopped, so its tick handler runs only after another part of
            // the page starts it.
            mTapTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            mTapTimer.Tick += new EventHandler(mTapTimer_Tick);
            mTapTimer.Stop();

            // Both status canvases bind to the one mInfoPanel instance, so an update to it shows
            // in both.
            CanvasStatusDistance.DataContext = mInfoPanel;
            CanvasStatusGPSAccuracy.DataContext = mInfoPanel;

            // Initial size for view und sync mapview objects
            App.MapProjection.View.MapSize.Set(640.0 * 2, 640 * 2, false);
            // The properties are recalculated after the size change and before MapClientCenter is
            // read on the next line, so the translation uses the 1280 by 1280 size set just above.
            App.MapProjection.View.CalcProperties();
            App.MapProjection.View.MapTranslation.Set(App.MapProjection.View.MapClientCenter);
            SetMapOrigin(true);

            // Rotation, scale and translation are applied only after SetMapOrigin has set the
            // origin.
            SetMapRotation();
            SetMapScale();
            SetMapTranslation();

            // Download mode decides at construction whether the download buttons or the normal
            // application bar are shown.
            ShowDownloadButtons(App.IsMapDownloadMode);
            ShowAppBar(App.IsMapDownloadMode);
            ShowCopyright(App.MapManager.Source.Copyright);
            DrawMapLegend();
            PositionButtons();
            GestureMargin();

            // Each label key is registered hidden with its text; later calls pass only the key and
            // a flag, as the clock tick does for OFFLINE.
            mLabelStates.SetState("LOAD_WP", false, AppResources.String_Load_Waypoints);
            mLabelStates.SetState("ZOOM_IN", false, AppResources.String_Zoom_In_For_Details);
            mLabelStates.SetState("OFFLINE", false, AppResources.String_Offline);
            mLabelStates.SetState("LOAD_TRK", false, AppResources.String_Load_Track);

            // The scale label starts hidden with the text 100%.
            mLabelStates.SetState("MAP_SCALE", false, "100%");           
        }   
        #region Page events
        ////////////////////////////////////////////////////////////////////////////
        ///  Page events
        ////////////////////////////////////////////////////////////////////////////
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Every subscription here has a matching removal in PhoneApplicationPage_Unloaded. A
            // new delegate for the same target and method is equal to the earlier one, so that
            // removal detaches it.
            App.GPSPositionChanged += new EventHandler<EventArgs>(App_GPSPositionChanged);
            App.GPSStatusChanged += new EventHandler<EventArgs>(App_GPSStatusChanged);

            App.LocalFileWayPointManager.LoadStart += new EventHandler<EventArgs>(LocalFileWayPointManager_LoadStart);
            App.LocalFileWayPointManager.LoadDone += new EventHandler<EventArgs>(LocalFileWayPointManager_LoadDone);
            App.MapManager.ReadyForUsage += new EventHandler<EventArgs>(MapManager_ReadyForUsage);
            App.ApplicationReactivated += new EventHandler<EventArgs>(App_ApplicationReactivated);

            App.TrackingManager.ActivationDone += new EventHandler<EventArgs>(TrackingManager_ActivationDone);
            App.TrackingManager.RecordPointAdded += new EventHandler<EventArgs>(TrackingManager_RecordPointAdded);

            // The night mode overlay is shown only when the option is on and is stretched to the
            // full display height.
            RectNightmode.Visibility = App.MapOptions.MapNightMode ? Visibility.Visible : Visibility.Collapsed;
            RectNightmode.Height = App.DisplayResolution.Height;

            AddWayPointManagerEventHandlers();

            if (App.RemoveBackStackEntry)
            {
                // The flag is cleared before the back entry is removed, so the entry is removed
                // once and not again on the next load.
                App.RemoveBackStackEntry = false;

                NavigationService.RemoveBackEntry();
            }

            AlignToMapOptions(false);

            // When ActivateAllAsync returns false, the page runs TrackingManager_Activation(false)
            // itself and refreshes an open track editor. When it returns true, nothing here runs
            // and only the ActivationDone handler subscribed above is left to react.
            if (!App.TrackingManager.ActivateAllAsync())
            {
                TrackingManager_Activation(false);
                if (TrackEditor.Visibility == Visibility.Visible)
                {
                    TrackEditor.ShowInfo(App.TrackingManager.EditTrack);
                }
            }

            AddWayPointsToVisualTree();

            if (App.IsMapDownloadMode)
            {
                // In map download mode both target lines are hidden.
                TargetLine.Visibility = System.Windows.Visibility.Collapsed;
                TargetLine2.Visibility = System.Windows.Visibility.Collapsed;
            }

            mUpdateTimer.Start();
            mClockTimer.Start();

            if (App.Compass != null && Compass.IsSupported)
            {
                // The handler is subscribed and the compass started inside one try block; if
                // either throws, the user sees the compass error and the page carries on without
                // compass updates.
                try
                {
                    App.CompassValueChanged += new EventHandler<EventArgs>(App_CompassValueChanged);
                    App.Compass.Start();
                }
                catch
                {
                    MessageBox.Show(AppResources.String_Compass_error, AppResources.String_Compass, MessageBoxButton.OK);
                }
            }

            mCompassTimer.Start();

            App.ActivateEnergyOptions();

            ShowStatusBar(true);
            ShowWaypointPreview(null);

            InfoNavigationPanel.InitTargetPage(App.MapProjection.View);
            InfoNavigationPanel2.InitTargetPage(App.MapProjection.View);

            App.IsComeFromMap = true;

            if (App.IsFirstMapStart)
            {
                // App.IsFirstMapStart is cleared further down, so this block runs only on the
                // first load of the map page. The geocaching version with no favorites calls
                // UpdateWayPointManagers with true; every other case calls it with false.
                mForceWayPointManagerUpdate = true;

                if (App.MapWaypointFavorites.Count == 0 && App.IsGeocachingVersion)
                { UpdateWayPointManagers(true, null); }
                else
                { UpdateWayPointManagers(false, null); }
            }

            if (App.LocalFileWayPointManager.Count == 0 && App.LocalFileWayPointManager.IsEnabled)
            {
                // An enabled local file waypoint manager that holds no waypoints is asked to load
                // with a new, default BoundingBox.
                App.LocalFileWayPointManager.Update(new BoundingBox(), false);
            }

            App.IsFirstMapStart = false;

            // Every load ends with a full map draw request, after the handlers, timers and
            // waypoints are in place.
            TriggerDrawMap(true, false);
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.GPSPositionChanged -= new EventHandler<EventArgs>(App_GPSPositionChanged);
            App.GPSStatusChanged -= new EventHandler<EventArgs>(App_GPSStatusChanged);

            App.LocalFileWayPointManager.LoadStart -= new EventHandler<EventArgs>(LocalFileWayPointManager_LoadStart);
            App.LocalFileWayPointManager.LoadDone -= new EventHandler<EventArgs>(LocalFileWayPointManager_LoadDone);
            App.MapManager.ReadyForUsage -= new EventHandler<EventArgs>(MapManager_ReadyForUsage);
            App.ApplicationReactivated -= new EventHandler<EventArgs>(App_ApplicationReactivated);

            App.TrackingManager.ActivationDone -= new EventHandler<EventArgs>(TrackingManager_ActivationDone);
            App.TrackingManager.RecordPointAdded -= new EventHandler<EventArgs>(TrackingManager_RecordPointAdded);
            App.RouteLoaded -= new EventHandler<EventArgs>(App_RouteLoaded);

            DelWayPointManagerEventHandlers();
            
            // The track, edit track and route waypoint handlers are removed only when the flag
            // says they were added, from the same three sources: all active tracks, a new edit
            // track and the active route. The flag is then reset.
            if (TrackWaypointEventHandlersAdded)
            {
                foreach (Track track in App.TrackingManager.ActiveTracks)
                {
                    track.Waypoints.UpdateDone -= new EventHandler<EventArgs>(Waypoints_UpdateDone);
                } 
            
                if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack)
                {
                    App.TrackingManager.EditTrack.Waypoints.UpdateDone -= new EventHandler<EventArgs>(Waypoints_UpdateDone);
                }

                if (App.RouteManager.ActiveRoute != null)
                {
                    App.RouteManager.ActiveRoute.Waypoints.UpdateDone -= new EventHandler<EventArgs>(Waypoints_UpdateDone);
                }

                TrackWaypointEventHandlersAdded = false;
            }

            // The waypoint visuals are dropped when the page unloads; AddWayPointsToVisualTree
            // adds them again on the next load.
            WayPointCanvas.Children.Clear();

            // The visible info panel pages are copied to App before App.SaveViewState runs.
            App.CurrentInfoNavigationPanelPage = InfoNavigationPanel.VisiblePage;
            App.CurrentInfoNavigationPanelPage2 = InfoNavigationPanel2.VisiblePage;

            App.SaveViewState();

            // Leaving the page always ends map download mode, so the next visit starts in normal
            // mode.
            App.IsMapDownloadMode = false;

            mUpdateTimer.Stop();
            mClockTimer.Stop();
            mCompassTimer.Stop();

            if (App.Compass != null && Compass.IsSupported)
            {
                try
                {
                    // The compass handler is removed under the same guard that added it in
                    // PhoneApplicationPage_Loaded, and the pending change flag is reset.
                    mCompassHasChanged = false;

                    App.CompassValueChanged -= new EventHandler<EventArgs>(App_CompassValueChanged);
                }
                catch
                {
                }
            }

            App.DeactivateEnergyOptions();
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            // Back presses are handled in order: download mode, then the Go menu, then track edit
            // mode, then preview or position info. Each case cancels navigation and returns, so
            // one press closes only one layer.
            if (App.IsMapDownloadMode)
            {
                CancelDownloadMode();
                e.Cancel = true;
                return;
            }

            if (GoMenu.Visibility == Visibility.Visible)
            {
                GoMenu.Visibility = Visibility.Collapsed;
                if (e != null) { e.Cancel = true; }
                return;
            }

            if (App.TrackingManager.IsEditMode)
            {
                // In edit mode the first press leaves move or add mode and shows the edit message
                // again, and a second press cancels edit mode. For example, a user in move mode
                // needs two presses to leave editing.
                if (App.TrackingManager.IsMoveMode || App.TrackingManager.IsAddMode)
                {
                    App.TrackingManager.IsMoveMode = false;
                    App.TrackingManager.IsAddMode = false;
                    ShowTrackMovePoint(null, false);
                    ShowTrackEditModeMessage();
                }
                else
                {
                    CancelTrackEditMode();
                }
                e.Cancel = true;
                return;
            }

            if (this.isPreviewVisible || this.isPositionInfoVisible)
            {
                ShowWaypointPreview(null);
                ShowPositionInfo(null);
                e.Cancel = true;
                return;
            }

            // When nothing is open, the overlays are hidden and e.Cancel stays unset, so the back
            // navigation goes ahead.
            ShowInfoCanvas(false);
            ShowZoom(false, 0d);
            ShowNorthButton(false, 0d);
            ShowDownloadButtons(false);
            ShowStatusBar(false);
            ShowRecordButton(false, 0d);

            App.IsComeFromMap = false;
        }

        private void mClockTimer_Tick(object sender, EventArgs e)
        {
            UpdateInfoPanels();
            UpdateInfoVisibility();

            // The offline countdown is lowered before the OFFLINE label is set, so a value of 1
            // hides the label on this tick.
            if (mOfflineShowCounter > 0)
            {
                mOfflineShowCounter--;
            }

            mLabelStates.SetState("OFFLINE", (mOfflineShowCounter > 0) && !App.IsMapDownloadMode);
            UpdateProgressStatus();

            DateTime now;
            TimeSpan diff;

            // In trial mode the prompt appears once more than 30 minutes have passed since
            // App.StartTime. StartTime is reset before the message box, so the prompt comes back
            // after another 30 minutes rather than on every tick.
            if (App.IsTrialMode)
            {
                now = System.DateTime.Now;
                diff = now.Subtract(App.StartTime);
                if (diff.TotalMinutes > 30)
                {
                    App.StartTime = System.DateTime.Now;
                    if (MessageBox.Show(AppResources.String_Trial_by_time, AppResources.String_Trial_Mode, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        try
                        {
                            // The marketplace task is created once and reused on later prompts.
                            if (_marketPlaceDetailTask == null)
                            {
                                _marketPlaceDetailTask = new Microsoft.Phone.Tasks.MarketplaceDetailTask();

                                _marketPlaceDetailTask.ContentType = Microsoft.Phone.Tasks.MarketplaceContentType.Applications;
                                _marketPlaceDetailTask.ContentIdentifier = null;

                            }

                            _marketPlaceDetailTask.Show();
                        }
                        catch (Exception ex)
                        {
                            // A failure to open the marketplace is shown to the user and not
                            // rethrown.
                            MessageBox.Show(ex.Message);

                        }
                    }
                }
             }

            // The counter stops at zero and is never lowered below it, so the text stays cleared
            // until the counter is set again.
            if (mZoomLevelTextCounter > 0) { mZoomLevelTextCounter--; }

            if (mZoomLevelTextCounter == 0) { SetZoomLevelText(""); }

            if (App.MapProviderHasChanged)
            {
                // The provider change flag is consumed here and leads to a full map redraw, so one
                // change gives one redraw.
                App.MapProviderHasChanged = false;
                TriggerDrawMap(true, true);
            }

            // AutoHide Buttons
            if ((System.DateTime.Now.Subtract(mLastMapTouch).TotalSeconds > App.MapOptions.AutoHideSeconds) && !isMoving && !isDraging)
            {
                // This runs once more than AutoHideSeconds have passed since mLastMapTouch while
                // the map is neither moving nor being dragged. Nothing here updates mLastMapTouch,
                // so it repeats on every later tick for as long as that holds.
                ShowWaypointPreview(null);
                ShowPositionInfo(null);

                AutoHideButtons(true, false);
            }
        }
        #endregion Page events
    }
}
