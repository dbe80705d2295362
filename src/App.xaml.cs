/*
 * Acts as the application object and as a global store of app state: static fields hold the
 * managers, lists, flags and counters that every page reads and writes. InitApp builds them on
 * launch and after tombstoning, and they are saved again on deactivation and on closing.
 * SaveViewState and LoadViewState round-trip much of that state through map_view_state.xml, and
 * marker files in isolated storage limit some work to one run per day or to a first start. GPS
 * fixes from Geolocator_PositionChanged update the shared MapProjection view, the speed and trip
 * counters and the proximity alarm, then reach pages through static events. Static helpers for
 * target selection, waypoint detail navigation, the go menu and route requests share flags such as
 * the IsComeFrom values to decide where to navigate next.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Device.Location;
using System.Net.NetworkInformation;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using MyTrax.Model.MapPresentation;
using MyTrax.Model.MapVector;
using MyTrax.Model.WayPoint;
using Windows.Storage;
using System.IO.IsolatedStorage;
using Windows.Devices.Geolocation;
using Windows.Phone.Speech.Synthesis;
using MyTrax.Model;
using MyTrax.Model.Route;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using System.Reflection;
using MyTrax.Model.WayPoint.POI;
using MyTrax.Controls;
using MyTrax.Model.Track;
using Windows.Phone.System.Memory;


namespace MyTrax
{
    public partial class App : Application
    {
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Loaded in InitApp before nearly every other object, because the map source, the tracking
        /// parameters, the vouchers and the language all read their settings from it; it is only
        /// created while null, so a preserved instance keeps its values across a fast resume.
        /// </summary>
        public static ViewModel.MapOptions MapOptions =null;
        /// <summary>
        /// ApplyMapSource replaces this instance with a manager type that matches the chosen map
        /// code, so callers should read App.MapManager each time instead of keeping their own
        /// reference to an older, closed manager.
        /// </summary>
        public static MapManager MapManager = null;
        public static MapProjection MapProjection = null;
        public static LocalizationManager LocalizationManager = null;
        public static OnlineSettings OnlineSettings=null;
        public static MapSources MapSources = null;
        /// <summary>
        /// User-defined map sources loaded from user_maps.xml; ApplyMapSource looks here for map
        /// codes that start with USER and in MapSources for every other code.
        /// </summary>
        public static MapSources MapSourcesUser = null;
        public static MapTileDownloader MapTileDownloader = null;
        public static MapDownloadManager MapDownloadManager = null;
        /// <summary>
        /// DownloadedMaps and ImportedMaps are two instances of one collection type, and each
        /// persists to its own SaveFile, which InitApp sets before calling Load.
        /// </summary>
        public static MapTileCollection DownloadedMaps = null;
        public static MapTileCollection ImportedMaps = null;
        public static MapWaypoints MapWaypoints = null;
        /// <summary>
        /// Favorites are reloaded from favorites.xml on every InitApp; a waypoint named DEBUG in
        /// this list turns on the exception dialogs through IsShowExceptions.
        /// </summary>
        public static MapWaypoints MapWaypointFavorites = null;
        public static MapWaypoints MapWaypointsForDownload = null;
        public static WayPointTypes WayPointTypes = null;
        public static CoordFormat CoordFormat = null;
        public static PanoramioManager PanoramioManager= null;
        public static GeocachingManager GeocachingManager = null;
        public static GeocachingManager GeocachingManagerNearby = null;
        public static LocalFileWayPointManager LocalFileWayPointManager = null;
        /// <summary>
        /// Holds the stages of the current target: a clone of the target geocache followed by
        /// clones of its additional waypoints, as built by SetTarget and emptied by UnselectTarget.
        /// </summary>
        public static StageWaypointManager StageManager = null;
        public static Model.Dropbox.DropboxList DropboxLocalFiles = null;
        public static Model.Dropbox.DropboxItem DropboxSelectedFile = null;
        /// <summary>
        /// Stays null when the location service option is off or construction failed;
        /// StopGeolocator also sets it back to null, so code reading it must handle null.
        /// </summary>
        public static Geolocator Geolocator = null;
        /// <summary>
        /// Passes the selected waypoint to the detail pages; SaveViewState writes it to
        /// waypoint_detail.bin and deletes that file when this is null, so a detail page can be
        /// restored after tombstoning.
        /// </summary>
        public static MapWaypoint CurrentWaypointForDetail = null;
        public static Model.GCLiveAPI.GCLog CurrentGCLogForEdit = null;
        public static Model.GCLiveAPI.GCTrackable CurrentGCTrackableForEdit = null;
        public static string ExportGPXString = string.Empty;
        public static byte[] ExportByteArray = null;
        public static string GPXFilenameForDownload = string.Empty;
        public static WayPointFilterGeocache GeocacheFilter = null;
        public static Model.Dropbox.DropboxList RecentURLs = null;
        public static Microsoft.Devices.Sensors.Compass Compass = null;
        public static Model.CompassAverage CompassAverage = null;
        public static Model.Notes Notes = null;
        public static Microsoft.Live.LiveConnectSession SkydriveSession = null;
        /// <summary>
        /// Persisted in the view state, so the count carries over between sessions.
        /// </summary>
        public static long DownloadCounter = 0;
        public static long MaxTrialDownloads = 5; // number for trial version
        public static long CompassMovingAverage = 5;
        public static string Language = "en";
        public static string MapCode = "here_road";
        public static int LastSearchPageIndex = 0;
        /// <summary>
        /// InitApp sets these nearby-search defaults on each start, and LoadViewState overrides the
        /// radius and result count when the saved file contains them.
        /// </summary>
        public static double NearbySearchRadius = 0.015;
        public static double NearbyDistanceThreshold = 500;
        public static int NearbySearchResults = 20;
        public static bool IsMapDownloadMode = false;
        public static bool IsWayPointAdded = false;
        public static bool IsWayPointEdited = false;
        public static bool IsWayPointEditDetailsAlsoForTarget = false;
        public static bool IsTargetDistanceReachedOnce = false;
        public static bool IsTrialMode = false;
        public static bool IsGPSSignalStable = false;
        /// <summary>
        /// The IsComeFrom flags record which list opened a waypoint detail page;
        /// NavigateBackFromWaypointDetail reads and clears them to choose the way back, and the
        /// view state saves six of them (not IsComeFromGCLive) so the choice survives tombstoning.
        /// </summary>
        public static bool IsComeFromFavorites = false;
        public static bool IsComeFromMap = false;
        public static bool IsComeFromCompass = false;
        public static bool IsComeFromWaypoints = false;
        public static bool IsComeFromNearby = false;
        public static bool IsComeFromSearch = false;
        public static bool IsComeFromGCLive = false;
        public static bool IsSearchOptionChanged = false;
        public static bool IsReturnAfterDownloadCancel = false;
        public static bool UploadSuccessful = false;
        public static bool IsSelectImportPageNavigated = false;
        public static bool IsGeocacheFilterChanged = false;
        public static bool IsTrackFilterChanged = false;
        public static bool IsLogChangeCanceled = false;
        public static bool MapProviderHasChanged = false;
        public static bool SearchPageStartedByMap = false;
        /// <summary>
        /// Set just before NavigateBackFromWaypointDetail navigates forward instead of back, as a
        /// signal for the page that opens next; InitApp clears it.
        /// </summary>
        public static bool RemoveBackStackEntry = false;
        /// <summary>
        /// True from the RunningInBackground event until the next activation.
        /// </summary>
        public static bool RunningInBackground = false;
        public static bool ShowHTMLViewForDetails = false;
        /// <summary>
        /// OverallRuntime counts foreground hours: each deactivation or close adds the time since
        /// RuntimeStartTime and restarts that clock. Example: 30 minutes in the foreground add 0.5.
        /// NavigateToMapPage stops opening the map in trial mode once the total passes 10.
        /// </summary>
        public static System.DateTime RuntimeStartTime = DateTime.Now;
        public static double OverallRuntime = 0;
        public static bool TrackDetailChanged = false;
        public static Model.PointD PositionForAddWaypoint = null;

        //geochaching variables
        public static Model.GCLiveAPI.GCLiveSettings GCLiveSettings = null;
        public static MyTrax.GCLiveV6.LiveClient LiveClient = null;
        public static GCLiveV6.ImageData CurrentImageData = null;
        public static Model.GCLiveAPI.GCTrackables TrackablesUser = null;
        public static Model.GCLiveAPI.GCTrackables TrackablesCache = null;
        public static Model.GCLiveAPI.GCTrackable TrackableCurrent = null;
        public static DateTime StartTime = DateTime.Now;
        public static bool LiveTileShowCachesFound = true;
        public static bool LiveTileShowAvatar = true;
        public static bool LiveTileUseProfileName = true;
        public static bool LiveTileWPIcon = false;
        public static Model.GCLiveAPI.GCAccountDetails GCAccountDetails = null;
        /// <summary>
        /// Increased by SetTarget and saved in the view state; CheckTrialLimitation reads it to
        /// decide when to prompt and when to refuse a new target in trial mode.
        /// </summary>
        public static int TargetCounter = 0;
        public static string SelectedWaypointName = string.Empty;
        public static bool IsFirstMapStart = true;
        public static bool IsFirstAppStart = true;
        public static Model.Helpers OfflineHelpers = null; 
        public static Model.GCLiveAPI.GCLogs Logs = null;
        public static Model.GCLiveAPI.GCTrackables TrackableLogs = null; 
        public static long PhotoCounter = 0;
        public static Model.Infos Infos = null;
        public static MapVectorFileDownloader VectorDownloader = null;
        public static MapVectorFiles MapVectorFiles = null;
        public static WayPointSort WayPointSort = null;
        public static WayPointSort FavoriteWayPointSort = null;
        public static Model.GCLiveAPI.GCFriends Friends = null;
        public static string GCUsername = null;
        public static Model.SDCard.SDCardLister SDCardLister = null;
        /// <summary>
        /// Smoothing for GPS speed and altitude: AverageSpeed uses a period of 5 and AverageHeight
        /// the period from the options; both are fed only by Geolocator_PositionChanged.
        /// </summary>
        public static MyTrax.Model.MovingAverage AverageSpeed = null;
        public static MyTrax.Model.MovingAverage AverageHeight = null;
        public static DateTime EstimatedTimeArrival = DateTime.Now;
        /// <summary>
        /// Time of the last accepted fix; Geolocator_PositionChanged measures the gap to it to
        /// decide whether that time counts toward TripCounterSeconds.
        /// </summary>
        public static DateTime LastGPSPositionTimestamp = DateTime.Now;
        public static bool FirstLicenseCheck = true;
        public static TrackingManager TrackingManager = null;
        public static GPSiesManager GPSiesManagerNearby = null;
        public static GPSiesManager GPSiesManager = null;
        public static POIManager POIManager = null;
        public static TrackFilter TrackFilter = null;
        public static MyTrax.Model.GCLiveAPI.GCLogSettings LogSettings = null;

        //store
        public static StoreManager StoreManager=null;

        /// <summary>
        /// Feature switches with their defaults set here; InitApp and RecheckInApps only ever
        /// switch them on, from store purchases, coupons or vouchers, and never switch them off.
        /// </summary>
        public static bool IsOutdoorVersion = true;
        public static bool IsGeocachingVersion = false;
        public static bool IsProVersion = true;
        public static Model.ProximityAlarm Proximity = null;
        public static Model.WayPoint.MapWaypoint PositionInfoWaypoint = null;
        public static Model.IAppSettings AppSettings = null;
        public static DateTime LastRuntime = System.DateTime.Now;
        /// <summary>
        /// Sliding window of the last accepted fixes, at most PositionQueueSize entries;
        /// Geolocator_PositionChanged derives course and speed from it before it adds the new fix.
        /// </summary>
        public static Queue<Windows.Devices.Geolocation.Geocoordinate> PositionQueue = null;
        public static int PositionQueueSize = 6;
        public static Queue<double> HeightsQueue = null;
        public static int HeightsQueueSize = 3;
        public static RouteManager RouteManager = null;
        public static FileManager GCImageFileManager = null;
        /// <summary>
        /// Info panel pages shown in the two navigation panels; both are stored by enum name in the
        /// view state and parsed back by LoadViewState.
        /// </summary>
        public static InfoNavigationPanelPage CurrentInfoNavigationPanelPage = InfoNavigationPanelPage.InfoPanelPage1;
        public static InfoNavigationPanelPage CurrentInfoNavigationPanelPage2 = InfoNavigationPanelPage.InfoPanelPage2; 
        public static TrackNavigation TrackNavigation = null;
        /// <summary>
        /// Shared speech queue whose head is the text currently being spoken, so a non-empty queue
        /// tells Speech that a speaking loop is already running.
        /// </summary>
        public static Queue<string> TextsToSpeech = null;
        public static MyTrax.Model.MapFile.MapFileInfo MapFileInfo = null;
        /// <summary>
        /// Created at type initialization, so the null check in InitApp only recreates it if
        /// something cleared it.
        /// </summary>
        public static FileDownloader VFileDownloader = new FileDownloader();
        /// <summary>
        /// Progress bar of the page that asked for a route; RouteStartRequest sets it to
        /// indeterminate when the loader reports that a load started.
        /// </summary>
        public static PerformanceProgressBar RouteProgressBar = null;
        /// <summary>
        /// True when the app returns from the background with its instance still in memory;
        /// RootFrame_Navigating uses it to cancel a new navigation to the main panorama page.
        /// </summary>
        public static bool IsAppRelaunched = false;
        /// <summary>
        /// Cache for GetTotalMemoryMBbyGC: the last measured heap size in MB and the time of the
        /// last call.
        /// </summary>
        public static double LastUsedMemory = 0.0;
        public static DateTime LastUsedMemoryTimeStamp = DateTime.MinValue;
        /// <summary>
        /// Set on launch and on activation; Loader_RouteLoaded uses it as the sender when it raises
        /// the static RouteLoaded event.
        /// </summary>
        public static App ThisApp = null;
        public static System.Windows.Media.Color PageColor_Color = Colors.Red;



        /// <summary>
        /// Read by CheckLicense to set IsTrialMode.
        /// </summary>
        private static Microsoft.Phone.Marketplace.LicenseInformation _licenseInfo = new LicenseInformation();
        /// <summary>
        /// Created on first use by CheckTrialLimitation or NavigateToMapPage and reused for later
        /// store prompts.
        /// </summary>
        private static MarketplaceDetailTask _marketPlaceDetailTask = null;


        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = false;

            }

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();

            SetupMockIAP();
        }

        /// <summary>
        /// Static events keep their subscribers referenced by the App type until they unsubscribe,
        /// so pages that attach must detach again. GPSPositionChanged fires after each accepted
        /// fix; GPSStatusChanged fires on locator status changes and when the stable-signal flag
        /// flips.
        /// </summary>
        public static event EventHandler<EventArgs> GPSPositionChanged;
        public static event EventHandler<EventArgs> GPSStatusChanged;
        /// <summary>
        /// CompassValueChanged fires only when CompassAverage.PushValue returns true for a reading;
        /// CompassNeedsCalibration relays the sensor's calibrate event.
        /// </summary>
        public static event EventHandler<EventArgs> CompassValueChanged;
        public static event EventHandler<EventArgs> CompassNeedsCalibration;
        /// <summary>
        /// Raised on every activation, after the state was rebuilt when the instance had not been
        /// preserved.
        /// </summary>
        public static event EventHandler<EventArgs> ApplicationReactivated;
        /// <summary>
        /// Raised on the UI dispatcher after a route has loaded successfully.
        /// </summary>
        public static event EventHandler<EventArgs> RouteLoaded;


        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Set first so static code that uses ThisApp, such as the route event, sees this
            // instance.
            ThisApp = this;
            IsAppRelaunched = false;
            // The license is checked before InitApp because InitApp uses IsTrialMode for the
            // full-version voucher and for the daily report and its trial or paid install markers.
            CheckLicense();
            InitApp();
            StartTime = DateTime.Now;
            RuntimeStartTime = DateTime.Now;
           
            // Navigation flags are cleared after InitApp because LoadViewState, which runs inside
            // InitApp, restores the saved IsComeFrom values, and a fresh launch must not act on
            // them.
            IsComeFromFavorites = false;
            IsComeFromCompass = false;
            IsComeFromMap = false;
            IsComeFromSearch = false;
            IsComeFromNearby = false;
            IsComeFromWaypoints = false;
            MapProviderHasChanged = false;
            FirstLicenseCheck = true; 
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            ThisApp = this;
            // IsApplicationInstancePreserved is true on a fast resume, when all statics still hold
            // their values, so state is rebuilt only when it is false, after tombstoning.
            IsAppRelaunched = e.IsApplicationInstancePreserved;
            RunningInBackground = false;
            if (!e.IsApplicationInstancePreserved)
            {
                // After tombstoning the statics start from their field initializers; InitApp
                // rebuilds them and, unlike on launch, the restored IsComeFrom flags are kept so
                // back navigation from a detail page still works.
                CheckLicense();
                InitApp();
                RuntimeStartTime = DateTime.Now;
            }
            // Raised in both cases so that pages can refresh after a resume.
            if (ApplicationReactivated != null)
            {
                ApplicationReactivated(this, new EventArgs());
            }
           
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Deactivation may end in tombstoning, so everything needed to rebuild is written now:
            // options, runtime, view state, tile download progress, local file waypoint state and
            // any recording track.
            MapOptions.Save();
            // Adds the elapsed foreground hours, for example 45 minutes add 0.75, and restarts the
            // clock so the same time is never counted twice.
            OverallRuntime += DateTime.Now.Subtract(RuntimeStartTime).TotalHours;
            RuntimeStartTime = DateTime.Now;
            SaveViewState();

            // A running tile download is stopped and its state saved, so
            // MapTileDownloader.LoadState in InitApp can pick it up again after tombstoning.
            if (MapTileDownloader.InProgress)
            {
                MapTileDownloader.Stop(true);
                MapTileDownloader.SaveState();
            }
            LocalFileWayPointManager.SaveState();
            // The recording track is saved here without changing the tracking state, unlike
            // Application_Closing, which stops it.
            if (TrackingManager.RecordTrack != null)
            {
                TrackingManager.SaveTrack(TrackingManager.RecordTrack, false, "");
            }
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            MapOptions.Save();
            OverallRuntime += DateTime.Now.Subtract(RuntimeStartTime).TotalHours;
            RuntimeStartTime = DateTime.Now;            
            SaveViewState();
            // On close a recording in any state other than Stopped is switched to Stopped instead
            // of only being saved.
            if (TrackingManager.RecordTrack !=null && TrackingManager.TrackingState != TrackingState.Stopped)
            {
                TrackingManager.SetState(TrackingState.Stopped);
            }
            UpdateLiveTiles();
        }

        private void Application_RunningInBackground(object sender, RunningInBackgroundEventArgs args)
        {
            // Set when the platform keeps the app running in the background; Application_Activated
            // clears it again.
            RunningInBackground = true;
        }

        private void SetupMockIAP()
        {
        }

        /// <summary>
        /// Applies the theme to the application's resources; InitApp calls it after MapOptions has
        /// been loaded.
        /// </summary>
        protected void SetTheme()
        {
            Themes.ApplyTheme(base.Resources);
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }


        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
            // Exception text is shown only while the DEBUG favorite exists, see IsShowExceptions.
            if(App.IsShowExceptions())
            {
                MessageBox.Show(e.ExceptionObject.InnerException +"\r\n"+e.ExceptionObject.StackTrace);
            }
            // Marking every unhandled exception as handled keeps the app running instead of
            // letting the platform terminate it.
            e.Handled = true;
        }

        public static double GetTotalMemoryMB(bool force = false)
        {
            // DeviceStatus-style byte counts are divided twice by 1024, for example 104857600
            // committed bytes give 100.0 MB.
            return (double)MemoryManager.ProcessCommittedBytes / 1024.0 / 1024.0;
        }

        /// <summary>
        /// Returns a cached managed-heap size in MB. With force the heap is measured at once after
        /// a full collection; otherwise, if more than 500 ms passed since the previous call, a
        /// measurement is queued on the thread pool and this call still returns the older value, so
        /// the new number appears on a later call.
        /// </summary>
        public static double GetTotalMemoryMBbyGC(bool force = false)
        {
            if (force)
            {
                LastUsedMemory = (double)GC.GetTotalMemory(true) / 1024.0 / 1024.0;
            }
            else
            {
                double ms_from_timestamp = DateTime.Now.Subtract(LastUsedMemoryTimeStamp).TotalMilliseconds;
                if (ms_from_timestamp > 500)
                {
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        LastUsedMemory = (double)GC.GetTotalMemory(true) / 1024.0 / 1024.0;
                    });            
                }
            }
            // Every call restarts the 500 ms window, so calls that always come closer together
            // than that never trigger a new measurement.
            LastUsedMemoryTimeStamp = DateTime.Now;
            return LastUsedMemory;
        }

        public static double GetPeakMemoryMB()
        {
            // The platform reports bytes; dividing twice by 1024 gives MB.
            return (double)DeviceStatus.ApplicationPeakMemoryUsage / 1024.0 / 1024.0;
        }

        public static double GetMaxTotalMemoryMB()
        {
            return (double)DeviceStatus.DeviceTotalMemory / 1024.0 / 1024.0;
        }

        /// <summary>
        /// Picks a memory budget from the device's total RAM in MB: above 1024 gives 825, above 512
        /// gives 390, otherwise 185. A device reporting exactly 1024 MB gets 390 because both
        /// comparisons are strict. ApplyMapSource turns this budget into the map cache limit.
        /// </summary>
        public static double GetMaxMemoryMB()
        {
            double total = GetMaxTotalMemoryMB();
            
            if (total > 1024)
            {
                return 825;
            }
            if (total > 512)
            {
                return 390;
            }
            return 185;
        }

        public static bool IsShowExceptions()
        {
            // A favorite named DEBUG works as the switch for exception details; the null check
            // covers calls made before the favorites are loaded.
            if (MapWaypointFavorites !=null && MapWaypointFavorites["DEBUG"] !=null)
            {
                return true;
            }
            return false;
        }


        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            // Every navigation URI passes through SDCardUriMapper before the target page is
            // resolved.
            RootFrame.UriMapper = new MyTrax.Model.SDCard.SDCardUriMapper();
            
            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            // Handled by RootFrame_Navigating, which blocks a new main page on a fast resume.
            RootFrame.Navigating += RootFrame_Navigating;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        private void RootFrame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // A new navigation whose URI contains MainPanorama is cancelled only while
            // IsAppRelaunched is true, which keeps the page that was on screen when the app
            // resumed; back navigation and launches are not affected.
            if (e.NavigationMode == NavigationMode.New &&
                e.Uri.OriginalString.Contains("MainPanorama") &&
                IsAppRelaunched)
            {
                // Cancel the navigation
                e.Cancel = true;
            }
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
        public static Size DisplayResolution
        {
            get
            {
                // Operating systems with a major version below 8 report a fixed 480 by 800; newer
                // ones return the host content's actual size.
                if (System.Environment.OSVersion.Version.Major < 8)
                {   //WP 7.8
                    return new Size(480, 800);
                }
                //WP 8
                return new Size(Application.Current.Host.Content.ActualWidth, Application.Current.Host.Content.ActualHeight);
            }
        }


        #region gps device environment
        // Gets called manually     
        public static void InitializeLanguage()
        {
            // Any exception inside leaves AppResources.Culture as it was; MapOptions must already
            // be loaded, as it is when InitApp calls this.
            try
            {
                if (LocalizationManager == null)
                {
                    LocalizationManager = new LocalizationManager();
                }
                if (MapOptions.LanguageShortKey.Length == 0)
                {
                    // Without a saved choice the first two letters of the current culture name are
                    // used, for example de-DE becomes de; the key is stored in MapOptions, so
                    // later starts reuse it.
                    MapOptions.LanguageShortKey = System.Globalization.CultureInfo.CurrentCulture.Name.ToLower().Substring(0, 2);
                }
                AppResources.Culture = new System.Globalization.CultureInfo(
                 LocalizationManager.GetLanguageOfShortKey(MapOptions.LanguageShortKey));
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Loads Languages for the Application
        /// </summary>
        protected void InitApp()
        {
            #region language strings
            // InitApp runs on launch and after tombstoning. It first resets transient flags and
            // defaults; values kept in the view state are restored later in this method by
            // LoadViewState, so a default set here only remains when the saved file lacks that
            // value.
            Language = "en";
            #endregion
            MapCode = "here_road";
            IsMapDownloadMode = false;
            IsWayPointAdded = false;
            IsWayPointEdited = false;
            IsTargetDistanceReachedOnce = false;
            IsGPSSignalStable = false;
            IsComeFromFavorites = false;
            IsComeFromMap = false;
            IsComeFromCompass = false;
            IsComeFromWaypoints = false;
            IsComeFromNearby = false;
            IsComeFromSearch = false;
            IsComeFromGCLive = false;
            IsSearchOptionChanged = false;
            IsReturnAfterDownloadCancel = false;
            IsLogChangeCanceled = false;
            IsSelectImportPageNavigated = false;
            ShowHTMLViewForDetails = false;
            
            RemoveBackStackEntry = false;
            SearchPageStartedByMap = false;
            LastSearchPageIndex = 0;
            CurrentWaypointForDetail = null;
            DropboxSelectedFile = null;
            CompassMovingAverage = 5;
            NearbySearchRadius = 0.015;
            NearbySearchResults = 20;
            NearbyDistanceThreshold = 500; //Meter
            PositionForAddWaypoint = null;
            IsGeocacheFilterChanged = false;
            IsTrackFilterChanged = false;
            CurrentImageData = null;
            LiveTileShowAvatar = true;
            LiveTileShowCachesFound = true;
            LiveTileUseProfileName = true;
            LiveTileWPIcon = false;
            TargetCounter = 0;
            SelectedWaypointName = String.Empty;
            IsFirstMapStart = true;
            IsFirstAppStart = true;
            PhotoCounter = 0;

            CurrentGCLogForEdit = null;
            CurrentGCTrackableForEdit = null;

            LastGPSPositionTimestamp = DateTime.Now;


            try
            {
                // Created before ApplyMapSource, which reads per-source map tickets from it; a
                // failure here is swallowed and leaves AppSettings null.
                AppSettings = new Model.AppSettings();
            }
            catch
            {
            }
            

            // One try block covers the core objects in dependency order; an exception in any step
            // skips every later step of this block and leaves those statics null.
            try
            {
                // PhoneLightThemeVisibility is the platform's theme resource; Visible means the
                // light theme is active.
                System.Windows.Visibility vis = (Visibility)base.Resources["PhoneLightThemeVisibility"];
                if (vis == System.Windows.Visibility.Visible)
                {
                    ColorSettings.ActivateLightThemeColors();
                }
                else
                {
                    ColorSettings.ActivateDarkThemeColors();
                }

                // MapOptions is loaded only once per process; right after loading, the map code,
                // the unit format and the language are taken from it.
                if (MapOptions == null)
                {
                    MapOptions = new ViewModel.MapOptions();
                    MapOptions.Load();
                    MapCode = MapOptions.MapCode;
                    UnitFormat.Format = MapOptions.MeasurementsEnglish ? UnitFormatEnum.English : UnitFormatEnum.Metric;
                    InitializeLanguage();
                }
                SetTheme();

                if (PositionQueue == null)
                {
                    PositionQueue = new Queue<Windows.Devices.Geolocation.Geocoordinate>();
                }

                if (HeightsQueue == null)
                {
                    HeightsQueue = new Queue<double>();
                }

                if (MapProjection == null)
                {
                    MapProjection = new MapProjection();
                }

                if (MapTileDownloader == null)
                {
                    MapTileDownloader = new MapTileDownloader();
                    // LoadState resumes a tile download whose state was saved on deactivation.
                    MapTileDownloader.LoadState();
                }
                if (DownloadedMaps == null)
                {
                    DownloadedMaps = new Model.MapPresentation.MapTileCollection();
                    // SaveFile must be set before Load so that each collection reads its own file.
                    DownloadedMaps.SaveFile = "downloaded_maps.xml";
                    DownloadedMaps.Load();
                }

                if (ImportedMaps == null)
                {
                    ImportedMaps = new Model.MapPresentation.MapTileCollection();
                    ImportedMaps.SaveFile = "imported_maps.xml";
                    ImportedMaps.Load();
                }
                if (MapSources == null)
                {
                    MapSources = new MapSources();
                }
                if (MapSourcesUser == null)
                {
                    MapSourcesUser = new MapSources();
                    // A missing or unreadable user_maps.xml leaves an empty list instead of
                    // partial data.
                    if (!MapSourcesUser.Load("user_maps.xml"))
                    {
                        MapSourcesUser.Clear();
                    }
                }


                if (MapManager == null)
                {
                    // A plain MapManager is created first because ApplyMapSource closes and cleans
                    // up the current manager before it replaces it.
                    MapManager = new MapManager();
                    ApplyMapSource(MapOptions.MapCode, MapOptions.MapFile, MapOptions.MapOfflineOnly, false);
                }

                if (MapDownloadManager == null)
                {
                    MapDownloadManager = new MapDownloadManager();
                    MapDownloadManager.Load();
                }

                if (WayPointSort == null)
                {
                    WayPointSort = new WayPointSort();
                }

                if (FavoriteWayPointSort == null)
                {
                    FavoriteWayPointSort = new WayPointSort();
                }

                if (OnlineSettings == null)
                {
                    OnlineSettings = new OnlineSettings();
                    // Both handlers are attached before Load, so an update or failure reported by
                    // the load reaches them.
                    OnlineSettings.SettingsUpdated += OnlineSettings_SettingsUpdated;
                    OnlineSettings.FailedToUpdateSettings += OnlineSettings_FailedToUpdateSettings;
                    OnlineSettings.Load();
                }

                if (Notes == null)
                {
                    Notes = Model.Notes.Load(3);
                    Notes.SortByDate();
                   
                }
                if (MapWaypoints == null)
                {
                    MapWaypoints = new MapWaypoints();
                }
                if (MapWaypointsForDownload == null)
                {
                    MapWaypointsForDownload = new MapWaypoints();
                }
                if (Logs == null)
                {
                    Logs = Model.GCLiveAPI.GCLogs.Load(3);
                }
                if (Friends == null)
                {
                    Friends = Model.GCLiveAPI.GCFriends.Load(3);
                }
                // Log settings are rebuilt and reloaded on every InitApp, unlike the null-guarded
                // objects around them.
                LogSettings = new Model.GCLiveAPI.GCLogSettings();
                LogSettings.Load();
                if (TrackableLogs == null)
                {
                    TrackableLogs = Model.GCLiveAPI.GCTrackables.Load(3);
                }

                if (SDCardLister == null)
                {
                    SDCardLister = new Model.SDCard.SDCardLister();
                    
                    // KnownExtensions and KnownIcons are parallel lists: the icon at each index
                    // belongs to the extension at the same index, so they are always added in
                    // pairs; MAP files reuse the VMAP icon.
                    SDCardLister.KnownExtensions.Add("GEMF");
                    SDCardLister.KnownIcons.Add("/MyTrax;component/Images/icon_map_gemf.png");
                    SDCardLister.KnownExtensions.Add("VMAP");
                    SDCardLister.KnownIcons.Add("/MyTrax;component/Images/icon_map_vmap.png");
                    SDCardLister.KnownExtensions.Add("MAP");
                    SDCardLister.KnownIcons.Add("/MyTrax;component/Images/icon_map_vmap.png");
                    SDCardLister.Init("map","Downloads");
                    
                }

                if (Proximity == null)
                {
                    Proximity = new Model.ProximityAlarm();
                    // Alarm distances are copied from the options before the alarm handler is
                    // attached.
                    ProximitySetOptions(MapOptions);
                    Proximity.Alarm += Proximity_Alarm;
                }
                Model.CoordUtil.InitializeDegreeNames();
                
                if (VFileDownloader == null)
                {
                    VFileDownloader = new Model.FileDownloader();
                }
            }
            catch
            {
            }


            #region license/store init
            try
            {
                // Store purchases are read from the local cache here, not online; RecheckInApps
                // refreshes that cache.
                if (StoreManager == null)
                {
                    StoreManager = new StoreManager();
                    StoreManager.LoadLocal();
                    if (!IsOutdoorVersion)
                    {
                        IsOutdoorVersion = StoreManager.PurchasedItems.Contains("ADD_OUTDOOR_TO_GC");
                    }
                    if (!IsGeocachingVersion)
                    {
                        IsGeocachingVersion = StoreManager.PurchasedItems.Contains("ADD_GEOCACHING");

                        // A coupon stored in the options unlocks geocaching just like a purchase.
                        if (!IsGeocachingVersion && MapOptions.CouponContains("ADD_GEOCACHING"))
                        {
                            IsGeocachingVersion = true;
                        }
                    }
                }
                // Each voucher is a string: empty means none, 0 means unlimited, and anything else
                // is parsed as an invariant-culture expiry date that unlocks only while it lies in
                // the future. A value that fails to parse throws, and the shared catch then skips
                // every voucher check after it.
                if (!IsGeocachingVersion && MapOptions.VoucherGeocaching.Length > 0)
                {
                    if (MapOptions.VoucherGeocaching.Equals("0"))
                    {
                        IsGeocachingVersion = true;
                    }
                    else
                    {
                        DateTime expire = Convert.ToDateTime(MapOptions.VoucherGeocaching,System.Globalization.CultureInfo.InvariantCulture);
                        if (expire > DateTime.Now)
                        {
                            IsGeocachingVersion = true;
                        }
                    }
                }
                // The same voucher rule applies to the outdoor feature.
                if (!IsOutdoorVersion && MapOptions.VoucherOutdoor.Length > 0)
                {
                    if (MapOptions.VoucherOutdoor.Equals("0"))
                    {
                        IsOutdoorVersion = true;
                    }
                    else
                    {
                        DateTime expire = Convert.ToDateTime(MapOptions.VoucherOutdoor, System.Globalization.CultureInfo.InvariantCulture);
                        if (expire > DateTime.Now)
                        {
                            IsOutdoorVersion = true;
                        }
                    }
                }
                // A full-version voucher clears trial mode instead of setting a feature flag.
                if (IsTrialMode && MapOptions.VoucherFull.Length > 0)
                {
                    if (MapOptions.VoucherFull.Equals("0"))
                    {
                        IsTrialMode = false;
                    }
                    else
                    {
                        DateTime expire = Convert.ToDateTime(MapOptions.VoucherFull, System.Globalization.CultureInfo.InvariantCulture);
                        if (expire > DateTime.Now)
                        {
                            IsTrialMode = false;
                        }
                    }
                }
                // The same voucher rule applies to the pro feature.
                if (!IsProVersion && MapOptions.VoucherPro.Length > 0)
                {
                    if (MapOptions.VoucherPro.Equals("0"))
                    {
                        IsProVersion = true;
                    }
                    else
                    {
                        DateTime expire = Convert.ToDateTime(MapOptions.VoucherPro, System.Globalization.CultureInfo.InvariantCulture);
                        if (expire > DateTime.Now)
                        {
                            IsProVersion = true;
                        }
                    }
                }


            }
            catch
            {
            }
            #endregion
            #region options init

            try
            {
                // When ResetOptionsForVersions reports a change, the options are saved at once.
                if (MapOptions.ResetOptionsForVersions())
                {
                    MapOptions.Save();
                }
            }
            catch
            { }
            #endregion
            #region waypoints init
            try
            {
                // The selection flag of every favorite is cleared so none starts selected, and the
                // Current favorite captured before the loop is put back afterwards.
                MapWaypointFavorites = MapWaypoints.Load("favorites.xml", 3);
                var map_wp_curr = MapWaypointFavorites.Current;

                foreach (MapWaypoint mw in MapWaypointFavorites)
                {
                    mw.IsSelected = false;
                }
                MapWaypointFavorites.Current = map_wp_curr;
            }
            catch
            { }
            #endregion
            #region rest
            try
            {
                // This block wires shared instances together, so WayPointTypes, GeocacheFilter and
                // TrackFilter have to exist before the managers that receive them.
                if (CoordFormat == null)
                {
                    CoordFormat = new CoordFormat();
                    CoordFormat.Type = MapOptions.CoordinatesFormat;
                }
                if (WayPointTypes == null)
                {
                    WayPointTypes = new WayPointTypes();
                    WayPointTypes.Fill();
                }
                if (GeocacheFilter == null)
                {
                    GeocacheFilter = new WayPointFilterGeocache();
                }
                if (TrackFilter == null)
                {
                    TrackFilter = new Model.Track.TrackFilter();
                }
                if (PanoramioManager == null)
                {
                    PanoramioManager = new PanoramioManager();
                    // Panoramio starts disabled; LoadViewState may enable it again from the saved
                    // state.
                    PanoramioManager.IsEnabled = false;
                    PanoramioManager.WayPointTypes = WayPointTypes;
                }
                if (LocalFileWayPointManager == null)
                {
                    LocalFileWayPointManager = new LocalFileWayPointManager();
                    LocalFileWayPointManager.WayPointTypes = WayPointTypes;
                    LocalFileWayPointManager.LoadState();
                    // The same GeocacheFilter instance goes to this manager and to both geocaching
                    // managers, so one filter change applies to all three.
                    LocalFileWayPointManager.Filters.Add(GeocacheFilter);
                    LocalFileWayPointManager.Logs = Logs;
                }
                if (StageManager == null)
                {
                    StageManager = new StageWaypointManager();
                    StageManager.Load();
                }
                if (DropboxLocalFiles == null)
                {

                    // A missing list file yields null and is replaced by an empty list.
                    DropboxLocalFiles = Model.Dropbox.DropboxList.Load("gpx_local_files.xml");
                    if (DropboxLocalFiles == null)
                    {
                        DropboxLocalFiles = new Model.Dropbox.DropboxList();
                    }
                }

                if (GCLiveSettings == null)
                {
                    GCLiveSettings=Model.GCLiveAPI.GCLiveSettings.Load("gc_live_settings.xml");
                    if (GCLiveSettings == null)
                    {
                        GCLiveSettings = new Model.GCLiveAPI.GCLiveSettings();
                    }
                }
                if (LiveClient == null)
                {
                    // The string names the client endpoint configuration used by the live client.
                    LiveClient = new GCLiveV6.LiveClient("CustomBinding_ILive");
                }
                if (GeocachingManager == null)
                {
                    GeocachingManager = new GeocachingManager(LiveClient, GCLiveSettings);
                    GeocachingManager.WayPointTypes = WayPointTypes;
                    GeocachingManager.Filter = GeocacheFilter;
                    // Both geocaching managers start enabled only with the geocaching feature;
                    // LoadViewState later sets IsEnabled of GeocachingManager, not of the nearby
                    // one, from the saved value.
                    GeocachingManager.IsEnabled = IsGeocachingVersion;
                    GeocachingManager.LoadCache();
                }
                if (GeocachingManagerNearby == null)
                {
                    GeocachingManagerNearby = new GeocachingManager(LiveClient, GCLiveSettings);
                    GeocachingManagerNearby.WayPointTypes = WayPointTypes;
                    GeocachingManagerNearby.Filter = GeocacheFilter;
                    GeocachingManagerNearby.IsEnabled = IsGeocachingVersion;
                    GeocachingManagerNearby.LoadCache();
                }

                // Both GPSies managers share TrackFilter and are enabled by the outdoor feature.
                if (GPSiesManagerNearby == null)
                {
                    GPSiesManagerNearby = new GPSiesManager();
                    GPSiesManagerNearby.WayPointTypes = WayPointTypes;
                    GPSiesManagerNearby.Filters.Add(TrackFilter);
                    GPSiesManagerNearby.IsEnabled = IsOutdoorVersion;

                }
                if (GPSiesManager == null)
                {
                    GPSiesManager = new GPSiesManager();
                    GPSiesManager.WayPointTypes = WayPointTypes;
                    GPSiesManager.Filters.Add(TrackFilter);
                    GPSiesManager.IsEnabled = IsOutdoorVersion;

                }
                if (MyTrax.App.POIManager == null)
                {
                    POIManager = new MyTrax.Model.WayPoint.POI.POIManager();
                    POIManager.IsEnabled = IsOutdoorVersion;

                }

                if (TrackablesUser == null)
                {
                    // The user's trackables: the saved ones are loaded first and marked as
                    // uploaded, then, only with a network and at most once per calendar day, they
                    // are reloaded online; the tb_day marker file records that the day's reload
                    // happened.
                    TrackablesUser = new Model.GCLiveAPI.GCTrackables(LiveClient, GCLiveSettings, false, true);
                    if (IsGeocachingVersion)
                    {
                        Model.GCLiveAPI.GCTrackables ts = Model.GCLiveAPI.GCTrackables.LoadTrackablesOfUser(3);
                        if (ts != null && ts.Count > 0)
                        {
                            foreach (Model.GCLiveAPI.GCTrackable tb in ts)
                            {
                                tb.IsUploaded = true;
                                TrackablesUser.Add(tb);
                            }
                        }
                        if (NetworkInterface.GetIsNetworkAvailable())
                        {
                            bool exists = false;
                            // Truncating the OLE Automation date keeps only the day number, so
                            // every moment of one day gives the same file name.
                            string filename = String.Format("tb_day_{0}", (long)DateTime.Now.ToOADate());
                            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                if (store.FileExists(filename))
                                {
                                    exists = true;
                                }
                                else
                                {
                                    // The marker is created before the online reload, so a reload
                                    // that fails is not retried until the next day.
                                    var stream = store.CreateFile(filename);
                                    stream.WriteByte(1);
                                    stream.Close();
                                }
                            }
                            if (!exists)
                            {
                                TrackablesUser.LoadTrackablesOfUser();
                            }
                        }
                    }
                    TrackablesCache = new Model.GCLiveAPI.GCTrackables(LiveClient, GCLiveSettings, true, false);
                }
                if (TrackingManager == null)
                {
                    // Recording parameters are copied from the options once, when the manager is
                    // created; later changes to the options do not reach it through this code.
                    TrackingManager = new TrackingManager();
                    TrackingManager.LoadIndex();
                    TrackingManager.RecordMinDistance = MapOptions.RecordMinDistance;
                    TrackingManager.RecordDynamicMinDistance = MapOptions.RecordDynamicMinDistance;
                    TrackingManager.RecordMinGPSAccuracy = MapOptions.RecordMinGPSAccuracy;
                    TrackingManager.RecordAutoSegmentPauseDuration = MapOptions.RecordAutoSegmentPauseDuration;
                    TrackingManager.RecordAutoSegmentRadius = MapOptions.RecordAutoSegmentRadius;
                    TrackingManager.RecordWithSounds = MapOptions.RecordStateChangeSound;
                    TrackingManager.RecordAutoSaveIntervalSeconds = MapOptions.RecordAutoSaveIntervalSeconds;
                    TrackingManager.ReduceIntervallOn = MapOptions.RecordAutoReduce;
                }
                if (RouteManager == null)
                {
                    InitRouteManager();
                }
                if (TrackNavigation == null)
                {
                    TrackNavigation = new TrackNavigation();
                    TrackNavigation.ActiveTrack = null;
                    TrackNavigation.Alarm += TrackNavigation_Alarm;
                }
                if (RecentURLs == null)
                {
                    RecentURLs = new Model.Dropbox.DropboxList();
                    LoadRecentURLs();
                }

                if (GCAccountDetails == null)
                {
                    GCAccountDetails = new Model.GCLiveAPI.GCAccountDetails();
                }

                // LoadViewState returns false when the file is missing or reading a required part
                // throws; the map then centres on the home coordinates from the resources, parsed
                // as en-US numbers, with X passed where LoadViewState passes the longitude.
                if (!LoadViewState())
                {
                    //if center position was not loaded from file use the investigated default center
                    System.Globalization.CultureInfo hc = new System.Globalization.CultureInfo("en-US");
                    MapProjection.View.MapWorldCenterPosition.Set(Convert.ToDouble(AppResources.String_Home_X, hc),
                           Convert.ToDouble(AppResources.String_Home_Y, hc), true);
                }
                else
                {
                    // Trip counters and maximum speed reset when the day of the month of the last
                    // saved run differs from today. Without a LastRuntimeOleDate attribute,
                    // LastRuntime keeps its start-up value and nothing resets.
                    if (LastRuntime.Day != DateTime.Now.Day)
                    {
                        MapProjection.View.TripCounterSeconds = 0;
                        MapProjection.View.TripCounter = 0;
                        MapProjection.View.SpeedMax = 0;
                    }
                }

                // The visible world is recalculated once centre and zoom are final.
                MapProjection.CalcVisibleWorld();

                if (Geolocator == null)
                {
                    InitGeolocator();
                }

                // The compass starts only when the hardware has one and the option is on.
                if (Microsoft.Devices.Sensors.Compass.IsSupported && Compass == null && MapOptions.CompassEnabled)
                {
                    InitCompass();
                }

                if (AverageSpeed == null)
                {
                    AverageSpeed = new Model.MovingAverage();
                    AverageSpeed.Period = 5;
                    EstimatedTimeArrival = DateTime.Now;
                }

                if (AverageHeight == null)
                {
                    AverageHeight = new Model.MovingAverage();
                    AverageHeight.Period = MapOptions.MovingAverageAltitude;
                }

                if (TextsToSpeech == null)
                {
                    TextsToSpeech = new Queue<string>();
                }
            }
            catch
            {
            }
            try
            {
                // Each remaining object gets its own try, so one failure does not stop the others.
                OfflineHelpers = Model.Helpers.LoadLocal("offline_helpers.xml");
                if (OfflineHelpers == null)
                {
                    OfflineHelpers = new Model.Helpers();
                }
            }
            catch { }

            try
            {
                if (Infos == null)
                {
                    Infos = Model.Infos.Load(3);
                    // Infos loads its local copy first and then calls LoadOnline.
                    Infos.LoadOnline();
                }
            }
            catch { }

            try
            {
                if (MapVectorFiles == null)
                {
                    MapVectorFiles = MapVectorFiles.Load(3);
                }
                if (VectorDownloader == null)
                {
                    VectorDownloader = new MapVectorFileDownloader();
                }

            }
            catch { }

            try
            {
                #region GCImageFileManager
                if (GCImageFileManager == null)
                {
                    GCImageFileManager = new MyTrax.Model.FileManager();
                    GCImageFileManager.MainFolder = "gc_images";
                    GCImageFileManager.InitLoaders(2);
                }
                #endregion
            }
            catch { }

            #endregion
            #region file init
            try
            {
                // create directories
                try
                {
                    // The map and gpx folders are created if missing; errors are ignored here so
                    // the first-start check below still runs.
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (!store.DirectoryExists("map"))
                        {
                            store.CreateDirectory("map");
                        }
                        if (!store.DirectoryExists("gpx"))
                        {
                            store.CreateDirectory("gpx");
                        }
                    }
                }
                catch { }
                #region detect first start
                // The marker file exists once this version's first start has run; when it is
                // absent, it is created and points of interest are switched on. LoadViewState ran
                // earlier in InitApp, so on that first start this overrides the saved POI setting.
                string filename = String.Format("maaloo_v290.ver"); 
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!store.FileExists(filename))
                    {
                        var stream = store.CreateFile(filename);
                        stream.WriteByte(1);
                        stream.Close();

                        //activate POIs on first start

                        POIManager.IsEnabled = true;
                    }
                }

                #endregion
            }

            catch
            {
            }

            try
            {
                // The usage report goes out at most once per calendar day: the once marker, named
                // after the integer OLE date, is created before reporting, so a failed report is
                // not repeated that day.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    #region single call on day
                    bool exists = false;
                    string filename = String.Format("once{0}", (long)DateTime.Now.ToOADate()); 
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (store.FileExists(filename))
                        {
                            exists = true;
                        }
                        else
                        {
                            var stream = store.CreateFile(filename);
                            stream.WriteByte(1);
                            stream.Close();
                        }
                    }
                    if (!exists)
                    {
                        OnlineState os = new OnlineState();
                        os.Insert("IS_TRIAL", (IsTrialMode ? "TRUE" : "FALSE"), "YOUR_APP_KEY");
                        // Install markers are written only once per storage: trial_installed.txt
                        // on the first reporting day in trial mode, paid_installed.txt on the
                        // first in full mode. A paid install that finds the trial marker also
                        // reports that a trial came first.
                        if (IsTrialMode)
                        {
                            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                if (!store.FileExists("trial_installed.txt"))
                                {
                                    var stream = store.CreateFile("trial_installed.txt");
                                    stream.WriteByte(1);
                                    stream.Close();

                                    OnlineState os2 = new OnlineState();
                                    os2.Insert("TRIAL_INSTALL", "TRUE", "YOUR_APP_KEY");
                                }
                            }
                        }
                        if (!IsTrialMode)
                        {
                            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                if (!store.FileExists("paid_installed.txt"))
                                {
                                    var stream = store.CreateFile("paid_installed.txt");
                                    stream.WriteByte(1);
                                    stream.Close();

                                    OnlineState os3 = new OnlineState();
                                    os3.Insert("PAID_INSTALL", "TRUE", "YOUR_APP_KEY");
                                    if (store.FileExists("trial_installed.txt"))
                                    {
                                        OnlineState os4 = new OnlineState();
                                        os4.Insert("PAID_INSTALL_TRIAL", "TRUE", "YOUR_APP_KEY");
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            catch
            {
            }

            #endregion
        }

        public static void InitRouteManager()
        {
            // A new RouteManager discards the start and target points of the old one;
            // OnlineSettings_SettingsUpdated calls this method again after every settings update.
            RouteManager = new RouteManager();
            try
            {
                // The service name comes from the route_service attribute of the belteto element
                // in the online settings; without it, RouteService keeps the value the new
                // RouteManager starts with.
                XElement settings = OnlineSettings.Settings.Element("belteto");
                if (settings != null)
                {
                    XAttribute service = settings.Attribute("route_service");
                    if (service != null)
                    {
                        RouteManager.RouteService = service.Value;
                    }
                }
            }
            catch
            {
            }
            // MAPQUEST and YOURS each select their loader; any other value leaves Loader as it is.
            if (RouteManager.RouteService.Equals("MAPQUEST"))
            {
                RouteManager.Loader = new MyTrax.Model.Route.RouteLoaderMapQuest();
            }
            else if (RouteManager.RouteService.Equals("YOURS"))
            {
                RouteManager.Loader = new MyTrax.Model.Route.RouteLoaderYOURS();
            }
            // A new manager always starts with pedestrian routing; GoMenuSelectedForRoute changes
            // the type per request.
            RouteManager.Parameters.Type = MyTrax.Model.Route.RouteType.Pedestrian;
        }

        public static string GetDeviceId()
        {
            try
            {
                // The platform returns the device id as bytes; BitConverter writes them as
                // dash-separated hex pairs, so bytes 0x0A and 0xFF become 0AFF once the dashes are
                // removed.
                byte[] id = (byte[])DeviceExtendedProperties.GetValue("DeviceUniqueId");
                return BitConverter.ToString(id).Replace("-", string.Empty);
            }
            catch
            {
                // When the property cannot be read, a fixed 40-digit string is returned, the same
                // on every device where the lookup fails.
                return "1234567890123456789012345678901234567890";
            }
        }

        public static string GetVersion()
        {
            // Returns the executing assembly's version as major.minor.build.revision.
            Assembly assembly = Assembly.GetExecutingAssembly();
            return assembly.GetName().Version.ToString();
        }

        public static string GetGeocachingVoucherCode()
        {
            // Builds a 10-character hex code from three parts of at most five characters: the
            // prefix, a day-based digit string and the start of the geocaching user name. Each
            // output byte is prefix XOR date XOR user at that position, using 0 where the user
            // name is shorter.
            string prefix = "MODGC";
            // The format writes two-digit day, two-digit month and three-digit day of year twice,
            // so after truncation to five characters only day, month and the first digit of the
            // day of year remain.
            string date = String.Format("{0:00}{1:00}{2:000}{0:00}{1:00}{2:000}", DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.DayOfYear);
            string user = GeocachingManager.GCSettings.UserName;
            if (user.Length > 5)
            {
                user = user.Substring(0, 5);
            }
            if (date.Length > 5)
            {
                date = date.Substring(0, 5);
            }
            if (prefix.Length > 5)
            {
                prefix = prefix.Substring(0, 5);
            }
            byte[] code = new byte[5];
            char[] prefix_chars = prefix.ToCharArray();
            char[] date_chars = date.ToCharArray();
            char[] user_chars = user.ToCharArray();
            for (int i = 0; i < code.Length; i++)
            {
                // GetBytes on a char gives its two-byte encoding; index 0 is the low byte on
                // little-endian devices, which for ASCII letters and digits equals the character
                // code.
                byte prefix_byte = BitConverter.GetBytes(prefix_chars[i])[0];
                byte date_byte = BitConverter.GetBytes(date_chars[i])[0];
                byte user_byte = 0;
                if (user_chars.Length > i)
                {
                    user_byte = BitConverter.GetBytes(user_chars[i])[0];
                }
                // Worked example for one position: prefix M (0x4D) XOR date digit 0 (0x30) gives
                // 0x7D, and XOR user letter a (0x61) gives 0x1C.
                code[i] = (byte)(prefix_byte ^ date_byte);
                code[i] = (byte)(code[i] ^ user_byte);
            }
            // The five bytes become ten uppercase hex digits.
            return BitConverter.ToString(code).Replace("-", string.Empty);
        }

        private void CheckLicense()
        {
            // The reader is recreated if it was cleared; IsTrialMode is refreshed from it on
            // launch and after tombstoning.
            if (_licenseInfo == null)
            {
                _licenseInfo = new LicenseInformation();
            }
            IsTrialMode = _licenseInfo.IsTrial();
        }

        private void OnlineSettings_FailedToUpdateSettings(object sender, EventArgs e)
        {
            // The warning is shown only when no locally saved settings exist; with a local copy
            // the failure stays silent.
            if (!OnlineSettings.LocalFileExist)
            {
                MessageBox.Show("Could not load settings from the maaloo server. Please check your internet access and restart app.", "No Internet", MessageBoxButton.OK);
            }
        }

        private void OnlineSettings_SettingsUpdated(object sender, EventArgs e)
        {
            // On each settings update the online map source list is rebuilt and the current map
            // source applied again, so changed source definitions take effect at once; the route
            // manager is rebuilt as well because its service name comes from the same settings.
            MapSources.Clear();
            MapSources.Load(OnlineSettings);
            ApplyMapSource(MapOptions.MapCode, MapOptions.MapFile, MapOptions.MapOfflineOnly, false);
            InitRouteManager();
        }

        public static bool SystemFilesNeedUpdate()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The system_files_date attribute of the belteto element names the current system
                // file set, and a marker file system_files_<value>.txt means that set is
                // installed; this throws when the settings lack the element or attribute.
                string files_date = OnlineSettings.Settings.Element("belteto").Attribute("system_files_date").Value;
                string filename = String.Format("system_files_{0}.txt", files_date);
                return !store.FileExists(filename);
            }
        }

        public static void WriteSystemFilesSignature()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                string files_date = OnlineSettings.Settings.Element("belteto").Attribute("system_files_date").Value;
                string filename = String.Format("system_files_{0}.txt", files_date);
                // Writing the marker makes SystemFilesNeedUpdate return false until the settings
                // announce a different value.
                if (!store.FileExists(filename))
                {
                    var stream = store.CreateFile(filename);
                    stream.WriteByte(1);
                    stream.Close();
                }
            }
        }

        public static void ApplyMapSource(string mapcode, string mapfile, bool is_offline, bool with_ping = false)
        {
            // Stores the choice in the options and in MapCode, then closes and cleans up the old
            // manager before a new one replaces it; anyone still holding the old MapManager has a
            // closed instance.
            MapOptions.MapFile = mapfile;
            MapOptions.MapCode = mapcode;
            MapCode = mapcode;
            MapManager.Close();
            MapManager.CleanUp(0);
            MapManager.CleanUpAll();
            // Map codes are compared in upper case: GEMF and VMAP open local files through their
            // own manager types, and every other code is an online tile source.
            if (mapcode.ToUpper().Equals("GEMF"))
            {
                MapManager = new MapManagerGEMF();
                MapManager.Source = new MapSourceGEMF();
                // For local formats UrlPattern holds a file path rather than a URL.
                MapManager.Source.UrlPattern = mapfile;
                if (SDCardLister != null)
                {
                    ((MapManagerGEMF)MapManager).SDPath = SDCardLister.Path;
                }
            }
            else if (mapcode.ToUpper().Equals("VMAP"))
            {
                MapManagerVMAP vmap_manager = new MapManagerVMAP();
                MapManager = vmap_manager;
                MapManager.Source = new MapSourceVMAP();
                // VMAP files are looked up under the map folder; render rules come from the theme
                // style file and, when one is set, an extra reduction style file.
                MapManager.Source.UrlPattern = "map\\" + mapfile;
                MyTrax.Model.MapVector.Rule.RuleReader reader = new MyTrax.Model.MapVector.Rule.RuleReader();
                vmap_manager.Rules = reader.Load("vfiles\\styles\\" + MapOptions.ThemeStyleFile);
                if (MapOptions.ReductionStyleFile.Length > 0)
                {
                    vmap_manager.RulesReduction = reader.Load("vfiles\\styles\\" + MapOptions.ReductionStyleFile);
                }
                if (SDCardLister != null)
                {
                    ((MapManagerVMAP)MapManager).SDPath = SDCardLister.Path;
                }
            }
            else
            {
                MapManager = new MapManager();
                MapSource source = null;
                // Codes starting with USER are looked up among the user-defined sources, others in
                // the online list; an unknown code falls back to an OSM source.
                if (mapcode.ToUpper().StartsWith("USER"))
                {
                    source = MapSourcesUser[mapcode];
                }
                else
                {
                    source = MapSources[mapcode];
                }
                if (source == null)
                {
                    source = new MapSourceOSM();
                }
                MapManager.Source = source;
                // The per-source ticket is read from AppSettings under the key <source
                // key>_ticket, with an empty string when none is saved.
                MapManager.Source.Ticket = AppSettings.GetProperty(String.Format("{0}_ticket", source.Key), string.Empty).ToString();
                MapManager.UserAgent = source.UserAgent;
                MapManager.OnlineAccessAllowed = !MapOptions.MapOfflineOnly;
                MapManager.InitPingUsage(source.Name);
                // A source with more than one server gets one loader per server, for example 4
                // servers give 4 loaders; with one server or none it gets 2.
                MapManager.InitLoaders(source.ServerCount > 1 ? source.ServerCount : 2);
            }
            // The cache limit follows GetMaxMemoryMB: budgets of 825, 390 and 185 MB give limits
            // of 350, 270 and 170 MB.
            if (GetMaxMemoryMB() > 600)
            {
                MapManager.MemoryLimitMB = 350;
            }
            else if (GetMaxMemoryMB() > 300)
            {
                MapManager.MemoryLimitMB = 270;
            }
            else
            {
                MapManager.MemoryLimitMB = 170;
            }
        }

        /// <summary>
        /// Runs as async void, so callers cannot await it or catch its exceptions. With a network
        /// it refreshes the owned store items, caches them locally and can only switch feature
        /// flags on.
        /// </summary>
        public static async void RecheckInApps()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                await StoreManager.GetOwnedItems();
                StoreManager.SaveLocal();
                if (!IsOutdoorVersion)
                {
                    IsOutdoorVersion = StoreManager.PurchasedItems.Contains("ADD_OUTDOOR_TO_GC");
                }
                if (!IsGeocachingVersion)
                {
                    IsGeocachingVersion = StoreManager.PurchasedItems.Contains("ADD_GEOCACHING");
                }
                MessageBox.Show(AppResources.String_Success);
            }
            else
            {
                MessageBox.Show(AppResources.String_No_Internet);
            }
        }

        public static bool LoadViewState()
        {
            try
            {
                // Reads map_view_state.xml as written by SaveViewState, with numbers in en-US
                // format to match. A missing attribute in the first group throws to the outer
                // catch and returns false, after some fields were already set; each later group
                // has its own catch, so a file without those attributes still loads and only the
                // rest of that group is skipped.
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!store.FileExists("map_view_state.xml"))
                    {
                        return false;
                    }
                    using (IsolatedStorageFileStream stream = store.OpenFile("map_view_state.xml", FileMode.Open, FileAccess.Read))
                    {
                        XDocument doc = XDocument.Load(stream);
                        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
                        XElement state = doc.Element("MapViewState");
                        MapProjection.View.MapWorldCenterPosition.Latitude = Convert.ToDouble(state.Attribute("CenterLatitude").Value, culture);
                        MapProjection.View.MapWorldCenterPosition.Longitude = Convert.ToDouble(state.Attribute("CenterLongitude").Value, culture);
                        MapProjection.View.MapWorldCenterPosition.Set(MapProjection.View.MapWorldCenterPosition.Longitude, MapProjection.View.MapWorldCenterPosition.Latitude, true);
                        MapProjection.View.Zoom = Convert.ToInt32(state.Attribute("Zoom").Value);
                        MapProjection.View.ObserverCenterMap = Convert.ToBoolean(state.Attribute("ObserverCenterMap").Value, culture);
                        PanoramioManager.IsEnabled = Convert.ToBoolean(state.Attribute("PanoramioEnabled").Value, culture);
                        LocalFileWayPointManager.IsEnabled = Convert.ToBoolean(state.Attribute("LocalFileEnabled").Value, culture);
                        LocalFileWayPointManager.GPXFilePath = state.Attribute("LocalFileGPXFilePath").Value;
                        GeocacheFilter.DifficultyFrom = Convert.ToInt32(state.Attribute("GCFilter_DiffFrom").Value);
                        GeocacheFilter.DifficultyTo = Convert.ToInt32(state.Attribute("GCFilter_DiffTo").Value);
                        GeocacheFilter.TerrainFrom = Convert.ToInt32(state.Attribute("GCFilter_TerrainFrom").Value);
                        GeocacheFilter.TerrainTo = Convert.ToInt32(state.Attribute("GCFilter_TerrainTo").Value);
                        GeocacheFilter.CacheTypeTraditional = Convert.ToBoolean(state.Attribute("GCFilter_Traditional").Value);
                        GeocacheFilter.CacheTypeMulti = Convert.ToBoolean(state.Attribute("GCFilter_Multi").Value);
                        GeocacheFilter.CacheTypeUnknown = Convert.ToBoolean(state.Attribute("GCFilter_Unknown").Value);
                        GeocacheFilter.CacheTypeEarth = Convert.ToBoolean(state.Attribute("GCFilter_Earth").Value);
                        GeocacheFilter.CacheTypeEvent = Convert.ToBoolean(state.Attribute("GCFilter_Event").Value);
                        GeocacheFilter.CacheTypeWhereigo = Convert.ToBoolean(state.Attribute("GCFilter_Whereigo").Value);
                        GeocacheFilter.HideMyFinds = Convert.ToBoolean(state.Attribute("GCFilter_HideMyFinds").Value);
                        GeocacheFilter.ShowAdditionalWaypoints = Convert.ToBoolean(state.Attribute("GCFilter_ShowAdditionalWaypoints").Value);
                        GeocacheFilter.Name = state.Attribute("GCFilter_Name").Value;
                        GeocacheFilter.Owner = state.Attribute("GCFilter_Owner").Value;
                        // The two hide flags have their own catch so a file without them still
                        // loads.
                        try
                        {
                            GeocacheFilter.HideMyCaches = Convert.ToBoolean(state.Attribute("GCFilter_HideMyCaches").Value);
                            GeocacheFilter.HideInactiveCaches = Convert.ToBoolean(state.Attribute("GCFilter_HideInactiveCaches").Value);
                        }
                        catch
                        {
                        }
                        try
                        {
                            NearbySearchRadius = Convert.ToDouble(state.Attribute("NearbySearchRadius").Value, culture);
                            NearbySearchResults = Convert.ToInt32(state.Attribute("NearbySearchResults").Value, culture);
                            GeocachingManager.IsEnabled = Convert.ToBoolean(state.Attribute("GeocachingEnabled").Value, culture);
                            GCAccountDetails.CachesFound = Convert.ToInt32(state.Attribute("CachesFoundByUser").Value, culture);
                            GCAccountDetails.AvatarUrl = state.Attribute("CachesAvatarUrl").Value;
                            GCAccountDetails.UserName = state.Attribute("UserName").Value;
                            LiveTileShowCachesFound = Convert.ToBoolean(state.Attribute("LiveTileShowCachesFound").Value, culture);
                            LiveTileShowAvatar = Convert.ToBoolean(state.Attribute("LiveTileShowAvatar").Value, culture);
                            LiveTileUseProfileName = Convert.ToBoolean(state.Attribute("LiveTileUseProfileName").Value, culture);
                            TargetCounter = Convert.ToInt32(state.Attribute("TargetCounter").Value, culture);
                            GeocacheFilter.CacheTypeLetterbox = Convert.ToBoolean(state.Attribute("GCFilter_Letterbox").Value);
                            GeocacheFilter.CacheTypeMegaEvent = Convert.ToBoolean(state.Attribute("GCFilter_Mega").Value);
                            GeocacheFilter.CacheTypeTrashOut = Convert.ToBoolean(state.Attribute("GCFilter_TrashOut").Value);
                            GeocacheFilter.CacheTypeVirtual = Convert.ToBoolean(state.Attribute("GCFilter_Virtual").Value);
                            GeocacheFilter.CacheTypeWebcam = Convert.ToBoolean(state.Attribute("GCFilter_Webcam").Value);
                            IsComeFromFavorites = Convert.ToBoolean(state.Attribute("IsComeFromFavorites").Value);
                            IsComeFromCompass = Convert.ToBoolean(state.Attribute("IsComeFromCompass").Value);
                            IsComeFromMap = Convert.ToBoolean(state.Attribute("IsComeFromMap").Value);
                            IsComeFromSearch = Convert.ToBoolean(state.Attribute("IsComeFromSearch").Value);
                            IsComeFromNearby = Convert.ToBoolean(state.Attribute("IsComeFromNearby").Value);
                            IsComeFromWaypoints = Convert.ToBoolean(state.Attribute("IsComeFromWaypoints").Value);
                            PhotoCounter = Convert.ToInt64(state.Attribute("PhotoCounter").Value, culture);
                            TrackFilter.Bike = Convert.ToBoolean(state.Attribute("IsBike").Value);
                            TrackFilter.Hiking = Convert.ToBoolean(state.Attribute("IsHiking").Value);
                            TrackFilter.Jogging = Convert.ToBoolean(state.Attribute("IsJogging").Value);
                            TrackFilter.RoundTrips = Convert.ToBoolean(state.Attribute("IsRoundtrip").Value);
                            TrackFilter.OneWays = Convert.ToBoolean(state.Attribute("IsOneway").Value);
                            TrackFilter.MinLength = Convert.ToDouble(state.Attribute("TrackMinLength").Value, culture);
                            TrackFilter.MaxLength = Convert.ToDouble(state.Attribute("TrackMaxLength").Value, culture);
                            TrackFilter.MinClimb = Convert.ToDouble(state.Attribute("TrackMinClimb").Value, culture);
                            TrackFilter.MaxClimb = Convert.ToDouble(state.Attribute("TrackMaxClimb").Value, culture);
                            GPSiesManager.IsEnabled = Convert.ToBoolean(state.Attribute("GPSiesEnabled").Value, culture);
                            DownloadCounter = Convert.ToInt64(state.Attribute("DownloadCounter").Value, culture);
                            OverallRuntime = Convert.ToDouble(state.Attribute("OverallRuntime").Value, culture);
                            MapProjection.View.TripCounter = Convert.ToDouble(state.Attribute("TripCounter").Value, culture);
                            MapProjection.View.TripCounterSeconds = Convert.ToDouble(state.Attribute("TripCounterSeconds").Value, culture);
                            LiveTileWPIcon = Convert.ToBoolean(state.Attribute("LiveTileWPIcon").Value, culture);
                            // Enum values are stored by name, and parsing them back is
                            // case-sensitive.
                            CurrentInfoNavigationPanelPage = (InfoNavigationPanelPage)Enum.Parse(typeof(InfoNavigationPanelPage), state.Attribute("CurrentInfoNavigationPanelPage").Value, false);
                            TrackingManager.ActiveTrackingTrackFile = state.Attribute("ActiveTrackingTrackFile").Value;
                            CurrentInfoNavigationPanelPage2 = (InfoNavigationPanelPage)Enum.Parse(typeof(InfoNavigationPanelPage), state.Attribute("CurrentInfoNavigationPanelPage2").Value, false);
                        }
                        catch
                        {
                        }
                        try
                        {
                            WayPointSort.SetFromXmlAttribute(state.Attribute("WayPointSort").Value);
                            TrackingManager.SortMethod = (TracksSortBy)Enum.Parse(typeof(TracksSortBy), state.Attribute("TracksSortBy").Value, false);
                            TrackingManager.SortDescend = Convert.ToBoolean(state.Attribute("TracksSortByDescend").Value);
                            FavoriteWayPointSort.SetFromXmlAttribute(state.Attribute("FavoriteWayPointSort").Value);
                            ShowHTMLViewForDetails = Convert.ToBoolean(state.Attribute("ShowHTMLViewForDetails").Value);
                            // LastRuntime is stored as an OLE Automation date; InitApp compares
                            // its day with today to reset the trip counters.
                            LastRuntime = DateTime.FromOADate(Convert.ToDouble(state.Attribute("LastRuntimeOleDate").Value, culture));
                            POIManager.IsEnabled = Convert.ToBoolean(state.Attribute("POIEnabled").Value, culture);
                            POIManager.SetEnabledCategories(state.Attribute("EnabledAmenityCategories").Value);
                        }
                        catch
                        {
                        }
                        // TargetWayPoint is required; a non-empty name means targetwaypoint.bin
                        // holds the target, whose first entry is cloned with its Image cleared so
                        // no old visual stays attached.
                        string target_name = state.Attribute("TargetWayPoint").Value;
                        if (target_name.Length > 0)
                        {
                            MapWaypoints targets = MapWaypoints.Load("targetwaypoint.bin", 3);
                            if (targets != null && targets.Count > 0)
                            {
                                MapWaypoint target = targets[0];
                                MapProjection.View.TargetWayPoint = target.Clone();
                                MapProjection.View.TargetWayPoint.Image = null;
                            }
                        }
                        // The detail waypoint is restored from its own file so a detail page can
                        // reopen after tombstoning.
                        if (store.FileExists("waypoint_detail.bin"))
                        {
                            MapWaypoints details = MapWaypoints.Load("waypoint_detail.bin", 3);
                            if (details != null && details.Count > 0)
                            {
                                MapWaypoint detail = details[0];
                                CurrentWaypointForDetail = detail.Clone();
                            }
                        }
                    }
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static void SaveViewState()
        {
            // The document is built completely before the file is opened, so an exception while
            // reading any manager leaves the previous map_view_state.xml untouched; after writing,
            // the target and detail waypoints go to their own binary files.
            try
            {
                // en-US formatting here matches the parsing in LoadViewState.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
                XDocument doc = new XDocument();
                XElement state = new XElement("MapViewState");
                state.Add(new XAttribute("CenterLatitude", MapProjection.View.MapWorldCenterPosition.Latitude.ToString(culture)));
                state.Add(new XAttribute("CenterLongitude", MapProjection.View.MapWorldCenterPosition.Longitude.ToString(culture)));
                // XAttribute formats integers and booleans culture-independently, and
                // LoadViewState's Convert calls parse them back.
                state.Add(new XAttribute("Zoom", MapProjection.View.Zoom));
                state.Add(new XAttribute("TargetWayPoint", MapProjection.View.TargetWayPoint == null ? string.Empty : MapProjection.View.TargetWayPoint.Name));
                state.Add(new XAttribute("ObserverCenterMap", MapProjection.View.ObserverCenterMap));
                state.Add(new XAttribute("PanoramioEnabled", PanoramioManager.IsEnabled));
                state.Add(new XAttribute("GeocachingEnabled", GeocachingManager.IsEnabled));
                state.Add(new XAttribute("GPSiesEnabled", GPSiesManager.IsEnabled));
                state.Add(new XAttribute("POIEnabled", POIManager.IsEnabled));
                state.Add(new XAttribute("LocalFileEnabled", LocalFileWayPointManager.IsEnabled));
                state.Add(new XAttribute("LocalFileGPXFilePath", LocalFileWayPointManager.GPXFilePath));
                state.Add(new XAttribute("GCFilter_DiffFrom", GeocacheFilter.DifficultyFrom.ToString(culture)));
                state.Add(new XAttribute("GCFilter_DiffTo", GeocacheFilter.DifficultyTo.ToString(culture)));
                state.Add(new XAttribute("GCFilter_TerrainFrom", GeocacheFilter.TerrainFrom.ToString(culture)));
                state.Add(new XAttribute("GCFilter_TerrainTo", GeocacheFilter.TerrainTo.ToString(culture)));
                state.Add(new XAttribute("GCFilter_Traditional", GeocacheFilter.CacheTypeTraditional));
                state.Add(new XAttribute("GCFilter_Multi", GeocacheFilter.CacheTypeMulti));
                state.Add(new XAttribute("GCFilter_Unknown", GeocacheFilter.CacheTypeUnknown));
                state.Add(new XAttribute("GCFilter_Earth", GeocacheFilter.CacheTypeEarth));
                state.Add(new XAttribute("GCFilter_Event", GeocacheFilter.CacheTypeEvent));
                state.Add(new XAttribute("GCFilter_Whereigo", GeocacheFilter.CacheTypeWhereigo));
                state.Add(new XAttribute("GCFilter_Letterbox", GeocacheFilter.CacheTypeLetterbox));
                state.Add(new XAttribute("GCFilter_Mega", GeocacheFilter.CacheTypeMegaEvent));
                state.Add(new XAttribute("GCFilter_TrashOut", GeocacheFilter.CacheTypeTrashOut));
                state.Add(new XAttribute("GCFilter_Virtual", GeocacheFilter.CacheTypeVirtual));
                state.Add(new XAttribute("GCFilter_Webcam", GeocacheFilter.CacheTypeWebcam));
                state.Add(new XAttribute("GCFilter_HideMyFinds", GeocacheFilter.HideMyFinds));
                state.Add(new XAttribute("GCFilter_HideMyCaches", GeocacheFilter.HideMyCaches));
                state.Add(new XAttribute("GCFilter_HideInactiveCaches", GeocacheFilter.HideInactiveCaches));
                state.Add(new XAttribute("GCFilter_ShowAdditionalWaypoints", GeocacheFilter.ShowAdditionalWaypoints));
                state.Add(new XAttribute("GCFilter_Name", GeocacheFilter.Name));
                state.Add(new XAttribute("GCFilter_Owner", GeocacheFilter.Owner));
                state.Add(new XAttribute("NearbySearchRadius", NearbySearchRadius.ToString(culture)));
                state.Add(new XAttribute("NearbySearchResults", NearbySearchResults.ToString(culture)));
                state.Add(new XAttribute("CachesFoundByUser", GCAccountDetails.CachesFound));
                state.Add(new XAttribute("CachesAvatarUrl", GCAccountDetails.AvatarUrl));
                state.Add(new XAttribute("UserName", GCAccountDetails.UserName));
                state.Add(new XAttribute("LiveTileShowCachesFound", LiveTileShowCachesFound));
                state.Add(new XAttribute("LiveTileShowAvatar", LiveTileShowAvatar));
                state.Add(new XAttribute("LiveTileUseProfileName", LiveTileUseProfileName));
                state.Add(new XAttribute("LiveTileWPIcon", LiveTileWPIcon));
                state.Add(new XAttribute("TargetCounter", TargetCounter));
                state.Add(new XAttribute("IsComeFromFavorites", IsComeFromFavorites));
                state.Add(new XAttribute("IsComeFromCompass", IsComeFromCompass));
                state.Add(new XAttribute("IsComeFromMap", IsComeFromMap));
                state.Add(new XAttribute("IsComeFromSearch", IsComeFromSearch));
                state.Add(new XAttribute("IsComeFromNearby", IsComeFromNearby));
                state.Add(new XAttribute("IsComeFromWaypoints", IsComeFromWaypoints));
                state.Add(new XAttribute("PhotoCounter", PhotoCounter));
                state.Add(new XAttribute("IsBike", TrackFilter.Bike));
                state.Add(new XAttribute("IsHiking", TrackFilter.Hiking));
                state.Add(new XAttribute("IsJogging", TrackFilter.Jogging));
                state.Add(new XAttribute("IsRoundtrip", TrackFilter.RoundTrips));
                state.Add(new XAttribute("IsOneway", TrackFilter.OneWays));
                state.Add(new XAttribute("TrackMinLength", TrackFilter.MinLength.ToString(culture)));
                state.Add(new XAttribute("TrackMaxLength", TrackFilter.MaxLength.ToString(culture)));
                state.Add(new XAttribute("TrackMinClimb", TrackFilter.MinClimb.ToString(culture)));
                state.Add(new XAttribute("TrackMaxClimb", TrackFilter.MaxClimb.ToString(culture)));
                state.Add(new XAttribute("WayPointSort", WayPointSort.GetXmlAttribute()));
                state.Add(new XAttribute("FavoriteWayPointSort", FavoriteWayPointSort.GetXmlAttribute()));
                state.Add(new XAttribute("TracksSortBy", TrackingManager.SortMethod));
                state.Add(new XAttribute("TracksSortByDescend", TrackingManager.SortDescend));
                state.Add(new XAttribute("DownloadCounter", DownloadCounter));
                state.Add(new XAttribute("OverallRuntime", OverallRuntime.ToString(culture)));
                state.Add(new XAttribute("TripCounter", MapProjection.View.TripCounter.ToString(culture)));
                state.Add(new XAttribute("TripCounterSeconds", MapProjection.View.TripCounterSeconds.ToString(culture)));
                state.Add(new XAttribute("ShowHTMLViewForDetails", ShowHTMLViewForDetails));
                // The save time is written as an OLE Automation date for the day check in InitApp.
                state.Add(new XAttribute("LastRuntimeOleDate", DateTime.Now.ToOADate().ToString(culture)));
                state.Add(new XAttribute("CurrentInfoNavigationPanelPage", Enum.GetName(typeof(InfoNavigationPanelPage), CurrentInfoNavigationPanelPage)));
                state.Add(new XAttribute("CurrentInfoNavigationPanelPage2", Enum.GetName(typeof(InfoNavigationPanelPage), CurrentInfoNavigationPanelPage2)));
                state.Add(new XAttribute("ActiveTrackingTrackFile", TrackingManager.ActiveTrackingTrackFile));
                state.Add(new XAttribute("EnabledAmenityCategories", POIManager.GetEnabledCategories()));
                doc.Add(state);
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream stream = store.CreateFile("map_view_state.xml"))
                    {
                        doc.Save(stream);
                    }
                }
                // The target file is written only while a target exists; without one the old file
                // stays, and LoadViewState ignores it because the saved target name is then empty.
                if (MapProjection.View.TargetWayPoint != null)
                {
                    MapWaypoints targets = new MapWaypoints();
                    targets.Add(MapProjection.View.TargetWayPoint);
                    targets.Save("targetwaypoint.bin");
                }
                // A null detail waypoint deletes its file so that an old one is not restored
                // later.
                if (CurrentWaypointForDetail != null)
                {
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        MapWaypoints details = new MapWaypoints();
                        details.Add(CurrentWaypointForDetail);
                        details.Save("waypoint_detail.bin");
                    }
                }
                else
                {
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (store.FileExists("waypoint_detail.bin"))
                        {
                            store.DeleteFile("waypoint_detail.bin");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static void UnselectTarget(bool delete_stage = true)
        {
            // Images are collapsed before the references are dropped so the map stops showing
            // them.
            if (MapProjection.View.TargetWayPoint != null && MapProjection.View.TargetWayPoint.Image != null)
            {
                MapProjection.View.TargetWayPoint.Image.Visibility = Visibility.Collapsed;
            }
            MapProjection.View.TargetWayPoint = null;
            // With delete_stage the stage list is emptied and saved empty; SetTarget passes false
            // when the new target is itself one of the stages, which keeps the others.
            if (delete_stage)
            {
                foreach (MapWaypoint stage in StageManager)
                {
                    if (stage.Image != null)
                    {
                        stage.Image.Visibility = Visibility.Collapsed;
                    }
                }
                StageManager.Clear();
                StageManager.Save();
            }
        }

        public static void SetTarget(MapWaypoint mwp, GeocacheWayPoint parent_gc = null)
        {
            // In trial mode CheckTrialLimitation may show prompts and returns true once
            // TargetCounter reaches 20, which refuses every new target.
            if (CheckTrialLimitation())
            {
                return;
            }
            // A waypoint whose name is in the stage list is treated as a stage of the current
            // target.
            bool is_stage = StageManager[mwp.Name] != null;
            UnselectTarget(!is_stage);
            MapProjection.View.TargetWayPoint = mwp;
            MapProjection.View.TargetWayPoint.Image = null;
            IsTargetDistanceReachedOnce = false;
            // Counted only when the target is actually set, after the trial check.
            TargetCounter++;
            // The condition reads as (not a stage and exactly a GeocacheWayPoint) or a parent
            // geocache was given, so passing parent_gc rebuilds the stages even for a stage. The
            // new list is a clone of the geocache followed by clones of its additional waypoints,
            // saved at once.
            if (!is_stage && mwp.GetType() == typeof(GeocacheWayPoint) || parent_gc != null)
            {
                GeocacheWayPoint gc = null;
                if (parent_gc != null)
                {
                    gc = parent_gc;
                }
                else
                {
                    gc = (GeocacheWayPoint)mwp;
                }
                foreach (MapWaypoint stage in StageManager)
                {
                    if (stage.Image != null)
                    {
                        stage.Image.Visibility = Visibility.Collapsed;
                    }
                }
                StageManager.Clear();
                StageManager.Add(gc.Clone());
                foreach (MapWaypoint additional in gc.AdditionalWaypoints)
                {
                    StageManager.Add(additional.Clone());
                }
                StageManager.Save();
            }
        }

        public void InitGeolocator()
        {
            // Nothing is created while the location option is off, which leaves Geolocator null.
            if (!MapOptions.GPSLocationServiceUse)
            {
                return;
            }
            try
            {
                Geolocator = new Geolocator();
                // Positions are reported at most every 2000 ms and after a movement of at least 1
                // metre, with high accuracy requested; subscribing to PositionChanged starts
                // location tracking.
                Geolocator.ReportInterval = 2000;
                Geolocator.DesiredAccuracy = PositionAccuracy.High;
                Geolocator.MovementThreshold = 1;
                Geolocator.PositionChanged += Geolocator_PositionChanged;
                Geolocator.StatusChanged += Geolocator_StatusChanged;
            }
            catch
            {
            }
        }

        public void StopGeolocator()
        {
            if (Geolocator != null)
            {
                try
                {
                    // Removing both handlers stops the updates; clearing the reference lets
                    // InitApp create a new locator, since it only does so while Geolocator is
                    // null.
                    Geolocator.PositionChanged -= Geolocator_PositionChanged;
                    Geolocator.StatusChanged -= Geolocator_StatusChanged;
                    Geolocator = null;
                }
                catch
                {
                }
            }
        }

        private void Geolocator_StatusChanged(Geolocator sender, StatusChangedEventArgs args)
        {
            // The status change is relayed on the thread that raised it and is not marshalled to
            // the UI thread here.
            if (GPSStatusChanged != null)
            {
                GPSStatusChanged(this, new EventArgs());
            }
        }

        private void Geolocator_PositionChanged(Geolocator sender, PositionChangedEventArgs args)
        {
            try
            {
                // Only fixes that arrive while the locator reports Ready and that carry a real
                // longitude are used; the surrounding catch drops any failing fix silently.
                if (Geolocator.LocationStatus == PositionStatus.Ready && !double.IsNaN(args.Position.Coordinate.Longitude))
                {
                    // The previous observer position is kept for the jump check and for the trip
                    // distance below.
                    Model.PointD last_position = new Model.PointD(MapProjection.View.ObserverPosition.Longitude, MapProjection.View.ObserverPosition.Latitude);
                    MapProjection.View.ObserverPosition = new Model.PointD(args.Position.Coordinate.Longitude, args.Position.Coordinate.Latitude);
                    // The observer position is updated before this check, so a jump of more than
                    // 500 m still moves the observer but skips the rest of the processing for this
                    // fix, and the next fix is measured from the new place.
                    if (last_position.DistanceMeters(MapProjection.View.ObserverPosition) > 500)
                    {
                        return;
                    }
                    // Missing accuracies fall back to the recording thresholds; a NaN horizontal
                    // accuracy becomes RecordMinGPSAccuracy, which then passes the accuracy check
                    // below because it is not greater than itself.
                    MapProjection.View.GPSAccuracy = GetValueOrDefault(args.Position.Coordinate.Accuracy, MapOptions.RecordMinGPSAccuracy);
                    MapProjection.View.GPSAccuracyVertical = GetValueOrDefault(args.Position.Coordinate.AltitudeAccuracy.GetValueOrDefault(double.NaN), MapOptions.RecordMinGPSVertAccuracy);

                    // Dilution values are only updated when the fix has a horizontal value;
                    // otherwise the previous ones stay.
                    if (args.Position.Coordinate.SatelliteData.HorizontalDilutionOfPrecision.HasValue)
                    {
                        MapProjection.View.GPSHDOP = GetValueOrDefault(args.Position.Coordinate.SatelliteData.HorizontalDilutionOfPrecision.Value, 0);
                        MapProjection.View.GPSVDOP = GetValueOrDefault(args.Position.Coordinate.SatelliteData.VerticalDilutionOfPrecision.GetValueOrDefault(double.NaN), 0);
                        MapProjection.View.GPSPDOP = GetValueOrDefault(args.Position.Coordinate.SatelliteData.PositionDilutionOfPrecision.GetValueOrDefault(double.NaN), 0);
                    }
                    // Altitude is averaged whenever the vertical accuracy is within its threshold,
                    // even for fixes that the horizontal check below rejects; a missing altitude
                    // pushes the current height again.
                    if (MapProjection.View.GPSAccuracyVertical <= MapOptions.RecordMinGPSVertAccuracy)
                    {
                        AverageHeight.Push(GetValueOrDefault(args.Position.Coordinate.Altitude.GetValueOrDefault(double.NaN), MapProjection.View.GPSHeight));
                        MapProjection.View.GPSHeight = AverageHeight.Average;
                    }
                    // Fixes less accurate than RecordMinGPSAccuracy stop here: they have updated
                    // position and height, but not course, speed, counters, the queue or the
                    // events.
                    if (MapProjection.View.GPSAccuracy > MapOptions.RecordMinGPSAccuracy)
                    {
                        return;
                    }

                    bool was_stable = IsGPSSignalStable;
                    // Stable means a horizontal accuracy under 1000 m for a fix that passed the
                    // threshold; was_stable lets the status event fire only when this flag
                    // changes.
                    IsGPSSignalStable = MapProjection.View.GPSAccuracy < 1000;

                    // course from the mean of the older and the newer half of the queued positions
                    double course = 0;
                    Geocoordinate[] positions = PositionQueue.ToArray();
                    Model.PointD older = new Model.PointD();
                    Model.PointD newer = new Model.PointD();
                    if (positions.Length > 0)
                    {
                        older.Set(0, 0);
                        newer.Set(0, 0);
                        // Worked example with 6 queued fixes: half is 3, older averages fixes 0 to
                        // 3 and newer averages fixes 4 and 5 plus the current fix. With one queued
                        // fix, older is that fix and newer is the current fix alone.
                        int half = positions.Length / 2;
                        int count = 0;
                        for (int i = 0; i <= half; i++)
                        {
                            older.Add(positions[i].Longitude, positions[i].Latitude);
                            count++;
                        }
                        older.Scale(1.0 / count);
                        count = 0;
                        for (int i = half + 1; i < positions.Length; i++)
                        {
                            newer.Add(positions[i].Longitude, positions[i].Latitude);
                            count++;
                        }
                        newer.Add(args.Position.Coordinate.Longitude, args.Position.Coordinate.Latitude);
                        newer.Scale(1.0 / (count + 1));
                        // The difference between the two means gives the direction of travel,
                        // which is normalized before its angle is taken.
                        newer.Sub(older);
                        newer.Normalize();
                        // Degree() is shifted by 270, wrapped once into range and then subtracted
                        // from 360; for example a Degree of 0 gives 270 and then 90. With an empty
                        // queue the course stays 0.
                        course = newer.Degree() + 270;
                        if (course >= 360)
                        {
                            course -= 360;
                        }
                        course = 360 - course;
                    }
                    MapProjection.View.ObserverRotation = course;
                    MapProjection.View.GPSCourse = MapProjection.View.ObserverRotation;

                    // Speed starts from the speed the coordinate reports, or the previous speed
                    // when none is reported.
                    double speed = GetValueOrDefault(args.Position.Coordinate.Speed.GetValueOrDefault(double.NaN), MapProjection.View.GPSSpeed);
                    // With at least 3 queued fixes the speed is recomputed: two legs between the
                    // last three queued fixes plus the leg to the current position, divided by the
                    // seconds since the third-last fix. Example: 10 m + 10 m + 10 m over 15 s
                    // gives 2.
                    if (positions.Length >= 3)
                    {
                        double distance = 0;
                        for (int i = positions.Length - 3; i < positions.Length - 1; i++)
                        {
                            older.Set(positions[i].Longitude, positions[i].Latitude, false);
                            newer.Set(positions[i + 1].Longitude, positions[i + 1].Latitude, false);
                            distance += older.DistanceMeters(newer);
                        }
                        // After the loop newer holds the last queued fix, so this adds the leg
                        // from it to the current position.
                        distance += newer.DistanceMeters(MapProjection.View.ObserverPosition);
                        TimeSpan duration = DateTime.Now.Subtract(positions[positions.Length - 3].Timestamp.DateTime);
                        // A zero or negative duration keeps the reported speed.
                        if (duration.TotalSeconds > 0)
                        {
                            speed = distance / duration.TotalSeconds;
                        }
                    }
                    MapProjection.View.GPSSpeed = speed;

                    // Averages, arrival time, maximum speed and trip counters are only updated
                    // with a stable signal and a positive speed.
                    if (IsGPSSignalStable)
                    {
                        AverageSpeed.Push(MapProjection.View.GPSSpeed);
                        double average_speed = AverageSpeed.Average;
                        MapProjection.View.GPSSpeedAvg = average_speed;
                        if (MapProjection.View.GPSSpeed > 0)
                        {
                            if (average_speed > 0)
                            {
                                // The arrival time uses the smoothed speed: the remaining track
                                // distance while following a track on route, otherwise the
                                // straight-line distance to the target; for example 600 m at an
                                // average of 2 gives 300 s from now. With neither, MinValue marks
                                // that there is no estimate.
                                if (TrackNavigation.ActiveTrack != null && TrackNavigation.State == TrackNavigationState.OnRoute)
                                {
                                    double distance_to_end = TrackNavigation.Statistics.DistanceToEnd;
                                    double seconds_to_end = distance_to_end / average_speed;
                                    MapProjection.View.EstimatedTimeArrival = DateTime.Now.AddSeconds(seconds_to_end);
                                }
                                else if (MapProjection.View.TargetWayPoint != null)
                                {
                                    double distance_to_target = MapProjection.View.ObserverPosition.DistanceMeters(MapProjection.View.TargetWayPoint.Position);
                                    double seconds_to_target = distance_to_target / average_speed;
                                    MapProjection.View.EstimatedTimeArrival = DateTime.Now.AddSeconds(seconds_to_target);
                                }
                                else
                                {
                                    MapProjection.View.EstimatedTimeArrival = DateTime.MinValue;
                                }
                            }
                            if (MapProjection.View.SpeedMax < MapProjection.View.GPSSpeed)
                            {
                                MapProjection.View.SpeedMax = MapProjection.View.GPSSpeed;
                            }
                            // A gap as long as the auto-segment pause duration or longer counts as
                            // a pause and adds neither time nor distance; a shorter gap adds its
                            // seconds, and the distance moved if that is under 500 m.
                            double seconds = DateTime.Now.Subtract(LastGPSPositionTimestamp).TotalSeconds;
                            if (seconds < TrackingManager.RecordAutoSegmentPauseDuration)
                            {
                                double moved = MapProjection.View.ObserverPosition.DistanceMeters(last_position);
                                if (moved < 500)
                                {
                                    MapProjection.View.TripCounter += moved;
                                }
                                MapProjection.View.TripCounterSeconds += seconds;
                            }
                        }
                    }

                    if (IsGPSSignalStable && MapProjection.View.TargetWayPoint != null)
                    {
                        // The proximity alarm gets both positions only with a stable signal and a
                        // target; its alarms are handled in Proximity_Alarm.
                        Proximity.TargetPosition = MapProjection.View.TargetWayPoint.Position;
                        Proximity.CurrentPosition = MapProjection.View.ObserverPosition;
                    }

                    // The queue keeps at most PositionQueueSize fixes by dropping the oldest, and
                    // the current fix is added only after course and speed were computed from the
                    // older ones.
                    if (PositionQueue.Count >= PositionQueueSize)
                    {
                        PositionQueue.Dequeue();
                    }
                    PositionQueue.Enqueue(args.Position.Coordinate);
                    LastGPSPositionTimestamp = DateTime.Now;

                    // The status event is raised before the position event, so listeners see the
                    // new stability flag first.
                    if (was_stable != IsGPSSignalStable && GPSStatusChanged != null)
                    {
                        GPSStatusChanged(this, new EventArgs());
                    }
                    if (GPSPositionChanged != null)
                    {
                        GPSPositionChanged(this, new EventArgs());
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// NaN marks a missing reading in the nullable getters used above and is replaced by the
        /// given fallback.
        /// </summary>
        protected double GetValueOrDefault(double value, double defaut)
        {
            if (double.IsNaN(value))
            {
                return defaut;
            }
            return value;
        }

        public void InitCompass()
        {
            try
            {
                Compass = new Microsoft.Devices.Sensors.Compass();
                if (Compass != null)
                {
                    // Readings arrive every 50 ms and are smoothed by a new CompassAverage; any
                    // failure during setup shows a dialog instead of throwing.
                    Compass.TimeBetweenUpdates = TimeSpan.FromMilliseconds(50);
                    Compass.CurrentValueChanged += Compass_CurrentValueChanged;
                    Compass.Calibrate += Compass_Calibrate;
                    CompassAverage = new Model.CompassAverage();
                }
            }
            catch
            {
                MessageBox.Show("Compass could not be initialized. Ensure that you have enabled all necessary services on your device to enable the compass.", "Compass disabled", MessageBoxButton.OK);
            }
        }

        public void DisableCompass()
        {
            try
            {
                if (Compass != null)
                {
                    Compass.CurrentValueChanged -= Compass_CurrentValueChanged;
                    Compass.Calibrate -= Compass_Calibrate;
                    // Both references are cleared so a later InitCompass, which InitApp only calls
                    // while Compass is null, starts from scratch.
                    CompassAverage = null;
                    Compass = null;
                }
            }
            catch
            {
            }
        }

        private void Compass_Calibrate(object sender, Microsoft.Devices.Sensors.CalibrationEventArgs e)
        {
            if (CompassNeedsCalibration != null)
            {
                CompassNeedsCalibration(this, new EventArgs());
            }
        }

        private void Compass_CurrentValueChanged(object sender, Microsoft.Devices.Sensors.SensorReadingEventArgs<Microsoft.Devices.Sensors.CompassReading> e)
        {
            if (Compass != null && !Compass.IsDataValid)
            {
                return;
            }
            // The true heading is pushed into the moving average, and the event fires only when
            // PushValue returns true, not for every reading.
            if (CompassAverage.PushValue(Compass.CurrentValue.TrueHeading) && CompassValueChanged != null)
            {
                CompassValueChanged(this, new EventArgs());
            }
        }

        protected void CreateBitmapForLiveTile()
        {
            try
            {
                // Renders the tile template off-screen at 173 by 173 pixels; Measure and Arrange
                // are needed because the control is never part of the visual tree.
                var templatePic = new LiveTileTemplate();
                templatePic.Measure(new System.Windows.Size(173, 173));
                templatePic.Arrange(new System.Windows.Rect(0, 0, 173, 173));

                WriteableBitmap bmpRender = new WriteableBitmap(173, 173);
                bmpRender.Render(templatePic, null);
                bmpRender.Invalidate();

                using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Tile images have to be in /Shared/ShellContent for the shell to read them;
                    // the JPEG is written at quality 100.
                    using (var stream = isoStore.CreateFile("/Shared/ShellContent/MaalooLiveTile.jpg"))
                    {
                        bmpRender.SaveJpeg(stream, 173, 173, 0, 100);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        protected void UpdateLiveTiles()
        {
            NetworkInterface.GetIsNetworkAvailable();
        }

        public static bool CheckTrialLimitation()
        {
            // Returns true only in trial mode with TargetCounter at 20 or more, and SetTarget then
            // refuses the target. Prompts appear at exactly 5, 10 and 15 and at every count from
            // 20 on; choosing OK opens the store page.
            bool load_waypoint_details=false;
            if (IsTrialMode)
            {
                bool show_license_hint = false;
                if (TargetCounter == 5 || TargetCounter == 10)
                {
                    if (MessageBox.Show(String.Format(
                       AppResources.String_Trial_Go_Limit1, TargetCounter), "Trial version", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        show_license_hint = true;
                    }
                }
                if (TargetCounter == 15)
                {
                    if (MessageBox.Show(String.Format(
                       AppResources.String_Trial_Go_Limit2,TargetCounter), "Trial version", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        show_license_hint = true;
                    }
                }
                if (TargetCounter >= 20)
                {
                    if (MessageBox.Show(String.Format(
                      AppResources.String_Trial_Go_Limit3,TargetCounter), "Trial version", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        show_license_hint = true;
                    }

                    load_waypoint_details = true;
                }
                if (show_license_hint)
                {
                    try
                    {
                        if (_marketPlaceDetailTask == null)
                        {
                            _marketPlaceDetailTask = new MarketplaceDetailTask();
                            _marketPlaceDetailTask.ContentType = MarketplaceContentType.Applications;
                            // A null ContentIdentifier makes the task show the store page of this
                            // app.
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
            return load_waypoint_details;

        }
        #endregion

        public void ProximitySetOptions(MyTrax.ViewModel.MapOptions opt)
        {
            // The alarm distances are replaced, not merged, by those from the given options, in
            // their original order.
            Proximity.AlarmDistances.Clear();
            double d;
            foreach (double db in opt.ProximityDistances)
            {
                d = (double)db;
                Proximity.AlarmDistances.Add(d);
            }
        }

        private void Proximity_Alarm(object sender, MyTrax.Model.ProximityAlarmEvent e)
        {
            try
            {
                // Vibrates for 500 ms, then speaks the configured text for the alarm's index or,
                // when that text is empty, plays the sound at that index; an index outside either
                // list throws into the catch, so only the vibration happens.
                Vibrate(0,500);
                string txt = MapOptions.ProximitySpeechText[e.Index];
                if (txt.Length > 0)
                {
                    Speech(txt, false);
                }
                else
                {
                    Model.Sound.Play(MapOptions.ProximitySounds[e.Index], true);
                }
            }
            catch
            {
            }
        }

        private void TrackNavigation_Alarm(object sender, MyTrax.Model.Track.TrackNavigationAlarmEvent e)
        {
            try
            {
                string text=String.Empty;
                int play_index = e.DistanceIndex;
                // Offroad always uses the offroad text and sound 0.
                if (e.State==Model.Track.TrackNavigationState.Offroad)
                {
                    text = AppResources.String_Navi_Offroad;
                    play_index = 0;
                }
                else if (e.State==Model.Track.TrackNavigationState.OnRoute)
                {
                    // Distance indexes 0 to 2 each have a text template; any other index leaves
                    // the text empty and falls back to the sound with that index.
                    if (e.DistanceIndex == 0)
                    {
                        text = AppResources.String_Navi_Distance_0;
                    }
                    else if (e.DistanceIndex == 1)
                    {
                        text = AppResources.String_Navi_Distance_1;
                    }
                    else if (e.DistanceIndex == 2)
                    {
                        text = AppResources.String_Navi_Distance_2;
                    }
                    if (text.Length > 0)
                    {
                        List<string> turns = new List<string>();
                        turns.Add(AppResources.String_Navi_Turn_0);
                        turns.Add(AppResources.String_Navi_Turn_1);
                        turns.Add(AppResources.String_Navi_Turn_2);
                        turns.Add(AppResources.String_Navi_Turn_3);
                        turns.Add(AppResources.String_Navi_Turn_4);
                        turns.Add(AppResources.String_Navi_Turn_5);
                        turns.Add(AppResources.String_Navi_Turn_6);
                        turns.Add(AppResources.String_Navi_Turn_7);
                        // There are eight turn texts, so the instruction index wraps: 10 selects
                        // turn text 2. The template receives the turn text and LimitDistance.
                        int turns_index = e.TurnInstructionIndex % 8;
                        text = String.Format(text, turns[turns_index], e.LimitDistance);
                    }
                }
                // Other navigation states also leave the text empty and play a sound.
                Vibrate(0, 500);
                if (text.Length > 0)
                {                    
                    Speech(text, false);
                }
                else
                {
                    Model.Sound.Play(MapOptions.ProximitySounds[play_index], true);
                }
            }
            catch
            {
            }
        }

        #region Navigation via Route or Track
        /// <summary>
        /// Clears every kind of active navigation: the followed track, its file name kept in the
        /// view state, and any active route.
        /// </summary>
        public static void StopNavigation()
        {
            TrackNavigation.ActiveTrack = null;
            TrackingManager.ActiveTrackingTrackFile = String.Empty;
            RouteManager.ActiveRoute = null;
        }

        /// <summary>
        /// The track is assigned before Initialize runs so that it works on the new track; its file
        /// name is stored so the view state remembers which track was followed.
        /// </summary>
        public static void StartNavigation(Track t)
        {
            TrackNavigation.ActiveTrack = t;
            TrackNavigation.Initialize();
            TrackingManager.ActiveTrackingTrackFile = t.FileName;
        }
        #endregion

        #region energy options
        public static void ActivateEnergyOptions()
        {
            // User idle detection decides whether the screen locks after user inactivity.
            if (MapOptions.DisableIdleMode)
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            else
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;

            // Running under the lock screen is allowed always or, with the target-only option,
            // only while a target is set or a track is recording.
            bool lockscreen = false;
            if (MapOptions.RunUnderLockScreen)
            {
                if (MapOptions.RunUnderLockScreenWithTargetOnly)
                {
                    if (MapProjection.View.TargetWayPoint != null || TrackingManager.RecordTrack!=null)
                    {
                        lockscreen = true;
                    }
                }
                else
                {
                    lockscreen = true;
                }
            }

            // Once application idle detection is disabled it cannot be re-enabled within the same
            // process on this platform; DeactivateEnergyOptions only resets user idle detection.
            if (lockscreen)
            {                
                PhoneApplicationService.Current.ApplicationIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        public static void DeactivateEnergyOptions()
        {
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
        }
        #endregion        
        
        #region URL History
        /// <summary>
        /// Replaces RecentURLs from recent_urls.xml; a missing file gives an empty list, and an
        /// exception keeps whatever list was there before.
        /// </summary>
        public static void LoadRecentURLs()
        {
            try
            {

                RecentURLs = Model.Dropbox.DropboxList.Load("recent_urls.xml");
                if (RecentURLs == null)
                {
                    RecentURLs = new Model.Dropbox.DropboxList();
                }
            }
            catch (Exception ex)
            {
            }
        }
        public static void SaveRecentURLs()
        {
            try
            {
                // Writes the same file that LoadRecentURLs reads; failures are ignored.
                RecentURLs.Save("recent_urls.xml");
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region waypoint helpers
        public static bool IsWaypointTarget(MapWaypoint wp)
        {
            if (wp == null || MapProjection.View.TargetWayPoint == null)
            {
                return false;
            }
            // verhindern, dass die Referenzen überprüft werden und so den Geocacheparent, statt dem verlinkten
            // Original vergleicht.
            if (MapProjection.View.TargetWayPoint.GetType() == typeof(Model.WayPoint.GeocacheWayPoint))
            {
                // A geocache target matches by name only while it has no additional waypoints;
                // with stages, no waypoint is reported as the target here.
                Model.WayPoint.GeocacheWayPoint gc = (Model.WayPoint.GeocacheWayPoint)MapProjection.View.TargetWayPoint;
                if (gc.Name.Equals(wp.Name) && gc.AdditionalWaypoints.Count == 0)
                {
                    return true;
                }
            }
            else if (MapProjection.View.TargetWayPoint.Name.Equals(wp.Name) || MapProjection.View.TargetWayPoint == wp)
            {
                // Any other target matches by equal name or by being the same reference.
                return true;
            }
            return false;
        }

        public static bool IsWaypointFavorite(MapWaypoint wp)
        {
            if (wp == null)
            {
                return false;
            }
            // Favorites are matched by name only, through the list's name indexer.
            if (MapWaypointFavorites[wp.Name] != null)
            {
                return true;
            }
            return false;
        }

        public static bool IsWaypointOfTypeGeocache(MapWaypoint wp)
        {
            // The type is checked on the parent, so a stage that resolves to a geocache counts as
            // a geocache; only the exact GeocacheWayPoint type matches.
            MapWaypoint mwp = GetParentOfWaypoint(wp);
            if (mwp == null)
            {
                return false;
            }
            if (mwp.GetType() == typeof(Model.WayPoint.GeocacheWayPoint))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the parent of a waypoint in cases:
        /// 1) Target: Parents Geocache or Favorite of a Pinned GC
        /// 2) Favorite: Favorite or Geocache with linked Favorites of a Pinned GC
        /// 3) from cache: Parent
        /// 
        /// only stage waypoints are linked to favorites
        /// </summary>
        /// <param name="wp"></param>
        /// <returns></returns>
        public static MapWaypoint GetParentOfWaypoint(MapWaypoint wp)
        {
            if (wp == null)
            {
                return null;
            }

            // Both lookups match by name and position.
            MapWaypoint targetWp = StageManager.Find(wp.Name, wp.Position);
            MapWaypoint favWp = MapWaypointFavorites.Find(wp.Name, wp.Position);

            //if comes from liveapi with gc cache parent
            if (targetWp != null)
            {
                // A stage whose name does not start with GC resolves to the first stage whose name
                // does, preferring that stage's copy among the favorites, and clears
                // IsWayPointEditDetailsAlsoForTarget. If no stage name starts with GC, the
                // favorite check below decides.
                if(wp.Name.Length < 2 || !wp.Name.Substring(0,2).Equals("GC"))
                {
                    foreach (MapWaypoint pinned in StageManager)
                    {
                        if (pinned.Name.Length > 2 && pinned.Name.Substring(0, 2).Equals("GC"))
                        {
                            IsWayPointEditDetailsAlsoForTarget = false;
                            MapWaypoint pinnedCacheParent = MapWaypointFavorites.Find(pinned.Name, pinned.Position);
                            if (pinnedCacheParent != null)
                            {
                                return pinnedCacheParent;
                            }
                            return pinned;                            
                        }
                    }
                }
            }

            if (favWp != null)
            {
                // A favorite that is also the current target, with the same name and positions
                // less than 0.001 apart, sets IsWayPointEditDetailsAlsoForTarget to true.
                if (MapProjection.View.TargetWayPoint != null && MapProjection.View.TargetWayPoint.Name.Equals(favWp.Name) 
                    && MapProjection.View.TargetWayPoint.Position.Distance(favWp.Position) < 0.001)
                {
                    IsWayPointEditDetailsAlsoForTarget = true;
                }
                return favWp;
            }
            // Otherwise the waypoint is its own parent and the flag is cleared.
            IsWayPointEditDetailsAlsoForTarget = false;
            return wp;
        }

        public static void CloneAndAddAsFavoriteWaypoint(MapWaypoint mwp, bool is_batch = false)
        {
            // Trial mode caps favorites at 5: once 5 exist, adding stops with a message.
            if (IsTrialMode && MapWaypointFavorites.Count >= 5)
            {
                MessageBox.Show(AppResources.String_Trial_favorites, "Trial Mode", MessageBoxButton.OK);
                return;
            }
            try
            {
                MapWaypoint clone = null;
                // Track waypoints are copied into a plain MapWaypoint; other types are cloned and
                // keep their own type.
                if(mwp.GetType() == typeof(MyTrax.Model.Track.TrackWayPoint))
                {
                    clone = new MapWaypoint(mwp);
                }
                else
                {
                    clone = mwp.Clone();
                }
                
                // The name is made unique within the favorites, starting from the original name.
                clone.Name = MapWaypointFavorites.GetUniqueName(mwp.Name);
                clone.IsSelected = false;
                clone.SetIcon();
                MapWaypointFavorites.Add(clone);
                // In batch mode neither the message nor the save happens, so the caller must call
                // MapWaypointFavorites.Save after the batch.
                if (!is_batch)
                {
                    MessageBox.Show(AppResources.String_Successfully_favorite, AppResources.String_Success, MessageBoxButton.OK);
                    MapWaypointFavorites.Save();
                }
            }
            catch
            {
                MessageBox.Show(AppResources.String_Error_favorite, AppResources.String_Error, MessageBoxButton.OK);
            }
        }

        public static void ShowWayPointDetails(NavigationService nav, MapWaypoint wp, bool read_only = false)
        {
            if (wp == null)
            {
                return;
            }
            // Types are compared exactly, so only plain, Panoramio and geocache waypoints open a
            // detail page; any other subclass, such as a track waypoint, does nothing. The
            // waypoint travels through CurrentWaypointForDetail, and only the plain page receives
            // the ReadOnly flag.
            if (wp.GetType() == typeof(Model.WayPoint.MapWaypoint))
            {
                CurrentWaypointForDetail = wp;
                nav.Navigate(new Uri(String.Format("/Pages/PageDetailNormal.xaml?ReadOnly={0}",read_only), UriKind.Relative));
                return;
            }
            else if (wp.GetType() == typeof(Model.WayPoint.PanoramioWayPoint))
            {
                CurrentWaypointForDetail = wp;
                nav.Navigate(new Uri("/Pages/PageDetailPanoramio.xaml", UriKind.Relative));
            }
            else if (wp.GetType() == typeof(Model.WayPoint.GeocacheWayPoint))
            {
                CurrentWaypointForDetail = wp;
                nav.Navigate(new Uri("/Pages/PageDetailGeocache2.xaml", UriKind.Relative));
            }
        }

        public static void NavigateBackFromWaypointDetail(NavigationService nav, GoMenuItem target_page = GoMenuItem.GoLinear)
        {
            // The first matching origin flag decides and is cleared. From nearby (unless the map
            // opened it) or search, the app navigates forward to the compass page or the map; from
            // waypoints, favorites or the live list, the list entry is removed first and the app
            // returns to the map or compass below, or else navigates forward. Forward moves set
            // RemoveBackStackEntry; with no flag it simply goes back.
            if (IsComeFromNearby && !IsComeFromMap)
            {
                IsComeFromNearby = false;
                RemoveBackStackEntry = true;
                if (target_page == GoMenuItem.Compass)
                {
                    nav.Navigate(new Uri("/Pages/PageMonitor.xaml", UriKind.Relative));
                }
                else
                {
                    NavigateToMapPage(nav);
                }
            }
            else if (IsComeFromWaypoints)
            {
                IsComeFromWaypoints = false;                
                // RemoveBackEntry drops the list page that sits under the detail page, so GoBack
                // lands on the page below the list.
                nav.RemoveBackEntry();
                if (IsComeFromMap || IsComeFromCompass)
                {
                    nav.GoBack();
                }
                else
                {
                    RemoveBackStackEntry = true;
                    if (target_page == GoMenuItem.Compass)
                    {
                        nav.Navigate(new Uri("/Pages/PageMonitor.xaml", UriKind.Relative));
                    }
                    else
                    {
                        NavigateToMapPage(nav);
                    }
                }
            }
            else if (IsComeFromFavorites)
            {
                IsComeFromFavorites = false;                
                nav.RemoveBackEntry();
                if (IsComeFromMap || IsComeFromCompass)
                {
                    nav.GoBack();
                }
                else
                {
                    RemoveBackStackEntry = true;
                    if (target_page == GoMenuItem.Compass)
                    {
                        nav.Navigate(new Uri("/Pages/PageMonitor.xaml", UriKind.Relative));
                    }
                    else
                    {
                        NavigateToMapPage(nav);
                    }
                }
            }
            else if (IsComeFromGCLive)
            {
                IsComeFromGCLive = false;                
                nav.RemoveBackEntry();
                if (IsComeFromMap || IsComeFromCompass)
                {
                    nav.GoBack();
                }
                else
                {
                    RemoveBackStackEntry = true;
                    if (target_page == GoMenuItem.Compass)
                    {
                        nav.Navigate(new Uri("/Pages/PageMonitor.xaml", UriKind.Relative));
                    }
                    else
                    {
                        NavigateToMapPage(nav);
                    }
                }
            }
            else if (IsComeFromSearch)
            {
                // Search results keep their back entry; only the flag is cleared.
                IsComeFromSearch = false;
                if (target_page == GoMenuItem.Compass)
                {
                    nav.Navigate(new Uri("/Pages/PageMonitor.xaml", UriKind.Relative));
                }
                else
                {
                    NavigateToMapPage(nav);
                }
            }
            else
            {
                nav.GoBack();
            }
        }

        public static void NavigateToMapPage(NavigationService nav)
        {
                // In trial mode, after more than 10 accumulated hours, the map is not opened;
                // instead the store page can be shown.
                if (IsTrialMode && OverallRuntime > 10.0)
                {
                    if (MessageBox.Show(AppResources.String_TrialTime_exceeded, AppResources.String_Trial_Mode, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        try
                        {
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
                else
                {
                    // Map codes starting with here open PageMap3 and all others PageMap; the
                    // prefix check is case-sensitive.
                    if (MapCode.StartsWith("here"))
                    {
                        nav.Navigate(new Uri("/Pages/PageMap3.xaml", UriKind.Relative));
                    }
                    else
                    {
                        nav.Navigate(new Uri("/Pages/PageMap.xaml", UriKind.Relative));
                    }
                }
        }
        #endregion

        #region speech&vibrate
        public static void Vibrate(int seconds, int milliseconds)
        {
            Microsoft.Devices.VibrateController controller = Microsoft.Devices.VibrateController.Default;
            // The TimeSpan takes days, hours, minutes, seconds and milliseconds, so Vibrate(0,
            // 500) runs for half a second.
            controller.Start(new TimeSpan(0, 0, 0, seconds, milliseconds));
        }

        public static async void Speech(string text, bool reduce_queue = false)
        {
            if (text.Length == 0)
            {
                return;
            }
            // A non-empty queue means a loop is already speaking its head, so this call only
            // queues and returns. With reduce_queue all waiting texts are dropped except the head
            // and the new one: A speaking with B and C waiting, then D, leaves A and D.
            if (TextsToSpeech.Count > 0)
            {
                if (reduce_queue)
                {
                    lock (TextsToSpeech)
                    {
                        string first = TextsToSpeech.Dequeue();
                        TextsToSpeech.Clear();
                        TextsToSpeech.Enqueue(first);
                        TextsToSpeech.Enqueue(text);
                    }
                }
                else
                {
                    TextsToSpeech.Enqueue(text);
                }
                return;
            }
            
            // The first caller runs the loop: it speaks the head and removes it only afterwards,
            // so the queue stays non-empty and later calls keep queueing until the last text is
            // done.
            TextsToSpeech.Enqueue(text);

            SpeechSynthesizer synthesizer = new SpeechSynthesizer();
            while (TextsToSpeech.Count > 0)
            {
                string txt = TextsToSpeech.Peek();
                // Texts queued while one is being spoken are picked up by this same loop.
                await synthesizer.SpeakTextAsync(txt);
                lock (TextsToSpeech)
                {
                    TextsToSpeech.Dequeue();
                }
            }
        }
        #endregion
        #region Goes and Offroad Helper : SelectionChanged TargetMenu
        public static void GoMenuFadeIn(MyTrax.Controls.GoMenu menu, MyTrax.Model.WayPoint.MapWaypoint mwp)
        {
            // A null waypoint shows no menu.
            if (mwp != null)
            {
                Controls.GoMenuSettings gms = new Controls.GoMenuSettings();
                // Target and centre actions are disabled when the detail page was opened from the
                // compass.
                gms.TargetEnabled = !App.IsComeFromCompass;
                gms.CenterEnabled = !App.IsComeFromCompass;
                gms.NavigationEnabled = true;
                gms.TargetPosition = new Model.PointD(mwp.Position);
                // Geocaches are labelled with their code and title, other waypoints with their
                // name.
                if (mwp.GetType() == typeof(Model.WayPoint.GeocacheWayPoint))
                {
                    Model.WayPoint.GeocacheWayPoint gcwp = (Model.WayPoint.GeocacheWayPoint)mwp;
                    gms.TargetName = string.Format("{0} - {1}", gcwp.Code, gcwp.Title);
                }
                else
                {
                    gms.TargetName = mwp.Name;
                }

                // Without the outdoor feature neither route option is visible; with it, a waypoint
                // of a loaded track offers track navigation, and any other offers route
                // calculation only while a network is available.
                if (MyTrax.App.IsOutdoorVersion)
                {
                    if (mwp.GetType() == typeof(Model.Track.TrackWayPoint) && ((Model.Track.TrackWayPoint)mwp).Track != null)
                    {
                        gms.RouteNavigationVisible = true;
                        gms.RouteCalcVisible = false;
                    }
                    else
                    {
                        gms.RouteNavigationVisible = false;
                        gms.RouteCalcVisible = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
                    }
                }
                else
                {
                    gms.RouteNavigationVisible = false;
                    gms.RouteCalcVisible = false;
                }
                gms.RouteEnabled = gms.RouteCalcVisible;
                // The route type button mirrors the current routing mode; other modes leave the
                // setting at its default.
                switch (RouteManager.Parameters.Type)
                {
                    case MyTrax.Model.Route.RouteType.Pedestrian:
                        gms.RouteType = MyTrax.Controls.GoMenuRouteType.Walk;
                        break;
                    case MyTrax.Model.Route.RouteType.Bicycle:
                        gms.RouteType = MyTrax.Controls.GoMenuRouteType.Bike;
                        break;
                    case MyTrax.Model.Route.RouteType.Fastest:
                        gms.RouteType = MyTrax.Controls.GoMenuRouteType.Car;
                        break;
                }
                // Route A is enabled once a start point with a non-zero latitude was picked;
                // RouteStartRequest resets that point to 0, 0 after each request.
                gms.RouteAEnabled = RouteManager.StartPoint != null && RouteManager.StartPoint.Latitude != 0;
                
                menu.FadeIn(gms);
            }
        }

        public static void GoMenuSelected(NavigationService nav, MyTrax.Controls.GoMenuEventArgs e, MyTrax.Model.WayPoint.MapWaypoint target, PerformanceProgressBar progress, MyTrax.Model.WayPoint.GeocacheWayPoint parent_gc=null)
        {
            // Go and compass set the target and then leave the detail page toward the matching
            // page.
            if (e.MenuItem == MyTrax.Controls.GoMenuItem.GoLinear || e.MenuItem == MyTrax.Controls.GoMenuItem.Compass)
            {
                SetTarget(target, parent_gc);
                NavigateBackFromWaypointDetail(nav, e.MenuItem);
            }
            else if (e.MenuItem == MyTrax.Controls.GoMenuItem.CenterMap)
            {
                // The map is centred on the waypoint with ObserverCenterMap turned off, then the
                // detail page is left as for a plain Go.
                MapProjection.View.MapWorldCenterPosition.Set(target.Position);
                MapProjection.View.ObserverCenterMap = false;
                NavigateBackFromWaypointDetail(nav, MyTrax.Controls.GoMenuItem.GoLinear);
            }
                    
            else if (e.MenuItem == MyTrax.Controls.GoMenuItem.RouteNavigation)
            {
                // Route navigation only applies to track waypoints; any other target is ignored.
                if (target != null)
                {
                    if (target.GetType() == typeof(MyTrax.Model.Track.TrackWayPoint))
                    {
                        StartNavigation(((MyTrax.Model.Track.TrackWayPoint)target).Track);
                    }
                }

            }
            else
            {
                // The remaining menu items are route actions.
                GoMenuSelectedForRoute(e, progress);
            }
        }

        public static void GoMenuSelectedForRoute(MyTrax.Controls.GoMenuEventArgs e, Microsoft.Phone.Controls.PerformanceProgressBar progress)
        {
            // The chosen route type and its average speed are set first, also for a RouteA
            // selection.
            switch (e.RouteType)
            {
                case MyTrax.Controls.GoMenuRouteType.Walk:
                    RouteManager.Parameters.Type = MyTrax.Model.Route.RouteType.Pedestrian;
                    RouteManager.Parameters.SpeedAverage = 1.0;
                    break;
                case MyTrax.Controls.GoMenuRouteType.Bike:
                    RouteManager.Parameters.Type = MyTrax.Model.Route.RouteType.Bicycle;
                    RouteManager.Parameters.SpeedAverage = 4.0;
                    break;
                case MyTrax.Controls.GoMenuRouteType.Car:
                    RouteManager.Parameters.Type = MyTrax.Model.Route.RouteType.Fastest;
                    RouteManager.Parameters.SpeedAverage = 16.7;
                    break;
            }

            if (e.MenuItem == MyTrax.Controls.GoMenuItem.RouteA)
            {
                // RouteA only stores the start point for a later RouteAB, and no request is made.
                RouteManager.StartPoint = e.TargetPoint;
                return;
            }
            else if (e.MenuItem == MyTrax.Controls.GoMenuItem.RouteAB)
            {
                RouteManager.TargetPoint = e.TargetPoint;
                RouteManager.Parameters.Locale = MyTrax.AppResources.String_Route_Locale;
                // A to B routes from the stored start point and B from the current observer
                // position, as RouteStartRequest decides from IsRouteFromAtoB.
                RouteManager.Parameters.IsRouteFromAtoB = true;
                RouteProgressBar = progress;
            }
            else if (e.MenuItem == MyTrax.Controls.GoMenuItem.RouteB)
            {
                RouteManager.TargetPoint = e.TargetPoint;
                RouteManager.Parameters.Locale = MyTrax.AppResources.String_Route_Locale;
                RouteManager.Parameters.IsRouteFromAtoB = false;               
                RouteProgressBar = progress;
            }
            
            // Detaching first keeps a single subscription however often routes are requested; the
            // usage result decides in RouteUsage_ResultEvent whether the route is loaded.
            RouteManager.RouteUsage.ResultEvent -= RouteUsage_ResultEvent;
            RouteManager.RouteUsage.ResultEvent += RouteUsage_ResultEvent;
            RouteManager.RouteUsage.RouteRequest(RouteManager.RouteService, true, "YOUR_APP_KEY");
        }

        static void RouteUsage_ResultEvent(object sender, OnlineStateResultEventArgs e)
        {
            // The answer is compared in upper case: ERROR or EXCEED stop with a message; an engine
            // name other than the current loader's switches the loader and stops, so the route
            // must be requested again; only a matching engine starts the route load.
            string result = e.Result.ToUpper().Trim();
            if (result.Contains("ERROR"))
            {
                MessageBox.Show("Error on request.");
                return;
            }
            else if (result.Contains("EXCEED"))
            {
                MessageBox.Show(AppResources.String_Route_Service_Maximum, AppResources.String_Info, MessageBoxButton.OK);
                return;
            }
            else if (!RouteManager.Loader.RouteEngine.Equals(result))
            {
                MessageBox.Show(AppResources.String_Route_Service_Maximum, AppResources.String_Info, MessageBoxButton.OK);
                if (result.Contains("MAPQUEST"))
                {
                    RouteManager.Loader = new MyTrax.Model.Route.RouteLoaderMapQuest();
                    RouteManager.RouteService = RouteManager.Loader.RouteEngine;
                }
                else if (result.Contains("YOURS"))
                {
                    RouteManager.Loader = new MyTrax.Model.Route.RouteLoaderYOURS();
                    RouteManager.RouteService = RouteManager.Loader.RouteEngine;
                }
                else
                {
                    MessageBox.Show("unknown route service.");
                }
                return;
            }
            RouteStartRequest();
        }

        static void Loader_RouteLoaded(object sender, MyTrax.Model.Route.RouteLoadedEventArgs e)
        {
            // A failed load raises nothing; success is passed to the UI thread before RouteLoaded
            // fires, with ThisApp as sender.
            if (e.Success)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (RouteLoaded != null)
                    {
                        RouteLoaded(MyTrax.App.ThisApp, new EventArgs());
                    }
                });
            }
        }

        public static void RouteStartRequest()
        {
            // Re-subscribing keeps one handler on the current loader, which RouteUsage_ResultEvent
            // may have replaced.
            RouteManager.Loader.RouteLoaded -= Loader_RouteLoaded;
            RouteManager.Loader.RouteLoaded += Loader_RouteLoaded;
            #region ROUTE_from_A_to_B_____________________
            // The progress bar turns indeterminate only when Load reports that it started.
            if (RouteManager.Loader.Load(RouteManager.Parameters.IsRouteFromAtoB ? RouteManager.StartPoint : MapProjection.View.ObserverPosition, RouteManager.TargetPoint, RouteManager.Parameters))
            {
                if (RouteProgressBar != null)
                {
                    RouteProgressBar.IsIndeterminate = true;
                }
            }
            // The start point is cleared after every request, which also disables the RouteA
            // button in GoMenuFadeIn until a new start is picked.
            RouteManager.StartPoint.Set(0,0,false);
            #endregion
        }
        #endregion
        #region helper to rename app bar elements across multilanguages

        /// <summary>
        /// Labels in the XAML hold resource keys, and each is replaced with the string for that key
        /// in AppResources.Culture. A lookup or assignment that throws leaves that label unchanged
        /// and the loop continues; a translated label would be looked up as a key on a second call,
        /// so this runs once per app bar.
        /// </summary>
        public static void AppBarRenameLabels(Microsoft.Phone.Shell.IApplicationBar appbar)
        {
            string search;
            foreach (ApplicationBarIconButton btn in appbar.Buttons)
            {
                try
                {
                    search = btn.Text;
                    search = AppResources.ResourceManager.GetString(search, AppResources.Culture);
                    btn.Text = search;
                }
                catch
                {
                }
            }
            foreach (ApplicationBarMenuItem mi in appbar.MenuItems)
            {
                try
                {
                    search = mi.Text;
                    search = AppResources.ResourceManager.GetString(search, AppResources.Culture);
                    mi.Text = search;
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
