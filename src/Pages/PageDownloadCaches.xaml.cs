/*
 * Runs the geocache download or favorites refresh one cache at a time, then saves the result.
 * Loaded chooses the mode from the query string, subscribes to GeocacheUpdateDone and starts the
 * chain only on the first load; each completion event calls UpdateNext, which starts the next
 * cache. When all are done, favorites are saved in place, or the list is written as a GPX file
 * into isolated storage and recorded in the local file list, and the page goes back. Unloaded
 * removes the handler.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Controls;
using MyTrax.Model.Dropbox;
using MyTrax.Model.GPX;
using MyTrax.Model.WayPoint;

namespace MyTrax.Pages
{
    public partial class PageDownloadCaches : PhoneApplicationPage
    {
        /// <summary>
        /// Position of the cache being updated; -1 means the chain has not started, so returning to
        /// the page does not start it again.
        /// </summary>
        protected int mIndex = -1;
        protected bool mUpdateFavorites = false;

        public PageDownloadCaches()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // UpdateFavorites refreshes the favorite caches in place; otherwise the list is saved as a GPX file.
            mUpdateFavorites = NavigationContext.QueryString.ContainsKey("UpdateFavorites");
            txtName.Text = mUpdateFavorites ? AppResources.String_Favorites : App.GPXFilenameForDownload;
            App.GeocachingManager.GeocacheUpdateDone += GeocachingManager_GeocacheUpdateDone;
            // Only the first load starts the chain; later loads just subscribe again and let the
            // running chain continue.
            if (mIndex < 0)
            {
                PerformanceProgressBar.IsIndeterminate = true;
                UpdateNext();
            }
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Leaving the page ends the chain: the next completion no longer reaches it.
            App.GeocachingManager.GeocacheUpdateDone -= GeocachingManager_GeocacheUpdateDone;
        }

        private void GeocachingManager_GeocacheUpdateDone(object sender, GeocacheUpdateDoneEventArgs e)
        {
            UpdateNext();
        }

        protected void UpdateNext()
        {
            // Counts the index up before showing it, so after the last cache the text reads, for
            // example, "12 / 12".
            mIndex++;
            txtProgress.Text = string.Format("{0} / {1}", mIndex, App.MapWaypointsForDownload.Count);
            if (mIndex < App.MapWaypointsForDownload.Count)
            {
                // A favorites refresh always asks the Live API; a saved list may use the manager's full copies.
                if (!App.GeocachingManager.Update((GeocacheWayPoint)App.MapWaypointsForDownload[mIndex], mUpdateFavorites))
                {
                    // A false result moves straight to the next cache without waiting for
                    // GeocacheUpdateDone; each such result adds one level of recursion.
                    UpdateNext();
                }
                return;
            }

            // All caches are handled: stop the progress animation, store the result, tell the user
            // and leave the page.
            PerformanceProgressBar.IsIndeterminate = false;
            if (mUpdateFavorites)
            {
                App.MapWaypointFavorites.Save();
                MessageBox.Show(AppResources.String_Favorites_Updated, AppResources.String_Success, MessageBoxButton.OK);
            }
            else
            {
                SaveGPX();
                MessageBox.Show(AppResources.String_Download_Success, AppResources.String_Success, MessageBoxButton.OK);
            }
            NavigationService.GoBack();
        }

        protected void SaveGPX()
        {
            // The chosen name plus ".gpx" names both the stored file and its entry in the local
            // file list.
            string fileName = App.GPXFilenameForDownload + ".gpx";
            string gpx = new GPXWriter().BuildGPX(App.MapWaypointsForDownload);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter writer = new StreamWriter(store.CreateFile("gpx\\" + fileName)))
            {
                writer.Write(gpx);
            }

            DropboxItem item = new DropboxItem();
            item.FileName = fileName;
            // The size shown comes from the number of characters in the GPX text, so 3,584
            // characters reads "3.5 KB".
            item.FileSize = string.Format("{0:0.0} KB", gpx.Length / 1024.0);
            item.DateTimeText = DateTime.Now.ToShortDateString();
            // An existing entry for the same file name is removed first, so the list keeps one
            // entry per file.
            if (App.DropboxLocalFiles[fileName] != null)
            {
                App.DropboxLocalFiles.Remove(App.DropboxLocalFiles[fileName]);
            }
            App.DropboxLocalFiles.Add(item);
            // Keeps the local file list across app restarts.
            App.DropboxLocalFiles.Save("gpx_local_files.xml");
        }
    }
}
