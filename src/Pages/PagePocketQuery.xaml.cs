/*
 * Loads the user's pocket query list through App.LiveClient. On import, it fetches the selected
 * query's caches, queues each one as a waypoint holding only its code, and moves on to the
 * download page. Loaded attaches both completion handlers and Unloaded detaches them, so replies
 * are handled only while the page is shown. The list is requested only while mList is empty, so
 * returning to the page keeps the list already loaded. mList.Current follows the list box
 * selection, and both the import request and its reply read it. The progress bar spins while
 * either request is pending.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using MyTrax.GCLiveV6;
using MyTrax.Model.GCLiveAPI;
using MyTrax.Model.WayPoint;

namespace MyTrax.Pages
{
    public partial class PagePocketQuery : PhoneApplicationPage
    {
        /// <summary>
        /// Only ever added to, by the list reply; nothing here clears it.
        /// </summary>
        protected GCPQList mList = new GCPQList();

        public PagePocketQuery()
        {
            InitializeComponent();
            App.AppBarRenameLabels(ApplicationBar);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // App.LiveClient outlives the page, so without the removals in Unloaded every later
            // Loaded would add another handler and each reply would run them all.
            App.LiveClient.GetPocketQueryListCompleted += LiveClient_GetPocketQueryListCompleted;
            App.LiveClient.GetPocketQueryDataCompleted += LiveClient_GetPocketQueryDataCompleted;
            PQListBox.DataContext = mList;
            if (mList.Count == 0)
            {
                PerformanceProgressBar.IsIndeterminate = true;
                App.LiveClient.GetPocketQueryListAsync(App.GCLiveSettings.AccessToken);
            }
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.LiveClient.GetPocketQueryListCompleted -= LiveClient_GetPocketQueryListCompleted;
            App.LiveClient.GetPocketQueryDataCompleted -= LiveClient_GetPocketQueryDataCompleted;
        }

        private void PQListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mList.Current = PQListBox.SelectedItem as GCPQItem;
        }

        private void AppBar_Import(object sender, EventArgs e)
        {
            if (mList.Current == null)
                return;

            // Only the cache codes are asked for; PageDownloadCaches loads each cache in full.
            PerformanceProgressBar.IsIndeterminate = true;
            App.LiveClient.GetPocketQueryDataAsync(App.GCLiveSettings.AccessToken, mList.Current.PQData.GUID, 0, mList.Current.PQCount, true);
        }

        private void LiveClient_GetPocketQueryListCompleted(object sender, GetPocketQueryListCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            // e.Error is tested first because the result of a failed call can't be read. A reply
            // with no status, or with a status code other than 0, also counts as failure.
            if (e.Error != null || e.Result.Status == null || e.Result.Status.StatusCode != 0)
            {
                MessageBox.Show(AppResources.String_Error_Loading_PQ, AppResources.String_Error, MessageBoxButton.OK);
                return;
            }
            foreach (PQData pq in e.Result.PocketQueryList)
            {
                mList.Add(new GCPQItem(pq));
            }
        }

        private void LiveClient_GetPocketQueryDataCompleted(object sender, GetPocketQueryDataCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            if (e.Error != null || e.Result.Status == null || e.Result.Status.StatusCode != 0)
            {
                MessageBox.Show(AppResources.String_Error_Loading_PQ, AppResources.String_Error, MessageBoxButton.OK);
                return;
            }
            // Cleared first so the download page sees only this query's caches.
            App.MapWaypointsForDownload.Clear();
            foreach (Geocache gc in e.Result.Geocaches)
            {
                GeocacheWayPoint wp = new GeocacheWayPoint();
                wp.Code = gc.Code;
                App.MapWaypointsForDownload.Add(wp);
            }
            // The chosen query's name is handed to the download page as its GPX file name.
            App.GPXFilenameForDownload = mList.Current.Name;
            NavigationService.Navigate(new Uri("/Pages/PageDownloadCaches.xaml", UriKind.Relative));
        }
    }
}
