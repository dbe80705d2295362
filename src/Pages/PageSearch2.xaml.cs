/*
 * Drives a pivot search page with up to three tabs: geocaches, GPSies tracks and address lookup.
 * Each tab toggles between a search-options panel and a results panel. On the first Loaded event,
 * query-string keys and App edition flags decide which pivot items are removed, and the surviving
 * tabs' positions go into the mIndex fields that the other handlers compare against
 * Pivot.SelectedIndex. Searches run on shared App managers or the page's own address manager and
 * finish through events that are attached in Loaded and detached in Unloaded; their handlers set
 * the loaded flags and swap the panels. After each state change, ShowAppBarEnableStates rebuilds
 * the application bar for the current tab and works out which buttons are enabled, and the back
 * key steps from results back to options before it leaves the page.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using MyTrax.Model.WayPoint;
using MyTrax.Model;
using MyTrax.Controls;

using System.Net.NetworkInformation;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;

namespace MyTrax.Pages
{
    public partial class PageSearch2 : PhoneApplicationPage
    {
        /// <summary>
        /// True while the geocache tab shows its results panel instead of its search options.
        /// GeocachesLoaded sets it; the back key and the search/back button clear it.
        /// </summary>
        protected bool mGeocachesLoaded;
        /// <summary>
        /// Same role for the GPSies tab, but set only when a track search returned at least one
        /// result.
        /// </summary>
        protected bool mTracksLoaded;
        /// <summary>
        /// Address picked from the result list. When it is non-null the Go button is enabled. It is
        /// cleared whenever the address tab returns to its query panel.
        /// </summary>
        protected NominatimWayPoint AddressWaypoint;
        /// <summary>
        /// True once an address search has finished, even with zero hits, so the address tab then
        /// shows its results panel.
        /// </summary>
        protected bool mAddressLoaded;
        /// <summary>
        /// Set by AppBar_AddFav so that the next GeocacheUpdateDone clones the updated cache into
        /// the favorites instead of treating it as the result of an exact-code search.
        /// </summary>
        protected bool mAddAsFavorite;
        /// <summary>
        /// Waypoint used for an exact-code lookup. GeocacheUpdateDone adds it to the results only
        /// when its Name is non-empty after the update, and it is also handed to the go menu.
        /// </summary>
        protected GeocacheWayPoint Geocache = new GeocacheWayPoint();
        /// <summary>
        /// Guards the one-time tab removal and start-position setup in Loaded, and keeps
        /// Country_SelectionChanged from writing the country back during that first load.
        /// </summary>
        protected bool mIsFirstLoad = true;
        /// <summary>
        /// Pivot positions of the search tabs after tab removal. A negative value means the tab was
        /// removed, so comparisons with a selected tab's index skip it.
        /// </summary>
        protected int mIndexGeocaches = -1;
        protected int mIndexGPSies = -1;
        protected int mIndexAddress = -1;
        /// <summary>
        /// Tab for which the application bar buttons were last built; the initial -1 forces a build
        /// on the first call.
        /// </summary>
        protected int mLastPageAppBar = -1;
        /// <summary>
        /// Address-search manager owned by this page instance. Its Current holds the picked
        /// address, which goes to the go menu and to the favorites.
        /// </summary>
        protected NominatimManager location_manager = new NominatimManager();

        #region Construction

        public PageSearch2()
        {
            InitializeComponent();
            App.AppBarRenameLabels(ApplicationBar);
        }

        #endregion

        #region User input events

        // Page loading
        private void PhoneApplicationPage_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Tab removal runs only once per page instance. Loaded fires again when the user
            // navigates back to this page, and by then the pivot already has its final items.
            if (mIsFirstLoad)
            {
                // As the index assignments in every branch imply, the pivot starts with two
                // leading tabs at 0 and 1, geocaches at 2, GPSies at 3 and address at 4. Items are
                // removed from the highest index down so each RemoveAt still hits its original
                // position. For example, removing 2, 1, 0 here leaves GPSies at 0 and address at
                // 1.
                if (this.NavigationContext.QueryString.ContainsKey("OnlyGPSiesAndAddress")) // Query string indicates that this page shall show only the GPSies and address page
                {
                    // Delete Geocache and route tabs
                    Pivot.Items.RemoveAt(2);
                    Pivot.Items.RemoveAt(1);
                    Pivot.Items.RemoveAt(0);
                    mIndexGeocaches = -1;
                    mIndexGPSies = 0;
                    mIndexAddress = 1;
                }
                else if (this.NavigationContext.QueryString.ContainsKey("OnlyGeocachesAndAddress")) // Query string indicates that this page shall show only the geocaching and address page
                {
                    //Delete GPSies and route tabs
                    Pivot.Items.RemoveAt(3);
                    // Removing 3, then 1, then 0 leaves geocaches (formerly 2) at 0 and address
                    // (formerly 4) at 1.
                    Pivot.Items.RemoveAt(1);
                    Pivot.Items.RemoveAt(0);
                    mIndexGeocaches = 0;
                    mIndexGPSies = -1;
                    mIndexAddress = 1;
                }
                else if (this.NavigationContext.QueryString.ContainsKey("OnlyAddress")) // Query string indicates that this page shall show only the address page
                {
                    // Delete GPSies, Geocache and route tabs
                    Pivot.Items.RemoveAt(3);
                    // Removing 3 down to 0 leaves only the address tab, now at position 0.
                    Pivot.Items.RemoveAt(2);
                    Pivot.Items.RemoveAt(1);
                    Pivot.Items.RemoveAt(0);
                    mIndexGeocaches = -1;
                    mIndexGPSies = -1;
                    mIndexAddress = 0;
                }
                else
                {
                    // These are the positions once both leading tabs are gone; the edition checks
                    // below shift them further.
                    mIndexGeocaches = 0;
                    mIndexGPSies = 1;
                    mIndexAddress = 2;

                    if (!App.IsOutdoorVersion) //GPSies is disabled
                    {
                        // GPSies at 3 is removed before geocaches at 2, so index 2 still names the
                        // geocache tab. Address moves from 2 to 1.
                        Pivot.Items.RemoveAt(3);
                        mIndexGPSies = -1;
                        mIndexAddress -= 1;
                    }

                    if (!App.IsGeocachingVersion) // Remove geocaching tab
                    {
                        // Removing the geocache tab pulls both later tabs down by one. Example:
                        // with neither edition, address ends at 2 - 1 - 1 = 0 and mIndexGPSies
                        // ends at -1 - 1 = -2, which is still negative.
                        Pivot.Items.RemoveAt(2);
                        mIndexGeocaches = -1;
                        mIndexGPSies -= 1;
                        mIndexAddress -= 1;
                    }

                    // Delete the first two tabs
                    Pivot.Items.RemoveAt(1);
                    Pivot.Items.RemoveAt(0);
                }
            }

            // The starting tab is chosen on every load, not only the first, and it relies on the
            // mIndex values settled above.
            if (this.NavigationContext.QueryString.ContainsKey("GPSiesFirstPage")) // Query string indicates that this page shall show the GPSies page first
            {
                Pivot.SelectedIndex = mIndexGPSies;
            }
            else if (this.NavigationContext.QueryString.ContainsKey("AddressFirstPage")) // Query string indicates that this page shall show the address page first
            {
                Pivot.SelectedIndex = mIndexAddress;
            }
            else if (this.NavigationContext.QueryString.ContainsKey("GeocachesFirstPage"))
            {
                Pivot.SelectedIndex = mIndexGeocaches;
            }

            if (mIsFirstLoad)
            {
                // The coordinate box is filled from the observer position only on the first load,
                // so a position set earlier survives a return to this page.
                SetStartPositionText(App.MapProjection.View.ObserverPosition);
            }

            // Register search done event handler
            App.GeocachingManager.CollectionChanged += new NotifyCollectionChangedEventHandler(GeocachingManager_CollectionChanged);
            // Together with the CollectionChanged line above, these subscriptions are made on
            // every Loaded and undone in Unloaded. A page lying on the back stack therefore gets
            // no search events, and both lists must stay matched or handlers would run more than
            // once.
            App.GeocachingManager.GeocacheUpdateDone += new EventHandler<GeocacheUpdateDoneEventArgs>(GeocachingManager_GeocacheUpdateDone);
            location_manager.CollectionChanged += new NotifyCollectionChangedEventHandler(location_manager_CollectionChanged);
            location_manager.SearchDone += new EventHandler<EventArgs>(location_manager_SearchDone);
            App.GPSiesManager.UpdateDone += new EventHandler<EventArgs>(GPSiesManager_UpdateDone);
            App.GPSiesManager.TrackLoaded += new EventHandler<EventArgs>(GPSiesManager_TrackLoaded);
            App.RouteManager.Loader.RouteLoaded += new EventHandler<MyTrax.Model.Route.RouteLoadedEventArgs>(Loader_RouteLoaded);

            // The filter summaries are refreshed on every load, so edits made on PageFilter or
            // PageTrackFilter show after returning.
            lblFilterDescription.Text = App.GeocacheFilter.ToString();
            lblFilterDescriptionGPSies.Text = App.GPSiesManager.Filters[0].ToString();

            // The country list is bound first and its stored index restored after. While
            // mIsFirstLoad is still true, Country_SelectionChanged does not write either change
            // back.
            Country.DataContext = App.GPSiesManager.CountryCodes;
            Country.SelectedIndex = App.GPSiesManager.CountryCodes.GetSelectedIndex();

            // The bar is built only after the mIndex values and the starting tab are settled,
            // because it picks its layout from Pivot.SelectedIndex.
            ShowAppBarEnableStates();

            // Cleared last so that everything above still counts as part of the first load.
            mIsFirstLoad = false;
        }

        // Page unloading
        private void PhoneApplicationPage_Unloaded_1(object sender, RoutedEventArgs e)
        {
            // Unregister search done event handler
            App.GeocachingManager.CollectionChanged -= new NotifyCollectionChangedEventHandler(GeocachingManager_CollectionChanged);
            // Each -= creates a new delegate for the same method and instance. It compares equal
            // to the one added in Loaded, so the matching subscription is removed.
            App.GeocachingManager.GeocacheUpdateDone -= new EventHandler<GeocacheUpdateDoneEventArgs>(GeocachingManager_GeocacheUpdateDone);
            location_manager.CollectionChanged -= new NotifyCollectionChangedEventHandler(location_manager_CollectionChanged);
            location_manager.SearchDone -= new EventHandler<EventArgs>(location_manager_SearchDone);
            App.GPSiesManager.UpdateDone -= new EventHandler<EventArgs>(GPSiesManager_UpdateDone);
            App.GPSiesManager.TrackLoaded -= new EventHandler<EventArgs>(GPSiesManager_TrackLoaded);
            App.RouteManager.Loader.RouteLoaded -= new EventHandler<MyTrax.Model.Route.RouteLoadedEventArgs>(Loader_RouteLoaded);
        }

        // Back key pressed
        private void PhoneApplicationPage_BackKeyPress_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // An open go menu is closed first and the key press consumed, leaving the tab's panels
            // as they are.
            if (GoMenu.Visibility == Visibility.Visible)
            {
                GoMenu.Visibility = Visibility.Collapsed;
                if (e != null)
                {
                    e.Cancel = true;
                }
                return;
            }
            // On a tab that shows results, the key returns to that tab's search options and
            // cancels leaving the page. On a tab that still shows options, navigation goes ahead.
            if (Pivot.SelectedIndex == mIndexGeocaches)
            {
                if (mGeocachesLoaded)
                {
                    mGeocachesLoaded = false;
                    // With the flag now false, these expressions give options visible and results
                    // collapsed.
                    SearchOptions.Visibility = (mGeocachesLoaded ? Visibility.Collapsed : Visibility.Visible);
                    ResultsPanel.Visibility = (!mGeocachesLoaded ? Visibility.Collapsed : Visibility.Visible);
                    e.Cancel = true;
                }
            }
            else if (Pivot.SelectedIndex == mIndexGPSies)
            {
                if (mTracksLoaded)
                {
                    mTracksLoaded = false;
                    SearchOptionsGPSies.Visibility = (mTracksLoaded ? Visibility.Collapsed : Visibility.Visible);
                    ResultsPanelGPSies.Visibility = (!mTracksLoaded ? Visibility.Collapsed : Visibility.Visible);
                    e.Cancel = true;
                }

            }
            else if (Pivot.SelectedIndex == mIndexAddress)
            {
                if (mAddressLoaded == true)
                {
                    mAddressLoaded = false;
                    // Dropping the picked address disables Go until another list item is chosen.
                    AddressWaypoint = null;

                    AddressQuery.Visibility = (mAddressLoaded ? Visibility.Collapsed : Visibility.Visible);
                    ResultsPanelAdr.Visibility = (!mAddressLoaded ? Visibility.Collapsed : Visibility.Visible);
                    e.Cancel = true;
                }
            }

            ShowAppBarEnableStates();
            // Reset on every back key press, including ones that were cancelled above.
            App.IsComeFromSearch = false;
        }

        /// <summary>
        /// Ends a route load. It stops the progress bar and hides the go menu, then goes back when
        /// the page was reached from the map; otherwise it opens the track details page with the
        /// route shown.
        /// </summary>
        void Loader_RouteLoaded(object sender, MyTrax.Model.Route.RouteLoadedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            GoMenu.Visibility = Visibility.Collapsed;
            if (App.IsComeFromMap)
            {
                NavigationService.GoBack();
            }
            else
            {
                NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?ShowRoute=true", UriKind.Relative));
            }
        }

        // Pivot content is changed
        private void Pivot_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A tab switch makes mLastPageAppBar differ from the new index, so the bar is rebuilt
            // for the new tab.
            ShowAppBarEnableStates();
        }

        // Called when a item of the GoMenu has been selected
        private void GoMenu_MenuSelected(object sender, GoMenuEventArgs e)
        {
            // Marks the navigation as coming from search before the shared go-menu handler runs.
            // That handler receives both the picked address and the waypoint of the last
            // exact-code lookup.
            App.IsComeFromSearch = true;
            App.GoMenuSelected(NavigationService, e, location_manager.Current, PerformanceProgressBar, Geocache);
        }

        #region Geocaching search

        // Start search
        private void StartGeocacheSearch()
        {
            // Nothing starts while results are shown, when offline, while the manager is busy, or
            // when no access token is stored. A busy manager only gets the progress indicator
            // turned back on.
            if (!mGeocachesLoaded && // Not already loaded
                NetworkInterface.GetIsNetworkAvailable() && // Network available
                !App.GeocachingManager.IsBusy && // Not busy
                App.GCLiveSettings.AccessToken.Length > 0) // Login is needed
            {
                // The shared manager is reset so that old results and the old selection do not mix
                // with the new search.
                App.GeocachingManager.Current = null;
                App.GeocachingManager.Clear();
                mGeocachesLoaded = false;

                // Search settings are copied from App settings on each search, so changes made
                // elsewhere apply to the next one.
                App.GeocachingManager.Filter = App.GeocacheFilter;
                App.GeocachingManager.MaxResults = App.NearbySearchResults;
                App.GeocachingManager.EnglishUnits = (App.MapOptions.MeasurementsEnglish);

                // Fill center position as coordinates in degrees
                PointD tmpPos = new PointD();
                // The center comes from the coordinate box rather than the map, so it reflects
                // what was typed or set by the center buttons.
                tmpPos.Set(LatLonCoord.GetCoord());
                App.GeocachingManager.CenterPosition.Set(tmpPos);

                // Binding to the manager lets the list show results as the manager fills.
                GeocacheListBox.DataContext = App.GeocachingManager;

                // A non-empty code takes precedence over name and owner: only that one cache is
                // requested and the bounding-box search is skipped.
                if (txtCode.Text.Length > 0) // Load exact geocache
                {
                    txtResultCount.Text = string.Empty;
                    ResultsPanel.Visibility = Visibility.Collapsed;
                    PerformanceProgressBar.IsIndeterminate = true;

                    // Kept in the Geocache field so GeocacheUpdateDone can check whether the
                    // update gave it a name.
                    Geocache = new GeocacheWayPoint { Code = txtCode.Text };
                    App.GeocachingManager.Update(Geocache, false); // Do search. GeocacheUpdateDone is raised when completed.
                }
                else
                {
                    // Assign search bounding box
                    App.GeocacheFilter.Name = txtName.Text;
                    // Name and owner are written into the shared filter only around the Load call
                    // and reset to empty right after it returns. The shared App.GeocacheFilter,
                    // also shown in lblFilterDescription, therefore keeps no text criteria for
                    // later searches.
                    App.GeocacheFilter.Owner = txtOwner.Text;

                    BoundingBox bounds = new BoundingBox(App.GeocachingManager.CenterPosition, 2.0);
                    App.GeocachingManager.Load(bounds); // Do search. CollectionChanged is called when completed.
                    App.GeocacheFilter.Name = string.Empty;
                    App.GeocacheFilter.Owner = string.Empty;

                    txtResultCount.Text = string.Empty;
                    ResultsPanel.Visibility = Visibility.Collapsed;
                    PerformanceProgressBar.IsIndeterminate = true;
                }
            }
            else if (App.GeocachingManager.IsBusy)
            {
                // A search started earlier may still be running. Showing the indicator reflects
                // that, and since the handlers are attached, its completion events still reach
                // this page.
                PerformanceProgressBar.IsIndeterminate = true;
            }
        }

        // Collection has been changed
        private void GeocachingManager_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each collection change notification counts as the geocache results being loaded and
            // switches the tab to its results panel.
            GeocachesLoaded();
        }

        // Geocache has been updated
        private void GeocachingManager_GeocacheUpdateDone(object sender, GeocacheUpdateDoneEventArgs e)
        {
            // The flag tells which of two flows requested this update: adding a favorite from
            // AppBar_AddFav, or an exact-code search from StartGeocacheSearch.
            if (mAddAsFavorite)
            {
                // Clones the manager's Current, the cache AppBar_AddFav passed to Update, into the
                // favorites. The flag is then cleared so the next update is treated as a search
                // result.
                App.CloneAndAddAsFavoriteWaypoint((MapWaypoint)App.GeocachingManager.Current, false);
                mAddAsFavorite = false;
            }
            else
            {
                // A name after the update means the code was found, and only then is the cache
                // added. GeocachesLoaded runs either way, so a code that is not found ends on the
                // results panel with the count the manager then holds.
                if (Geocache.Name.Length > 0)
                {
                    App.GeocachingManager.Add(Geocache);
                    App.GeocachingManager.CalcDistanceText();
                }
                GeocachesLoaded();
            }
        }

        // Detail listbox selection changed
        private void GeocacheListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The selection is moved into the manager's Current, and the list is reset to -1 so
            // that tapping the same item again raises the event. The reset re-enters this handler,
            // and the -1 check turns that call into a no-op.
            if (GeocacheListBox.SelectedIndex != -1)
            {
                App.GeocachingManager.Current = (GeocacheWayPoint)GeocacheListBox.SelectedItem;
                GeocacheListBox.SelectedIndex = -1;
                ShowAppBarEnableStates();
            }
        }

        private void GeocacheListBox_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A double tap acts like Info, but only once the preceding tap has selected a cache.
            if (App.GeocachingManager.Current != null)
            {
                ShowInfo();
            }
        }

        // Show the loaded geocaches
        protected void GeocachesLoaded()
        {
            // Shared end point of both geocache search paths. It stops the progress bar, sets the
            // loaded flag, shows the count (0 included) and swaps the panels, then refreshes the
            // bar so search/back turns into Back.
            PerformanceProgressBar.IsIndeterminate = false;

            mGeocachesLoaded = true;
            txtResultCount.Text = string.Format("{0}", App.GeocachingManager.Count);
            SearchOptions.Visibility = Visibility.Collapsed;
            ResultsPanel.Visibility = Visibility.Visible;

            ShowAppBarEnableStates();
        }

        #endregion

        private void btnCenterPosGPS_Click(object sender, RoutedEventArgs e)
        {
            // Resets the coordinate box to the observer position and hides the "position from"
            // panel. While that panel is visible, its label is added to a saved list's file name.
            SetStartPositionText(App.MapProjection.View.ObserverPosition);
            StackPanelPositionFrom.Visibility = Visibility.Collapsed;
        }

        #endregion

        private void btnCenterPosAdr_Click(object sender, RoutedEventArgs e)
        {
            // Only switches to the address tab; nothing about the coordinate box changes here.
            Pivot.SelectedIndex = mIndexAddress;
        }

        #region Helper

        // Set start position as latitude / longitude to the search text box
        protected void SetStartPositionText(PointD pos)
        {
            // Writes the position into the coordinate control in the user's chosen format.
            // StartGeocacheSearch later reads it back from the same control.
            LatLonCoord.SetCoord(pos, App.MapOptions.CoordinatesFormat);
        }

        // Filter button clicked
        private void btnFilter_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageFilter.xaml", UriKind.Relative));
        }

        #endregion

        #region Track search

        // Start search
        protected void StartTrackSearch()
        {
            // Unlike the geocache search, the track search is centered on the observer position
            // and does not use the coordinate box. Its loaded check is done by AppBar_DoSearch.
            double radius = App.NearbySearchRadius;

            // Stays empty unless a zip or city is given; for example, a search by name only sends
            // an empty country code.
            string countryCode = string.Empty;
            string zip = Zip.Text;
            string city = City.Text;
            if (zip.Length > 0 || city.Length > 0)  // POST search requires a country code
            {
                countryCode = App.GPSiesManager.CountryCodes.CurrentCode;
            }

            App.GPSiesManager.CenterPosition.Set(App.MapProjection.View.ObserverPosition);
            App.GPSiesManager.MaxResults = App.NearbySearchResults;
            // Search reports whether it started. Only then is the indicator shown, and the outcome
            // comes back through UpdateDone.
            if (App.GPSiesManager.Search(new BoundingBox(App.MapProjection.View.ObserverPosition, radius),
                                                    countryCode, zip, city,
                                                    txtNameGPSies.Text, txtOwnerGPSies.Text, 
                                                    true)) // Search center in the middle of the map
            {
                // Search started. Show performance progressbar
                PerformanceProgressBar.IsIndeterminate = true;
            }
        }

        // Search update done
        private void GPSiesManager_UpdateDone(object sender, EventArgs e)
        {
            // Hide performance progressbar
            PerformanceProgressBar.IsIndeterminate = false;

            // An empty result keeps the search options on screen with the flag false, so the
            // criteria can be changed. No message is shown, unlike the address search.
            if (App.GPSiesManager.Count > 0)
            {
                // Search has been completed
                mTracksLoaded = true;
                ResultsPanelGPSies.DataContext = App.GPSiesManager;

                txtResultCountGPSies.Text = App.GPSiesManager.Count.ToString();
                SearchOptionsGPSies.Visibility = Visibility.Collapsed;
                ResultsPanelGPSies.Visibility = Visibility.Visible;

                ShowAppBarEnableStates();
            }
        }

        // Load track from GPSies page
        private void LoadGPSiesTrack(GPSiesWaypoint wp)
        {
            // The indicator is shown only when Load reports that it started; completion comes back
            // through TrackLoaded, which opens the details page.
            if (App.GPSiesManager.Load(wp))
            {
                PerformanceProgressBar.IsIndeterminate = true;
            }
        }

        // Track loaded from GPSies page
        private void GPSiesManager_TrackLoaded(object sender, EventArgs e)
        {
            // Hide performance progress bar
            PerformanceProgressBar.IsIndeterminate = false;
            
            // Assign track to upload page
            App.TrackingManager.CurrentTrack = App.GPSiesManager.LastLoadedTrack;
            App.TrackingManager.CurrentTrack.Statistics.Type = App.GPSiesManager.LoadedType; // Inherit type

            // Navigate to track details page
            NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?DeleteOneMorePage=true", UriKind.Relative));
        }

        #endregion

        #region AppBar events

        // Add favourite clicked
        private void AppBar_AddFav(object sender, EventArgs e)
        {
            // For geocaches the favorite is not added here. Update first downloads the cache
            // description, and GeocacheUpdateDone adds the favorite while mAddAsFavorite is set.
            if (Pivot.SelectedIndex == mIndexGeocaches
                && (App.GeocachingManager.Current != null) && (App.GeocachingManager.Current.Name.Length > 0))
            {
                // Download cache description
                mAddAsFavorite = true;
                App.GeocachingManager.Update((GeocacheWayPoint)App.GeocachingManager.Current, false);
            }
            // For a GPSies track, adding means loading the track; TrackLoaded then opens its
            // details page, the same way ShowInfo does.
            if (Pivot.SelectedIndex == mIndexGPSies)
            {
                if (App.GPSiesManager.Current != null)
                {
                    App.IsComeFromSearch = true;
                    LoadGPSiesTrack((GPSiesWaypoint)App.GPSiesManager.Current);
                }
            }
            else if (Pivot.SelectedIndex == mIndexAddress)
            {
                // An address gets the address waypoint type before it is cloned into the
                // favorites. The button is enabled only when location_manager.Current is set and
                // not yet a favorite.
                location_manager.Current.WayPointType = App.WayPointTypes["address"];
                App.CloneAndAddAsFavoriteWaypoint(location_manager.Current, false);
            }
            // For an address the new favorite disables Add Favorite right away, because
            // IsWaypointFavorite now matches it.
            ShowAppBarEnableStates();
        }

        // Info clicked
        private void AppBar_Info(object sender, EventArgs e)
        {
            ShowInfo();
        }

        // Show info of the selected waypoint
        private void ShowInfo()
        {
            // Only the geocache and GPSies tabs have an info action; on the address tab this does
            // nothing.
            if (Pivot.SelectedIndex == mIndexGeocaches)
            {
                if ((App.GeocachingManager.Current != null) && (App.GeocachingManager.Current.Name.Length > 0))
                {
                    App.IsComeFromSearch = true;
                    // If a favorite with the same name and position exists and its type is exactly
                    // GeocacheWayPoint (subtypes fail the GetType check), that saved copy is shown
                    // instead of the search result.
                    MapWaypoint tmp_waypoint = App.MapWaypointFavorites.Find(App.GeocachingManager.Current.Name, App.GeocachingManager.Current.Position);
                    if ((tmp_waypoint != null) && tmp_waypoint.GetType().Equals(typeof(GeocacheWayPoint)))
                    {
                        App.CurrentWaypointForDetail = tmp_waypoint;
                    }
                    else
                    {
                        App.CurrentWaypointForDetail = (MapWaypoint)App.GeocachingManager.Current;
                    }
                    NavigationService.Navigate(new Uri("/Pages/PageDetailGeocache2.xaml", UriKind.Relative));
                }
            }
            else if (Pivot.SelectedIndex == mIndexGPSies)
            {
                // For tracks, showing info means downloading the track; TrackLoaded then navigates
                // to the details page.
                if ((App.GPSiesManager.Current != null) && (App.GPSiesManager.Current.Name.Length > 0))
                {
                    App.IsComeFromSearch = true;
                    LoadGPSiesTrack((GPSiesWaypoint)App.GPSiesManager.Current);
                }
            }
        }

        // Go clicked
        private void AppBar_Go(object sender, EventArgs e)
        {
            // Needs an address picked from the list. location_manager.Current is that same object,
            // because AdressListBox_SelectionChanged sets both together.
            if (Pivot.SelectedIndex == mIndexAddress && AddressWaypoint != null)
            {
                location_manager.Current.WayPointType = App.WayPointTypes["address"];
                App.GoMenuFadeIn(GoMenu, location_manager.Current);
            }
        }

        // Do Search
        private void AppBar_DoSearch(object sender, EventArgs e)
        {
            // The last bar button toggles per tab. It starts a search while the options are shown,
            // and it returns to the options while results are shown, like the back key but without
            // leaving the page.
            if (Pivot.SelectedIndex == mIndexGeocaches)
            {
                if (!mGeocachesLoaded)
                {
                    StartGeocacheSearch();
                }
                else
                {
                    mGeocachesLoaded = false;
                    SearchOptions.Visibility = (mGeocachesLoaded ? Visibility.Collapsed : Visibility.Visible);
                    ResultsPanel.Visibility = (!mGeocachesLoaded ? Visibility.Collapsed : Visibility.Visible);
                }
            }
            else if (Pivot.SelectedIndex == mIndexGPSies)
            {
                if (!mTracksLoaded)
                {
                    StartTrackSearch();
                }
                else
                {
                    mTracksLoaded = false;
                    SearchOptionsGPSies.Visibility = (mTracksLoaded ? Visibility.Collapsed : Visibility.Visible);
                    ResultsPanelGPSies.Visibility = (!mTracksLoaded ? Visibility.Collapsed : Visibility.Visible);
                }
            }
            else if (Pivot.SelectedIndex == mIndexAddress)
            {
                if (!mAddressLoaded)
                {
                    DoAddressSearch();
                }
                else
                {
                    mAddressLoaded = false;
                    AddressWaypoint = null;

                    AddressQuery.Visibility = (mAddressLoaded ? Visibility.Collapsed : Visibility.Visible);
                    ResultsPanelAdr.Visibility = (!mAddressLoaded ? Visibility.Collapsed : Visibility.Visible);
                }
            }
            // The refresh swaps the last button between Search and Back to match the flags. After
            // a search has only been started, the flags stay false until its completion event
            // arrives.
            ShowAppBarEnableStates();
        }

        // Save list
        private void AppBar_SaveList(object sender, EventArgs e)
        {
            // Needs a shown, non-empty geocache result list and the user's confirmation.
            if (mGeocachesLoaded && App.GeocachingManager.Count > 0)
            {
                if (MessageBox.Show(AppResources.String_Want_save_caches_list,
                                AppResources.String_Question,
                                MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // The download list is cleared first so it holds exactly the current results,
                    // in the manager's order.
                    App.MapWaypointsForDownload.Clear();
                    foreach (MyTrax.Model.WayPoint.MapWaypoint mapwaypoint in App.GeocachingManager)
                    {
                        App.MapWaypointsForDownload.Add(mapwaypoint);
                    }
                    // The file name is "CacheList", plus "_" and the "position from" label when
                    // that panel is visible, with spaces turned into underscores. For example, a
                    // label "A B" gives "CacheList_A_B".
                    App.GPXFilenameForDownload = "CacheList";
                    if (StackPanelPositionFrom.Visibility == Visibility.Visible)
                    {
                        App.GPXFilenameForDownload += "_" + lblPositionFrom.Text;
                        App.GPXFilenameForDownload = App.GPXFilenameForDownload.Replace(' ', '_');
                    }
                    NavigationService.Navigate(new Uri("/Pages/PageDownloadCaches.xaml", UriKind.Relative));
                }
            }
        }

        // Hide application bar
        private void AppBarOff(object sender, RoutedEventArgs e)
        {
            this.ApplicationBar.IsVisible = false;
        }

        // Show application bar
        private void AppBarOn(object sender, RoutedEventArgs e)
        {
            // Showing the bar again also hides the "position from" panel, so its label is no
            // longer added to a saved file name.
            this.ApplicationBar.IsVisible = true;
            StackPanelPositionFrom.Visibility = Visibility.Collapsed;
        }

        // Show with which buttons are enables
        protected void ShowAppBarEnableStates()
        {
            // Buttons are rebuilt only on a tab change or when the bar is empty; otherwise the
            // existing buttons are reused and only their states are updated. The creation order
            // fixes the Buttons indices used below: add favorite 0, save 1, info 2, search/back 3.
            if (Pivot.SelectedIndex == mIndexGeocaches) // Geocaching search page
            {
                if (mLastPageAppBar != Pivot.SelectedIndex || ApplicationBar.Buttons.Count == 0)
                {
                    // Add nav buttons
                    ApplicationBar.Buttons.Clear();
                    ApplicationBar.MenuItems.Clear();

                    ApplicationBarIconButton btnAdd = new ApplicationBarIconButton(new Uri("/Images/appbar.favs.addto.rest.png", UriKind.Relative));
                    btnAdd.Text = AppResources.String_Add_Favorite;
                    ApplicationBar.Buttons.Add(btnAdd);
                    btnAdd.Click += new EventHandler(AppBar_AddFav);

                    btnAdd = new ApplicationBarIconButton(new Uri("/Images/appbar.save.rest.png", UriKind.Relative));
                    btnAdd.Text = AppResources.String_Save_List;
                    ApplicationBar.Buttons.Add(btnAdd);
                    btnAdd.Click += new EventHandler(AppBar_SaveList);

                    btnAdd = new ApplicationBarIconButton(new Uri("/Images/appbar.info2.png", UriKind.Relative));
                    btnAdd.Text = AppResources.String_Info;
                    ApplicationBar.Buttons.Add(btnAdd);
                    btnAdd.Click += new EventHandler(AppBar_Info);

                    // Adding a last here for Search / Cancel
                    btnAdd = new ApplicationBarIconButton(new Uri("/Images/appbar.transport.play.rest.png", UriKind.Relative));
                    btnAdd.Text = AppResources.String_Search;
                    ApplicationBar.Buttons.Add(btnAdd);
                    btnAdd.Click += new EventHandler(AppBar_DoSearch);
                }
                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = (mGeocachesLoaded && App.GeocachingManager.Current != null && !App.IsWaypointFavorite(App.GeocachingManager.Current));
                ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = (mGeocachesLoaded);
                ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = (mGeocachesLoaded && App.GeocachingManager.Current != null);
                ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).IsEnabled = true;
                // The lines above enable add favorite only for a selected cache that is not yet a
                // favorite, save only for shown results and info only for a selection, and leave
                // search/back always enabled. Here the last button shows Back with the cancel icon
                // while results are displayed and Search otherwise.
                if (mGeocachesLoaded)
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).IconUri = new Uri("/Images/appbar.cancel.rest.png", UriKind.Relative);
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).Text = AppResources.String_Back;
                }
                else
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).IconUri = new Uri("/Images/appbar.transport.play.rest.png", UriKind.Relative);
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).Text = AppResources.String_Search;
                }
            }
            else if (Pivot.SelectedIndex == mIndexGPSies) // GPSies search page
            {
                // GPSies layout: info at 0, search/back at 1. The label set when the button is
                // created is replaced right after by the state code below.
                if (mLastPageAppBar != Pivot.SelectedIndex || ApplicationBar.Buttons.Count == 0)
                {
                    // Add nav buttons
                    ApplicationBar.Buttons.Clear();
                    ApplicationBar.MenuItems.Clear();

                    ApplicationBarIconButton btnAdd = new ApplicationBarIconButton(new Uri("/Images/appbar.info2.png", UriKind.Relative));
                    btnAdd.Text = AppResources.String_Info;
                    ApplicationBar.Buttons.Add(btnAdd);
                    btnAdd.Click += new EventHandler(AppBar_Info);

                    // Adding a last here for Search / Cancel
                    btnAdd = new ApplicationBarIconButton(new Uri("/Images/appbar.transport.play.rest.png", UriKind.Relative));
                    btnAdd.Text = AppResources.String_Save_List;
                    ApplicationBar.Buttons.Add(btnAdd);
                    btnAdd.Click += new EventHandler(AppBar_DoSearch);
                }

                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = (mTracksLoaded && App.GPSiesManager.Current != null);
                ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = true;
                // Info needs shown results with a selected track. The last button follows the same
                // Search/Back switch as the other tabs.
                if (mTracksLoaded)
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IconUri = new Uri("/Images/appbar.cancel.rest.png", UriKind.Relative);
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).Text = AppResources.String_Back;
                }
                else
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IconUri = new Uri("/Images/appbar.transport.play.rest.png", UriKind.Relative);
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).Text = AppResources.String_Search;
                }
            }
            else if (Pivot.SelectedIndex == mIndexAddress) // Address search
            {
                // Address layout: add favorite at 0, go at 1, search/back at 2.
                // AdressSearchTerm_KeyUp relies on search/back being at index 2.
                if (mLastPageAppBar != Pivot.SelectedIndex || ApplicationBar.Buttons.Count == 0)
                {
                    // Add nav buttons
                    ApplicationBar.Buttons.Clear();
                    ApplicationBar.MenuItems.Clear();

                    ApplicationBarIconButton btnAdd = new ApplicationBarIconButton(new Uri("/Images/appbar.favs.addto.rest.png", UriKind.Relative));
                    btnAdd.Text = AppResources.String_Add_Favorite;
                    ApplicationBar.Buttons.Add(btnAdd);
                    btnAdd.Click += new EventHandler(AppBar_AddFav);

                    btnAdd = new ApplicationBarIconButton(new Uri("/Images/appbar.go.png", UriKind.Relative));
                    btnAdd.Text = AppResources.String_Go;
                    ApplicationBar.Buttons.Add(btnAdd);
                    btnAdd.Click += new EventHandler(AppBar_Go);

                    // Adding a last here for Search / Cancel
                    btnAdd = new ApplicationBarIconButton(new Uri("/Images/appbar.transport.play.rest.png", UriKind.Relative));
                    btnAdd.Text = AppResources.String_Save_List;
                    ApplicationBar.Buttons.Add(btnAdd);
                    btnAdd.Click += new EventHandler(AppBar_DoSearch);
                }

                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = (mAddressLoaded && location_manager.Current != null && !App.IsWaypointFavorite(location_manager.Current));
                ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = (AddressWaypoint != null);
                ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = (AdressSearchTerm.Text.Length > 0);
                // The lines above enable add favorite for a loaded, selected address that is not
                // yet a favorite, and Go for a picked address. Search/back is enabled only while
                // the search box has text, so Back is unavailable once the box is emptied.
                if (mAddressLoaded)
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IconUri = new Uri("/Images/appbar.cancel.rest.png", UriKind.Relative);
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).Text = AppResources.String_Back;
                }
                else
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IconUri = new Uri("/Images/appbar.transport.play.rest.png", UriKind.Relative);
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).Text = AppResources.String_Search;
                }
            }

            // Recorded after building, so the next call on the same tab only updates the button
            // states.
            mLastPageAppBar = Pivot.SelectedIndex;
        }

        #endregion

        #region Address search

        private void btnCenterMap_Click(object sender, RoutedEventArgs e)
        {
            // Uses the map's world center instead of the observer position.
            SetStartPositionText(App.MapProjection.View.MapWorldCenterPosition);
            StackPanelPositionFrom.Visibility = Visibility.Collapsed;
        }

        // Start search
        protected void DoAddressSearch()
        {
            // Does nothing when the text is empty or there is no network. Results arrive through
            // SearchDone, which calls ShowResults.
            if (AdressSearchTerm.Text.Length > 0 && NetworkInterface.GetIsNetworkAvailable())
            {
                // The previous results and selection are cleared so they do not mix with the new
                // search.
                location_manager.Current = null;
                location_manager.Clear();
                location_manager.EnglishUnits = (App.MapOptions.MeasurementsEnglish);
                location_manager.CenterPosition.Set(App.MapProjection.View.ObserverPosition);
                location_manager.Load(AdressSearchTerm.Text);

                // Binding to the manager lets the list show results as the manager fills.
                AdressListBox.DataContext = location_manager;

                PerformanceProgressBar.IsIndeterminate = true;
                // The query panel stays visible while the search runs; ShowResults swaps it out
                // when the search is done.
                AddressQuery.Visibility = Visibility.Visible;
                ResultsPanelAdr.Visibility = Visibility.Collapsed;

            }
        }

        private void location_manager_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        // Show search results
        private void ShowResults()
        {
            // Marks the address search as done even when nothing was found, so the results panel
            // shows a count of 0 and the search button turns into Back.
            PerformanceProgressBar.IsIndeterminate = false;

            mAddressLoaded = true;
            ResultCountAdr.Text = location_manager.Count.ToString();
            AddressQuery.Visibility = Visibility.Collapsed;
            ResultsPanelAdr.Visibility = Visibility.Visible;

            ShowAppBarEnableStates();
        }

        void location_manager_SearchDone(object sender, EventArgs e)
        {
            // An empty result gets a hint message before the results panel is shown.
            if (location_manager.Count == 0)
            {
                MessageBox.Show(AppResources.String_Nothing_found, AppResources.String_Hint, MessageBoxButton.OK);
            }
            ShowResults();
        }


        // listbox selection changed
        private void AdressListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The selected item goes into both AddressWaypoint and the manager's Current, and the
            // list is reset so the same entry can be picked again. Unlike the other lists, the bar
            // is also refreshed on the call caused by the reset.
            if (AdressListBox.SelectedIndex != -1)
            {
                AddressWaypoint = (NominatimWayPoint)AdressListBox.SelectedItem;
                location_manager.Current = AddressWaypoint;
                AdressListBox.SelectedIndex = -1;
            }
            ShowAppBarEnableStates();
        }

        private void AdressSearchTerm_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter starts the search from the keyboard. Any other key only updates the search
            // button's enabled state, at its index 2 in the address bar layout.
            if (e.Key == Key.Enter)
            {
                DoAddressSearch();
            }
            else
            {
                ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = (AdressSearchTerm.Text.Length > 0);
            }
        }
        #endregion
        #region GPSies
        // Country selected
        private void Country_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Selection changes made while mIsFirstLoad is true, such as the index restored in
            // Loaded, are not written back. Later choices set CurrentCode, which StartTrackSearch
            // sends only for zip or city searches.
            if (Country.SelectedItem != null && !mIsFirstLoad)
            {
                App.GPSiesManager.CountryCodes.CurrentCode = ((GPSiesCountryCode)Country.SelectedItem).Code;
            }
        }

        // Track listbox selection changed
        private void TrackListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same pattern as the geocache list: the selection moves into the manager's Current,
            // and the reset to -1 lets the same track be chosen again.
            if (TrackListBox.SelectedIndex != -1)
            {
                App.GPSiesManager.Current = (GPSiesWaypoint)TrackListBox.SelectedItem;
                TrackListBox.SelectedIndex = -1;
                ShowAppBarEnableStates();
            }
        }

        private void TrackListBox_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A double tap shows track info only once the preceding tap has selected a track.
            if (App.GPSiesManager.Current != null)
            {
                ShowInfo();
            }
        }

        #endregion

        private void btnFilterTrack_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageTrackFilter.xaml", UriKind.Relative));
        }

        private void PhoneApplicationPage_LayoutUpdated(object sender, EventArgs e)
        {
        }
    }
}
