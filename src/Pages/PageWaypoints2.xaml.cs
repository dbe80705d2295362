/*
 * Shows a three-tab page: favourite waypoints (pivot 0), waypoints read from the active GPX file
 * (pivot 1) and the GPX files kept in isolated storage (pivot 2). All data lives in shared App
 * members. The page binds its list boxes to those members and reacts to load and update events
 * from the shared waypoint manager and route loader. ShowAppBarEnableStates rebuilds the
 * application bar whenever the pivot changes and refreshes enabled states after every selection or
 * data change. Later code finds bar entries by position, so the order of the Add calls there
 * matters. List taps pass through HandleMultiSelection, which either sets a collection's Current
 * or toggles IsSelected, and delete and export work on whichever of the two applies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using MyTrax.Controls;
using MyTrax.Model;
using MyTrax.Model.Route;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Controls;
using RestSharp;
using MyTrax.Model.WayPoint;
using MyTrax.Model.Dropbox;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint.POI;
using MyTrax.Model.GPX;


namespace MyTrax.Pages
{
    public partial class PageWaypoints2 : PhoneApplicationPage
    {

        #region Attributes
        /// <summary>
        /// Passed as the force flag in UpdateBoundingBox and then cleared. It starts true so the
        /// first load forces an update, and activating a file or opening the filter page sets it
        /// again.
        /// </summary>
        protected bool mForceUpdate = true;

        /// <summary>
        /// True while the sort panel is visible. The sort button toggles it, and a pivot change,
        /// the back key or a sort choice clears it.
        /// </summary>
        protected bool mSortByOpen = false;
        /// <summary>
        /// Only a manipulation on the SortBy control sets this, so SortBy_SelectionChanged ignores
        /// SelectedIndex assignments made in code (in Loaded and ShowSortBy) and acts only on a
        /// user's choice.
        /// </summary>
        protected bool mSortByChanged = false;

        /// <summary>
        /// Pivot positions that the bar builder, delete, export, details and Go handlers compare
        /// against Pivot.SelectedIndex.
        /// </summary>
        protected int mIndexFavorites = 0;
        protected int mIndexWaypoints = 1;
        protected int mIndexFiles = 2;

        protected int mAddedCaches;
        protected List<GeocacheWayPoint> mImportCaches = new List<GeocacheWayPoint>();

        /// <summary>
        /// Pivot index the bar was last built for. It starts at -1, which matches no tab index, so
        /// the first ShowAppBarEnableStates call for tab 0, 1 or 2 builds the bar.
        /// </summary>
        protected int mAppBarLastPivot = -1;

        /// <summary>
        /// When true, taps in the favourites or waypoints list toggle IsSelected instead of setting
        /// Current, and delete and export act on the selected items.
        /// </summary>
        protected bool mSelectMultiMode = false;
        /// <summary>
        /// HandleMultiSelection sets these when the first or last row is tapped in a list of more
        /// than three entries, and clears both on a middle-row tap. While both are set, a further
        /// tap on the first or last row in selection mode selects or deselects everything.
        /// </summary>
        protected bool mFirstSelected = false;
        protected bool mLastSelected = false;

        // Sort By attributes
        protected List<SortByMenuItem> SortMethods = new List<SortByMenuItem>();
        /// <summary>
        /// The two maps hold the same four pairs in opposite directions and must stay in step with
        /// the order of SortMethods, because SortBy.SelectedIndex is the position in that list.
        /// </summary>
        private Dictionary<WayPointSortMethod, int> Method2Index = new Dictionary<WayPointSortMethod, int>();
        private Dictionary<int, WayPointSortMethod> Index2Method = new Dictionary<int, WayPointSortMethod>();

        #endregion

        #region Constructor
        /// <summary>
        /// Fills the sort choices in the order Distance, Name, Difficulty, Terrain, giving
        /// positions 0 to 3, which the two dictionaries mirror.
        /// </summary>
        public PageWaypoints2()
        {
            InitializeComponent();
            App.AppBarRenameLabels(this.ApplicationBar);
            SortMethods.Add(new SortByMenuItem(AppResources.String_Distance));
            SortMethods.Add(new SortByMenuItem(AppResources.String_Name));
            SortMethods.Add(new SortByMenuItem(AppResources.String_Difficulty));
            SortMethods.Add(new SortByMenuItem(AppResources.String_Terrain));
            Method2Index.Add(WayPointSortMethod.Distance, 0);
            Method2Index.Add(WayPointSortMethod.Name, 1);
            Method2Index.Add(WayPointSortMethod.Difficulty, 2);
            Method2Index.Add(WayPointSortMethod.Terrain, 3);
            Index2Method.Add(0, WayPointSortMethod.Distance);
            Index2Method.Add(1, WayPointSortMethod.Name);
            Index2Method.Add(2, WayPointSortMethod.Difficulty);
            Index2Method.Add(3, WayPointSortMethod.Terrain);
        }
        #endregion

        #region Event Handler
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Each subscription here is removed in PhoneApplicationPage_Unloaded. The managers are
            // shared App objects, so a missing removal would keep calling into a page that is no
            // longer shown.
            App.LocalFileWayPointManager.LoadStart += new EventHandler<EventArgs>(LocalFileWayPointManager_LoadStart);
            App.LocalFileWayPointManager.LoadDone += new EventHandler<EventArgs>(LocalFileWayPointManager_LoadDone);
            App.LocalFileWayPointManager.UpdateDone += new EventHandler<EventArgs>(LocalFileWayPointManager_UpdateDone);

            App.RouteManager.Loader.RouteLoaded += new EventHandler<RouteLoadedEventArgs>(Loader_RouteLoaded);

            // Uses mForceUpdate, so the first load and a return from the filter page force the
            // manager to update.
            UpdateBoundingBox();

            WPListBox.DataContext = App.LocalFileWayPointManager;
            ImportListBox.DataContext = App.DropboxLocalFiles;
            SortBy.DataContext = SortMethods;
            // Initially shows the waypoint-list sort settings. A SortMethod outside the four
            // mapped values would throw KeyNotFoundException from the dictionary indexer.
            SortBy.SelectedIndex = Method2Index[App.WayPointSort.SortMethod];
            SortDescend.IsChecked = App.WayPointSort.IsDescend;
            // Select current list item
            int k = 0;
            // Selects the row whose file name matches the active GPX path. There is no break, so
            // if names repeat the last match wins. Setting SelectedIndex raises
            // ImportListBox_SelectionChanged, which also makes that item
            // DropboxLocalFiles.Current.
            foreach (DropboxItem dbitem in App.DropboxLocalFiles)
            {
                if (dbitem.FileName.Equals(App.LocalFileWayPointManager.GPXFilePath))
                {
                    ImportListBox.SelectedIndex = k;
                }
                k++;
            }

            // Distances in the favourites list are measured from this point: the map centre when
            // the user came from the map, otherwise the observer's position.
            // LocalFileWayPointManager_UpdateDone makes the same choice for the waypoint list.
            if (App.IsComeFromMap)
            {
                App.MapWaypointFavorites.CenterPosition.Set(App.MapProjection.View.MapWorldCenterPosition);
            }
            else
            {
                App.MapWaypointFavorites.CenterPosition.Set(App.MapProjection.View.ObserverPosition);
            }

            // ShowDeletionMode renames the last menu item, so it must run after
            // ShowAppBarEnableStates has built the bar for the current pivot.
            ListFavorites();
            ShowAppBarEnableStates();
            ShowDeletionMode(mSelectMultiMode);
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate for the same method on the same instance compares equal to the one
            // added, so these removals detach the handlers added in Loaded.
            App.LocalFileWayPointManager.LoadStart -= new EventHandler<EventArgs>(LocalFileWayPointManager_LoadStart);
            App.LocalFileWayPointManager.LoadDone -= new EventHandler<EventArgs>(LocalFileWayPointManager_LoadDone);
            App.LocalFileWayPointManager.UpdateDone -= new EventHandler<EventArgs>(LocalFileWayPointManager_UpdateDone);

            App.RouteManager.Loader.RouteLoaded -= new EventHandler<RouteLoadedEventArgs>(Loader_RouteLoaded);
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            // Cancelling the system back lets DoCancel first close the sort panel, selection mode
            // or Go menu, and navigate back only when none is open.
            e.Cancel = true;
            DoCancel();
        }

        #endregion

        #region WayPoint List
        /// <summary>
        /// Recomputes distance texts in the chosen units from the CenterPosition set in Loaded,
        /// sorts by the favourites' own sort settings, and then binds the list.
        /// </summary>
        protected void ListFavorites()
        {
            App.MapWaypointFavorites.EnglishUnits = App.MapOptions.MeasurementsEnglish;
            App.MapWaypointFavorites.CalcDistanceText();

            App.MapWaypointFavorites.ApplyWayPointSort(App.FavoriteWayPointSort);

            FavListBox.DataContext = App.MapWaypointFavorites;
        }
        #endregion

        #region Event handling for WP manager
        /// <summary>
        /// Runs when the manager finishes loading. It calls Update with a new, default BoundingBox
        /// and forces it, then shows either the list or the "no waypoints" canvas depending on
        /// whether Count is zero.
        /// </summary>
        private void LocalFileWayPointManager_LoadDone(object sender, EventArgs e)
        {
            BoundingBox b = new BoundingBox();
            App.LocalFileWayPointManager.Update(b, true);

            PerformanceProgressBar.IsIndeterminate = false;
            CanvasNoWaypoints.Visibility = App.LocalFileWayPointManager.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            CanvasLoading.Visibility = Visibility.Collapsed;
            WPListBox.Visibility = App.LocalFileWayPointManager.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

            ShowAppBarEnableStates();
        }

        /// <summary>
        /// Hides the list and the empty canvas and shows the loading canvas with a running progress
        /// bar until LoadDone.
        /// </summary>
        private void LocalFileWayPointManager_LoadStart(object sender, EventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = true;
            WPListBox.Visibility = Visibility.Collapsed;
            CanvasNoWaypoints.Visibility = Visibility.Collapsed;
            CanvasLoading.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Recentres on the same position choice as Loaded, recalculates distance texts and applies
        /// the waypoint-list sort. It then shows the list or the empty canvas for the new Count.
        /// </summary>
        private void LocalFileWayPointManager_UpdateDone(object sender, EventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = true;
            App.LocalFileWayPointManager.CenterPosition.Set(
                  App.IsComeFromMap ? App.MapProjection.View.MapWorldCenterPosition : App.MapProjection.View.ObserverPosition);
            App.LocalFileWayPointManager.EnglishUnits = App.MapOptions.MeasurementsEnglish;
            App.LocalFileWayPointManager.CalcDistanceText();

            App.LocalFileWayPointManager.ApplyWayPointSort(App.WayPointSort);

            CanvasNoWaypoints.Visibility = App.LocalFileWayPointManager.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            WPListBox.Visibility = App.LocalFileWayPointManager.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            PerformanceProgressBar.IsIndeterminate = false;
        }
        #endregion

        #region Event handling for Route manager
        /// <summary>
        /// Called when a route started from the Go menu through App.GoMenuSelectedForRoute has
        /// loaded. From the map it goes through DoCancel, which only navigates back if no panel,
        /// selection mode or Go menu is open. Otherwise it opens the track details page with the
        /// route shown.
        /// </summary>
        private void Loader_RouteLoaded(object sender, RouteLoadedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            if (App.IsComeFromMap)
            {
                DoCancel();
            }
            else
            {
                NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?ShowRoute=true", UriKind.Relative));
            }
        }
        #endregion

        // Selection events
        #region Selection

        private void ImportListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // HandleMultiSelection is not used here, and SelectedIndex is not reset, so the row
            // stays highlighted. A -1 change from deselection is ignored.
            if (ImportListBox.SelectedIndex != -1)
            {
                DropboxItem dbitem = (DropboxItem)ImportListBox.SelectedItem;

                // Current is what the Activate, Delete and Export actions read through
                // ImportListBox.SelectedItem, and the bar refresh enables Activate once a row is
                // selected.
                App.DropboxLocalFiles.Current = dbitem;

                ShowAppBarEnableStates();
            }
        }

        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Closes the sort panel without applying a sort, and ends selection mode for both
            // lists (all is true), before the bar is rebuilt for the new tab.
            if (mSortByOpen)
            {
                mSortByOpen = false;
                ShowSortBy(mSortByOpen, false);
            }
            if (mSelectMultiMode)
            {
                MultiSelectModeOff(true);
            }
            ShowAppBarEnableStates();
        }
        #endregion

        #region Appbar events
        private void AppBar_Add(object sender, EventArgs e)
        {
            // Trial mode allows at most five favourites. At a count of 5 or more the message is
            // shown and nothing opens.
            if (App.IsTrialMode && App.MapWaypointFavorites.Count >= 5)
            {
                MessageBox.Show(AppResources.String_Trial_Favorites_Limit, AppResources.String_Trial_Mode, MessageBoxButton.OK);
                return;
            }
            // Cleared before opening the add page so that page gets no preset position from this
            // path.
            App.PositionForAddWaypoint = null;
            NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml", UriKind.Relative));
        }

        private void AppBar_Sort(object sender, EventArgs e)
        {
            // Sort is offered only on the two waypoint tabs. Closing the panel with this button
            // passes apply = false, so only a choice in SortBy or SortDescend re-sorts the list.
            if (Pivot.SelectedIndex == mIndexWaypoints ||
                Pivot.SelectedIndex == mIndexFavorites)
            {
                mSortByOpen = !mSortByOpen;
                ShowSortBy(mSortByOpen, false);
            }
        }

        private void AppBar_Download(object sender, EventArgs e)
        {
            // Checks the network again at click time, because the button's enabled state is set
            // only when the Files bar is built.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                NavigationService.Navigate(new Uri("/Pages/PageSelectImport2.xaml", UriKind.Relative));
            }
            else
            {
                MessageBox.Show(AppResources.String_No_Internet, AppResources.String_Hint, MessageBoxButton.OK);
            }
        }

        private void AppBar_Info(object sender, EventArgs e)
        {
            // ShowDetails returns at once when the Current of the active tab is null.
            if (Pivot.SelectedIndex == mIndexFavorites)
            {
                ShowDetails(App.MapWaypointFavorites.Current);
            }
            else if (Pivot.SelectedIndex == mIndexWaypoints)
            {
                ShowDetails(App.LocalFileWayPointManager.Current);
            }
        }


        // Activates an imported GPX file
        private void AppBar_Activate(object sender, EventArgs e)
        {
            if (ImportListBox.SelectedIndex != -1)
            {
                DropboxItem dbitem = (DropboxItem)ImportListBox.SelectedItem;

                // Enables the waypoint manager, points it at the chosen file and forces an update
                // so the new file's waypoints replace the old ones.
                App.LocalFileWayPointManager.IsEnabled = true;
                App.LocalFileWayPointManager.GPXFilePath = dbitem.FileName;
                mForceUpdate = true;
                UpdateBoundingBox();
                MessageBox.Show(string.Format(AppResources.String_Activated_waypoints, dbitem.FileName), AppResources.String_Hint, MessageBoxButton.OK);
            }
        }

        private void AppBar_Go(object sender, EventArgs e)
        {
            if (Pivot.SelectedIndex == mIndexWaypoints)
            {
                // Opens the Go menu for the current item of the active tab, and
                // GoMenu_MenuSelected handles the choice.
                App.GoMenuFadeIn(GoMenu, App.LocalFileWayPointManager.Current);
            }
            else if (Pivot.SelectedIndex == mIndexFavorites)
            {
                App.GoMenuFadeIn(GoMenu, App.MapWaypointFavorites.Current);
            }
        }
        #endregion

        #region Menu events
        private void menuOptions_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageWaypointsOptions.xaml", UriKind.Relative));
        }

        private void menuFilter_Click(object sender, EventArgs e)
        {
            // Set before leaving so that PhoneApplicationPage_Loaded forces the waypoint update
            // when this page is shown again after filtering.
            mForceUpdate = true;
            NavigationService.Navigate(new Uri("/Pages/PageFilter.xaml", UriKind.Relative));
        }

        private void menuDelete_Click(object sender, EventArgs e)
        {
            // Deletion differs by tab: favourites support both selection mode and a single current
            // item, and the Files tab deletes the selected file. The waypoints tab does not add
            // this menu item.
            if (Pivot.SelectedIndex == mIndexFavorites)
            {
                if (mSelectMultiMode)
                {
                    // multi mode
                    if (MessageBox.Show(AppResources.String_Want_delete_waypoints, AppResources.String_Delete, MessageBoxButton.OKCancel)
                               == MessageBoxResult.OK)
                    {
                        // Selected favourites are gathered into their own list first, so the
                        // removals below do not happen while the favourites collection is being
                        // enumerated.
                        List<MapWaypoint> deletewps = new List<MapWaypoint>();
                        foreach (MapWaypoint wp in App.MapWaypointFavorites)
                        {
                            if (wp.IsSelected)
                            {
                                deletewps.Add(wp);
                            }
                        }

                        // Current is cleared when it is among the deleted items so it never points
                        // at a removed favourite.
                        if (deletewps.Contains(App.MapWaypointFavorites.Current))
                        {
                            App.MapWaypointFavorites.Current = null;
                        }

                        // One question about notes covers all selected geocaches: the scan stops
                        // at the first exact GeocacheWayPoint that has a note. Subclasses are not
                        // matched because the test compares GetType() for equality.
                        bool hasnote = false;
                        foreach (MapWaypoint wp in deletewps)
                        {
                            if (wp.GetType() == typeof(GeocacheWayPoint))
                            {
                                GeocacheWayPoint gwp = (GeocacheWayPoint)wp;
                                if (App.Notes[gwp.Code] != null)
                                {
                                    hasnote = true;
                                    break;
                                }
                            }

                        }
                        bool deletenote = false;
                        if (hasnote)
                        {
                            if (MessageBox.Show(AppResources.String_Want_delete_note_too, AppResources.String_Delete, MessageBoxButton.OKCancel)
                                      == MessageBoxResult.OK)
                            {
                                deletenote = true;
                            }
                        }

                        // Notes are removed only if the user agreed above. Every selected
                        // favourite is removed either way, and notes are saved only when some were
                        // deleted.
                        foreach (MapWaypoint wp in deletewps)
                        {
                            if (deletenote && wp.GetType() == typeof(GeocacheWayPoint))
                            {
                                GeocacheWayPoint gwp = (GeocacheWayPoint)wp;
                                if (App.Notes[gwp.Code] != null)
                                {
                                    App.Notes.Remove(App.Notes[gwp.Code]);
                                }
                            }
                            App.MapWaypointFavorites.Remove(wp);
                        }
                        if (deletenote)
                        {
                            App.Notes.Save();
                        }
                        App.MapWaypointFavorites.Save();

                        ShowAppBarEnableStates();
                    }
                    else
                    {
                        // On Cancel nothing is removed, and the selection marks are cleared
                        // instead.
                        App.MapWaypointFavorites.DeselectAll();
                    }

                    // Selection mode ends after either answer. The flag and menu text are reset
                    // here directly rather than through MultiSelectModeOff.
                    mSelectMultiMode = false;
                    ShowDeletionMode(mSelectMultiMode);

                    MapWaypoint resetWP = App.MapWaypointFavorites.Current;
                }
                else
                {
                    DeleteWayPoint();
                }
            }
            else
            {
                if (Pivot.SelectedIndex == mIndexFiles)
                {
                    if (ImportListBox.SelectedIndex != -1)
                    {
                        try
                        {
                            // Asks a second time when the chosen file is the active waypoint
                            // source. Cancel at either question leaves everything unchanged.
                            if (MessageBox.Show(AppResources.String_Want_delete_file, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                            {
                                return;
                            }
                            DropboxItem dbitem = (DropboxItem)ImportListBox.SelectedItem;

                            if (App.LocalFileWayPointManager.GPXFilePath.Equals(dbitem.FileName))
                            {
                                if (MessageBox.Show(AppResources.String_Want_delete_active_file, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                                {
                                    return;
                                }
                            }

                            // GPX files sit in the "gpx" folder of isolated storage. A missing
                            // file is skipped, so only the list entry is removed.
                            using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                string filename = "gpx\\" + dbitem.FileName;
                                if (appStorage.FileExists(filename))
                                {
                                    appStorage.DeleteFile(filename);
                                }
                            }

                            // Current is cleared before the item is removed, and the file list is
                            // written back to gpx_local_files.xml so the deletion persists.
                            App.DropboxLocalFiles.Current = null;
                            App.DropboxLocalFiles.Remove(dbitem);
                            App.DropboxLocalFiles.Save("gpx_local_files.xml");

                            // When the deleted file was the active source, the manager's path is
                            // emptied and its Current cleared, so no waypoint from the deleted
                            // file stays current.
                            if (App.LocalFileWayPointManager.GPXFilePath.Equals(dbitem.FileName))
                            {
                                App.LocalFileWayPointManager.GPXFilePath = string.Empty;
                                App.LocalFileWayPointManager.Current = null;
                            }

                            ShowAppBarEnableStates();

                        }
                        catch (Exception)
                        {
                            // do nothing
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the current favourite after confirmation, and does nothing when there is none. A
        /// note is offered for deletion only for an exact GeocacheWayPoint whose code has one, and
        /// that note is saved at once.
        /// </summary>
        private void DeleteWayPoint()
        {
            if (App.MapWaypointFavorites.Current != null &&
                MessageBox.Show(AppResources.String_Want_delete_favorite, AppResources.String_Delete, MessageBoxButton.OKCancel)
                == MessageBoxResult.OK)
            {
                MapWaypoint wp = App.MapWaypointFavorites.Current;
                if (wp.GetType() == typeof(GeocacheWayPoint))
                {
                    GeocacheWayPoint gwp = (GeocacheWayPoint)wp;
                    if (App.Notes[gwp.Code] != null)
                    {
                        if (MessageBox.Show(AppResources.String_Want_delete_note_too, AppResources.String_Delete, MessageBoxButton.OKCancel)
                                  == MessageBoxResult.OK)
                        {
                            App.Notes.Remove(App.Notes[gwp.Code]);
                            App.Notes.Save();
                        }
                    }
                }
                // Current is cleared before the removal, matching the multi-delete path.
                App.MapWaypointFavorites.Current = null;
                App.MapWaypointFavorites.Remove(wp);
                App.MapWaypointFavorites.Save();

                ShowAppBarEnableStates();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Passes a new default BoundingBox with the pending force flag, then clears the flag so
        /// later calls do not force again until something sets it.
        /// </summary>
        protected void UpdateBoundingBox()
        {
            BoundingBox b = new BoundingBox();
            App.LocalFileWayPointManager.Update(b, mForceUpdate);
            mForceUpdate = false;
        }

        /// <summary>
        /// Picks a detail page by the waypoint's exact runtime type. Any type not listed, including
        /// subclasses of the listed ones, opens nothing.
        /// </summary>
        protected void ShowDetails(MapWaypoint wp)
        {
            if (wp == null)
            {
                return;
            }
            // Clearing the flag keeps a return from a detail page from forcing the waypoint
            // manager to update.
            mForceUpdate = false;
            if (wp.GetType() == typeof(MapWaypoint) || wp.GetType() == typeof(TrackWayPoint))
            {
                App.CurrentWaypointForDetail = wp;
                // Only favourites open editable. Waypoints from the GPX file open with
                // ReadOnly=true.
                if (Pivot.SelectedIndex == mIndexFavorites)
                {
                    App.IsWayPointEditDetailsAlsoForTarget = false;
                    // Marks the edit as also applying to the map target when that target has the
                    // same name and lies within 0.000001 of this favourite by Position.Distance.
                    if (App.MapProjection.View.TargetWayPoint != null &&
                        wp.Name.Equals(App.MapProjection.View.TargetWayPoint.Name) &&
                        wp.Position.Distance(App.MapProjection.View.TargetWayPoint.Position) < 0.000001)
                    {
                        App.IsWayPointEditDetailsAlsoForTarget = true;
                    }
                    NavigationService.Navigate(new Uri("/Pages/PageDetailNormal.xaml", UriKind.Relative));
                }
                else
                {
                    NavigationService.Navigate(new Uri("/Pages/PageDetailNormal.xaml?ReadOnly=true", UriKind.Relative));
                }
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
            else if (wp.GetType() == typeof(POIWaypoint))
            {
                App.CurrentWaypointForDetail = wp;
                NavigationService.Navigate(new Uri("/Pages/PageDetailPOI.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// Works in two steps. The bar is cleared and rebuilt only when the pivot differs from
        /// mAppBarLastPivot, but enabled states and the pivot title are refreshed on every call.
        /// The positional indexes below depend on the exact order of the Add calls in each branch.
        /// </summary>
        protected void ShowAppBarEnableStates()
        {
            if (Pivot.SelectedIndex != mAppBarLastPivot)
            {
                ApplicationBar.Buttons.Clear();
                ApplicationBar.MenuItems.Clear();
                ApplicationBar.Mode = ApplicationBarMode.Default;
            }

            if (Pivot.SelectedIndex == mIndexFavorites)
            {
                // Favourites layout: buttons 0 Add, 1 Sort, 2 Details, 3 Go; menu 0 Delete, 1
                // Filter, 2 Update all (geocaching version only), then Export and Select multiple.
                // Select multiple is always last, which ShowDeletionMode relies on.
                if (Pivot.SelectedIndex != mAppBarLastPivot)
                {
                    ApplicationBarIconButton button = new ApplicationBarIconButton(new Uri("/Images/appbar.add2.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Add;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Add);

                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.sort.order.png", UriKind.Relative));
                    button.Text = AppResources.String_Sort_by;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Sort);

                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.info2.png", UriKind.Relative));
                    button.Text = AppResources.String_Details;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Info);

                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.go.png", UriKind.Relative));
                    button.Text = AppResources.String_Go;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Go);

                    ApplicationBarMenuItem item = new ApplicationBarMenuItem();
                    item.Text = AppResources.String_Menu_Delete;
                    ApplicationBar.MenuItems.Add(item);
                    item.Click += new EventHandler(menuDelete_Click);

                    item = new ApplicationBarMenuItem();
                    item.Text = AppResources.String_Menu_Filter;
                    item.IsEnabled = true;
                    ApplicationBar.MenuItems.Add(item);
                    item.Click += new EventHandler(menuFilter_Click);

                    if (App.IsGeocachingVersion)
                    {
                        item = new ApplicationBarMenuItem();
                        item.Text = AppResources.String_Menu_Update_all;
                        ApplicationBar.MenuItems.Add(item);
                        item.Click += new EventHandler(menuUpdateAll_Click);
                    }

                    item = new ApplicationBarMenuItem();
                    item.Text = AppResources.String_Menu_export_gpx;
                    ApplicationBar.MenuItems.Add(item);
                    item.Click += new EventHandler(menuExport_Click);

                    item = new ApplicationBarMenuItem();
                    item.Text = AppResources.String_Select_multiple;
                    ApplicationBar.MenuItems.Add(item);
                    item.Click += new EventHandler(menuDeleteMulti_Click);
                }

                ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = App.MapWaypointFavorites.Current != null;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).IsEnabled = App.MapWaypointFavorites.Current != null;

                // Without the update menu item the following items move up by one
                int offset = App.IsGeocachingVersion ? 0 : 1;
                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[0]).IsEnabled = App.MapWaypointFavorites.Current != null || mSelectMultiMode;
                // With Update all present, Export is at 3 and Select multiple at 4. Without it,
                // offset is 1, so they are at 2 and 3. Details and Go need a current favourite.
                // Delete needs one or selection mode. Update all and Export need a network and at
                // least one favourite. Select multiple needs at least two favourites.
                if (App.IsGeocachingVersion)
                {
                    ((ApplicationBarMenuItem)ApplicationBar.MenuItems[2]).IsEnabled = NetworkInterface.GetIsNetworkAvailable() && App.MapWaypointFavorites.Count > 0;
                }
                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[3 - offset]).IsEnabled = NetworkInterface.GetIsNetworkAvailable() && App.MapWaypointFavorites.Count > 0;
                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[4 - offset]).IsEnabled = App.MapWaypointFavorites.Count > 1;

                // For example, seven favourites give the title "Favorites (7)" using the localised
                // word.
                Pivot.Title = string.Format(AppResources.String_Favorites + " ({0})", App.MapWaypointFavorites.Count);
            }
            else if (Pivot.SelectedIndex == mIndexWaypoints)
            {
                // Waypoints layout: buttons 0 Sort, 1 Details, 2 Go; menu 0 Filter, 1 Export, 2
                // Select multiple. The refresh below enables Details and Go only with a current
                // waypoint, Export only with a network and at least one waypoint, and Select
                // multiple only with at least two.
                if (Pivot.SelectedIndex != mAppBarLastPivot)
                {
                    ApplicationBarIconButton button = new ApplicationBarIconButton(new Uri("/Images/appbar.sort.order.png", UriKind.Relative));
                    button.Text = AppResources.String_Sort_by;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Sort);

                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.info2.png", UriKind.Relative));
                    button.Text = AppResources.String_Details;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Info);

                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.go.png", UriKind.Relative));
                    button.Text = AppResources.String_Go;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Go);

                    ApplicationBarMenuItem item = new ApplicationBarMenuItem();
                    item.Text = AppResources.String_Menu_Filter;
                    item.IsEnabled = true;
                    ApplicationBar.MenuItems.Add(item);
                    item.Click += new EventHandler(menuFilter_Click);

                    item = new ApplicationBarMenuItem();
                    item.Text = AppResources.String_Menu_export_gpx;
                    ApplicationBar.MenuItems.Add(item);
                    item.Click += new EventHandler(menuExport_Click);

                    item = new ApplicationBarMenuItem();
                    item.Text = AppResources.String_Select_multiple;
                    ApplicationBar.MenuItems.Add(item);
                    item.Click += new EventHandler(menuDeleteMulti_Click);
                }

                ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = App.LocalFileWayPointManager.Current != null;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = App.LocalFileWayPointManager.Current != null;
                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[1]).IsEnabled = NetworkInterface.GetIsNetworkAvailable() && App.LocalFileWayPointManager.Count > 0;
                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[2]).IsEnabled = App.LocalFileWayPointManager.Count > 1;

                // Shows the count the manager currently lists against GetAllItemCount, for example
                // "(12/40)".
                Pivot.Title = string.Format(AppResources.String_Waypoints + " ({0}/{1})", App.LocalFileWayPointManager.Count, App.LocalFileWayPointManager.GetAllItemCount());
            }
            else if (Pivot.SelectedIndex == mIndexFiles)
            {
                // Files layout: buttons 0 Download, 1 Activate; menu 0 Delete, 1 Export. Activate
                // is refreshed on each call and is enabled only while a file row is selected.
                if (Pivot.SelectedIndex != mAppBarLastPivot)
                {
                    ApplicationBarIconButton button = new ApplicationBarIconButton(new Uri("/Images/appbar.download.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Download;
                    // Network state is read only when the bar is built, so AppBar_Download checks
                    // it again.
                    button.IsEnabled = NetworkInterface.GetIsNetworkAvailable();
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Download);

                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.check2.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Activate;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Activate);

                    ApplicationBarMenuItem item = new ApplicationBarMenuItem();
                    item.Text = AppResources.String_Menu_Delete;
                    ApplicationBar.MenuItems.Add(item);
                    item.Click += new EventHandler(menuDelete_Click);

                    item = new ApplicationBarMenuItem();
                    item.Text = AppResources.String_Menu_export_gpx;
                    ApplicationBar.MenuItems.Add(item);
                    item.Click += new EventHandler(menuExport_Click);
                }

                ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = ImportListBox.SelectedIndex != -1;

                // The title counts all stored GPX files, not only the active one.
                Pivot.Title = string.Format(AppResources.String_Files + " ({0})", App.DropboxLocalFiles.Count);
            }

            mAppBarLastPivot = Pivot.SelectedIndex;
        }

        /// <summary>
        /// Closes one layer per back press, in this order: sort panel, selection mode, Go menu.
        /// Only when none is open does it clear IsComeFromWaypoints and navigate back. If the sort
        /// panel and selection mode are both open, one press closes both.
        /// </summary>
        public void DoCancel()
        {
            if (mSortByOpen)
            {
                mSortByOpen = false;
                // Closed without applying, so a sort only changes through the controls inside the
                // panel.
                ShowSortBy(false, false);
                if (!mSelectMultiMode)
                {
                    return;
                }
            }

            if (mSelectMultiMode)
            {
                // all = true clears the selection marks in both lists, not only the active tab's.
                MultiSelectModeOff(true);
                return;
            }

            if (GoMenu.Visibility == Visibility.Visible)
            {
                GoMenu.Visibility = Visibility.Collapsed;
                return;
            }

            App.IsComeFromWaypoints = false;
            NavigationService.GoBack();
        }


        private void GoMenu_MenuSelected(object sender, GoMenuEventArgs e)
        {
            // && binds tighter than ||, so this reads as "waypoints tab with no current waypoint,
            // or favourites tab with no current favourite". In either case the choice is ignored.
            if (Pivot.SelectedIndex == mIndexWaypoints && App.LocalFileWayPointManager.Current == null ||
                Pivot.SelectedIndex == mIndexFavorites && App.MapWaypointFavorites.Current == null)
            {
                return;
            }

            if (e.MenuItem == GoMenuItem.GoLinear ||
                e.MenuItem == GoMenuItem.Compass)
            {
                // A true result from the trial check stops the navigation.
                if (App.CheckTrialLimitation())
                {
                    return;
                }
                App.IsComeFromWaypoints = false;

                // The target is set to Clone() of the current waypoint of the active tab, not to
                // the list item itself.
                App.SetTarget((Pivot.SelectedIndex == mIndexWaypoints ?
                              App.LocalFileWayPointManager.Current.Clone() :
                              App.MapWaypointFavorites.Current.Clone()), null);

                // From the map or compass, going back returns to that page. Otherwise
                // RemoveBackStackEntry is set before moving to the map, for GoLinear, or to the
                // monitor page, for Compass.
                if (App.IsComeFromMap || App.IsComeFromCompass)
                {
                    NavigationService.GoBack();
                }
                else
                {
                    App.RemoveBackStackEntry = true;
                    if (e.MenuItem == GoMenuItem.GoLinear)
                    {
                        App.NavigateToMapPage(NavigationService);
                    }
                    else
                    {
                        NavigationService.Navigate(new Uri("/Pages/PageMonitor.xaml", UriKind.Relative));
                    }
                }
            }

            else if (e.MenuItem == GoMenuItem.CenterMap)
            {
                App.IsComeFromWaypoints = false;
                // Moves the map centre to the waypoint and turns off following the observer so the
                // map stays there. The back or navigate rule is the same as above.
                App.MapProjection.View.MapWorldCenterPosition.Set(Pivot.SelectedIndex == mIndexWaypoints ?
                    App.LocalFileWayPointManager.Current.Position : App.MapWaypointFavorites.Current.Position);
                App.MapProjection.View.ObserverCenterMap = false;
                if (App.IsComeFromMap || App.IsComeFromCompass)
                {
                    NavigationService.GoBack();
                }
                else
                {
                    App.RemoveBackStackEntry = true;
                    App.NavigateToMapPage(NavigationService);
                }
            }

            else
            {
                // All other choices are route actions handled by App.GoMenuSelectedForRoute. When
                // a route finishes loading, Loader_RouteLoaded takes over.
                App.GoMenuSelectedForRoute(e, PerformanceProgressBar);
            }
        }

        #endregion


        #region Waypoint sort 
        /// <summary>
        /// Showing the panel shrinks the active list from 595 to 265 to make room and loads the
        /// panel's controls from that tab's own sort settings. Hiding it restores both lists to 595
        /// and, unless apply is false, re-sorts the active tab's collection.
        /// </summary>
        protected void ShowSortBy(bool show, bool apply = true)
        {
            if (show)
            {
                if (Pivot.SelectedIndex == mIndexFavorites)
                {
                    FavListBox.Height = 265;
                    SortDescend.IsChecked = App.FavoriteWayPointSort.IsDescend;
                    // Setting SelectedIndex here raises SortBy_SelectionChanged, which does
                    // nothing because mSortByChanged is false until the user touches the control.
                    SortBy.SelectedIndex = Method2Index[App.FavoriteWayPointSort.SortMethod];
                }
                else if (Pivot.SelectedIndex == mIndexWaypoints)
                {
                    WPListBox.Height = 265;
                    SortDescend.IsChecked = App.WayPointSort.IsDescend;
                    SortBy.SelectedIndex = Method2Index[App.WayPointSort.SortMethod];
                }
                CanvasSortBy.Visibility = Visibility.Visible;
            }
            else
            {
                WPListBox.Height = 595;
                FavListBox.Height = 595;
                CanvasSortBy.Visibility = Visibility.Collapsed;
                if (apply)
                {
                    // The progress bar is turned on and off around a synchronous sort within one
                    // call.
                    PerformanceProgressBar.IsIndeterminate = true;

                    if (Pivot.SelectedIndex == mIndexWaypoints)
                    {
                        App.LocalFileWayPointManager.ApplyWayPointSort(App.WayPointSort);
                    }
                    else if (Pivot.SelectedIndex == mIndexFavorites)
                    {
                        App.MapWaypointFavorites.ApplyWayPointSort(App.FavoriteWayPointSort);
                    }
                    PerformanceProgressBar.IsIndeterminate = false;
                }
            }
        }

        private void SortBy_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Lets the next SelectionChanged tell a user's pick from an index set in code.
            mSortByChanged = true;
        }

        /// <summary>
        /// After a user pick, stores the chosen method in the active tab's sort settings, closes
        /// the panel and applies the new sort, since apply defaults to true.
        /// </summary>
        private void SortBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mSortByChanged)
            {
                if (Pivot.SelectedIndex == mIndexWaypoints)
                {
                    App.WayPointSort.SortMethod = Index2Method[SortBy.SelectedIndex];
                }
                else if (Pivot.SelectedIndex == mIndexFavorites)
                {
                    App.FavoriteWayPointSort.SortMethod = Index2Method[SortBy.SelectedIndex];
                }
                mSortByChanged = false;
                mSortByOpen = false;
                ShowSortBy(false);
            }
        }

        private void SortDescend_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Stores the opposite of IsChecked as read in this handler, then closes the panel and
            // re-sorts. The (bool) cast needs IsChecked to be non-null.
            if (Pivot.SelectedIndex == mIndexWaypoints)
            {
                App.WayPointSort.IsDescend = !(bool)SortDescend.IsChecked;
            }
            else if (Pivot.SelectedIndex == mIndexFavorites)
            {
                App.FavoriteWayPointSort.IsDescend = !(bool)SortDescend.IsChecked;
            }

            mSortByOpen = false;
            ShowSortBy(false);
        }

        #endregion


        #region Export events
        /// <summary>
        /// Builds what PageSelectExport needs in shared App members: a GPX string for favourites or
        /// waypoints, or the raw bytes of a stored file for the Files tab. It then navigates there,
        /// unless there is nothing to export.
        /// </summary>
        private void menuExport_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(AppResources.String_Export_waypoints_gpx, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }
            GPXWriter gpx;
            MapWaypoints wps;
            if (Pivot.SelectedIndex == mIndexFavorites)
            {
                PerformanceProgressBar.IsIndeterminate = true;
                gpx = new MyTrax.Model.GPX.GPXWriter();
                wps = new MapWaypoints();
                // In selection mode only the marked favourites are exported; otherwise just the
                // current one. With neither, wps stays empty and the page stays.
                if (mSelectMultiMode)
                {
                    foreach (MapWaypoint wp in App.MapWaypointFavorites)
                    {
                        if (wp.IsSelected)
                        {
                            wps.Add(wp);
                        }
                    }
                }
                else
                {
                    if (App.MapWaypointFavorites.Current != null)
                    {
                        wps.Add(App.MapWaypointFavorites.Current);
                    }
                }
                if (wps.Count > 0)
                {
                    App.ExportGPXString = gpx.BuildGPX(wps);
                    PerformanceProgressBar.IsIndeterminate = false;
                    // The name is "Favorites" followed by the four-digit year and the two-digit
                    // month and day of the current date.
                    App.GPXFilenameForDownload = string.Format("Favorites{0:0000}{1:00}{2:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    NavigationService.Navigate(new Uri("/Pages/PageSelectExport.xaml", UriKind.Relative));
                }
                else
                {
                    PerformanceProgressBar.IsIndeterminate = false;
                }
            }
            else
            {
                if (Pivot.SelectedIndex == mIndexWaypoints)
                {
                    PerformanceProgressBar.IsIndeterminate = true;
                    gpx = new MyTrax.Model.GPX.GPXWriter();
                    wps = new MapWaypoints();
                    // In selection mode every waypoint the manager enumerates is added, whether
                    // marked or not; otherwise only the current one.
                    if (mSelectMultiMode)
                    {
                        foreach (MapWaypoint wp in App.LocalFileWayPointManager)
                        {
                            wps.Add(wp);
                        }
                    }
                    else
                    {
                        // Export current WP
                        if (App.LocalFileWayPointManager.Current != null)
                        {
                            wps.Add(App.LocalFileWayPointManager.Current);
                        }
                    }
                    if (wps.Count > 0)
                    {
                        App.ExportGPXString = gpx.BuildGPX(wps);
                        PerformanceProgressBar.IsIndeterminate = false;
                        // Named after the active GPX file with "_export" appended.
                        App.GPXFilenameForDownload = App.LocalFileWayPointManager.GPXFilePath + "_export";
                        NavigationService.Navigate(new Uri("/Pages/PageSelectExport.xaml", UriKind.Relative));
                    }
                    else
                    {
                        PerformanceProgressBar.IsIndeterminate = false;
                    }
                }
                else
                {
                    if (Pivot.SelectedIndex == mIndexFiles)
                    {
                        // Read the file from Isolated Storage and pass it on for upload
                        if (ImportListBox.SelectedIndex < 0)
                        {
                            return;
                        }
                        DropboxItem dbitem = (DropboxItem)ImportListBox.SelectedItem;
                        try
                        {
                            using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                string localfilename = "gpx\\" + dbitem.FileName;
                                // If the file is missing, nothing is read and ExportByteArray
                                // keeps its earlier value, but the name is still set and the
                                // export page still opens.
                                if (appStorage.FileExists(localfilename))
                                {
                                    using (IsolatedStorageFileStream fileStream = appStorage.OpenFile(localfilename, FileMode.Open))
                                    {
                                        PerformanceProgressBar.IsIndeterminate = true;
                                        // Reads the whole file into one array sized from the
                                        // stream length, and empties ExportGPXString alongside it.
                                        byte[] result = new byte[fileStream.Length];
                                        fileStream.Read(result, 0, (int)fileStream.Length);
                                        App.ExportByteArray = result;
                                        App.ExportGPXString = string.Empty;
                                        PerformanceProgressBar.IsIndeterminate = false;
                                    }
                                }
                            }
                            App.GPXFilenameForDownload = dbitem.FileName;
                            NavigationService.Navigate(new Uri("/Pages/PageSelectExport.xaml", UriKind.Relative));
                        }
                        catch (Exception ex)
                        {
                            // Any storage or read error is shown as its message and the page
                            // stays.
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }

        }
        #endregion

        #region WayPoint list interactions
        /// <summary>
        /// In selection mode a double tap is ignored. Otherwise it opens details for Current, which
        /// the first tap already set through HandleMultiSelection.
        /// </summary>
        private void FavListBox_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (mSelectMultiMode)
            {
                return;
            }
            ShowDetails(App.MapWaypointFavorites.Current);
        }


        private void FavListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HandleMultiSelection(FavListBox, App.MapWaypointFavorites);
        }

        private void WPListBox_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (mSelectMultiMode)
            {
                return;
            }
            ShowDetails(App.LocalFileWayPointManager.Current);
        }

        private void WPListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HandleMultiSelection(WPListBox, App.LocalFileWayPointManager);
        }

        /// <summary>
        /// Shared tap handling for both waypoint lists. Outside selection mode the tapped item
        /// becomes the collection's Current. In selection mode its IsSelected mark flips, or the
        /// whole list is selected or deselected. The list's own selection is reset afterwards so
        /// the same row can be tapped again.
        /// </summary>
        protected void HandleMultiSelection(ListBox lb, MapWaypoints wps)
        {
            if (lb.SelectedIndex != -1)
            {
                MapWaypoint wp = (MapWaypoint)lb.SelectedItem;

                bool multichange = false;
                // Example with 5 items, none marked: a tap on row 0 marks row 0. A tap on row 4
                // then finds both flags set and row 4 unmarked, so everything is selected. The
                // flags stay set, so another tap on row 0 finds it marked and deselects all.
                if (wps.Count > 2)
                {
                    if (lb.SelectedIndex == 0)
                    {
                        mFirstSelected = true;
                        multichange = true;
                    }
                    else if (lb.SelectedIndex == wps.Count - 1)
                    {
                        mLastSelected = true;
                        multichange = true;
                    }
                    else
                    {
                        mFirstSelected = false;
                        mLastSelected = false;
                    }
                }


                if (mSelectMultiMode)
                {
                    if (multichange && mFirstSelected && mLastSelected)
                    {
                        if (wps[wp.Name].IsSelected)
                        {
                            wps.DeselectAll();
                        }
                        else
                        {
                            wps.SelectAll();
                        }
                    }
                    else
                    {
                        // The mark is read and written through the collection's name indexer, not
                        // on wp directly.
                        wps[wp.Name].IsSelected = !wps[wp.Name].IsSelected;
                    }
                }
                else
                {
                    wps.Current = wp;
                }

                // The -1 reset raises SelectionChanged again, and the check at the top ignores
                // that call.
                lb.SelectedIndex = -1;

                ShowAppBarEnableStates();
                ShowDeletionMode(mSelectMultiMode);
            }

        }

        /// <summary>
        /// Relabels the last menu item, which on both waypoint tabs is Select multiple. The Files
        /// tab has no such item, so it is skipped.
        /// </summary>
        protected void ShowDeletionMode(bool onoff)
        {
            if (Pivot.SelectedIndex != mIndexFavorites && Pivot.SelectedIndex != mIndexWaypoints)
            {
                return;
            }
            if (onoff)
            {
                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[ApplicationBar.MenuItems.Count - 1]).Text = AppResources.String_Select_multiple_off;
            }
            else
            {
                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[ApplicationBar.MenuItems.Count - 1]).Text = AppResources.String_Select_multiple;
            }
        }
        /// <summary>
        /// Turning selection mode off from the menu clears marks only for the active tab (all is
        /// false), unlike a pivot change or the back key.
        /// </summary>
        private void menuDeleteMulti_Click(object sender, EventArgs e)
        {
            if (mSelectMultiMode) // switch off selection mode
            {
                MultiSelectModeOff(false);
            }
            else
            {
                mSelectMultiMode = true;
                ShowDeletionMode(mSelectMultiMode);
            }
        }

        // Turn off selection mode
        protected void MultiSelectModeOff(bool all = false)
        {
            // Clears marks for the active tab's collection, or for both when all is true, then
            // resets the flag and the menu label.
            if (Pivot.SelectedIndex == mIndexFavorites || all)
            {
                App.MapWaypointFavorites.DeselectAll();
                MapWaypoint resetWP = App.MapWaypointFavorites.Current;
            }
            if (Pivot.SelectedIndex == mIndexWaypoints || all)
            {
                App.LocalFileWayPointManager.DeselectAll();
                MapWaypoint resetWP = App.LocalFileWayPointManager.Current;
            }
            mSelectMultiMode = false;
            ShowDeletionMode(mSelectMultiMode);
        }
        #endregion

        #region Update interactions
        /// <summary>
        /// Offered only in the geocaching version, where ShowAppBarEnableStates adds this item.
        /// Only favourites of exact type GeocacheWayPoint go into the shared download list, and the
        /// download page is opened with UpdateFavorites=true.
        /// </summary>
        private void menuUpdateAll_Click(object sender, EventArgs e)
        {
            // Create list from all geocaches
            App.MapWaypointsForDownload.Clear();
            foreach (MapWaypoint wp in App.MapWaypointFavorites)
            {
                if (wp.GetType() == typeof(GeocacheWayPoint))
                {
                    App.MapWaypointsForDownload.Add(wp);
                }
            }

            NavigationService.Navigate(new Uri("/Pages/PageDownloadCaches.xaml?UpdateFavorites=true", UriKind.Relative));

        }
        #endregion

    }
}
