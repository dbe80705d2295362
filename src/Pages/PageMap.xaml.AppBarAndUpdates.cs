/*
 * Handles the map page's app-bar and menu actions, the zoom and on-map buttons, and the periodic
 * refresh of waypoints and info panels. GPS and compass events only set flags
 * (mGPSPositionChanged, mGPSStatusChanged, mCompassHasChanged). mCompassTimer_Tick consumes those
 * flags on each tick, and it also counts down mCompassAvoidTime and mOnTapOutsideCounter.
 * mUpdateTimer_Tick polls the waypoint managers and redraws when tiles have loaded or when a
 * manager's UpdateDone handler has set isWaypointsUpdated. Navigation handlers store state in App
 * fields (the download collector, the search and compass origin flags) before leaving the page.
 * AppBarButton_DownloadMap enters download mode and CancelDownloadMode leaves it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Maps.Controls;
using MyTrax.Model;
using MyTrax.Model.MapPresentation;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;
using MyTrax.ViewModel;
using Polenter.Serialization;
using System.Windows.Threading;
using AmCharts.Windows.QuickCharts;
using System.Windows.Resources;
using System.Runtime.Serialization.Json;
using Coding4Fun.Phone.Controls;
using System.Windows.Navigation;

namespace MyTrax.Pages
{
    public partial class PageMap
    {
        /// <summary>
        /// Both navigation panels get the same projection view and track statistics. The
        /// system-tray distance and accuracy strings are computed only while the tray is shown.
        /// </summary>
        protected void UpdateInfoPanels()
        {
            // update info panels
            InfoNavigationPanel.UpdateInfoPanels(App.MapProjection.View);
            InfoNavigationPanel.UpdateNavigationInfo(App.TrackNavigation.Statistics);
            InfoNavigationPanel2.UpdateInfoPanels(App.MapProjection.View);
            InfoNavigationPanel2.UpdateNavigationInfo(App.TrackNavigation.Statistics);

            if (App.MapOptions.ShowSystemTray) {
                mInfoPanel.StatusDistance = MapInfoPanel.UpdateInfoText(MapInfoType.DistanceToTarget, App.MapProjection.View, true);
                mInfoPanel.StatusGPSAccuracy = MapInfoPanel.UpdateInfoText(MapInfoType.GPSAccuracy, App.MapProjection.View, true);
            }
        }

        /// <summary>
        /// Runs once per call as a countdown: it decrements mLabelStates.VisibilityCounter, or
        /// clears all states once the counter is already zero. Example with a counter of 3: the
        /// first two calls show the label (counter 2, then 1), the third hides it (counter 0), and
        /// the fourth deselects every state.
        /// </summary>
        protected void UpdateInfoVisibility()
        {
            // Read before DeselectAll can run, so the label chosen here reflects the state at the
            // start of the call.
            string first_active_state = mLabelStates.GetFirstActiveState();

            // update visibility counter
            if (mLabelStates.VisibilityCounter > 0) {
                mLabelStates.VisibilityCounter--;
            }
            else {
                mLabelStates.DeselectAll();
            }

            // An empty state name means no state is active. The overlay also hides on the call
            // where the counter has just dropped to zero.
            if (first_active_state.Length > 0 && mLabelStates.VisibilityCounter > 0) {
                string txt = mLabelStates.GetLabel(first_active_state);

                // The four background copies and the front text all get the same string, so the
                // label reads as outlined text.
                TextLoadWPBG1.Text = txt;
                TextLoadWPBG2.Text = txt;
                TextLoadWPBG3.Text = txt;
                TextLoadWPBG4.Text = txt;
                TextLoadWP.Text = txt;
                LoadWPBG.Visibility = Visibility.Visible;
            }
            else {
                LoadWPBG.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Does nothing outside download mode or when set_client_coords is false. Otherwise it
        /// hands the DownloadArea rectangle to the collector as left, top, right and bottom,
        /// truncated to int from its margin plus its size.
        /// </summary>
        protected void UpdateDownloadInfo(bool set_client_coords = false)
        {
            if (!App.IsMapDownloadMode) {
                return;
            }

            if (set_client_coords) {
                mMapTileCollector.SetClientCoords(App.MapProjection, (int)DownloadArea.Margin.Left, (int)DownloadArea.Margin.Top, (int)DownloadArea.Margin.Left + (int)DownloadArea.Width, (int)DownloadArea.Margin.Top + (int)DownloadArea.Height);
                // The target zoom is the collector's zoom plus its delta, capped at the source's
                // DownloadMaxZoom. Example: Zoom 12, ZoomDelta 5 and a maximum of 16 give ZoomTo
                // 16.
                mMapTileCollector.ZoomTo = mMapTileCollector.Zoom + mMapTileCollector.ZoomDelta;
                if (mMapTileCollector.ZoomTo > App.MapManager.Source.DownloadMaxZoom) {
                    mMapTileCollector.ZoomTo = App.MapManager.Source.DownloadMaxZoom;
                }
            }
        }

        private void AppBarMenu_Filter(object sender, EventArgs e)
        {
            HideButtonsMenu();
            // The update timer is stopped so mUpdateTimer_Tick does not poll managers while the
            // filter page is open. The force flag makes the next UpdateWayPointManagers pass call
            // every Update with force true.
            mUpdateTimer.Stop();
            mForceWayPointManagerUpdate = true;
            // goto filter page
            NavigationService.Navigate(new Uri("/Pages/PageFilter.xaml", UriKind.Relative));
        }

        private void AppBarMenu_MapOptions(object sender, EventArgs e)
        {
            HideButtonsMenu();
            // goto map options
            MapCodePrevious = App.MapCode;
            NavigationService.Navigate(new Uri("/Pages/PageMapOptions2.xaml", UriKind.Relative));
        }

        private void AppBarMenu_SaveCaches(object sender, EventArgs e)
        {
            // Every geocache currently held by the manager is copied into the download list. With
            // no caches, only a hint is shown and nothing is navigated to.
            if (App.GeocachingManager.Count > 0) {
                App.MapWaypointsForDownload.Clear();
                foreach (MapWaypoint pnt in App.GeocachingManager) {
                    App.MapWaypointsForDownload.Add(pnt);
                }

                // The default file name appends the current date as four-digit year, two-digit
                // month and two-digit day, each zero padded.
                App.GPXFilenameForDownload = "CachesMap " + String.Format("{0:0000}{1:00}{2:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

                // goto download caches page
                NavigationService.Navigate(new Uri("/Pages/PageDownloadCaches.xaml", UriKind.Relative));
            }
            else {
                MessageBox.Show(AppResources.String_no_caches_on_map, AppResources.String_Hint, MessageBoxButton.OK);
            }
        }

        private void AppBarMenu_StartDownload(object sender, EventArgs e)
        {
            // Download mode is left before navigating. The new collector takes its settings from
            // the page's preview collector, so the map screen's selection is frozen at this
            // moment.
            ShowAppBar(false);

            // goto download map page
            App.IsMapDownloadMode = false;
            App.MapTileDownloader.Collector = new MapTileCollector();
            App.MapTileDownloader.Collector.MapCode = App.MapManager.Source.Key;
            App.MapTileDownloader.Collector.BoundingBox.Set(mMapTileCollector.BoundingBox);
            App.MapTileDownloader.Collector.Zoom = mMapTileCollector.Zoom;
            App.MapTileDownloader.Collector.ZoomTo = mMapTileCollector.ZoomTo;
            // GetUniqueName is based on the source's display name, so repeated downloads of one
            // source get distinct names.
            App.MapTileDownloader.Collector.Name = App.DownloadedMaps.GetUniqueName(App.MapManager.Source.Name);
            // UpdateMode and IsRefresh are cleared, so the download page treats this as a new map
            // rather than an update of an existing one.
            App.MapTileDownloader.UpdateMode = false;
            App.MapTileDownloader.IsRefresh = false;

            NavigationService.Navigate(new Uri("/Pages/PageDownloadMap.xaml", UriKind.Relative));
        }

        private void AppBarMenu_CancelDownload(object sender, EventArgs e)
        {
            CancelDownloadMode();
        }

        private void CancelDownloadMode()
        {
            // Cleared first so that AlignToMapOptions and the redraw below see normal mode and
            // restore the compass rose, view angle and app bar accordingly.
            App.IsMapDownloadMode = false;

            // When download mode was entered from another page, the return flag sends the user
            // back there, and the flag is reset so it applies only once.
            if (App.IsReturnAfterDownloadCancel) {
                App.IsReturnAfterDownloadCancel = false;
                NavigationService.GoBack();
            }

            ShowStatusBar(true);
            AlignToMapOptions();
            AddWayPointsToVisualTree();
            TriggerDrawMap();
        }

        /// <summary>
        /// Enters download mode. It hides target lines, previews, the info canvas and the waypoint
        /// and track canvases, so that only tiles and the download frame remain.
        /// </summary>
        private void AppBarButton_DownloadMap(object sender, EventArgs e)
        {
            App.IsMapDownloadMode = true;
            App.IsReturnAfterDownloadCancel = false;
            TargetLine.Visibility = Visibility.Collapsed;
            TargetLine2.Visibility = Visibility.Collapsed;
            ShowWaypointPreview(null);
            ShowPositionInfo(null);
            ShowInfoCanvas(false);
            ShowDownloadButtons(App.IsMapDownloadMode);
            PositionButtons();

            WayPointCanvas.Visibility = Visibility.Collapsed;
            TrackCanvas.Visibility = Visibility.Collapsed;
            // The map is forced north-up. mCompassAvoidTime then keeps the compass timer from
            // re-rotating it for 80 ticks.
            App.MapProjection.View.MapRotation = 0.0d;
            mCompassAvoidTime = 80;
            SetMapRotation();
            // Must follow setting IsMapDownloadMode, because UpdateDownloadInfo returns early
            // outside download mode.
            UpdateDownloadInfo(true);
            TriggerDrawMap();
            ShowAppBar(true);
        }

        private void AppBarButton_Tracks(object sender, EventArgs e)
        {
            // goto tracks page
            NavigationService.Navigate(new Uri("/Pages/PageTrackManager.xaml", UriKind.Relative));
        }

        private void AppBarButton_AddFav(object sender, EventArgs e)
        {
            // goto add favorite page
            NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml", UriKind.Relative));
        }

        private void AppBarButton_Favs(object sender, EventArgs e)
        {
            HideButtonsMenu();
            // goto favorites page2
            NavigationService.Navigate(new Uri("/Pages/PageWaypoints2.xaml", UriKind.Relative));
        }

        private void AppBarButton_Layer(object sender, EventArgs e)
        {
            HideButtonsMenu();
            // goto layer editor
            NavigationService.Navigate(new Uri("/Pages/PageLayerMapChoose.xaml", UriKind.Relative));
        }

        private void AppBarButton_Filter(object sender, EventArgs e)
        {
            HideButtonsMenu();
            mUpdateTimer.Stop();
            mForceWayPointManagerUpdate = true;
            // goto filter page
            NavigationService.Navigate(new Uri("/Pages/PageFilter.xaml", UriKind.Relative));
        }

        private void AppBarButton_Search(object sender, EventArgs e)
        {
            HideButtonsMenu();
            App.SearchPageStartedByMap = true;
            // goto search page
            NavigationService.Navigate(new Uri("/Pages/PageSearch2.xaml", UriKind.Relative));
        }

        private void AppBarButton_StopGo(object sender, EventArgs e)
        {
            // A target waypoint takes priority over track navigation, so a single tap offers to
            // cancel only one of them.
            if (App.MapProjection.View.TargetWayPoint != null) {
                if (MessageBox.Show(AppResources.String_Want_cancel_target, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
                    StopTarget();
                }
            }
            else if (App.TrackNavigation.ActiveTrack != null) {
                if (MessageBox.Show(AppResources.String_Want_cancel_Navigation, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
                    StopNavigation();
                }
            }
        }

        private void AppBarMenu_MapFilter(object sender, EventArgs e)
        {
            HideButtonsMenu();
            mUpdateTimer.Stop();
            // goto filter page
            NavigationService.Navigate(new Uri("/Pages/PageFilter.xaml", UriKind.Relative));
        }

        private void AppBarMenu_Compass(object sender, EventArgs e)
        {
            // When the map was opened from the compass page, the user goes back rather than
            // stacking a second compass page. Otherwise RemoveBackStackEntry is set before
            // navigating forward.
            if (App.IsComeFromCompass) {
                App.IsComeFromMap = false;
                NavigationService.GoBack();
            }
            else {
                App.IsComeFromMap = false;
                App.RemoveBackStackEntry = true;
                // goto compass page
                NavigationService.Navigate(new Uri("/Pages/PageMonitor.xaml", UriKind.Relative));
            }
        }

        private void AppBarMenu_Waypoints(object sender, EventArgs e)
        {
            App.IsComeFromWaypoints = true;
            // goto favorites page2
            NavigationService.Navigate(new Uri("/Pages/PageWaypoints2.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Empties both the button and menu collections of the application bar.
        /// </summary>
        private void HideButtonsMenu()
        {
            ApplicationBar.Buttons.Clear();
            ApplicationBar.MenuItems.Clear();
        }

        /// <summary>
        /// Has three cases. With digital zoom and a scale below 1, the scale first snaps to 1.
        /// Below the source's MaxZoom, the tile zoom goes up by one and the scale resets. At
        /// MaxZoom with digital zoom, the scale grows by 1 instead. Example: MaxZoom 18 and scale 1
        /// become scale 2, shown as level 18 + 2 - 1 = 19.
        /// </summary>
        private void ButtonZoomIn_Click(object sender, RoutedEventArgs e)
        {
            bool do_action = false;

            if (App.MapOptions.MapDigitalZoom && App.MapProjection.View.MapScale < 1d) {
                App.MapProjection.View.MapScale = 1d;
                SetMapScale();
                SetZoomLevelText(((int)(App.MapManager.Source.MaxZoom + App.MapProjection.View.MapScale - 1d)).ToString());
                // The MAP_SCALE label shows the scale as a whole percentage, for example 2.0
                // becomes "200%".
                mLabelStates.SetState("MAP_SCALE", true, String.Format("{0:0}%", App.MapProjection.View.MapScale * 100.0));
                do_action = true;
            }
            else if (App.MapManager.Source.MaxZoom > App.MapProjection.View.Zoom) {
                App.MapProjection.View.Zoom++;
                App.MapProjection.View.MapScale = 1.0d;
                SetZoomLevelText(App.MapProjection.View.Zoom.ToString());
                do_action = true;
            }
            else if (App.MapOptions.MapDigitalZoom) {
                App.MapProjection.View.MapScale += 1d;
                SetMapScale();
                SetZoomLevelText(((int)(App.MapManager.Source.MaxZoom + App.MapProjection.View.MapScale - 1d)).ToString());
                mLabelStates.SetState("MAP_SCALE", true, String.Format("{0:0}%", App.MapProjection.View.MapScale * 100.0));
                do_action = true;
            }

            // Runs only if a case applied. It redraws, recomputes the download rectangle and
            // visible world, and restarts the update timer, which filter navigation may have
            // stopped.
            if (do_action) {
                TriggerDrawMap(true, true);
                UpdateDownloadInfo(true);
                App.MapProjection.CalcVisibleWorld();
                ShowTrackEditModeMessage();
                mUpdateTimer.Start();
            }
        }

        private void ButtonZoomOut_Click(object sender, RoutedEventArgs e)
        {
            bool do_action = false;

            // Digital scale shrinks by 1 but never below 1: 2.5 becomes 1.5, and 1.5 becomes 1.
            // Only at scale 1 does the tile zoom drop, and only while it is above the source's
            // MinZoom.
            if (App.MapOptions.MapDigitalZoom && App.MapProjection.View.MapScale > 1d) {
                if (App.MapProjection.View.MapScale >= 2d) {
                    App.MapProjection.View.MapScale -= 1d;
                }
                else {
                    App.MapProjection.View.MapScale = 1d;
                }

                SetMapScale();
                SetZoomLevelText(((int)(App.MapManager.Source.MaxZoom + App.MapProjection.View.MapScale - 1d)).ToString());
                mLabelStates.SetState("MAP_SCALE", true, String.Format("{0:0}%", App.MapProjection.View.MapScale * 100.0));
                do_action = true;
            }
            else if (App.MapManager.Source.MinZoom < App.MapProjection.View.Zoom) {
                App.MapProjection.View.Zoom--;
                App.MapProjection.View.MapScale = 1.0d;
                SetZoomLevelText(App.MapProjection.View.Zoom.ToString());
                do_action = true;
            }

            if (do_action) {
                TriggerDrawMap(true, true);
                UpdateDownloadInfo(true);
                App.MapProjection.CalcVisibleWorld();
                ShowTrackEditModeMessage();
                mUpdateTimer.Start();
            }
        }

        /// <summary>
        /// The argument only decides whether a level is shown. Any non-empty text is replaced by
        /// Zoom + MapScale - 1 truncated to int, so Zoom 18 with scale 2.5 shows 19. Empty text
        /// clears all five text blocks.
        /// </summary>
        protected void SetZoomLevelText(string text)
        {
            text = text.Length > 0 ? ((int)(App.MapProjection.View.Zoom + App.MapProjection.View.MapScale - 1.0d)).ToString() : "";

            ZoomLevel.Text = text;
            ZoomLevelB1.Text = text;
            ZoomLevelB2.Text = text;
            ZoomLevelB3.Text = text;
            ZoomLevelB4.Text = text;

            if (text.Length > 0) {
                // mZoomLevelTextCounter is set to 2 only when a level is shown. Clearing the text
                // leaves the counter as it was.
                mZoomLevelTextCounter = 2;
            }
        }

        /// <summary>
        /// Reapplies MapOptions to the overlays. The centre compass rose appears only when the map
        /// follows the observer and no track edit or download is active. is_start_condition keeps
        /// the info canvas hidden.
        /// </summary>
        protected void AlignToMapOptions(bool is_start_condition = false)
        {
            bool is_edit_track = App.TrackingManager.IsEditMode;

            // compass rose
            CompassCanvasCenter.Visibility = (App.MapOptions.CenterCompass && !is_edit_track && !App.IsMapDownloadMode && App.MapProjection.View.ObserverCenterMap ? Visibility.Visible : Visibility.Collapsed);

            // map zoom buttons
            CanvasZoomManual.Visibility = (App.MapOptions.ZoomButtons ? Visibility.Visible : Visibility.Collapsed);

            // compass view
            CompassView.Visibility = (App.MapOptions.ShowViewAngle && !App.IsMapDownloadMode ? Visibility.Visible : Visibility.Collapsed);

            // crosshairs
            ShowCrosshairs();

            ShowInfoCanvas(!is_start_condition);

            InitInfoPanels();

            // Download mode always forces north-up before SetMapRotation applies the rotation.
            if (App.IsMapDownloadMode) {
                App.MapProjection.View.MapRotation = 0d;
            }
            SetMapRotation();
            AutoHideButtons(false, true);
            ShowCopyright(App.MapManager.Source.Copyright);
            ShowDownloadButtons(App.IsMapDownloadMode);

            // The application bar is shown only in download mode.
            ShowAppBar(App.IsMapDownloadMode);

            UpdateDownloadInfo(true);
        }

        /// <summary>
        /// Stacks the right-hand buttons using mRightStackOffset. A shown button moves the offset
        /// by -btn_dist (30), and a hidden one adds its Height minus 10 so later buttons move into
        /// its place. Example: zoom shown (-30), refresh hidden with Height 50 (+40), north shown
        /// (-30) leaves -20 for the centre button.
        /// </summary>
        protected void PositionButtons()
        {
            mRightStackOffset = 0d;
            int btn_dist = 30;
            mMinInMapButtonY = 800;

            bool use_zoom = App.MapOptions.ZoomButtons;
            // The reload button needs a network connection, and it is hidden during download mode
            // and track editing.
            bool use_reload = !App.IsMapDownloadMode && !App.TrackingManager.IsEditMode && 
                              System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            // The north button is pointless when the map is always north-aligned, so it is hidden
            // then.
            bool use_north = !App.IsMapDownloadMode && App.MapOptions.NorthArrow && App.MapOptions.MapAlignment != MapAlignment.AlwaysNorth;
            // The centre button appears only while the map is not following the observer and the
            // GPS location service is in use.
            bool use_center_observer = !App.MapProjection.View.ObserverCenterMap && App.MapOptions.GPSLocationServiceUse;

            InfoNavigationPanel2.Visibility = Visibility.Collapsed;

            ShowZoom(use_zoom, btn_dist);
            if (!use_zoom) { mRightStackOffset += CanvasZoomManual.Height - 10; }
            else { mRightStackOffset -= btn_dist; }

            // The record button shows while recording or paused, or when always requested. It is
            // placed 34 further when the app bar is hidden.
            ShowRecordButton(((App.TrackingManager.TrackingState == TrackingState.Recording) ||
                              (App.TrackingManager.TrackingState == TrackingState.Paused) ||
                              App.MapOptions.RecordButtonInMapAlways),
                              mRightStackOffset + ((App.MapOptions.MapAppBarHide) ? 34 : 0));

            ShowRefreshButton(use_reload, mRightStackOffset);
            if (!use_reload) { mRightStackOffset += ButtonRefresh.Height - 10; }
            else { mRightStackOffset -= btn_dist; }

            ShowNorthButton(use_north, mRightStackOffset);
            if (!use_north) { mRightStackOffset += ButtonCompass.Height - 10; }
            else { mRightStackOffset -= btn_dist; }

            ShowCenterMapButton(use_center_observer, mRightStackOffset);
            mRightStackOffset -= btn_dist;

            // The app bar mode is reset to Default only when the hide option is off.
            if (!App.MapOptions.MapAppBarHide) { ApplicationBar.Mode = Microsoft.Phone.Shell.ApplicationBarMode.Default; }

            ShowCrosshairs();
        }

        private void ButtonCompass_Click(object sender, RoutedEventArgs e)
        {
            // Same north-up reset as entering download mode, including the 80-tick compass pause.
            App.MapProjection.View.MapRotation = 0d;
            mCompassAvoidTime = 80;
            SetMapRotation();
            TriggerDrawMap();

            AutoHideButtons(false);
        }

        private void ButtonCenterObserver_Click(object sender, RoutedEventArgs e)
        {
            // Re-enables follow mode and centres on the observer. In heading-up alignment the
            // rotation becomes 360 minus the heading, so a heading of 90 gives a rotation of 270.
            App.MapProjection.View.ObserverCenterMap = true;
            App.MapProjection.SetCenterPosition(App.MapProjection.View.ObserverPosition);
            if (App.MapOptions.MapAlignment == MapAlignment.ObserverDirection)
                App.MapProjection.View.MapRotation = 360.0d - App.MapProjection.View.ObserverRotation;
            CompassCanvasCenter.Visibility = (App.MapOptions.CenterCompass && !App.IsMapDownloadMode && App.MapProjection.View.ObserverCenterMap ? Visibility.Visible : Visibility.Collapsed);
            TriggerDrawMap();
            PositionButtons();

            AutoHideButtons(false);
            // mDisableNextTap is raised after the button press, as ButtonRefresh_Click also does.
            mDisableNextTap = true;
        }

        private void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            mDisableNextTap = true;
            mForceWayPointManagerUpdate = true;
            // online is true here, so the online sources are queried in addition to the local
            // managers, and the force flag is consumed.
            UpdateWayPointManagers(true);
            AutoHideButtons(false);
        }

        /// <summary>
        /// Several GPS fixes between compass timer ticks collapse into a single
        /// DoGPSPositionChanged call.
        /// </summary>
        private void App_GPSPositionChanged(object sender, EventArgs e)
        {
            // marshal to main thread
            mGPSPositionChanged = true;
        }

        private void App_GPSStatusChanged(object sender, EventArgs e)
        {
            // marshal to main thread
            mGPSStatusChanged = true;
        }

        /// <summary>
        /// Map moves are skipped while dragging, but the info panels update regardless.
        /// </summary>
        private void DoGPSPositionChanged()
        {
            if (!isDraging) {
                // The target-reached check fires once per target: IsTargetDistanceReachedOnce is
                // set before the message, and a threshold of 0 disables the check.
                if (App.MapProjection.View.TargetWayPoint != null && App.MapOptions.TargetReachedDistance > 0d && !App.IsTargetDistanceReachedOnce) {
                    double dist = App.MapProjection.View.TargetWayPoint.Distance(App.MapProjection.View.ObserverPosition, App.MapProjection.View.GPSHeight, App.MapOptions.FlatDistance);
                    if (dist <= App.MapOptions.TargetReachedDistance) {
                        App.IsTargetDistanceReachedOnce = true;
                        if (App.MapOptions.ShowTargetReachedMessage) {
                            if (MessageBox.Show(AppResources.String_Reached_Target, AppResources.String_Target_reached, MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
                                StopTarget();
                            }
                        }
                    }
                }

                // center map to observer position
                if (App.MapProjection.View.ObserverCenterMap && !App.IsMapDownloadMode) {
                    // In follow mode the whole map is recentred and redrawn. Otherwise only the
                    // observer marker and target line are redrawn.
                    App.MapProjection.SetCenterPosition(App.MapProjection.View.ObserverPosition);
                    if (App.MapOptions.MapAlignment == MapAlignment.ObserverDirection) {
                        App.MapProjection.View.MapRotation = 360.0d - App.MapProjection.View.ObserverRotation;
                    }
                    TriggerDrawMap();
                }
                else {
                    // draw observer
                    DrawObserver();
                    DrawTargetLine();
                }
            }

            // update info panels
            UpdateInfoPanels();
        }

        private void DoGPSStatusChanged()
        {
            PositionButtons();
        }


        /// <summary>
        /// Compass changes are dropped while a waypoint preview or the position info is open.
        /// </summary>
        private void App_CompassValueChanged(object sender, EventArgs e)
        {
            // marshal to main thread
            if (!isPreviewVisible && !isPositionInfoVisible) {
                mCompassHasChanged = true;
            }
        }

        /// <summary>
        /// Work happens in a fixed order on each tick: the compass rotation, then the avoid and tap
        /// countdowns, then the pending GPS position and status flags.
        /// </summary>
        private void mCompassTimer_Tick(object sender, EventArgs e)
        {
            if (mCompassHasChanged) {
                mCompassHasChanged = false;
                // The compass is applied only with a stable GPS signal, outside download mode,
                // while the map is not being dragged or moved, and once mCompassAvoidTime has
                // reached 0.
                if (!App.IsMapDownloadMode && !isDraging && !isMoving && mCompassAvoidTime == 0 &&
                    App.IsGPSSignalStable) {

                    double compassRotation = 0d;
                    // Uses the averaged compass reading when the compass is enabled and supported.
                    // Otherwise it uses the GPS heading (ObserverRotation).
                    if (App.MapOptions.CompassEnabled && Microsoft.Devices.Sensors.Compass.IsSupported) {
                        compassRotation = App.CompassAverage.Mean;
                    }
                    else {
                        compassRotation = App.MapProjection.View.ObserverRotation;
                    }
                    App.MapProjection.View.CompassRotation = compassRotation;

                    if (App.MapOptions.MapAlignment == MapAlignment.Compass && App.MapProjection.View.ObserverCenterMap) {
                        // Compass alignment rotates the map opposite to the heading, so 30 gives
                        // 330. This applies only while following the observer; otherwise just the
                        // observer marker turns.
                        App.MapProjection.View.MapRotation = 360.0d - App.MapProjection.View.CompassRotation;
                        TriggerDrawMap(false);
                    }
                    else {
                        DrawObserver();
                    }
                }
            }

            if (mCompassAvoidTime > 0) {
                mCompassAvoidTime--;
            }

            // OnTapOutside fires exactly once, on the tick where the counter goes from 1 to 0. A
            // counter of 0 is left alone.
            if (mOnTapOutsideCounter > 0) {
                mOnTapOutsideCounter--;
                if (mOnTapOutsideCounter == 0) {
                    OnTapOutside();
                }
            }

            if (mGPSPositionChanged) {
                mGPSPositionChanged = false;
                DoGPSPositionChanged();
            }

            if (mGPSStatusChanged) {
                mGPSStatusChanged = false;
                DoGPSStatusChanged();
            }

        }

        /// <summary>
        /// Must be paired with DelWayPointManagerEventHandlers, or each attach would add another
        /// set of handlers.
        /// </summary>
        protected void AddWayPointManagerEventHandlers()
        {
            App.PanoramioManager.UpdateDone += new EventHandler<EventArgs>(PanoramioManager_UpdateDone);
            App.GPSiesManager.UpdateDone += new EventHandler<EventArgs>(GPSiesManager_UpdateDone);
            App.GPSiesManager.TrackLoaded += new EventHandler<EventArgs>(GPSiesManager_TrackLoaded);
            App.POIManager.UpdateDone += new EventHandler<EventArgs>(POIManager_UpdateDone);
            App.GeocachingManager.UpdateDone += new EventHandler<EventArgs>(GeocachingManager_UpdateDone);
            App.LocalFileWayPointManager.UpdateDone += new EventHandler<EventArgs>(LocalFileWayPointManager_UpdateDone);
        }

        protected void DelWayPointManagerEventHandlers()
        {
            // Removing with a new delegate works because delegate equality compares the target and
            // the method.
            App.PanoramioManager.UpdateDone -= new EventHandler<EventArgs>(PanoramioManager_UpdateDone);
            App.GPSiesManager.UpdateDone -= new EventHandler<EventArgs>(GPSiesManager_UpdateDone);
            App.GPSiesManager.TrackLoaded -= new EventHandler<EventArgs>(GPSiesManager_TrackLoaded);
            App.POIManager.UpdateDone -= new EventHandler<EventArgs>(POIManager_UpdateDone);
            App.GeocachingManager.UpdateDone -= new EventHandler<EventArgs>(GeocachingManager_UpdateDone);
            App.LocalFileWayPointManager.UpdateDone -= new EventHandler<EventArgs>(LocalFileWayPointManager_UpdateDone);
        }

        /// <summary>
        /// Runs the periodic update. When the map is not moving, a leftover non-1 scale with
        /// digital zoom off is reset to 1, and any finished tile loads trigger a redraw.
        /// </summary>
        private void mUpdateTimer_Tick(object sender, EventArgs e)
        {
            bool do_action = false;

            if (!isMoving) {
                if (App.MapProjection.View.MapScale != 1.0d && !App.MapOptions.MapDigitalZoom) {
                    App.MapProjection.View.MapScale = 1.0d;
                    App.MapProjection.CalcVisibleWorld();
                    SetMapScale();
                    do_action = true;
                }

                if (App.MapManager.LoadDoneCounter > 0) {
                    // The load counter is zeroed, so each batch of loaded tiles causes one redraw.
                    App.MapManager.LoadDoneCounter = 0;
                    do_action = true;
                }
            }

            // update waypoints
            UpdateWayPointManagers();

            // if new waypoints, redraw map
            if (isWaypointsUpdated) {
                // UpdateDone handlers set isWaypointsUpdated. New waypoints enter the visual tree
                // here, on the update timer's tick.
                isWaypointsUpdated = false;
                do_action = true;
                AddWayPointsToVisualTree();
            }

            if (do_action) {
                TriggerDrawMap(true, true);
            }
        }

        /// <summary>
        /// Refreshes the waypoint managers for one area. With a center, the area is a box of
        /// NearbySearchRadius around it. Otherwise it is the visible world scaled by 1/MapScale
        /// about its center (factor 0.5 at scale 2).
        /// </summary>
        protected void UpdateWayPointManagers(bool online = false, PointD center = null)
        {
            // update waypoint managers

            if (online) {
                // Online sources use their own copy of the area rule and are queried only when
                // online is true.
                UpdateWaypointManagersOnline(center);
            }

            BoundingBox bb = null;
            if (center != null) {
                bb = new BoundingBox(center, App.NearbySearchRadius);
                // mLastUpdateWayPointsCenter records the center of the area just queried.
                mLastUpdateWayPointsCenter.Set(center);
            }
            else {
                PointD mapCenter = App.MapProjection.View.VisibleWorld.GetCenter();
                bb = new BoundingBox(App.MapProjection.View.VisibleWorld);
                bb.Scale(1d / App.MapProjection.View.MapScale, mapCenter);

                mLastUpdateWayPointsCenter.Set(mapCenter);
            }

            if (App.LocalFileWayPointManager.IsEnabled) {
                App.LocalFileWayPointManager.Update(bb, mForceWayPointManagerUpdate);
            }

            // The box built above is passed on, so these helpers skip building their own.
            UpdateWaypointsActiveTracks(center, mForceWayPointManagerUpdate, bb);
            UpdateWaypointsEditTrack(center, mForceWayPointManagerUpdate, bb);

            if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null) {
                // The filter zoom is Zoom + ceil(MapScale) - 1, so Zoom 18 with scale 1.5 gives
                // 19. Route waypoints become visible from level 16.
                App.RouteManager.ActiveRoute.Waypoints.Filter.ZoomLevel = App.MapProjection.View.Zoom + (int)(Math.Ceiling(App.MapProjection.View.MapScale) - 1);
                App.RouteManager.ActiveRoute.Waypoints.Filter.IsEnabled = true;
                App.RouteManager.ActiveRoute.Waypoints.Filter.ShowWaypoints = true;
                App.RouteManager.ActiveRoute.Waypoints.Filter.ZoomLevelVisibleFrom = 16;
                App.RouteManager.ActiveRoute.Waypoints.Update(bb, mForceWayPointManagerUpdate);
            }

            // Reset after all managers have run, so each force request covers exactly one pass.
            mForceWayPointManagerUpdate = false;
        }

        /// <summary>
        /// Skipped entirely without a network connection. Each source may return up to
        /// NearbySearchResults items and keep five times that many in its list.
        /// </summary>
        private void UpdateWaypointManagersOnline(PointD center = null)
        {
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()) {
                // update waypoints from online sources, refresh usually sean by the user

                // if not nearby search use visible world
                BoundingBox bb = null;
                if (center != null) {
                    bb = new BoundingBox(center, App.NearbySearchRadius);
                }
                else {
                    bb = new BoundingBox(App.MapProjection.View.VisibleWorld);
                    // Unlike the local update, a null pivot is passed here, so the scaling centre
                    // is whatever BoundingBox.Scale takes for null.
                    bb.Scale(1.0d / App.MapProjection.View.MapScale, null);
                }

                // panoramio update from server
                App.PanoramioManager.MaxResults = App.NearbySearchResults;
                App.PanoramioManager.MaxListCount = App.NearbySearchResults * 5;
                App.PanoramioManager.Update(bb, false);

                // gpsies update from server
                if (App.IsOutdoorVersion) {
                    App.GPSiesManager.MaxResults = App.NearbySearchResults;
                    App.GPSiesManager.MaxListCount = App.NearbySearchResults * 5;
                    App.GPSiesManager.Update(bb, false);
                }

                // osm update from server
                if (App.IsOutdoorVersion) {
                    App.POIManager.MaxResults = App.NearbySearchResults;
                    App.POIManager.MaxListCount = App.NearbySearchResults * 5;
                    App.POIManager.Update(bb, false);
                }

                // geocaching live update from server
                if (App.IsGeocachingVersion && App.GCLiveSettings.AccessToken.Length > 0) {
                    App.GeocachingManager.MaxResults = App.NearbySearchResults;
                    App.GeocachingManager.MaxListCount = App.NearbySearchResults * 5;
                    App.GeocachingManager.Update(bb, false);
                }

                // The progress bar becomes indeterminate when requests are started. The UpdateDone
                // handlers call UpdateProgressStatus as results arrive.
                PerformanceProgressBar.IsIndeterminate = true;
            }
        }

        /// <summary>
        /// Builds its own box only when the caller passes none, using the same center or scaled
        /// visible-world rule. It updates the edit track only for a new track, with waypoints
        /// visible from zoom 12.
        /// </summary>
        private void UpdateWaypointsEditTrack(PointD center = null, bool force = false, BoundingBox bb = null)
        {
            if (bb == null) {
                if (center != null) {
                    bb = new BoundingBox(center, App.NearbySearchRadius);
                    mLastUpdateWayPointsCenter.Set(center);
                }
                else {
                    PointD mapCenter = App.MapProjection.View.VisibleWorld.GetCenter();
                    bb = new BoundingBox(App.MapProjection.View.VisibleWorld);
                    bb.Scale(1d / App.MapProjection.View.MapScale, mapCenter);
                    mLastUpdateWayPointsCenter.Set(mapCenter);
                }
            }

            // realtime update from track manager, if tracking
            if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack) {
                App.TrackingManager.EditTrack.Waypoints.Filter.ZoomLevel = App.MapProjection.View.Zoom + (int)(Math.Ceiling(App.MapProjection.View.MapScale) - 1);
                App.TrackingManager.EditTrack.Waypoints.Filter.IsEnabled = true;
                App.TrackingManager.EditTrack.Waypoints.Filter.ShowWaypoints = true;
                App.TrackingManager.EditTrack.Waypoints.Filter.ZoomLevelVisibleFrom = 12;
                App.TrackingManager.EditTrack.Waypoints.Update(bb, force);
            }
        }

        /// <summary>
        /// Falls back to a nearby box or the visible-world box when the caller passes none. Every
        /// active track gets the same filter zoom, waypoints visible from 16, and point display
        /// following the track's ShowTrackPoints.
        /// </summary>
        private void UpdateWaypointsActiveTracks(PointD center = null, bool force = false, BoundingBox bb = null)
        {
            if (bb == null) {
                if (center != null) {
                    bb = new BoundingBox(center, App.NearbySearchRadius);
                    mLastUpdateWayPointsCenter.Set(center);
                }
                else {
                    PointD mapCenter = App.MapProjection.View.VisibleWorld.GetCenter();
                    bb = new BoundingBox(App.MapProjection.View.VisibleWorld);
                    mLastUpdateWayPointsCenter.Set(mapCenter);
                }
            }

            // active track update
            foreach (Track track in App.TrackingManager.ActiveTracks) {
                track.Waypoints.Filter.ZoomLevel = App.MapProjection.View.Zoom + (int)(Math.Ceiling(App.MapProjection.View.MapScale) - 1);
                track.Waypoints.Filter.IsEnabled = true;
                track.Waypoints.Filter.ShowWaypoints = track.ShowTrackPoints;
                track.Waypoints.Filter.ZoomLevelVisibleFrom = 16;
                track.Waypoints.Update(bb, force);
            }
        }

        /// <summary>
        /// Each online handler updates the progress status and marks waypoints for the next update
        /// tick. It redraws at once only when the map is not moving.
        /// </summary>
        private void PanoramioManager_UpdateDone(object sender, EventArgs e)
        {
            UpdateProgressStatus();

            isWaypointsUpdated = true;
            if (!isMoving) {
                TriggerDrawMap(false);
            }
        }

        private void GPSiesManager_UpdateDone(object sender, EventArgs e)
        {
            UpdateProgressStatus();

            isWaypointsUpdated = true;
            if (!isMoving) {
                TriggerDrawMap(false);
            }
        }

        private void POIManager_UpdateDone(object sender, EventArgs e)
        {
            UpdateProgressStatus();

            isWaypointsUpdated = true;
            if (!isMoving) {
                TriggerDrawMap(false);
            }
        }

        private void GeocachingManager_UpdateDone(object sender, EventArgs e)
        {
            UpdateProgressStatus();
            // Also refreshes the application bar for the current mode after geocaches arrive.
            ShowAppBar(App.IsMapDownloadMode);

            isWaypointsUpdated = true;
            if (!isMoving) {
                TriggerDrawMap(false);
            }
        }

        /// <summary>
        /// The local file source has no network request, so there is no progress status to update;
        /// it only marks waypoints for the next tick and redraws when the map is idle.
        /// </summary>
        private void LocalFileWayPointManager_UpdateDone(object sender, EventArgs e)
        {
            isWaypointsUpdated = true;
            if (!isMoving) {
                TriggerDrawMap(false);
            }
        }
    }
}
