/*
 * Shows one map source, picked by the MapCode query value, with its details, the downloaded tile
 * collections for that code and a way to clear its cache. The first Loaded reads the query, binds
 * the source, shows the ticket box when the URL pattern holds "{t}" and fills the download list.
 * The delete handlers of App.DownloadedMaps are attached on every Loaded and removed on Unloaded,
 * which also saves the ticket text. Picking a list entry sets mDownloads.Current, which the
 * refresh and delete buttons need, and those buttons are enabled only on the downloads pivot item.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using MyTrax.Model.MapPresentation;

namespace MyTrax.Pages
{
    public partial class PageMapInfo2 : PhoneApplicationPage
    {
        #region Helper
        /// <summary>
        /// Stays empty if the query has no MapCode, and is still used as the key into
        /// App.MapSources.
        /// </summary>
        protected String mMapCode = String.Empty;
        protected bool mNeedsTicket = false;
        /// <summary>
        /// Settings key for the ticket, built from the source's Key: a Key of "abc" gives
        /// "abc_ticket".
        /// </summary>
        protected String mTicketParameter = String.Empty;

        /// <summary>
        /// Pivot item positions that the pivot and app bar handlers compare against, so they must
        /// match the order of the pivot items.
        /// </summary>
        protected int mIndexCache = 2;
        protected int mIndexDownloads = 1;
        protected int mIndexInfo = 0;

        /// <summary>
        /// Holds only the collectors whose MapCode equals mMapCode; UpdateDownloadList rebuilds it,
        /// and its Current is the chosen download.
        /// </summary>
        protected MapTileCollection mDownloads = new MapTileCollection();
        #endregion

        #region Constructor
        public PageMapInfo2()
        {
            InitializeComponent();

            App.AppBarRenameLabels(ApplicationBar);
        }
        #endregion

        #region Navigation Events
        // Page Events
        bool mIsLoaded = false;

        /// <summary>
        /// As on the map file page, the handlers are attached on every Loaded, because Unloaded
        /// removes them each time.
        /// </summary>
        void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Reading the query and binding run once, so going back to the page keeps the typed
            // ticket and the current list.
            if (!mIsLoaded)
            {
                // Map code
                if (NavigationContext.QueryString.ContainsKey("MapCode"))
                {
                    mMapCode = NavigationContext.QueryString["MapCode"];
                }

                // Ticket?
                mNeedsTicket = App.MapSources[mMapCode].UrlPattern.Contains("{t}");
                // The ticket key is built even when no ticket is needed, but it is only read or
                // written when mNeedsTicket is true.
                mTicketParameter = String.Format("{0}_ticket", App.MapSources[mMapCode].Key);

                DataContext = App.MapSources[mMapCode];

                if (App.MapSources[mMapCode].CopyrightURL.Length == 0)
                {
                    License.Visibility = Visibility.Collapsed;
                    License.Content = App.MapSources[mMapCode].CopyrightURL;
                }

                // Ticket
                TicketPanel.Visibility = (mNeedsTicket) ? Visibility.Visible : Visibility.Collapsed;

                if (mNeedsTicket)
                {
                    // A missing setting falls back to an empty string, so the box starts blank.
                    txtTicket.Text = App.AppSettings.GetProperty(mTicketParameter, String.Empty).ToString();
                }

                // Tile SQLite files
                UpdateDownloadList();
            }

            mIsLoaded = true;

            // Both events lead to a progress reset, a message and a rebuilt list, so they must be
            // attached while the page is shown.
            App.DownloadedMaps.DeleteDone += new EventHandler<DeleteDoneEventArgs>(DownloadedMaps_DeleteDone);
            App.DownloadedMaps.DeleteFilesDone += new EventHandler<DeleteDoneEventArgs>(DownloadedMaps_DeleteFilesDone);
        }

        void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.DownloadedMaps.DeleteDone -= new EventHandler<DeleteDoneEventArgs>(DownloadedMaps_DeleteDone);
            App.DownloadedMaps.DeleteFilesDone -= new EventHandler<DeleteDoneEventArgs>(DownloadedMaps_DeleteFilesDone);

            // The typed ticket is kept only for sources that need one, and Save writes it to
            // storage at once.
            if (mNeedsTicket)
            {
                App.AppSettings.SetProperty(mTicketParameter, txtTicket.Text);
                App.AppSettings.Save();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clears and refills the list from App.DownloadedMaps, so it is called again after each
        /// delete to drop removed collectors.
        /// </summary>
        protected void UpdateDownloadList()
        {
            // Find download collectors for this map code
            mDownloads.Clear();
            
            // Search the downloaded map collections
            foreach (MapTileCollector collector in App.DownloadedMaps)
            {
                // same map?
                if (collector.MapCode.Equals(mMapCode))
                {
                    mDownloads.Add(collector);
                }
            }

            // Tile SQLite files
            DownloadsListBox.DataContext = mDownloads;
            // Gives a tall list when there are downloads and a small one when there are none.
            DownloadsListBox.Height = (mDownloads.Count > 0) ? 570 : 50;
        }
        #endregion

        #region Map Cache
        /// <summary>
        /// The bar spins only when DeleteFilesAsync returns true, and
        /// DownloadedMaps_DeleteFilesDone stops it again.
        /// </summary>
        private void ClearCache_Click(object sender, RoutedEventArgs e)
        {
            // Clear the isolated storage for this map
            if (App.DownloadedMaps.DeleteFilesAsync(App.MapSources, mMapCode, String.Empty, true))
            {
                PerformanceProgressBar.IsIndeterminate = true;
            }
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            WebBrowserTask wtask = new WebBrowserTask() { Uri = new Uri(App.MapSources[mMapCode].CopyrightURL, UriKind.Absolute) };
            wtask.Show();
        }

        // tile deletion finished
        void DownloadedMaps_DeleteDone(object sender, DeleteDoneEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            MessageBox.Show(string.Format(AppResources.String_Tiles_Deleted, e.DeletedTilesCount),AppResources.String_Info, MessageBoxButton.OK);

            // ... update list
            UpdateDownloadList();
        }

        /// <summary>
        /// Matches are gathered into a separate list first, so App.DownloadedMaps is not changed
        /// while it is being enumerated.
        /// </summary>
        void DownloadedMaps_DeleteFilesDone(object sender, DeleteDoneEventArgs e)
        {
            // remove downloaded map collections of the deleted map
            List<MapTileCollector> delete = new List<MapTileCollector>();

            // Search the downloaded map collections
            foreach (MapTileCollector collector in App.DownloadedMaps)
            {
                // same map?
                if (collector.MapCode.Equals(mMapCode))
                {
                    delete.Add(collector);
                }
            }

            // Delete collectors
            foreach (MapTileCollector collector in delete)
            {
                // Removal and the Save below keep the stored collector list in step with the
                // deleted tiles.
                App.DownloadedMaps.Remove(collector);
            }

            // Save collector list
            App.DownloadedMaps.Save();

            // tile deletion finished
            PerformanceProgressBar.IsIndeterminate = false;
            MessageBox.Show(string.Format(AppResources.String_Tiles_Deleted, e.DeletedTilesCount), AppResources.String_Info, MessageBoxButton.OK);

            // ... update list
            UpdateDownloadList();
        }
        #endregion

        #region Application bar events
        // Refresh current map
        private void appbar_refresh_Click(object sender, EventArgs e)
        {
            // Acts only on the downloads pivot item with a chosen download, because the new
            // collector copies its settings from mDownloads.Current.
            if (Pivot.SelectedIndex == mIndexDownloads && mDownloads.Current != null)
            {
                // Take map update details from the selected download
                App.MapTileDownloader.Collector = new MapTileCollector();
                App.MapTileDownloader.Collector.MapCode = mMapCode;
                // The new collector gets the chosen download's box, zoom range and name, so the
                // downloader loads the same area again.
                App.MapTileDownloader.Collector.BoundingBox.Set(mDownloads.Current.BoundingBox);
                App.MapTileDownloader.Collector.Zoom = mDownloads.Current.Zoom;
                App.MapTileDownloader.Collector.ZoomTo = mDownloads.Current.ZoomTo;
                App.MapTileDownloader.Collector.Name = mDownloads.Current.Name;
                // Both flags are set on the shared downloader before navigating to the download
                // page.
                App.MapTileDownloader.UpdateMode = true;
                App.MapTileDownloader.IsRefresh = true; // map refresh only (no changes in missing area)

                // Open download page for loading selection description
                NavigationService.Navigate(new Uri("/Pages/PageDownloadMap.xaml", UriKind.Relative));
            }
        }

        // File deletion
        private void appbar_delete_Click(object sender, EventArgs e)
        {
            if (Pivot.SelectedIndex == mIndexDownloads && mDownloads.Current != null)
            {
                // Delete from filesystem?
                MessageBoxResult result = MessageBox.Show(AppResources.String_Delete_Downloaded_Map, AppResources.String_Question, MessageBoxButton.OKCancel);
                // Cancel leaves the selection and the files as they are.
                if (result == MessageBoxResult.Cancel)
                {
                    return;
                }

                // deleting map tiles may last longer => update details page and delete item from map list afterwards
                MapTileCollector deleteItem = mDownloads.Current;
                // Current is cleared before the async delete, so refresh or delete cannot pick the
                // item again while it is being removed.
                mDownloads.Current = null;

                // Select map source
                MapSources mapSources = App.MapSources;
                // Codes starting with "USER" in any case use the user map sources: "user1" becomes
                // "USER1" and matches.
                if (deleteItem.MapCode.ToUpper().StartsWith("USER"))
                {
                    mapSources = App.MapSourcesUser;
                }

                // Delete tiles
                if (App.DownloadedMaps.DeleteAsync(mapSources, deleteItem))
                {
                    // The bar spins only if the delete started; DownloadedMaps_DeleteDone stops it
                    // and rebuilds the list.
                    PerformanceProgressBar.IsIndeterminate = true;
                }
            }
        }
        #endregion

        #region Page events
        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // On the info and cache items both app bar buttons are disabled, since they only act
            // on a chosen download.
            if ((Pivot.SelectedIndex == mIndexInfo) || (Pivot.SelectedIndex == mIndexCache))
            {
                ApplicationBar.Buttons[0].IsEnabled = false;
                ApplicationBar.Buttons[1].IsEnabled = false;
            }
            else
            {
                // Any index other than the three known ones leaves the buttons as they were.
                if (Pivot.SelectedIndex == mIndexDownloads)
                {
                    ApplicationBar.Buttons[0].IsEnabled = true;
                    ApplicationBar.Buttons[1].IsEnabled = true;
                }
            }
        }

        // Show tile database infos
        private void DownloadsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 means the selection was cleared; then Current keeps its last value.
            if (DownloadsListBox.SelectedIndex != -1)
            {
                MapTileCollector selected = (MapTileCollector)DownloadsListBox.SelectedItem;
                mDownloads.Current = selected;
            }
        }
        #endregion
    }
}
