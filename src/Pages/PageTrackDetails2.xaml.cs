/*
 * Shows one track, route or live recording: its statistics, height, speed and distance charts, a
 * preview map with start and end flags, and a point-by-point scrubber. The Loaded handler does
 * one-time setup from the query string, and also re-runs setup each time the page comes back from
 * the color, upload or fullscreen pages. The field mCurrent is the shared state that every handler
 * reads; each Calculate call on its statistics is followed by ShowStatistics and a map redraw.
 * Edits to the name, description, type, color or path are held in memory until CheckChanges saves
 * them or rolls them back when the page is left.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Device.Location;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyTrax.Controls;
using MyTrax.Model.GPX;
using MyTrax.Model.Route;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;
using GestureEventArgs = System.Windows.Input.GestureEventArgs;

namespace MyTrax.Pages
{
    public partial class PageTrackDetails2 : PhoneApplicationPage
    {
        /// <summary>
        /// Snapshot of the activity type when the statistics were last shown. CheckChanges compares
        /// it with the current type to decide whether to save.
        /// </summary>
        protected MyTrax.Model.Track.TrackType mInitialTrackType;
        /// <summary>
        /// Snapshot of the name, taken in ShowStatistics and SaveTrack, used by CheckChanges to
        /// detect an unsaved rename.
        /// </summary>
        protected string mInitialName = string.Empty;
        protected string mInitialDescription = string.Empty;
        protected Track mCurrent; /** last loaded or recorded track */
        /// <summary>
        /// Reference to the path list as it was when loaded, or after recording stopped.
        /// CheckChanges puts it back when the user declines to save path edits.
        /// </summary>
        protected List<TrackSegment> mOriginalPath; /** on cancel track editing the original path should be loaded */
        /// <summary>
        /// Read from the query string. When set, AppBar_Go removes one back-stack entry before
        /// moving to the map.
        /// </summary>
        protected bool mDeleteTrackManagerPage;
        protected bool mDeleteOneMorePage;
        /// <summary>
        /// Holds exactly two markers: index 0 is the start flag and index 1 is the target. ShowMap
        /// and UpdateMap move them to the first and last track points.
        /// </summary>
        protected MapWaypoints mWaypoints = new MapWaypoints();
        protected int mUpdateCounter;
        /// <summary>
        /// Minimum gap in seconds between redraws while recording. TrackingManager_RecordPointAdded
        /// compares it with the time since mLastRecordUpdate.
        /// </summary>
        protected int mUpdateLimit = 4; // Update every seconds the record track details
        /// <summary>
        /// MinValue makes the first recorded point always pass the throttle check.
        /// </summary>
        protected DateTime mLastRecordUpdate = DateTime.MinValue;
        /// <summary>
        /// Drives automatic playback. Each 400 ms tick advances the scrubber by one point.
        /// </summary>
        protected DispatcherTimer mPlayTimer = new DispatcherTimer();
        /// <summary>
        /// Keeps the playback state across Unloaded and Loaded, so playback resumes after a visit
        /// to another page.
        /// </summary>
        protected bool mPlayTimerWasRunning;
        /// <summary>
        /// Index of the point shown by the scrubber. SetMapTrackPoint reads it and the
        /// TrackScroll_* methods change it.
        /// </summary>
        protected int mTrackPos;
        protected bool mShowRoute;
        /// <summary>
        /// Current reduction tolerance. It starts at zero and is raised on each Reduce command.
        /// </summary>
        protected double mDouglasPeuckerTolerance;

        /// <summary>
        /// Set at the end of the first Loaded call. Later Loaded calls, for example after returning
        /// from another page, then skip the one-time setup.
        /// </summary>
        protected bool is_loaded;
        protected bool is_recording;
        /// <summary>
        /// Set only by a path edit (Reduce). CheckChanges asks for confirmation only when this flag
        /// is set.
        /// </summary>
        protected bool is_edited;
        /// <summary>
        /// Set before navigating to the export page so the next Loaded call checks
        /// App.UploadSuccessful.
        /// </summary>
        protected bool is_upload_mode;
        /// <summary>
        /// Set before opening the color page so the next Loaded call applies App.PageColor_Color.
        /// </summary>
        protected bool is_color_page;
        /// <summary>
        /// Marks changes that need only an index save (color, show-track-points). CheckChanges
        /// handles them separately from track saves.
        /// </summary>
        protected bool is_value_changes;

        /// <summary>
        /// Chart series that ShowStatistics rebuilds. Each entry pairs an hh:mm elapsed-time label
        /// with a value floored to two decimals.
        /// </summary>
        ObservableCollection<ChartLabelValue> dataHeight = new ObservableCollection<ChartLabelValue>();
        ObservableCollection<ChartLabelValue> dataSpeed = new ObservableCollection<ChartLabelValue>();
        ObservableCollection<ChartLabelValue> dataDistance = new ObservableCollection<ChartLabelValue>();
        

        /// <summary>
        /// Clears every statistics field and resets App.TrackDetailChanged. That flag is set to
        /// true again only when CheckChanges saves.
        /// </summary>
        public PageTrackDetails2()
        {
            InitializeComponent();
            InitStatistics();
            App.TrackDetailChanged = false;
        }


        /// <summary>
        /// Runs on every visit, not just the first. Subscriptions made here are balanced by the
        /// Unloaded handler, and the is_loaded flag separates first-time setup from a redraw on
        /// return.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.TrackingManager.LoadTrackAsyncDone += new EventHandler<EventArgs>(TrackingManager_LoadTrackAsyncDone);
            App.TrackingManager.RecordPointAdded += new EventHandler<EventArgs>(TrackingManager_RecordPointAdded);

            mPlayTimer.Interval = new TimeSpan(0, 0, 0, 0, 400);
            // Removing the handler before adding it keeps exactly one subscription, even though
            // Loaded runs many times on the same page instance.
            mPlayTimer.Tick -= mPlayTimer_Tick;
            mPlayTimer.Tick += mPlayTimer_Tick;

            if (mPlayTimerWasRunning)
            {
                mPlayTimer.Start();
            }

            // Do this only once
            if (!is_loaded)
            {
                // Check of route or track record
                if (NavigationContext.QueryString.ContainsKey("ShowRoute"))
                {
                    // The query flags are mutually exclusive in effect. ShowRoute wins over
                    // ShowRecord, and with neither set the tracking manager's current track is
                    // shown.
                    mShowRoute = Convert.ToBoolean(NavigationContext.QueryString["ShowRoute"]);
                }

                if (NavigationContext.QueryString.ContainsKey("ShowRecord"))
                {
                    is_recording = Convert.ToBoolean(NavigationContext.QueryString["ShowRecord"]);
                }

                if (NavigationContext.QueryString.ContainsKey("DeleteTrackManagerPage"))
                {
                    mDeleteTrackManagerPage = Convert.ToBoolean(NavigationContext.QueryString["DeleteTrackManagerPage"]);
                }

                if (NavigationContext.QueryString.ContainsKey("DeleteOneMorePage"))
                {
                    mDeleteOneMorePage = Convert.ToBoolean(NavigationContext.QueryString["DeleteOneMorePage"]);
                }

                // Init waypoints
                mWaypoints.Clear();
                // Creates the start and target markers once. ShowMap later only moves their
                // positions.
                mWaypoints.Add(new MapWaypoint(App.WayPointTypes.GetType("flag_green", true)));
                mWaypoints.Add(new MapWaypoint(App.WayPointTypes.GetType("target", true)));

                // Show route or track
                if (mShowRoute)
                {
                    mCurrent = App.RouteManager.ActiveRoute;
                    // A Calculate call with -1 is used throughout the page for the full-track
                    // statistics. The route's type is then taken from the route parameters instead
                    // of from the track.
                    mCurrent.Statistics.Calculate(mCurrent, -1);
                    mCurrent.Statistics.Type = RouteManager.GetTrackType(App.RouteManager.Parameters.Type);
                    ShowStatistics(mCurrent);
                    ShowMap();
                }
                else if (is_recording)
                {
                    // A recording may not exist yet. In that case mCurrent stays null and only the
                    // empty statistics and a map centered on the observer are shown.
                    mCurrent = App.TrackingManager.RecordTrack;

                    RecordPanel.Visibility = Visibility.Visible;
                    PanelTrackOptions.Visibility = Visibility.Collapsed;
                    ShowRecordState();

                    InitStatistics();

                    if (mCurrent != null)
                    {
                        if (mCurrent.Statistics == null)
                        {
                            mCurrent.Statistics = new MyTrax.Model.Track.TrackStatistics();
                        }

                        mCurrent.Statistics.Calculate(mCurrent, -1); 
                        ShowStatistics(mCurrent);
                    }

                    ShowMap();
                }
                else if (App.TrackingManager.CurrentTrack != null)
                {
                    mCurrent = App.TrackingManager.CurrentTrack;

                    // The track is shown only when its first segment already has points. Otherwise
                    // it is loaded in the background, and TrackingManager_LoadTrackAsyncDone
                    // finishes the display and hides the progress bar.
                    if (mCurrent.Path.Count == 0 || mCurrent.Path[0].Points.Count == 0)
                    {
                        App.TrackingManager.LoadTrackAsync(mCurrent);
                        PerformanceProgressBar.IsIndeterminate = true;
                    }
                    else
                    {
                        mCurrent.Statistics.Calculate(mCurrent, -1);
                        ShowStatistics(mCurrent);
                        ShowMap();
                    }                    
                }  

                if (mCurrent != null)
                {
                    // Captures the path for rollback. In the async case
                    // TrackingManager_LoadTrackAsyncDone captures it again once the points are in.
                    mOriginalPath = mCurrent.Path;
                    chkShowTrackPoints.IsChecked = mCurrent.ShowTrackPoints;
                }
            }
            else
            {
                // On return from another page, the map is redrawn and re-centered on the scrubber
                // point that was selected before leaving.
                ShowMap();

                SetMapTrackPoint();
            }

            // Check if coming from upload page. Track uploaded? Set and save
            if (is_upload_mode)
            {
                is_upload_mode = false;
                // The is_loaded check limits this to a real return to an already set-up page, not
                // a first load.
                if (App.UploadSuccessful && is_loaded)
                {
                    if (mCurrent != null && mCurrent.Statistics != null)
                    {
                        mCurrent.Statistics.IsUploaded = true;
                        App.TrackingManager.SaveIndex();
                        mCurrent.SendPropertyChangedEvents();
                    }
                }
            }

            // Return from color page
            if (mCurrent != null)
            {
                if (is_color_page)
                {
                    is_color_page = false;
                    SetColor(App.PageColor_Color);
                }
                else
                {
                    // Pure black counts as "no color assigned". Such a track gets the palette
                    // color for the next active slot; for example, with two active tracks it gets
                    // the color of index 3.
                    if ((mCurrent.MapColor.R == 0) && (mCurrent.MapColor.G == 0) && (mCurrent.MapColor.B == 0))
                    {
                        mCurrent.MapColor = TrackingManager.GetColorOfActiveIndex(App.TrackingManager.GetNumberOfActiveTracks() + 1);
                    }
                    SetColor(mCurrent.MapColor);
                }
            }

            BuildAppBar();
            // Set last, so handlers fired during setup, such as TrackType_SelectionChanged from
            // ShowStatistics, still see the page as not loaded.
            is_loaded = true;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.TrackingManager.LoadTrackAsyncDone -= TrackingManager_LoadTrackAsyncDone;
            App.TrackingManager.RecordPointAdded -= TrackingManager_RecordPointAdded;
            // Records whether playback was running before stopping it, so Loaded can restart it.
            mPlayTimerWasRunning = mPlayTimer.IsEnabled;
            mPlayTimer.Stop();
        }

        /// <summary>
        /// Back first closes an open edit menu without leaving. Otherwise pending changes are
        /// settled and navigation is done here by hand.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            if (TrackEditMenu.Visibility == System.Windows.Visibility.Visible)
            {
                TrackEditMenu.Visibility = Visibility.Collapsed;

                if (e != null)
                {
                    e.Cancel = true;
                }
            }
            else
            {
                try
                {
                    // Errors while saving are swallowed so the user can still leave the page. They
                    // are shown only when exception display is enabled.
                    CheckChanges();
                }
                catch (Exception exc)
                {
                    if (App.IsShowExceptions())
                    {
                        MessageBox.Show(exc.Message);
                    }
                }

                if (e != null)
                {
                    // The default back action is cancelled and GoBack is called explicitly, so
                    // only one navigation happens after CheckChanges has run.
                    e.Cancel = true;
                }

                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Check all changes on this page.
        /// </summary>
        protected void CheckChanges()
        {
            // Any difference from the snapshots, or a path edit, leads to a save. Name,
            // description and type changes are saved without asking, while path edits need
            // confirmation.
            if ((mCurrent == null) || !mInitialName.Equals(mCurrent.Name) || !mInitialDescription.Equals(mCurrent.Description) || (mInitialTrackType != mCurrent.Statistics.Type) || is_edited)
            {
                if (is_edited == false || MessageBox.Show(AppResources.String_Want_save_changes, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Signals the calling page that the track list changed, and re-sorts the list
                    // before the track is written.
                    App.TrackDetailChanged = true;
                    App.TrackingManager.Sort();
                    SaveTrack();
                }
                else
                {   // Cancel changes to the tracks
                    // Declining the save restores the original path and recomputes the statistics,
                    // so the in-memory track matches what is stored.
                    mCurrent.Path = mOriginalPath;
                    mCurrent.Statistics.Calculate(mCurrent, -1);
                }
            }

            // Color and show-track-points changes live in the index, so they need only SaveIndex
            // plus a property-change notice, not a full track save.
            if (is_value_changes)
            {
                is_value_changes = false;
                App.TrackingManager.SaveIndex();
                mCurrent.SendPropertyChangedEvents();
            }
        }

        /// <summary>
        /// Async loaded the track completely. Now update to the map.
        /// </summary>
        private void TrackingManager_LoadTrackAsyncDone(object sender, EventArgs e)
        {
            // The background load has replaced the path, so the rollback reference is taken again
            // before statistics, app bar and map are built.
            mOriginalPath = mCurrent.Path;
            mCurrent.Statistics.Calculate(mCurrent, -1);
            ShowStatistics(mCurrent);
            PerformanceProgressBar.IsIndeterminate = false;
            BuildAppBar();
            ShowMap();
        }

        /// <summary>
        /// Shows recording state informations
        /// </summary>
        protected void ShowRecordState()
        {
            // All four controls are hidden first, and each state then shows only its own pair. In
            // the Unknown state the label stays empty.
            CanvasRecordOff.Visibility = System.Windows.Visibility.Collapsed;
            CanvasRecordOn.Visibility = System.Windows.Visibility.Collapsed;
            CanvasPause.Visibility = System.Windows.Visibility.Collapsed;
            CanvasStop.Visibility = System.Windows.Visibility.Collapsed;

            lblRecordState.Text = string.Empty;

            if (App.TrackingManager.TrackingState == TrackingState.Paused)
            {
                CanvasPause.Visibility = System.Windows.Visibility.Visible;
                CanvasStop.Visibility = System.Windows.Visibility.Visible;

                lblRecordState.Text = AppResources.String_paused;
            }
            else if (App.TrackingManager.TrackingState == TrackingState.Recording)
            {
                CanvasRecordOn.Visibility = System.Windows.Visibility.Visible;
                CanvasStop.Visibility = System.Windows.Visibility.Visible;

                lblRecordState.Text = AppResources.String_Recording2;
            }
            else if (App.TrackingManager.TrackingState == TrackingState.Stopped)
            {
                CanvasRecordOff.Visibility = System.Windows.Visibility.Visible;
                CanvasStop.Visibility = System.Windows.Visibility.Visible;

                lblRecordState.Text = AppResources.String_stopped;
            }
            else if (App.TrackingManager.TrackingState == TrackingState.Unknown)
            {
                CanvasRecordOff.Visibility = System.Windows.Visibility.Visible;
                CanvasStop.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// The map control used depends on whether App.MapCode contains "HERE" (case-insensitive).
        /// Both branches do the same steps, except that the non-HERE control's Draw takes an
        /// argument.
        /// </summary>
        protected void ShowMap()
        {
            if (App.MapCode.ToUpper().Contains("HERE"))
            {
                MapControlHere.Visibility = Visibility.Visible;
                MapControlHere.MapProjection.View.MapWorldCenterPosition = (mCurrent != null) ? mCurrent.Statistics.BoundingBox.GetCenter() : App.MapProjection.View.ObserverPosition;
                // Zoom follows the track's bounding-box radius in meters. With no track a 5000 m
                // radius is assumed, which gives zoom 12.
                double radius = (mCurrent != null) ? mCurrent.Statistics.BoundingBox.GetRadiusOnEarthInMeter() : 5000.0;

                // Int zoom level
                if (radius < 300)
                {
                    MapControlHere.MapProjection.View.Zoom = 14;
                }
                else
                    if (radius < 1000)
                    {
                        MapControlHere.MapProjection.View.Zoom = 13;
                    }
                    else
                        if (radius < 10000)
                        {
                            MapControlHere.MapProjection.View.Zoom = 12;
                        }
                        else
                            if (radius < 100000)
                            {
                                MapControlHere.MapProjection.View.Zoom = 11;
                            }
                            else
                            {
                                MapControlHere.MapProjection.View.Zoom = 9;
                            }

                // Start and end point
                if (mCurrent != null)
                {
                    TrackPoint trkStart = mCurrent.GetPoint(0);
                    // The last point is looked up by the statistics point count. The flags move
                    // only when both the first and last points exist, so an empty track leaves
                    // them where they were.
                    TrackPoint trkEnd = mCurrent.GetPoint((int)mCurrent.Statistics.Points - 1);

                    if ((trkStart != null) && (trkEnd != null))
                    {
                        mWaypoints[0].Position.Set(trkStart.Position);
                        mWaypoints[1].Position.Set(trkEnd.Position);
                    }

                    MapControlHere.WayPoints = mWaypoints;
                }

                MapControlHere.TrackToDraw = mCurrent;
                MapControlHere.StrokeType = App.MapOptions.StrokeType;
                // Dragging is turned off because this is a preview. ButtonFullscreen_Click opens
                // the map page.
                MapControlHere.MapDragEnabled = false;
                MapControlHere.Init(Colors.Red);
                MapControlHere.Draw();
            }
            else
            {
                MapControl.Visibility = Visibility.Visible;
                MapControl.MapProjection.View.MapWorldCenterPosition = (mCurrent != null) ? mCurrent.Statistics.BoundingBox.GetCenter() : App.MapProjection.View.ObserverPosition;
                double radius = (mCurrent != null) ? mCurrent.Statistics.BoundingBox.GetRadiusOnEarthInMeter() : 5000.0;

                // Int zoom level
                if (radius < 300)
                {
                    MapControl.MapProjection.View.Zoom = 14;
                }
                else
                    if (radius < 1000)
                    {
                        MapControl.MapProjection.View.Zoom = 13;
                    }
                    else
                        if (radius < 10000)
                        {
                            MapControl.MapProjection.View.Zoom = 12;
                        }
                        else
                            if (radius < 100000)
                            {
                                MapControl.MapProjection.View.Zoom = 11;
                            }
                            else
                            {
                                MapControl.MapProjection.View.Zoom = 9;
                            }

                // Start and end point
                if (mCurrent != null)
                {
                    TrackPoint trkStart = mCurrent.GetPoint(0);
                    TrackPoint trkEnd = mCurrent.GetPoint((int)mCurrent.Statistics.Points - 1);

                    if ((trkStart != null) && (trkEnd != null))
                    {
                        mWaypoints[0].Position.Set(trkStart.Position);
                        mWaypoints[1].Position.Set(trkEnd.Position);
                    }

                    MapControl.WayPoints = mWaypoints;
                }

                MapControl.TrackToDraw = mCurrent;
                MapControl.StrokeType = App.MapOptions.StrokeType;
                MapControl.MapDragEnabled = false;
                MapControl.Init(Colors.Red);
                MapControl.Draw(true);
            }
        }

        /// <summary>
        /// Used while recording and after path edits. Unlike ShowMap, it centers on the observer
        /// position, keeps the zoom, and then moves the scrubber to the last point.
        /// </summary>
        protected void UpdateMap()
        {
            if (App.MapCode.ToUpper().Contains("HERE"))
            {
                MapControlHere.MapProjection.View.MapWorldCenterPosition = App.MapProjection.View.ObserverPosition;
                
                if (mCurrent != null)
                {
                    TrackPoint trkStart = mCurrent.GetPoint(0);
                    TrackPoint trkEnd = mCurrent.GetPoint((int)mCurrent.Statistics.Points - 1);

                    if ((trkStart != null) && (trkEnd != null))
                    {
                        mWaypoints[0].Position.Set(trkStart.Position);
                        mWaypoints[1].Position.Set(trkEnd.Position);
                    }

                    MapControlHere.WayPoints = mWaypoints;
                }

                MapControlHere.TrackToDraw = mCurrent;
                MapControlHere.StrokeType = App.MapOptions.StrokeType;
                MapControlHere.MapDragEnabled = false;
                MapControlHere.Init(Colors.Red);
                MapControlHere.Draw();
            }
            else
            {
                MapControl.MapProjection.View.MapWorldCenterPosition = App.MapProjection.View.ObserverPosition;

                if (mCurrent != null)
                {
                    TrackPoint trkStart = mCurrent.GetPoint(0);
                    TrackPoint trkEnd = mCurrent.GetPoint((int)mCurrent.Statistics.Points - 1);

                    if ((trkStart != null) && (trkEnd != null))
                    {
                        mWaypoints[0].Position.Set(trkStart.Position);
                        mWaypoints[1].Position.Set(trkEnd.Position);
                    }

                    MapControl.WayPoints = mWaypoints;
                }

                MapControl.TrackToDraw = mCurrent;
                MapControl.StrokeType = App.MapOptions.StrokeType;
                MapControl.MapDragEnabled = false;
                MapControl.Init(Colors.Red);
                MapControl.Draw(true);
            }

            // Moves the scrubber to the newest point, clamped at 0 for an empty track.
            mTrackPos = (int)mCurrent.Statistics.Points - 1;

            if (mTrackPos < 0)
            {
                mTrackPos = 0;
            }

            SliderLabel.Text = string.Format("{0} / {1}", mTrackPos, mCurrent.Statistics.Points);

            SetMapTrackPoint();
        }

        /**
         * Set the position of the track point on the map
         */
        private void SetMapTrackPoint()
        {
            if (mCurrent == null)
            {
                return;
            }

            // Set the map to the track point
            int trkPos = mTrackPos;
            TrackPoint trk = mCurrent.GetPoint(trkPos);

            if (trk != null)
            {
                // Labels change only for index 1 and above, because speed needs a previous point.
                // At index 0 the labels keep their earlier values.
                if (trkPos > 0)
                {
                    TrackPoint trkPrev = mCurrent.GetPoint(trkPos - 1);
                    TrackPoint trkStart = mCurrent.GetPoint(0);

                    // A fresh statistics object is used, computed up to trkPos, so distance and
                    // duration here are cumulative from the start to the selected point. The
                    // track's own full statistics are left untouched.
                    TrackStatistics trkStat = new TrackStatistics();
                    trkStat.Init();
                    trkStat.Calculate(mCurrent, trkPos);

                    // Speed between the previous and current point, converted from m/s to km/h by
                    // the factor 3.6. For example, 5 m/s gives 18 km/h before unit formatting.
                    double speed = trkStat.Speed(trkPrev, trk) * 3.6;
                    double height = trk.Height;
                    
                    lblMapDistance.Text = trkStat.LengthString;
                    // Three label sets show the same values and are all kept in step.
                    lblMapDistance1.Text = lblMapDistance.Text;
                    lblMapDistance2.Text = lblMapDistance.Text;
                    lblMapTime.Text = trkStat.DurationString;
                    lblMapTime1.Text = lblMapTime.Text;
                    lblMapTime2.Text = lblMapTime.Text;
                    lblMapSpeed.Text = UnitFormat.GetSpeedText(speed);
                    lblMapSpeed1.Text = lblMapSpeed.Text;
                    lblMapSpeed2.Text = lblMapSpeed.Text;
                    lblMapHeight.Text = UnitFormat.GetHeightText(height);
                    lblMapHeight1.Text = lblMapHeight.Text;
                    lblMapHeight2.Text = lblMapHeight.Text;
                }

                if (App.MapCode.ToUpper().Contains("HERE"))
                {
                    // Sets the existing center position in place rather than replacing it, then
                    // redraws so the view follows the scrubber.
                    MapControlHere.MapProjection.View.MapWorldCenterPosition.Set(trk.Position.Longitude, trk.Position.Latitude);
                    MapControlHere.Draw();
                }
                else
                {
                    MapControl.MapProjection.View.MapWorldCenterPosition.Set(trk.Position.Longitude, trk.Position.Latitude);
                    MapControl.Draw();
                }
            }
        }

        /**
         * Init statistics outputs
         */
        protected void InitStatistics()
        {
            txtName.Text = string.Empty;
            lblStartDate.Text = string.Empty;
            txtDescription.Text = string.Empty;
            txtLength.Text = UnitFormat.GetLengthText(0);
            txtStatLength.Text = UnitFormat.GetLengthText(0);
            txtStatLengthG.Text = UnitFormat.GetLengthText(0);
            txtTime.Text = UnitFormat.GetTimeTextHMS(0);
            txtSpeed.Text = UnitFormat.GetSpeedText(0);

            txtStatSpeed.Text = UnitFormat.GetSpeedText(0);
            txtStatSpeedMax.Text = UnitFormat.GetSpeedText(0);

            txtSpeedMax.Text = UnitFormat.GetSpeedText(0);
            txtStatMinHeight.Text = UnitFormat.GetLengthText(0);
            txtStatMaxHeight.Text = UnitFormat.GetLengthText(0);
            txtStatPoints.Text = "0";
            txtStatPause.Text = "0";
            txtStatTimeMotion.Text = UnitFormat.GetTimeTextHMS(0);
            txtStatArea.Text = UnitFormat.GetSquareText(0);
            txtStatPauseTime.Text = UnitFormat.GetTimeTextHMS(0);
            txtStatTime.Text = UnitFormat.GetTimeTextHMS(0);
            lblEndDate.Text = string.Empty;
            txtPaceAvg.Text = UnitFormat.GetTimeTextHMS(0);
            txtActivity.Text = string.Empty;

            txtStatClimbHeight.Text = UnitFormat.GetLengthText(0);
            txtStatClimbLength.Text = UnitFormat.GetLengthText(0);
            txtStatDescentHeight.Text = UnitFormat.GetLengthText(0);
            txtStatDescentLength.Text = UnitFormat.GetLengthText(0);
            
            lblMapDistance.Text = string.Empty;
            lblMapDistance1.Text = string.Empty;
            lblMapDistance2.Text = string.Empty;
            lblMapTime.Text = string.Empty;
            lblMapTime1.Text = string.Empty;
            lblMapTime2.Text = string.Empty;
            lblMapSpeed.Text = string.Empty;
            lblMapSpeed1.Text = string.Empty;
            lblMapSpeed2.Text = string.Empty;
            lblMapHeight.Text = string.Empty;
            lblMapHeight1.Text = string.Empty;
            lblMapHeight2.Text = string.Empty;
            
            dataHeight.Clear();
            dataSpeed.Clear();
            dataDistance.Clear();            
        }

        /// <summary>
        /// Fills every statistics field from already calculated statistics, so Calculate must run
        /// first. It also re-takes the name and description snapshots, sets the type picker, binds
        /// the page to the track, and rebuilds the three chart series.
        /// </summary>
        protected void ShowStatistics(Track trk)
        {
            if (trk == null)
            {
                return;
            }

            txtName.Text = trk.Name;
            // The start and end dates are only shown when the track has at least one point.
            if (trk.GetPoint(0) != null)
            {
                lblStartDate.Text = string.Format("{0} {1}", trk.GetPoint(0).Timestamp.ToShortDateString(), trk.GetPoint(0).Timestamp.ToLongTimeString());

                // The end date uses the point at index Points - 1 of the statistics count.
                DateTime endTime = trk.GetPoint((int)trk.Statistics.Points - 1).Timestamp;
                lblEndDate.Text = string.Format("{0} {1}", endTime.ToShortDateString(), endTime.ToLongTimeString());
            }
            txtDescription.Text = trk.Description;
            Description.Text = trk.Description;
            txtActivity.Text = TrackUtil.GetTrackTypeName(trk.Statistics.Type);

            txtLength.Text = trk.Statistics.LengthString;
            txtStatLength.Text = trk.Statistics.LengthString;
            txtStatLengthG.Text = trk.Statistics.LengthGroundString;
            txtTime.Text = trk.Statistics.DurationString;
            txtStatTime.Text = trk.Statistics.DurationString;
            txtStatTimeMotion.Text = trk.Statistics.DurationInMotionString;
            
            txtSpeed.Text = trk.Statistics.SpeedAverageString;
            txtStatSpeed.Text = trk.Statistics.SpeedAverageString;

            txtSpeedMax.Text = trk.Statistics.SpeedMaxString;
            txtStatSpeedMax.Text = trk.Statistics.SpeedMaxString;

            txtStatMinHeight.Text = trk.Statistics.MinHeightString;
            txtStatMaxHeight.Text = trk.Statistics.MaxHeightString;
            txtStatPoints.Text = trk.Statistics.PointsString;
            // Pauses are gaps between segments. For example, 3 segments are shown as 2 pauses.
            txtStatPause.Text = (trk.Statistics.Segments - 1).ToString();
            txtStatPauseTime.Text = trk.Statistics.PauseTimeString;
            txtStatArea.Text = trk.Statistics.AreaString;

            txtStatClimbHeight.Text = trk.Statistics.ClimgHeightString;
            txtStatClimbLength.Text = trk.Statistics.ClimgLengthString;
            txtStatDescentHeight.Text = trk.Statistics.DescentHeightString;
            txtStatDescentLength.Text = trk.Statistics.DescentLengthString;

            txtPaceAvg.Text = trk.Statistics.PaceAverageString;

            mInitialName = trk.Name;
            mInitialDescription = trk.Description;

            SliderLabel.Text = string.Format("{0} / {1}", mTrackPos, trk.Statistics.Points);

            // Picker indexes are 0 Unknown, 1 Hike, 2 Bike, and 3 for every other type.
            if (trk.Statistics.Type == TrackType.Unknown)
            {
                TrackTypeIcon.SelectedIndex = 0;
            }
            else
                if (trk.Statistics.Type == TrackType.Hike)
                {
                    TrackTypeIcon.SelectedIndex = 1;
                }
                else
                    if (trk.Statistics.Type == TrackType.Bike)
                    {
                        TrackTypeIcon.SelectedIndex = 2;
                    }
                    else
                    {
                        TrackTypeIcon.SelectedIndex = 3;
                    }

            mInitialTrackType = trk.Statistics.Type;
            
            // Binding the whole page to the track lets bound controls refresh when
            // SendPropertyChangedEvents is raised after saves.
            DataContext = trk;
            
            dataHeight.Clear();
            dataSpeed.Clear();
            dataDistance.Clear();

            // The charts are unbound while their collections are rebuilt and bound again after the
            // loop.
            chartHeight.DataContext = null;
            chartSpeed.DataContext = null;
            chartDistance.DataContext = null;
            
            double timesec = 0;
            double distance = 0;

            // The third argument to GetLengthValue for distances depends on whether the total
            // length is over 1000.
            double modulo = trk.Statistics.Length > 1000.0 ? 0: 1;

            TrackPoint pt1 = trk.GetPoint(0);
            TrackPoint pt2 = pt1;
            
            // Starts at index 1, so the first point adds no height entry. Each later point adds a
            // height entry; speed and distance entries are added only when the point does not open
            // a new segment.
            for (int i = 1; i < trk.Statistics.Points; i++)
            {
                TrackPoint pt = trk.GetPoint(i);
                bool isFirst = trk.IsFirstPointOfSegment(i);
                
                double height = CoordFormat.GetLengthValue(pt.Height, UnitFormat.Format == UnitFormatEnum.Imperial, 10);
                double speed = 0;
                double distAdd = 0;

                // A point that starts a segment follows a pause. It adds no speed, time or
                // distance, so pause time is left out of the elapsed-time labels.
                if (!isFirst)
                {
                    speed = trk.Statistics.Speed(pt, pt2)  * 3.6;  // m/s => km/h

                    if (UnitFormat.Format == UnitFormatEnum.Imperial)
                    {
                        // Under imperial units, the km/h value times 1000 is passed to
                        // MeterToMiles, giving miles per hour.
                        speed = CoordFormat.MeterToMiles(speed * 1000.0);
                    }

                    // Negative speeds are clamped to zero before charting.
                    if (speed < 0)
                    {
                        speed = 0;
                    }

                    timesec += trk.Statistics.TimeDiff(pt, pt2);
                    distAdd = CoordFormat.GetLengthValue(trk.Statistics.Distance(pt, pt2), UnitFormat.Format == UnitFormatEnum.Imperial, modulo);
                }

                TimeSpan time = new TimeSpan(0, 0, (int)timesec);
                // The label shows elapsed hours and minutes only. For example, 3725 s gives
                // "01:02", and spans of 24 hours or more drop the days.
                string timestr = String.Format("{0:00}:{1:00}", time.Hours, time.Minutes);

                // Add height
                height = Math.Floor(height * 100.0) / 100.0;
                dataHeight.Add(new ChartLabelValue { label = timestr, val = height });

                if (!isFirst)
                {
                    // Add speed
                    speed = Math.Floor(speed * 100.0) / 100.0;
                    dataSpeed.Add(new ChartLabelValue { label = timestr, val = speed });

                    // Add distance
                    distance += distAdd;
                    double dist = Math.Floor(distance * 100.0) / 100.0;
                    dataDistance.Add(new ChartLabelValue { label = timestr, val = dist });
                }

                pt2 = pt;
            }

            chartHeight.DataContext = dataHeight;
            chartSpeed.DataContext = dataSpeed;
            chartDistance.DataContext = dataDistance;
        }


        /// <summary>
        /// Called for each new recorded point. A redraw happens only if more than mUpdateLimit
        /// seconds have passed since the last one, or while the first segment has fewer than 20
        /// points, so the start of a recording updates on every point.
        /// </summary>
        void TrackingManager_RecordPointAdded(object sender, EventArgs e)
        {
            if ((App.TrackingManager.RecordTrack != null) && is_recording)
            {
                if ((DateTime.Now.Subtract(mLastRecordUpdate).TotalSeconds > mUpdateLimit) || (App.TrackingManager.RecordTrack.Path[0].Points.Count < 20))
                {
                    mLastRecordUpdate = DateTime.Now;
                    // mCurrent is re-read each time because the tracking manager may hand out a
                    // new record track object.
                    mCurrent = App.TrackingManager.RecordTrack;
                    mCurrent.Statistics.Calculate(mCurrent, -1);
                    ShowStatistics(mCurrent);
                    UpdateMap();
                }
            }

            // The record state display is refreshed on every point, even when the redraw was
            // throttled.
            ShowRecordState();
        }

        /**
         * Save track with new name or description
         */
        protected void SaveTrack()
        {
            if (mCurrent == null)
            {
                return;
            }

            App.TrackingManager.SaveTrack(mCurrent);
            mInitialDescription = mCurrent.Description;
            mInitialName = mCurrent.Name;
            mCurrent.SendPropertyChangedEvents();

            BuildAppBar();
        }

        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnEditDescr_Click(object sender, RoutedEventArgs e)
        {
            txtDescription.Visibility = Visibility.Collapsed;
            Description.Visibility = Visibility.Visible;
        }

        /**
         * Init AppBar menu
         */
        protected void BuildAppBar()
        {
            // Membership is checked by looking up the file name in the manager's track collection.
            // An active index of zero or more means the track is already shown on the map.
            bool isInTrackManager = ((mCurrent != null) && (App.TrackingManager.Tracks[mCurrent.FileName] != null));
            bool isActivated = ((mCurrent != null) && (mCurrent.ActiveIndex >= 0));
            // Editing is offered only in the pro version, for tracks with at least two points, and
            // never for the live recording.
            bool hasTrkpts = (App.IsProVersion && (mCurrent != null) && mCurrent.GetPoint(1) != null && (mCurrent != App.TrackingManager.RecordTrack));

            // The bar is rebuilt from scratch on each call, so handlers are attached only to new
            // buttons.
            ApplicationBar.Buttons.Clear();

            // Delete
            ApplicationBarIconButton appBarButton1 = null;

            if (isInTrackManager)
            {
                if (isActivated)
                {
                    appBarButton1 = new ApplicationBarIconButton(new Uri("/Images/appbar.nogo.png", UriKind.Relative));
                    appBarButton1.Text = AppResources.String_Cancel_Target;
                    ApplicationBar.Buttons.Add(appBarButton1);
                    appBarButton1.Click += AppBar_CancelGo;
                }
                else
                {
                    appBarButton1 = new ApplicationBarIconButton(new Uri("/Images/appbar.go.png", UriKind.Relative));
                    appBarButton1.Text = AppResources.String_Go;
                    ApplicationBar.Buttons.Add(appBarButton1);
                    appBarButton1.Click += AppBar_Go;
                }

                appBarButton1 = new ApplicationBarIconButton(new Uri("/Images/appbar.delete.rest.png", UriKind.Relative));
                appBarButton1.Text = AppResources.String_Delete;
                ApplicationBar.Buttons.Add(appBarButton1);
                appBarButton1.Click += AppBar_Delete;
                
                // Button upload
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    appBarButton1 = new ApplicationBarIconButton(new Uri("/Images/appbar.upload.rest.png", UriKind.Relative));
                    appBarButton1.Text = AppResources.String_Upload;
                    ApplicationBar.Buttons.Add(appBarButton1);
                    appBarButton1.Click += AppBar_Upload;
                }
            }
            else // not inTrackManager 
            {
                // Button save
                appBarButton1 = new ApplicationBarIconButton(new Uri("/Images/appbar.save.rest.png", UriKind.Relative));
                appBarButton1.Text = AppResources.String_Save;
                ApplicationBar.Buttons.Add(appBarButton1);
                appBarButton1.Click += AppBar_Save;
            }

            // Edit
            if (hasTrkpts)
            {
                appBarButton1 = new ApplicationBarIconButton(new Uri("/Images/appbar.edit.rest.png", UriKind.Relative));
                appBarButton1.Text = AppResources.String_Edit;
                ApplicationBar.Buttons.Add(appBarButton1);
                appBarButton1.Click += AppBar_Edit;
            }

            ApplicationBar.IsVisible = true;
        }

        /**
         * Set the current track as the map track
		 */
		private void AppBar_Go(object sender, EventArgs e)
		{
			if (mCurrent == null)
			{
				return;
			}

            CheckChanges();

            if (App.TrackingManager.GetNumberOfActiveTracks() < App.TrackingManager.GetMaxNumberOfActiveTracks())
            {
                if (App.TrackingManager.ActivateTrack(mCurrent, true, false))
                {
                    // Show route?
                    if (mCurrent.GetNumberOfManeuvers() > 0)
                    {
                        if (MessageBox.Show(AppResources.String_Question_Activate_as_Route, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            App.StartNavigation(mCurrent);
                            MessageBox.Show(AppResources.String_Activated_route_for_map, AppResources.String_Info, MessageBoxButton.OK);
                        }
                        else
                        {
                            MessageBox.Show(AppResources.String_Activated_track_for_map, AppResources.String_Info, MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show(AppResources.String_Activated_track_for_map, AppResources.String_Info, MessageBoxButton.OK);
                    }

                    // Remove one back entry
                    if (mDeleteTrackManagerPage || mDeleteOneMorePage)
                    {
                        NavigationService.RemoveBackEntry();
                    }

                    // Set the map on start point
                    if (mCurrent.Path.Count > 0 && mCurrent.Path[0].Points.Count > 0)
                    {
                        // Centers the map on the track's first point and stops it from following
                        // the observer, so the activated track is in view.
                        App.MapProjection.View.MapWorldCenterPosition.Set(mCurrent.Path[0].Points[0].Position);
                        App.MapProjection.View.ObserverCenterMap = false;
                    }

                    // If the user came from the map, a plain GoBack returns there. Otherwise the
                    // map page is opened with a flag that asks for a back-stack entry to be
                    // removed.
                    if (App.IsComeFromMap)
                    {
                        NavigationService.GoBack();
                     }
                    else
                    {
                        App.RemoveBackStackEntry = true;
                        App.NavigateToMapPage(NavigationService);
                    }
                }
            }
            else
            {
                MessageBox.Show(string.Format(AppResources.String_Limited_number_active_tracks, App.TrackingManager.GetMaxNumberOfActiveTracks()), AppResources.String_Info, MessageBoxButton.OK);
            }
		}


        /**
         * Reset the current track as the map track
         */
        private void AppBar_CancelGo(object sender, EventArgs e)
        {
            // Navigation is stopped only when the navigated track has the same file name as this
            // one. Deactivation then decides whether the bar changes.
            if (App.TrackNavigation.ActiveTrack != null && App.TrackNavigation.ActiveTrack.FileName.Equals(mCurrent.FileName))
            {
                App.StopNavigation();
            }
            if (App.TrackingManager.DeactivateTrack(mCurrent))
            {
                BuildAppBar();
            }
        }


        /**
         * Save track
         */
        private void AppBar_Save(object sender, EventArgs e)
        {
            SaveTrack();
        }



        /**
         * Delete this track
         */
         private void AppBar_Delete(object sender, EventArgs e)
        {
            if (mCurrent == null)
            {
                return;
            }

            // First deactivate this track
            App.TrackingManager.DeactivateTrack(mCurrent);
            App.TrackingManager.DeleteTrack(mCurrent, true, true);

            NavigationService.GoBack();
        }

         /// <summary>
         /// Hands the GPX text and a file name to the export page through App fields. Spaces become
         /// underscores, so "Morning Ride" becomes "Morning_Ride". UploadSuccessful is reset so
         /// Loaded reads only this attempt's result.
         /// </summary>
         private void AppBar_Upload(object sender, EventArgs e)
         {
             MyTrax.Model.GPX.GPXWriter gpx = new MyTrax.Model.GPX.GPXWriter();
             App.ExportGPXString = gpx.BuildGPX(mCurrent);
             App.GPXFilenameForDownload = string.Format("{0}", mCurrent.Name.Replace(" ", "_"));
             App.UploadSuccessful = false;
             is_upload_mode = true;
             NavigationService.Navigate(new Uri("/Pages/PageSelectExport.xaml?UploadMode=true", UriKind.Relative));
         }

        private void AppBar_Edit(object sender, EventArgs e)
        {
            TrackEditMenu.FadeIn();
        }

        private void menuUpload_Click(object sender, EventArgs e)
        {

        }

        /**
         * Save description
         */
        private void Description_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (mCurrent == null)
            {
                return;
            }

            mCurrent.Description = Description.Text;
        }

        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (mCurrent == null)
            {
                return;
            }

            mCurrent.Name = txtName.Text;            
        }

        /**
         * Fix App Bar covers keyboard
         */
        private void txtName_GotFocus(object sender, RoutedEventArgs e)
        {
            ApplicationBar.IsVisible = false;
        }

        /**
         * Fix App Bar covers keyboard
         */
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            ApplicationBar.IsVisible = true;
        }

        /**
         * Fix App Bar covers keyboard
         */
        private void Description_GotFocus(object sender, RoutedEventArgs e)
        {
            ApplicationBar.IsVisible = false;
        }

        /**
         * Fix App Bar covers keyboard
         */
        private void Description_LostFocus(object sender, RoutedEventArgs e)
        {
            ApplicationBar.IsVisible = true;
        }


        #region Track position bar
        /// <summary>
        /// Moving the slider only redraws at mTrackPos. The slider value is not read here.
        /// </summary>
        private void sldTrackPosition_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SetMapTrackPoint();
        }

        private void sldTrackPosition_ManipulationStarted(object sender, System.Windows.Input.ManipulationStartedEventArgs e)
        {

        }
        #endregion

        #region Map
        private void ButtonFullscreen_Click(object sender, RoutedEventArgs e)
        {
            if (mCurrent == null)
            {
                return;
            }

            // The en-US culture keeps a dot as the decimal separator in the coordinates, so the
            // query string reads the same in every locale.
            CultureInfo ci = new CultureInfo("en-US"); 
            
            if (App.MapCode.ToUpper().Contains("HERE"))
            {
                // Passes the current center, zoom and page mode so the fullscreen map opens on the
                // same view.
                NavigationService.Navigate(new Uri(string.Format("/Pages/PageTrackDetailMap.xaml?Lon={0}&Lat={1}&Zoom={2}&Route={3}&Record={4}",
                    MapControlHere.MapProjection.View.MapWorldCenterPosition.Longitude.ToString(ci),
                    MapControlHere.MapProjection.View.MapWorldCenterPosition.Latitude.ToString(ci),
                    MapControlHere.MapProjection.View.Zoom,
                    mShowRoute.ToString(ci),
                    is_recording.ToString(ci)
                    ), UriKind.Relative));
            }
            else
            {
                NavigationService.Navigate(new Uri(string.Format("/Pages/PageTrackDetailMap.xaml?Lon={0}&Lat={1}&Zoom={2}&Route={3}&Record={4}",
                    MapControl.MapProjection.View.MapWorldCenterPosition.Longitude.ToString(ci),
                    MapControl.MapProjection.View.MapWorldCenterPosition.Latitude.ToString(ci),
                    MapControl.MapProjection.View.Zoom,
                    mShowRoute.ToString(ci),
                    is_recording.ToString(ci)
                    ), UriKind.Relative));
            }
        }
        #endregion

        #region Track icon
        private void TrackType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored until the first load ends, so setting the picker inside ShowStatistics does
            // not count as a user change.
            if ((TrackTypeIcon == null) || (mCurrent == null) || !is_loaded)
            {
                return;
            }

            if (TrackTypeIcon.SelectedIndex == 0)
            {
                mCurrent.Statistics.Type = TrackType.Unknown;
            }
            else
            if (TrackTypeIcon.SelectedIndex == 1)
            {
                mCurrent.Statistics.Type = TrackType.Hike;
            }
            else
            if (TrackTypeIcon.SelectedIndex == 2)
            {
                mCurrent.Statistics.Type = TrackType.Bike;
            }
            else
            if (TrackTypeIcon.SelectedIndex == 3)
            {
                // Index 3 is stored as Jogging. Any index outside 0 to 3 leaves the type
                // unchanged.
                mCurrent.Statistics.Type = TrackType.Jogging;
            }

            txtActivity.Text = TrackUtil.GetTrackTypeName(mCurrent.Statistics.Type);
         }
        #endregion

        #region Record Tab
        /**
        * Pause button
        */
        private void CanvasRecordOn_Tap(object sender, GestureEventArgs e)
        {
            // Pausing is requested from the tracking manager, and the display is then rebuilt from
            // the state the manager reports.
            App.TrackingManager.SetState(TrackingState.Paused);
            ShowRecordState();
        }

        /**
        * Resume recording button
        */
        private void CanvasRecordOff_Tap(object sender, GestureEventArgs e)
        {
            // Starts a new recording. The statistics are cleared, because the record track read
            // here will be filled by RecordPointAdded.
            App.TrackingManager.SetState(TrackingState.Recording);
            mCurrent = App.TrackingManager.RecordTrack;
            InitStatistics();

            ShowRecordState();
            App.ActivateEnergyOptions();
        }

        /**
        * Continue after Pause
        */
        private void CanvasPause_Tap(object sender, GestureEventArgs e)
        {
            App.TrackingManager.SetState(TrackingState.Recording);
            mCurrent = App.TrackingManager.RecordTrack;
            ShowRecordState();
            App.ActivateEnergyOptions();
        }

        /**
         * Stop recording button
         */
        private void CanvasStop_Tap(object sender, GestureEventArgs e)
        {
            if (App.TrackingManager.TrackingState == TrackingState.Recording || App.TrackingManager.TrackingState == TrackingState.Paused)
            {
                // The point count decides whether there is anything worth keeping. With one point
                // or none, recording stops without asking.
                long points = 0;

                if (App.TrackingManager.RecordTrack != null && App.TrackingManager.RecordTrack.Statistics != null)
                {
                    points = App.TrackingManager.RecordTrack.Statistics.Points;
                }

                if (points <= 1 || MessageBox.Show(AppResources.String_Record_Question_Stop, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    mCurrent = App.TrackingManager.RecordTrack;
                    // Setting Stopped is what saves the recording in the tracking manager; the
                    // name used is then read from LastSavedTrackName.
                    App.TrackingManager.SetState(TrackingState.Stopped);
                    ShowRecordState();
                    if (points > 1)
                    {
                        MessageBox.Show(string.Format(AppResources.String_Saved_track_as, App.TrackingManager.LastSavedTrackName), AppResources.String_Info, MessageBoxButton.OK);
                        // A kept recording becomes a normal stored track on this page. Its
                        // statistics and map are redrawn, its path is captured for rollback, and
                        // the app bar is rebuilt.
                        mCurrent.Statistics.Calculate(mCurrent, -1);
                        ShowStatistics(mCurrent);
                        ShowMap();
                        mOriginalPath = mCurrent.Path;
                        BuildAppBar();
                    }
                    else
                    {
                        // A recording with one point or none is discarded from the page and the
                        // display is cleared.
                        InitStatistics();
                        mCurrent = null;
                    }
                    // The record track is released in both cases, so later point events are
                    // ignored by the null check in RecordPointAdded.
                    App.TrackingManager.RecordTrack = null;
                }
            }
        }
        #endregion

        #region Scroll Track Points
        private void imgFlagRed_Tap(object sender, GestureEventArgs e)
        {
            TrackScroll_Start();
        }

        private void imgFlagTarget_Tap(object sender, GestureEventArgs e)
        {
            TrackScroll_End();
        }

        private void imgBackwardFast_Tap(object sender, GestureEventArgs e)
        {
            TrackScroll_FastBack();
        }

        private void imgBackwardSlow_Tap(object sender, GestureEventArgs e)
        {
            TrackScroll_Back();
        }

        private void imgForwardSlow_Tap(object sender, GestureEventArgs e)
        {
            TrackScroll_Forward();
        }

        private void imgForwardFast_Tap(object sender, GestureEventArgs e)
        {
            TrackScroll_FastForward();
        }

        private void imgFlagRed2_Tap(object sender, RoutedEventArgs e)
        {
            TrackScroll_Start();
        }

        private void imgBackwardFast2_Tap(object sender, RoutedEventArgs e)
        {
            TrackScroll_FastBack();
        }

        private void imgBackwardSlow2_Tap(object sender, RoutedEventArgs e)
        {
            TrackScroll_Back();
        }

        /// <summary>
        /// A single forward tap also stops automatic playback. The other buttons leave the timer
        /// running.
        /// </summary>
        private void imgForwardSlow2_Tap(object sender, RoutedEventArgs e)
        {
            mPlayTimer.Stop();
            TrackScroll_Forward();
        }

        private void imgForwardFast2_Tap(object sender, RoutedEventArgs e)
        {
            TrackScroll_FastForward();
        }

        private void imgFlagTarget2_Tap(object sender, RoutedEventArgs e)
        {
            TrackScroll_End();
        }

        // Seek to top
        void TrackScroll_Start()
        {
            if (mCurrent == null)
            {
                return;
            }

            mTrackPos = 0;

            SliderLabel.Text = string.Format("{0} / {1}", mTrackPos, mCurrent.Statistics.Points);
            SetMapTrackPoint();
        }


        // Seek lot backward
        void TrackScroll_FastBack()
        {
            if (mCurrent == null)
            {
                return;
            }

            // The step is one twentieth of the points, at least 1. For example, 250 points gives a
            // step of 12. The position moves only when a full step fits, so from index 5 it stays
            // at 5.
            int dist = (int)(mCurrent.Statistics.Points / 20);
            
            if (dist < 1)
            {
                dist = 1;
            }

            if (mTrackPos >= dist)
            {
                mTrackPos -= dist;
            }

            SliderLabel.Text = string.Format("{0} / {1}", mTrackPos, mCurrent.Statistics.Points);
            SetMapTrackPoint();
        }


        // seek backward
        void TrackScroll_Back()
        {
            if (mCurrent == null)
            {
                return;
            }

            if (mTrackPos > 0)
            {
                mTrackPos--;
            }

            SliderLabel.Text = string.Format("{0} / {1}", mTrackPos, mCurrent.Statistics.Points);
            SetMapTrackPoint();
        }

        void TrackScroll_Forward()
        {
            if (mCurrent == null)
            {
                return;
            }

            // The position can rise up to the point count itself. The check is against Points, not
            // Points - 1.
            if (mTrackPos < mCurrent.Statistics.Points)
            {
                mTrackPos++;
            }

            SliderLabel.Text = string.Format("{0} / {1}", mTrackPos, mCurrent.Statistics.Points);
            SetMapTrackPoint();
        }

        // Seek lot forward
        void TrackScroll_FastForward()
        {
            if (mCurrent == null)
            {
                return;
            }

            // No minimum of 1 is applied here. With fewer than 20 points the step is 0 and the
            // position stays where it is.
            int dist = (int)(mCurrent.Statistics.Points / 20);

            if (mTrackPos + dist < mCurrent.Statistics.Points)
            {
                mTrackPos += dist;
            }

            SliderLabel.Text = string.Format("{0} / {1}", mTrackPos, mCurrent.Statistics.Points);
            SetMapTrackPoint();
        }

        // seek to end
        void TrackScroll_End()
        {
            if (mCurrent == null)
            {
                return;
            }

            mTrackPos = (int)mCurrent.Statistics.Points - 1;

            if (mTrackPos < 0)
            {
                mTrackPos = 0;
            }

            SliderLabel.Text = string.Format("{0} / {1}", mTrackPos, mCurrent.Statistics.Points);
            SetMapTrackPoint();
        }

        void mPlayTimer_Tick(object sender, EventArgs e)
        {
            TrackScroll_Forward();
        }

        /// <summary>
        /// Holding the forward button starts playback. Each tick then takes one forward step until
        /// a single forward tap stops it.
        /// </summary>
        private void ButtonForward_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            mPlayTimer.Start();
        }
        #endregion

        /**
        * Track edit menu
        */
        private void TrackEditMenu_MenuSelected(object sender, TrackEditMenuEventArgs e)
        {
            // Each Reduce doubles the tolerance after a first value of 5, so repeated taps use 5,
            // 10, 20 and so on. The returned count is shown, and the page is marked edited so
            // leaving it asks before saving.
            if (e.MenuItem == TrackEditMenuItem.Reduce)
            {
                if (mDouglasPeuckerTolerance <= 0.0)
                {
                    mDouglasPeuckerTolerance = 5.0;
                }
                else
                {
                    mDouglasPeuckerTolerance *= 2.0;
                }
                int cnt = mCurrent.ReduceTrackDouglasPeucker(mDouglasPeuckerTolerance);

                is_edited = true;
                mCurrent.Statistics.Calculate(mCurrent, -1);
                ShowStatistics(mCurrent);
                UpdateMap();
                MessageBox.Show(string.Format(AppResources.String_Track_Reduced, cnt), AppResources.String_Info, MessageBoxButton.OK);
            }
            else
                if (e.MenuItem == TrackEditMenuItem.Duplicate)
                {
                    // The open track object becomes the copy: it gets a unique file name and name
                    // and is saved under them. The source file is then loaded into a new Track
                    // object, which is added back to the manager, so the page goes on showing the
                    // duplicate.
                    string fileSrc = mCurrent.FileName;
                    string nameSrc = mCurrent.Name;

                    mCurrent.FileName = App.TrackingManager.GetUniqueFileName(mCurrent.FileName);
                    mCurrent.Name = App.TrackingManager.GetUniqueName(mCurrent.Name);
                    
                    App.TrackingManager.SaveTrack(mCurrent, true);
                    mInitialName = mCurrent.Name;
                    txtName.Text = mCurrent.Name;

                    Track dupTrk = new Track();
                    dupTrk.FileName = fileSrc;
                    dupTrk.Name = nameSrc;
                    App.TrackingManager.LoadTrack(dupTrk, App.WayPointTypes);
                    dupTrk.Statistics = new TrackStatistics();
                    dupTrk.Statistics.Calculate(dupTrk, -1);
                    App.TrackingManager.Tracks.Add(dupTrk);
                    
                    // The list is re-sorted and the index saved so that both the original and the
                    // duplicate are listed.
                    App.TrackingManager.Sort();
                    App.TrackingManager.SaveIndex();

                    MessageBox.Show(string.Format(AppResources.String_Track_Duplicated_as, mCurrent.Name), AppResources.String_Info, MessageBoxButton.OK);
                }
                else
                    if (e.MenuItem == TrackEditMenuItem.Reverse)
                    {
                        // Reversing is saved immediately through SaveTrack, so it does not use the
                        // is_edited confirmation path.
                        mCurrent.ReverseTrack();
                        mCurrent.Statistics.Calculate(mCurrent, -1);
                        ShowStatistics(mCurrent);

                        SaveTrack();

                        UpdateMap();
                        MessageBox.Show(AppResources.String_Track_Reversed, AppResources.String_Info, MessageBoxButton.OK);
                    }
        }

        #region colors

        private void colorSlider_ColorChanged(object sender, Color color)
        {
        }

        #endregion

        #region Color field
        private void RectColor_Tap(object sender, GestureEventArgs e)
        {
            // Both flags are set before leaving. Loaded then applies the chosen color on return,
            // and CheckChanges saves the index.
            is_color_page = true;
            is_value_changes = true;
            // The current color is passed as hex text so the color page opens with it preselected.
            NavigationService.Navigate(new Uri(string.Format("/Pages/PageColor.xaml?Color={0}", ColorBrushConverter.ToHexString(mCurrent.MapColor)), UriKind.Relative));
        }

        /// <summary>
        /// Updates the swatch and the track's map color together. mCurrent must not be null here.
        /// </summary>
        protected void SetColor(Color cl)
        {
            RectColor.Fill = new SolidColorBrush(cl);
            mCurrent.MapColor = cl;
        }
        #endregion

        #region Track Points
        private void chkShowTrackPoints_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void chkShowTrackPoints_Click(object sender, RoutedEventArgs e)
        {
            if (mCurrent != null)
            {
                // Only marks the index for saving. The value is written when CheckChanges runs as
                // the page is left.
                mCurrent.ShowTrackPoints = chkShowTrackPoints.IsChecked.Value;
                is_value_changes = true;
            }
        }
        #endregion
    }
}
