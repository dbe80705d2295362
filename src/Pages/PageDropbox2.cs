/*
 * This page lets the user browse a Dropbox folder with a DropNet client. From there the user can
 * download the selected file, or upload the app's pending export data into the current folder. On
 * load, the page reads a saved token and secret from isolated storage. With them it lists the
 * folder at once; without them it runs the OAuth flow in an embedded browser, which ends by saving
 * the new token and listing the folder. All handlers share mPath, the client and
 * DropboxList.Current, and they rebuild or clear these when the user disconnects or the server
 * answers 401. Button 0 is enabled only for a selected file outside upload mode, button 1 only in
 * upload mode, and button 2 only away from the root.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace MyTrax.Pages
{
    public partial class PageDropbox2 : PhoneApplicationPage
    {
        /// <summary>
        /// Built with the saved token and secret when a user is stored, otherwise without them. A
        /// new client replaces it whenever the credentials are dropped.
        /// </summary>
        protected DropNet.DropNetClient mDropNetClient;
        /// <summary>
        /// Metadata from the most recent folder listing, kept after it is loaded into DropboxList.
        /// </summary>
        protected DropNet.Models.MetaData mMetaData;
        /// <summary>
        /// Bound to the list box. Its Current holds the last tapped item, folder or file, and the
        /// download and upload handlers read it.
        /// </summary>
        protected Model.Dropbox.DropboxList DropboxList = new Model.Dropbox.DropboxList();
        /// <summary>
        /// An empty token means no stored authorization. Loaded tests its length to choose between
        /// listing the folder and running the browser flow.
        /// </summary>
        protected string mUserToken = string.Empty;
        protected string mUserSecret = string.Empty;
        /// <summary>
        /// Current remote folder: "/" at the root, otherwise a form like "/Tracks/Old" with no
        /// trailing slash, as built by SelectionChanged and AppBar_Back.
        /// </summary>
        protected string mPath = "/";

        /// <summary>
        /// Set from the query string. Export mode enables button 1, keeps button 0 disabled for
        /// files and titles the page "Export".
        /// </summary>
        protected bool mIsUploadMode = false;

        /// <summary>
        /// Picks the map download path. AppBar_Download checks track mode first, so track mode wins
        /// if both flags are set.
        /// </summary>
        protected bool mIsMapMode = false;

        /// <summary>
        /// Counts how many times the browser loaded an authorize page.
        /// </summary>
        protected int page_load_count = 0;

        protected bool mIsTrackMode = false;

        public PageDropbox2()
        {
            InitializeComponent();
            App.AppBarRenameLabels(this.ApplicationBar);
        }

        /// <summary>
        /// Convert.ToBoolean accepts only "True" or "False", in any case. Any other query value
        /// throws, and the catch below shows the message.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.NavigationContext.QueryString.ContainsKey("UploadMode"))
                    mIsUploadMode = Convert.ToBoolean(this.NavigationContext.QueryString["UploadMode"]);

                if (this.NavigationContext.QueryString.ContainsKey("MapMode"))
                    mIsMapMode = Convert.ToBoolean(this.NavigationContext.QueryString["MapMode"]);

                if (this.NavigationContext.QueryString.ContainsKey("TrackMode"))
                    mIsTrackMode = Convert.ToBoolean(this.NavigationContext.QueryString["TrackMode"]);

                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = mIsUploadMode;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = false;
                // After the button reset above, the title shows whether the page exports or
                // imports.
                this.PageTitle.Text = mIsUploadMode ? "Export" : "Import";

                // Without a network the page shows a notice and navigates back. The DataContext
                // assignment below still runs.
                if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    // Leaves the token empty when no user file exists.
                    LoadUser();

                    if (mUserToken.Length > 0)
                    {
                        // A stored token skips authorization. If the server rejects it,
                        // LoadContents falls back to Connect.
                        mDropNetClient = new DropNet.DropNetClient("YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET", mUserToken, mUserSecret);
                        LoadContents();
                    }
                    else
                    {
                        mDropNetClient = new DropNet.DropNetClient("YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET");
                        Connect();
                    }
                }
                else
                {
                    MessageBox.Show(AppResources.String_No_Internet_No_Import, AppResources.String_No_Internet, MessageBoxButton.OK);
                    NavigationService.GoBack();
                }
                

                // LoadContents refills this same DropboxList instance, so this one binding serves
                // every later listing.
                this.DropboxListBox.DataContext = DropboxList;

            }
            catch (Exception ex)
            {
                // Any setup failure, such as a bad query flag or an unreadable user file, is shown
                // as a plain message and the page stays open.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads the "user_token" and "user_secret" attributes of the "dropbox" root element, the
        /// format SaveUser writes. A missing element or attribute throws, and that reaches Loaded's
        /// catch.
        /// </summary>
        protected void LoadUser()
        {
            using (System.IO.IsolatedStorage.IsolatedStorageFile isolatedStorageFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                const string fileName = "dropbox_user.xml";
                if (isolatedStorageFile.FileExists(fileName))
                {
                    using (System.IO.IsolatedStorage.IsolatedStorageFileStream isolatedStorageFileStream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(fileName, System.IO.FileMode.Open, isolatedStorageFile))
                    {
                        System.Xml.Linq.XDocument load = System.Xml.Linq.XDocument.Load(isolatedStorageFileStream);

                        mUserToken = load.Element("dropbox").Attribute("user_token").Value;
                        mUserSecret = load.Element("dropbox").Attribute("user_secret").Value;
                    }
                }
            }
        }

        /// <summary>
        /// FileMode.Create replaces any earlier file, so only the latest token and secret are
        /// stored.
        /// </summary>
        protected void SaveUser()
        {
            using (System.IO.IsolatedStorage.IsolatedStorageFile isolatedStorageFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                const string fileName = "dropbox_user.xml";
                using (System.IO.IsolatedStorage.IsolatedStorageFileStream isolatedStorageFileStream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(fileName, System.IO.FileMode.Create, isolatedStorageFile))
                {
                    System.Xml.Linq.XDocument xdoc = new System.Xml.Linq.XDocument();
                    System.Xml.Linq.XElement root = new System.Xml.Linq.XElement("dropbox");
                    root.Add(new System.Xml.Linq.XAttribute("user_token", mUserToken));
                    root.Add(new System.Xml.Linq.XAttribute("user_secret", mUserSecret));

                    xdoc.Add(root);

                    xdoc.Save(isolatedStorageFileStream);
                }
            }
        }

        /// <summary>
        /// Clears the fields as well as the file, so checks of the token length within this page
        /// see no user at once.
        /// </summary>
        protected void DeleteUser()
        {
            mUserToken = string.Empty;
            mUserSecret = string.Empty;

            using (System.IO.IsolatedStorage.IsolatedStorageFile isolatedStorageFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                const string fileName = "dropbox_user.xml";
                if (isolatedStorageFile.FileExists(fileName))
                    isolatedStorageFile.DeleteFile(fileName);
            }
        }

        /// <summary>
        /// First gets a request token. Once it arrives, the page builds the authorize URL from the
        /// client and points the visible browser at it. DropboxBrowser_LoadCompleted then watches
        /// for the end of the authorization.
        /// </summary>
        protected void Connect()
        {
            DropboxListBox.Visibility = System.Windows.Visibility.Collapsed;
            DropboxBrowser.Visibility = Visibility.Visible; ;

            mDropNetClient.GetTokenAsync((userToken) =>
            {
                string url = mDropNetClient.BuildAuthorizeUrl();

                this.DropboxBrowser.LoadCompleted += new System.Windows.Navigation.LoadCompletedEventHandler(DropboxBrowser_LoadCompleted);
                this.DropboxBrowser.Navigate(new System.Uri(url));
            },
            (error) =>
            {
                // The error callback marshals onto the UI thread before showing the server's
                // response text.
                Deployment.Current.Dispatcher.BeginInvoke(() => MessageBox.Show(error.Response.Content));
            });
        }

        /// <summary>
        /// Runs for every page the browser finishes loading, but only the authorize and
        /// authorize_submit paths try the access-token exchange. The error handler does nothing, so
        /// a failed exchange is ignored and a later load of either path tries again.
        /// </summary>
        private void DropboxBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            if (e.Uri.AbsolutePath == "/1/oauth/authorize" || e.Uri.AbsolutePath == "/1/oauth/authorize_submit")
            {
                page_load_count++;

                mDropNetClient.GetAccessTokenAsync((response) =>
                {
                    // After a successful exchange the new credentials are kept in memory, saved to
                    // storage, and then used to list the current mPath.
                    mUserToken = response.Token;
                    mUserSecret = response.Secret;

                    DropboxBrowser.Visibility = Visibility.Collapsed;

                    SaveUser();
                    LoadContents();

                }, (error) =>
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                    });

                });
            }
        }

        /// <summary>
        /// SelectedIndex is -1 when the selection is cleared, and that event is ignored.
        /// </summary>
        private void DropboxListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DropboxListBox.SelectedIndex != -1)
            {
                Model.Dropbox.DropboxItem item = (Model.Dropbox.DropboxItem)DropboxListBox.SelectedItem;
                // Current is set for folders too, so the download and upload handlers check IsDir
                // before acting.
                DropboxList.Current = item;

                if (item.IsDir)
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;

                    // Adds a separator only when mPath does not already end in one. For example,
                    // "/" plus "Tracks" gives "/Tracks", and "/Tracks" plus "Old" gives
                    // "/Tracks/Old".
                    if (mPath.Substring(mPath.Length - 1, 1) != "/")
                        mPath += "/";

                    mPath += item.FileName;

                    // Entering a folder disables download first, because no file in the new
                    // listing is selected yet.
                    LoadContents();
                }
                else
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = !mIsUploadMode;
            }
        }

        /// <summary>
        /// Lists mPath with the progress bar running. On success the list is reloaded, the browser
        /// is swapped for the list, and the three buttons are reset for the new folder.
        /// </summary>
        private void LoadContents()
        {
            PerformanceProgressBar.IsIndeterminate = true;

            mDropNetClient.GetMetaDataAsync(mPath, (response) =>
            {
                mMetaData = response;
                DropboxList.Load(mMetaData);
                
                PerformanceProgressBar.IsIndeterminate = false;

                DropboxBrowser.Visibility = Visibility.Collapsed;
                DropboxListBox.Visibility = Visibility.Visible;

                ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = mIsUploadMode;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = !mPath.Equals("/");
            }
            ,(error) =>
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        PerformanceProgressBar.IsIndeterminate = false;
                        MessageBox.Show(error.Response.Content);
                        // A 401 means the stored token is no longer accepted. The page deletes it,
                        // creates a client without credentials and restarts authorization, and
                        // mPath is kept.
                        if (error.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            DeleteUser();
                            mDropNetClient = new DropNet.DropNetClient("YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET");
                            Connect();
                        }
                    });
            });
        }

        /// <summary>
        /// Saves into the local "gpx" folder under the remote name. The page asks before
        /// overwriting when App.DropboxLocalFiles already has an entry with that name.
        /// </summary>
        protected void DownloadFile(Model.Dropbox.DropboxItem item)
        {
            string local_file = @"gpx\" + item.FileName;

            if (App.DropboxLocalFiles[item.FileName] != null)
                if (MessageBox.Show(AppResources.String_File_already_exist_Overwrite, AppResources.String_Overwrite, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    return;

            PerformanceProgressBar.IsIndeterminate = true;
            // Adds a slash only below the root. For example, "/" with "a.gpx" gives "/a.gpx", and
            // "/Tracks" gives "/Tracks/a.gpx".
            string remote_path = string.Format("{0}{1}{2}", mPath, mPath.Length > 1 ? "/" : string.Empty, item.FileName);

            mDropNetClient.GetFileAsync(remote_path, (response) =>
                {
                    using (System.IO.IsolatedStorage.IsolatedStorageFile file = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The folder is created on the first download, and FileMode.Create
                        // replaces an older file of the same name.
                        if (!file.DirectoryExists("gpx"))
                            file.CreateDirectory("gpx");

                        using (System.IO.IsolatedStorage.IsolatedStorageFileStream fileStream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(local_file, System.IO.FileMode.Create, file))
                        {
                            fileStream.Write(response.RawBytes, 0, response.RawBytes.Length);
                        }
                    }

                    PerformanceProgressBar.IsIndeterminate = false;
                    MessageBox.Show(AppResources.String_File_successfully, AppResources.String_Download, MessageBoxButton.OK);

                    // Copies the remote entry into a new local entry. Any old entry with the same
                    // name is removed first, so the saved list holds one entry per file name.
                    Model.Dropbox.DropboxItem localItem = new Model.Dropbox.DropboxItem();
                    localItem.FileName = item.FileName;
                    localItem.FileSize = item.FileSize;
                    localItem.IconFile = item.IconFile;
                    localItem.IsDir = item.IsDir;
                    localItem.DateTimeText = item.DateTimeText;

                    if (App.DropboxLocalFiles[localItem.FileName] != null)
                        App.DropboxLocalFiles.Remove(App.DropboxLocalFiles[localItem.FileName]);

                    App.DropboxLocalFiles.Add(localItem);
                    App.DropboxLocalFiles.Save("gpx_local_files.xml");

                    // Counts completed downloads for the trial limit in AppBar_Download.
                    App.DownloadCounter++;
                }
                , (error) =>
                {
                    PerformanceProgressBar.IsIndeterminate = false;
                    MessageBox.Show(error.Response.Content);
                });
        }

        /// <summary>
        /// Accepts only names ending in ".gemf", in any case. The page asks before overwriting a
        /// map already imported under that name, and again before a long download.
        /// </summary>
        protected void DownloadMapFile(Model.Dropbox.DropboxItem item)
        {
            if (!item.FileName.ToUpper().EndsWith(".GEMF"))
            {
                MessageBox.Show(AppResources.String_Unknwon_map_format, AppResources.String_Unknown, MessageBoxButton.OK);
                return;
            }

            string local_file = @"map\" + item.FileName;

            if (App.ImportedMaps.GetByName(item.FileName) != null)
                if (MessageBox.Show(AppResources.String_File_already_exist_Overwrite, AppResources.String_Overwrite, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    return;

            if(MessageBox.Show(AppResources.String_It_will_take_a_while, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    return;

            PerformanceProgressBar.IsIndeterminate = true;
            string remote_path = string.Format("{0}{1}{2}", mPath, mPath.Length > 1 ? "/" : string.Empty, item.FileName);

            mDropNetClient.GetFileAsync(remote_path, (response) =>
            {
                long filesize = 0;
                using (System.IO.IsolatedStorage.IsolatedStorageFile file = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!file.DirectoryExists("map"))
                        file.CreateDirectory("map");

                    using (System.IO.IsolatedStorage.IsolatedStorageFileStream fileStream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(local_file, System.IO.FileMode.Create, file))
                    {
                        fileStream.Write(response.RawBytes, 0, response.RawBytes.Length);
                        // The byte count is passed to AddMapFile.
                        filesize = response.RawBytes.Length;
                    }
                }
                
                PerformanceProgressBar.IsIndeterminate = false;

                this.AddMapFile(item, filesize);
                
            }
            , (error) =>
            {
                PerformanceProgressBar.IsIndeterminate = false;
                MessageBox.Show(error.Response.Content);
            });
        }

        /// <summary>
        /// The file extension picks a fixed staging name, so each track import overwrites the
        /// previous staging file. Other extensions are rejected before any network call.
        /// </summary>
        protected void DownloadTrackFile(Model.Dropbox.DropboxItem item)
        {
            string local_file = string.Empty;

            if (item.FileName.ToLower().EndsWith(".gpx"))
                local_file = "import_tracks.gpx";
            else if (item.FileName.ToLower().EndsWith(".zip"))
                local_file = "import_tracks.zip";
            else
            {
                MessageBox.Show(AppResources.String_Not_supported_format, AppResources.String_Error, MessageBoxButton.OK);
                return;
            }

                PerformanceProgressBar.IsIndeterminate = true;
                // Builds the same path as in DownloadFile: a slash only below the root.
                string remote_path = string.Format("{0}{1}{2}", mPath, mPath.Length > 1 ? "/" : string.Empty, item.FileName);

                mDropNetClient.GetFileAsync(remote_path, (response) =>
                {
                    using (System.IO.IsolatedStorage.IsolatedStorageFile file = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        using (System.IO.IsolatedStorage.IsolatedStorageFileStream fileStream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(local_file, System.IO.FileMode.Create, file))
                        {
                            fileStream.Write(response.RawBytes, 0, response.RawBytes.Length);
                        }
                    }

                    PerformanceProgressBar.IsIndeterminate = false;

                    // Passes the staging file to the tracking manager, then counts the download
                    // for the trial limit.
                    App.TrackingManager.ImportTrack(local_file, true);

                    App.DownloadCounter++;
                }
                , (error) =>
                {
                    PerformanceProgressBar.IsIndeterminate = false;
                    MessageBox.Show(error.Response.Content);
                });
        }

        /// <summary>
        /// Returns at once when there is neither a GPX string nor a byte array. A non-empty GPX
        /// string takes precedence and is sent as UTF-8 bytes in place of the byte array.
        /// </summary>
        protected void UploadFile(string filename)
        {
            if(App.ExportGPXString.Length == 0 && App.ExportByteArray == null)
            return;

            byte[] upArray = App.ExportByteArray;
            if (App.ExportGPXString.Length > 0)
            {
                System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
                upArray = utf8.GetBytes(App.ExportGPXString);
            }

            // Uploads into the current folder. Success sets App.UploadSuccessful; both success and
            // failure show a message and navigate back.
            mDropNetClient.UploadFileAsync(mPath, filename, upArray, (response) =>
            {
                PerformanceProgressBar.IsIndeterminate = false;
                MessageBox.Show(AppResources.String_Dropbox_success_upload, AppResources.String_Success, MessageBoxButton.OK);
                App.UploadSuccessful = true;
                NavigationService.GoBack();
            }
            , (error) =>
            {
                PerformanceProgressBar.IsIndeterminate = false;
                MessageBox.Show(AppResources.String_Error_upload, AppResources.String_Error, MessageBoxButton.OK);
                NavigationService.GoBack();
            });

            // The shared export data is cleared right after the upload starts. upArray already
            // holds the bytes, so the request in flight is unaffected.
            App.ExportByteArray = null;
            App.ExportGPXString = string.Empty;
        }

        /// <summary>
        /// A name without a dot gets ".gpx" added: "run" becomes "run.gpx", while "run.txt" stays
        /// as it is. The name is compared case-insensitively with the current listing, and Cancel
        /// on the overwrite question stops the upload.
        /// </summary>
        private void input_Completed(object sender, Coding4Fun.Phone.Controls.PopUpEventArgs<string, Coding4Fun.Phone.Controls.PopUpResult> e)
        {
            if (e.PopUpResult == Coding4Fun.Phone.Controls.PopUpResult.Ok)
            {
                bool is_unique = true;
                string input = e.Result;

                //default file extension: gpx
                if (!input.Contains("."))
                    input += ".gpx";

                foreach (Model.Dropbox.DropboxItem item in DropboxList)
                    if (item.FileName.ToUpper().Equals(input.ToUpper()))
                    {
                        if (MessageBox.Show(AppResources.String_File_already_exist_Overwrite, AppResources.String_Overwrite, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                            break;
                        else
                        {
                            is_unique = false;
                            break;
                        }
                    }

                if(is_unique)
                    UploadFile(input);
            }

        }

        #region EVENTS

        /// <summary>
        /// Forgets the stored user, swaps in a client without credentials, empties the list and
        /// returns to the root. No new authorization starts here.
        /// </summary>
        private void AppMenu_Disconnect(object sender, EventArgs e)
        {
            DeleteUser();
            mDropNetClient = new DropNet.DropNetClient("YOUR_DROPBOX_APP_KEY", "YOUR_DROPBOX_APP_SECRET");
            DropboxList.Current = null;
            DropboxList.Clear();
            ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
            ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = false;
            ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = false;
            mPath = "/";
        }

        /// <summary>
        /// Drops the last path segment. "/Tracks/Old" splits into "", "Tracks" and "Old"; the loop
        /// keeps "Tracks" and gives "/Tracks". "/Tracks" leaves an empty string, which becomes "/".
        /// </summary>
        private void AppBar_Back(object sender, EventArgs e)
        {
            if (mPath.Equals("/"))
                return;

            string[] ary = mPath.Split('/');
            mPath = string.Empty;
            for (int i = 1; i < ary.Length - 1; i++)
                mPath += "/" + ary[i];

            if (mPath.Length == 0)
                mPath = "/";

            LoadContents();
        }

        /// <summary>
        /// The check uses greater-than on the counter. With a limit of 3, counters 0 to 3 pass, so
        /// the fifth attempt is the first one refused.
        /// </summary>
        private void AppBar_Download(object sender, EventArgs e)
        {
            //restricted if: TRIAL MODE = TRUE and download count > max trial downloads
            if (App.IsTrialMode && App.DownloadCounter > App.MaxTrialDownloads)
            {
                MessageBox.Show(AppResources.String_Trial_Download_Limit, AppResources.String_Trial_Mode, MessageBoxButton.OK);
                return;
            }

            if (DropboxList.Current == null)
                return;

            Model.Dropbox.DropboxItem item = DropboxList.Current;

            // The item must be a selected file. The page mode then chooses track import, map
            // import or a plain download, in that order.
            if (!item.IsDir && item.IsSelected)
            {
                if (mIsTrackMode)
                    this.DownloadTrackFile(item);
                else if (mIsMapMode)
                    this.DownloadMapFile(item);
                else
                    this.DownloadFile(item);
            }
        }

        /// <summary>
        /// When a selected file is current and the user agrees to overwrite it, the upload reuses
        /// that file's name. Otherwise, including when the user declines, a prompt asks for a name,
        /// prefilled with App.GPXFilenameForDownload.
        /// </summary>
        private void AppBar_Upload(object sender, EventArgs e)
        {
            string filename = string.Empty;

            if (DropboxList.Current != null && DropboxList.Current.IsSelected && !DropboxList.Current.IsDir)
                if (MessageBox.Show(AppResources.String_Overwrite_File, AppResources.String_Overwrite, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    filename = DropboxList.Current.FileName;

            if (filename.Length > 0)
                this.UploadFile(filename);
            else
            {
                //command input
                Coding4Fun.Phone.Controls.InputPrompt input = new Coding4Fun.Phone.Controls.InputPrompt();
                input.Completed += new EventHandler<Coding4Fun.Phone.Controls.PopUpEventArgs<string, Coding4Fun.Phone.Controls.PopUpResult>>(input_Completed);
                input.Title = AppResources.String_Filename_for_export;
                input.Message = AppResources.String_Unique_name;
                input.Value = App.GPXFilenameForDownload;
                input.InputScope = new System.Windows.Input.InputScope() { Names = { new System.Windows.Input.InputScopeName(){ NameValue = System.Windows.Input.InputScopeNameValue.FileName } } };
                input.Show();
            }
        }

        /// <summary>
        /// Imports the downloaded file from the "map" folder and reports success only when
        /// ImportFile returns true.
        /// </summary>
        protected void AddMapFile(Model.Dropbox.DropboxItem item, long filesize)
        {
            Model.MapFileImporter importer = new Model.MapFileImporter();
            if (importer.ImportFile("map", item.FileName))
                MessageBox.Show(AppResources.String_File_successfully, AppResources.String_Download, MessageBoxButton.OK);

        }
        #endregion //END EVENTS
    }
}
