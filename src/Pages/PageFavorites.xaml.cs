/*
 * Shows the saved favorite waypoints in a list, ordered by distance, and handles the page's app
 * bar, back key, a "go" menu and the list's taps. The page keeps two modes: in single mode a tap
 * makes a waypoint App.MapWaypointFavorites.Current, and in multi-select mode a tap toggles its
 * IsSelected flag. Delete, e-mail and GPX export act on Current in single mode and on every
 * selected waypoint in multi-select mode. Most state lives in shared App members (favorites
 * collection, notes, map view, navigation flags), which other pages read after this page navigates
 * away. ShowDeletionMode is re-run after each change so the app bar's enabled items match the
 * current mode and Current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using MyTrax.Model;
using MyTrax.Model.GPX;
using MyTrax.Model.WayPoint;
using System.Net.NetworkInformation;


namespace MyTrax.Pages
{
    public partial class PageFavorites : PhoneApplicationPage
    {
        /// <summary>
        /// Counts geocaches added during an import so the final message can report the total.
        /// </summary>
        protected int mAddedCaches = 0;
        /// <summary>
        /// Queue of geocaches still to import, processed head-first: each GeocacheUpdateDone event
        /// consumes element 0 and starts the update of the next one.
        /// </summary>
        protected List<GeocacheWayPoint> mImportCaches = new List<GeocacheWayPoint>();

        /// <summary>
        /// True while the list is in multi-select mode; also chooses whether delete, e-mail and
        /// export use the selected set or Current.
        /// </summary>
        protected bool mSelectMultiMode = false;
        /// <summary>
        /// Set when index 0 is tapped and kept across taps, so that tapping index 0 and the last
        /// index in turn can toggle the whole list.
        /// </summary>
        protected bool mFirstSelected = false;
        protected bool mLastSelected = false;

        /// <summary>
        /// Clears App.IsWayPointAdded so a value left over from an earlier visit does not trigger
        /// the go-back in PhoneApplicationPage_Loaded.
        /// </summary>
        public PageFavorites()
        {
            InitializeComponent();
            App.AppBarRenameLabels(this.ApplicationBar);
            App.IsWayPointAdded = false;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // On returning to this page after a waypoint was added, the flag is consumed here; if
            // the page was opened from the map, the page returns to it.
            if (App.IsWayPointAdded)
            {
                App.IsWayPointAdded = false;

                if (App.IsComeFromMap)
                {
                    NavigationService.GoBack();
                }
            }


            // The reference point for distance sorting is the map center when arriving from the
            // map, otherwise the observer's position; ListFavorites uses it to compute and order
            // by distance.
            if (App.IsComeFromMap)
            {
                App.MapWaypointFavorites.CenterPosition.Set(App.MapProjection.View.MapWorldCenterPosition);
            }
            else
            {
                App.MapWaypointFavorites.CenterPosition.Set(App.MapProjection.View.ObserverPosition);
            }

            // Listing comes before ShowDeletionMode because the app bar's enabled states depend on
            // the favorites count.
            ListFavorites();
            ShowDeletionMode(mSelectMultiMode);
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // The update handler is attached only while imports remain queued, so it is detached
            // here to stop the manager calling back into a page that is gone.
            if (mImportCaches.Count > 0)
            {
                App.GeocachingManager.GeocacheUpdateDone -= GeocachingManager_GeocacheUpdateDone;
            }
            // Leaving the page always ends multi-select mode and clears the selection flags on the
            // shared collection.
            if (mSelectMultiMode)
            {
                App.MapWaypointFavorites.DeselectAll();
                var wp = App.MapWaypointFavorites.Current;
                mSelectMultiMode = false;
            }
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            // The default back navigation is always cancelled: in multi-select mode the first back
            // press only leaves that mode, otherwise DoCancel either closes the go menu or
            // navigates back.
            if (mSelectMultiMode)
            {
                App.MapWaypointFavorites.DeselectAll();
                var wp = App.MapWaypointFavorites.Current;
                mSelectMultiMode = false;
                ShowDeletionMode(mSelectMultiMode);
                e.Cancel = true;
            }
            else
            {
                e.Cancel = true;
                DoCancel();
            }
        }

        private void AppBar_Add(object sender, EventArgs e)
        {
            // In trial mode, adding is refused once five favorites exist.
            if (App.IsTrialMode && App.MapWaypointFavorites.Count >= 5)
            {
                MessageBox.Show(AppResources.String_Trial_Favorites_Limit, AppResources.String_Trial_Mode, MessageBoxButton.OK);
                return;
            }

            // Clearing the shared position before navigating means the add page gets no position
            // from a previous use.
            App.PositionForAddWaypoint = null;
            NavigationService.Navigate(new Uri("/Pages/PageAddFavorite.xaml", UriKind.Relative));
        }

        private void AppBar_OK(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void AppBar_Cancel(object sender, EventArgs e)
        {
            DoCancel();
        }

        private void AppBar_Info(object sender, EventArgs e)
        {
            if (App.MapWaypointFavorites.Current != null)
            {
                ShowDetails(App.MapWaypointFavorites.Current);
            }
        }
        
        private void AppBar_Delete(object sender, EventArgs e)
        {
            // In multi-select mode the delete button removes every selected waypoint after one
            // confirmation; in single mode it removes only Current.
            if (mSelectMultiMode)
            {
                if (MessageBox.Show(AppResources.String_Want_delete_waypoints,
                    AppResources.String_Delete, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Selected items are copied into a separate list first, so the favorites
                    // collection is not changed while it is being enumerated.
                    var ar = new List<MapWaypoint>();
                    foreach (var wp in App.MapWaypointFavorites)
                    {
                        if (wp.IsSelected)
                        {
                            ar.Add(wp);
                        }
                    }
                    // Current is cleared before removal so it never refers to a waypoint that is
                    // no longer in the collection.
                    if (ar.Contains(App.MapWaypointFavorites.Current))
                    {
                        App.MapWaypointFavorites.Current = null;
                    }
                    // Notes are saved once after the loop, and only if at least one geocache note
                    // was removed.
                    bool saveNotes = false;
                    foreach (var wp in ar)
                    {
                        // An exact type check, so only GeocacheWayPoint itself (not a subclass)
                        // has its note, keyed by geocache code, removed along with it.
                        if (wp.GetType() == typeof(GeocacheWayPoint))
                        {
                            var gwp = (GeocacheWayPoint)wp;
                            if (App.Notes[gwp.Code] != null)
                            {
                                App.Notes.Remove(App.Notes[gwp.Code]);
                                saveNotes = true;
                            }
                        }
                        App.MapWaypointFavorites.Remove(wp);
                    }
                    if (saveNotes)
                    {
                        App.Notes.Save();
                    }
                    App.MapWaypointFavorites.Save();
                    FavCount.Text = string.Format("{0}", App.MapWaypointFavorites.Count);
                }
                else
                {
                    // Cancelling the confirmation still clears the selection, and multi-select
                    // mode ends either way.
                    App.MapWaypointFavorites.DeselectAll();
                }
                mSelectMultiMode = false;
                ShowDeletionMode(mSelectMultiMode);
                var wp2 = App.MapWaypointFavorites.Current;
            }
            else
            {
                DeleteWayPoint();
            }
        }

        private void AppBar_Send(object sender, EventArgs e)
        {
            SendEmail();
        }

        private void AppBar_Go(object sender, EventArgs e)
        {
            App.GoMenuFadeIn(GoMenu, App.MapWaypointFavorites.Current);
        }

        /// <summary>
        /// Icon button 0 is always enabled and buttons 1 to 3 only when a waypoint is Current; menu
        /// items 0 and 1 also need a network connection, and item 2 only needs at least one
        /// favorite.
        /// </summary>
        protected void AppBar_ShowActivationState()
        {
            ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = true;
            ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = App.MapWaypointFavorites.Current == null ? false : true;
            ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = App.MapWaypointFavorites.Current == null ? false : true;
            ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).IsEnabled = App.MapWaypointFavorites.Current == null ? false : true;

            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[0]).IsEnabled = NetworkInterface.GetIsNetworkAvailable() && App.MapWaypointFavorites.Count > 0 ? true : false;
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[1]).IsEnabled = NetworkInterface.GetIsNetworkAvailable() && App.MapWaypointFavorites.Count > 0 ? true : false;
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[2]).IsEnabled = App.MapWaypointFavorites.Count > 0 ? true : false;
        }

        /// <summary>
        /// The go menu is treated as an overlay: when it is open, cancel only hides it and stays on
        /// the page.
        /// </summary>
        public void DoCancel()
        {
            if (GoMenu.Visibility == Visibility.Visible)
            {
                GoMenu.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The flag is reset before leaving so the previous page does not act as if it had
                // been opened from favorites.
                App.IsComeFromFavorites = false;
                NavigationService.GoBack();
            }
        }

        private void FavListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedIndex back to -1 at the end raises this event again; this check
            // ignores that second call.
            if (FavListBox.SelectedIndex != -1)
            {
                MapWaypoint selWp = (MapWaypoint) FavListBox.SelectedItem;

                bool isFirstLast = false;
                // First/last tracking only applies with more than two favorites. Example with 5
                // items in multi-select mode: tap index 0 sets mFirstSelected and toggles that
                // item alone; then tap index 4 sets mLastSelected, both flags are true, so all
                // items become selected (or all deselected if item 4 was already selected). A
                // middle tap clears both flags.
                if (App.MapWaypointFavorites.Count > 2)
                {
                    if (FavListBox.SelectedIndex == 0)
                    {
                        mFirstSelected = true;
                        isFirstLast = true;
                    }
                    else if (FavListBox.SelectedIndex == App.MapWaypointFavorites.Count - 1)
                    {
                        mLastSelected = true;
                        isFirstLast = true;
                    }
                    else
                    {
                        mFirstSelected = false;
                        mLastSelected = false;
                    }
                }


                if (mSelectMultiMode)
                {
                    if (isFirstLast && mFirstSelected && mLastSelected)
                    {
                        // The item is looked up in the collection by name, so the tap acts on the
                        // stored waypoint with that name.
                        if (App.MapWaypointFavorites[selWp.Name].IsSelected)
                        {
                            App.MapWaypointFavorites.DeselectAll();
                        }
                        else
                        {
                            App.MapWaypointFavorites.SelectAll();
                        }
                    }
                    else
                    {
                        App.MapWaypointFavorites[selWp.Name].IsSelected = !App.MapWaypointFavorites[selWp.Name].IsSelected;
                    }
                }
                else
                {
                    App.MapWaypointFavorites.Current = selWp;
                }
                // Resetting the list's selection lets the same row be tapped again to toggle it or
                // make it Current again.
                FavListBox.SelectedIndex = -1;
                ShowDeletionMode(mSelectMultiMode);
            }
        }

        /// <summary>
        /// Removes Current after confirmation; with no Current nothing is deleted, but the app bar
        /// state is still refreshed.
        /// </summary>
        private void DeleteWayPoint()
        {
            if ((App.MapWaypointFavorites.Current != null) &&
                (MessageBox.Show(AppResources.String_Want_delete_favorite,
                    AppResources.String_Delete, MessageBoxButton.OKCancel) == MessageBoxResult.OK))
            {
                MapWaypoint wp = App.MapWaypointFavorites.Current;
                if (wp.GetType() == typeof(GeocacheWayPoint))
                {
                    var gwp = (GeocacheWayPoint)wp;
                    if (App.Notes[gwp.Code] != null)
                    {
                        App.Notes.Remove(App.Notes[gwp.Code]);
                        App.Notes.Save();
                    }
                }
                // Current is cleared before Remove so it never points at the deleted waypoint, and
                // the geocache note is saved right away because only one waypoint is involved.
                App.MapWaypointFavorites.Current = null;
                App.MapWaypointFavorites.Remove(wp);
                App.MapWaypointFavorites.Save();
                FavCount.Text = string.Format("{0}", App.MapWaypointFavorites.Count);
            }
            AppBar_ShowActivationState();
        }

        /// <summary>
        /// Chooses the detail page by the waypoint's exact runtime type; a type matching none of
        /// the three branches sets only IsComeFromFavorites and does not navigate.
        /// </summary>
        protected void ShowDetails(MapWaypoint wp)
        {
            if (wp == null)
            {
                return;
            }

            App.IsComeFromFavorites = true;

            if (wp.GetType() == typeof(MapWaypoint))
            {
                App.CurrentWaypointForDetail = wp;
                App.IsWayPointEditDetailsAlsoForTarget = false;
                // The detail page is told to also edit the navigation target when the target has
                // the same name and lies within 0.000001 of this waypoint's position in the units
                // of Distance.
                if (App.MapProjection.View.TargetWayPoint != null &&
                    wp.Name.Equals(App.MapProjection.View.TargetWayPoint.Name) &&
                    wp.Position.Distance(App.MapProjection.View.TargetWayPoint.Position) < 0.000001)
                {
                    App.IsWayPointEditDetailsAlsoForTarget = true;
                }
                NavigationService.Navigate(new Uri("/Pages/PageDetailNormal.xaml", UriKind.Relative));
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
        }

        /// <summary>
        /// Units are set before distance texts are built, and texts before sorting, so the list
        /// shows distances in the chosen units from the center point set in
        /// PhoneApplicationPage_Loaded.
        /// </summary>
        protected void ListFavorites()
        {
            App.MapWaypointFavorites.EnglishUnits = App.MapOptions.MeasurementsEnglish;
            App.MapWaypointFavorites.CalcDistanceText();

            App.MapWaypointFavorites.OrderByDistance();
            FavListBox.DataContext = App.MapWaypointFavorites;

            FavCount.Text = string.Format("{0}", App.MapWaypointFavorites.Count);
        }

        private void SendEmail()
        {
            // A fixed en-US culture keeps a dot as the decimal separator in the map link's
            // coordinates whatever the phone's language; the display coordinates in the second
            // line use App.CoordFormat instead.
            var ci = new CultureInfo("en-US");

            string emailBody = string.Empty;
            if (mSelectMultiMode)
            {
                foreach (var item in App.MapWaypointFavorites)
                {
                    if (item.IsSelected)
                    {
                        // Each waypoint block is its description, the formatted latitude and
                        // longitude in parentheses, a map link, and a blank line; blocks are
                        // appended in collection order.
                        string f =
                            "{0}" +
                            "\r\n({1}, {2})" +
                            "\r\nhttp://www.openstreetmap.org/?mlat={3}&mlon={4}&zoom=18 " +
                            "\r\n\r\n";
                        string item3 = string.Format(f, 
                            item.ToString(WayPointToStringOption.EmailDescription),
                                App.CoordFormat.GetLatitude(item.Position), App.CoordFormat.GetLongitude(item.Position),
                                item.Position.Latitude.ToString(ci), item.Position.Longitude.ToString(ci));
                        emailBody = emailBody + item3;
                    }
                }
            }
            else if (App.MapWaypointFavorites.Current != null)
            {
                string f =
                    "{0}" +
                    "\r\n({1}, {2})" +
                    "\r\nhttp://www.openstreetmap.org/?mlat={3}&mlon={4}&zoom=18 " +
                    "\r\n\r\n";
                emailBody = string.Format(f,
                    App.MapWaypointFavorites.Current.ToString(WayPointToStringOption.EmailDescription),
                        App.CoordFormat.GetLatitude(App.MapWaypointFavorites.Current.Position),
                        App.CoordFormat.GetLongitude(App.MapWaypointFavorites.Current.Position),
                        App.MapWaypointFavorites.Current.Position.Latitude.ToString(ci),
                        App.MapWaypointFavorites.Current.Position.Longitude.ToString(ci));
            }

            // When no waypoint is chosen the body stays empty and no compose screen opens; the
            // recipient is left blank for the user to fill in.
            if (emailBody.Length > 0)
            {
                EmailComposeTask emailComposeTask = new EmailComposeTask
                {
                    To = "",
                    Subject = "Favorite waypoints sent by belteto",
                    Body = emailBody
                };
                emailComposeTask.Show();
            }
        }

        private void menuEmail_Click(object sender, EventArgs e)
        {
            SendEmail();
        }

        /// <summary>
        /// Handles one finished geocache update: the head of the queue is cloned into favorites and
        /// removed, then the next update starts; when the queue is empty the handler detaches,
        /// stops the progress bar, reports the count, saves and relists.
        /// </summary>
        private void GeocachingManager_GeocacheUpdateDone(object sender, GeocacheUpdateDoneEventArgs e)
        {
            mAddedCaches++;
            App.CloneAndAddAsFavoriteWaypoint(mImportCaches[0], true);
            mImportCaches.RemoveAt(0);
            if (mImportCaches.Count > 0)
            {
                App.GeocachingManager.Update(mImportCaches[0], false);
            }
            else
            {
                App.GeocachingManager.GeocacheUpdateDone -= GeocachingManager_GeocacheUpdateDone;
                PerformanceProgressBar.IsIndeterminate = false;
                MessageBox.Show(string.Format(AppResources.String_Imported_favorites, mAddedCaches), "Import", MessageBoxButton.OK);
                App.MapWaypointFavorites.Save();
                ListFavorites();
            }
        }

        /// <summary>
        /// Collects the selected waypoints (multi-select) or Current into a new collection, builds
        /// a GPX string from it and hands it to the export page through shared App fields; with
        /// nothing collected, nothing happens.
        /// </summary>
        private void menuExport_Click(object sender, EventArgs e)
        {
            var gpxWriter = new GPXWriter();
            var exportWpts = new MapWaypoints();
            if (mSelectMultiMode)
            {
                foreach (var item in App.MapWaypointFavorites)
                {
                    if (item.IsSelected)
                    {
                        exportWpts.Add(item);
                    }
                }
            }
            else
            {
                if (App.MapWaypointFavorites.Current != null)
                {
                    exportWpts.Add(App.MapWaypointFavorites.Current);
                }
            }
            if (exportWpts.Count > 0)
            {
                App.ExportGPXString = gpxWriter.BuildGPX(exportWpts);
                // The suggested file name is "Favorites" followed by the year as four digits and
                // month and day as two digits each, zero-padded, so month 3 becomes "03".
                App.GPXFilenameForDownload = "Favorites" + string.Format("{0:0000}{1:00}{2:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                NavigationService.Navigate(new Uri("/Pages/PageSelectExport.xaml", UriKind.Relative));
            }
        }

        private void menuDeleteMulti_Click(object sender, EventArgs e)
        {
            // Leaving multi-select mode through this menu item also clears any selection flags.
            if (mSelectMultiMode)
            {
                App.MapWaypointFavorites.DeselectAll();
                var wp = App.MapWaypointFavorites.Current;
            }
            mSelectMultiMode = !mSelectMultiMode;
            ShowDeletionMode(mSelectMultiMode);
        }

        /// <summary>
        /// In multi-select mode only icon button 3 stays enabled and menu item 3's text switches to
        /// the "off" label; otherwise the normal enabled states from AppBar_ShowActivationState are
        /// applied.
        /// </summary>
        protected void ShowDeletionMode(bool onoff)
        {
            if (onoff)
            {
                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = false;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = false;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).IsEnabled = true;

                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[3]).Text = AppResources.String_Select_multiple_off;
            }
            else
            {
                AppBar_ShowActivationState();

                ((ApplicationBarMenuItem)ApplicationBar.MenuItems[3]).Text = AppResources.String_Select_multiple;
            }
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[0]).IsEnabled = NetworkInterface.GetIsNetworkAvailable() && App.MapWaypointFavorites.Count > 0 ? true : false;
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[1]).IsEnabled = NetworkInterface.GetIsNetworkAvailable() && App.MapWaypointFavorites.Count > 0 ? true : false;
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[2]).IsEnabled = NetworkInterface.GetIsNetworkAvailable() && App.MapWaypointFavorites.Count > 0 ? true : false;
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[3]).IsEnabled = App.MapWaypointFavorites.Count > 0 ? true : false;
        }

        /// <summary>
        /// Acts only on Current; the go menu's three items either set Current as the navigation
        /// target (linear or compass view) or center the map on it.
        /// </summary>
        private void GoMenu_MenuSelected(object sender, Controls.GoMenuEventArgs e)
        {
            if (App.MapWaypointFavorites.Current == null)
            {
                return;
            }

            if ((e.MenuItem == Controls.GoMenuItem.GoLinear) || (e.MenuItem == Controls.GoMenuItem.Compass))
            {
                // When the trial check reports a limitation, nothing is changed and the page stays
                // open.
                if (App.CheckTrialLimitation())
                {
                    return;
                }

                App.IsComeFromFavorites = false;
                // A clone is passed as the target so later changes to the favorite do not change
                // the active target.
                App.SetTarget(App.MapWaypointFavorites.Current.Clone(), null);
                // When this page was opened from the map or compass, going back returns there;
                // otherwise the next page is opened and RemoveBackStackEntry is set for it.
                if (App.IsComeFromMap || App.IsComeFromCompass)
                {
                    NavigationService.GoBack();
                }
                else
                {
                    App.RemoveBackStackEntry = true;
                    if (e.MenuItem == Controls.GoMenuItem.GoLinear)
                    {
                        App.NavigateToMapPage(NavigationService);
                    }
                    else
                    {
                        NavigationService.Navigate(new Uri("/Pages/PageMonitor.xaml", UriKind.Relative));
                    }
                }
                AppBar_ShowActivationState();
            }
            else if (e.MenuItem == Controls.GoMenuItem.CenterMap)
            {
                App.IsComeFromFavorites = false;
                // Map centering on the observer is switched off so the newly set center is not
                // replaced by the observer's position.
                App.MapProjection.View.MapWorldCenterPosition.Set(App.MapWaypointFavorites.Current.Position);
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
        }

        /// <summary>
        /// A double tap opens details of Current, which the first tap of the gesture has already
        /// set through SelectionChanged; it is ignored in multi-select mode, where taps only toggle
        /// selection.
        /// </summary>
        private void FavListBox_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (mSelectMultiMode)
            {
                return;
            }
            
            if (App.MapWaypointFavorites.Current != null)
            {
                ShowDetails(App.MapWaypointFavorites.Current);
            }
        }

        /// <summary>
        /// Refills the shared download list with only the GeocacheWayPoint favorites, then opens
        /// the download page with a query flag marking this as a favorites update.
        /// </summary>
        private void menuUpdateAll_Click(object sender, EventArgs e)
        {
            App.MapWaypointsForDownload.Clear();

            foreach (var item in App.MapWaypointFavorites)
            {
                if (item.GetType() == typeof(GeocacheWayPoint))
                {
                    App.MapWaypointsForDownload.Add(item);
                }
            }

            NavigationService.Navigate(new Uri("/Pages/PageDownloadCaches.xaml?UpdateFavorites=true", UriKind.Relative));
        }
    }
}
