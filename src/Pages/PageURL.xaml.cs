/*
 * Downloads a GPX file from a URL the user types or picks from the recent list, saves it in
 * isolated storage under gpx\ and records it in App.DropboxLocalFiles and App.RecentURLs.
 * AppBar_Download checks the trial limit, parses the URL, derives mFileName and asks before
 * overwriting a listed file; then it starts the page's single WebClient. mFileName is shared
 * between the request and the reply. The typed URL travels as the request's user state, so the
 * reply records the text that was actually sent. On success the file is stored, the lists are
 * saved, the counter grows and the page goes back.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using MyTrax.Model.Dropbox;

namespace MyTrax.Pages
{
    public partial class PageURL : PhoneApplicationPage
    {
        /// <summary>
        /// Its completion handler is attached once, in the constructor.
        /// </summary>
        protected WebClient mWebClient = new WebClient();
        protected string mFileName = string.Empty;

        public PageURL()
        {
            InitializeComponent();
            App.AppBarRenameLabels(ApplicationBar);
            mWebClient.OpenReadCompleted += mWebClient_OpenReadCompleted;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            RecentListBox.DataContext = App.RecentURLs;
        }

        private void RecentListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (RecentListBox.SelectedItem != null)
            {
                // Recent URLs are kept as DropboxItems whose FileName holds the URL.
                txtUrl.Text = ((DropboxItem)RecentListBox.SelectedItem).FileName;
            }
        }

        private void AppBar_Download(object sender, EventArgs e)
        {
            //restricted if: TRIAL MODE = TRUE and download count > max trial downloads
            if (App.IsTrialMode && App.DownloadCounter > App.MaxTrialDownloads)
            {
                // The block starts only once DownloadCounter exceeds the limit. With
                // MaxTrialDownloads 3, downloads run at counts 0 through 3 and the fifth try is
                // refused.
                MessageBox.Show(AppResources.String_Trial_Download_Limit, AppResources.String_Trial_Mode, MessageBoxButton.OK);
                return;
            }

            Uri uri;
            if (!Uri.TryCreate(txtUrl.Text, UriKind.Absolute, out uri))
            {
                // Text that is not an absolute URL is ignored without a message.
                return;
            }

            // The file keeps the name of the URL's last path segment, as a .gpx file.
            mFileName = Path.GetFileName(uri.AbsolutePath);
            if (!mFileName.ToLower().EndsWith(".gpx"))
            {
                mFileName += ".gpx";
            }
            // The indexer gives null for a name that isn't listed, as the test here relies on.
            if (App.DropboxLocalFiles[mFileName] != null)
                if (MessageBox.Show(AppResources.String_File_already_exist_Overwrite, AppResources.String_Overwrite, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    return;

            PerformanceProgressBar.IsIndeterminate = true;
            // The URL text is passed as user state and read back in the completion handler.
            mWebClient.OpenReadAsync(uri, txtUrl.Text);
        }

        private void mWebClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, AppResources.String_Error, MessageBoxButton.OK);
                return;
            }

            long length;
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream fileStream = store.CreateFile("gpx\\" + mFileName))
            {
                // CreateFile replaces any earlier file of that name, so an accepted overwrite
                // takes effect here.
                e.Result.CopyTo(fileStream);
                length = fileStream.Length;
            }

            DropboxItem item = new DropboxItem();
            item.FileName = mFileName;
            // For example, 1536 bytes shows as "1.5 KB".
            item.FileSize = string.Format("{0:0.0} KB", length / 1024.0);
            item.DateTimeText = DateTime.Now.ToShortDateString();
            // The old entry is removed first so the list keeps one entry per file name.
            if (App.DropboxLocalFiles[mFileName] != null)
            {
                App.DropboxLocalFiles.Remove(App.DropboxLocalFiles[mFileName]);
            }
            App.DropboxLocalFiles.Add(item);
            App.DropboxLocalFiles.Save("gpx_local_files.xml");
            App.DownloadCounter++;

            string url = (string)e.UserState;
            // A new URL goes to the top of the list; one already listed keeps its place.
            if (App.RecentURLs[url] == null)
            {
                DropboxItem recent = new DropboxItem();
                recent.FileName = url;
                App.RecentURLs.Insert(0, recent);
                App.SaveRecentURLs();
            }

            MessageBox.Show(AppResources.String_File_successfully, AppResources.String_Download, MessageBoxButton.OK);
            NavigationService.GoBack();
        }
    }
}
