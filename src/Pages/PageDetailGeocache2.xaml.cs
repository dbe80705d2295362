/*
 * Shows one geocache waypoint across pivot tabs (summary, description, images, logs, additional
 * waypoints, trackables) and swaps the application bar buttons to match the selected tab. The
 * constructor takes the waypoint from App.CurrentWaypointForDetail, and FillDetail binds its
 * fields, description parts, pictures, logs, attributes and stages to the page controls. Loaded
 * subscribes to app-wide managers whose completion events (cache update, trackables load,
 * found-by-friend query, route load, image readiness) call back into handlers that refill or
 * refresh the page, and Unloaded detaches the same handlers. Actions that change stages first call
 * CloneCacheForFavorite, so the changes land on the favorite entry that is then saved. mIndexLast
 * records the tab the buttons were built for, and setting it to -1 forces ShowAppBar to rebuild
 * them.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using MyTrax.Controls;
using MyTrax.Model;
using MyTrax.Model.GCLiveAPI;
using MyTrax.Model.GPX;
using MyTrax.Model.Route;
using MyTrax.Model.WayPoint;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GestureEventArgs = System.Windows.Input.GestureEventArgs;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using Coding4Fun.Phone.Controls;

namespace MyTrax.Pages
{
    /// <summary>
    ///  Page for geocache's detailed information
    /// </summary>
    public partial class PageDetailGeocache2 : PhoneApplicationPage
    {
        /// <summary>
        /// Geocache to view
        /// </summary>
        public GeocacheWayPoint Geocache { get; set; }
        /// <summary>
        /// All trackables in the cache
        /// </summary>
        protected GCTrackables mTrackables = null;
        /// <summary>
        /// Done for trackables
        /// </summary>
        protected bool mTrkDone = false;
        /// <summary>
        /// Selected for target for GO!! menu
        /// </summary>
        protected MapWaypoint mTargetWaypoint = null;
        /// <summary>
        /// Pivot index for Description
        /// </summary>
        protected int mIndexDescr = 1;
        /// <summary>
        /// Pivot index for Images
        /// </summary>
        protected int mIndexImages = 2;
        /// <summary>
        /// Pivot index for Logs
        /// </summary>
        protected int mIndexLogs = 3;
        /// <summary>
        /// Pivot index for Additional waypoints
        /// </summary>
        protected int mIndexStages = 4;
        /// <summary>
        /// Pivot index for Trackables
        /// </summary>
        protected int mIndexTrackables = 5;
        /// <summary>
        /// Last index
        /// </summary>
        protected int mIndexLast = -1;
        /// <summary>
        /// True, if it is the first time this page is viewed
        /// </summary>
        protected bool mIsFirstView = true;

        /// <summary>
        /// Collection on more attributes as the first 12
        /// </summary>
        protected ObservableCollection<GeocacheAttribute> MoreAttributes = null;
   
        /// <summary>
        /// List box index to cache currently viewed
        /// </summary>
        protected int mIndexGeocache = 0;

        /// <summary>
        /// Selected (tapped) log
        /// </summary>
        protected GeocacheLog SelectedLog = null;

        /// <summary>
        /// Current friend index for search for finds
        /// </summary>
        protected int FoundByUserIndex = 0;

        /// <summary>
        /// Number found by friends
        /// </summary>
        protected int FoundByUserCount = 0;

        /// <summary>
        /// Default constructor
        /// </summary>
        public PageDetailGeocache2()
        {
            // InitializeComponent must run first, because FillDetail and the favorite marker below
            // use the named controls it creates.
            InitializeComponent();
            App.AppBarRenameLabels(this.ApplicationBar);
            // The page is filled only when another page has handed over a waypoint. The cast
            // requires it to be a GeocacheWayPoint; when the shared value is null, Geocache stays
            // null and nothing is filled here.
            if (App.CurrentWaypointForDetail != null)
            {
                Geocache = (GeocacheWayPoint)App.CurrentWaypointForDetail;
                // The favorite marker is set here and again on every Loaded, because the favorite
                // state can change on other pages while this one stays on the back stack.
                this.IsFavorite.Visibility = App.IsWaypointFavorite(Geocache) ? Visibility.Visible : Visibility.Collapsed;
                FillDetail(Geocache);
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are attached on Loaded and removed on Unloaded, so each visit holds one
            // subscription per event. Removal in Unloaded uses new delegates with the same target
            // and method, which C# delegate removal treats as equal.
            App.GeocachingManager.GeocacheUpdateDone += new EventHandler<GeocacheUpdateDoneEventArgs>(GeocachingManager_GeocacheUpdateDone);
            App.TrackablesCache.LoadDone += new EventHandler<EventArgs>(TrackablesCache_LoadDone);
            App.GeocachingManager.FoundByUserDone += new EventHandler<GeocacheFoundByUserEventArgs>(GeocachingManager_FoundByUserDone);
            App.RouteManager.Loader.RouteLoaded += new EventHandler<RouteLoadedEventArgs>(Loader_RouteLoaded);
            App.GCImageFileManager.ReadyForUsage += new EventHandler<EventArgs>(GCImageFileManager_ReadyForUsage);
            // Restores the shared detail waypoint to this cache. EditStage points it at a stage
            // before navigating away, and this page is loaded again when the user comes back.
            App.CurrentWaypointForDetail = Geocache;
            // A lite cache lacks its full details, and they can only be fetched with network.
            // Basic accounts get the Details button so the load happens on demand; other accounts
            // start the update right away, with the progress bar spinning until GeocacheUpdateDone
            // stops it.
            if (Geocache.IsLite && NetworkInterface.GetIsNetworkAvailable())
            {
                if (App.GCLiveSettings.IsBasic)
                    this.btnDetails.Visibility = Visibility.Visible;
                else
                {
                    this.PerformanceProgressBar.IsIndeterminate = true;
                    App.GeocachingManager.Update(Geocache, false);
                }
            }
            // The flag is raised elsewhere when a waypoint was added while this page was away, for
            // example a stage added through AppBar_Add. The page is refilled so the new stage
            // shows, and the flag is cleared so this happens once.
            if (App.IsWayPointAdded)
            {
                FillDetail(Geocache);
                App.IsWayPointAdded = false;
            }
            // EditStage raises this flag before opening the stage editor. On return, the copies in
            // StageManager are rebuilt if the cache is held there. Favorites are saved if this
            // cache is one, since the edited stage belongs to the favorite entry. The flag is then
            // cleared.
            if (App.IsWayPointEdited)
            {
                if (App.StageManager.Find(Geocache.Name, Geocache.Position) != null)
                {
                    UpdateStageManager();
                }
                App.IsWayPointEdited = false;
                if (App.IsWaypointFavorite(Geocache))
                {
                    App.MapWaypointFavorites.Save();
                }
            }
            this.IsFavorite.Visibility = App.IsWaypointFavorite(Geocache) ? Visibility.Visible : Visibility.Collapsed;
            // The note may have been written on another page, so it is read again on every load.
            ShowNote();
            // Forces ShowAppBar to rebuild the buttons, because their network-dependent enabled
            // states and the Add button's presence may differ from when they were last built.
            mIndexLast = -1;
            ShowAppBar();
            mIsFirstView = false;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.GeocachingManager.GeocacheUpdateDone -= new EventHandler<GeocacheUpdateDoneEventArgs>(GeocachingManager_GeocacheUpdateDone);
            App.GeocachingManager.FoundByUserDone -= new EventHandler<GeocacheFoundByUserEventArgs>(GeocachingManager_FoundByUserDone);
            App.TrackablesCache.LoadDone -= new EventHandler<EventArgs>(TrackablesCache_LoadDone);
            App.RouteManager.Loader.RouteLoaded -= new EventHandler<RouteLoadedEventArgs>(Loader_RouteLoaded);
            App.GCImageFileManager.ReadyForUsage -= new EventHandler<EventArgs>(GCImageFileManager_ReadyForUsage);
        }

        /// <summary>
        /// Back pressed down here
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PhoneApplicationPage_BackKeyPress_1(object sender, CancelEventArgs e)
        {
            // Passing the event lets DoCancel swallow the back key when it only closes an overlay
            // or edit mode.
            DoCancel(e);
        }

        /// <summary>
        /// Do back in general
        /// </summary>
        /// <param name="e"></param>
        public void DoCancel(CancelEventArgs e = null)
        {
            // Back closes layers in order: first the GO menu, then the description edit mode, and
            // only when neither is open does the page navigate back. Called with null, the same
            // state is reset, but there is no navigation to cancel.
            if (GoMenu.Visibility == Visibility.Visible)
            {
                GoMenu.Visibility = Visibility.Collapsed;
                if (e != null)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else if ((Pivot.SelectedIndex == mIndexDescr) && (CacheListBoxDescr.IsHitTestVisible))
            {
                // IsHitTestVisible on the description list doubles as the edit-mode flag. Taps,
                // double taps, the edit command and the Enable button set it; this method and
                // LogText_LostFocus clear it.
                CacheListBoxDescr.IsHitTestVisible = false;
                ShowAppBar();
                if (e != null)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Trigger event that query for cache found by user is done
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GeocachingManager_FoundByUserDone(object sender, GeocacheFoundByUserEventArgs e)
        {
            // Runs once per friend queried. A positive result raises FoundByUserCount and shows
            // which user found the cache. Choosing Cancel ends the chain, because the index is not
            // advanced and no further query is started.
            if (e.Found)
            {
                FoundByUserCount++;
                if (MessageBox.Show(string.Format(AppResources.String_Cache_was_found_by, e.User),
                    AppResources.String_Info, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    return;
            }
            // Move to the next friend and start its query. The chain stops inside
            // TriggerFoundByUser once the index reaches App.Friends.Count.
            FoundByUserIndex++;
            TriggerFoundByUser();
        }
        
        /// <summary>
        /// Triggers a query for cache found by all friends
        /// Query for each friend starts after the ending of all the others
        /// </summary>
        protected void TriggerFoundByUser()
        {
            // Friends are queried one at a time, each started from the previous result's handler.
            // With three friends, indexes 0, 1 and 2 are queried in turn; at index 3 the "no
            // friend found" message appears only if none of them answered Found. With no network
            // or a basic account, the chain stops without a message.
            if (!NetworkInterface.GetIsNetworkAvailable() || App.GeocachingManager.GCSettings.IsBasic)
                return;
            if (FoundByUserIndex < App.Friends.Count)
            {
                // The count is reset only when a run starts at index 0, so counts from an earlier
                // run do not hide the "no friend found" message.
                if (FoundByUserIndex == 0) FoundByUserCount = 0;
                App.GeocachingManager.CheckForFound(Geocache, App.Friends[FoundByUserIndex].Username);
            }
            else if (FoundByUserCount == 0)
            {
                MessageBox.Show(AppResources.String_No_Friend_Found_Cache);
            }
        }

        private void GCImageFileManager_ReadyForUsage(object sender, EventArgs e)
        {
            // Pictures whose files became available in the image manager appear once the list is
            // re-arranged, because FillDetail bound it before the files were ready.
            CacheListBoxPics.InvalidateArrange();
        }

        /// <summary>
        /// A route was loaded, go back, so its shown in map
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Loader_RouteLoaded(object sender, RouteLoadedEventArgs e)
        {
            // A route was requested from the GO menu, which spun the progress bar. If the user
            // came from the map, going back shows the route there; otherwise the track details
            // page opens with ShowRoute=true.
            this.PerformanceProgressBar.IsIndeterminate = false;
            GoMenu.Visibility = Visibility.Collapsed;
            if (App.IsComeFromMap)
            {
                NavigationService.GoBack();
            }
            else
                NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?ShowRoute=true", UriKind.Relative));
        }

        /// <summary>
        /// Selection in pivot changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Trackables load lazily, only when their tab is opened with network and not yet
            // loaded. TrackablesCache_LoadDone sets mTrkDone, so later visits reuse the result.
            // When offline, loading waits until the next visit to the tab.
            if ((Pivot.SelectedIndex == mIndexTrackables) && (NetworkInterface.GetIsNetworkAvailable()) && (!mTrkDone))
            {
                this.textNoTrackables.Visibility = Visibility.Collapsed;
                App.TrackablesCache.LoadTrackablesOfCache(Geocache.Code, false);
                this.PerformanceProgressBar.IsIndeterminate = true;
            }
            // Every tab change rebuilds the buttons, because the new index differs from
            // mIndexLast.
            ShowAppBar();
        }

        /// <summary>
        /// Show commands in AppBar for current pivot index
        /// </summary>
        protected void ShowAppBar()
        {
            // Favorite status decides whether Add appears on the summary tab and whether Delete is
            // enabled on the stages tab.
            bool isFavor = App.IsWaypointFavorite(Geocache);
            ApplicationBarIconButton button = null;

            // Buttons are rebuilt only when the tab differs from the one they were built for. Each
            // branch creates new buttons with new Click handlers, so clearing first avoids
            // duplicates.
            if (Pivot.SelectedIndex != mIndexLast)
            {
                this.ApplicationBar.Buttons.Clear();
            
                // Summary tab: Add, only while the cache is not a favorite, then Update, which
                // needs network, then Log and Go.
                if (Pivot.SelectedIndex == mIndexGeocache)
                {
                    if (!isFavor)
                    {
                        button = new ApplicationBarIconButton(new Uri("/Images/appbar.favs.addto.rest.png", UriKind.Relative));
                        button.Text = AppResources.String_Add;
                        this.ApplicationBar.Buttons.Add(button);
                        button.Click += new EventHandler(AppBar_Add);
                    }
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.refresh2.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Update;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(menuUpdate_Click);
                    // The network state is read only when the button is built. It is read again on
                    // the next rebuild, for instance on the next load or tab change.
                    button.IsEnabled = NetworkInterface.GetIsNetworkAvailable();
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.edit.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Log;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Log);
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.go.png", UriKind.Relative));
                    button.Text = AppResources.String_Go;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Go);
                }
                else if (Pivot.SelectedIndex == mIndexDescr)
                {
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.edit.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Log;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Log);
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.list.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_View;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_WebBrowser);
                }
                else if (Pivot.SelectedIndex == mIndexImages)
                {
                    // Images tab: the gallery, enabled only with network.
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.feature.camera.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Gallery;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(menuPictures_Click);
                    button.IsEnabled = NetworkInterface.GetIsNetworkAvailable();
                }
                else if (Pivot.SelectedIndex == mIndexLogs)
                {
                    // Logs tab: Update here fetches more logs, because menuUpdate_Click checks the
                    // tab. Log opens the log page on its log list. Friends needs network and a
                    // non-basic account.
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.refresh2.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Update;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(menuUpdate_Click);
                    button.IsEnabled = NetworkInterface.GetIsNetworkAvailable();
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.edit.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Log;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Log);
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.friends.png", UriKind.Relative));
                    button.Text = AppResources.String_Friends;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_FriendsFound);
                    button.IsEnabled = NetworkInterface.GetIsNetworkAvailable() && !App.GeocachingManager.GCSettings.IsBasic;
                }
                else if (Pivot.SelectedIndex == mIndexStages)
                {
                    // Stages tab: Add Stage shares AppBar_Add with the favorite Add, which on this
                    // tab goes on to the add page. Delete is enabled only when a stage is selected
                    // and the cache is a favorite.
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.add2.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Add_Stage;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Add);
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.delete.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Delete;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(menuDelete_Click);
                    button.IsEnabled = Geocache.AdditionalWaypoints.Current == null ? false : isFavor;
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.go.png", UriKind.Relative));
                    button.Text = AppResources.String_Go;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Go);
                }
                else if (Pivot.SelectedIndex == mIndexTrackables)
                {
                    // Trackables tab: only Log.
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.edit.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Log;
                    this.ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Log);
                }
            }
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[0]).IsEnabled = NetworkInterface.GetIsNetworkAvailable();
            // Records the tab the buttons now match, so the next call on the same tab keeps them
            // and only updates the first menu item.
            mIndexLast = Pivot.SelectedIndex;
        }

        /// <summary>
        /// Show loaded information in detail page
        /// </summary>
        /// <param name="geocache">Loaded geocache</param>
        public void FillDetail(GeocacheWayPoint geocache)
        {
            // A null waypoint leaves the page as it was.
            if (geocache == null)
                return;
            // A fixed en-US culture keeps a dot in the star image names whatever the phone's
            // culture: difficulty 2.5 gives icon_stars2.5.png, never icon_stars2,5.png.
            CultureInfo ci = new CultureInfo("en-US");
            Geocache = geocache;
            // The unavailable warning shows only when the cache is not available.
            GCAvailable.Visibility = geocache.Available ? Visibility.Collapsed : Visibility.Visible;
            GCSymbol.Source = new BitmapImage(new Uri(geocache.WayPointType.IconFile, UriKind.Relative));
            GCType.Text = geocache.WayPointType.Name;
            // The size text is the enum member's name; a value with no named member gives null and
            // an empty text.
            GCSize.Text = Enum.GetName(typeof(GeocacheSize), geocache.Container);
            GCName.Text = geocache.Description;
            GCCode.Text = geocache.Name;
            GCOwner.Text = geocache.Owner;
            // Difficulty and terrain are shown against a fixed maximum of 5.
            GCDifficulty.Text = string.Format(AppResources.String_Value_of_Max, geocache.Difficulty, 5d);
            GCTerrain.Text = string.Format(AppResources.String_Value_of_Max, geocache.Terrain, 5d);
            DateTime dt_1900 = new DateTime(1900, 1, 1);
            // Dates before 1900 show "---", which covers a default DateTime (year 1) when no
            // publish date was stored.
            GCPublishDate.Text = geocache.DateTime < dt_1900? "---" : geocache.DateTime.ToShortDateString();
            GCLatLon.Text = App.CoordFormat.GetConverted(geocache.Position);
            GCImageD.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_stars" + Convert.ToString(geocache.Difficulty, ci) + ".png", UriKind.Relative));
            GCImageT.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_stars" + Convert.ToString(geocache.Terrain, ci) + ".png", UriKind.Relative));
            // A negative favorite count leaves the field empty; zero and above are shown.
            GCFavorites.Text = "";
            if (geocache.FavoritePoints >= 0)
                GCFavorites.Text = geocache.FavoritePoints.ToString();
            // Any size other than the four listed, such as an unknown or other value, gets the
            // not-chosen icon.
            switch (geocache.Container)
            {
                case GeocacheSize.Big:
                    GCImageS.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_container_big.png", UriKind.Relative));
                    break;
                case GeocacheSize.Micro:
                    GCImageS.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_container_micro.png", UriKind.Relative));
                    break;
                case GeocacheSize.Regular:
                    GCImageS.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_container_regular.png", UriKind.Relative));
                    break;
                case GeocacheSize.Small:
                    GCImageS.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_container_small.png", UriKind.Relative));
                    break;
                default:
                    GCImageS.Source = new BitmapImage(new Uri("/MyTrax;component/Images/icon_container_not_chosen.png", UriKind.Relative));
                    break;
            }
            //set distance to current observer position
            double dist = geocache.Distance(App.MapProjection.View.ObserverPosition, 0d, true);
            // The distance to the observer is formatted in English or metric units per the map
            // options. It is stored on the waypoint as well as shown here.
            geocache.DistanceToCenterText = CoordFormat.UnitText(dist, App.MapOptions.MeasurementsEnglish, false);
            this.GCDistance.Text = geocache.DistanceToCenterText;
            GCHint.Text = geocache.Hint;
            // An empty hint is replaced by the "no hint" text.
            if (GCHint.Text.Length == 0) GCHint.Text = AppResources.String_No_Hint;
            // descriptions
            FillDescription(geocache);
            // Chooses between the HTML view and the text list and rebuilds the buttons.
            // FillDescription has already bound the list by this point.
            ShowHTMLViewForDetails();
            // images
            if (geocache.Pictures.Count == 0)
            {
                // The picture list is built only while it is empty. It first uses files already
                // stored locally under the cache code, then images referenced in the description.
                bool anythingAdded = false; ;
                List<FileOrder> images = App.GCImageFileManager.GetListOfLocalFiles(geocache.Code);
                if (images != null && images.Count > 0)
                {
                    foreach (FileOrder img in images)
                    {
                        // Pictures was empty before this loop, so the check only matches pictures
                        // added by earlier rounds, keeping a file name from being added twice.
                        bool alreadyAsked = false;
                        foreach (GeocachePicture gp in geocache.Pictures)
                        {
                            if (gp.Path.EndsWith(img.FileName))
                            {
                                alreadyAsked = true;
                            }
                        }
                        if (!alreadyAsked)
                        {
                            GeocachePicture picture = new GeocachePicture();
                            picture.Path = img.Url;
                            geocache.Pictures.Add(picture);
                            anythingAdded = true;
                        }
                    }
                }
                // Because of the short-circuit OR, images are extracted from the description only
                // when no local file was added.
                anythingAdded = anythingAdded || (geocache.ExtractPicturesFromDescription() > 0);
                // When nothing was found, one placeholder picture whose path is "no pictures" is
                // added. It stops the search on the next fill, since the list is no longer empty,
                // and makes the block below show the "no pictures" text.
                if (!anythingAdded && geocache.Pictures.Count == 0)
                {
                    GeocachePicture picture = new GeocachePicture();
                    picture.Path = "no pictures";
                    geocache.Pictures.Add(picture);
                }
            }
            // pictures
            if (geocache.Pictures.Count > 0)
            {
                // A single placeholder means there are no real pictures, so only the text is
                // shown.
                if ((geocache.Pictures.Count == 1) && (geocache.Pictures[0].Path.Contains("no pictures")))
                {
                    PictureText.Text = AppResources.String_No_Pictures;
                }
                else
                {
                   // Each picture is requested from the image manager under the cache code. The
                   // file name is the text after the last '/': a path ending in /img/photo.jpg
                   // gives photo.jpg, and a path without '/' is used whole. OriginalPath, when
                   // set, is used before Path.
                   foreach (GeocachePicture picture in geocache.Pictures)
                    {
                        FileOrder picInfo = new FileOrder();
                        picInfo.Folder = geocache.Code;
                        string path = (picture.OriginalPath != null && picture.OriginalPath.Length > 0) ? picture.OriginalPath : picture.Path;
                        picInfo.FileName = path.Substring(path.LastIndexOf('/') + 1);
                        picInfo.Url = path;
                        picInfo.Content.Type = FileContentType.LocalUrl;
                        // Load requests the file and Get looks it up. When an entry is found, Path
                        // is switched to its local URL for the list binding; when Get returns
                        // null, Path keeps its current value.
                        App.GCImageFileManager.Load(picInfo);
                        FileOrder file = App.GCImageFileManager.Get(picInfo.Folder, picInfo.FileName);
                        if (file != null)
                        {
                            picture.Path = file.Content.LocalUrl;
                        }
                    }
                    // The list binds to the same collection whose paths were just rewritten.
                    CacheListBoxPics.DataContext = geocache.Pictures;
                    CacheListBoxPics.InvalidateArrange();
                    PictureText.Text = string.Empty;
                }
            }
            // logs
            if (geocache.Logs.Count > 0)
            {
                // Logs are bound only when there are any, so a refill with zero logs keeps the
                // earlier binding.
                CacheListBoxLogs.DataContext = geocache.Logs;
            }
            // attributes
            if (geocache.Attributes.Count > 0)
            {
                // Attributes are bound under the same rule as logs.
                CacheListBoxAttrs.DataContext = geocache.Attributes;
            }

            // Attributes beyond the first 12 go to a second list: all are copied, then index 0 is
            // removed twelve times. With 15 attributes the second list holds the last 3; with 12
            // or fewer it is hidden.
            if (geocache.Attributes.Count > 12)
            {
                MoreAttributes = new ObservableCollection<GeocacheAttribute>(geocache.Attributes);
                for (int i = 0; i < 12; i++ )
                    MoreAttributes.RemoveAt(0);
                CacheListBoxAttrs2.DataContext = MoreAttributes;
                CacheListBoxAttrs2.Visibility = Visibility.Visible;
            }
            else
                CacheListBoxAttrs2.Visibility = Visibility.Collapsed;

            // additional waypoints
            bool isUserDefined = false;
            // If any stage's name contains "UserWaypoint", the coordinates turn red; otherwise
            // they use the theme's black. The search stops at the first match.
            foreach (MapWaypoint aw in geocache.AdditionalWaypoints)
            {
                if (aw.Name.Contains("UserWaypoint"))
                {
                    isUserDefined = true;
                    break;
                }
            }
            GCLatLon.Foreground = new SolidColorBrush(isUserDefined? Colors.Red : Themes.GetColor(ThemeColorEnumeration.Black));

            // The stages list binds to the cache's own collection, so Current and removals on it
            // show in the list.
            CacheListBoxStations.DataContext = geocache.AdditionalWaypoints;

            // Without a current stage, every stage's IsSelected is cleared so no item stays marked
            // from an earlier selection.
            if (geocache.AdditionalWaypoints.Current == null)
            {
                foreach (MapWaypoint mwp in geocache.AdditionalWaypoints)
                {
                    mwp.IsSelected = false;
                }
            }

            // When another page has named a waypoint to select, the first stage with that exact
            // name becomes current and the pivot jumps to the stages tab. That raises
            // Pivot_SelectionChanged, which rebuilds the buttons.
            if (App.SelectedWaypointName.Length > 0)
            {
                foreach (MapWaypoint mwp in geocache.AdditionalWaypoints)
                {
                    if (mwp.Name.Equals(App.SelectedWaypointName))
                    {
                        geocache.AdditionalWaypoints.Current = mwp;
                        Pivot.SelectedIndex = mIndexStages;
                        break;
                    }
                }
            }

            // Called here as well as on Loaded, so a refill after an update also refreshes the
            // note.
            ShowNote();
            // trackables
            CacheListBoxTrackables.DataContext = App.TrackablesCache;
            // The "no stations" text shows only when the cache has no additional waypoints.
            this.textNoStations.Visibility = geocache.AdditionalWaypoints.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Fill in first tab with description parts
        /// </summary>
        /// <param name="geocache"></param>
        private void FillDescription(GeocacheWayPoint geocache)
        {
            // Parts already built are reused. GeocacheUpdateDone clears them first, so an updated
            // description is split again.
            if  (geocache.DescriptionParts.Count > 0)
            {
                CacheListBoxDescr.DataContext = geocache.DescriptionParts;
                return;
            }
            // The HTML description is turned into plain text, and each line becomes list items of
            // at most 2000 characters. A 4500-character line gives items of 2000, 2000 and 500.
            // The do-while runs at least once, so an empty line still gives one empty item.
            string description = GPXReader.HtmlToAscii(geocache.LongDescription);
            // descriptions
            if (description.Length > 0)
            {
                string[] descParts = description.Split('\n');
                // Cleared before adding, so a re-split never adds to old parts.
                geocache.DescriptionParts.Clear();
                foreach (string descPart in descParts)
                {
                    string descPart1 = descPart;
                    do
                    {
                        GeocacheDescriptionItem item = new GeocacheDescriptionItem();
                        item.Text = descPart1.Substring(0, descPart1.Length > 2000 ? 2000 : descPart1.Length);
                        geocache.DescriptionParts.Add(item);
                        if (descPart1.Length > 2000)
                            descPart1 = descPart1.Substring(2000, descPart1.Length - 2000);
                        else
                            descPart1 = string.Empty;
                    }
                    while (descPart1.Length > 0);
                }
            }
            // description
            if (geocache.DescriptionParts.Count > 0)
                CacheListBoxDescr.DataContext = geocache.DescriptionParts;
        }

        /// <summary>
        /// Show note for cache
        /// </summary>
        private void ShowNote()
        {
            // Notes are looked up by cache code. Null means no note, and both the label and the
            // text are hidden.
            Note note = App.Notes[Geocache.Code];
            if (note != null)
            {
                txtNotes.Text = note.Text;
                lblNotes.Visibility = System.Windows.Visibility.Visible;
                txtNotes.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                txtNotes.Text = "";
                lblNotes.Visibility = System.Windows.Visibility.Collapsed;
                txtNotes.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Additional details were not loaded, so load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDetails_Click(object sender, RoutedEventArgs e)
        {
            // On-demand load for lite caches on basic accounts; GeocacheUpdateDone stops the
            // progress bar and hides this button.
            this.PerformanceProgressBar.IsIndeterminate = true;
            App.GeocachingManager.Update(Geocache, false);
        }

        /// <summary>
        /// Trigger complete update of cache
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GeocachingManager_GeocacheUpdateDone(object sender, GeocacheUpdateDoneEventArgs e)
        {
            // Clearing the description parts first forces FillDetail to re-split the updated
            // description instead of reusing the old parts.
            this.PerformanceProgressBar.IsIndeterminate = false;
            Geocache.DescriptionParts.Clear();
            FillDetail(Geocache);
            btnDetails.Visibility = Visibility.Collapsed;

            // If a favorite with the same name and position is a different object from the one
            // shown, it is replaced by a clone of the updated cache. In either case the favorites
            // are saved.
            MapWaypoint mapWaypointInFavorites = App.MapWaypointFavorites.Find(Geocache.Name, Geocache.Position);
            if (mapWaypointInFavorites != null)
            {
                if (mapWaypointInFavorites != Geocache)
                {
                    App.MapWaypointFavorites.Remove(mapWaypointInFavorites);
                    App.CloneAndAddAsFavoriteWaypoint(Geocache, true);
                }
                App.MapWaypointFavorites.Save();
            }
            // StageManager copies are rebuilt only when the cache is already held there.
            if (App.StageManager.Find(Geocache.Name, Geocache.Position) != null)
            {
                UpdateStageManager();
            }
            // If the map target is a different object with this cache's name, it is replaced by a
            // clone of the updated cache, so navigation uses the new data.
            if (App.MapProjection.View.TargetWayPoint != null && (App.MapProjection.View.TargetWayPoint != Geocache) &&
                App.MapProjection.View.TargetWayPoint.Name.Equals(Geocache.Name))
            {
                App.MapProjection.View.TargetWayPoint = Geocache.Clone();
            }
        }

        /// <summary>
        /// Trigger update of cache in stage manager
        /// </summary>
        protected void UpdateStageManager()
        {
            // Rebuilds the stage list from scratch: clear, add the cache's clone, then a clone of
            // each stage in list order, then save. StageManager entries therefore never share
            // objects with what this page shows.
            App.StageManager.Clear();
            App.StageManager.Add(Geocache.Clone());
            foreach (MapWaypoint station in Geocache.AdditionalWaypoints)
            {
                App.StageManager.Add(station.Clone());
            }
            App.StageManager.Save();
        }

        /// <summary>
        /// Add cache or station to favorites/stages
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AppBar_Add(object sender, EventArgs e)
        {
            // First makes the cache a favorite if it is not one already; on the summary tab that
            // is the whole action. On the stages tab it also picks a start position for the new
            // stage and opens the add page with this cache's code.
            CloneCacheForFavorite();
            if (Pivot.SelectedIndex == mIndexStages)
            {
                // Coming from the map, the observer position is used while the map is centered on
                // the observer, otherwise the map center. From elsewhere, the observer position is
                // always used.
                if (App.IsComeFromMap)
                {
                    if (App.MapProjection.View.ObserverCenterMap)
                    {
                        App.PositionForAddWaypoint = App.MapProjection.View.ObserverPosition;
                    }
                    else
                    {
                        App.PositionForAddWaypoint = App.MapProjection.View.MapWorldCenterPosition;
                    }
                }
                else
                {
                    App.PositionForAddWaypoint = App.MapProjection.View.ObserverPosition;
                }
                // A selected stage overrides both choices, so a new stage starts at the selected
                // stage's position.
                if (Geocache.AdditionalWaypoints.Current != null)
                {
                    App.PositionForAddWaypoint = Geocache.AdditionalWaypoints.Current.Position;
                }
                NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml?AsStationOf=" + Geocache.Code + "&NoTarget=true", UriKind.Relative));
            }
        }

        /// <summary>
        /// Navigate to target for GO!!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AppBar_Go(object sender, EventArgs e)
        {
            // When the trial check returns true, nothing happens.
            if (App.CheckTrialLimitation())
                return;

            // On the stages tab with a stage selected, that stage is the target; otherwise the
            // cache is. The clone is kept in mTargetWaypoint, because GoMenu_MenuSelected acts on
            // it later.
            if ((Pivot.SelectedIndex == mIndexStages) && (Geocache.AdditionalWaypoints.Count > 0) && (Geocache.AdditionalWaypoints.Current != null))
            {
                mTargetWaypoint = Geocache.AdditionalWaypoints.Current.Clone();
            }
            else
            {
                mTargetWaypoint = Geocache.Clone();
            }
            App.GoMenuFadeIn(GoMenu, mTargetWaypoint);
        }

        /// <summary>
        /// Do log
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AppBar_Log(object sender, EventArgs e)
        {
            // Logging needs a non-empty access token and the geocaching version. Without the
            // version a message is shown; with the version but no token, nothing happens.
            if ((App.GCLiveSettings.AccessToken.Length > 0) && App.IsGeocachingVersion)
            {
                // On the stages tab this opens the stage editor rather than the log page.
                if (Pivot.SelectedIndex == mIndexStages)
                {
                    EditStage();
                }
                else if (Pivot.SelectedIndex == mIndexLogs)
                {
                    // From the logs tab the log page opens on its log list first.
                    NavigationService.Navigate(new Uri("/Pages/PageGeocacheLog2.xaml?LogPageFirst=true", UriKind.Relative));
                }
                else
                {
                    NavigationService.Navigate(new Uri("/Pages/PageGeocacheLog2.xaml", UriKind.Relative));
                }
            }
            else if (!App.IsGeocachingVersion)
            {
                MessageBox.Show(AppResources.String_Feature_Geocaching_Version, AppResources.String_Info, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Search for friends how found this cache
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AppBar_FriendsFound(object sender, EventArgs e)
        {
            // Each run starts over at the first friend; TriggerFoundByUser resets the found count
            // at index 0.
            if (App.Friends.Count == 0)
            {
                MessageBox.Show(AppResources.String_No_Friends);           
            }
            else
            {
                FoundByUserIndex = 0;
                TriggerFoundByUser();
            }
        }

        /// <summary>
        /// Allow editing of description text
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AppBar_EditDescr(object sender, EventArgs e)
        {
            // Enters description edit mode; the back key leaves it through DoCancel.
            CacheListBoxDescr.IsHitTestVisible = true;
            ShowAppBar();
        }

        private void AppBar_WebBrowser(object sender, EventArgs e)
        {
            // The choice is stored on App, so it carries over to the next cache shown.
            App.ShowHTMLViewForDetails = !App.ShowHTMLViewForDetails;
            ShowHTMLViewForDetails();
        }

        private void ShowHTMLViewForDetails()
        {
            // The HTML view renders the raw long description; the text view shows the split parts.
            if (App.ShowHTMLViewForDetails)
            {
                CacheListBoxDescr.Visibility = Visibility.Collapsed;
                DescrWebBrowser.Visibility = Visibility.Visible;
                DescrWebBrowser.NavigateToString(Geocache.LongDescription);
            }
            else
            {
                DescrWebBrowser.Visibility = Visibility.Collapsed;
                CacheListBoxDescr.Visibility = Visibility.Visible;
                FillDescription(Geocache);
            }
            ShowAppBar();
        }

        /// <summary>
        /// Navigate to a page that shows downloaded pictures in a nice way
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuPictures_Click(object sender, EventArgs e)
        {
            // The gallery is limited to the geocaching version.
            if (App.IsGeocachingVersion)
            {
                NavigationService.Navigate(new Uri("/Pages/PageDetailGeocacheGallery.xaml", UriKind.Relative));
            }
            else
            {
                MessageBox.Show(AppResources.String_Feature_Geocaching_Version, AppResources.String_Info, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Open a web browser with the website of current geocache
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuViewOnline_Click(object sender, EventArgs e)
        {
            // Offline, the command does nothing; otherwise it opens the cache's web page, built
            // from its code, in the phone's browser.
            if (!NetworkInterface.GetIsNetworkAvailable())
                return;
            if (App.IsGeocachingVersion)
            {
                WebBrowserTask wbt = new WebBrowserTask();
                wbt.Uri = new Uri("http://coord.info/" + Geocache.Code);
                wbt.Show();
            }
            else
            {
                MessageBox.Show(AppResources.String_Feature_Geocaching_Version, AppResources.String_Info, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Update data of geocache
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuUpdate_Click(object sender, EventArgs e)
        {
            if ((App.GCLiveSettings.AccessToken.Length > 0) && App.IsGeocachingVersion)
            {
                // On the logs tab Update fetches more logs; elsewhere it starts a full update of
                // the cache, which GeocacheUpdateDone finishes.
                if (Pivot.SelectedIndex == mIndexLogs)
                {
                    MoreLogs();
                }
                else
                {
                    this.PerformanceProgressBar.IsIndeterminate = true;
                    App.GeocachingManager.Update(Geocache, true);
                }
            }
            else if (!App.IsGeocachingVersion)
            {
                MessageBox.Show(AppResources.String_Feature_Geocaching_Version, AppResources.String_Info, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Use menu at Go menu page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GoMenu_MenuSelected(object sender, GoMenuEventArgs e)
        {
            // Passes the target chosen in AppBar_Go, so the menu acts on the stage or cache
            // selected at that moment.
            App.GoMenuSelected(NavigationService, e, mTargetWaypoint, PerformanceProgressBar, Geocache);
        }

        /// <summary>
        /// Delete selected stage
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuDelete_Click(object sender, EventArgs e)
        {
            // The cache is made a favorite first, so the removal changes the favorite entry that
            // is then saved. CloneCacheForFavorite may swap Geocache for that entry and reselect
            // the stage with the same name.
            if ((Pivot.SelectedIndex == mIndexStages) && (Geocache.AdditionalWaypoints.Current != null))
            {
                CloneCacheForFavorite();
                MapWaypoint stage = App.StageManager.Find(Geocache.AdditionalWaypoints.Current.Name, Geocache.AdditionalWaypoints.Current.Position);
                // A stage that is the map's current target, matched by name, and is held in
                // StageManager cannot be deleted.
                if (App.MapProjection.View.TargetWayPoint != null &&
                    App.MapProjection.View.TargetWayPoint.Name.Equals(Geocache.AdditionalWaypoints.Current.Name)
                    && stage != null)
                {
                    MessageBox.Show(AppResources.String_Station_Is_Target_No_Delete);
                }
                else if (MessageBox.Show(AppResources.String_Want_Delete_Station,
                    AppResources.String_Delete_Station, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // The stage is removed from StageManager and its map image hidden only when
                    // StageManager holds it.
                    if (stage != null)
                    {
                        if (stage.Image != null)
                        {
                            stage.Image.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        App.StageManager.Remove(stage);
                        App.StageManager.Save();
                    }
                    // Current is cleared before the stage leaves the list, so no reference to the
                    // removed stage remains as the selection. The buttons are then rebuilt,
                    // leaving Delete disabled.
                    MapWaypoint aw = Geocache.AdditionalWaypoints.Current;
                    Geocache.AdditionalWaypoints.Current = null;
                    Geocache.AdditionalWaypoints.Remove(aw);
                    App.MapWaypointFavorites.Save();
                    mIndexLast = -1;
                    ShowAppBar();
                }
            }
        }

        /// <summary>
        /// Clone current cache and add to favorites/stages if necessary
        /// </summary>
        protected void CloneCacheForFavorite()
        {
            // Runs only for caches that are not favorites yet. The selected stage's name is kept
            // because, after cloning, Geocache becomes the favorites entry found by name, whose
            // stages are different objects. Current is restored by name, and the last match wins.
            bool isFavor = App.IsWaypointFavorite(Geocache);
            if (!isFavor)
            {
                string selectedStation = string.Empty;
                if (Geocache.AdditionalWaypoints.Current != null)
                {
                    selectedStation = Geocache.AdditionalWaypoints.Current.Name;
                }
                App.CloneAndAddAsFavoriteWaypoint(Geocache, false);
                // If cloning did not make the cache a favorite, Geocache stays as it was.
                if (App.IsWaypointFavorite(Geocache))
                {
                    Geocache = (GeocacheWayPoint)App.MapWaypointFavorites[Geocache.Name];
                    foreach (MapWaypoint waypoint in Geocache.AdditionalWaypoints)
                    {
                        if (waypoint.Name.Equals(selectedStation))
                        {
                            Geocache.AdditionalWaypoints.Current = waypoint;
                        }
                    }
                    this.IsFavorite.Visibility = Visibility.Visible;
                }
                // The buttons are rebuilt so Add disappears and Delete can become enabled.
                mIndexLast = -1;
                ShowAppBar();
            }
        }

        /// <summary>
        /// Selection of log entry changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CacheListBoxLogs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting a log opens its finder's user page; the finder's name is stored on App for
            // that page.
            if (CacheListBoxLogs.SelectedItem != null)
            {
                SelectedLog = (GeocacheLog)CacheListBoxLogs.SelectedItem;
                App.GCUsername = SelectedLog.Finder;
                NavigationService.Navigate(new Uri(string.Format("/Pages/PageGCUser.xaml?UserID={0}", SelectedLog.FinderID), UriKind.Relative));
                // Resetting the selection lets the same log be tapped again. The reset raises this
                // event once more with a null item, which the check ignores.
                CacheListBoxLogs.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Selection of stage changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CacheListBoxStations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tapping a stage makes it current and resets the selection so the same stage can be
            // tapped again. The buttons are rebuilt so Delete's enabled state follows the
            // selection.
            if (CacheListBoxStations.SelectedIndex >= 0)
            {
                MapWaypoint waypoint = (MapWaypoint)CacheListBoxStations.SelectedItem;
                Geocache.AdditionalWaypoints.Current = waypoint;
                CacheListBoxStations.SelectedIndex = -1;
                mIndexLast = -1;
                ShowAppBar();
            }
        }

        private void CacheListBoxStations_DoubleTap(object sender, GestureEventArgs e)
        {
            // Double tap opens the editor for the stage that the preceding tap made current.
            EditStage();
        }

        /// <summary>
        /// Show current stage for editing
        /// </summary>
        protected void EditStage()
        {
            // Needs a current stage. The cache is made a favorite first, so the editor changes the
            // saved copy.
            if (Geocache.AdditionalWaypoints.Current != null)
            {
                CloneCacheForFavorite();
                App.CurrentWaypointForDetail = Geocache.AdditionalWaypoints.Current;
                // When the stage is the map target by name, a flag is raised so the edit also
                // applies to the target.
                if ((App.MapProjection.View.TargetWayPoint != null) && Geocache.AdditionalWaypoints.Current.Name.Equals(App.MapProjection.View.TargetWayPoint.Name))
                    App.IsWayPointEditDetailsAlsoForTarget = true;
                // This flag makes Loaded rebuild StageManager and save favorites on return.
                App.IsWayPointEdited = true;
                NavigationService.Navigate(new Uri("/Pages/PageDetailNormal.xaml?IsStage=true", UriKind.Relative));
            }
        }

        /// <summary>
        /// Selection of trackable changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CacheListBoxTrackables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected trackable is stored both on the cache list and on App before its page
            // opens; the selection reset allows tapping it again.
            if (CacheListBoxTrackables.SelectedIndex >= 0)
            {
                GCTrackable trackable = (GCTrackable)CacheListBoxTrackables.SelectedItem;
                App.TrackablesCache.Current = trackable;
                CacheListBoxTrackables.SelectedIndex = -1;
                App.TrackableCurrent = trackable;
                NavigationService.Navigate(new Uri("/Pages/PageTrackable.xaml", UriKind.Relative));
            }
        }

        private void TrackablesCache_LoadDone(object sender, EventArgs e)
        {
            // Marks trackables as loaded even when none came back, so the tab does not reload; the
            // "no trackables" text shows when the list is empty.
            mTrkDone = true;
            this.PerformanceProgressBar.IsIndeterminate = false;
            textNoTrackables.Visibility = App.TrackablesCache.Count > 0 ? Visibility.Collapsed : Visibility.Visible; 
        }

        private void Image_Tap(object sender, GestureEventArgs e)
        {
            // Tapping an attribute image opens the attributes page.
            NavigationService.Navigate(new Uri("/Pages/PageGCAttributes.xaml", UriKind.Relative));
        }

        private void MoreLogs_Tap(object sender, GestureEventArgs e)
        {
            MoreLogs();
        }

        private void MoreLogs()
        {
            // Each call raises the log limit by 10, capped at 30. From 20 it goes to 30 and the
            // progress bar spins; from 30 it would be 40, so it is set back to 30 and a message
            // shows. The update request is sent in both cases.
            App.GeocachingManager.MaxLogsResults += 10;
            if (App.GeocachingManager.MaxLogsResults > 30)
            {
                App.GeocachingManager.MaxLogsResults = 30;
                MessageBox.Show(AppResources.String_Max_Logs, AppResources.String_Info, MessageBoxButton.OK);
            }
            else
            {
                this.PerformanceProgressBar.IsIndeterminate = true;
            }
            App.GeocachingManager.Update(Geocache, true);
        }

        private void txtNotes_DoubleTap(object sender, GestureEventArgs e)
        {
            // Double-tapping the note opens the log page.
            NavigationService.Navigate(new Uri("/Pages/PageGeocacheLog2.xaml", UriKind.Relative));
        }

        private void LogText_DoubleTap(object sender, GestureEventArgs e)
        {
        }

        private void LogText_DoubleTap_1(object sender, GestureEventArgs e)
        {
            // Enters edit mode. Handled stays false so other handlers further up still receive the
            // gesture.
            CacheListBoxDescr.IsHitTestVisible = true;
            e.Handled = false;
        }

        private void LogText_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the text ends edit mode and rebuilds the buttons.
            CacheListBoxDescr.IsHitTestVisible = false;
            ShowAppBar();
        }

        private void GCLatLon_Tap(object sender, GestureEventArgs e)
        {
            // Selects the whole coordinate text so it can be copied in one step.
            GCLatLon.SelectAll();
        }

        private void LogText_Tap(object sender, GestureEventArgs e)
        {
            // A single tap on description text also enters edit mode and lets the gesture
            // continue.
            CacheListBoxDescr.IsHitTestVisible = true;
            e.Handled = false;
        }

        private void GCCode_Tap(object sender, GestureEventArgs e)
        {
            // Selects the whole cache code so it can be copied.
            GCCode.SelectAll();
        }

        private void CacheListBoxDescr_DoubleTap(object sender, GestureEventArgs e)
        {
            // Double tap on the description list enters edit mode without stopping the gesture.
            CacheListBoxDescr.IsHitTestVisible = true;
            e.Handled = false;
        }

        private void stackPanelLogs_DoubleTap(object sender, GestureEventArgs e)
        {
            // Double tap on the logs panel sets the same description edit flag.
            CacheListBoxDescr.IsHitTestVisible = true;
            e.Handled = false;
        }

        private void EnableDescrEdit_Click(object sender, RoutedEventArgs e)
        {
            // Enters edit mode from the button.
            CacheListBoxDescr.IsHitTestVisible = true;
        }

        private void LogOwner_Tap(object sender, GestureEventArgs e)
        {
        }

        private void GCOwner_Tap(object sender, GestureEventArgs e)
        {
            long id = Geocache.OwnerID;
        }

        private void Image_Tap_1(object sender, GestureEventArgs e)
        {
        }
    }
}
