/*
 * Handles the map page's touch input and the layout of its on-map controls, info panels, status
 * bar and application bar. A gesture first clears the gesture flags in OnGestureBegin; if no
 * specific gesture flag was set by the time OnGestureCompleted runs, the gesture is handled as a
 * tap by OnTap. OnTap drops taps on overlays and on the button column, then looks for the waypoint
 * nearest to the tap in whichever sources the current mode uses. The Show* button methods write
 * mMinInMapButtonY and AutoHideButtons writes mAutoHideButtons_Active, and OnTap reads both to
 * tell button taps from map taps. In download mode, the two corner handles resize the DownloadArea
 * rectangle by dragging.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Device.Location;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Devices.Sensors;
using System.Windows.Threading;
using System.IO;
using Microsoft.Phone.Info;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Devices;
using MyTrax.Model;
using MyTrax.Model.WayPoint;
using MyTrax.Model.Track;
using System.Windows.Input;
using Coding4Fun.Phone.Controls;
using System.Windows.Media.Animation;
using Windows.System;
using Windows.Foundation;
using Microsoft.Phone.Tasks;
using System.Windows.Media.Effects;
using System.Net.NetworkInformation;
using GestureEventArgs = Microsoft.Phone.Controls.GestureEventArgs;
using Point = System.Windows.Point;


namespace MyTrax.Pages
{
    public partial class PageMap : PhoneApplicationPage
    {

        /// <summary>
        /// Runs the delayed tap action once: it stops its own timer first, so each start gives at
        /// most one tick. The tap location comes from mTapPoint and is turned into world
        /// coordinates through GetWorldCoords.
        /// </summary>
        private void mTapTimer_Tick(object sender, EventArgs e)
        {
            mTapTimer.Stop();

            // Showing the buttons also refreshes mLastMapTouch, even when they are already
            // visible.
            AutoHideButtons(false);
            if (App.MapOptions.AddWaypointOnTap)
            {
                // The tapped world position is stored on App before navigating, so the
                // add-favorite page can read it from there.
                App.PositionForAddWaypoint = GetWorldCoords(new MyTrax.Model.PointD(mTapPoint.X, mTapPoint.Y));
                // Target
                if (App.MapProjection.View.TargetWayPoint != null)
                {
                    // An exact type comparison is used, so only an object whose runtime type is
                    // GeocacheWayPoint itself passes this test; otherwise a target counts when
                    // StageManager returns something for its name.
                    if (App.MapProjection.View.TargetWayPoint.GetType() == typeof(GeocacheWayPoint) ||
                        App.StageManager[App.MapProjection.View.TargetWayPoint.Name] != null)
                    {
                        // Target is geocache or stage
                        GeocacheWayPoint geocacheWayPoint = (GeocacheWayPoint)App.GetParentOfWaypoint(App.MapProjection.View.TargetWayPoint);
                        // The parent geocache must be a favorite before the new point can be
                        // attached to it as a station, so it is cloned into the favorites if it is
                        // missing.
                        if (!App.IsWaypointFavorite(geocacheWayPoint))
                        {
                            App.CloneAndAddAsFavoriteWaypoint(geocacheWayPoint, true);
                        }
                        // The check is repeated because the clone-and-add call may still leave the
                        // cache out of the favorites; in that case the user gets a hint and no
                        // navigation happens.
                        if (!App.IsWaypointFavorite(geocacheWayPoint))
                        {
                            MessageBox.Show(AppResources.String_Geocache_couldnt_added, AppResources.String_Hint, MessageBoxButton.OK);
                            return;
                        }
                        // The new favorite is linked to the cache through its Code, and
                        // NoTarget=true is passed along in the query string.
                        NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml?AsStationOf=" + geocacheWayPoint.Code + "&NoTarget=true", UriKind.Relative));
                        return;
                    }
                }
                // Reached when there is no target, or the target is neither a geocache nor a
                // stage: opens the add-favorite page without parameters.
                NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml", UriKind.Relative));
                return;
            }

            // This branch runs only when add-on-tap is off, because the branch above always
            // returns.
            if (App.MapOptions.RefreshOnlineServicesOnTap)
            {
                // The force flag is set before the update call so that UpdateWayPointManagers can
                // see it on this run.
                mForceWayPointManagerUpdate = true;
                UpdateWayPointManagers(true, GetWorldCoords(new MyTrax.Model.PointD(mTapPoint.X, mTapPoint.Y)));
            }
        }


        private void UpdateProgressStatus()
        {
            // The bar spins only while a network is available and at least one loader has work:
            // queued map bitmaps or any busy online manager or route loader. Offline it is always
            // switched off, even if a manager still reports busy.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                PerformanceProgressBar.IsIndeterminate = (App.MapManager.WaitListMapBitmaps.Count > 0 ||
                App.PanoramioManager.IsBusy || App.GeocachingManager.IsBusy || App.GPSiesManager.IsBusy ||
                App.POIManager.IsBusy || App.RouteManager.Loader.IsBusy);
            }
            else
            {
                PerformanceProgressBar.IsIndeterminate = false;
            }
        }

        // Kragend offset
        protected void GestureMargin()
        {
            // Reads a vertical tap offset from the favorites: a favorite named with the
            // 12-character prefix GESTUREMOVEY in any letter case, followed by an integer.
            // Example: a favorite named "GestureMoveY40" sets mVerticalOffset720p to 40, which
            // OnTap then subtracts from every tap's Y.
            try
            {
                // If several favorites match, the last one in the list wins. A name whose
                // remainder is not an integer leaves the offset unchanged, and any exception in
                // the loop is swallowed.
                foreach (MapWaypoint each in App.MapWaypointFavorites)
                {
                    if (each.Name.ToUpper().StartsWith(@"GESTUREMOVEY"))
                    {
                        int NewVal = 0;
                        if (Int32.TryParse(each.Name.Substring(12, each.Name.Length - 12), out NewVal) == true)
                        {
                            mVerticalOffset720p = NewVal;
                        };
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Switches the on-map controls between hidden (hide true) and shown (hide false). The call
        /// is skipped when the requested state is already active, unless force is set.
        /// </summary>
        private void AutoHideButtons(bool hide, bool force = false)
        {
            // The touch timestamp is updated before the early return, so every show request counts
            // as map activity.
            if (!hide) mLastMapTouch = DateTime.Now;

            if ((mAutoHideButtons_Active == hide) && !force)
            {
                return;
            }
            // The state is recorded before the UI work, and OnTap reads it to decide whether the
            // button column is currently live.
            mAutoHideButtons_Active = hide;

            if (hide)
            { // hide
                // Hiding the buttons brings the info panels back, within the limits set in
                // ShowInfoCanvas.
                ShowInfoCanvas(true);
                // The side buttons are collapsed only when the auto-hide option is on; otherwise
                // they stay where PositionButtons last placed them.
                if (App.MapOptions.AutoHideButtons)
                {
                    ShowNorthButton(false, 0);
                    ShowZoom(false, 0);
                    ShowRefreshButton(false, 0);
                    ShowCenterMapButton(false, 0);
                    ShowRecordButton(false, 0);
                }
                // The app bar is never minimized here during map download or track editing,
                // because those modes use the bar for their own commands.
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
            { // show
                // Showing is fully delegated to PositionButtons, which decides where each button
                // goes.
                PositionButtons();
            }
            // The legend is redrawn on both paths so that it follows the new layout.
            DrawMapLegend();
        }

        /// <summary>
        /// Sets the visibility of both info panels and the top margin of LoadWPBG. The intention
        /// argument only matters for panel 1 while auto-hide of the info panel is on.
        /// </summary>
        public void ShowInfoCanvas(bool intention)
        {
            // 30 is the top margin that makes room for the system tray when it is shown.
            int offset = App.MapOptions.ShowSystemTray ? 30 : 0;
            bool show = App.MapOptions.ShowInfopanel1 && intention;

            // With auto-hide of the info panel off, panel 1 ignores both intention and
            // ShowInfopanel1: it is shown in every mode except download and track editing.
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
            InfoNavigationPanel.Margin = new Thickness(0, offset, 0, 0);

            // Panel 2 always follows its option and the intention, and it is always hidden during
            // download and editing.
            show = App.MapOptions.ShowInfopanel2 && intention;
            show &= (!App.IsMapDownloadMode && !App.TrackingManager.IsEditMode);
            InfoNavigationPanel2.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

            // Example: in normal mode with the tray shown, the margin is 90 + 30, so LoadWPBG sits
            // at top 121 after the extra 1; in download mode without the tray it sits at 11.
            if (App.IsMapDownloadMode)
            {
                offset = 10;
            }
            else
            {
                offset = 90;
            }
            if (App.MapOptions.ShowSystemTray)
            {
                offset += 30;
            }
            LoadWPBG.Margin = new Thickness(12, offset + 1, 0, 0);
        }

        public void ShowStatusBar(bool show = true)
        {
            // The tray is shown only when its option is on and no map download is running; only
            // then does the show argument decide.
            SystemTray.IsVisible = App.MapOptions.ShowSystemTray && !(App.IsMapDownloadMode) ? show : false;
            // The status canvas follows the tray option alone, so it stays visible during download
            // mode while the system tray itself is hidden.
            CanvasStatus.Visibility = App.MapOptions.ShowSystemTray ? Visibility.Visible : Visibility.Collapsed;
            CanvasStatus.Margin = new Thickness(0, 0, 0, 0);
            CanvasStatusRectangle.Opacity = GetButtonOpacity();
        }
        public void ShowCopyright(string copyright)
        {
            if (copyright == null)
            {
                return;
            }
            MapCopyright.Text = copyright;
            MapCopyrightBG1.Text = copyright;
            MapCopyrightBG2.Text = copyright;
            MapCopyrightBG3.Text = copyright;
            MapCopyrightBG4.Text = copyright;
        }

        /// <summary>
        /// Hiding only collapses the plus and minus buttons and keeps their margins.
        /// </summary>
        public void ShowZoom(bool show, double offset)
        {
            if (!show)
            {
                CanvasZoomMinus.Visibility = Visibility.Collapsed;
                CanvasZoomPlus.Visibility = Visibility.Collapsed;
                return;
            }
            // The manual zoom canvas is fixed at top 475. The minus button moves down by offset
            // and the zoom text by half of it, so for offset 60 the text sits at 30.
            CanvasZoomManual.Margin = new Thickness(CanvasZoomManual.Margin.Left, 475, 0, 0);
            CanvasZoomMinus.Margin = new Thickness(0, offset, 0, 0);
            CanvasZoomText.Margin = new Thickness(0, offset / 2, 0, 0);
            CanvasZoomMinus.Visibility = Visibility.Visible;
            CanvasZoomPlus.Visibility = Visibility.Visible;
            ZoomPlusCircle.Opacity = GetButtonOpacity();
            ZoomMinusCircle.Opacity = GetButtonOpacity();
            // mMinInMapButtonY is set to 475 whatever the offset. Each Show* method that shows its
            // button overwrites this value, so it holds the top of the button shown last, not the
            // smallest Y.
            mMinInMapButtonY = 475;
        }
        /// <summary>
        /// Like the refresh and center buttons, the compass button is repositioned even when
        /// hidden. Its top is 315 + offset, so offset 20 puts it at 335 and, when shown, sets
        /// mMinInMapButtonY to 335.
        /// </summary>
        public void ShowNorthButton(bool show, double offset)
        {
            CompassCanvas.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            CompassCanvas.Margin = new Thickness(CompassCanvas.Margin.Left, 315 + offset, 0, 0);
            CompassCircle.Opacity = GetButtonOpacity();
            if (show) mMinInMapButtonY = 315 + (int)offset;
        }
        /// <summary>
        /// The refresh button uses base top 395 and records that value in mMinInMapButtonY when
        /// shown.
        /// </summary>
        public void ShowRefreshButton(bool show, double offset)
        {
            CanvasRefresh.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            CanvasRefresh.Margin = new Thickness(CanvasRefresh.Margin.Left, 395 + offset, 0, 0);
            RefreshCircle.Opacity = GetButtonOpacity();
            if (show) mMinInMapButtonY = 395 + (int)offset;
        }
        /// <summary>
        /// The center-on-observer button uses base top 235 and records that value in
        /// mMinInMapButtonY when shown.
        /// </summary>
        public void ShowCenterMapButton(bool show, double offset)
        {
            CenterObserverCanvas.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            CenterObserverCanvas.Margin = new Thickness(CenterObserverCanvas.Margin.Left, 235 + offset, 0, 0);
            CenterObserverCirlce.Opacity = GetButtonOpacity();
            if (show) mMinInMapButtonY = 235 + (int)offset;
        }
        public void ShowCrosshairs()
        {
            // The crosshair marks the map center, so it is hidden while the map follows the
            // observer, even when the option is on.
            if (App.MapOptions.ShowCrossHairs && !(App.MapProjection.View.ObserverCenterMap))
            {
                CrosshairImage.Visibility = Visibility.Visible;
            }
            else
            {
                CrosshairImage.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Shows or hides both corner handles and the selection rectangle as one group, so a handle
        /// is never visible without its area.
        /// </summary>
        public void ShowDownloadButtons(bool show)
        {
            DownloadLeftUpper.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            DownloadRightBottom.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            DownloadArea.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// All map buttons share one opacity, chosen by the dark-button option.
        /// </summary>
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
        /// Rebuilds the application bar for the current mode: download, track editing, or normal
        /// map. The lists are cleared first and new buttons are created on each call, so repeated
        /// calls do not pile up entries or handlers.
        /// </summary>
        protected void ShowAppBar(bool download_mode)
        {
            if (ApplicationBar == null)
            {
                ApplicationBar = new ApplicationBar();
            }
            ApplicationBar.Buttons.Clear();
            ApplicationBar.MenuItems.Clear();

            // Download mode offers only start and cancel.
            if (download_mode)
            {
                // Download mode
                ApplicationBar.Mode = ApplicationBarMode.Default;
                ApplicationBarIconButton appbarbutton = new ApplicationBarIconButton(new Uri("/Images/appbar.check.rest.png", UriKind.Relative));
                appbarbutton.Text = AppResources.String_Download;
                this.ApplicationBar.Buttons.Add(appbarbutton);
                appbarbutton.Click += new EventHandler(AppBarMenu_StartDownload);
                appbarbutton = new ApplicationBarIconButton(new Uri("/Images/appbar.cancel.rest.png", UriKind.Relative));
                appbarbutton.Text = AppResources.String_Cancel;
                this.ApplicationBar.Buttons.Add(appbarbutton);
                appbarbutton.Click += new EventHandler(AppBarMenu_CancelDownload);
            }
            else if (App.TrackingManager.IsEditMode && App.TrackingManager.EditTrack != null)
            {
                // Editmode
                ApplicationBar.Mode = ApplicationBarMode.Default;
                ApplicationBarIconButton appbarbutton = null;
                // In move mode OK accepts the moved point and cancel discards it. In the other
                // edit sub-modes the single OK button runs TrackEditor_Cancel and leaves the
                // editor.
                if (App.TrackingManager.IsMoveMode)
                {
                    appbarbutton = new ApplicationBarIconButton(new Uri("/Images/appbar.check.rest.png", UriKind.Relative));
                    appbarbutton.Text = AppResources.String_OK;
                    this.ApplicationBar.Buttons.Add(appbarbutton);
                    appbarbutton.Click += new EventHandler(TrackEditor_Accept);
                    appbarbutton = new ApplicationBarIconButton(new Uri("/Images/appbar.cancel.rest.png", UriKind.Relative));
                    appbarbutton.Text = AppResources.String_Cancel;
                    this.ApplicationBar.Buttons.Add(appbarbutton);
                    appbarbutton.Click += new EventHandler(TrackEditor_Cancel);
                }
                else
                {
                    appbarbutton = new ApplicationBarIconButton(new Uri("/Images/appbar.check.rest.png", UriKind.Relative));
                    appbarbutton.Text = AppResources.String_OK;
                    this.ApplicationBar.Buttons.Add(appbarbutton);
                    appbarbutton.Click += new EventHandler(TrackEditor_Cancel);
                }
            }
            else
            {
                // Normal mode
                if (App.MapOptions.MapAppBarHide)
                {
                    ApplicationBar.Mode = ApplicationBarMode.Minimized;
                }
                else
                {
                    ApplicationBar.Mode = ApplicationBarMode.Default;
                }
                ApplicationBar.Opacity = GetButtonOpacity();

                ApplicationBarIconButton appbarbutton = new ApplicationBarIconButton(new Uri("/Images/appbar.favs.rest.png", UriKind.Relative));
                appbarbutton.Text = AppResources.String_Favorites;
                this.ApplicationBar.Buttons.Add(appbarbutton);
                appbarbutton.Click += new EventHandler(AppBarButton_Favs);

                if (App.IsOutdoorVersion)
                {
                    appbarbutton = new ApplicationBarIconButton(new Uri("/Images/appbar.trackmanager.png", UriKind.Relative));
                    appbarbutton.Text = AppResources.String_Tracks;
                    this.ApplicationBar.Buttons.Add(appbarbutton);
                    appbarbutton.Click += new EventHandler(AppBarButton_Tracks);
                }

                // The Monitor button is wired to the compass handler.
                appbarbutton = new ApplicationBarIconButton(new Uri("/Images/appbar.monitor.png", UriKind.Relative));
                appbarbutton.Text = AppResources.String_Monitor;
                this.ApplicationBar.Buttons.Add(appbarbutton);
                appbarbutton.Click += new EventHandler(AppBarMenu_Compass);

                // In the outdoor build, Layer is a button only while nothing is being navigated;
                // during navigation its slot goes to Cancel Target and Layer moves to the menu
                // below.
                if ((App.TrackNavigation.ActiveTrack == null && App.MapProjection.View.TargetWayPoint == null) || !App.IsOutdoorVersion)
                {
                    appbarbutton = new ApplicationBarIconButton(new Uri("/Images/appbar.layer.png", UriKind.Relative));
                    appbarbutton.Text = AppResources.String_Layer;
                    this.ApplicationBar.Buttons.Add(appbarbutton);
                    appbarbutton.Click += new EventHandler(AppBarButton_Layer);
                }

                if (App.TrackNavigation.ActiveTrack != null || App.MapProjection.View.TargetWayPoint != null)
                {
                    appbarbutton = new ApplicationBarIconButton(new Uri("/Images/appbar.nogo.png", UriKind.Relative));
                    appbarbutton.Text = AppResources.String_Cancel_Target;
                    this.ApplicationBar.Buttons.Add(appbarbutton);
                    appbarbutton.Click += new EventHandler(AppBarButton_StopGo);
                }

                if (App.TrackNavigation.ActiveTrack != null || App.MapProjection.View.TargetWayPoint != null)
                {
                    if (App.IsOutdoorVersion)
                    {
                        ApplicationBarMenuItem appbarmenu = new ApplicationBarMenuItem();
                        appbarmenu.Text = AppResources.String_Layer + "...";
                        this.ApplicationBar.MenuItems.Add(appbarmenu);
                        appbarmenu.Click += new EventHandler(AppBarButton_Layer);
                    }
                }

                ApplicationBarMenuItem appbarmenu1 = new ApplicationBarMenuItem();
                appbarmenu1.Text = AppResources.String_Menu_map_options;
                this.ApplicationBar.MenuItems.Add(appbarmenu1);
                appbarmenu1.Click += new EventHandler(AppBarMenu_MapOptions);

                // The filter entry appears only when there is something to filter: an enabled
                // local GPX file with a non-empty path, or an enabled geocaching source. Save
                // caches needs at least one loaded cache.
                if (App.IsGeocachingVersion)
                {
                    if ((App.LocalFileWayPointManager.IsEnabled && App.LocalFileWayPointManager.GPXFilePath.Length > 0) || App.GeocachingManager.IsEnabled)
                    {
                        appbarmenu1 = new ApplicationBarMenuItem();
                        appbarmenu1.Text = AppResources.String_Filter + "...";
                        this.ApplicationBar.MenuItems.Add(appbarmenu1);
                        appbarmenu1.Click += new EventHandler(AppBarButton_Filter);
                    }
                    if (App.GeocachingManager.Count > 0)
                    {
                        appbarmenu1 = new ApplicationBarMenuItem();
                        appbarmenu1.Text = AppResources.String_Menu_save_caches;
                        this.ApplicationBar.MenuItems.Add(appbarmenu1);
                        appbarmenu1.Click += new EventHandler(AppBarMenu_SaveCaches);
                    }
                }
                // Map download is offered only when a network is available and the current map
                // source can be downloaded.
                if (NetworkInterface.GetIsNetworkAvailable() && App.MapManager.Source.IsDownloadable)
                {
                    appbarmenu1 = new ApplicationBarMenuItem();
                    appbarmenu1.Text = AppResources.String_Menu_map_download;
                    this.ApplicationBar.MenuItems.Add(appbarmenu1);
                    appbarmenu1.Click += new EventHandler(AppBarButton_DownloadMap);
                };
            }
        }

        private void LocalFileWayPointManager_LoadDone(object sender, EventArgs e)
        {
            // Clears the loading label, refreshes the waypoint managers without the tap-position
            // overload, and updates the info visibility. LoadStart sets the same label before
            // loading begins.
            mLabelStates.SetState("LOAD_WP", false);
            UpdateWayPointManagers(false);
            UpdateInfoVisibility();
        }
        private void LocalFileWayPointManager_LoadStart(object sender, EventArgs e)
        {
            mLabelStates.SetState("LOAD_WP", true);
            UpdateInfoVisibility();
        }
        private void MapImage_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void MapImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void MapImage_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
        }

        private void OnTapLeftUpper(object sender, GestureEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// The tap, drag-start and drag-completed handlers of both corner handles only mark the
        /// gesture as handled, so it does not reach the map below.
        /// </summary>
        private void OnDragStartedLeftUpper(object sender, DragStartedGestureEventArgs e)
        {
            e.Handled = true;
        }
        private void OnDragDeltaLeftUpper(object sender, DragDeltaGestureEventArgs e)
        {
            // The upper-left handle moves its own corner while the lower-right edge stays fixed:
            // width and height shrink by the drag, and the margin moves by the same amount.
            // Example: width 200, a drag of 50 to the right gives width 150 and moves the left
            // margin 50 to the right. Any delta that would make either size zero or negative is
            // rejected for both axes.
            if ((DownloadArea.Width - e.HorizontalChange > 0) && (DownloadArea.Height - e.VerticalChange > 0))
            {
                TransformLeftUpper.TranslateX += e.HorizontalChange;
                TransformLeftUpper.TranslateY += e.VerticalChange;
                DownloadArea.Width -= e.HorizontalChange;
                DownloadArea.Height -= e.VerticalChange;
                DownloadArea.Margin = new Thickness(DownloadArea.Margin.Left + e.HorizontalChange, DownloadArea.Margin.Top + e.VerticalChange, 0, 0);
                UpdateDownloadInfo(true);
            }
            e.Handled = true;
        }
        private void OnDragCompletedLeftUpper(object sender, DragCompletedGestureEventArgs e)
        {
            e.Handled = true;
        }

        private void OnTapRightBottom(object sender, GestureEventArgs e)
        {
            e.Handled = true;
        }
        private void OnDragStartedRightBottom(object sender, DragStartedGestureEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// The lower-right handle grows or shrinks the area from its top-left corner, so the margin
        /// stays as it is. A delta that would make the width or height zero or negative is ignored
        /// entirely.
        /// </summary>
        private void OnDragDeltaRightBottom(object sender, DragDeltaGestureEventArgs e)
        {
            if ((DownloadArea.Width + e.HorizontalChange > 0) && (DownloadArea.Height + e.VerticalChange > 0))
            {
                TransformRightBottom.TranslateX += e.HorizontalChange;
                TransformRightBottom.TranslateY += e.VerticalChange;
                DownloadArea.Width += e.HorizontalChange;
                DownloadArea.Height += e.VerticalChange;
                UpdateDownloadInfo(true);
            }
            e.Handled = true;
        }
        private void OnDragCompletedRightBottom(object sender, DragCompletedGestureEventArgs e)
        {
            e.Handled = true;
        }

        private void OnGestureBegin(object sender, GestureEventArgs e)
        {
            // All gesture flags are cleared at the start of each gesture, so OnGestureCompleted
            // only sees flags set during the current gesture.
            isOnTap = false;
            isOnDrag = false;
            isOnPinch = false;
            isOnHold = false;
            isOnDoubleTap = false;
        }
        private void OnGestureCompleted(object sender, GestureEventArgs e)
        {
            // If no gesture flag was set, the gesture is treated as a tap. The sender is passed as
            // null, and OnTap does not use it.
            if (!isOnDoubleTap && !isOnDrag && !isOnHold && !isOnPinch && !isOnTap)
            {
                OnTap(null, e);
            }
            else if (!isOnTap)
            {
                AutoHideButtons(false);
            }
            // Any drag in progress is finished here, after the tap handling.
            if (isDraging)
            {
                DragCompleted();
            }
        }

        private void OnTap(object sender, GestureEventArgs e)
        {
            // The flag is set before any early return, so that OnGestureCompleted does not handle
            // the same tap a second time.
            isOnTap = true;

            // "tap away" works different to normal tap behavior
            // For "tap away" we need to detect every tap on map, also if we tap on buttons on side corners
            // AND we need the coords of the tap for adding waypoints.

            // Try to get pinned elements
            // Hit test fails for many UI elements, so we do comparism by it's location x / y to tap position

            if (App.IsMapDownloadMode)
            {
                return;
            }

            if (GoMenu.Visibility == Visibility.Visible)
            {
                return;
            }

            // Consumes exactly one tap when requested, then clears the flag.
            if (mDisableNextTap)
            {
                mDisableNextTap = false;
                return;
            }
            // The position is taken relative to the root visual and shifted up by the offset read
            // in GestureMargin.
            Point p = e.GetPosition(null);
            p.Y -= mVerticalOffset720p;

            if (IsClipControl(p))
            {
                return;
            }
            // Taps right of the manual zoom column and no more than 20 above the recorded button
            // top count as button taps while the buttons are shown. Example: with mMinInMapButtonY
            // at 235, a tap at Y 220 is inside, since 220 > 215. Such a tap only closes the
            // previews.
            if (p.X > CanvasZoomManual.Margin.Left && p.Y > mMinInMapButtonY - 20 && !mAutoHideButtons_Active)
            {
                ShowWaypointPreview(null);
                ShowPositionInfo(null);
                return;
            }
            // Whether the buttons were hidden before this tap is saved before
            // AutoHideButtons(false) shows them; the no-waypoint branch below uses this saved
            // state.
            mAutoHideButtons_WasActive = mAutoHideButtons_Active;
            AutoHideButtons(false);
            ShowInfoCanvas(false);

            // Calc which POI was near by
            double MinimalDistance = 1000000;

            
            MapWaypoint NearestWayPoint = null;

            bool FoundNearest = false;
            // TapWorldPoint holds the tap's screen position; distances below are measured against
            // each waypoint's ClientPosition, and GetWorldCoords turns it into a map position.
            PointD TapWorldPoint = new PointD();
            TapWorldPoint.Set(p.X, p.Y, false);


            if (App.TrackingManager.IsEditMode && App.IsOutdoorVersion)
            { // Track-Edit-Mode
                PointD PointTapped = GetWorldCoords(TapWorldPoint);
                // In move mode a tap only places the new position and shows its coordinates; no
                // waypoint is selected.
                if (App.TrackingManager.IsMoveMode)
                {
                    // New position selected
                    ShowTrackMovePoint(PointTapped, true);
                    TrackEditor.Message.Text = App.CoordFormat.GetConverted(TrackMovePoint);
                    return;
                }
                if (App.TrackingManager.IsAddMode)
                {
                    // If the first path segment has exactly two points less than one meter apart,
                    // the tap moves the second point instead of adding a third. Otherwise the
                    // point is inserted at the index of the current TrackMoveWayPoint.
                    if ((App.TrackingManager.EditTrack.Path[0].Points.Count == 2) && (App.TrackingManager.EditTrack.Path[0].Points[0].Position.DistanceMeters(App.TrackingManager.EditTrack.Path[0].Points[1].Position) < 1))
                    {
                        App.TrackingManager.EditTrack.Path[0].Points[1].Position.Set(PointTapped);
                    }
                    else
                    {
                        App.TrackingManager.EditTrack.AddPoint(TrackMoveWayPoint.PointIndex, PointTapped);
                    }
                    AcceptTrackChanges(true);
                    // After the accept, the waypoint at index Points - 1 becomes the move point,
                    // so the next tap adds after it.
                    TrackMoveWayPoint = (TrackWayPoint)App.TrackingManager.EditTrack.Waypoints.AllWayPoints[(int)(App.TrackingManager.EditTrack.Statistics.Points - 1)];
                    TrackEditor.Message.Text = AppResources.String_Track_Add_Mode;
                    TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);
                    return;
                }
                // In select mode only the waypoints of the edited track are searched.
                TrackEditor.Message.Text = AppResources.String_Track_Select_Mode;
                if (App.TrackingManager.EditTrack != null)
                {
                    // Search only in selected track mode!
                    MapWaypoint near = GetNearestWaypoint(App.TrackingManager.EditTrack.Waypoints, TapWorldPoint, MinimalDistance);
                    if (near != null)
                    {
                        NearestWayPoint = near;
                        MinimalDistance = NearestWayPoint.ClientPosition.Distance(TapWorldPoint);
                        FoundNearest = true;
                    }
                }
            }
            else
            { // Map-Mode
                // Favorites are searched only when they are shown. A favorite hit leaves
                // FoundNearest false, which the target check below depends on.
                if (App.MapOptions.ShowFavorites)
                {
                    MapWaypoint near = GetNearestWaypoint(App.MapWaypointFavorites, TapWorldPoint, MinimalDistance);
                    if (near != null)
                    {
                        NearestWayPoint = near;
                        MinimalDistance = NearestWayPoint.ClientPosition.Distance(TapWorldPoint);
                        FoundNearest = false;
                    }
                }
                // Each source receives the running nearest waypoint, the distance and the found
                // flag by reference, so the result is the closest hit across all sources.
                SearchNearestWaypoint(App.PanoramioManager, ref NearestWayPoint, TapWorldPoint, ref MinimalDistance, ref FoundNearest, true);
                SearchNearestWaypoint(App.GeocachingManager, ref NearestWayPoint, TapWorldPoint, ref MinimalDistance, ref FoundNearest, true);
                SearchNearestWaypoint(App.GPSiesManager, ref NearestWayPoint, TapWorldPoint, ref MinimalDistance, ref FoundNearest, true);
                SearchNearestWaypoint(App.POIManager, ref NearestWayPoint, TapWorldPoint, ref MinimalDistance, ref FoundNearest, true);
                SearchNearestWaypoint(App.LocalFileWayPointManager, ref NearestWayPoint, TapWorldPoint, ref MinimalDistance, ref FoundNearest, true);
                SearchNearestWaypoint(App.StageManager, ref NearestWayPoint, TapWorldPoint, ref MinimalDistance, ref FoundNearest, true);

                foreach (Track each in App.TrackingManager.ActiveTracks)
                {
                    SearchNearestWaypoint(each.Waypoints, ref NearestWayPoint, TapWorldPoint, ref MinimalDistance, ref FoundNearest, true);
                }
                // The active route is searched only when it is not already treated as the active
                // track.
                if (mRouteIsActiveTrack == false && App.RouteManager.ActiveRoute != null)
                {
                    SearchNearestWaypoint(App.RouteManager.ActiveRoute.Waypoints, ref NearestWayPoint, TapWorldPoint, ref MinimalDistance, ref FoundNearest, true);
                }

                App.IsWayPointEditDetailsAlsoForTarget = false;

                // Target is also a waypoint which was found in searching
                if (App.MapProjection.View.TargetWayPoint != null)
                {
                    double TargetDistance = App.MapProjection.View.TargetWayPoint.ClientPosition.Distance(TapWorldPoint);
                    // An exact tie with FoundNearest still false means the nearest hit lies at the
                    // target's own position, so the edit details also apply to the target.
                    // Otherwise the target wins whenever it is as close or closer.
                    if (TargetDistance == MinimalDistance && FoundNearest == false)
                    {
                        // Seems to target is a waypoint which was previously found in searching
                        App.IsWayPointEditDetailsAlsoForTarget = true;
                    }
                    else if (TargetDistance <= MinimalDistance)
                    {
                        MinimalDistance = TargetDistance;
                        NearestWayPoint = App.MapProjection.View.TargetWayPoint;
                        FoundNearest = true;
                    };
                }
            }

            // Search for waypoint with min-distance
            if (NearestWayPoint != null && MinimalDistance < 30)
            {
                App.MapProjection.View.SelectedWayPoint = NearestWayPoint;
                App.SelectedWaypointName = NearestWayPoint.Name;

                ShowPositionInfo(null);
                ShowWaypointPreview(NearestWayPoint);

                // In edit mode every candidate came from the edit track, so the cast to
                // TrackWayPoint matches what was searched.
                if (App.TrackingManager.IsEditMode && App.IsOutdoorVersion)
                {
                    TrackMoveWayPoint = (TrackWayPoint)NearestWayPoint;
                    TrackEditor.ShowSpeak(App.TrackingManager.EditTrack, 0, TrackMoveWayPoint.PointIndex);
                }
            }
            else
            {
                ShowWaypointPreview(null);

                // The position info closes when the tap is more than 50 away from where it is
                // shown, or when this tap brought back hidden buttons. Otherwise the tap is stored
                // and the counter set to 1, and OnTapOutside later shows the position info for it.
                if ((isPositionInfoVisible && TapWorldPoint.Distance(PositionInfoClientPosition) > 50) || mAutoHideButtons_WasActive)
                {
                    ShowPositionInfo(null);
                }
                else
                {
                    // User tapped once outside waypoint
                    // Another place on map is tapped outside a waypoint, maybe this touch doesn't induce a manipulation event?
                    // To show pos-info we wait three seconds and check after that, if user tapped once more at this position
                    mOnTapOutsideCounter = 1;
                    mLastTapPosition.X = TapWorldPoint.X;
                    mLastTapPosition.Y = TapWorldPoint.Y;
                }
            }
            // Reset so the next tap starts without the state saved from this one.
            mAutoHideButtons_WasActive = false;
        }

        /// <summary>
        /// Shows the position info for the tap stored by OnTap, but only in the outdoor build. It
        /// is skipped while a preview was visible or a track is being edited.
        /// </summary>
        private void OnTapOutside()
        {
            if (!App.IsOutdoorVersion)
            {
                return;
            }
            // After tap outside a waypoint user had to tab for time x to show positioninfo.
            if (!wasPreviewVisible && !App.TrackingManager.IsEditMode)
            {
                PointD PointTapped = GetWorldCoords(mLastTapPosition);
                ShowPositionInfo(PointTapped);
            }
            ShowTrackEditModeMessage();
            // The preview flag is cleared after each use, so it only affects the next call.
            wasPreviewVisible = false;
        }

        /// <summary>
        /// Reports whether the point lies on any visible overlay panel, checked one by one in the
        /// order below. A hidden panel never blocks a tap; the play button is tested as a canvas
        /// with IsInCanvas.
        /// </summary>
        protected bool IsClipControl(Point p)
        {
            if (PreviewGeocache.Visibility == Visibility.Visible && IsInControl(PreviewGeocache, p))
            {
                return true;
            }
            if (PreviewPanoramio.Visibility == Visibility.Visible && IsInControl(PreviewPanoramio, p))
            {
                return true;
            }
            if (PreviewWaypoint.Visibility == Visibility.Visible && IsInControl(PreviewWaypoint, p))
            {
                return true;
            }
            if (PreviewPOI.Visibility == Visibility.Visible && IsInControl(PreviewPOI, p))
            {
                return true;
            }
            if (PreviewTrackPoint.Visibility == Visibility.Visible && IsInControl(PreviewTrackPoint, p))
            {
                return true;
            }
            if (MapPositionInfo.Visibility == Visibility.Visible && IsInControl(MapPositionInfo, p))
            {
                return true;
            }
            if (MapPositionInfoButtons.Visibility == Visibility.Visible && IsInControl(MapPositionInfoButtons, p))
            {
                return true;
            }
            if (TrackEditor.Visibility == Visibility.Visible && IsInControl(TrackEditor, p))
            {
                return true;
            }
            if (TrackPointEditButtons.Visibility == Visibility.Visible && IsInControl(TrackPointEditButtons, p))
            {
                return true;
            }
            if (CanvasButtonPlay.Visibility == Visibility.Visible && IsInCanvas(CanvasButtonPlay, p))
            {
                return true;
            }
            if (InfoNavigationPanel.Visibility == Visibility.Visible && IsInControl(InfoNavigationPanel, p))
            {
                return true;
            }
            if (InfoNavigationPanel2.Visibility == Visibility.Visible && IsInControl(InfoNavigationPanel2, p))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses a box test by position, not a hit test. Margins are read as offsets from the root's
        /// top-left corner. Any alignment other than Left is treated as centered in the root width,
        /// so a 400-wide control in a 480-wide root starts at X 40.
        /// </summary>
        private bool IsInControl(Control ctrl, Point p)
        {
            double maxW = ((System.Windows.FrameworkElement)Application.Current.RootVisual).DesiredSize.Width;

            FrameworkElement frameworkUIElement = ctrl as FrameworkElement;
            double ElementActualW = frameworkUIElement.ActualWidth;
            double ElementActualH = frameworkUIElement.ActualHeight;

            double ControlActualLeft = 0;
            if (ctrl.HorizontalAlignment == System.Windows.HorizontalAlignment.Left)
            {
                ControlActualLeft = ctrl.Margin.Left;
            }
            else
            {
                // Center
                ControlActualLeft = (maxW - ElementActualW) / 2;
            }
            // X is inclusive at both edges, while Y excludes both the top margin and the bottom
            // edge.
            if (p.X >= ControlActualLeft && p.Y > ctrl.Margin.Top && p.X <= ControlActualLeft + ElementActualW)
            {
                if (p.Y < ctrl.Margin.Top + ElementActualH)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
