/*
 * Main hub page of the app. On each load it adapts the panorama to the enabled editions
 * (App.IsGeocachingVersion, App.IsOutdoorVersion), subscribes to App-wide GPS, tracking, store and
 * nearby-search events, and refreshes the tile counters; PhoneApplicationPage_Unloaded removes the
 * same subscriptions. A 100 ms DispatcherTimer drives the profile-tile pulse and the caption
 * cross-fade, and it rebuilds the GPS status text whenever the GPS events have set a flag. The
 * nearby section lists either geocaches (mNearbyType 0, App.GeocachingManagerNearby) or tracks
 * (mNearbyType 1, App.GPSiesManagerNearby); a search runs when that section is shown and is
 * repeated only after the observer has moved past App.NearbyDistanceThreshold or when a caller
 * forces it, and the manager events stop the progress bar. Most other handlers only navigate to
 * other pages.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Windows.Devices.Geolocation;
using MyTrax.Model;
using MyTrax.Model.GCLiveAPI;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;

namespace MyTrax
{
    public partial class MainPanorama : PhoneApplicationPage
    {
        /// <summary>
        /// Set by the first geocache collection change that leaves the list non-empty and cleared
        /// when the geocache filter changes; while false, StartGeocacheSearch ignores the distance
        /// check, and SaveList is only shown while it is true.
        /// </summary>
        protected bool mGeocachesLoaded;
        /// <summary>
        /// Position from 0 to 1 between the two mProfileFader colors; multiplied by 10 to pick the
        /// color index in mDrawTimer_Tick.
        /// </summary>
        protected double mProfileAnimationState;
        /// <summary>
        /// Timer ticks since the last pulse step; a step runs every 5 ticks, which is 500 ms at the
        /// 100 ms interval.
        /// </summary>
        protected int mProfileAnimationSkip;
        /// <summary>
        /// Number of times the pulse has reached the second color; the pulse stops once this
        /// reaches 4.
        /// </summary>
        protected int mProfileAnimationRepeats;
        /// <summary>
        /// Countdown in timer ticks; BackPressAgain stays visible while it is above zero.
        /// </summary>
        protected int mBackPressAgain;
        /// <summary>
        /// Progress from 0 to 1 of the current caption cross-fade, raised by 0.1 per tick.
        /// </summary>
        protected double mLogsAnimationState;
        /// <summary>
        /// Ticks since the last cross-fade ended; the next fade starts when this reaches 20, about
        /// two seconds.
        /// </summary>
        protected int mLogsAnimationSkip;
        /// <summary>
        /// Dirty flag set by the GPS events and cleared by the timer, so the status text is rebuilt
        /// at most once per tick however often the events fire.
        /// </summary>
        protected bool mGPSUpdated;
        /// <summary>
        /// Keeps the redirect to the file-association page to one time, because Loaded runs again
        /// when the user comes back; it also suppresses the first-start login hint.
        /// </summary>
        protected bool mFileAssociationDone;
        /// <summary>
        /// 0 shows nearby geocaches, 1 shows nearby tracks; chooses the search, the filter page and
        /// which list box is visible.
        /// </summary>
        protected int mNearbyType;

        protected MarketplaceDetailTask _marketPlaceDetailTask = new MarketplaceDetailTask();
        /// <summary>
        /// Observer position at the start of the last nearby search; both search methods compare
        /// the current position against it.
        /// </summary>
        protected PointD mLastNearbyPosition = new PointD();
        protected ColorProvider mProfileFader = new ColorProvider();
        /// <summary>
        /// Runs mDrawTimer_Tick; interval and handler are set in PhoneApplicationPage_Loaded.
        /// </summary>
        protected DispatcherTimer mDrawTimer = new DispatcherTimer();
        /// <summary>
        /// Either +1 or -1, so the pulse jumps straight between state 0 and state 1 instead of
        /// stepping through the colors in between.
        /// </summary>
        protected double mProfileAnimationStep = 1d;
        /// <summary>
        /// True while Logs, Favorites and Friends captions fade in; flipped after every completed
        /// cross-fade.
        /// </summary>
        protected bool mLogsAnimationSwitch = true;
        /// <summary>
        /// Panorama index of the nearby section: 3 when all items are kept, 2 after one item is
        /// removed on first load.
        /// </summary>
        protected int NearbyIndex = 3;
        /// <summary>
        /// Edition-specific layout and the record-track restore must run only on the first Loaded,
        /// since Panorama items removed then are gone for later loads.
        /// </summary>
        protected bool mFirstLoad = true;
        protected bool mFirstLicenseCheck = true;

        /// <summary>
        /// SetTheme runs once here, so theme brushes and images are not refreshed on later Loaded
        /// events.
        /// </summary>
        public MainPanorama()
        {
            InitializeComponent();
            App.AppBarRenameLabels(ApplicationBar);
            SetTheme();
        }

        /// <summary>
        /// Runs on first display and again after every return navigation, so the counters and
        /// visibilities below are recomputed each time.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Opened by file association
            if (NavigationContext.QueryString.ContainsKey("fileToken") && !mFileAssociationDone)
            {
                // Set before navigating so coming back to this page does not open the file page a
                // second time.
                mFileAssociationDone = true;
                NavigationService.Navigate(new Uri("/Pages/PageFileAssociation.xaml?fileToken=" + NavigationContext.QueryString["fileToken"], UriKind.Relative));
            }

            if (mFirstLoad)
            {
                // Without geocaching, item 1 goes away, the former index 3 moves to 2 and the
                // nearby section can only show tracks. With geocaching but not outdoor, item 2
                // goes away and nearby shows geocaches. With both editions nothing is removed,
                // NearbyIndex stays 3 and mNearbyType keeps its default 0.
                if (!App.IsGeocachingVersion)
                {
                    Panorama.Items.RemoveAt(1);
                    NearbyIndex = 2;
                    mNearbyType = 1;
                    GeocacheListBox.Visibility = Visibility.Collapsed;
                    NearbyListBox.Visibility = Visibility.Visible;
                }
                else if (!App.IsOutdoorVersion)
                {
                    Panorama.Items.RemoveAt(2);
                    NearbyIndex = 2;
                    mNearbyType = 0;
                    GeocacheListBox.Visibility = Visibility.Visible;
                    NearbyListBox.Visibility = Visibility.Collapsed;
                }

                // Geocaching-only layout shows the front database button in place of the record
                // and database buttons.
                if (App.IsGeocachingVersion && !App.IsOutdoorVersion)
                {
                    CanvasGCDatabaseFront.Visibility = Visibility.Visible;
                    CanvasRecord.Visibility = Visibility.Collapsed;
                    CanvasGCDatabase.Visibility = Visibility.Collapsed;
                }

                MainTitle.Text = "belteto Outdoor 8";

                if (App.IsGeocachingVersion)
                    App.GCAccountDetails.LoadDetails(false);
            }

            // Each subscription here has a matching removal in PhoneApplicationPage_Unloaded;
            // keeping the pairs in step stops handlers from being added twice when the page loads
            // again.
            App.GPSStatusChanged += App_GPSStatusChanged;
            App.GPSPositionChanged += App_GPSPositionChanged;
            // Shows the current status at once instead of waiting for a GPS event and the next
            // timer tick.
            UpdateGPSStatus();
            App.GPSiesManagerNearby.CollectionChanged += GPSiesManagerNearby_CollectionChanged;
            App.GPSiesManagerNearby.UpdateDone += GPSiesManagerNearby_UpdateDone;
            App.GPSiesManagerNearby.TrackLoaded += GPSiesManagerNearby_TrackLoaded;
            App.TrackingManager.StateChanged += TrackingManager_StateChanged;
            App.GeocachingManagerNearby.CollectionChanged += GeocachingManager_CollectionChanged;
            App.StoreManager.PurchaseDone += StoreManager_PurchaseDone;

            // The geocache/track switch tabs only make sense when both editions are present.
            if (App.IsGeocachingVersion && App.IsOutdoorVersion)
            {
                TabGeocaching.Visibility = Visibility.Visible;
                TabOutdoor.Visibility = Visibility.Visible;
            }
            else
            {
                TabGeocaching.Visibility = Visibility.Collapsed;
                TabOutdoor.Visibility = Visibility.Collapsed;
            }

            // Zero is shown as an empty label rather than "0"; the same applies to the other
            // counters.
            NotesCount.Text = App.Notes.Count > 0 ? App.Notes.Count.ToString() : "";

            // Logs not yet uploaded are shown in red
            long notUploaded = 0L;
            foreach (GCLog log in App.Logs)
            {
                if (!log.IsUploaded)
                    notUploaded++;
            }
            // Pending uploads take priority: 5 logs with 2 not uploaded show "2" in red, 5
            // uploaded logs show "5" in the theme color, and no logs give an empty label.
            LogsCount.Text = notUploaded > 0L ? notUploaded.ToString() : App.Logs.Count > 0 ? App.Logs.Count.ToString() : "";
            LogsCount.Foreground = notUploaded > 0L
                ? new SolidColorBrush(Colors.Red)
                : new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.Black));

            TracksCount.Text = App.TrackingManager.Tracks.Count > 0 ? App.TrackingManager.Tracks.Count.ToString() : "";

            // The filter was changed on another page. Clearing mGeocachesLoaded makes
            // StartGeocacheSearch pass its position check, so the search reruns now if the
            // geocache nearby view is showing, or later when it is selected.
            if (App.IsGeocacheFilterChanged)
            {
                mGeocachesLoaded = false;
                App.IsGeocacheFilterChanged = false;
                if (Panorama.SelectedIndex == NearbyIndex && mNearbyType == 0)
                    StartGeocacheSearch(false);
            }

            // No loaded flag exists for tracks, so the search must be forced or the distance check
            // would skip it.
            if (App.IsTrackFilterChanged)
            {
                App.IsTrackFilterChanged = false;
                if (Panorama.SelectedIndex == NearbyIndex && mNearbyType == 1)
                    StartGPSiesSearch(true);
            }

            bool networkAvailable = NetworkInterface.GetIsNetworkAvailable();
            // Reapplied on every load so the lists match mNearbyType after the tap handlers
            // changed it.
            GeocacheListBox.Visibility = mNearbyType == 0 ? Visibility.Visible : Visibility.Collapsed;
            NearbyListBox.Visibility = mNearbyType == 1 ? Visibility.Visible : Visibility.Collapsed;
            // The buttons that switch between geocaches and tracks need a network and both
            // editions.
            CacheNearby.Visibility = networkAvailable && App.IsGeocachingVersion && App.IsOutdoorVersion ? Visibility.Visible : Visibility.Collapsed;
            TrackNearby.Visibility = NetworkInterface.GetIsNetworkAvailable() && App.IsGeocachingVersion && App.IsOutdoorVersion ? Visibility.Visible : Visibility.Collapsed;
            SaveList.Visibility = NetworkInterface.GetIsNetworkAvailable() && mGeocachesLoaded && mNearbyType == 0 ? Visibility.Visible : Visibility.Collapsed;

            // Set by GeocacheListBox_SelectionChanged before opening a geocache; cleared on return
            // so other pages no longer see it.
            App.IsComeFromNearby = false;

            // Login hint only on the very first start, only while no access token is stored, and
            // not when the app was opened for a file.
            if (App.IsGeocachingVersion && App.IsFirstAppStart && App.GCLiveSettings.AccessToken.Length == 0 && !mFileAssociationDone)
                MessageBox.Show(AppResources.String_Press_profile, "Login", MessageBoxButton.OK);
            App.IsFirstAppStart = false;

            // The pulse in mDrawTimer_Tick fades the profile tile between the normal button color
            // and this red.
            mProfileFader.FirstColor = Themes.GetColor(ThemeColorEnumeration.ButtonBackgound);
            mProfileFader.SecondColor = Color.FromArgb(255, 200, 50, 50);

            // The handler is removed in Unloaded, so each load leaves exactly one Tick handler
            // attached.
            mDrawTimer.Tick += mDrawTimer_Tick;
            mDrawTimer.Interval = TimeSpan.FromMilliseconds(100);
            mDrawTimer.Start();

            // Restore a record track left over from a previous session
            if (mFirstLoad && App.TrackingManager.RecordTrackExists())
            {
                // The stored record track is loaded into memory first and only then deleted, so
                // its data survives the cleanup.
                App.TrackingManager.LoadRecordTrack();
                App.TrackingManager.DeleteRecordTrack();
            }

            // Shows the tracking state once; TrackingManager_StateChanged keeps it current
            // afterwards.
            ShowRecordState();
            mFirstLoad = false;
        }

        /// <summary>
        /// Mirrors the subscriptions made in Loaded; App-level events would otherwise keep calling
        /// this page's handlers while it is not shown.
        /// </summary>
        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.GPSStatusChanged -= App_GPSStatusChanged;
            App.GPSPositionChanged -= App_GPSPositionChanged;
            App.GeocachingManagerNearby.CollectionChanged -= GeocachingManager_CollectionChanged;
            mDrawTimer.Tick -= mDrawTimer_Tick;
            App.GPSiesManagerNearby.CollectionChanged -= GPSiesManagerNearby_CollectionChanged;
            App.GPSiesManagerNearby.UpdateDone -= GPSiesManagerNearby_UpdateDone;
            App.GPSiesManagerNearby.TrackLoaded -= GPSiesManagerNearby_TrackLoaded;
            App.TrackingManager.StateChanged -= TrackingManager_StateChanged;
            App.StoreManager.PurchaseDone -= StoreManager_PurchaseDone;
        }

        /// <summary>
        /// While a track is recording, the user must confirm leaving; Cancel keeps the page, OK
        /// stops recording and lets the back press go ahead without the general exit question.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress_1(object sender, CancelEventArgs e)
        {
            if (App.TrackingManager.RecordTrack != null)
            {
                if (MessageBox.Show(AppResources.String_Question_Exit_App_Record, AppResources.String_Question, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    e.Cancel = true;
                    return;
                }
                // Recording is stopped before the back navigation goes on.
                App.TrackingManager.SetState(TrackingState.Stopped);
                return;
            }

            // Optional confirmation controlled by a map setting; any answer other than Cancel lets
            // the back press go ahead.
            if (App.MapOptions.QuestionOnExitApp)
            {
                MessageBoxResult result = MessageBox.Show(AppResources.String_Question_Exit_App, AppResources.String_Question, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.Cancel)
                    e.Cancel = true;
            }
        }

        private void StoreManager_PurchaseDone(object sender, PurchaseEvent e)
        {
            // Only this in-app product is handled; other purchase keys are ignored. The layout
            // built on first load is not rebuilt, so only the per-load visibility rules in Loaded
            // pick up the new flag.
            if (e.Key.Equals("ADD_OUTDOOR_TO_GC"))
            {
                MessageBox.Show(AppResources.String_ThankYou_InApp_Outdoor, AppResources.String_Outdoor_activated, MessageBoxButton.OK);
                App.IsOutdoorVersion = true;
            }
        }

        /// <summary>
        /// Applies theme colors and images to all tile buttons; DownloadButtonBackground takes the
        /// white theme color while the other backgrounds take the button color.
        /// </summary>
        protected void SetTheme()
        {
            Rectangle[] buttonBackgrounds =
            {
                GPSButtonBackground, MapButtonBackground, DownloadButtonBackground2, CompassButtonBackground,
                NotesButtonBackground, SettingsButtonBackground, InfoButtonBackground, RectProfile,
                WaypointsButtonBackground, HelpersButtonBackground, SearchButtonBackground, RectRecord,
                TracksButtonBackground, SearchButtonBackground2, GCDBButtonBackground, GCDBButtonBackgroundFront
            };
            foreach (Rectangle background in buttonBackgrounds)
                background.Fill = new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.ButtonBackgound));
            DownloadButtonBackground.Fill = new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.White));

            SetButtonImage(MapButtonImage, ThemeStringPropertyEnumeration.MapButtonImage);
            SetButtonImage(CompassButtonImage, ThemeStringPropertyEnumeration.CompassButtonImage);
            SetButtonImage(NotesButtonImage, ThemeStringPropertyEnumeration.NotesButtonImage);
            SetButtonImage(WaypointsButtonImage, ThemeStringPropertyEnumeration.WaypointsButtonImage);
            SetButtonImage(HelpersButtonImage, ThemeStringPropertyEnumeration.HelpersButtonImage);
            SetButtonImage(SearchButtonImage, ThemeStringPropertyEnumeration.SearchButtonImage);
            SetButtonImage(SearchButtonImage2, ThemeStringPropertyEnumeration.SearchButtonImage);
            SetButtonImage(ProfileButtonImage, ThemeStringPropertyEnumeration.ProfileButtonImage);
            SetButtonImage(SettingsButtonImage, ThemeStringPropertyEnumeration.SettingsButtonImage);
            SetButtonImage(InfoButtonImage, ThemeStringPropertyEnumeration.InfoButtonImage);
            SetButtonImage(DownloadButtonImage, ThemeStringPropertyEnumeration.DownloadButtonImage);
            SetButtonImage(RecordImage, ThemeStringPropertyEnumeration.RecordButtonImage);
            SetButtonImage(PauseImage, ThemeStringPropertyEnumeration.PauseButtonImage);
            SetButtonImage(TracksButtonImage, ThemeStringPropertyEnumeration.TracksButtonImage);
            SetButtonImage(GCDBButtonImage, ThemeStringPropertyEnumeration.DatabaseButtonImage);
            SetButtonImage(GCDBButtonImageFront, ThemeStringPropertyEnumeration.DatabaseButtonImage);

            // Theme opacity is given in percent
            Image[] buttonImages =
            {
                MapButtonImage, CompassButtonImage, NotesButtonImage, WaypointsButtonImage, HelpersButtonImage,
                SearchButtonImage, SearchButtonImage2, ProfileButtonImage, SettingsButtonImage, InfoButtonImage,
                DownloadButtonImage, RecordImage, PauseImage, TracksButtonImage, GCDBButtonImage, GCDBButtonImageFront
            };
            foreach (Image image in buttonImages)
                image.Opacity = Convert.ToDouble(Themes.GetStringProperty(ThemeStringPropertyEnumeration.ButtonImageOpacity)) * 0.01;
        }

        private static void SetButtonImage(Image image, ThemeStringPropertyEnumeration property)
        {
            // RelativeOrAbsolute accepts either a path inside the app package or an absolute URI
            // from the theme.
            image.Source = new BitmapImage(new Uri(Themes.GetStringProperty(property), UriKind.RelativeOrAbsolute));
        }

        private void Map_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before any navigation from here.
            App.IsReturnAfterDownloadCancel = false;
            // The VMAP map code needs current system files. If the user agrees, the app goes to
            // the downloader instead of the map page.
            if (App.MapOptions.MapCode.Equals("VMAP") && App.SystemFilesNeedUpdate())
            {
                // Cancel leaves the user on this page; neither the downloader nor the map is
                // opened.
                if (MessageBox.Show(AppResources.String_SystemFilesUpdateNeeded, AppResources.String_Info, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    NavigationService.Navigate(new Uri("/Pages/PageFileDownloader.xaml", UriKind.Relative));
                return;
            }
            App.NavigateToMapPage(NavigationService);
        }

        private void Favorites_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageFavorites.xaml", UriKind.Relative));
        }

        private void GCLive_Click(object sender, RoutedEventArgs e)
        {
            // Resets the pulsing tile to its normal color when tapped.
            RectProfile.Fill = new SolidColorBrush(mProfileFader.FirstColor);
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                App.GCUsername = App.GCLiveSettings.UserName;
                // Without a stored access token the login page opens; otherwise the user page,
                // after the stored user name has been copied into App.GCUsername.
                NavigationService.Navigate(new Uri(App.GCLiveSettings.AccessToken.Length == 0 ? "/Pages/PageGCLiveOAuth.xaml" : "/Pages/PageGCUser.xaml", UriKind.Relative));
                return;
            }
            MessageBox.Show(AppResources.String_No_Internet, AppResources.String_Hint, MessageBoxButton.OK);
        }

        private void Waypoints_Click(object sender, RoutedEventArgs e)
        {
            // Flag for the waypoint page, set before navigating.
            App.IsComeFromWaypoints = true;
            NavigationService.Navigate(new Uri("/Pages/PageWaypoints2.xaml", UriKind.Relative));
        }

        private void SendMyPosition_Click(object sender, EventArgs e)
        {
            bool send = true;
            // Only asks when the signal is unstable; a stable signal goes straight to the send
            // page.
            if (!App.IsGPSSignalStable && MessageBox.Show("The GPS-Signal is not stable enough for an exact position. Do you want to use this position for transmission?", "GPS-Signal bad", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                send = false;
            if (send)
                NavigationService.Navigate(new Uri("/Pages/PageEmailSms.xaml", UriKind.Relative));
        }

        private void MapSettings_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageMapManager2.xaml", UriKind.Relative));
        }

        private void Info_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageInfo.xaml", UriKind.Relative));
        }

        private void Kompass_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageMonitor.xaml", UriKind.Relative));
        }

        private void NotesButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageSyncNotesLogs.xaml", UriKind.Relative));
        }

        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            // The query tells the settings page to open without its live tile part.
            NavigationService.Navigate(new Uri("/Pages/PageSettings.xaml?WithoutLiveTile=true", UriKind.Relative));
        }

        private void Buy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from showing the store page is reported to the user instead of
                // ending the app.
                _marketPlaceDetailTask.Show();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

        private void Profile_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // Needs a network; the query opens the search page on its geocache page.
                NavigationService.Navigate(new Uri("/Pages/PageSearch2.xaml?GeocachesFirstPage=true", UriKind.Relative));
                return;
            }
            MessageBox.Show(AppResources.String_No_Internet, AppResources.String_Hint, MessageBoxButton.OK);
        }

        private void Helpers_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageHelpers.xaml", UriKind.Relative));
        }

        private void Filter_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Opens the filter page that belongs to the list currently shown.
            if (mNearbyType == 0)
            {
                NavigationService.Navigate(new Uri("/Pages/PageFilter.xaml", UriKind.Relative));
                return;
            }
            if (mNearbyType == 1)
                NavigationService.Navigate(new Uri("/Pages/PageTrackFilter.xaml", UriKind.Relative));
        }

        private void TracksButton_Click(object sender, RoutedEventArgs e)
        {
            // Same page as Tracks_Click, but the query asks it to start on its track list.
            NavigationService.Navigate(new Uri("/Pages/PageTrackManager.xaml?FirstPageTracks=true", UriKind.Relative));
        }

        private void App_GPSPositionChanged(object sender, EventArgs e)
        {
            // Only marks the status as stale; the timer does the UI update.
            mGPSUpdated = true;
        }

        private void App_GPSStatusChanged(object sender, EventArgs e)
        {
            mGPSUpdated = true;
        }

        /// <summary>
        /// Skipped while the app runs in the background. For a status other than the four handled,
        /// the previous text stays; when location use is off or the options or geolocator are
        /// missing, the text reads off.
        /// </summary>
        protected void UpdateGPSStatus()
        {
            if (App.RunningInBackground)
                return;

            if (App.MapOptions != null && App.Geolocator != null && App.MapOptions.GPSLocationServiceUse)
            {
                if (App.Geolocator.LocationStatus == PositionStatus.Initializing)
                    GPSStatus.Text = "Init...";
                if (App.Geolocator.LocationStatus == PositionStatus.Disabled)
                    GPSStatus.Text = AppResources.String_Off;
                if (App.Geolocator.LocationStatus == PositionStatus.NoData)
                    GPSStatus.Text = "NoData";
                // When ready, the text is the current GPS accuracy formatted in metric or English
                // units.
                if (App.Geolocator.LocationStatus == PositionStatus.Ready)
                    GPSStatus.Text = string.Format("{0}", CoordFormat.UnitText(App.MapProjection.View.GPSAccuracy, App.MapOptions.MeasurementsEnglish, false));
                GPSStatus.Visibility = Visibility.Visible;
            }
            else
            {
                GPSStatus.Text = AppResources.String_Off;
            }
            GPSStatus.Visibility = Visibility.Visible;
        }

        private void GPSStatus_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageGPS.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Runs every 100 ms: pulses the profile tile, cross-fades the captions, refreshes GPS
        /// status, counts down the back-press hint and updates the infos counter.
        /// </summary>
        private void mDrawTimer_Tick(object sender, EventArgs e)
        {
            // Let the profile tile pulse while not logged in
            if (App.GCLiveSettings.AccessToken.Length == 0)
            {
                mProfileAnimationSkip++;
                // Trace: state 0 paints color index 0 and jumps to 1 (repeat 1); five ticks later
                // index 10 is painted and state returns to 0. After the seventh step, which paints
                // index 0, repeats reaches 4 and the pulse stops.
                if (mProfileAnimationSkip >= 5 && mProfileAnimationRepeats < 4)
                {
                    mProfileAnimationSkip = 0;
                    RectProfile.Fill = new SolidColorBrush(mProfileFader.GetColorForIndex((int)(mProfileAnimationState * 10d), 10));
                    mProfileAnimationState += mProfileAnimationStep;
                    if (mProfileAnimationState >= 1d)
                    {
                        mProfileAnimationState = 1d;
                        mProfileAnimationStep = -mProfileAnimationStep;
                        mProfileAnimationRepeats++;
                    }
                    else if (mProfileAnimationState <= 0d)
                    {
                        mProfileAnimationState = 0d;
                        mProfileAnimationStep = -mProfileAnimationStep;
                    }
                }
            }
            else if (mProfileAnimationState > 0d)
            {
                mProfileAnimationState = 0d;
                RectProfile.Fill = new SolidColorBrush(mProfileFader.FirstColor);
            }

            // Cross-fade the alternating tile captions
            if (mLogsAnimationSkip >= 20 && mLogsAnimationState < 1d)
            {
                mLogsAnimationState += 0.1;
                double fadeIn = mLogsAnimationSwitch ? mLogsAnimationState : 1d - mLogsAnimationState;
                double fadeOut = 1d - fadeIn;
                TextLogs.Opacity = fadeIn;
                LogsCount.Opacity = fadeIn * 0.7;
                TextNotes.Opacity = fadeOut;
                NotesCount.Opacity = fadeOut * 0.7;
                TextWaypoints.Opacity = fadeOut;
                TextFavorites.Opacity = fadeIn;
                txtProfil.Opacity = fadeOut;
                txtFriends.Opacity = fadeIn;

                if (mLogsAnimationState >= 1d)
                {
                    // Resetting here starts the 20-tick pause again and swaps which caption set
                    // fades in next.
                    mLogsAnimationSkip = 0;
                    mLogsAnimationState = 0d;
                    mLogsAnimationSwitch = !mLogsAnimationSwitch;
                }
            }
            mLogsAnimationSkip++;

            if (mGPSUpdated)
            {
                mGPSUpdated = false;
                UpdateGPSStatus();
            }

            // Counts down one tick at a time and hides the hint at zero.
            if (mBackPressAgain > 0)
                mBackPressAgain--;
            BackPressAgain.Visibility = mBackPressAgain > 0 ? Visibility.Visible : Visibility.Collapsed;

            // Polled on each tick; an empty label when there are no differences.
            InfosCount.Text = App.Infos.Differences > 0 ? App.Infos.Differences.ToString() : "";
        }

        private void Panorama_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Non-forced search, so swiping back to the section does not reload unless the
            // observer moved or nothing was loaded.
            if (Panorama.SelectedIndex == NearbyIndex)
            {
                if (mNearbyType == 0)
                {
                    StartGeocacheSearch(false);
                    return;
                }
                StartGPSiesSearch(false);
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, force alone bypasses all checks, including
        /// network and busy. Otherwise a search needs a network, an idle manager, an access token
        /// and a ready GPS, and either no results loaded yet or a move of more than
        /// App.NearbyDistanceThreshold since the last search.
        /// </summary>
        private void StartGeocacheSearch(bool force = false)
        {
            if (NetworkInterface.GetIsNetworkAvailable() && !App.GeocachingManagerNearby.IsBusy && App.GCLiveSettings.AccessToken.Length > 0
                && App.Geolocator.LocationStatus == PositionStatus.Ready
                && (!mGeocachesLoaded || mLastNearbyPosition.DistanceMeters(App.MapProjection.View.ObserverPosition) > App.NearbyDistanceThreshold)
                || force)
            {
                // The manager is configured completely before Load; Current and the old entries
                // are cleared so stale geocaches don't stay visible.
                App.GeocachingManagerNearby.GCSettings = App.GCLiveSettings;
                App.GeocachingManagerNearby.Current = null;
                App.GeocachingManagerNearby.Clear();
                App.GeocachingManagerNearby.Filter = App.GeocacheFilter;
                App.GeocachingManagerNearby.MaxResults = App.NearbySearchResults;
                App.GeocachingManagerNearby.EnglishUnits = App.MapOptions.MeasurementsEnglish;
                App.GeocachingManagerNearby.CenterPosition.Set(App.MapProjection.View.ObserverPosition);
                App.GeocachingManagerNearby.Load(new BoundingBox(App.MapProjection.View.ObserverPosition, App.NearbySearchRadius));
                // Recorded at the same position as the search center, so the next distance check
                // measures from here.
                mLastNearbyPosition.Set(App.MapProjection.View.ObserverPosition);
                GeocacheListBox.DataContext = App.GeocachingManagerNearby;
                PerformanceProgressBar.IsIndeterminate = true;
            }
            else if (App.GeocachingManagerNearby.IsBusy)
            {
                PerformanceProgressBar.IsIndeterminate = true;
            }

            // Offline, the no-internet hint replaces the geocache list.
            NearbyNoInternet.Visibility = NetworkInterface.GetIsNetworkAvailable() ? Visibility.Collapsed : Visibility.Visible;
            GeocacheListBox.Visibility = NetworkInterface.GetIsNetworkAvailable() ? Visibility.Visible : Visibility.Collapsed;
            SaveList.Visibility = NetworkInterface.GetIsNetworkAvailable() && mGeocachesLoaded && mNearbyType == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// A change that leaves the list empty keeps the progress bar running; the first result
        /// stops it and allows saving.
        /// </summary>
        private void GeocachingManager_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (App.GeocachingManagerNearby.Count == 0)
                return;
            PerformanceProgressBar.IsIndeterminate = false;
            mGeocachesLoaded = true;
            SaveList.Visibility = Visibility.Visible;
        }

        private void GeocacheListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting SelectedIndex below raises SelectionChanged again with -1, which this
            // check ignores.
            if (GeocacheListBox.SelectedIndex != -1)
            {
                GeocacheWayPoint geocache = (GeocacheWayPoint)GeocacheListBox.SelectedItem;

                // Prefer the stored favorite of the same cache
                MapWaypoint favorite = App.MapWaypointFavorites.Find(geocache.Name, geocache.Position);
                // A stored favorite of exactly this type, matched by name and position, replaces
                // the search result so the detail page shows the saved copy.
                if (favorite != null && favorite.GetType() == typeof(GeocacheWayPoint))
                    geocache = (GeocacheWayPoint)favorite;

                App.GeocachingManagerNearby.Current = geocache;
                App.CurrentWaypointForDetail = geocache;
                App.IsComeFromNearby = true;
                NavigationService.Navigate(new Uri("/Pages/PageDetailGeocache2.xaml", UriKind.Relative));
                GeocacheListBox.SelectedIndex = -1;
            }
        }

        private void SaveList_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Only Cancel aborts; any other result continues.
            if (MessageBox.Show(AppResources.String_Want_Save_nearby, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                return;

            // The download list is replaced, not merged, by the current nearby geocaches.
            App.MapWaypointsForDownload.Clear();
            foreach (MapWaypoint waypoint in App.GeocachingManagerNearby)
                App.MapWaypointsForDownload.Add(waypoint);

            // The file name is "Nearby " followed by a four-digit year and two-digit month and day
            // with no separators.
            App.GPXFilenameForDownload = string.Format("Nearby {0:0000}{1:00}{2:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            NavigationService.Navigate(new Uri("/Pages/PageDownloadCaches.xaml", UriKind.Relative));
        }

        private void Record_Click(object sender, RoutedEventArgs e)
        {
            // The query asks the track page to show the recording track.
            NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?ShowRecord=true", UriKind.Relative));
        }

        protected void ShowRecordState()
        {
            // Recording and paused both paint the tile red and differ only in image and label; any
            // other state returns to the theme color.
            if (App.TrackingManager.TrackingState == TrackingState.Recording)
            {
                RectRecord.Fill = new SolidColorBrush(Colors.Red);
                PauseImage.Visibility = Visibility.Collapsed;
                RecordImage.Visibility = Visibility.Visible;
                lblRecord.Text = AppResources.String_Recording2;
                return;
            }

            if (App.TrackingManager.TrackingState == TrackingState.Paused)
            {
                RectRecord.Fill = new SolidColorBrush(Colors.Red);
                PauseImage.Visibility = Visibility.Visible;
                RecordImage.Visibility = Visibility.Collapsed;
                lblRecord.Text = AppResources.String_Pause;
                return;
            }

            RectRecord.Fill = new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.ButtonBackgound));
            PauseImage.Visibility = Visibility.Collapsed;
            RecordImage.Visibility = Visibility.Visible;
            lblRecord.Text = AppResources.String_Record;
        }

        private void Tracks_Click(object sender, RoutedEventArgs e)
        {
            // Opens the track manager on its default page.
            NavigationService.Navigate(new Uri("/Pages/PageTrackManager.xaml", UriKind.Relative));
        }

        private void TrackingManager_StateChanged(object sender, EventArgs e)
        {
            // Tracking state can change on other pages or from the back button; this keeps the
            // tile current.
            ShowRecordState();
        }

        private void StartGPSiesSearch(bool force = false)
        {
            // Unlike the geocache search, force only replaces the distance check; network, an idle
            // manager and a ready GPS are still required. No access token is needed and results
            // are capped at 20.
            if (NetworkInterface.GetIsNetworkAvailable() && !App.GPSiesManagerNearby.IsBusy && App.Geolocator.LocationStatus == PositionStatus.Ready
                && (mLastNearbyPosition.DistanceMeters(App.MapProjection.View.ObserverPosition) > App.NearbyDistanceThreshold || force))
            {
                App.GPSiesManagerNearby.Current = null;
                App.GPSiesManagerNearby.Clear();
                App.GPSiesManagerNearby.MaxResults = 20;
                App.GPSiesManagerNearby.EnglishUnits = App.MapOptions.MeasurementsEnglish;
                App.GPSiesManagerNearby.CenterPosition.Set(App.MapProjection.View.ObserverPosition);
                App.GPSiesManagerNearby.Load(new BoundingBox(App.MapProjection.View.ObserverPosition, App.NearbySearchRadius));
                // Recorded at the same position as the search center so the next distance check
                // starts here.
                mLastNearbyPosition.Set(App.MapProjection.View.ObserverPosition);
                NearbyListBox.DataContext = App.GPSiesManagerNearby;
                PerformanceProgressBar.IsIndeterminate = true;
            }
            else if (App.GPSiesManagerNearby.IsBusy)
            {
                PerformanceProgressBar.IsIndeterminate = true;
            }

            // Offline, the no-internet hint replaces the track list.
            NearbyNoInternet.Visibility = NetworkInterface.GetIsNetworkAvailable() ? Visibility.Collapsed : Visibility.Visible;
            NearbyListBox.Visibility = NetworkInterface.GetIsNetworkAvailable() ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Like the geocache handler, the progress bar stops only once the list is non-empty; there
        /// is no loaded flag or save button for tracks.
        /// </summary>
        private void GPSiesManagerNearby_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (App.GPSiesManagerNearby.Count == 0)
                return;
            PerformanceProgressBar.IsIndeterminate = false;
        }

        private void GPSiesManagerNearby_UpdateDone(object sender, EventArgs e)
        {
            // Ends the progress display also when a search finishes with no results, which the
            // collection handler would leave running.
            PerformanceProgressBar.IsIndeterminate = false;
        }

        private void GPSiesManagerNearby_TrackLoaded(object sender, EventArgs e)
        {
            // Raised after LoadGPSiesTrack; the loaded track and its type become the tracking
            // manager's current track before the details page opens.
            PerformanceProgressBar.IsIndeterminate = false;
            App.TrackingManager.CurrentTrack = App.GPSiesManagerNearby.LastLoadedTrack;
            App.TrackingManager.CurrentTrack.Statistics.Type = App.GPSiesManagerNearby.LoadedType;
            NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?DeleteTrackManagerPage=false", UriKind.Relative));
        }

        private void CacheNearby_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Switches the nearby section to geocaches and forces a new search.
            mNearbyType = 0;
            GeocacheListBox.Visibility = Visibility.Visible;
            NearbyListBox.Visibility = Visibility.Collapsed;
            StartGeocacheSearch(true);
        }

        private void TrackNearby_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            mNearbyType = 1;
            GeocacheListBox.Visibility = Visibility.Collapsed;
            NearbyListBox.Visibility = Visibility.Visible;
            StartGPSiesSearch(true);
            // Saving a list applies only to geocaches, so the save button is hidden for tracks.
            SaveList.Visibility = Visibility.Collapsed;
        }

        private void NearbyListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NearbyListBox.SelectedIndex != -1)
            {
                // Taps while the manager is busy are ignored, but the selection is still cleared;
                // that reset raises this handler again with -1.
                if (!App.GPSiesManagerNearby.IsBusy)
                {
                    GPSiesWaypoint track = (GPSiesWaypoint)NearbyListBox.SelectedItem;
                    App.GPSiesManagerNearby.Current = track;
                    LoadGPSiesTrack(track);
                }
                NearbyListBox.SelectedIndex = -1;
            }
        }

        private void LoadGPSiesTrack(GPSiesWaypoint wp)
        {
            // The progress bar starts only when Load reports that loading began;
            // GPSiesManagerNearby_TrackLoaded stops it.
            if (App.GPSiesManagerNearby.Load(wp))
                PerformanceProgressBar.IsIndeterminate = true;
        }

        private void SearchTrack_Click(object sender, RoutedEventArgs e)
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // Needs a network; the query opens the search page on its address page.
                NavigationService.Navigate(new Uri("/Pages/PageSearch2.xaml?AddressFirstPage=true", UriKind.Relative));
                return;
            }
            MessageBox.Show(AppResources.String_No_Internet, AppResources.String_Info, MessageBoxButton.OK);
        }

        private void GCDB_Click(object sender, RoutedEventArgs e)
        {
            // Opens the geocache database page; used by both database buttons.
            NavigationService.Navigate(new Uri("/Pages/PageGCDatabase.xaml", UriKind.Relative));
        }
    }
}
