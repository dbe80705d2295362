/*
 * Shows the stored tracks in a pivot with a sortable list. The application bar is rebuilt to match
 * the selected pivot item and whether multi-select is on. Commands read and change the shared
 * App.TrackingManager state, mainly Tracks.Current, which single taps set and which Info, Go,
 * Delete and Upload act on. Multi-select mode instead toggles each track's IsSelected flag and
 * deletes the flagged tracks in one batch. Navigating away for download or upload sets a mode
 * flag; the Loaded handler reads it on return to re-sort the list or mark the current track as
 * uploaded.
 */
using MyTrax.Model.GPX;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

namespace MyTrax.Pages
{
    public partial class PageTrackManager : PhoneApplicationPage
    {
        /// <summary>
        /// Pivot index of the tracks page. Build_AppBar and EnableAppBar fill and enable buttons
        /// only while this page is selected.
        /// </summary>
        protected int IndexTracks = 0;

        /// <summary>
        /// Display entries bound to the SortBy control. Their order must match the indices in
        /// Method2Index and Index2Method.
        /// </summary>
        protected List<SortByMenuItem> SortMethods = new List<SortByMenuItem>();

        protected int IndexRecord = 1;
        /// <summary>
        /// In multi-select mode, taps toggle a track's IsSelected flag instead of making it
        /// current, and the bar offers batch delete.
        /// </summary>
        protected bool is_multi_mode = false;

        /// <summary>
        /// Set before opening the export page. Loaded checks it together with App.UploadSuccessful
        /// on return.
        /// </summary>
        protected bool is_upload_mode = false;
        /// <summary>
        /// Set before opening the import page, so the next Loaded re-sorts the list.
        /// </summary>
        protected bool is_download_mode = false;

        protected int mUpdateCounter = 0;
        protected int mUpdateLimit = 0;

        /// <summary>
        /// mSortByOpen tracks whether the sort panel is visible. mSortByChanged is set only after a
        /// gesture on the SortBy control, so setting SelectedIndex in Loaded doesn't alter the sort
        /// method.
        /// </summary>
        protected bool mSortByOpen = false;
        protected bool mSortByChanged = false;

        /// <summary>
        /// False until the first Loaded. This keeps Pivot_SelectionChanged from building the bar
        /// early and makes the first load sort.
        /// </summary>
        protected bool is_loaded = false;

        public PageTrackManager()
        {
            InitializeComponent();

            // The order here fixes the indices 0 to 4 used by both maps below; for example, Length
            // is entry 1 and maps to TracksSortBy.Length.
            SortMethods.Add(new SortByMenuItem(AppResources.String_Name));
            SortMethods.Add(new SortByMenuItem(AppResources.String_Length));
            SortMethods.Add(new SortByMenuItem(AppResources.String_Duration));
            SortMethods.Add(new SortByMenuItem(AppResources.String_Date));
            SortMethods.Add(new SortByMenuItem(AppResources.String_Altitude));

            // Both dictionaries already exist here, because field initializers run before the
            // constructor body even though the fields are declared below it.
            Method2Index.Add(Model.Track.TracksSortBy.Name, 0);
            Method2Index.Add(Model.Track.TracksSortBy.Length, 1);
            Method2Index.Add(Model.Track.TracksSortBy.Duration, 2);
            Method2Index.Add(Model.Track.TracksSortBy.Date, 3);
            Method2Index.Add(Model.Track.TracksSortBy.HeightDifference, 4);

            Index2Method.Add(0, Model.Track.TracksSortBy.Name);
            Index2Method.Add(1, Model.Track.TracksSortBy.Length);
            Index2Method.Add(2, Model.Track.TracksSortBy.Duration);
            Index2Method.Add(3, Model.Track.TracksSortBy.Date);
            Index2Method.Add(4, Model.Track.TracksSortBy.HeightDifference);
        }

        private System.Collections.Generic.Dictionary<Model.Track.TracksSortBy, int> Method2Index = new System.Collections.Generic.Dictionary<Model.Track.TracksSortBy, int>();
        private System.Collections.Generic.Dictionary<int, Model.Track.TracksSortBy> Index2Method = new System.Collections.Generic.Dictionary<int, Model.Track.TracksSortBy>();

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            SortBy.DataContext = SortMethods;
            // Selecting the stored method here leaves it unchanged, since mSortByChanged is still
            // false when SortBy_SelectionChanged fires.
            SortBy.SelectedIndex = Method2Index[App.TrackingManager.SortMethod];
            SortDescend.IsChecked = App.TrackingManager.SortDescend;

