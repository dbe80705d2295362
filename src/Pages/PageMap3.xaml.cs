/*
 * Runs the main map page. It copies the shared App.MapProjection.View state into the HereMap
 * control, draws one map layer of waypoint images per waypoint source and one polyline per track,
 * and handles taps, holds, the preview panels, the go menu and an in-map track editor. Loaded
 * subscribes to GPS, compass, waypoint-manager and tracking events, and Unloaded removes the same
 * subscriptions. GPS and compass events only set flags, and the 50 ms compass timer turns those
 * flags into redraws. A 1 s clock timer refreshes the info panels and auto-hides buttons, and a
 * 500 ms update timer reloads waypoints for the visible area once the map has stopped moving. The
 * index-based code on HereMap.MapElements depends on the slot layout that AddTracksToVisualTree
 * builds.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyTrax.ViewModel;
using MyTrax.Model;
using MyTrax.Model.WayPoint;
using MyTrax.Model.Track;
using MyTrax.Controls;
using Coding4Fun.Phone.Controls;
using System.Device.Location;
using Microsoft.Phone.Maps.Controls;
using Microsoft.Phone.Tasks;
using MyTrax.Model.WayPoint.POI;


namespace MyTrax.Pages
{
    public partial class PageMap3 : PhoneApplicationPage
    {
        protected double initialAngle;
        protected double initialScale;
        /// <summary>
        /// Set by every HereMap_CenterChanged and cleared at the end of each update-timer tick.
        /// While it is true, that tick computes quick info instead of reloading waypoints, so
        /// reloads only happen after the map has been still for a whole tick.
        /// </summary>
        protected bool isMoving;
        protected bool isDraging;
        protected bool isTouch;
        protected bool isUpdateBitmaps;
        /// <summary>
        /// Reset on each map mouse-down and set by Image_MouseLeftButtonUp when a waypoint image
        /// took the tap. The map's own mouse-up then reads it to tell a tap on a marker from a tap
        /// on empty map.
        /// </summary>
        protected bool isImageHit;
        /// <summary>
        /// isPreviewVisible is true while one of the preview panels is shown. wasPreviewVisible
        /// keeps the value it had before the last hide, so the tap that closes a preview does not
        /// also open position info in OnTapOutside.
        /// </summary>
        protected bool isPreviewVisible;
        protected bool wasPreviewVisible;
        protected PointD startDragPoint;
        protected bool isMoveTrackPoint;
        protected bool mRedrawMapBitmaps;
        protected bool mRedrawScale;
        protected double mRightStackOffset;
        protected int mMinInMapButtonY;
        protected bool mDrawRing;
        /// <summary>
        /// One-shot flag. It is set before navigating to the filter page, passed as the force
        /// argument to every Update call in UpdateWayPointManagers, and cleared at the end of that
        /// method.
        /// </summary>
        protected bool mForceWayPointManagerUpdate;
        /// <summary>
        /// Ticks every second to drive info panels, progress, label expiry, the trial check,
        /// zoom-text expiry and auto-hide.
        /// </summary>
        protected System.Windows.Threading.DispatcherTimer mClockTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Ticks every 500 ms. It either reloads waypoints for the visible area or, while the map
        /// is moving, updates quick info.
        /// </summary>
        protected System.Windows.Threading.DispatcherTimer mUpdateTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Ticks every 50 ms. It applies compass changes, counts down mCompassAvoidTime and
        /// mOnTapOutsideCounter, and processes the GPS flags raised by the App events.
        /// </summary>
        protected System.Windows.Threading.DispatcherTimer mCompassTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Counted in 50 ms compass ticks. The north button sets it to 80, so for about 4 seconds
        /// compass readings do not rotate the map back away from north.
        /// </summary>
        protected int mCompassAvoidTime;
        /// <summary>
        /// Raised by App_CompassValueChanged and consumed by the next compass tick. At most one
        /// rotation update happens per tick, however many readings arrive in between.
        /// </summary>
        protected bool mCompassHasChanged;
        /// <summary>
        /// Both flags are raised by App events and handled on the next compass tick through
        /// DoGPSPositionChanged and DoGPSStatusChanged.
        /// </summary>
        protected bool mGPSPositionChanged;
        protected bool mGPSStatusChanged;
        protected bool mDisableNextTap;
        protected MarketplaceDetailTask _marketPlaceDetailTask;
        /// <summary>
        /// Serves as the DataContext of the two status-bar canvases. UpdateInfoPanels writes its
        /// distance and accuracy texts only when the system tray is shown.
        /// </summary>
        protected MapInfoPanel mInfoPanel = new MapInfoPanel();
        /// <summary>
        /// The waypoint nearest to the map centre, as found by the update timer while the map
        /// moves. It is cleared when a new move starts.
        /// </summary>
        protected MapWaypoint mNearestWaypointToCenter;
        /// <summary>
        /// Counts clock ticks until the zoom-level text is blanked. SetZoomLevelText sets it to 2
        /// for non-empty text, so the text disappears on the second clock tick.
        /// </summary>
        protected int mZoomLevelTextCounter;
        protected double mRotationDelta;
        /// <summary>
        /// The distance in viewport pixels between the map centre and mNearestWaypointToCenter.
        /// ShowQuickInfo only shows a preview below 18 px, so the large starting value means
        /// "nothing near".
        /// </summary>
        protected double mNearestWaypointToCenterDistance = 1000000;
        protected double mRotationThreshold = 20;
        /// <summary>
        /// The track waypoint the editor is working on: the point being moved, the anchor after
        /// which add-mode taps insert, and the index shown by TrackEditor.ShowSpeak.
        /// </summary>
        protected TrackWayPoint TrackMoveWayPoint;
        protected DateTime mLastTimestampDrawMap = DateTime.Now.Subtract(new TimeSpan(1, 0, 0));
        /// <summary>
        /// Delay, in compass ticks, before OnTapOutside runs. A map mouse-up sets it to 1, so the
        /// action runs on the next 50 ms tick. A zoom change, or the first centre change of a move,
        /// sets it back to 0 so a pan does not count as a tap.
        /// </summary>
        protected int mOnTapOutsideCounter;
        /// <summary>
        /// Records that Waypoints_UpdateDone was attached to track waypoint collections, so
        /// Unloaded knows to detach it.
        /// </summary>
        protected bool TrackWaypointEventHandlersAdded;
        protected MapWaypoint GoMenuSelectedWaypoint;
        protected Point mTapPoint = default(Point);
        protected MyTrax.Model.MapPresentation.MapTileCollector mMapTileCollector = new MyTrax.Model.MapPresentation.MapTileCollector();
        /// <summary>
        /// mTopMapLayer holds the target waypoint marker and is cleared whenever position-info
        /// polylines take over. mObserverLayer holds exactly one overlay, the observer marker, once
        /// DrawObserver has run.
        /// </summary>
        protected MapLayer mTopMapLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
        protected MapLayer mObserverLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
        /// <summary>
        /// The polyline in MapElements slot 0 from the observer to the target. DoGPSPositionChanged
        /// moves its first point as the observer moves.
        /// </summary>
        protected MapPolyline mTargetLine = new Microsoft.Phone.Maps.Controls.MapPolyline();
        /// <summary>
        /// Holds the "LOAD_WP", "ZOOM_IN" and "LOAD_TRK" states with their texts.
        /// UpdateInfoVisibility shows the label of the first active state while its visibility
        /// counter lasts.
        /// </summary>
        protected StateCollection mLabelStates = new StateCollection();
        /// <summary>
        /// The time of the last user interaction. The clock timer hides buttons and previews once
        /// App.MapOptions.AutoHideSeconds have passed since it.
        /// </summary>
        protected DateTime mLastMapTouch = DateTime.Now;
        /// <summary>
        /// True when the active route is also one of the active tracks. In that case the route is
        /// already drawn with the tracks, and the route-specific draw, delete, update and
        /// nearest-waypoint code skips it.
        /// </summary>
        protected bool mRouteIsActiveTrack = false;
        /// <summary>
        /// True means the buttons are currently auto-hidden. WasActive is saved on each map
        /// mouse-down, so OnTapOutside knows whether that touch first had to reveal the buttons.
        /// </summary>
        protected bool mAutoHideButtons_Active = true;
        protected bool mAutoHideButtons_WasActive = true;
        protected string MapCodePrevious = string.Empty;
        protected PointD PreviewGPSPosition = new PointD();
        /// <summary>
        /// PositionInfoWaypoint is the world point shown by the position-info panel.
        /// PositionInfoClientPosition is its screen position. App_CompassValueChanged only accepts
        /// compass changes while that X is 0.
        /// </summary>
        protected PointD PositionInfoWaypoint = new PointD();
        protected PointD PositionInfoClientPosition = new PointD();
        /// <summary>
        /// TrackMovePoint is the world position chosen in move mode. TrackMovePointClientPosition
        /// is its screen position, to which drag deltas are added in
        /// TrackMoveInfoIcon_ManipulationDelta.
        /// </summary>
        protected PointD TrackMovePoint = new PointD();
        protected PointD TrackMovePointClientPosition = new PointD();
        protected PointD TrackMovePointOffset = new PointD();
        /// <summary>
        /// The position-info polylines kept in MapElements slots 1 (red, to the observer) and 2
        /// (green, to the target).
        /// </summary>
        protected MapPolyline mPositionInfoLine1 = new Microsoft.Phone.Maps.Controls.MapPolyline();
        protected MapPolyline mPositionInfoLine2 = new Microsoft.Phone.Maps.Controls.MapPolyline();
        protected Point mLastTapPosition = default(Point);
        /// <summary>
        /// Starts at MinValue so the first recorded point always passes the 4-second throttle in
        /// TrackingManager_RecordPointAdded.
        /// </summary>
        protected DateTime mLastRecordUpdate = DateTime.MinValue;

        /// <summary>
        /// Sets up the three timers and the projection view. The compass timer is created stopped
        /// and is only started in Loaded, after the compass subscription.
        /// </summary>
        public PageMap3()
        {
            this.InitializeComponent();

            mClockTimer.Interval = new TimeSpan(0, 0, 1);
            mClockTimer.Tick += new EventHandler(mClockTimer_Tick);
            mClockTimer.Start();

            mUpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            mUpdateTimer.Tick += new EventHandler(mUpdateTimer_Tick);
            mUpdateTimer.Start();

            mCompassTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            mCompassTimer.Tick += new EventHandler(mCompassTimer_Tick);
            mCompassTimer.Stop();

            CanvasStatusDistance.DataContext = mInfoPanel;
            CanvasStatusGPSAccuracy.DataContext = mInfoPanel;

            // MapSize is set and CalcProperties called before MapClientCenter is read for the
            // initial translation.
            App.MapProjection.View.MapSize.Set(1280, 1280);
            App.MapProjection.View.CalcProperties();
            App.MapProjection.View.MapTranslation.Set(App.MapProjection.View.MapClientCenter);

            // Registers the three label states, all inactive, together with the texts
            // UpdateInfoVisibility will display.
            mLabelStates.SetState("LOAD_WP", false, AppResources.String_Load_Waypoints);
            mLabelStates.SetState("ZOOM_IN", false, AppResources.String_Zoom_In_For_Details);
            mLabelStates.SetState("LOAD_TRK", false, AppResources.String_Load_Track);
        }

        /// <summary>
        /// Runs on every navigation to the page. Each subscription made here is removed in
        /// Unloaded, so the handlers are never attached twice.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.GPSPositionChanged += new EventHandler<EventArgs>(App_GPSPositionChanged);
            App.GPSStatusChanged += new EventHandler<EventArgs>(App_GPSStatusChanged);
            App.LocalFileWayPointManager.LoadStart += new EventHandler<EventArgs>(LocalFileWayPointManager_LoadStart);
            App.LocalFileWayPointManager.LoadDone += new EventHandler<EventArgs>(LocalFileWayPointManager_LoadDone);
            App.TrackingManager.ActivationDone += new EventHandler<EventArgs>(TrackingManager_ActivationDone);
            App.TrackingManager.RecordPointAdded += new EventHandler<EventArgs>(TrackingManager_RecordPointAdded);
            HereMap.CenterChanged += new EventHandler<Microsoft.Phone.Maps.Controls.MapCenterChangedEventArgs>(HereMap_CenterChanged);
            HereMap.ZoomLevelChanged += new EventHandler<Microsoft.Phone.Maps.Controls.MapZoomLevelChangedEventArgs>(HereMap_ZoomLevelChanged);
            App.ApplicationReactivated += new EventHandler<EventArgs>(App_ApplicationReactivated);

            // RectNightmode doubles as a dimmer. Here it is only shown in night mode, and
            // ShowWaypointPreview changes its opacity later.
            RectNightmode.Visibility = App.MapOptions.MapNightMode ? Visibility.Visible : Visibility.Collapsed;
            RectNightmode.Height = App.DisplayResolution.Height;

            mLastMapTouch = DateTime.Now;
            ShowWaypointPreview(null);
            ShowPositionInfo(null);

            // Any exception from these control settings is swallowed, and every setting after the
            // one that threw is skipped.
            try
            {
                HereMap.PedestrianFeaturesEnabled = App.MapOptions.MapShowPedestrian;
                HereMap.LandmarksEnabled = App.MapOptions.MapShowLandmarks;
                HereMap.WatermarkMode = MapWatermarkMode.None;
                HereMap.Pitch = (double)App.MapOptions.MapPitch;
                HereMap.ColorMode = App.MapOptions.MapNightMode ? MapColorMode.Dark : MapColorMode.Light;
                // Hybrid mode is chosen when App.MapCode contains "hybrid" in any letter case.
                // Every other code gives road mode.
                HereMap.CartographicMode = (App.MapCode.ToLower().Contains("hybrid")) ? MapCartographicMode.Hybrid : MapCartographicMode.Road;
                HereMap.ZoomLevel = (double)App.MapProjection.View.Zoom;
                Microsoft.Phone.Maps.MapsSettings.ApplicationContext.ApplicationId = "YOUR_MAPS_APPLICATION_ID";
                Microsoft.Phone.Maps.MapsSettings.ApplicationContext.AuthenticationToken = "YOUR_MAPS_AUTHENTICATION_TOKEN";
            }
            catch (Exception)
            {
            }

            // The layers must exist before drawing, because AddWayPointsToVisualTree writes into
            // the MapLayer of each manager that AddLayersToMap creates.
            AddLayersToMap();
            AddWayPointsToVisualTree();
            AddWayPointManagerEventHandlers();

            // Tracks are drawn right away only when ActivateAllAsync returns false. Otherwise the
            // ActivationDone handler subscribed above redraws them.
            if (!App.TrackingManager.ActivateAllAsync())
            {
                AddTracksToVisualTree();
                if (TrackEditor.Visibility == Visibility.Visible)
                {
                    TrackEditor.ShowInfo(App.TrackingManager.EditTrack);
                }
            }

            // A one-shot flag: it is cleared first, then one back-stack entry below this page is
            // removed.
            if (App.RemoveBackStackEntry)
            {
                App.RemoveBackStackEntry = false;
                NavigationService.RemoveBackEntry();
            }

            // Builds the info panels, button positions and application bar from the current
            // options.
            AlignToMapOptions(false);

            // The timers are restarted here because Unloaded stops them. The constructor only
            // covers the first visit.
            mUpdateTimer.Start(); 
            mClockTimer.Start();
            // The compass is only subscribed when an App.Compass object exists and the sensor is
            // supported. If starting it throws, the user is told and the page carries on without
            // it.
            if (App.Compass != null && Microsoft.Devices.Sensors.Compass.IsSupported)
            {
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
            // Started in every case, because this timer also handles the GPS flags and the pending
            // tap action.
            mCompassTimer.Start();

            App.ActivateEnergyOptions();

            ShowStatusBar(true);
            DrawObserver();
            DrawMapLegend();
            SetMapOrigin(true);

            App.IsComeFromMap = true;
            // On the first map visit of the geocaching version with no favorites, an online
            // refresh of the waypoint sources is triggered at once.
            if (App.IsFirstMapStart && App.MapWaypointFavorites.Count == 0 && App.IsGeocachingVersion)
            {
                UpdateWayPointManagers(true);
            }

            // The local file manager is loaded once with an empty bounding box when it is enabled
            // but still holds no waypoints.
            if (App.LocalFileWayPointManager.Count == 0 && (bool)App.LocalFileWayPointManager.IsEnabled) 
            {
                App.LocalFileWayPointManager.Update(new BoundingBox());
            }

            InfoNavigationPanel.InitTargetPage(App.MapProjection.View);
            InfoNavigationPanel2.InitTargetPage(App.MapProjection.View); 

            App.IsFirstMapStart = false;
            App.CurrentWaypointForDetail = null;
        }

        /// <summary>
        /// Undoes Loaded. It detaches every App, manager and track handler, removes the drawn
        /// content, saves view state and stops all three timers.
        /// </summary>
        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.GPSPositionChanged -= new EventHandler<EventArgs>(App_GPSPositionChanged);
            App.GPSStatusChanged -= new EventHandler<EventArgs>(App_GPSStatusChanged);
            App.LocalFileWayPointManager.LoadStart -= new EventHandler<EventArgs>(LocalFileWayPointManager_LoadStart);
            App.LocalFileWayPointManager.LoadDone -= new EventHandler<EventArgs>(LocalFileWayPointManager_LoadDone);
            HereMap.CenterChanged -= new EventHandler<Microsoft.Phone.Maps.Controls.MapCenterChangedEventArgs>(HereMap_CenterChanged);
            HereMap.ZoomLevelChanged -= new EventHandler<Microsoft.Phone.Maps.Controls.MapZoomLevelChangedEventArgs>(HereMap_ZoomLevelChanged);
            App.ApplicationReactivated -= new EventHandler<EventArgs>(App_ApplicationReactivated);
            App.TrackingManager.ActivationDone -= new EventHandler<EventArgs>(TrackingManager_ActivationDone);
            App.TrackingManager.RecordPointAdded -= new EventHandler<EventArgs>(TrackingManager_RecordPointAdded);
            // RouteLoaded is only attached in GoMenuFadeIn, but it is removed here whether or not
            // that ran.
            App.RouteLoaded -= new EventHandler<EventArgs>(App_RouteLoaded);

            DelWayPointManagerEventHandlers();
            // The same three kinds of waypoint collection that AddTrackToVisualTree subscribed are
            // unsubscribed here: active tracks, a new edit track and the active route.
            if (TrackWaypointEventHandlersAdded)
            {
                foreach (Track tr in App.TrackingManager.ActiveTracks)
                {
                    tr.Waypoints.UpdateDone -= new EventHandler<EventArgs>(Waypoints_UpdateDone);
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
            DelWayPointsFromVisualTree();
            DelTracksFromVisualTree();

            // The visible info page is saved so that InitInfoPanels can reopen it on the next
            // visit.
            App.CurrentInfoNavigationPanelPage = InfoNavigationPanel.VisiblePage;
            App.CurrentInfoNavigationPanelPage2 = InfoNavigationPanel2.VisiblePage;

            App.SaveViewState();

            mUpdateTimer.Stop();
            mClockTimer.Stop();
            mCompassTimer.Stop();
            if (App.Compass != null && Microsoft.Devices.Sensors.Compass.IsSupported)
            {
                try
                {
                    // The pending compass flag is cleared so that a reading from this visit is not
                    // applied on the next one.
                    mCompassHasChanged = false;
                    App.CompassValueChanged -= new EventHandler<EventArgs>(App_CompassValueChanged);
                }
                catch (Exception)
                {
                }
            }

            App.DeactivateEnergyOptions();
        }

        /// <summary>
        /// Each back press closes one thing, in this order: the go menu, then one edit-mode level,
        /// then the preview or position info. Only when nothing is open does it hide the overlays
        /// and let the navigation happen.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (GoMenu.Visibility == Visibility.Visible)
            {
                GoMenu.Visibility = System.Windows.Visibility.Collapsed;
                if (e != null)
                {
                    e.Cancel = true;
                }
            }
            else
            {
                // In edit mode the back press is always cancelled. It steps out one level at a
                // time: the point edit buttons, then move or add mode, then edit mode itself.
                if (App.TrackingManager.IsEditMode)
                {
                    if (TrackPointEditButtons.Visibility == Visibility.Visible)
                    {
                        TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
                        ShowTrackEditModeMessage();
                        DrawRing(null);
                    }
                    else if (App.TrackingManager.IsMoveMode || App.TrackingManager.IsAddMode)
                    {
                        App.TrackingManager.IsMoveMode = false;
                        App.TrackingManager.IsAddMode = false;
                        ShowTrackMovePoint(null);
                        ShowTrackEditModeMessage();
                    }
                    else
                    {
                        CancelTrackEditMode();
                    }
                    e.Cancel = true;
                    return;
                }

                // Closing a preview or position info uses up the back press. Otherwise e.Cancel
                // stays false and the page is left.
                if (isPreviewVisible || MapPositionInfo.Visibility == Visibility.Visible)
                {
                    ShowWaypointPreview(null);
                    ShowPositionInfo(null);
                    e.Cancel = true;
                }
                else 
                {
                    ShowInfoCanvas(false);
                    ShowZoom(false, 0);
                    ShowNorthButton(false, 0);
                    ShowStatusBar(false);
                    ShowRecordButton(false, 0);
                    App.IsComeFromMap = false;
                }
            }
        }

        /// <summary>
        /// Redraws the waypoint layers and tracks after the app is reactivated.
        /// </summary>
        private void App_ApplicationReactivated(object sender, EventArgs e)
        {
            AddWayPointsToVisualTree();
            AddTracksToVisualTree();
        }

        /// <summary>
        /// Runs once a second. It refreshes the panels, the busy indicator and the status label,
        /// then runs the trial check, zoom-text expiry and auto-hide.
        /// </summary>
        private void mClockTimer_Tick(object sender, EventArgs e)
        {
            UpdateInfoPanels();
            UpdateProgressStatus();
            UpdateInfoVisibility();

            // In trial mode the purchase prompt appears once 30 minutes have passed since
            // App.StartTime. StartTime is reset before the prompt, so the prompt cannot come back
            // within the next 30 minutes.
            if (App.IsTrialMode)
            {
                DateTime dt = DateTime.Now;
                TimeSpan ts = dt.Subtract(App.StartTime);
                if (ts.TotalMinutes > 30)
                {
                    App.StartTime = DateTime.Now;
                    if (MessageBox.Show(AppResources.String_Trial_by_time, AppResources.String_Trial_Mode, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        try
                        {
                            // The marketplace task is created on first use and reused for later
                            // prompts.
                            if (_marketPlaceDetailTask == null)
                            {
                                _marketPlaceDetailTask = new MarketplaceDetailTask();
                                _marketPlaceDetailTask.ContentType = MarketplaceContentType.Applications;
                                _marketPlaceDetailTask.ContentIdentifier = null;
                            }

                            _marketPlaceDetailTask.Show();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
            // The counter stops at 0. Once it reaches 0, the zoom text is blanked on every tick
            // until SetZoomLevelText is given new text.
            if (mZoomLevelTextCounter > 0)
            {
                mZoomLevelTextCounter--;
            }
            if (mZoomLevelTextCounter == 0)
            {
                SetZoomLevelText("");
            }

            // After AutoHideSeconds without a touch, previews and position info close (except in
            // track edit mode) and the buttons hide. AutoHideButtons returns early when they are
            // already hidden, so repeating this every second costs little.
            if (DateTime.Now.Subtract(mLastMapTouch).TotalSeconds > App.MapOptions.AutoHideSeconds)
            {
                if (!App.TrackingManager.IsEditMode)
                {
                    ShowWaypointPreview(null);
                    ShowPositionInfo(null);
                }
                AutoHideButtons(true);
            }
        }

        /// <summary>
        /// Switches between two screen states. When hidden, the info panels show and the buttons
        /// hide. When shown, the buttons are repositioned and the info panels hide. Calling with
        /// hide false also counts as a user touch. Without force, a call that asks for the current
        /// state does nothing.
        /// </summary>
        private void AutoHideButtons(bool hide, bool force = false)
        {
            if (!hide)
            {
                mLastMapTouch = DateTime.Now;
            }

            if (mAutoHideButtons_Active == hide && !force)
            {
                return;
            }

            // The state is stored before the legend is redrawn, because DrawMapLegend only shows
            // the scale while mAutoHideButtons_Active is false.
            mAutoHideButtons_Active = hide;

            if (hide)
            {
                ShowInfoCanvas(true);

                if (App.MapOptions.AutoHideButtons)
                {
                    ShowNorthButton(false, 0);
                    ShowZoom(false, 0);
                    ShowRefreshButton(false, 0);
                    ShowCenterMapButton(false, 0);
                    ShowRecordButton(false, 0);
                }
                // The application bar is only minimized outside download and edit modes, and only
                // when auto-hide is on or the second info panel is enabled.
                if (!App.IsMapDownloadMode && !App.TrackingManager.IsEditMode)
                {
                    if (App.MapOptions.AutoHideButtons || App.MapOptions.ShowInfopanel2)
                    {
                        ApplicationBar.Mode = ApplicationBarMode.Minimized;
                    }
                }
                GoMenu.Visibility = Visibility.Collapsed;
            }
            else
            {
                ShowInfoCanvas(false);
                PositionButtons();
            }
            DrawMapLegend();
        }

        /// <summary>
        /// The bar stays indeterminate while any of the five online sources is busy, and is forced
        /// off when there is no network.
        /// </summary>
        private void UpdateProgressStatus()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                PerformanceProgressBar.IsIndeterminate = App.PanoramioManager.IsBusy || App.GeocachingManager.IsBusy || App.GPSiesManager.IsBusy || App.POIManager.IsBusy || App.RouteManager.Loader.IsBusy;
            }
            else
            {
                PerformanceProgressBar.IsIndeterminate = false;
            }
        }

        /// <summary>
        /// Clears every layer on the control, including track layers from earlier draws. It then
        /// gives each waypoint source a fresh MapLayer, adding them in this order with the observer
        /// layer and the top layer last.
        /// </summary>
        protected void AddLayersToMap()
        {
            HereMap.Layers.Clear();

            App.PanoramioManager.MapLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
            HereMap.Layers.Add(App.PanoramioManager.MapLayer);
            App.LocalFileWayPointManager.MapLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
            HereMap.Layers.Add(App.LocalFileWayPointManager.MapLayer);
            App.GeocachingManager.MapLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
            HereMap.Layers.Add(App.GeocachingManager.MapLayer);
            App.GPSiesManager.MapLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
            HereMap.Layers.Add(App.GPSiesManager.MapLayer);
            App.POIManager.MapLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
            HereMap.Layers.Add(App.POIManager.MapLayer);
            App.MapWaypointFavorites.MapLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
            HereMap.Layers.Add(App.MapWaypointFavorites.MapLayer);
            App.StageManager.MapLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
            HereMap.Layers.Add(App.StageManager.MapLayer);
            
            mObserverLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
            HereMap.Layers.Add(mObserverLayer);
            mTopMapLayer = new Microsoft.Phone.Maps.Controls.MapLayer();
            HereMap.Layers.Add(mTopMapLayer);
        }

        /// <summary>
        /// Redraws every waypoint source, each with force set. Enabled sources are drawn and
        /// disabled ones have their layer emptied. StageManager only counts as enabled when it
        /// holds stages. The target marker and polyline are redrawn at the end.
        /// </summary>
        protected void AddWayPointsToVisualTree()
        {
            if (App.MapOptions.ShowFavorites)
            {
                AddWayPointsToVisualTree(App.MapWaypointFavorites);
            }
            else 
            {
                DelWayPointsFromVisualTree(App.MapWaypointFavorites.MapLayer);
            }
            if (App.PanoramioManager.IsEnabled)
            {
                AddWayPointsToVisualTree(App.PanoramioManager, true);
            }
            else 
            {
                DelWayPointsFromVisualTree(App.PanoramioManager.MapLayer);
            }
            if ((bool)App.GeocachingManager.IsEnabled)
            {
                AddWayPointsToVisualTree(App.GeocachingManager, true);
            }
            else 
            {
                DelWayPointsFromVisualTree(App.GeocachingManager.MapLayer);
            }
            if (App.GPSiesManager.IsEnabled)
            {
                AddWayPointsToVisualTree(App.GPSiesManager, true);
            }
            else 
            {
                DelWayPointsFromVisualTree(App.GPSiesManager.MapLayer);
            }
            if (App.POIManager.IsEnabled)
            {
                AddWayPointsToVisualTree(App.POIManager, true);
            }
            else
            {
                DelWayPointsFromVisualTree(App.POIManager.MapLayer);
            }
            if ((bool)App.LocalFileWayPointManager.IsEnabled)
            {
                AddWayPointsToVisualTree(App.LocalFileWayPointManager, true);
            }
            else 
            {
                DelWayPointsFromVisualTree(App.LocalFileWayPointManager.MapLayer);
            }
            if (App.StageManager.Count > 0)
            {
                AddWayPointsToVisualTree(App.StageManager, true);
            }
            else
            {
                DelWayPointsFromVisualTree(App.StageManager.MapLayer);
            }
            AddTargetWaypointAndLine();
        }

        /// <summary>
        /// A manager is redrawn only when it reports IsUpdated or when force is set. The flag is
        /// cleared before drawing, so one update is drawn only once.
        /// </summary>
        protected void AddWayPointsToVisualTree(MapWayPointManager wpm, bool force = false)
        {
            if (wpm.IsUpdated || force)
            {
                wpm.IsUpdated = false;
                AddWayPointsToVisualTree((MapWaypoints)wpm);
            }
        }

        /// <summary>
        /// Always empties the layer first. When the collection exceeds MaxWaypointVisualLimit below
        /// zoom 13, nothing is drawn and the "ZOOM_IN" label is raised. With a limit of 200, for
        /// example, 350 waypoints stay hidden at zoom 12 and are all drawn at zoom 13. Each call
        /// sets or clears that label, so the most recent call decides it.
        /// </summary>
        protected void AddWayPointsToVisualTree(MapWaypoints wps)
        {
            DelWayPointsFromVisualTree(wps.MapLayer);
            if (wps.Count > App.MapOptions.MaxWaypointVisualLimit && App.MapProjection.View.Zoom < 13)
            {
                mLabelStates.SetState("ZOOM_IN", true);
                UpdateInfoVisibility();
                return;
            }
            else 
            {
                mLabelStates.SetState("ZOOM_IN", false);
            }
            foreach (MapWaypoint mwp in wps)
            {
                AddWayPointToVisualTree(mwp, wps.MapLayer);
            }
        }

        /// <summary>
        /// Wraps one waypoint in an image overlay at its coordinate. Any exception skips that
        /// waypoint.
        /// </summary>
        protected void AddWayPointToVisualTree(MapWaypoint mwp, MapLayer layer)
        {
            try
            {
                Image myImage = new Image();

                // POI waypoints supply their own Image through SetIcon. Every other type gets a
                // new 40×40 image made from its type's icon file.
                if (mwp.GetType() == typeof(POIWaypoint))
                {
                    mwp.SetIcon();
                    myImage = mwp.Image;
                }
                else 
                {
                    myImage = new Image();
                    myImage.Source = new BitmapImage(new Uri(mwp.WayPointType.IconFile, UriKind.Relative));
                    myImage.HorizontalAlignment = HorizontalAlignment.Left;
                    myImage.VerticalAlignment = VerticalAlignment.Top;
                    myImage.Width = (double)40 * 1.0;
                    myImage.Height = (double)40 * 1.0;
                    myImage.Opacity = 0.8;

                    myImage.RenderTransform = new CompositeTransform();
                    myImage.RenderTransformOrigin = new Point(0.5, 0.5);
                }
                ((CompositeTransform)myImage.RenderTransform).TranslateX = -myImage.Width / 2 + mwp.WayPointType.OffsetX;
                ((CompositeTransform)myImage.RenderTransform).TranslateY = -myImage.Height / 2 + mwp.WayPointType.OffsetY;

                // The Tag carries the waypoint so the tap handler can find it. Removing the
                // handler before adding it keeps a reused POI image from getting it twice.
                myImage.Tag = mwp;
                myImage.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(Image_MouseLeftButtonUp);
                myImage.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(Image_MouseLeftButtonUp);

                MapOverlay myLocationMarker = new MapOverlay();
                myLocationMarker.Content = myImage;
                myLocationMarker.GeoCoordinate = new GeoCoordinate(mwp.Position.Latitude, mwp.Position.Longitude);
                layer.Add(myLocationMarker);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Empties all waypoint-source layers plus the observer and top layers. Track waypoint
        /// layers are handled in DelTracksFromVisualTree.
        /// </summary>
        protected void DelWayPointsFromVisualTree()
        {
            DelWayPointsFromVisualTree(App.MapWaypointFavorites.MapLayer);
            DelWayPointsFromVisualTree(App.PanoramioManager.MapLayer);
            DelWayPointsFromVisualTree(App.GeocachingManager.MapLayer);
            DelWayPointsFromVisualTree(App.GPSiesManager.MapLayer);
            DelWayPointsFromVisualTree(App.POIManager.MapLayer);
            DelWayPointsFromVisualTree(App.LocalFileWayPointManager.MapLayer);
            DelWayPointsFromVisualTree(App.StageManager.MapLayer);
            // Emptying the observer layer makes the next DrawObserver call rebuild the marker.
            DelWayPointsFromVisualTree(mObserverLayer);
            DelWayPointsFromVisualTree(mTopMapLayer);
        }

        /// <summary>
        /// A null layer is ignored, which covers track layers that were never drawn. Every overlay
        /// content is treated as an Image.
        /// </summary>
        protected void DelWayPointsFromVisualTree(MapLayer layer)
        {
            if (layer == null)
            {
                return;
            }
            Image im;
            foreach (Microsoft.Phone.Maps.Controls.MapOverlay layer_child in layer)
            {
                if (layer_child.Content != null)
                {
                    im = (Image)layer_child.Content;
                    // Detaching the handler and clearing Content frees the image from its overlay,
                    // so a reused POI image can be placed into a new overlay later.
                    im.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(Image_MouseLeftButtonUp);
                }
                layer_child.Content = null;
            }
            layer.Clear();
        }

        /// <summary>
        /// Replaces the top layer with the target marker and puts a 6 px blue polyline from the
        /// observer to the target into slot 0. With no target, the top layer is left empty and slot
        /// 0 is not touched.
        /// </summary>
        private void AddTargetWaypointAndLine()
        {
            mTopMapLayer.Clear();
            if (App.MapProjection.View.TargetWayPoint != null)
            {
                AddWayPointToVisualTree(App.MapProjection.View.TargetWayPoint, mTopMapLayer);
                mTargetLine = new Microsoft.Phone.Maps.Controls.MapPolyline();
                mTargetLine.StrokeColor = Colors.Blue;
                mTargetLine.StrokeThickness = 6;
                mTargetLine.Path.Add(new GeoCoordinate(App.MapProjection.View.ObserverPosition.Latitude, App.MapProjection.View.ObserverPosition.Longitude));
                mTargetLine.Path.Add(new GeoCoordinate(App.MapProjection.View.TargetWayPoint.Latitude, App.MapProjection.View.TargetWayPoint.Longitude));
                // Slot 0 is added when the collection is empty and replaced otherwise, so the slot
                // indexes of the polylines after it stay the same.
                if (HereMap.MapElements.Count == 0)
                {
                    HereMap.MapElements.Add(mTargetLine);
                }
                else 
                {
                    HereMap.MapElements[0] = mTargetLine;
                }
            }
        }

        /// <summary>
        /// Clears the top layer, which hides the target marker while position info is shown;
        /// ShowPositionInfo(null) brings it back. It then fills slots 1 and 2 with the red and
        /// green polylines, adding or replacing so that slot indexes stay the same.
        /// </summary>
        private void AddPositionInfoLines()
        {
            mTopMapLayer.Clear();
            // An empty placeholder fills slot 0 so the red polyline lands at index 1.
            if (HereMap.MapElements.Count == 0)
            {
                HereMap.MapElements.Add(new Microsoft.Phone.Maps.Controls.MapPolyline());
            }
            mPositionInfoLine1 = new Microsoft.Phone.Maps.Controls.MapPolyline();
            mPositionInfoLine1.StrokeColor = Colors.Red;
            mPositionInfoLine1.StrokeThickness = 6;
            mPositionInfoLine1.Path.Add(new GeoCoordinate(PositionInfoWaypoint.Latitude, PositionInfoWaypoint.Longitude));
            mPositionInfoLine1.Path.Add(new GeoCoordinate(App.MapProjection.View.ObserverPosition.Latitude, App.MapProjection.View.ObserverPosition.Longitude));
            if (HereMap.MapElements.Count < 2)
            {
                HereMap.MapElements.Add(mPositionInfoLine1);
            }
            else
            {
                HereMap.MapElements[1] = mPositionInfoLine1;
            }
            if (App.MapProjection.View.TargetWayPoint != null)
            {
                mPositionInfoLine2 = new Microsoft.Phone.Maps.Controls.MapPolyline();
                mPositionInfoLine2.StrokeColor = Colors.Green;
                mPositionInfoLine2.StrokeThickness = 6;
                mPositionInfoLine2.Path.Add(new GeoCoordinate(PositionInfoWaypoint.Latitude, PositionInfoWaypoint.Longitude));
                mPositionInfoLine2.Path.Add(new GeoCoordinate(App.MapProjection.View.TargetWayPoint.Latitude, App.MapProjection.View.TargetWayPoint.Longitude));
                if (HereMap.MapElements.Count < 3)
                {
                    HereMap.MapElements.Add(mPositionInfoLine2);
                }
                else
                {
                    HereMap.MapElements[2] = mPositionInfoLine2;
                }
            }
            else
            {
                // With no target, an empty placeholder still fills slot 2, so polylines that
                // follow keep their indexes.
                if (HereMap.MapElements.Count < 3)
                {
                    HereMap.MapElements.Add(new Microsoft.Phone.Maps.Controls.MapPolyline());
                }
            }

        }

        /// <summary>
        /// Handles a tap on a waypoint marker. In edit mode it selects a waypoint of the edited
        /// track and is ignored during move or add mode. Otherwise it opens the preview. Setting
        /// isImageHit stops the map's mouse-up from treating the tap as a tap on empty map.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (App.TrackingManager.IsEditMode)
            {
                if (App.TrackingManager.IsMoveMode || App.TrackingManager.IsAddMode)
                    return;

                MapWaypoint wp = (MapWaypoint)((Image)sender).Tag;
                // Only track waypoints of the track being edited are selected. A tap on any other
                // marker leaves isImageHit false, so the map handler treats it like a tap on the
                // map.
                if (wp.GetType() == typeof(TrackWayPoint))
                {
                    TrackWayPoint twp = (TrackWayPoint)wp;
                    if (twp.Track == App.TrackingManager.EditTrack)
                    {
                        App.MapProjection.View.SelectedWayPoint = twp;
                        DrawRing(App.MapProjection.View.SelectedWayPoint.Position);
                        isImageHit = true;
                        TrackMoveWayPoint = twp;
                        TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);
                        return;
                    }
                }
            }
            else
            {
                ShowPositionInfo(null);
                MapWaypoint mwp = (MapWaypoint)((Image)sender).Tag;
                ShowWaypointPreview(mwp);
                isImageHit = true;
            }
        }

        /// <summary>
        /// Rebuilds MapElements from nothing. Slot 0 gets the target polyline or a placeholder, and
        /// slots 1 and 2 get placeholders, so that track polylines always start at index 3.
        /// </summary>
        protected void AddTracksToVisualTree()
        {
            HereMap.MapElements.Clear();
            if (App.MapProjection.View.TargetWayPoint != null)
            {
                mTargetLine = new Microsoft.Phone.Maps.Controls.MapPolyline();
                mTargetLine.StrokeColor = Colors.Blue;
                mTargetLine.StrokeThickness = 6;
                mTargetLine.Path.Add(new GeoCoordinate(App.MapProjection.View.ObserverPosition.Latitude, App.MapProjection.View.ObserverPosition.Longitude));
                mTargetLine.Path.Add(new GeoCoordinate(App.MapProjection.View.TargetWayPoint.Latitude, App.MapProjection.View.TargetWayPoint.Longitude));
                HereMap.MapElements.Add(mTargetLine);
            }
            else
            {
                HereMap.MapElements.Add(new Microsoft.Phone.Maps.Controls.MapPolyline());
            }

            HereMap.MapElements.Add(new Microsoft.Phone.Maps.Controls.MapPolyline());
            HereMap.MapElements.Add(new Microsoft.Phone.Maps.Controls.MapPolyline());

            // Drawing order: active tracks, then the record track (index −1, drawn without
            // waypoints), then a new edit track (−2), then the active route (0) when it is not
            // also an active track. TrackingManager_RecordPointAdded depends on this order.
            mRouteIsActiveTrack = false;
            foreach (Track tr in App.TrackingManager.ActiveTracks)
            {
                // Each track's waypoints get a new MapLayer, added above the layers from
                // AddLayersToMap.
                tr.Waypoints.MapLayer = new MapLayer();
                HereMap.Layers.Add(tr.Waypoints.MapLayer);
                AddTrackToVisualTree(tr, (int)tr.ActiveIndex);
                if (tr == App.RouteManager.ActiveRoute)
                {
                    mRouteIsActiveTrack = true;
                }
            }
            if (App.TrackingManager.RecordTrack != null)
            {
                AddTrackToVisualTree(App.TrackingManager.RecordTrack, -1);
            }
            if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack)
            {
                App.TrackingManager.EditTrack.Waypoints.MapLayer = new MapLayer();
                HereMap.Layers.Add(App.TrackingManager.EditTrack.Waypoints.MapLayer);
                AddTrackToVisualTree(App.TrackingManager.EditTrack, -2);
            }
            if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null)
            {
                App.RouteManager.ActiveRoute.Waypoints.MapLayer = new MapLayer();
                HereMap.Layers.Add(App.RouteManager.ActiveRoute.Waypoints.MapLayer);
                AddTrackToVisualTree(App.RouteManager.ActiveRoute, 0);
            }
        }

        /// <summary>
        /// Swaps in an empty polyline instead of removing the element, so the slot indexes after it
        /// do not shift. An index that does not exist is ignored.
        /// </summary>
        protected void SetDummyTrackForVisualTree(int index = 0)
        {
            if (HereMap.MapElements.Count > index)
            {
                HereMap.MapElements[index] = new Microsoft.Phone.Maps.Controls.MapPolyline();
            }
        }

        /// <summary>
        /// Clears every map element, the target polyline included, and empties track waypoint
        /// layers. The route layer is only handled according to mRouteIsActiveTrack from the last
        /// AddTracksToVisualTree.
        /// </summary>
        protected void DelTracksFromVisualTree()
        {
            HereMap.MapElements.Clear();
            foreach (Track tr in App.TrackingManager.ActiveTracks)
            {
                DelWayPointsFromVisualTree(tr.Waypoints.MapLayer);
            }
            if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack)
            {
                DelWayPointsFromVisualTree(App.TrackingManager.EditTrack.Waypoints.MapLayer);
            }
            if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null)
            {
                DelWayPointsFromVisualTree(App.RouteManager.ActiveRoute.Waypoints.MapLayer);
            }
        }

        /// <summary>
        /// Adds one or two polylines for the track. The navigated track gets a 16 px white polyline
        /// under a 5 px one in its colour, giving an outline. Other tracks get one 8 px polyline.
        /// </summary>
        protected void AddTrackToVisualTree(Track t, int index)
        {
            if (t == App.TrackNavigation.ActiveTrack)
            {
                Microsoft.Phone.Maps.Controls.MapPolyline poly = new Microsoft.Phone.Maps.Controls.MapPolyline();
                poly.StrokeColor = Colors.White;
                poly.StrokeThickness = 16;
                long count = 0;
                foreach (TrackSegment seg in t.Path)
                {
                    foreach (TrackPoint tp in seg.Points)
                    {
                        poly.Path.Add(new GeoCoordinate(tp.Position.Latitude, tp.Position.Longitude));
                        count++;
                        // Each polyline holds at most 10,000 points in total across segments. With
                        // segments of 6,000 and 7,000 points, all 6,000 and then 4,000 of the
                        // second are used. The outer check stops any later segments.
                        if (count >= 10000)
                            break;
                    }
                    if (count >= 10000)
                        break;
                }
                HereMap.MapElements.Add(poly);

                poly = new Microsoft.Phone.Maps.Controls.MapPolyline();
                poly.StrokeColor = t.MapColor;
                poly.StrokeThickness = 5;
                count = 0;
                foreach (TrackSegment seg in t.Path)
                {
                    foreach (TrackPoint tp in seg.Points)
                    {
                        poly.Path.Add(new GeoCoordinate(tp.Position.Latitude, tp.Position.Longitude));
                        count++;
                        if (count >= 10000)
                            break;
                    }
                    if (count >= 10000)
                        break;
                }
                HereMap.MapElements.Add(poly);
            }
            else
            {
                Microsoft.Phone.Maps.Controls.MapPolyline poly = new Microsoft.Phone.Maps.Controls.MapPolyline();
                poly.StrokeColor = t.MapColor;
                poly.StrokeThickness = 8;
                long count = 0;
                foreach (TrackSegment seg in t.Path)
                {
                    foreach (TrackPoint tp in seg.Points)
                    {
                        poly.Path.Add(new GeoCoordinate(tp.Position.Latitude, tp.Position.Longitude));
                        count++;
                        if (count >= 10000)
                            break;
                    }
                    if (count >= 10000)
                        break;
                }
                HereMap.MapElements.Add(poly);
            }

            // Track waypoints are built only for tracks with more than one point, and not for the
            // record track (index −1). The handler is removed before it is added so it is attached
            // only once.
            if (t.Statistics != null && t.Statistics.Points > 1)
            {
                if (index >= 0 || index == -2)
                {
                    t.PopulateWaypoints(App.WayPointTypes);
                    t.Waypoints.UpdateDone -= new EventHandler<EventArgs>(Waypoints_UpdateDone);
                    t.Waypoints.UpdateDone += new EventHandler<EventArgs>(Waypoints_UpdateDone);
                    TrackWaypointEventHandlersAdded = true;
                    AddWayPointsToVisualTree(t.Waypoints, true);
                }
            }
        }

        /// <summary>
        /// Shared handler for all track waypoint collections. Each collection is redrawn only if it
        /// reports IsUpdated. "ZOOM_IN" is raised when a track or the route exceeds its visible
        /// count.
        /// </summary>
        private void Waypoints_UpdateDone(object sender, EventArgs e)
        {
            foreach (Track tr in App.TrackingManager.ActiveTracks)
            {
                AddWayPointsToVisualTree(tr.Waypoints, false);
                if (tr.Waypoints.IsMaxVisibleCountExceeded)
                {
                    mLabelStates.SetState("ZOOM_IN", true);
                    UpdateInfoVisibility();
                }
            }
            if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack)
            {
                AddWayPointsToVisualTree(App.TrackingManager.EditTrack.Waypoints, false);
            }
            if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null)
            {
                AddWayPointsToVisualTree(App.RouteManager.ActiveRoute.Waypoints, false);
                if (App.RouteManager.ActiveRoute.Waypoints.IsMaxVisibleCountExceeded)
                {
                    mLabelStates.SetState("ZOOM_IN", true);
                    UpdateInfoVisibility();
                }
            }
        }

        /// <summary>
        /// Rebuilds the track polylines and layers once asynchronous activation has finished.
        /// </summary>
        private void TrackingManager_ActivationDone(object sender, EventArgs e)
        {
            DelTracksFromVisualTree();
            AddTracksToVisualTree();
        }

        private void TrackingManager_RecordPointAdded(object sender, EventArgs e)
        {
            // Slot layout of HereMap.MapElements: 0 is the target line, 1 and 2 are the
            // position-info lines, and tracks start at 3 in the order AddTracksToVisualTree added
            // them. The navigated track is drawn as two polylines and every other track as one,
            // so with 2 active tracks of which one is navigated the record track starts at 3+2+1 = 6.
            int idx = 3;
            foreach (Track tr in App.TrackingManager.ActiveTracks)
            {
                idx += (tr == App.TrackNavigation.ActiveTrack) ? 2 : 1;
            }
            // Takes the newest point, the last point of the last segment, and appends it to the
            // record track's polyline. When the record track is being navigated, the point also
            // goes to the second of its two polylines.
            TrackSegment seg = App.TrackingManager.RecordTrack.Path[App.TrackingManager.RecordTrack.Path.Count - 1];
            PointD pos = seg.Points[seg.Points.Count - 1].Position;

            Microsoft.Phone.Maps.Controls.MapPolyline p = (Microsoft.Phone.Maps.Controls.MapPolyline)HereMap.MapElements[idx];
            p.Path.Add(new GeoCoordinate(pos.Latitude, pos.Longitude));

            if (App.TrackingManager.RecordTrack == App.TrackNavigation.ActiveTrack)
            {
                p = (Microsoft.Phone.Maps.Controls.MapPolyline)HereMap.MapElements[idx + 1];
                p.Path.Add(new GeoCoordinate(pos.Latitude, pos.Longitude));
            }

            // Statistics are only recalculated when one of the four info fields shows record
            // distance, record time or moving time.
            bool calc_track_info = 
                App.MapOptions.InfoType1 == MapInfoType.DistanceRecord ||
                App.MapOptions.InfoType1 == MapInfoType.RecordTime ||
                App.MapOptions.InfoType1 == MapInfoType.RecordInMoveTime;
            calc_track_info = 
                calc_track_info || 
                App.MapOptions.InfoType2 == MapInfoType.DistanceRecord ||
                App.MapOptions.InfoType2 == MapInfoType.RecordTime ||
                App.MapOptions.InfoType2 == MapInfoType.RecordInMoveTime;
            calc_track_info = 
                calc_track_info || 
                App.MapOptions.InfoType3 == MapInfoType.DistanceRecord ||
                App.MapOptions.InfoType3 == MapInfoType.RecordTime ||
                App.MapOptions.InfoType3 == MapInfoType.RecordInMoveTime;
            calc_track_info = 
                calc_track_info || 
                App.MapOptions.InfoType4 == MapInfoType.DistanceRecord ||
                App.MapOptions.InfoType4 == MapInfoType.RecordTime ||
                App.MapOptions.InfoType4 == MapInfoType.RecordInMoveTime;

            if (calc_track_info)
            {
                // Recalculation is limited to once per 4 seconds, except while the first segment
                // has fewer than 20 points, when every new point triggers it. At one point per
                // second on a long track, it runs about every fifth point.
                if (DateTime.Now.Subtract(mLastRecordUpdate).TotalSeconds > 4 || 
                    (App.TrackingManager.RecordTrack != null && App.TrackingManager.RecordTrack.Path[0].Points.Count < 20))
                {
                    mLastRecordUpdate = DateTime.Now;
                    App.TrackingManager.RecordTrack.Statistics.Calculate(App.TrackingManager.RecordTrack);
                }
            }
        }

        /// <summary>
        /// Decides whether the two info panels are visible. With AutoHideInfoPanel off, panel 1
        /// ignores intention and is shown except in download or edit mode. Panel 2 always needs
        /// intention, its option, and neither mode.
        /// </summary>
        public void ShowInfoCanvas(bool intention)
        {
            // With the system tray shown, panel 1 moves down 30 px and the loading label moves
            // from 91 to 121.
            int os = App.MapOptions.ShowSystemTray ? 30 : 0;
            bool show = intention && App.MapOptions.ShowInfopanel1;
            if (!App.MapOptions.AutoHideInfoPanel)
            {
                if (App.IsMapDownloadMode || App.TrackingManager.IsEditMode)
                {
                    show = false;
                }
                else
                {
                    show = true;
                }
            }
            InfoNavigationPanel.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            InfoNavigationPanel.Margin = new Thickness(0, os, 0, 0);

            show = intention && App.MapOptions.ShowInfopanel2;
            show = show && (!App.IsMapDownloadMode && !App.TrackingManager.IsEditMode);
            InfoNavigationPanel2.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

            os = 90;
            if (App.MapOptions.ShowSystemTray)
            {
                os += 30;
            }
            LoadWPBG.Margin = new Thickness(12, os + 1, 0, 0);
        }

        /// <summary>
        /// The tray is only visible when both the option and show allow it. The status canvas
        /// depends only on the option.
        /// </summary>
        public void ShowStatusBar(bool show = true)
        {
            SystemTray.IsVisible = App.MapOptions.ShowSystemTray ? show : false;

            CanvasStatus.Visibility = App.MapOptions.ShowSystemTray ? 
                Visibility.Visible : Visibility.Collapsed;

            CanvasStatusRectangle.Opacity = GetButtonOpacity();
        }

        /// <summary>
        /// Writes the text into the main text block and its four BG copies. A null text leaves all
        /// five unchanged.
        /// </summary>
        public void ShowCopyright(string copyright)
        {
            if (copyright == null)
                return;
            MapCopyright.Text = copyright;
            MapCopyrightBG1.Text = copyright;
            MapCopyrightBG2.Text = copyright;
            MapCopyrightBG3.Text = copyright;
            MapCopyrightBG4.Text = copyright;
        }

        /// <summary>
        /// Hiding returns early and leaves mMinInMapButtonY alone. When shown, the canvas sits at a
        /// fixed top of 475, the minus button moves down by offset and the zoom text by half of it.
        /// PositionButtons passes 30, so these are 30 and 15.
        /// </summary>
        public void ShowZoom(bool show, double offset)
        {
            if (!show)
            {
                CanvasZoomManual.Visibility = Visibility.Collapsed;
                return;
            }
            CanvasZoomManual.Margin = new Thickness(CanvasZoomManual.Margin.Left, 475, 0, 0);
            CanvasZoomMinusTransform.TranslateY = offset;
            CanvasZoomText.Margin = new Thickness(0, offset / 2, 0, 0);
            CanvasZoomManual.Visibility = Visibility.Visible;

            ZoomPlusCircle.Opacity = GetButtonOpacity();
            ZoomMinusCircle.Opacity = GetButtonOpacity();

            mMinInMapButtonY = 475; 
        }

        /// <summary>
        /// The margin is updated even when hidden, and mMinInMapButtonY is only updated when shown.
        /// The refresh and centre buttons below follow the same pattern, with bases 395 and 235.
        /// </summary>
        public void ShowNorthButton(bool show, double offset)
        {
            CompassCanvas.Visibility = (show == true) ? Visibility.Visible : Visibility.Collapsed;
            CompassCanvas.Margin = new Thickness(CompassCanvas.Margin.Left, 315 + offset, 0, 0);
            CompassCircle.Opacity = GetButtonOpacity();

            if (show)
            {
                mMinInMapButtonY = 315 + (int)offset; 
            }
        }

        public void ShowRefreshButton(bool show, double offset)
        {
            CanvasRefresh.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            CanvasRefresh.Margin = new Thickness(CanvasRefresh.Margin.Left, 395 + offset, 0, 0);
            RefreshCircle.Opacity = GetButtonOpacity();

            if (show)
            {
                mMinInMapButtonY = 395 + (int)offset;
            }
        }

        public void ShowCenterMapButton(bool show, double offset)
        {
            CenterObserverCanvas.Visibility = show ? 
                Visibility.Visible : Visibility.Collapsed;
            CenterObserverCanvas.Margin = new Thickness(CenterObserverCanvas.Margin.Left, 235 + offset, 0, 0);
            CenterObserverCirlce.Opacity = GetButtonOpacity();

            if (show)
            {
                mMinInMapButtonY = 235 + (int)offset;
            }
        }

        /// <summary>
        /// Crosshairs are only shown when the option is on and the map is not following the
        /// observer, since in follow mode the centre is the observer.
        /// </summary>
        public void ShowCrosshairs()
        {
            if (App.MapOptions.ShowCrossHairs && !App.MapProjection.View.ObserverCenterMap)
            {
                CrosshairImage.Visibility = Visibility.Visible;
            }
            else
            {
                CrosshairImage.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Rebuilds the application bar from nothing on each call. Each combination of conditions
        /// yields at most four icon buttons, the platform limit. That is why, in the outdoor
        /// version during navigation, the layer button becomes a menu item and the cancel-target
        /// button takes its place.
        /// </summary>
        protected void ShowAppBar()
        {
            if (ApplicationBar == null)
            {
                ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
            }
            ApplicationBar.Buttons.Clear();
            ApplicationBar.MenuItems.Clear();

            if (App.TrackingManager.IsEditMode && App.TrackingManager.EditTrack != null)
            {
                ApplicationBar.Mode = ApplicationBarMode.Default;
                ApplicationBarIconButton appBarButton = null;

                // In move mode OK accepts the moved point and Cancel leaves move mode. Otherwise
                // the only button, OK, leaves edit mode through TrackEditor_Cancel.
                if (App.TrackingManager.IsMoveMode)
                {
                    appBarButton = new ApplicationBarIconButton(new Uri("/Images/appbar.check.rest.png", UriKind.Relative));
                    appBarButton.Text = AppResources.String_OK;
                    ApplicationBar.Buttons.Add(appBarButton);
                    appBarButton.Click += new EventHandler(TrackEditor_Accept);

                    appBarButton = new ApplicationBarIconButton(new Uri("/Images/appbar.cancel.rest.png", UriKind.Relative));
                    appBarButton.Text = AppResources.String_Cancel;
                    ApplicationBar.Buttons.Add(appBarButton);
                    appBarButton.Click += new EventHandler(TrackEditor_Cancel);
                }
                else
                {
                    appBarButton = new ApplicationBarIconButton(new Uri("/Images/appbar.check.rest.png", UriKind.Relative));
                    appBarButton.Text = AppResources.String_OK;
                    ApplicationBar.Buttons.Add(appBarButton);
                    appBarButton.Click += new EventHandler(TrackEditor_Cancel);
                }
                return;
            }
            else
            {
                ApplicationBar.Mode = App.MapOptions.MapAppBarHide ? ApplicationBarMode.Minimized : ApplicationBarMode.Default;
                ApplicationBar.Opacity = GetButtonOpacity();
            }

            ApplicationBarIconButton appBarButton2 = new ApplicationBarIconButton(new Uri("/Images/appbar.favs.rest.png", UriKind.Relative));
            appBarButton2.Text = AppResources.String_Favorites;
            ApplicationBar.Buttons.Add(appBarButton2);
            appBarButton2.Click += new EventHandler(AppBarButton_Favs);

            if (App.IsOutdoorVersion)
            {
                appBarButton2 = new ApplicationBarIconButton(new Uri("/Images/appbar.trackmanager.png", UriKind.Relative));
                appBarButton2.Text = AppResources.String_Tracks;
                ApplicationBar.Buttons.Add(appBarButton2);
                appBarButton2.Click += new EventHandler(AppBarButton_Tracks);
            }

            appBarButton2 = new ApplicationBarIconButton(new Uri("/Images/appbar.monitor.png", UriKind.Relative));
            appBarButton2.Text = AppResources.String_Monitor;
            ApplicationBar.Buttons.Add(appBarButton2);
            appBarButton2.Click += new EventHandler(AppBarMenu_Compass);

            if ((App.TrackNavigation.ActiveTrack == null && App.MapProjection.View.TargetWayPoint == null) || !App.IsOutdoorVersion)
            {
                appBarButton2 = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/appbar.layer.png", UriKind.Relative));
                appBarButton2.Text = AppResources.String_Layer;
                ApplicationBar.Buttons.Add(appBarButton2);
                appBarButton2.Click += new EventHandler(AppBarButton_Layer);
            }

            if (App.TrackNavigation.ActiveTrack != null || App.MapProjection.View.TargetWayPoint != null)
            {
                appBarButton2 = new ApplicationBarIconButton(new Uri("/Images/appbar.nogo.png", UriKind.Relative));
                appBarButton2.Text = AppResources.String_Cancel_Target;
                ApplicationBar.Buttons.Add(appBarButton2);
                appBarButton2.Click += new EventHandler(AppBarButton_StopGo);
            }

            Microsoft.Phone.Shell.ApplicationBarMenuItem appBarMenuItem;
            if (App.TrackNavigation.ActiveTrack != null || App.MapProjection.View.TargetWayPoint != null)
            {
                if (App.IsOutdoorVersion)
                {
                    appBarMenuItem = new Microsoft.Phone.Shell.ApplicationBarMenuItem();
                    appBarMenuItem.Text = AppResources.String_Layer + "...";
                    ApplicationBar.MenuItems.Add(appBarMenuItem);
                    appBarMenuItem.Click += new EventHandler(AppBarButton_Layer);
                }
            }

            appBarMenuItem = new Microsoft.Phone.Shell.ApplicationBarMenuItem();
            appBarMenuItem.Text = AppResources.String_Menu_map_options;
            ApplicationBar.MenuItems.Add(appBarMenuItem);
            appBarMenuItem.Click += new EventHandler(AppBarMenu_MapOptions);

            if (App.IsGeocachingVersion)
            {
                // && binds tighter than ||. The filter appears when a local GPX file is enabled
                // with a path, or when geocaching is enabled.
                if ((bool)App.LocalFileWayPointManager.IsEnabled && App.LocalFileWayPointManager.GPXFilePath.Length > 0 || 
                    (bool)App.GeocachingManager.IsEnabled)
                {
                    appBarMenuItem = new Microsoft.Phone.Shell.ApplicationBarMenuItem();
                    appBarMenuItem.Text = AppResources.String_Filter + "...";
                    ApplicationBar.MenuItems.Add(appBarMenuItem);
                    appBarMenuItem.Click += new EventHandler(AppBarButton_Filter);
                }
                if (App.GeocachingManager.Count > 0)
                {
                    appBarMenuItem = new Microsoft.Phone.Shell.ApplicationBarMenuItem();
                    appBarMenuItem.Text = AppResources.String_Menu_save_caches;
                    ApplicationBar.MenuItems.Add(appBarMenuItem);
                    appBarMenuItem.Click += new EventHandler(AppBarMenu_SaveCaches);
                }
            }
        }

        /// <summary>
        /// The first call builds the 40×40 marker, centred on the coordinate by PositionOrigin,
        /// without setting its rotation. Later calls move it and turn it by ObserverRotation plus
        /// MapRotation, subtracting 360 once: 300 + 90 = 390 becomes 30.
        /// </summary>
        protected void DrawObserver()
        {
            if (mObserverLayer.Count == 0)
            {
                Image myImage = new Image();
                myImage.Source = new BitmapImage(new Uri("/MyTrax;component/Images/observer3.png", UriKind.Relative));
                myImage.HorizontalAlignment = HorizontalAlignment.Left;
                myImage.VerticalAlignment = VerticalAlignment.Top;
                myImage.Width = 40;
                myImage.Height = 40;
                myImage.Opacity = 1;

                myImage.RenderTransform = new CompositeTransform();
                myImage.RenderTransformOrigin = new Point(0.5, 0.5);

                Microsoft.Phone.Maps.Controls.MapOverlay myLocationMarker = new Microsoft.Phone.Maps.Controls.MapOverlay();
                myLocationMarker.Content = myImage;
                myLocationMarker.GeoCoordinate = new GeoCoordinate(App.MapProjection.View.ObserverPosition.Latitude, App.MapProjection.View.ObserverPosition.Longitude);
                myLocationMarker.PositionOrigin = new Point(0.5, 0.5);
                mObserverLayer.Add(myLocationMarker);
            }
            else 
            {
                mObserverLayer[0].GeoCoordinate = new GeoCoordinate(App.MapProjection.View.ObserverPosition.Latitude, App.MapProjection.View.ObserverPosition.Longitude);
                Image obs = (Image)mObserverLayer[0].Content;
                double angle = App.MapProjection.View.ObserverRotation + App.MapProjection.View.MapRotation;
                if (angle > 360)
                {
                    angle -= 360;
                }
                ((CompositeTransform)obs.RenderTransform).Rotation = angle;
            }
        }

        /// <summary>
        /// Places the selection ring over a world point. A null point or latitude 0 hides it, which
        /// is why callers pass new PointD() to hide it. It is also hidden when more than 300 px
        /// outside the client area.
        /// </summary>
        protected void DrawRing(PointD world_position)
        {
            if (world_position == null || world_position.Latitude == 0)
            {
                Ring.Visibility = Visibility.Collapsed;
                return;
            }
            PointD client_pos = GetClientCoords(world_position);

            if (client_pos.X < -300 || client_pos.X > App.MapProjection.View.ClientWidth + 300 ||
                client_pos.Y < -300 || client_pos.Y > App.MapProjection.View.ClientHeight + 300)
            {
                Ring.Visibility = Visibility.Collapsed;
                return;
            }
            // The margin shifts the ring 30 px up and left of the point, and any leftover
            // transform offset is reset.
            Ring.Margin = new Thickness(client_pos.X - 30, client_pos.Y - 30, 0, 0);
            Ring.Visibility = Visibility.Visible;
            RingTransform.TranslateX = 0;
            RingTransform.TranslateY = 0;

        }

        protected PointD GetClientCoords(PointD latlon)
        {
            Point p = HereMap.ConvertGeoCoordinateToViewportPoint(new GeoCoordinate(latlon.Latitude, latlon.Longitude));
            return new PointD(p.X, p.Y);
        }

        /// <summary>
        /// Shows a preview for the waypoint nearest the centre when the crosshair is visible and
        /// the waypoint is within 18 px. Refreshing mLastMapTouch stops auto-hide from closing it
        /// at once. Follow mode, edit mode and the disabled option show nothing.
        /// </summary>
        protected void ShowQuickInfo()
        {
            if (App.MapProjection.View.ObserverCenterMap || App.TrackingManager.IsEditMode || !App.MapOptions.ShowQuickInfo)
                return;

            if (CrosshairImage.Visibility == Visibility.Visible && 
                mNearestWaypointToCenter != null && mNearestWaypointToCenterDistance < 18)
            {
                ShowWaypointPreview(mNearestWaypointToCenter);
                mLastMapTouch = DateTime.Now;
            }
            else 
            {
                ShowWaypointPreview(null);
            }
        }

        /// <summary>
        /// Draws the metric and imperial scale bar, only while buttons are shown. Any exception
        /// leaves the legend as it was.
        /// </summary>
        protected void DrawMapLegend()
        {
            try 
            {
                if (mAutoHideButtons_Active)
                {
                    LegendCanvas.Visibility = System.Windows.Visibility.Collapsed;
                }
                else 
                {
                    // The reference distance spans from x = 5 to one twelfth of the client width,
                    // 30 px above the bottom. With a width of 480 that is x = 40.
                    int left = (int)App.MapProjection.View.ClientWidth / 12;

                    PointD p1 = App.MapProjection.ClientToWorldPos(5, (int)App.MapProjection.View.ClientHeight - 30);
                    PointD p2 = App.MapProjection.ClientToWorldPos(left, (int)App.MapProjection.View.ClientHeight - 30);
                    WayPoint wp1 = new WayPoint(p1.Longitude, p1.Latitude);
                    WayPoint wp2 = new WayPoint(p2.Longitude, p2.Latitude);
                    double distance = wp1.Distance(wp2);
                    double[] pattern = { 1, 2, 5 };
                    int pattern_index = 0;
                    double multiplier = 1;
                    double value1 = 1;
                    int cnt = 0;
                    // Picks the smallest value in the 1-2-5 series above the distance. For 130 m
                    // the series runs 1, 2, 5, 10, 20, 50, 100, 200 and stops at 200. After 100
                    // steps without a match the value stays 1.
                    while (cnt++ < 100)
                    {
                        if (distance < pattern[pattern_index] * multiplier)
                        {
                            value1 = pattern[pattern_index] * multiplier;
                            break;
                        }
                        pattern_index++;
                        if (pattern_index > 2)
                        {
                            pattern_index = 0;
                            multiplier *= 10;
                        }
                    }

                    pattern_index = 0;
                    multiplier = 1;
                    double value2 = 1;
                    // The factor gives feet when the metric value is 1000 or less. Above that it
                    // gives thousandths of a mile, later divided by 1000 for "mi". For example,
                    // 130 m × 3.2808 = 426.5 ft, which rounds up to 500 ft.
                    double ft_m = 3.2808399;
                    if (value1 > 1000)
                    {
                        ft_m = 0.6213711;
                    }
                    double distance_in_ft = distance * ft_m;
                    cnt = 0;
                    while (cnt++ < 100)
                    {
                        if (distance_in_ft < pattern[pattern_index] * multiplier)
                        {
                            value2 = pattern[pattern_index] * multiplier;
                            break;
                        }
                        pattern_index++;
                        if (pattern_index > 2)
                        {
                            pattern_index = 0;
                            multiplier *= 10;
                        }
                    }

                    int x1 = left;
                    int x2 = left;
                    bool not_found_x1 = false;
                    bool not_found_x2 = false;
                    // Walks right one pixel at a time, for at most 1001 px, and keeps the last x
                    // whose distance from the start still fits each chosen value. It stops once
                    // both values are exceeded, so x1 and x2 end at the two tick marks.
                    for (cnt = 0; cnt <= 1000; cnt++)
                    {
                        left++;
                        p2 = App.MapProjection.ClientToWorldPos(left, (int)App.MapProjection.View.ClientHeight - 15);
                        wp2.Longitude = p2.Longitude;
                        wp2.Latitude = p2.Latitude;
                        distance = wp1.Distance(wp2);
                        if (distance <= value1)
                        {
                            x1 = left;
                        }
                        else 
                        {
                            not_found_x1 = true;
                        }
                        distance_in_ft = distance * ft_m;
                        if (distance_in_ft <= value2)
                        {
                            x2 = left;
                        }
                        else
                        {
                            not_found_x2 = true;
                        }
                        if (not_found_x1 && not_found_x2)
                            break;
                    }

                    string str;
                    if (value1 > 1000)
                    {
                        // Values above 1000 m are shown in km: 2000 becomes "2 km", while exactly
                        // 1000 stays "1000 m".
                        str = string.Format("{0} km", value1 / 1000);
                    }
                    else 
                    {
                        str = string.Format("{0} m", value1);
                    }
                    LegendTextMeter.Text = str;
                    LegendTextMeterBG1.Text = str;
                    LegendTextMeterBG2.Text = str;
                    LegendTextMeterBG3.Text = str;
                    LegendTextMeterBG4.Text = str;

                    if (value1 > 1000)
                    {
                        str = string.Format("{0} mi", value2 / 1000);
                    }
                    else
                    {
                        str = string.Format("{0} ft", value2);
                    }
                    LegendTextFuss.Text = str;
                    LegendTextFussBG1.Text = str;
                    LegendTextFussBG2.Text = str;
                    LegendTextFussBG3.Text = str;
                    LegendTextFussBG4.Text = str;

                    // The four BG copies sit at ±1 px around the main text, forming its outline.
                    LegendTextMeter.Margin = new Thickness(left + 10, 
                        LegendTextMeter.Margin.Top, LegendTextMeter.Margin.Right, 
                        LegendTextMeter.Margin.Bottom);
                    LegendTextMeterBG1.Margin = new Thickness(left + 9, 
                        LegendTextMeterBG1.Margin.Top, LegendTextMeterBG1.Margin.Right, 
                        LegendTextMeterBG1.Margin.Bottom);
                    LegendTextMeterBG2.Margin = new Thickness(left + 11, 
                        LegendTextMeterBG2.Margin.Top, LegendTextMeterBG2.Margin.Right, 
                        LegendTextMeterBG2.Margin.Bottom);
                    LegendTextMeterBG3.Margin = new Thickness(left + 10, 
                        LegendTextMeterBG3.Margin.Top, LegendTextMeterBG3.Margin.Right, 
                        LegendTextMeterBG3.Margin.Bottom);
                    LegendTextMeterBG4.Margin = new Thickness(left + 10, 
                        LegendTextMeterBG4.Margin.Top, LegendTextMeterBG4.Margin.Right, 
                        LegendTextMeterBG4.Margin.Bottom);

                    LegendTextFuss.Margin = new Thickness(left + 10, 
                        LegendTextFuss.Margin.Top, LegendTextFuss.Margin.Right, 
                        LegendTextFuss.Margin.Bottom);
                    LegendTextFussBG1.Margin = new Thickness(left + 9, 
                        LegendTextFussBG1.Margin.Top, LegendTextFussBG1.Margin.Right, 
                        LegendTextFussBG1.Margin.Bottom);
                    LegendTextFussBG2.Margin = new Thickness(left + 11, 
                        LegendTextFussBG2.Margin.Top, LegendTextFussBG2.Margin.Right, 
                        LegendTextFussBG2.Margin.Bottom);
                    LegendTextFussBG3.Margin = new Thickness(left + 10, 
                        LegendTextFussBG3.Margin.Top, LegendTextFussBG3.Margin.Right, 
                        LegendTextFussBG3.Margin.Bottom);
                    LegendTextFussBG4.Margin = new Thickness(left + 10, 
                        LegendTextFussBG4.Margin.Top, LegendTextFussBG4.Margin.Right, 
                        LegendTextFussBG4.Margin.Bottom);

                    LegendMeter.Margin = new Thickness(x1 - 2, LegendMeter.Margin.Top, x1, LegendMeter.Margin.Bottom);
                    LegendFuss.Margin = new Thickness(x2 - 2, LegendFuss.Margin.Top, x2, LegendFuss.Margin.Bottom);
                    // After the walk, left is the first pixel beyond both ticks, and the bar body
                    // stretches to it.
                    LegendBody.Width = left;

                    if (!App.MapOptions.MapAppBarHide)
                    {
                        LegendCanvas.Margin = new Thickness(12, 685, 0, 0);                        
                    }
                    else
                    {
                        LegendCanvas.Margin = new Thickness(12, 719, 0, 0);                        
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Pushes MapRotation into the control and the compass graphics. The heading is 360 −
        /// MapRotation, so MapRotation 315 gives heading 45.
        /// </summary>
        protected void SetMapRotation()
        {
            HereMap.Heading = 360 - App.MapProjection.View.MapRotation;

            KompassTransform.Rotation = App.MapProjection.View.MapRotation;

            if (!double.IsNaN((double)App.MapProjection.View.CompassRotation))
            {
                CompassDegreeTransform.Rotation = -(double)App.MapProjection.View.CompassRotation;
            }

            // In compass-aligned follow mode the map itself already turns with the compass, so the
            // view-angle cone stays at 0. Otherwise it shows MapRotation plus the compass heading.
            if (App.MapOptions.ShowViewAngle)
            {
                if ((App.MapOptions.MapAlignment == MyTrax.Model.MapPresentation.MapAlignment.Compass) && App.MapProjection.View.ObserverCenterMap)
                {
                    CompassViewTransform.Rotation = 0;
                }
                else
                {
                    double a = App.MapProjection.View.MapRotation;
                    if (!double.IsNaN((double)App.MapProjection.View.CompassRotation))
                    {
                        a += (double)App.MapProjection.View.CompassRotation;
                    }
                    CompassViewTransform.Rotation = a;
                }
            }
            if (mObserverLayer.Count > 0)
            {
                Image obs = (Image)mObserverLayer[0].Content;
                double angle = App.MapProjection.View.ObserverRotation + App.MapProjection.View.MapRotation;
                if (angle > 360)
                {
                    angle -= 360;
                }
                ((CompositeTransform)obs.RenderTransform).Rotation = angle;
            }
        }

        /// <summary>
        /// Moves the control to the projection's MapWorldCenterPosition. The CenterChanged event
        /// raised by this writes the centre back into the projection.
        /// </summary>
        protected void SetMapOrigin(bool with_margin = true)
        {
            HereMap.Center = new GeoCoordinate(App.MapProjection.View.MapWorldCenterPosition.Latitude, App.MapProjection.View.MapWorldCenterPosition.Longitude);
        }

        /// <summary>
        /// Mirrors the control's centre into the projection and treats any drift over 0.1 m from
        /// the observer as the user panning away, which ends follow mode.
        /// </summary>
        private void HereMap_CenterChanged(object sender, Microsoft.Phone.Maps.Controls.MapCenterChangedEventArgs e)
        {
            App.MapProjection.View.MapWorldCenterPosition.Set(HereMap.Center.Longitude, HereMap.Center.Latitude);
            if (App.MapProjection.View.ObserverCenterMap && 
                App.MapProjection.View.ObserverPosition.DistanceMeters(App.MapProjection.View.MapWorldCenterPosition) > .1)
            {
                App.MapProjection.View.ObserverCenterMap = false;
                PositionButtons();
                ShowCompass();
                ShowCompassView();
            }

            DrawRing(new PointD());

            // Only the first centre change of a move closes previews, position info, the pending
            // tap and the point edit buttons. Later ones skip this while isMoving stays set until
            // the next update tick.
            if (!isMoving)
            {
                mNearestWaypointToCenter = null;
                ShowWaypointPreview(null);
                ShowPositionInfo(null);
                mOnTapOutsideCounter = 0;
                TrackPointEditButtons.Visibility = Visibility.Collapsed;
            }
            isMoving = true;
            // In move mode the move marker is redrawn, because its world point now lies at a new
            // screen position.
            if (App.TrackingManager.IsEditMode && App.TrackingManager.IsMoveMode)
            {
                ShowTrackMovePoint(TrackMovePoint, true);
            }
        }

        /// <summary>
        /// Zoom is truncated to an integer, so 14.7 becomes 14. Previews and the pending tap are
        /// dropped, and the visible world, zoom text, legend and move marker are updated.
        /// </summary>
        private void HereMap_ZoomLevelChanged(object sender, Microsoft.Phone.Maps.Controls.MapZoomLevelChangedEventArgs e)
        {
            mOnTapOutsideCounter = 0;
            ShowWaypointPreview(null);
            ShowPositionInfo(null);
            App.MapProjection.View.Zoom = (int)HereMap.ZoomLevel;
            SetZoomLevelText(App.MapProjection.View.Zoom.ToString());
            App.MapProjection.CalcVisibleWorld();
            DrawMapLegend();
            if (App.TrackingManager.IsEditMode && App.TrackingManager.IsMoveMode)
            {
                ShowTrackMovePoint(TrackMovePoint, true);
            }
        }

        /// <summary>
        /// Copies the four info types into both panels and enables their pages. Page 1 needs at
        /// least one info panel and info type 1 or 2 set. Page 2 needs more than two panels and
        /// type 3 or 4 set.
        /// </summary>
        protected void InitInfoPanels()
        {
            InfoNavigationPanel.InfoPanelTypes[0] = App.MapOptions.InfoType1;
            InfoNavigationPanel.InfoPanelTypes[1] = App.MapOptions.InfoType2;
            InfoNavigationPanel.InfoPanelTypes[2] = App.MapOptions.InfoType3;
            InfoNavigationPanel.InfoPanelTypes[3] = App.MapOptions.InfoType4;
            InfoNavigationPanel.EnabledPages[InfoNavigationPanelPage.InfoPanelPage1] = 
                (App.MapOptions.NumberOfInfoPanels > 0 &&
                (App.MapOptions.InfoType1 != MapInfoType.None || App.MapOptions.InfoType2 != MapInfoType.None));
            InfoNavigationPanel.EnabledPages[InfoNavigationPanelPage.InfoPanelPage2] = 
                (App.MapOptions.NumberOfInfoPanels > 2 &&
                (App.MapOptions.InfoType3 != MapInfoType.None || App.MapOptions.InfoType4 != MapInfoType.None));
            InfoNavigationPanel.EnabledPages[InfoNavigationPanelPage.GPSCoordinatePage] = App.MapOptions.EnableInfoCoord;
            InfoNavigationPanel.EnabledPages[InfoNavigationPanelPage.EmptyPage] = App.MapOptions.EnableInfoEmpty;
            InfoNavigationPanel.InitInfoPanels(App.MapProjection.View);
            // The saved page is restored unless the panel count now rules it out. A saved page 2
            // with only 2 panels is not restored, and the panel keeps its current page.
            if ((App.CurrentInfoNavigationPanelPage == InfoNavigationPanelPage.InfoPanelPage1 && 
                App.MapOptions.NumberOfInfoPanels > 0) ||
                (App.CurrentInfoNavigationPanelPage == InfoNavigationPanelPage.InfoPanelPage2 &&
                App.MapOptions.NumberOfInfoPanels > 2) ||
                (App.CurrentInfoNavigationPanelPage != InfoNavigationPanelPage.InfoPanelPage1 &&
                App.CurrentInfoNavigationPanelPage != InfoNavigationPanelPage.InfoPanelPage2))
            {
                InfoNavigationPanel.VisiblePage = App.CurrentInfoNavigationPanelPage;
            }

            InfoNavigationPanel2.InfoPanelTypes[0] = App.MapOptions.InfoType1;
            InfoNavigationPanel2.InfoPanelTypes[1] = App.MapOptions.InfoType2;
            InfoNavigationPanel2.InfoPanelTypes[2] = App.MapOptions.InfoType3;
            InfoNavigationPanel2.InfoPanelTypes[3] = App.MapOptions.InfoType4;
            InfoNavigationPanel2.EnabledPages[InfoNavigationPanelPage.InfoPanelPage1] =
                (App.MapOptions.NumberOfInfoPanels > 0 &&
                (App.MapOptions.InfoType1 != MapInfoType.None || App.MapOptions.InfoType2 != MapInfoType.None));
            InfoNavigationPanel2.EnabledPages[InfoNavigationPanelPage.InfoPanelPage2] = 
                (App.MapOptions.NumberOfInfoPanels > 2 &&
                (App.MapOptions.InfoType3 != MapInfoType.None || App.MapOptions.InfoType4 != MapInfoType.None));
            InfoNavigationPanel2.EnabledPages[InfoNavigationPanelPage.GPSCoordinatePage] = App.MapOptions.EnableInfoCoord;
            InfoNavigationPanel2.EnabledPages[InfoNavigationPanelPage.EmptyPage] = App.MapOptions.EnableInfoEmpty;
            InfoNavigationPanel2.InitInfoPanels(App.MapProjection.View);
            if ((App.CurrentInfoNavigationPanelPage2 == InfoNavigationPanelPage.InfoPanelPage1 &&
                App.MapOptions.NumberOfInfoPanels > 0) ||
                (App.CurrentInfoNavigationPanelPage2 == InfoNavigationPanelPage.InfoPanelPage2 &&
                App.MapOptions.NumberOfInfoPanels > 2) ||
                (App.CurrentInfoNavigationPanelPage2 != InfoNavigationPanelPage.InfoPanelPage1 &&
                App.CurrentInfoNavigationPanelPage2 != InfoNavigationPanelPage.InfoPanelPage2))
            {
                InfoNavigationPanel2.VisiblePage = App.CurrentInfoNavigationPanelPage2;
            }
       }

        /// <summary>
        /// Refreshes both info panels from the view and the navigation statistics. The status-bar
        /// texts are only computed while the system tray is shown.
        /// </summary>
        protected void UpdateInfoPanels()
        {
            InfoNavigationPanel.UpdateInfoPanels(App.MapProjection.View);
            InfoNavigationPanel.UpdateNavigationInfo(App.TrackNavigation.Statistics);
            InfoNavigationPanel2.UpdateInfoPanels(App.MapProjection.View);
            InfoNavigationPanel2.UpdateNavigationInfo(App.TrackNavigation.Statistics);
            if (App.MapOptions.ShowSystemTray)
            {
                mInfoPanel.StatusDistance = MapInfoPanel.UpdateInfoText(MapInfoType.DistanceToTarget, 
                    App.MapProjection.View, true);
                mInfoPanel.StatusGPSAccuracy = MapInfoPanel.UpdateInfoText(MapInfoType.GPSAccuracy, 
                    App.MapProjection.View, true);
            }
        }

        /// <summary>
        /// Clears the application bar before leaving, and sets the force flag so the next waypoint
        /// update after returning applies the new filter.
        /// </summary>
        private void AppBarMenu_Filter(object sender, EventArgs e)
        {
            HideButtonsMenu();
            mForceWayPointManagerUpdate = true;
            NavigationService.Navigate(new Uri("/Pages/PageFilter.xaml", UriKind.Relative));
        }

        private void AppBarMenu_MapOptions(object sender, EventArgs e)
        {
            HideButtonsMenu();
            MapCodePrevious = App.MapCode;
            NavigationService.Navigate(new Uri("/Pages/PageMapOptions2.xaml?ForHereMap=true", UriKind.Relative));
        }

        /// <summary>
        /// Copies every geocache on the map into the download list and names the file "CachesMap "
        /// plus a four-digit year and two-digit month and day. With no caches it only shows a hint.
        /// </summary>
        private void AppBarMenu_SaveCaches(object sender, EventArgs e)
        {
            if (App.GeocachingManager.Count > 0)
            {
                App.MapWaypointsForDownload.Clear();
                foreach (MapWaypoint mwp in App.GeocachingManager)
                {
                    App.MapWaypointsForDownload.Add(mwp);
                }
                App.GPXFilenameForDownload = string.Format("CachesMap {0:0000}{1:00}{2:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                NavigationService.Navigate(new Uri("/Pages/PageDownloadCaches.xaml", UriKind.Relative));
            }
            else
            {
                MessageBox.Show(MyTrax.AppResources.String_no_caches_on_map, MyTrax.AppResources.String_Hint, MessageBoxButton.OK);
            }
        }

        private void AppBarButton_Tracks(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageTrackManager.xaml", UriKind.Relative));
        }

        private void AppBarButton_AddFav(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml", UriKind.Relative));
        }

        private void AppBarButton_Favs(object sender, EventArgs e)
        {
            HideButtonsMenu();
            NavigationService.Navigate(new Uri("/Pages/PageWaypoints2.xaml", UriKind.Relative));
        }

        private void AppBarButton_Layer(object sender, EventArgs e)
        {
            HideButtonsMenu();
            NavigationService.Navigate(new Uri("/Pages/PageLayerMapChoose.xaml", UriKind.Relative));
        }

        private void AppBarButton_Filter(object sender, EventArgs e)
        {
            HideButtonsMenu();
            mForceWayPointManagerUpdate = true;
            NavigationService.Navigate(new Uri("/Pages/PageFilter.xaml", UriKind.Relative));
        }

        private void AppBarButton_Search(object sender, EventArgs e)
        {
            HideButtonsMenu();
            App.SearchPageStartedByMap = true;
            NavigationService.Navigate(new Uri("/Pages/PageSearch2.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Cancels a target waypoint if there is one, and otherwise track navigation. Each needs
        /// confirmation.
        /// </summary>
        private void AppBarButton_StopGo(object sender, EventArgs e)
        {
            if (App.MapProjection.View.TargetWayPoint != null)
            {
                if (MessageBox.Show(MyTrax.AppResources.String_Want_cancel_target, 
                    MyTrax.AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    StopTarget();
                }
            }
            else if (App.TrackNavigation.ActiveTrack != null)
            {
                if (MessageBox.Show(MyTrax.AppResources.String_Want_cancel_Navigation, 
                    MyTrax.AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    StopNavigation();
                }
            }
        }

        private void AppBarMenu_MapFilter(object sender, EventArgs e)
        {
            HideButtonsMenu();
            NavigationService.Navigate(new Uri("/Pages/PageFilter.xaml", UriKind.Relative));
        }

        /// <summary>
        /// If the map was opened from the compass page, it goes back instead of stacking another
        /// monitor page. Otherwise it sets the one-shot RemoveBackStackEntry flag before
        /// navigating.
        /// </summary>
        private void AppBarMenu_Compass(object sender, EventArgs e)
        {
            if (App.IsComeFromCompass)
            {
                App.IsComeFromMap = false;
                NavigationService.GoBack();
            }
            else
            {
                App.IsComeFromMap = false;
                App.RemoveBackStackEntry = true;
                NavigationService.Navigate(new Uri("/Pages/PageMonitor.xaml", UriKind.Relative));
            }
        }

        private void AppBarMenu_Waypoints(object sender, EventArgs e)
        {
            App.IsComeFromWaypoints = true;
            NavigationService.Navigate(new Uri("/Pages/PageWaypoints2.xaml", UriKind.Relative));
        }

        private void HideButtonsMenu()
        {
            ApplicationBar.Buttons.Clear();
            ApplicationBar.MenuItems.Clear();
        }

        /// <summary>
        /// Changes the view's zoom and pushes it to the control. The control then raises
        /// ZoomLevelChanged, which reads the level back.
        /// </summary>
        private void ButtonZoomIn_Click(object sender, RoutedEventArgs e)
        {
            App.MapProjection.View.Zoom += 1;
            HereMap.ZoomLevel = (double)App.MapProjection.View.Zoom;
            SetZoomLevelText(App.MapProjection.View.Zoom.ToString());
            App.MapProjection.CalcVisibleWorld();
            DrawMapLegend();
            AutoHideButtons(false);
        }

        private void ButtonZoomOut_Click(object sender, RoutedEventArgs e)
        {
            App.MapProjection.View.Zoom -= 1;
            HereMap.ZoomLevel = (double)App.MapProjection.View.Zoom;
            SetZoomLevelText(App.MapProjection.View.Zoom.ToString());
            App.MapProjection.CalcVisibleWorld();
            DrawMapLegend();
            AutoHideButtons(false);
        }

        /// <summary>
        /// Writes the text into the main block and its four outline copies. Only non-empty text
        /// restarts the 2-tick expiry counter.
        /// </summary>
        protected void SetZoomLevelText(string text)
        {
            ZoomLevel.Text = text;
            ZoomLevelB1.Text = text;
            ZoomLevelB2.Text = text;
            ZoomLevelB3.Text = text;
            ZoomLevelB4.Text = text;
            if (text.Length > 0)
            {
                mZoomLevelTextCounter = 2;
            }
        }

        /// <summary>
        /// Re-applies the map options. When is_start_condition is true, the info canvas starts
        /// hidden. Forcing AutoHideButtons(false) shows the buttons even if the state flag already
        /// says they are shown.
        /// </summary>
        protected void AlignToMapOptions(bool is_start_condition = false)
        {
            CanvasZoomManual.Visibility = App.MapOptions.ZoomButtons ? Visibility.Visible : Visibility.Collapsed;
            ShowInfoCanvas(!is_start_condition);

            InitInfoPanels();

            AutoHideButtons(false, true);
            PositionButtons();

            ShowCopyright("Map copyright by Nokia HERE maps");
            ShowAppBar();
        }

        /// <summary>
        /// Stacks the right-hand buttons by moving a shared offset. A shown button moves every
        /// button after it up by 30 px. A hidden one lets them drop by its height minus 10. With
        /// every button shown, the record button sits at 590, refresh at 365, north at 255 and
        /// centre at 145.
        /// </summary>
        protected void PositionButtons()
        {
            mRightStackOffset = 0;
            int b = 30;
            mMinInMapButtonY = 800;

            bool show_zoom_buttons = (bool)App.MapOptions.ZoomButtons;
            bool show_refresh_button = !App.TrackingManager.IsEditMode && 
                NetworkInterface.GetIsNetworkAvailable();
            bool show_north_button = (bool)App.MapOptions.NorthArrow &&
                App.MapOptions.MapAlignment != MyTrax.Model.MapPresentation.MapAlignment.AlwaysNorth;
            // The centre-on-observer button only appears when the map is not following, GPS use is
            // on and the signal is stable.
            bool show_observer_button = !App.MapProjection.View.ObserverCenterMap && 
                (bool)App.MapOptions.GPSLocationServiceUse && App.IsGPSSignalStable;

            ShowZoom(show_zoom_buttons, b);
            if (!show_zoom_buttons)
            {
                mRightStackOffset += CanvasZoomManual.Height - 10d;
            }
            else
            {
                mRightStackOffset -= b;
            }

            // The record button appears while recording or paused, or always if the option says
            // so. It drops 34 px further when the application bar is hidden.
            ShowRecordButton(
                (App.TrackingManager.TrackingState == TrackingState.Recording || 
                App.TrackingManager.TrackingState == TrackingState.Paused || 
                (bool)App.MapOptions.RecordButtonInMapAlways), 
                mRightStackOffset + (App.MapOptions.MapAppBarHide ? 34 : 0));

            ShowRefreshButton(show_refresh_button, mRightStackOffset);
            if (!show_refresh_button)
            {
                mRightStackOffset += ButtonRefresh.Height - 10d;
            }
            else
            {
                mRightStackOffset -= b;
            }

            ShowNorthButton(show_north_button, mRightStackOffset);
            if (!show_north_button)
            {
                mRightStackOffset += ButtonCompass.Height - 10d;
            }
            else
            {
                mRightStackOffset -= b;
            }

            ShowCenterMapButton(show_observer_button, mRightStackOffset);
            mRightStackOffset -= b;

            ShowCrosshairs();

            if (!App.MapOptions.MapAppBarHide)
            {
                ApplicationBar.Mode = ApplicationBarMode.Default;
            }
        }

        protected double GetButtonOpacity()
        {
            if (!App.MapOptions.DarkButtons)
            {
                return App.MapOptions.LightButtonOpacity;
            }
            else 
            {
                return App.MapOptions.DarkButtonOpacity;
            }
        }

        /// <summary>
        /// Turns the map to north and blocks compass rotation for 80 compass ticks, about 4
        /// seconds, so it is not turned straight back.
        /// </summary>
        private void ButtonCompass_Click(object sender, RoutedEventArgs e)
        {
            App.MapProjection.View.MapRotation = 0;
            mCompassAvoidTime = 80;
            SetMapRotation();
            AutoHideButtons(false);
        }

        /// <summary>
        /// Turns follow mode back on. In observer-direction alignment MapRotation becomes 360 −
        /// heading, so a heading of 45 gives 315, and SetMapRotation later turns that into control
        /// heading 45.
        /// </summary>
        private void ButtonCenterObserver_Click(object sender, RoutedEventArgs e)
        {
            App.MapProjection.View.ObserverCenterMap = true;
            App.MapProjection.SetCenterPosition(App.MapProjection.View.ObserverPosition);
            if (App.MapOptions.MapAlignment == MyTrax.Model.MapPresentation.MapAlignment.ObserverDirection)
            {
                App.MapProjection.View.MapRotation = 360 - App.MapProjection.View.ObserverRotation;
            }

            SetMapOrigin(true);
            ShowCompass();
            ShowCompassView();
            PositionButtons();
            AutoHideButtons(false);
        }

        private void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            mDisableNextTap = true;
            UpdateWayPointManagers(true);
            AutoHideButtons(false);
        }

        /// <summary>
        /// Only raises a flag. The work runs in DoGPSPositionChanged on the next compass tick. The
        /// status handler below works the same way.
        /// </summary>
        private void App_GPSPositionChanged(object sender, EventArgs e)
        {
            mGPSPositionChanged = true;
        }

        private void App_GPSStatusChanged(object sender, EventArgs e)
        {
            mGPSStatusChanged = true;
        }

        /// <summary>
        /// Does nothing while the app runs in the background. Otherwise it checks whether the
        /// target has been reached, keeps the map on the observer in follow mode, moves the
        /// observer marker and the start of the target polyline, and refreshes the panels.
        /// </summary>
        protected void DoGPSPositionChanged()
        {
            if (App.RunningInBackground)
            {
                return;
            }

            // The target-reached check runs only once per target: IsTargetDistanceReachedOnce
            // stays set after the first hit. Confirming the optional message cancels the target.
            if (App.MapProjection.View.TargetWayPoint != null && App.MapOptions.TargetReachedDistance > 0 && !App.IsTargetDistanceReachedOnce)
            {
                double distance = App.MapProjection.View.TargetWayPoint.Distance(App.MapProjection.View.ObserverPosition, 
                    App.MapProjection.View.GPSHeight, App.MapOptions.FlatDistance);
                if (distance <= App.MapOptions.TargetReachedDistance)
                {
                    App.IsTargetDistanceReachedOnce = true;
                    if (App.MapOptions.ShowTargetReachedMessage)
                    {
                        if (MessageBox.Show(AppResources.String_Reached_Target, AppResources.String_Target_reached, 
                            MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            StopTarget();
                        }
                    }
                }
            }

            if (App.MapProjection.View.ObserverCenterMap)
            {
                App.MapProjection.SetCenterPosition(App.MapProjection.View.ObserverPosition);
                SetMapOrigin(true);
                if (App.MapOptions.MapAlignment == MyTrax.Model.MapPresentation.MapAlignment.ObserverDirection)
                {
                    App.MapProjection.View.MapRotation = 360 - App.MapProjection.View.ObserverRotation;
                }
                ShowCompass();
                ShowCompassView();
                SetMapRotation();
            }
            DrawObserver();

            if (App.MapProjection.View.TargetWayPoint != null && mTargetLine != null && mTargetLine.Path.Count > 0)
            {
                mTargetLine.Path[0] = new GeoCoordinate(App.MapProjection.View.ObserverPosition.Latitude, App.MapProjection.View.ObserverPosition.Longitude);
            }

            UpdateInfoPanels();
        }

        /// <summary>
        /// Repositions the buttons after a GPS status change, because the centre button depends on
        /// signal stability.
        /// </summary>
        protected void DoGPSStatusChanged()
        {
            if (App.RunningInBackground)
            {
                return;
            }
            PositionButtons();
        }

        /// <summary>
        /// Compass readings are ignored while a preview or position info is shown, so the map does
        /// not rotate under them.
        /// </summary>
        private void App_CompassValueChanged(object sender, EventArgs e)
        {
            if (!isPreviewVisible && PositionInfoClientPosition.X == 0)
            {
                mCompassHasChanged = true;
            }
        }

        /// <summary>
        /// Each tick applies at most one compass change, unless the avoid counter is running or the
        /// GPS signal is unstable. The heading comes from the averaged compass when it is enabled
        /// and supported, and otherwise from the observer's direction of travel.
        /// </summary>
        private void mCompassTimer_Tick(object sender, EventArgs e)
        {
            if (mCompassHasChanged)
            {
                mCompassHasChanged = false;
                if (mCompassAvoidTime == 0)
                {
                    if (App.IsGPSSignalStable)
                    {
                        double heading = 0;
                        if ((bool)(App.MapOptions.CompassEnabled && Microsoft.Devices.Sensors.Compass.IsSupported))
                        {
                            heading = App.CompassAverage.Mean;
                        }
                        else
                        {
                            heading = App.MapProjection.View.ObserverRotation;
                        }
                        App.MapProjection.View.CompassRotation = (double)heading;
                        // Only compass alignment in follow mode rotates the map itself. Then
                        // MapRotation becomes 360 − heading, and the ring is hidden because its
                        // screen position would now be stale.
                        if ((App.MapOptions.MapAlignment == MyTrax.Model.MapPresentation.MapAlignment.Compass) && App.MapProjection.View.ObserverCenterMap)
                        {
                            App.MapProjection.View.MapRotation = 360 - App.MapProjection.View.CompassRotation;
                            DrawRing(new PointD());
                        }
                        ShowCompass();
                        ShowCompassView();
                        SetMapRotation();
                    }
                }
            }
            if (mCompassAvoidTime > 0)
            {
                mCompassAvoidTime--;
            }

            // A counter of 1, set by a map mouse-up, runs OnTapOutside on this tick unless a pan
            // or zoom has reset it first.
            if (mOnTapOutsideCounter > 0)
            {
                mOnTapOutsideCounter--;
                if (mOnTapOutsideCounter == 0)
                {
                    OnTapOutside();
                }
            }

            if (mGPSPositionChanged)
            {
                mGPSPositionChanged = false;
                DoGPSPositionChanged();
            }

            if (mGPSStatusChanged)
            {
                mGPSStatusChanged = false;
                DoGPSStatusChanged();
            }
        }

        public void ShowCompass()
        {
            if (App.MapOptions.CenterCompass && App.MapProjection.View.ObserverCenterMap)
            {
                CompassCanvasCenter.Visibility = Visibility.Visible;
            }
            else 
            {
                CompassCanvasCenter.Visibility = Visibility.Collapsed;
            }
        }

        public void ShowCompassView()
        {
            if (App.MapOptions.ShowViewAngle && App.MapProjection.View.ObserverCenterMap)
            {
                CompassView.Visibility = Visibility.Visible;
            }
            else
            {
                CompassView.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Attaches the redraw handlers of the online and local waypoint sources.
        /// DelWayPointManagerEventHandlers removes exactly the same set.
        /// </summary>
        protected void AddWayPointManagerEventHandlers()
        {
            App.PanoramioManager.UpdateDone += new EventHandler<EventArgs>(PanoramioManager_UpdateDone);
            App.GPSiesManager.UpdateDone += new EventHandler<EventArgs>(GPSiesManager_UpdateDone);
            App.GPSiesManager.TrackLoaded += new EventHandler<EventArgs>(GPSiesManager_TrackLoaded);
            App.GeocachingManager.UpdateDone += new EventHandler<EventArgs>(GeocachingManager_UpdateDone);
            App.POIManager.UpdateDone += new EventHandler<EventArgs>(POIManager_UpdateDone);
            App.LocalFileWayPointManager.UpdateDone += new EventHandler<EventArgs>(LocalFileWayPointManager_UpdateDone);
        }

        protected void DelWayPointManagerEventHandlers()
        {
            App.PanoramioManager.UpdateDone -= new EventHandler<EventArgs>(PanoramioManager_UpdateDone);
            App.GPSiesManager.UpdateDone -= new EventHandler<EventArgs>(GPSiesManager_UpdateDone);
            App.GPSiesManager.TrackLoaded -= new EventHandler<EventArgs>(GPSiesManager_TrackLoaded);
            App.GeocachingManager.UpdateDone -= new EventHandler<EventArgs>(GeocachingManager_UpdateDone);
            App.POIManager.UpdateDone -= new EventHandler<EventArgs>(POIManager_UpdateDone);
            App.LocalFileWayPointManager.UpdateDone -= new EventHandler<EventArgs>(LocalFileWayPointManager_UpdateDone);
        }

        /// <summary>
        /// When the map did not move since the last tick, it syncs zoom and centre from the control
        /// and updates the waypoint sources offline. During a move it looks up the waypoint nearest
        /// the centre for quick info. isMoving is then reset, so the first still tick reloads.
        /// </summary>
        private void mUpdateTimer_Tick(object sender, EventArgs e)
        {
            if (!isMoving)
            {
                App.MapProjection.View.Zoom = (int)HereMap.ZoomLevel;
                App.MapProjection.View.MapWorldCenterPosition.Set(HereMap.Center.Longitude, HereMap.Center.Latitude);
                App.MapProjection.CalcVisibleWorld();
                UpdateWayPointManagers(false);
            }
            else if (App.MapOptions.ShowQuickInfo)
            {
                MapWaypoint mwp = GetNearestWaypoint(App.MapProjection.View.MapWorldCenterPosition);
                if (mwp != null)
                {
                    mNearestWaypointToCenter = mwp;
                    Point p1 = HereMap.ConvertGeoCoordinateToViewportPoint(HereMap.Center);
                    Point p2 = HereMap.ConvertGeoCoordinateToViewportPoint(new GeoCoordinate(mwp.Position.Latitude, mwp.Position.Longitude));
                    // The distance is measured in viewport pixels between the centre and the
                    // waypoint, so ShowQuickInfo can compare it with its 18 px limit.
                    mNearestWaypointToCenterDistance = Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
                    ShowQuickInfo();
                }
                else
                {
                    mNearestWaypointToCenter = null;
                    ShowQuickInfo();
                }
            }
            isMoving = false;
        }

        /// <summary>
        /// Updates the local file manager and the track and route waypoint filters for a bounding
        /// box. The box is drawn around center with App.NearbySearchRadius, or covers the visible
        /// world when center is null. With online set, the network sources are updated first.
        /// </summary>
        protected void UpdateWayPointManagers(bool online = false, PointD center = null)
        {
            if (online)
            {
                UpdateWaypointManagersOnline(center);
            }
            BoundingBox box = null;
            if (center != null)
            {
                box = new BoundingBox(center, App.NearbySearchRadius);
            }
            else
            {
                box = new BoundingBox(App.MapProjection.View.VisibleWorld);
            }
            if (App.LocalFileWayPointManager.IsEnabled)
            {
                App.LocalFileWayPointManager.Update(box, mForceWayPointManagerUpdate);
            }
            foreach (MyTrax.Model.Track.Track tr in App.TrackingManager.ActiveTracks)
            {
                // Active-track waypoints follow the current zoom and appear from zoom 16, and only
                // for tracks with ShowTrackPoints set.
                tr.Waypoints.Filter.ZoomLevel = App.MapProjection.View.Zoom;
                tr.Waypoints.Filter.IsEnabled = true;
                tr.Waypoints.Filter.ShowWaypoints = tr.ShowTrackPoints;
                tr.Waypoints.Filter.ZoomLevelVisibleFrom = 16;
                tr.Waypoints.Update(box, mForceWayPointManagerUpdate);
            }
            if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack)
            {
                // The edit track and route add ceil(MapScale) − 1 to the zoom: zoom 14 with
                // MapScale 1.3 gives 14 + 2 − 1 = 15. Edit-track points appear from 12 and route
                // points from 16.
                App.TrackingManager.EditTrack.Waypoints.Filter.ZoomLevel = App.MapProjection.View.Zoom + (int)Math.Ceiling(App.MapProjection.View.MapScale) - 1;
                App.TrackingManager.EditTrack.Waypoints.Filter.IsEnabled = true;
                App.TrackingManager.EditTrack.Waypoints.Filter.ShowWaypoints = true;
                App.TrackingManager.EditTrack.Waypoints.Filter.ZoomLevelVisibleFrom = 12;
                App.TrackingManager.EditTrack.Waypoints.Update(box, mForceWayPointManagerUpdate);
            }
            if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null)
            {
                App.RouteManager.ActiveRoute.Waypoints.Filter.ZoomLevel = App.MapProjection.View.Zoom + (int)Math.Ceiling(App.MapProjection.View.MapScale) - 1;
                App.RouteManager.ActiveRoute.Waypoints.Filter.IsEnabled = true;
                App.RouteManager.ActiveRoute.Waypoints.Filter.ShowWaypoints = true;
                App.RouteManager.ActiveRoute.Waypoints.Filter.ZoomLevelVisibleFrom = 16;
                App.RouteManager.ActiveRoute.Waypoints.Update(box, mForceWayPointManagerUpdate);
            }

            // The force flag lasts for one pass of updates only.
            mForceWayPointManagerUpdate = false;
        }

        /// <summary>
        /// Does nothing without a network. Each online source is limited to NearbySearchResults.
        /// GPSies only runs in the outdoor version, and geocaching only in the geocaching version
        /// with a non-empty access token.
        /// </summary>
        private void UpdateWaypointManagersOnline(PointD center = null)
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                BoundingBox box = null;
                if (center != null)
                {
                    box = new BoundingBox(center, App.NearbySearchRadius);
                }
                else
                {
                    box = new BoundingBox(App.MapProjection.View.VisibleWorld);
                }
                App.PanoramioManager.MaxResults = (int)App.NearbySearchResults;
                App.PanoramioManager.Update(box, false);
                App.POIManager.MaxResults = (int)App.NearbySearchResults;
                App.POIManager.Update(box, false);
                if (App.IsOutdoorVersion)
                {
                    App.GPSiesManager.MaxResults = (int)App.NearbySearchResults;
                    App.GPSiesManager.Update(box, false);
                }
                if (App.IsGeocachingVersion && App.GCLiveSettings.AccessToken.Length > 0)
                {
                    App.GeocachingManager.MaxResults = (int)App.NearbySearchResults;
                    App.GeocachingManager.Update(box, false);
                }
                PerformanceProgressBar.IsIndeterminate = true;
            }
        }

        private void LocalFileWayPointManager_LoadDone(object sender, EventArgs e)
        {
            mLabelStates.SetState("LOAD_WP", false);
            UpdateInfoVisibility();
        }

        private void LocalFileWayPointManager_LoadStart(object sender, EventArgs e)
        {
            mLabelStates.SetState("LOAD_WP", true);
            UpdateInfoVisibility();
        }

        /// <summary>
        /// Reads the first active state, then counts down VisibilityCounter once per call,
        /// deselecting every state once it reaches 0. A label shows only while a state is active
        /// and the counter is still above 0 after the decrement. With a counter of 3 the label
        /// shows for two calls, hides on the third, and all states are cleared on the fourth.
        /// </summary>
        protected void UpdateInfoVisibility()
        {
            string state = mLabelStates.GetFirstActiveState();
            if (mLabelStates.VisibilityCounter > 0)
            {
                mLabelStates.VisibilityCounter -= 1;
            }
            else
            {
                mLabelStates.DeselectAll();
            }
            if (state.Length > 0 && mLabelStates.VisibilityCounter > 0)
            {
                string label = mLabelStates.GetLabel(state);
                TextLoadWPBG1.Text = label;
                TextLoadWPBG2.Text = label;
                TextLoadWPBG3.Text = label;
                TextLoadWPBG4.Text = label;
                TextLoadWP.Text = label;
                LoadWPBG.Visibility = Visibility.Visible;
            }
            else
            {
                LoadWPBG.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each source's UpdateDone handler recalculates the busy indicator from a few sources and
        /// redraws that source only if it reports IsUpdated.
        /// </summary>
        private void PanoramioManager_UpdateDone(object sender, EventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = App.PanoramioManager.IsBusy || App.GeocachingManager.IsBusy;
            AddWayPointsToVisualTree(App.PanoramioManager, false);
        }

        private void GeocachingManager_UpdateDone(object sender, EventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = App.PanoramioManager.IsBusy || App.GeocachingManager.IsBusy || App.POIManager.IsBusy;
            // The application bar is rebuilt because the "save caches" menu item depends on the
            // geocache count.
            ShowAppBar();
            AddWayPointsToVisualTree(App.GeocachingManager, false);
        }

        private void GPSiesManager_UpdateDone(object sender, EventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = App.PanoramioManager.IsBusy || App.GPSiesManager.IsBusy || App.POIManager.IsBusy;
            AddWayPointsToVisualTree(App.GPSiesManager, false);
        }

        private void POIManager_UpdateDone(object sender, EventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = App.PanoramioManager.IsBusy || App.GPSiesManager.IsBusy || App.GeocachingManager.IsBusy;
            AddWayPointsToVisualTree(App.POIManager, false);
        }

        private void LocalFileWayPointManager_UpdateDone(object sender, EventArgs e)
        {
            AddWayPointsToVisualTree(App.LocalFileWayPointManager, false);
        }

        /// <summary>
        /// Opens the detail page for the exact runtime type, so a subtype that is not listed does
        /// nothing. read_only only reaches the normal detail page, as "True" or "False" in the
        /// query. A GPSies waypoint starts loading its track instead; the page opens from
        /// GPSiesManager_TrackLoaded.
        /// </summary>
        protected void ShowWayPointDetails(MapWaypoint wp, bool read_only = false)
        {
            if (wp == null)
                return;
            if (wp.GetType() == typeof(MapWaypoint))
            {
                App.CurrentWaypointForDetail = wp;
                NavigationService.Navigate(new Uri(string.Format("/Pages/PageDetailNormal.xaml?ReadOnly={0}", read_only), UriKind.Relative));
            }
            else if (wp.GetType() == typeof(TrackWayPoint))
            {
                App.CurrentWaypointForDetail = wp;
                NavigationService.Navigate(new Uri(string.Format("/Pages/PageDetailNormal.xaml?ReadOnly={0}", read_only), UriKind.Relative));
            }
            else if (wp.GetType() == typeof(PanoramioWayPoint))
            {
                App.CurrentWaypointForDetail = wp;
                NavigationService.Navigate(new Uri("/Pages/PageDetailPanoramio.xaml", UriKind.Relative));
            }
            else if (wp.GetType() == typeof(GeocacheWayPoint))
            {
                App.CurrentWaypointForDetail = wp;
                NavigationService.Navigate(new Uri("/Pages/PageDetailGeocache2.xaml", UriKind.Relative));
            }
            else if (wp.GetType() == typeof(GPSiesWaypoint))
            {
                App.GPSiesManager.Current = (GPSiesWaypoint)wp;
                LoadGPSiesTrack((GPSiesWaypoint)wp);
            }
            else if (wp.GetType() == typeof(POIWaypoint))
            {
                App.CurrentWaypointForDetail = wp;
                NavigationService.Navigate(new Uri("/Pages/PageDetailPOI.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// When Load returns true, the busy indicator and "LOAD_TRK" label show until
        /// GPSiesManager_TrackLoaded.
        /// </summary>
        private void LoadGPSiesTrack(GPSiesWaypoint wp)
        {
            if (App.GPSiesManager.Load(wp))
            {
                PerformanceProgressBar.IsIndeterminate = true;
                mLabelStates.SetState("LOAD_TRK", true);
                UpdateInfoVisibility();
            }
        }

        /// <summary>
        /// Makes the loaded track current, copies its loaded type into the statistics and opens the
        /// track details page.
        /// </summary>
        private void GPSiesManager_TrackLoaded(object sender, EventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            mLabelStates.SetState("LOAD_TRK", false);
            App.TrackingManager.CurrentTrack = App.GPSiesManager.LastLoadedTrack;
            App.TrackingManager.CurrentTrack.Statistics.Type = App.GPSiesManager.LoadedType;
            NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?DeleteTrackManagerPage=false", UriKind.Relative));
        }

        /// <summary>
        /// Always stores wp as the selected waypoint, null included. Null hides every preview,
        /// restores the night-mode overlay to 0.5 (or hides it) and hides the ring, keeping the old
        /// visible state in wasPreviewVisible.
        /// </summary>
        protected void ShowWaypointPreview(MapWaypoint wp)
        {
            App.MapProjection.View.SelectedWayPoint = wp;
            App.SelectedWaypointName = string.Empty;
            if (wp == null)
            {
                PreviewGeocache.Visibility = Visibility.Collapsed;
                PreviewWaypoint.Visibility = Visibility.Collapsed;
                PreviewPanoramio.Visibility = Visibility.Collapsed;
                PreviewPOI.Visibility = Visibility.Collapsed;
                PreviewTrackPoint.Visibility = Visibility.Collapsed;
                TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
                
                RectNightmode.Opacity = App.MapOptions.MapNightMode ? .5 : 0;
                RectNightmode.Visibility = App.MapOptions.MapNightMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                DrawRing(new PointD());
                wasPreviewVisible = isPreviewVisible;
                isPreviewVisible = false;
                return;
            }
            App.SelectedWaypointName = wp.Name;
            DrawRing(wp.Position);
            PointD client_pos = GetClientCoords(wp.Position);
            if (wp.GetType() == typeof(GeocacheWayPoint))
            {
                // The panel is placed to avoid the marker. Above y 430 it goes 400 px higher,
                // below y 370 it goes 80 px lower, and in between it stays at 50. So y = 500 gives
                // 100, y = 200 gives 280 and y = 400 gives 50.
                double top = 50;
                if (client_pos.Y > 430)
                {
                    top = client_pos.Y - 400;
                }
                else if (client_pos.Y < 370)
                {
                    top = client_pos.Y + 80;
                }
                PreviewGeocache.Margin = new Thickness(0, top, 0, 0);
                PreviewGeocache.ShowInfo((GeocacheWayPoint)wp);
                PreviewWaypoint.Visibility = Visibility.Collapsed;
                PreviewGeocache.Visibility = Visibility.Visible;
                PreviewPanoramio.Visibility = Visibility.Collapsed;
                PreviewPOI.Visibility = Visibility.Collapsed;
                PreviewTrackPoint.Visibility = Visibility.Collapsed;
                TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (wp.GetType() == typeof(TrackWayPoint))
            {
                double top = 50;
                if (client_pos.Y > 430)
                {
                    top = client_pos.Y - 400;
                }
                else if (client_pos.Y < 370)
                {
                    top = client_pos.Y + 80;
                }
                PreviewTrackPoint.Margin = new Thickness(0, top, 0, 0);
                PreviewTrackPoint.ShowInfo((TrackWayPoint)wp);
                PreviewWaypoint.Visibility = Visibility.Collapsed;
                PreviewGeocache.Visibility = Visibility.Collapsed;
                PreviewPanoramio.Visibility = Visibility.Collapsed;
                PreviewPOI.Visibility = Visibility.Collapsed;
                PreviewTrackPoint.Visibility = Visibility.Visible;
            }
            else if (wp.GetType() == typeof(PanoramioWayPoint))
            {
                double top = 50;
                if (client_pos.Y > 430)
                {
                    top = client_pos.Y - 400;
                }
                else if (client_pos.Y < 370)
                {
                    top = client_pos.Y + 80;
                }
                PreviewPanoramio.Margin = new Thickness(0, top, 0, 0);
                PreviewPanoramio.ShowInfo((PanoramioWayPoint)wp);
                PreviewWaypoint.Visibility = Visibility.Collapsed;
                PreviewGeocache.Visibility = Visibility.Collapsed;
                PreviewPanoramio.Visibility = Visibility.Visible;
                PreviewPOI.Visibility = Visibility.Collapsed;
                PreviewTrackPoint.Visibility = Visibility.Collapsed;
                TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (wp.GetType() == typeof(POIWaypoint))
            {
                double top = 50;
                if (client_pos.Y > 430)
                {
                    top = client_pos.Y - 400;
                }
                else if (client_pos.Y < 370)
                {
                    top = client_pos.Y + 80;
                }
                PreviewPOI.Margin = new Thickness(0, top, 0, 0);
                PreviewPOI.ShowInfo((POIWaypoint)wp);
                PreviewWaypoint.Visibility = Visibility.Collapsed;
                PreviewGeocache.Visibility = Visibility.Collapsed;
                PreviewPanoramio.Visibility = Visibility.Collapsed;
                PreviewPOI.Visibility = Visibility.Visible;
                PreviewTrackPoint.Visibility = Visibility.Collapsed;
                TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Generic waypoints use a base of 80 and a 310 px rise, so y = 500 gives 190.
                double top = 80;
                if (client_pos.Y > 430)
                {
                    top = client_pos.Y - 400 + 90;
                }
                else if (client_pos.Y < 370) 
                {
                    top = client_pos.Y + 80;
                }
                PreviewWaypoint.Margin = new Thickness(0, top, 0, 0);
                PreviewWaypoint.ShowInfo(wp);
                PreviewGeocache.Visibility = Visibility.Collapsed;
                PreviewWaypoint.Visibility = Visibility.Visible;
                PreviewPanoramio.Visibility = Visibility.Collapsed;
                PreviewPOI.Visibility = Visibility.Collapsed;
                PreviewTrackPoint.Visibility = Visibility.Collapsed;
                TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
            }

            // While a preview is open, the overlay dims the map at 0.3 opacity.
            RectNightmode.Opacity = .3;
            RectNightmode.Visibility = System.Windows.Visibility.Visible;
            isPreviewVisible = true;
            wasPreviewVisible = true;
        }

        /// <summary>
        /// Only the outdoor version has position info. A null point closes it: slots 1 and 2 get
        /// empty polylines and the target marker and polyline come back. A point opens the panel
        /// near it and draws both polylines.
        /// </summary>
        protected void ShowPositionInfo(PointD wp)
        {
            if (!App.IsOutdoorVersion)
                return;
            MapPositionInfo.ButtonIsPressed = false;
            ShowPositionInfoButtons(false);
            if (wp == null)
            {
                if (MapPositionInfo.Visibility != Visibility.Collapsed)
                {
                    MapPositionInfoIcon.Visibility = Visibility.Collapsed;
                    MapPositionInfo.Visibility = Visibility.Collapsed;
                    PositionInfoClientPosition.Set(0, 0);
                    if (HereMap.MapElements.Count > 2)
                    {
                        HereMap.MapElements[1] = new Microsoft.Phone.Maps.Controls.MapPolyline();
                        HereMap.MapElements[2] = new Microsoft.Phone.Maps.Controls.MapPolyline();
                    }
                    AddTargetWaypointAndLine();
                }
            }
            else
            {
                PointD pos = GetClientCoords(wp);
                double top = 50;
                double left = 0;
                // The panel goes above the point when it is below y 330, and below it otherwise.
                // It starts 30 px right of the point but never beyond x 200. A point at (120, 400)
                // gives left 150 and top 300.
                if (pos.Y > 330)
                {
                    top = pos.Y - 100;
                }
                else 
                {
                    top = pos.Y + 30;
                }
                left = (pos.X < 200) ? pos.X + 30 : 200;
                MapPositionInfo.Margin = new Thickness(left, top, 0, 0);
                MapWaypoint m = new MapWaypoint();
                m.Position.Set(wp);
                MapPositionInfo.ShowInfo(m);
                MapPositionInfo.Visibility = Visibility.Visible;

                // The icon is hidden when the point is more than 240 px outside the client area.
                // The panel stays shown.
                if (pos.X < -240 || pos.X > App.MapProjection.View.ClientWidth + 240 || 
                    pos.Y < -240 || pos.Y > App.MapProjection.View.ClientHeight + 240)
                {
                    MapPositionInfoIcon.Visibility = Visibility.Collapsed;
                }
                else 
                {
                    MapPositionInfoIcon.Margin = new Thickness(pos.X - 24, pos.Y - 24, 0, 0);
                    MapPositionInfoIcon.Visibility = Visibility.Visible;
                }
                PositionInfoWaypoint.Set(wp);
                PositionInfoClientPosition.Set(pos);
                AddPositionInfoLines();
            }
        }

        /// <summary>
        /// Puts the position-info buttons 69.5 px below the panel's top.
        /// </summary>
        protected void ShowPositionInfoButtons(bool visible)
        {
            if (visible)
            {
                MapPositionInfoButtons.Margin = new Thickness(MapPositionInfo.Margin.Left, 
                    MapPositionInfo.Margin.Top + 69.5, 0, 0);
                MapPositionInfoButtons.Visibility = Visibility.Visible;
            }
            else 
            {
                MapPositionInfoButtons.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Opens details for the target's parent waypoint, which can be the geocache that owns a
        /// stage.
        /// </summary>
        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            if (App.MapProjection.View.TargetWayPoint != null)
            {
                App.SelectedWaypointName = App.MapProjection.View.TargetWayPoint.Name;
                ShowWayPointDetails(App.GetParentOfWaypoint(App.MapProjection.View.TargetWayPoint));
                AutoHideButtons(false);
            }
        }

        /// <summary>
        /// Opens the log page only when the target belongs to a geocache.
        /// </summary>
        private void ButtonNote_Click(object sender, RoutedEventArgs e)
        {
            if (App.IsWaypointOfTypeGeocache(App.MapProjection.View.TargetWayPoint))
            {
                App.CurrentWaypointForDetail = App.GetParentOfWaypoint(App.MapProjection.View.TargetWayPoint);
                NavigationService.Navigate(new Uri("/Pages/PageGeocacheLog2.xaml", UriKind.Relative));
                AutoHideButtons(false);
            }
        }

        /// <summary>
        /// Opens read-only details of the waypoint nearest the centre, found by the quick-info
        /// lookup.
        /// </summary>
        private void WaypointDetails_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            App.SelectedWaypointName = mNearestWaypointToCenter.Name;
            ShowWayPointDetails(App.GetParentOfWaypoint(mNearestWaypointToCenter), true);
        }

        /// <summary>
        /// Clears the target, puts an empty polyline in slot 0, clears the target marker and stage
        /// markers, and rebuilds the application bar, since the cancel button depends on a target.
        /// </summary>
        protected void StopTarget()
        {
            App.UnselectTarget(true);

            SetDummyTrackForVisualTree();
            mTopMapLayer.Clear();
            DelWayPointsFromVisualTree(App.StageManager.MapLayer);
            ShowAppBar();
            InfoNavigationPanel.InitTargetPage(App.MapProjection.View);
            InfoNavigationPanel2.InitTargetPage(App.MapProjection.View);
            App.CurrentWaypointForDetail = null;
        }

        protected void StopNavigation()
        {
            // The route layer is emptied before the route reference is dropped, because afterwards
            // DelTracksFromVisualTree can no longer reach it.
            if (App.RouteManager.ActiveRoute != null)
            {
                DelWayPointsFromVisualTree(App.RouteManager.ActiveRoute.Waypoints.MapLayer);
                App.RouteManager.ActiveRoute = null;
            }
            App.StopNavigation();
            DelTracksFromVisualTree();
            AddTracksToVisualTree();
            ShowAppBar();
            InfoNavigationPanel.InitTargetPage(App.MapProjection.View);
            InfoNavigationPanel2.InitTargetPage(App.MapProjection.View);
        }

        /// <summary>
        /// A hold near a marker opens its preview. Otherwise it either starts adding a waypoint
        /// there, which has priority, or refreshes the online sources around the point. With both
        /// options off it does nothing.
        /// </summary>
        private void HereMap_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (!App.MapOptions.RefreshOnlineServicesOnTap && !App.MapOptions.AddWaypointOnTap)
                return;
            Point location = e.GetPosition(null);
            GeoCoordinate geo = HereMap.ConvertViewportPointToGeoCoordinate(location);
            // A null coordinate means the hold point is not on the map surface.
            if (geo == null)
            {
                MessageBox.Show(AppResources.String_to_infinity, AppResources.String_Add, MessageBoxButton.OK);
                return;
            }
            PointD p = new PointD(geo.Longitude, geo.Latitude);

            MapWaypoint nearest = GetNearestWaypoint(p);
            if (nearest != null)
            {
                geo = new GeoCoordinate(nearest.Position.Latitude, nearest.Position.Longitude);
                Point p2 = HereMap.ConvertGeoCoordinateToViewportPoint(geo);
                double distance = Math.Sqrt(Math.Pow(p2.X - location.X, 2) + Math.Pow(p2.Y - location.Y, 2));
                // A marker within 20 px of the hold point counts as held.
                if (distance < 20)
                {
                    ShowWaypointPreview(nearest);
                    return;
                }
            }
            if ((bool)App.MapOptions.AddWaypointOnTap)
            {
                App.PositionForAddWaypoint = p;
                if (App.MapProjection.View.TargetWayPoint != null)
                {
                    // When the target is a geocache or one of its stages, the geocache is first
                    // made a favorite. The new waypoint is then added as a stage of it, using the
                    // geocache code in the query.
                    if (App.MapProjection.View.TargetWayPoint.GetType() == typeof(GeocacheWayPoint) || 
                        App.StageManager[App.MapProjection.View.TargetWayPoint.Name] != null)
                    {
                        GeocacheWayPoint gwp = (GeocacheWayPoint)App.GetParentOfWaypoint(App.MapProjection.View.TargetWayPoint);
                        if (!App.IsWaypointFavorite(gwp))
                            App.CloneAndAddAsFavoriteWaypoint(gwp, true);
                        if (!App.IsWaypointFavorite(gwp))
                        {
                            MessageBox.Show(AppResources.String_Geocache_couldnt_added, AppResources.String_Hint, MessageBoxButton.OK);
                            return;
                        }
                        NavigationService.Navigate(
                            new Uri("/Pages/PageAddFavorite.xaml?AsStationOf=" + gwp.Code + 
                            "&NoTarget=true", UriKind.Relative));
                    }
                    else 
                    {
                        NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml", UriKind.Relative));
                    }
                }
                else 
                {
                    NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml", UriKind.Relative));
                }
            }
            else if ((bool)App.MapOptions.RefreshOnlineServicesOnTap)
            {
                UpdateWayPointManagers(true, p);
            }
        }

        /// <summary>
        /// Finds the nearest waypoint across every enabled source, then the track and route
        /// waypoints. The comparison uses &lt;=, so a later source wins a tie. The target is
        /// checked last and also wins ties.
        /// </summary>
        protected MapWaypoint GetNearestWaypoint(PointD point)
        {
            MapWaypoint nearest = null;
            if (App.MapOptions.ShowFavorites)
            {
                nearest = GetNearestWaypoint(App.MapWaypointFavorites, nearest, point);
            }
            if (App.PanoramioManager.IsEnabled)
            {
                nearest = GetNearestWaypoint(App.PanoramioManager, nearest, point);
            }
            if (App.GeocachingManager.IsEnabled)
            {
                nearest = GetNearestWaypoint(App.GeocachingManager, nearest, point);
            }
            if (App.POIManager.IsEnabled)
            {
                nearest = GetNearestWaypoint(App.POIManager, nearest, point);
            }
            if (App.GPSiesManager.IsEnabled)
            {
                nearest = GetNearestWaypoint(App.GPSiesManager, nearest, point);
            }
            // Local file waypoints only count when their layer has markers, so waypoints hidden by
            // the zoom limit are not picked.
            if (App.LocalFileWayPointManager.IsEnabled && App.LocalFileWayPointManager.MapLayer.Count > 0)
            {
                nearest = GetNearestWaypoint(App.LocalFileWayPointManager, nearest, point);
            }
            if (App.StageManager.Count > 0)
            {
                nearest = GetNearestWaypoint(App.StageManager, nearest, point);
            }
            foreach (Track tr in App.TrackingManager.ActiveTracks)
            {
                nearest = GetNearestWaypoint(tr.Waypoints, nearest, point);
            }
            if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null)
            {
                nearest = GetNearestWaypoint(App.RouteManager.ActiveRoute.Waypoints, nearest, point);
            }
            if (App.MapProjection.View.TargetWayPoint != null)
            {
                if (nearest != null)
                {
                    double dist_target = App.MapProjection.View.TargetWayPoint.Distance(point, 0, true);
                    if (dist_target <= nearest.Distance(point, 0, true))
                    {
                        return App.MapProjection.View.TargetWayPoint;
                    }
                }
                else 
                {
                    nearest = App.MapProjection.View.TargetWayPoint;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Returns nearest_wp unchanged for an empty collection. With no starting waypoint, the
        /// limit of 1,000,000 lets any waypoint in range win. Distances use height 0 and flat mode.
        /// </summary>
        protected MapWaypoint GetNearestWaypoint(MapWaypoints wps, MapWaypoint nearest_wp, PointD center)
        {
            double dist1 = 1000000;
            if (nearest_wp != null)
            {
                dist1 = nearest_wp.Distance(center, 0, true);
            }
            double dist2;
            foreach (MapWaypoint mwp in wps)
            {
                dist2 = mwp.Distance(center, 0, true);
                if (dist2 <= dist1)
                {
                    dist1 = dist2;
                    nearest_wp = mwp;
                }
            }
            return nearest_wp;
        }

        /// <summary>
        /// Saves whether the buttons were hidden before this touch, then shows them. OnTapOutside
        /// uses the saved value so that a first tap only reveals the buttons.
        /// </summary>
        private void HereMap_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            isTouch = true;
            isImageHit = false;
            mAutoHideButtons_WasActive = mAutoHideButtons_Active;
            AutoHideButtons(false);
            ShowInfoCanvas(false);
        }

        /// <summary>
        /// In edit mode the tap becomes a move target, an appended point, or an edit start. Outside
        /// edit mode a tap on empty map closes the preview and schedules OnTapOutside for the next
        /// compass tick.
        /// </summary>
        private void HereMap_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            isTouch = false;
            if (App.TrackingManager.IsEditMode)
            {
                GeoCoordinate p = HereMap.ConvertViewportPointToGeoCoordinate(e.GetPosition(null));
                PointD world = new PointD(p.Longitude, p.Latitude);
                if (!isImageHit)
                {
                    DrawRing(null);
                }
                if (App.TrackingManager.IsMoveMode)
                {
                    ShowTrackMovePoint(world, true);
                    this.TrackEditor.Message.Text = App.CoordFormat.GetConverted(TrackMovePoint);
                }
                else if (App.TrackingManager.IsAddMode)
                {
                    // A new track whose two points lie less than 1 m apart has its second point
                    // moved instead of gaining a point. That is the pair
                    // MapPositionInfoButtons_AddTrackButtonPressed creates for a far-away start.
                    if (App.TrackingManager.EditTrack.Path[0].Points.Count == 2 && 
                        App.TrackingManager.EditTrack.Path[0].Points[0].Position.DistanceMeters(App.TrackingManager.EditTrack.Path[0].Points[1].Position) < 1)
                    {
                        App.TrackingManager.EditTrack.Path[0].Points[1].Position.Set(world);
                    }
                    else 
                    {
                        App.TrackingManager.EditTrack.AddPoint(TrackMoveWayPoint.PointIndex, world);
                    }
                    AcceptTrackChanges(true);
                    // The new last point becomes the anchor, so each further tap appends after it.
                    TrackMoveWayPoint = (TrackWayPoint)App.TrackingManager.EditTrack.Waypoints.AllWayPoints[(int)App.TrackingManager.EditTrack.Statistics.Points - 1];
                    TrackEditor.Message.Text = AppResources.String_Track_Add_Mode;
                    TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);
                }
                else
                {
                    // The point edit buttons only appear when the tap hit a marker of the edited
                    // track.
                    StartTrackEditMode(App.TrackingManager.EditTrack, world, isImageHit);
                }
            }
            else 
            {
                if (!isImageHit)
                {
                    mOnTapOutsideCounter = 1;
                    mLastTapPosition = e.GetPosition(null);
                    ShowWaypointPreview(null);
                }
            }
        }

        /// <summary>
        /// Opens or closes position info for a tap on empty map, in the outdoor version only. It
        /// acts only when the buttons were already visible and no preview was just closed. A tap
        /// more than 50 away from the open info, or any tap while a preview shows, closes it;
        /// otherwise the info opens at the tap.
        /// </summary>
        private void OnTapOutside()
        {
            if (!App.IsOutdoorVersion)
                return;

            if (!mAutoHideButtons_WasActive && !wasPreviewVisible)
            {
                Point p = mLastTapPosition;
                GeoCoordinate geo = HereMap.ConvertViewportPointToGeoCoordinate(p);
                PointD client_coords = new PointD();
                client_coords.Set(p.X, p.Y);
                if ((client_coords.Distance(PositionInfoClientPosition) > 50 && PositionInfoClientPosition.X > 0) || isPreviewVisible)
                {
                    ShowPositionInfo(null);
                }
                else
                {
                    ShowPositionInfo(new PointD(geo.Longitude, geo.Latitude));
                }
                PositionInfoClientPosition.Set(client_coords);
            }
            wasPreviewVisible = false;
        }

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

        /// <summary>
        /// Info opens details for the parent waypoint and closes the preview. Go opens the go menu
        /// for the selected waypoint.
        /// </summary>
        private void PreviewGeneric_ButtonPressed(object sender, PreviewButtonEventArgs e)
        {
            if (e.Button == PreviewButton.Info)
            {
                if (App.MapProjection.View.SelectedWayPoint != null)
                {
                    ShowWayPointDetails(App.GetParentOfWaypoint(App.MapProjection.View.SelectedWayPoint));
                    ShowWaypointPreview(null);
                }
            }
            else if (e.Button == PreviewButton.Go)
            {
                GoMenuFadeIn();
            }
        }

        /// <summary>
        /// Track-point actions need the outdoor version. Edit on a track other than the one being
        /// edited leaves edit mode, with the usual save prompt, instead of switching tracks.
        /// </summary>
        private void PreviewTrackPoint_ButtonPressed(object sender, PreviewTrackPointEventArgs e)
        {
            if (!App.IsOutdoorVersion)
            {
                MessageBox.Show(AppResources.String_OutdoorInApp_Message, AppResources.String_Outdoor_feature, MessageBoxButton.OK);
                return;
            }

            if (e.Button == PreviewTrackPointButton.Info)
            {
                if (App.MapProjection.View.SelectedWayPoint != null)
                {
                    TrackWayPoint twp = (TrackWayPoint)App.MapProjection.View.SelectedWayPoint;
                    App.TrackingManager.CurrentTrack = twp.Track;
                    NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml", UriKind.Relative));
                }
                ShowWaypointPreview(null);
            }
            else if (e.Button == PreviewTrackPointButton.Edit)
            {
                if (App.MapProjection.View.SelectedWayPoint != null)
                {
                    TrackWayPoint twp = (TrackWayPoint)App.MapProjection.View.SelectedWayPoint;
                    if (App.TrackingManager.IsEditMode && App.TrackingManager.EditTrack != twp.Track)
                    {
                        ShowWaypointPreview(null);
                        CancelTrackEditMode();
                    }
                    else 
                    {
                        ShowWaypointPreview(null);
                        App.MapProjection.View.SelectedWayPoint = twp;
                        DrawRing(twp.Position);
                        TrackMoveWayPoint = twp;
                        StartTrackEditMode(twp.Track, twp.Position);
                        TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);
                    }
                }
            }
            else if (e.Button == PreviewTrackPointButton.Go)
            {
                GoMenuFadeIn();
            }
        }

        private void ButtonPlay_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?ShowRecord=true", UriKind.Relative));
        }

        /// <summary>
        /// The fill is red while recording and black otherwise. The top is 620 plus the offset from
        /// PositionButtons.
        /// </summary>
        private void ShowRecordButton(bool show, double offset)
        {
            PlayCircle.Opacity = GetButtonOpacity();
            PlayCircle.Fill = new SolidColorBrush(App.TrackingManager.TrackingState == TrackingState.Recording ? 
                Colors.Red : Colors.Black);

            CanvasButtonPlay.Visibility = show ? 
                Visibility.Visible : Visibility.Collapsed;
            CanvasButtonPlay.Margin = new Thickness(CanvasButtonPlay.Margin.Left, 620 + offset, 0, 0);
        }        

        /// <summary>
        /// A pressed info panel shows its buttons. A second press, which clears ButtonIsPressed,
        /// closes the panel.
        /// </summary>
        private void MapPositionInfo_ButtonPressed(object sender, EventArgs e)
        {
            mLastMapTouch = DateTime.Now;
            if (MapPositionInfo.ButtonIsPressed)
            {
                ShowPositionInfoButtons(true);
            }
            else 
            {
                ShowPositionInfo(null);
            }
        }

        /// <summary>
        /// A fresh waypoint at the tapped point is stored in App.PositionInfoWaypoint for the
        /// detail page to read.
        /// </summary>
        private void MapPositionInfoButtons_InfoButtonPressed(object sender, EventArgs e)
        {
            App.PositionInfoWaypoint = new MyTrax.Model.WayPoint.MapWaypoint();
            App.PositionInfoWaypoint.Position.Set(PositionInfoWaypoint);
            ShowPositionInfo(null);
            ShowWayPointDetails(App.PositionInfoWaypoint);
        }

        private void MapPositionInfoButtons_AddWaypointButtonPressed(object sender, EventArgs e)
        {
            App.PositionInfoWaypoint = new MyTrax.Model.WayPoint.MapWaypoint();
            App.PositionInfoWaypoint.Position.Set(PositionInfoWaypoint);
            ShowPositionInfo(null);
            // Trial mode allows at most 5 favorites.
            if (App.IsTrialMode && App.MapWaypointFavorites.Count >= 5)
            {
                MessageBox.Show(AppResources.String_Trial_Favorites_Limit, AppResources.String_Trial_Mode, MessageBoxButton.OK);
            }
            else 
            {
                App.PositionForAddWaypoint = new PointD(App.PositionInfoWaypoint.Position.X, App.PositionInfoWaypoint.Position.Y);
                NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml?NoTarget=true&KeepMapPosition=true", UriKind.Relative));
            }
        }

        /// <summary>
        /// Builds a temporary "WP" waypoint of the "Target" type at the tapped point and selects
        /// it, because the go menu works on SelectedWayPoint.
        /// </summary>
        private void MapPositionInfoButtons_GoButtonPressed(object sender, EventArgs e)
        {
            MapWaypoint target = new MyTrax.Model.WayPoint.MapWaypoint();
            target.Name = "WP";
            target.Position.Set(PositionInfoWaypoint);
            target.WayPointType = App.WayPointTypes.GetType("Target", true);
            App.MapProjection.View.SelectedWayPoint = target;
            GoMenuFadeIn(); 
        }

        private void ShowTrackEditMode()
        {
            TrackEditor.Visibility = App.TrackingManager.IsEditMode ? Visibility.Visible : Visibility.Collapsed;
            ShowTrackEditModeMessage();
            PositionButtons();
        }

        /// <summary>
        /// Enters edit mode for tr and shows the editor. With show_edit_buttons set, the point
        /// buttons go above the point below y 330 (y − 120) and below it otherwise (y + 50), at
        /// most x 140 from the left.
        /// </summary>
        private void StartTrackEditMode(Track tr, PointD pos, bool show_edit_buttons = true)
        {
            App.TrackingManager.IsEditMode = true;
            App.TrackingManager.EditTrack = tr;
            TrackEditor.ShowInfo(App.TrackingManager.EditTrack);
            ShowTrackEditMode();

            if (show_edit_buttons)
            {
                PointD client = GetClientCoords(pos);
                double top = 50;
                if (client.Y > 330)
                {
                    top = client.Y - 120;
                }
                else 
                {
                    top = client.Y + 50;
                }
                TrackPointEditButtons.Margin = new Thickness((client.X < 140) ? client.X + 30 : 140, top, 0, 0);
                TrackPointEditButtons.Visibility = System.Windows.Visibility.Visible;
                TrackEditor.Message.Text = App.CoordFormat.GetConverted(pos);
            }
            else 
            {
                TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
            }
            
            PreviewTrackPoint.Visibility = System.Windows.Visibility.Collapsed;
            
            ShowAppBar();
        }

        /// <summary>
        /// Leaves edit mode. A changed existing track is saved without asking. A changed new track
        /// prompts for saving under a unique name, unless it is still the untouched two-point pair
        /// under 1 m long.
        /// </summary>
        private void CancelTrackEditMode()
        {
            if (App.TrackingManager.IsChanged && App.TrackingManager.IsEditMode)
            {
                if (App.TrackingManager.IsNewTrack)
                {
                    if (App.TrackingManager.EditTrack.Statistics.Points != 2 || 
                        App.TrackingManager.EditTrack.Path[0].Points[0].Position.DistanceMeters(App.TrackingManager.EditTrack.Path[0].Points[1].Position) >= 1)
                    {
                        if (MessageBox.Show(AppResources.String_Save_Track, AppResources.String_Save, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            string name = App.TrackingManager.GetUniqueName(AppResources.String_MyTrack);
                            App.TrackingManager.EditTrack.Name = name;
                            App.TrackingManager.SaveTrack(App.TrackingManager.EditTrack, false);
                            App.TrackingManager.ActivateTrack(App.TrackingManager.EditTrack);
                        }
                    }
                }
                else 
                {
                    App.TrackingManager.SaveTrack(App.TrackingManager.EditTrack, false);
                }
            }
            // While IsNewTrack is still true, the edit track's layer and handler are removed. An
            // existing track instead gets its waypoints rebuilt.
            if (App.TrackingManager.IsNewTrack) 
            {
                DelTracksFromVisualTree();
                App.TrackingManager.EditTrack.Waypoints.UpdateDone -= new EventHandler<EventArgs>(Waypoints_UpdateDone);
            }
            else 
            {
                App.TrackingManager.EditTrack.PopulateWaypoints(App.WayPointTypes);
            }
            // If the edited track is being navigated, navigation is reset to its new points.
            if (App.TrackingManager.EditTrack == App.TrackNavigation.ActiveTrack)
            {
                App.TrackNavigation.Initialize();
            }
            App.TrackingManager.EditTrack = null;
            App.TrackingManager.IsEditMode = false;
            App.TrackingManager.IsMoveMode = false;
            App.TrackingManager.IsAddMode = false;
            ShowWaypointPreview(null);
            ShowTrackEditMode();
            // IsNewTrack is cleared before the redraw, so the discarded track is not drawn again
            // as an edit track.
            if (App.TrackingManager.IsNewTrack)
            {
                App.TrackingManager.IsNewTrack = false;
                AddTracksToVisualTree();
            }
            ShowAppBar();
        }

        /// <summary>
        /// Null hides the move markers. Otherwise the point marker and, optionally, the drag circle
        /// are placed over it, or both are hidden when it is more than 240 px off-screen. The world
        /// and client positions are stored either way.
        /// </summary>
        protected void ShowTrackMovePoint(PointD wp, bool show_move_circle = false)
        {
            if (wp == null)
            {
                HideTrackPointMove();
                return;
            }
            PointD pos = GetClientCoords(wp);
            if (pos.X < -240 || pos.X > App.MapProjection.View.ClientWidth + 240 ||
                pos.Y < -240 || pos.Y > App.MapProjection.View.ClientHeight + 240)
            {
                HideTrackPointMove();
            }
            else
            {
                TrackPositionInfo.Margin = new Thickness(pos.X - 24, pos.Y - 24, 0, 0);
                TrackPositionInfo.Visibility = Visibility.Visible;
                ((CompositeTransform)TrackPositionInfo.RenderTransform).TranslateX = 0;
                ((CompositeTransform)TrackPositionInfo.RenderTransform).TranslateY = 0;
                if (show_move_circle)
                {
                    TrackMoveInfoIcon.Margin = new Thickness(pos.X - 100, pos.Y - 100, 0, 0);
                    TrackMoveInfoIcon.Visibility = Visibility.Visible;
                    ((CompositeTransform)TrackMoveInfoIcon.RenderTransform).TranslateX = 0;
                    ((CompositeTransform)TrackMoveInfoIcon.RenderTransform).TranslateY = 0;
                }
                else
                {
                    TrackMoveInfoIcon.Visibility = Visibility.Collapsed;
                }
            }
            TrackMovePoint.Set(wp);
            TrackMovePointClientPosition.Set(pos);
            mLastMapTouch = DateTime.Now;
        }

        private void HideTrackPointMove()
        {
            TrackPositionInfo.Visibility = Visibility.Collapsed;
            TrackMoveInfoIcon.Visibility = Visibility.Collapsed;
        }

        private void TrackEditor_ButtonPressed(object sender, TrackEditorButtonEventArgs e)
        {
            if (e.Button == TrackEditorButton.Cancel)
            {
                TrackEditor_Cancel(null, null);
            }
            else if (e.Button == TrackEditorButton.Accept)
            {
                TrackEditor_Accept(null, null);
            }
            else if (e.Button == TrackEditorButton.Speak)
            {
                // Speak cycles the point's maneuver: none, then TurnType 0 up to 7, then none
                // again. Waypoints are rebuilt whenever a maneuver is added or removed, and each
                // new turn text is spoken.
                TrackPoint tp = App.TrackingManager.EditTrack.GetPoint(TrackMoveWayPoint.PointIndex);
                if (tp.Maneuver == null)
                {
                    tp.Maneuver = new MyTrax.Model.Route.Maneuver();
                    tp.Maneuver.TurnType = 0;
                    App.TrackingManager.EditTrack.PopulateWaypoints(App.WayPointTypes);
                }
                else if (tp.Maneuver.TurnType < 7)
                {
                    tp.Maneuver.TurnType = tp.Maneuver.TurnType + 1;
                }
                else 
                {
                    tp.Maneuver = null;
                    App.TrackingManager.EditTrack.PopulateWaypoints(App.WayPointTypes);
                }
                TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);
                if (tp.Maneuver != null)
                {
                    tp.Maneuver.Narrative = TrackNavigation.GetManeuverText(tp.Maneuver);
                    App.Speech(tp.Maneuver.Narrative, true);
                }
                App.TrackingManager.IsChanged = true;
            }
        }

        /// <summary>
        /// Leaves only move mode when it is active, and otherwise ends track editing.
        /// </summary>
        private void TrackEditor_Cancel(object sender, EventArgs e)
        {
            if (App.TrackingManager.IsMoveMode)
            {
                App.TrackingManager.IsMoveMode = false;
                ShowTrackMovePoint(null, false);
            }
            else 
            {
                CancelTrackEditMode();
            }
        }

        /// <summary>
        /// Writes the chosen position into both the track point and its waypoint. Waypoints are
        /// only rebuilt for a new track.
        /// </summary>
        private void TrackEditor_Accept(object sender, EventArgs e)
        {
            if (App.TrackingManager.IsMoveMode && TrackMoveWayPoint != null)
            {
                App.TrackingManager.IsMoveMode = false;
                TrackPoint tp = App.TrackingManager.EditTrack.GetPoint(TrackMoveWayPoint.PointIndex);
                tp.Position.Set(TrackMovePoint);
                TrackMoveWayPoint.Position.Set(TrackMovePoint);
                TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);
                AcceptTrackChanges(App.TrackingManager.IsNewTrack);
                ShowTrackMovePoint(null, false);
                ShowAppBar();
            }
        }

        /// <summary>
        /// Acts on the selected track waypoint. Add on the last point switches to add mode, so map
        /// taps append. On any other point, Track.AddPoint inserts one at that index.
        /// </summary>
        private void TrackPointEditButtons_ButtonPressed(object sender, TrackEditorButtonEventArgs e)
        {
            TrackWayPoint twp = (TrackWayPoint)App.MapProjection.View.SelectedWayPoint;
            if (twp == null)
                return;

            DrawRing(null);
            if (e.Button == TrackEditorButton.Delete)
            {
                App.TrackingManager.EditTrack.DeletePoint(twp.PointIndex);
                AcceptTrackChanges(true);
            }
            else if (e.Button == TrackEditorButton.Add)
            {
                if (twp.PointIndex == twp.Track.Statistics.Points - 1)
                {
                    App.TrackingManager.IsAddMode = true;
                    TrackEditor.Message.Text = AppResources.String_Track_Add_Mode;
                    TrackMoveWayPoint = twp;
                    TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);
                    TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    App.TrackingManager.EditTrack.AddPoint(twp.PointIndex);
                    AcceptTrackChanges(true);
                }
                TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, twp.PointIndex);
            }
            else if (e.Button == TrackEditorButton.Info)
            {
                TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
                ShowWayPointDetails(twp);
            }
            else if (e.Button == TrackEditorButton.Move)
            {
                TrackEditor.Message.Text = AppResources.String_Move_point;
                TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, twp.PointIndex);
                App.TrackingManager.IsMoveMode = true;
                TrackMoveWayPoint = twp;
                ShowTrackMovePoint(twp.Position, true);
                TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
                ShowAppBar();
            }
        }

        /// <summary>
        /// After any edit: statistics are recalculated, waypoints rebuilt if the count changed,
        /// filters reapplied and all tracks redrawn.
        /// </summary>
        private void AcceptTrackChanges(bool count_changed = false)
        {
            ShowWaypointPreview(null);
            App.TrackingManager.IsChanged = true;
            App.TrackingManager.EditTrack.Statistics.Calculate(App.TrackingManager.EditTrack);
            if (count_changed) 
            {
                App.TrackingManager.EditTrack.PopulateWaypoints(App.WayPointTypes);
            }
            UpdateWayPointManagers();
            DelTracksFromVisualTree();
            AddTracksToVisualTree();
            TrackEditor.ShowInfo(App.TrackingManager.EditTrack);
            TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
            ShowTrackEditModeMessage();
        }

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
                    // Below zoom 16 the editor asks the user to zoom in, the level from which
                    // track points appear.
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

        /// <summary>
        /// Starts a new two-point track. Within 1000 m of the observer it runs from the observer to
        /// the chosen point. Farther away both points sit on the chosen point, and the first
        /// add-mode tap moves the second point.
        /// </summary>
        private void MapPositionInfoButtons_AddTrackButtonPressed(object sender, EventArgs e)
        {
            Track track = new Track();
            if (App.MapProjection.View.ObserverPosition.DistanceMeters(PositionInfoWaypoint) > 1000)
            {
                track.AddPoint(new PointD(PositionInfoWaypoint), .0);
                track.AddPoint(new PointD(PositionInfoWaypoint), .0);
            }
            else 
            {
                track.AddPoint(new PointD(App.MapProjection.View.ObserverPosition), .0);
                track.AddPoint(new PointD(PositionInfoWaypoint), .0);
            }
            // Edit state is set before UpdateWayPointManagers, so the new track's waypoint filter
            // is applied. The second waypoint becomes the anchor for taps.
            App.TrackingManager.IsAddMode = true;
            App.TrackingManager.IsNewTrack = true;
            App.TrackingManager.EditTrack = track;
            track.Statistics.Calculate(track);
            track.PopulateWaypoints(App.WayPointTypes);
            UpdateWayPointManagers();

            App.MapProjection.View.SelectedWayPoint = track.Waypoints.AllWayPoints[1];
            TrackMoveWayPoint = (TrackWayPoint)App.MapProjection.View.SelectedWayPoint;
            TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);
            StartTrackEditMode(track, PositionInfoWaypoint, false);
            DelTracksFromVisualTree();
            AddTracksToVisualTree();
            ShowPositionInfo(null);
            ShowAppBar();
        }

        private void TrackMoveInfoIcon_ManipulationStarted(object sender, System.Windows.Input.ManipulationStartedEventArgs e)
        {
        }

        /// <summary>
        /// Adds the drag delta to the stored client position and converts the sum back to a world
        /// point. Dragging therefore moves the point relative to where it was last drawn.
        /// </summary>
        private void TrackMoveInfoIcon_ManipulationDelta(object sender, System.Windows.Input.ManipulationDeltaEventArgs e)
        {
            TrackMovePointClientPosition.X += e.DeltaManipulation.Translation.X;
            TrackMovePointClientPosition.Y += e.DeltaManipulation.Translation.Y;
            GeoCoordinate p = HereMap.ConvertViewportPointToGeoCoordinate(new Point(TrackMovePointClientPosition.X, TrackMovePointClientPosition.Y));
            PointD world = new PointD(p.Longitude, p.Latitude);
            ShowTrackMovePoint(world, true);
        }

        private void TrackMoveInfoIcon_ManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Runs the go-menu choice for the selected waypoint, then closes the preview and position
        /// info.
        /// </summary>
        private void GoMenu_MenuSelected(object sender, GoMenuEventArgs e)
        {
            if (e.MenuItem == GoMenuItem.GoLinear || e.MenuItem == GoMenuItem.Compass)
            {
                // The owning geocache is looked up before StopTarget, and the new target is a
                // clone of the selected waypoint.
                MapWaypoint wpp = App.GetParentOfWaypoint(App.MapProjection.View.SelectedWayPoint);
                GeocacheWayPoint gwp = null;
                if (wpp != null && wpp.GetType() == typeof(GeocacheWayPoint))
                {
                    gwp = (GeocacheWayPoint)wpp;
                }
                StopTarget();
                App.SetTarget(App.MapProjection.View.SelectedWayPoint.Clone(), gwp);
                AddTargetWaypointAndLine();
                if (App.StageManager.Count > 0)
                {
                    AddWayPointsToVisualTree(App.StageManager, false);
                }
                AlignToMapOptions();
                InfoNavigationPanel.InitTargetPage(App.MapProjection.View);
                InfoNavigationPanel2.InitTargetPage(App.MapProjection.View);
            }
            else if (e.MenuItem == GoMenuItem.CenterMap)
            {
                App.MapProjection.View.ObserverCenterMap = false;
                App.MapProjection.SetCenterPosition(App.MapProjection.View.SelectedWayPoint.Position);
                SetMapOrigin(true);
                ShowCompass();
                ShowCompassView();
                PositionButtons();
                AutoHideButtons(false);
            }
            else if (e.MenuItem == GoMenuItem.RouteNavigation)
            {
                if (App.MapProjection.View.SelectedWayPoint != null && 
                    App.MapProjection.View.SelectedWayPoint.GetType() == typeof(TrackWayPoint))
                {
                    Track tr = ((TrackWayPoint)App.MapProjection.View.SelectedWayPoint).Track;
                    // Navigation starts even when the track has no turn instructions. The user is
                    // only told.
                    if (tr.GetNumberOfManeuvers() == 0)
                    {
                        MessageBox.Show(AppResources.String_Track_Has_no_turn_instructions, AppResources.String_Info, MessageBoxButton.OK);
                    }
                    App.StartNavigation(tr);
                    App.TrackNavigation.ActiveTrack = tr;
                    App.TrackNavigation.Initialize();
                    App.TrackingManager.ActiveTrackingTrackFile = tr.FileName;
                    DelTracksFromVisualTree();
                    AddTracksToVisualTree();
                    ShowAppBar();
                }
            }
            else
            {
                // Any other choice asks App.GoMenuSelectedForRoute for a route. The result arrives
                // through App_RouteLoaded.
                App.GoMenuSelectedForRoute(e, PerformanceProgressBar);
            }
            ShowWaypointPreview(null);
            ShowPositionInfo(null);
        }

        private void InfoNavigationPanel_ButtonPressed(object sender, InfoNavigationPanelEventArgs e)
        {
            if (e.Button == InfoNavigationPanelButton.Target)
            {
                ShowWayPointDetails(App.GetParentOfWaypoint(App.MapProjection.View.TargetWayPoint));
            }
            else 
            {
                NavigationService.Navigate(new Uri("/Pages/PageMapOptions2.xaml?ShowInfoFields=true", UriKind.Relative));
            }
        }

        protected void GoMenuFadeIn()
        {
            // Removing the handler before adding it keeps RouteLoaded attached only once, however
            // often the menu opens.
            App.RouteLoaded -= new EventHandler<EventArgs>(App_RouteLoaded);
            App.RouteLoaded += new EventHandler<EventArgs>(App_RouteLoaded);
            GoMenuSelectedWaypoint = App.MapProjection.View.SelectedWayPoint;
            App.GoMenuFadeIn(GoMenu, App.MapProjection.View.SelectedWayPoint);
        }

        /// <summary>
        /// The loaded route becomes the navigated track. No track file is associated with it, and
        /// the tracks are redrawn so it gets its outline.
        /// </summary>
        private void App_RouteLoaded(object sender, EventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            GoMenu.Visibility = System.Windows.Visibility.Collapsed;
            App.TrackNavigation.ActiveTrack = App.RouteManager.ActiveRoute;
            App.TrackNavigation.Initialize();
            App.TrackingManager.ActiveTrackingTrackFile = string.Empty;
            DelTracksFromVisualTree();
            AddTracksToVisualTree();
            ShowAppBar();
        }
    }
}