            TracksListBox.DataContext = App.TrackingManager.Tracks;

            // Sorts on the first load and after returning from the download page; other returns
            // keep the current list order.
            if (!is_loaded || is_download_mode)
            {
                App.TrackingManager.Sort();
            }

            is_loaded = true;
            is_download_mode = false;


            // Set when the upload page was opened; returning here after a successful upload marks
            // the track as uploaded and saves the index.
            if (App.TrackingManager.Tracks.Current != null && is_upload_mode && App.UploadSuccessful)
            {
                is_upload_mode = false;

                App.TrackingManager.Tracks.Current.Statistics.IsUploaded = true;
                App.TrackingManager.SaveIndex();

                App.TrackingManager.Tracks.Current.SendPropertyChangedEvents();
            }

            // Rebuilt on each load, so button enablement reflects the current track and network
            // state after returning.
            Build_AppBar();
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Both checks can apply in one press. An open sort panel is closed without re-sorting
            // and multi mode is left, and either one cancels leaving the page.
            if (mSortByOpen)
            {
                mSortByOpen = false;
                ShowSortBy(mSortByOpen, false);

                e.Cancel = true;
            }

            if (is_multi_mode)
            {
                ToggleMultiMode();

                e.Cancel = true;
            }
        }

        private void ActiveListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void TracksListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting SelectedIndex to -1 below fires this handler again; this guard makes that
            // second call do nothing.
            if (TracksListBox.SelectedIndex != -1)
            {
                Model.Track.Track _track = (Model.Track.Track)TracksListBox.SelectedItem;
                if (is_multi_mode)
                {
                    // Clearing the list selection afterwards lets the same row be tapped again to
                    // flip its flag back.
                    _track.IsSelected = !_track.IsSelected;
                    TracksListBox.SelectedIndex = -1;
                }
                else
                {
                    // This becomes the track that Info, Go, Delete and Upload act on.
                    App.TrackingManager.Tracks.Current = _track;
                }

                // Re-evaluates enablement; for example, batch delete turns on once any track is
                // flagged.
                EnableAppBar();
            }
        }

        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped until the first Loaded, which builds the bar itself.
            if (is_loaded)
            {
                Build_AppBar();
            }
        }

        private void Build_AppBar()
        {
            if (ApplicationBar == null)
            {
                ApplicationBar = new ApplicationBar();
            }

            // The bar is emptied and refilled each time, so EnableAppBar can address buttons and
            // menu items by position. Any change to the order here must be mirrored there.
            ApplicationBar.Buttons.Clear();
            ApplicationBar.MenuItems.Clear();

            // On any other pivot item the bar stays empty and EnableAppBar minimizes it.
            if (Pivot.SelectedIndex == IndexTracks)
            {
                // Multi mode gets one button (delete) and one menu item (leave multi mode), each
                // at index 0.
                if (is_multi_mode)
                {
                    ApplicationBarIconButton button = null;
                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.delete.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Delete;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Delete);

                    ApplicationBarMenuItem menu = new ApplicationBarMenuItem();
                    menu.Text = AppResources.String_Select_multiple_off;
                    ApplicationBar.MenuItems.Add(menu);
                    menu.Click += new EventHandler(menuMulti_Click);
                }
                else
                {
                    // Normal mode positions: buttons 0 sort, 1 info, 2 go, 3 download; menu items
                    // 0 delete, 1 upload, 2 multi-select.
                    ApplicationBarIconButton button = null;

                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.sort.order.png", UriKind.Relative));
                    button.Text = AppResources.String_Sort_by;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_SortBy);

                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.info2.png", UriKind.Relative));
                    button.Text = AppResources.String_Info;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Info);

                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.go.png", UriKind.Relative));
                    button.Text = AppResources.String_Go;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Go);

                    button = new ApplicationBarIconButton(new Uri("/Images/appbar.download.rest.png", UriKind.Relative));
                    button.Text = AppResources.String_Download;
                    ApplicationBar.Buttons.Add(button);
                    button.Click += new EventHandler(AppBar_Download);


                    ApplicationBarMenuItem menu = new ApplicationBarMenuItem();
                    menu.Text = AppResources.String_Menu_Delete;
                    ApplicationBar.MenuItems.Add(menu);
                    // Shares AppBar_Delete with the multi-mode button; that handler branches on
                    // is_multi_mode.
                    menu.Click += new EventHandler(AppBar_Delete);

                    menu = new ApplicationBarMenuItem();
                    menu.Text = AppResources.String_Menu_Upload;
                    ApplicationBar.MenuItems.Add(menu);
                    menu.Click += new EventHandler(menuUpload_Click);

                    menu = new ApplicationBarMenuItem();
                    menu.Text = AppResources.String_Select_multiple;
                    ApplicationBar.MenuItems.Add(menu);
                    menu.Click += new EventHandler(menuMulti_Click);
                }
            }

            EnableAppBar();
        }

        private void EnableAppBar()
        {
            // The index-based access below relies on Build_AppBar having filled the bar for the
            // same pivot item and mode.
            if (Pivot.SelectedIndex == IndexTracks)
            {
                ApplicationBar.Mode = ApplicationBarMode.Default;

                if (is_multi_mode)
                {
                    // Batch delete is enabled as soon as one flagged track is found. With none
                    // flagged it stays disabled.
                    bool _tracksSelected = false;
                    foreach(MyTrax.Model.Track.Track _trk in App.TrackingManager.Tracks)
                    {
                        if (_trk.IsSelected)
                        {
                            _tracksSelected = true;
                            break;
                        }
                    }

                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = _tracksSelected;

                    ((ApplicationBarMenuItem)ApplicationBar.MenuItems[0]).IsEnabled = true;
                }
                else
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = true;
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = (App.TrackingManager.Tracks.Current != null);
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = (App.TrackingManager.Tracks.Current != null);
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).IsEnabled = NetworkInterface.GetIsNetworkAvailable();

                    // Button 2 shows a stop icon for an active track and the go icon otherwise,
                    // matching what AppBar_Go will do. With no current track the icon is left as
                    // it was.
                    if (App.TrackingManager.Tracks.Current != null)
                    {
                        if (App.TrackingManager.Tracks.Current.IsActive)
                        {
                            ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IconUri = new Uri("/Images/appbar.nogo.png", UriKind.Relative);
                        }
                        else
                        {
                            ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IconUri = new Uri("/Images/appbar.go.png", UriKind.Relative);
                        }
                    }

                    ((ApplicationBarMenuItem)ApplicationBar.MenuItems[0]).IsEnabled = (App.TrackingManager.Tracks.Current != null);
                    ((ApplicationBarMenuItem)ApplicationBar.MenuItems[1]).IsEnabled = NetworkInterface.GetIsNetworkAvailable() && (App.TrackingManager.Tracks.Current != null);
                    ((ApplicationBarMenuItem)ApplicationBar.MenuItems[2]).IsEnabled = true;
                }
            }
            else
            {
                // Minimized, since the bar holds no buttons on the other pivot items.
                ApplicationBar.Mode = ApplicationBarMode.Minimized;
            }
        }

        private void AppBar_Info(object sender, EventArgs e)
        {
            if (Pivot.SelectedIndex == IndexTracks)
            {
                if (App.TrackingManager.Tracks.Current != null)
                {
                    App.TrackingManager.CurrentTrack =  App.TrackingManager.Tracks.Current;
                    NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?DeleteTrackManagerPage=true", UriKind.Relative));
                }
            }
        }

        private void AppBar_Go(object sender, EventArgs e)
        {
            if (App.TrackingManager.Tracks.Current == null)
            {
                return;
            }

            if (App.TrackingManager.Tracks.Current.IsActive)
            {
                // Navigation is stopped only when it runs on this same track, compared by file
                // name.
                if (App.TrackNavigation.ActiveTrack != null && App.TrackNavigation.ActiveTrack.FileName.Equals(App.TrackingManager.Tracks.Current.FileName))
                {
                    App.StopNavigation();
                }

                // The bar is refreshed only when deactivation reports success, which swaps the
                // stop icon back to go.
                if (App.TrackingManager.DeactivateTrack(App.TrackingManager.Tracks.Current))
                {
                    EnableAppBar();
                }
            }
            else
            {
                // Activation is refused once the active count reaches the maximum. For example,
                // with a maximum of 3 and 3 active tracks, the limit message shows instead.
                if (App.TrackingManager.GetNumberOfActiveTracks() < App.TrackingManager.GetMaxNumberOfActiveTracks())
                {
                    if (App.TrackingManager.ActivateTrack(App.TrackingManager.Tracks.Current, true, false))
                    {
                        // A track with maneuvers can also be started as a route after
                        // confirmation; otherwise it is only activated for the map.
                        if (App.TrackingManager.Tracks.Current.GetNumberOfManeuvers() > 0)
                        {
                            if (MessageBox.Show(AppResources.String_Question_Activate_as_Route, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                            {
                                App.StartNavigation(App.TrackingManager.Tracks.Current);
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

                        // When the first path segment has a point, the map is centred on that
                        // first point and ObserverCenterMap is cleared.
                        if (App.TrackingManager.Tracks.Current.Path.Count > 0 && App.TrackingManager.Tracks.Current.Path[0].Points.Count > 0)
                        {
                            App.MapProjection.View.MapWorldCenterPosition.Set(App.TrackingManager.Tracks.Current.Path[0].Points[0].Position);
                            App.MapProjection.View.ObserverCenterMap = false;
                        }

                        EnableAppBar();
                    }
                }
                else
                {
                    MessageBox.Show(string.Format(AppResources.String_Limited_number_active_tracks, App.TrackingManager.GetMaxNumberOfActiveTracks()), AppResources.String_Info, MessageBoxButton.OK);
                }
            }
        }

        private void AppBar_Download(object sender, EventArgs e)
        {
            // Makes the next Loaded re-sort, so a downloaded track takes its place in the order.
            is_download_mode = true;
            NavigationService.Navigate(new Uri("/Pages/PageSelectImport2.xaml?TrackMode=true&HideURL=true", UriKind.Relative));
        }

        private void AppBar_Search(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageSearch2.xaml?OnlyGPSiesAndAddress=true", UriKind.Relative));
        }

        private void AppBar_Delete(object sender, EventArgs e)
        {
            if (is_multi_mode)
            {
                // Flagged tracks are gathered first, so the confirmation can show their count and
                // the deletion loop runs over this separate list instead of Tracks.
                List<Model.Track.Track> _tracksSelected = new List<Model.Track.Track>();
                foreach (MyTrax.Model.Track.Track _trk in App.TrackingManager.Tracks)
                {
                    if (_trk.IsSelected)
                    {
                        _tracksSelected.Add(_trk);
                    }
                }

                if (MessageBox.Show(string.Format(AppResources.String_Want_delete_tracks, _tracksSelected.Count), AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    foreach (MyTrax.Model.Track.Track _trk in _tracksSelected)
                    {                        
                        // Each track is deactivated before deletion. The index is saved once after
                        // the loop rather than per track.
                        App.TrackingManager.DeactivateTrack(_trk);
                        App.TrackingManager.DeleteTrack(_trk, false, false);
                    }

                    App.TrackingManager.SaveIndex();

                    // Leaving multi mode clears the remaining flags and rebuilds the bar. On
                    // Cancel, the mode and flags stay.
                    ToggleMultiMode();
                }
            }
            else
            {
                if (App.TrackingManager.Tracks.Current != null)
                {
                    Model.Track.Track _track = App.TrackingManager.Tracks.Current;

                    bool _delete = false;

                    // Only a track with a negative ActiveIndex is offered for deletion; any other
                    // is just deactivated. For example, a track at ActiveIndex 0 is deactivated
                    // with no prompt and kept.
                    if (_track.ActiveIndex < 0)
                    {
                        if (MessageBox.Show(AppResources.String_Want_delete_track, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            _delete = true;
                        }
                    }

                    // Runs whether or not deletion was confirmed, so a cancelled prompt still
                    // leaves the track deactivated.
                    App.TrackingManager.DeactivateTrack(_track);
                    if (_delete)
                    {
                        App.TrackingManager.DeleteTrack(_track, false, true);
                    }

                    EnableAppBar();
                }
            }
        }

        private void AppBar_SortBy(object sender, EventArgs e)
        {
            // Closing the panel through this button passes apply as false, so the list isn't
            // re-sorted.
            mSortByOpen = !mSortByOpen;
            ShowSortBy(mSortByOpen, false);
        }

        private void menuUpload_Click(object sender, EventArgs e)
        {
            if (App.TrackingManager.Tracks.Current != null)
            {
                // Loads the points only when they are missing.
                if (App.TrackingManager.Tracks.Current.Path == null || App.TrackingManager.Tracks.Current.Path.Count == 0 || App.TrackingManager.Tracks.Current.Path[0].Points.Count == 0)
                {
                    if (!App.TrackingManager.LoadTrack(App.TrackingManager.Tracks.Current, App.WayPointTypes))
                    {
                        MessageBox.Show("Error while loading track for upload", AppResources.String_Error, MessageBoxButton.OK);
                        return;
                    }
                }

                GPXWriter _gpxWriter = new GPXWriter();
                App.ExportGPXString = _gpxWriter.BuildGPX(App.TrackingManager.Tracks.Current);
                // Spaces become underscores; for example, a track named "Evening Ride" yields
                // "Evening_Ride".
                App.GPXFilenameForDownload = string.Format("{0}", App.TrackingManager.Tracks.Current.Name.Replace(" ", "_"));

                // Reset here so that only a success reported during this visit to the export page
                // marks the track uploaded in Loaded.
                App.UploadSuccessful = false;

                is_upload_mode = true;

                NavigationService.Navigate(new Uri("/Pages/PageSelectExport.xaml?UploadMode=true", UriKind.Relative));
            }
        }

        private void menuDelete_Click(object sender, EventArgs e)
        {
        }

        private void menuMulti_Click(object sender, EventArgs e)
        {
            ToggleMultiMode();
        }

        protected void ToggleMultiMode()
        {
            // Leaving multi mode clears every flag and the manager's CurrentTrack before the bar
            // is rebuilt for the other mode.
            if (is_multi_mode)
            {
                foreach (MyTrax.Model.Track.Track _trk in App.TrackingManager.Tracks)
                {
                    _trk.IsSelected = false;
                }

                App.TrackingManager.CurrentTrack = null;
            }

            is_multi_mode = !is_multi_mode;

            Build_AppBar();
        }

        private void SortBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes not preceded by a gesture, such as the one caused by
            // setting SelectedIndex in Loaded.
            if (mSortByChanged)
            {
                App.TrackingManager.SortMethod = Index2Method[SortBy.SelectedIndex];
                mSortByChanged = false;

                mSortByOpen = false;
                // apply defaults to true, so choosing a method closes the panel and re-sorts.
                ShowSortBy(false);
            }
        }

        private void SortBy_ManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs e)
        {
            mSortByChanged = true;
        }

        private void SortDescend_ManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs e)
        {
            // Stores the negation of the check state read when the gesture completes, then closes
            // the panel and re-sorts.
            App.TrackingManager.SortDescend = !SortDescend.IsChecked.Value;

            mSortByOpen = false;
            ShowSortBy(false);
        }

        protected void ShowSortBy(bool show, bool apply = true)
        {
            // The list is shortened while the sort panel is visible and restored to its full
            // height when the panel is hidden.
            if (show)
            {
                TracksListBox.Height = 295;
                CanvasSortBy.Visibility = Visibility.Visible;
            }
            else
            {
                TracksListBox.Height = 593;
                CanvasSortBy.Visibility = Visibility.Collapsed;

                if (apply)
                {
                    // The progress bar is indeterminate only around the Sort call, which runs on
                    // this thread.
                    PerformanceProgressBar.IsIndeterminate = true;
                    App.TrackingManager.Sort();
                    PerformanceProgressBar.IsIndeterminate = false;
                }
            }
        }

        private bool CheckOutdoorLicense()
        {
            // Without the outdoor version, this returns false and shows a notice when more than
            // one track exists, and true for zero or one track. With the outdoor version it always
            // returns true.
            if (!App.IsOutdoorVersion)
            {
                if (App.TrackingManager.Tracks.Count > 1)
                {
                    MessageBox.Show(AppResources.String_OutdoorInApp_Message, AppResources.String_Outdoor_feature, MessageBoxButton.OK);
                    return false;
                }

                return true;
            }
            else
            {
                return App.IsOutdoorVersion;
            }
        }

        private void TracksListBox_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A double tap opens the details page like the Info button, using whichever track is
            // Tracks.Current.
            if (App.TrackingManager.Tracks.Current != null)
            {
                App.TrackingManager.CurrentTrack = App.TrackingManager.Tracks.Current;
                NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?DeleteTrackManagerPage=true", UriKind.Relative));
            }
        }
    }
}
