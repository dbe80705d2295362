/*
 * Lets the user write a personal note, a geocache log and a trackable log for the current
 * geocache, each on its own item of a three-item pivot, and stores them in the app-wide
 * collections on App. Loaded fills the pickers once and trims the pivot to a single item when the
 * query string asks for it. When App.CurrentGCLogForEdit or App.CurrentGCTrackableForEdit is set,
 * it also loads that entry for editing. AppBar_OK acts only on the selected pivot item, saves
 * locally, and then either navigates back or, for a geocache log marked to send now, calls
 * SendLog. Sending is asynchronous: SendLog keeps the log in log2send, the publish handler may
 * chain SendLogImage, and the completion handlers mark the log uploaded, save it and go back.
 * PageNoteIndex, PageLogIndex and PageTrkIndex hold each item's pivot position, or -1 once it was
 * removed, and the handlers compare the selection against them rather than against fixed numbers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

using MyTrax.Model;
using MyTrax.Model.GCLiveAPI;
using MyTrax.Model.WayPoint;

namespace MyTrax.Pages
{
    public partial class PageGeocacheLog2 : PhoneApplicationPage
    {
        /// <summary>
        /// Becomes true on the first selection of the trackable page, so the user's trackables are
        /// requested at most once per page instance.
        /// </summary>
        protected bool mTrkPageFirst;
        /// <summary>
        /// Pivot positions of the note, log and trackable items in the full pivot (0, 1, 2). Loaded
        /// sets an index to -1 when its item is removed and gives the single remaining item index
        /// 0.
        /// </summary>
        protected int PageNoteIndex;
        protected int PageLogIndex = 1;
        protected int PageTrkIndex = 2;
        /// <summary>
        /// Set at the end of the first Loaded. Loaded fires again when the page returns from the
        /// photo chooser or the log settings page, and this flag keeps that second pass from
        /// resetting pickers and reloading the edited log over the user's input.
        /// </summary>
        protected bool mLoadDone;
        /// <summary>
        /// Set by menuLogSettings_Click so the next Loaded replaces the comment with the possibly
        /// changed default log text.
        /// </summary>
        protected bool IsReturnAfterLogSettings = false;
        protected PhotoChooserTask mPhotoChooser = new PhotoChooserTask();
        /// <summary>
        /// Isolated storage file name of the photo attached to the log being written, or empty for
        /// none; AppBar_OK copies it into GCLog.PhotoURL.
        /// </summary>
        protected string PhotoURI = string.Empty;
        /// <summary>
        /// Favorites still available: the account's count minus each local favorite log not yet
        /// uploaded, never below zero.
        /// </summary>
        protected int OpenFavorites;
        /// <summary>
        /// The log handed to SendLog, kept so the asynchronous completion handlers can mark it
        /// uploaded or attach its photo.
        /// </summary>
        protected GCLog log2send;
        
        public PageGeocacheLog2()
        {
            InitializeComponent();
            App.AppBarRenameLabels(ApplicationBar);
            // Both date pickers start at today; Loaded overwrites them with the stored dates when
            // an existing log or trackable log is edited.
            DatePicker1.Value = DateTime.Now;
            DatePicker2.Value = DateTime.Now;
            // Subscribed once for the page's lifetime, unlike the service events, which Loaded
            // adds and Unloaded removes.
            mPhotoChooser.Completed += new EventHandler<PhotoResult>(mPhotoChooser_Completed);
            App.IsLogChangeCanceled = false; // Leere Logs sind standardmäßig akzeptiert als neu erstellt worden.
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // These four handlers are added on every Loaded and removed in Unloaded, so leaving
            // for another page and coming back leaves one subscription each. The removal works
            // because delegates to the same method on the same instance compare equal.
            App.TrackablesUser.LoadDone += new EventHandler<EventArgs>(TrackablesUser_LoadDone);
            App.LiveClient.CreateFieldNoteAndPublishCompleted += new EventHandler<GCLiveV6.CreateFieldNoteAndPublishCompletedEventArgs>(LiveClient_CreateFieldNoteAndPublishCompleted);
            App.LiveClient.CreateTrackableLogCompleted += new EventHandler<GCLiveV6.CreateTrackableLogCompletedEventArgs>(LiveClient_CreateTrackableLogCompleted);
            App.LiveClient.UploadImageToGeocacheLogCompleted  += new EventHandler<GCLiveV6.UploadImageToGeocacheLogCompletedEventArgs>(LiveClient_UploadImageToGeocacheLogCompleted);

            // Runs on every Loaded while a log page exists, including returns from other pages. An
            // empty comment gets the default text, and a return from log settings replaces
            // whatever was typed with the current default.
            if (PageLogIndex >= 0)
            {
                // Default Log Comment eintragen.
                if ((txtComment.Text.Length == 0) || IsReturnAfterLogSettings)
                    txtComment.Text = App.LogSettings.DefaultLogText;

                // The footer is only displayed here; AppBar_OK appends it to the stored comment.
                textAppend.Text = App.LogSettings.AppendLogText;

                IsReturnAfterLogSettings = false;
            }

            // Everything in this block runs only on the first Loaded of this page instance.
            if (!mLoadDone)
            {
                // Leere Combobox des Loggtyps füllen.

                // Mögliche Typen sind:
                // Found it              (2)
                // Didn't find it        (3)
                // Write note            (4)
                // Needs maintenance     (45)
                // Will attend           (9)
                // Attended              (10)
                // Temporarily Disable Listing (22)
                // Enable Listing              (23)
                // Owner Maintenance           (46)

                if (LogType.Items.Count == 0)
                {
                    // The order of these entries must match the index mapping in GetLogTypeId and
                    // GetIndexOfLogTypeId.
                    LogType.Items.Add("Found it");
                    LogType.Items.Add("Didn't find it");
                    LogType.Items.Add("Write note"); 
                    LogType.Items.Add("Needs maintenance");
                    LogType.Items.Add("Will attend");
                    LogType.Items.Add("Attended");
                    LogType.Items.Add("Temporarily Disable Listing");
                    LogType.Items.Add("Enable Listing");
                    LogType.Items.Add("Owner Maintenance");
                }

                LogType.SelectedIndex = 0; // Normalerweise wird der Type "Found it" verwendet.

                if (TrType.Items.Count == 0)
                {
                    // The order must match GetTrLogTypeID and GetIndexOfTrkTypeID. Index 0, No
                    // action, makes AppBar_OK ignore the trackable page.
                    TrType.Items.Add("No action");
                    TrType.Items.Add("Drop it");
                    TrType.Items.Add("Visit");
                    TrType.Items.Add("Pick up");
                    TrType.Items.Add("Grab it");
                    TrType.Items.Add("Discovered"); 
                    TrType.Items.Add("Write note");
                }

                TrType.SelectedIndex = 0;

                // The static GCLogs.SendAsFieldNote is written back by AppBar_OK, so the last
                // choice carries over to the next log.
                chkFieldNote.IsChecked = GCLogs.SendAsFieldNote;
                
                // Die verbleibende Anzahl der zu veröffentlichen Favoriten anzeigen.
                OpenFavorites = App.GCAccountDetails.OpenFavorites;
                // Example: the account reports 3 open favorites and two local favorite logs are
                // not yet uploaded, so the label shows [1]. With five such logs the count stops at
                // 0.
                foreach (GCLog logitm in App.Logs)
                {
                    if ((logitm.IsFavorite) && (!logitm.IsUploaded) &&
                        (OpenFavorites > 0))
                    {
                        OpenFavorites--;
                    }
                }
                CountFavorites.Text = string.Format("[{0}]", OpenFavorites);

                Note anote = null;

                string gcCode = String.Empty;

                // Only a geocache waypoint supplies a code; otherwise the code fields stay empty
                // and anote stays null, so no note text is shown.
                if (App.CurrentWaypointForDetail != null)
                    if (App.CurrentWaypointForDetail.GetType() == typeof(GeocacheWayPoint))
                    {
                        gcCode = ((GeocacheWayPoint)App.CurrentWaypointForDetail).Code;
                        anote = App.Notes[gcCode];
                        txtGCCode.Text = gcCode;
                        txtGCCodeTrk.Text = gcCode;
                    }
                
                if (anote != null) 
                    ntText.Text = anote.Text;


                // Each ...PageOnly key trims the pivot to one item. Items are removed from the
                // highest index down so the lower index still points at the intended item. If
                // several keys are present, only the first one takes effect, because the Count > 1
                // test then fails.
                if (NavigationContext.QueryString.ContainsKey("NotePageOnly"))
                    if (PivotLog.Items.Count > 1)
                    {
                        PivotLog.Items.RemoveAt(2); // Trackable-Seite einfach entfernen.
                        PivotLog.Items.RemoveAt(1); // Log-Seite einfach entfernen.
                        btnCopyToLog.Visibility = Visibility.Collapsed;
                        PageNoteIndex = 0;
                        PageLogIndex = -1;
                        PageTrkIndex = -1;
                    }


                if (NavigationContext.QueryString.ContainsKey("LogPageOnly"))
                    if (PivotLog.Items.Count > 1)
                    {
                        PivotLog.Items.RemoveAt(2); // Trackable-Seite einfach entfernen.
                        PivotLog.Items.RemoveAt(0); // Note-Seite einfach entfernen.
                        PageNoteIndex = -1;
                        PageLogIndex = 0;
                        PageTrkIndex = -1;
                    }


                if (NavigationContext.QueryString.ContainsKey("TrackablePageOnly"))
                    if (PivotLog.Items.Count > 1)
                    {
                        PivotLog.Items.RemoveAt(1); // Log-Seite einfach entfernen.
                        PivotLog.Items.RemoveAt(0); // Note-Seite einfach entfernen.
                        PageNoteIndex = -1;
                        PageLogIndex = -1;
                        PageTrkIndex = 0;
                        // Called directly so the first-visit trackable load starts for the single
                        // remaining item. The handler ignores its event arguments, so null is
                        // passed.
                        PivotLog_SelectionChanged(PivotLog, null);
                    }


                if (App.CurrentWaypointForDetail != null)
                    if ((PageLogIndex >= 0) && 
                        (App.CurrentWaypointForDetail.GetType() == typeof(GeocacheWayPoint)))
                    {
                        GeocacheWayPoint gwp = (GeocacheWayPoint)App.CurrentWaypointForDetail;

                        // When the cache lies within 100 meters of the map centre or of the
                        // observer position, the log page is selected at once; otherwise the pivot
                        // opens on its default item.
                        if ((gwp.Position.DistanceMeters(App.MapProjection.View.MapWorldCenterPosition) < 100) 
                            || (gwp.Position.DistanceMeters(App.MapProjection.View.ObserverPosition) < 100))
                        {
                            PivotLog.SelectedIndex = PageLogIndex; 
                        }
                    }


                if ((App.CurrentGCLogForEdit != null) && (PageLogIndex >= 0))
                {
                    GCLog log = App.CurrentGCLogForEdit;
                    txtGCCode.Text = log.GCCode;
                    // The code field is locked because the edited log stays tied to its cache.
                    txtGCCode.IsEnabled = false;
                    txtComment.Text = log.Comment;
                    
                    // Strips the footer plus the two-character line break that AppBar_OK inserts
                    // before it. Example: "Nice cache\r\nTFTC" with footer "TFTC" has length 16 >
                    // 4 + 2, so the first 16 - 4 - 2 = 10 characters, "Nice cache", remain.
                    if ((App.LogSettings.AppendLogText.Length > 0) && 
                        txtComment.Text.EndsWith(App.LogSettings.AppendLogText) && 
                        (txtComment.Text.Length > App.LogSettings.AppendLogText.Length + 2))
                        txtComment.Text = txtComment.Text.Substring(0, txtComment.Text.Length - App.LogSettings.AppendLogText.Length - 2);
                    
                    chkFieldNote.IsChecked = log.IsFieldNote;
                    chkFavorite.IsChecked = log.IsFavorite;
                    DatePicker1.Value = log.LogDate;

                    // Unknown type ids fall back to index 0, Found it.
                    LogType.SelectedIndex = GetIndexOfLogTypeId(log.LogType);

                    if (log.PhotoURL.Length > 0)
                        using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            BitmapImage image1 = new BitmapImage();
                            // Without delayed creation the image is decoded during SetSource,
                            // before the stream is disposed by the using block.
                            image1.CreateOptions = BitmapCreateOptions.None;
                            
                            using (IsolatedStorageFileStream isoStream = appStorage.OpenFile(log.PhotoURL, FileMode.Open))
                            {
                                image1.SetSource(isoStream);
                            }

                            LogPhoto.Source = image1;
                            LogPhoto.Visibility = Visibility.Visible;
                            LabelAttachedPhoto.Visibility = Visibility.Visible;
                            ButtonRemoveAttachedPhoto.Visibility = Visibility.Visible;
                            // Keeping the existing file name means saving again without choosing a
                            // new photo keeps the attached one.
                            PhotoURI = log.PhotoURL;
                        }
                }

                if ((App.CurrentGCTrackableForEdit != null) && (PageTrkIndex >= 0))
                {
                    txtGCCodeTrk.Text = App.CurrentGCTrackableForEdit.GCCode;
                    trComment.Text = App.CurrentGCTrackableForEdit.Comment;
                    DatePicker2.Value = App.CurrentGCTrackableForEdit.LogDate;

                    TrType.SelectedIndex = GetIndexOfTrkTypeID(App.CurrentGCTrackableForEdit.LogTypeID);

                    txtID.Text = App.CurrentGCTrackableForEdit.TrackingNumber;
                   
                    // FillLocalTrackables lists App.TrackablesUser in enumeration order, so
                    // counting the same enumeration gives the matching dropdown index. With
                    // several trackables of the same name the last one wins, since the loop does
                    // not break.
                    FillLocalTrackables();

                    int index = 0;
                    foreach (GCTrackable aTourItem in App.TrackablesUser)
                    {
                        if (aTourItem.Name.Equals(App.CurrentGCTrackableForEdit.Name))
                        {
                            DropTrackable.SelectedIndex = index;
                        }
                        index++;
                    }
                }

                foreach (PivotItem pitem in PivotLog.Items)
                {
                    pitem.Visibility = Visibility.Visible;
                }

                // Runs after the 100-meter rule, so this key selects the log page regardless of
                // distance.
                if (NavigationContext.QueryString.ContainsKey("LogPageFirst"))
                    if (PivotLog.Items.Count > 1)
                    {
                        PivotLog.SelectedIndex = PageLogIndex; 
                    }
                
                ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = (PivotLog.SelectedIndex == PageLogIndex);

                // From here on, later Loaded events only refresh the comment defaults above.
                mLoadDone = true;
            }
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.TrackablesUser.LoadDone -= new EventHandler<EventArgs>(TrackablesUser_LoadDone);
            App.LiveClient.CreateFieldNoteAndPublishCompleted -= new EventHandler<GCLiveV6.CreateFieldNoteAndPublishCompletedEventArgs>(LiveClient_CreateFieldNoteAndPublishCompleted);
            App.LiveClient.CreateTrackableLogCompleted -= new EventHandler<GCLiveV6.CreateTrackableLogCompletedEventArgs>(LiveClient_CreateTrackableLogCompleted);
            App.LiveClient.UploadImageToGeocacheLogCompleted -= new EventHandler<GCLiveV6.UploadImageToGeocacheLogCompletedEventArgs>(LiveClient_UploadImageToGeocacheLogCompleted);
        }

        /// <summary>
        /// Saves the content of the selected pivot item. The three blocks test the selection
        /// independently, and only the one that matches does work. A log page with an empty
        /// comment, or a trackable page set to No action, does nothing and leaves the page open.
        /// </summary>
        private void AppBar_OK(object sender, EventArgs e)
        {
            GeocacheWayPoint gwp = null;
            string gcCode = String.Empty;

            if (App.CurrentWaypointForDetail != null)
            {
                // Any detail waypoint is cast to a geocache here; with none, gcCode stays empty
                // and a new log gets an empty title.
                gwp = (GeocacheWayPoint)App.CurrentWaypointForDetail;
                gcCode = gwp.Code;
            }
    
            if (PivotLog.SelectedIndex == PageNoteIndex) // Note-Seite.
            {
                // An empty note text saves nothing and leaves an existing note as it was; the page
                // just goes back.
                if (ntText.Text.Length > 0)
                {
                    Note anote = App.Notes[gcCode];

                    if (anote == null)
                    {
                        anote = new Note();
                        // New notes are keyed by code and title joined with " - ".
                        anote.Key = string.Format("{0} - {1}", gcCode, gwp.Title);

                        // New notes are put first, then the list is re-sorted by date and
                        // persisted.
                        App.Notes.Insert(0, anote);

                    }

                    anote.Text = ntText.Text;
                    App.Notes.SortByDate();
                    App.Notes.Save();
                }

                NavigationService.GoBack();
            }


            // When editing, the original time of day is kept with the newly picked date; a new log
            // takes the current time. Example: a log stored at 14:05:30 moved to another day keeps
            // 14:05:30.
            if ((PivotLog.SelectedIndex == PageLogIndex) && (txtComment.Text.Length > 0)) // Log-Seite.
            {
                // Die Zeit wird nachträglich ergänzt.
                DateTime logDate = new DateTime(DatePicker1.Value.Value.Year, DatePicker1.Value.Value.Month, DatePicker1.Value.Value.Day);
                if (App.CurrentGCLogForEdit != null)
                    logDate = logDate.Add(new TimeSpan(App.CurrentGCLogForEdit.LogDate.Hour, App.CurrentGCLogForEdit.LogDate.Minute, App.CurrentGCLogForEdit.LogDate.Second));
                else
                    logDate = logDate.Add(new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

                GCLog log = null;
                bool isEditLog = false;
                long logtype = GetLogTypeId();

                if (App.CurrentGCLogForEdit != null)
                {
                    log = App.CurrentGCLogForEdit;
                    isEditLog = true;
                }
                else
                {
                    // For a new log, an existing log with the same code (case-insensitive) and the
                    // same type is looked for. If it is already uploaded, nothing is saved;
                    // otherwise OK turns this save into an edit of that log, and Cancel aborts.
                    foreach (GCLog logtest in App.Logs)
                        if ((logtest.GCCode.ToUpper().Equals(txtGCCode.Text.ToUpper())) && 
                            (logtest.LogType == logtype))
                        {
                            if (logtest.IsUploaded)
                            {
                                MessageBox.Show(AppResources.String_Log_already_uploaded, AppResources.String_Log, MessageBoxButton.OK);
                                return;
                            }

                            if (MessageBox.Show(AppResources.String_Log_already_exist, AppResources.String_Log, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                            {
                                return;
                            }
                            else
                            {
                                log = logtest;
                                isEditLog = true;
                            }
                            break;
                        }

                    if (!isEditLog)
                        log = new GCLog();
                }

                // All fields are overwritten, and IsUploaded is reset, so an edited log counts as
                // pending again.
                log.LogDate = logDate;
                log.GCCode = txtGCCode.Text.ToUpper();
                log.GCTitle = (gwp != null) ? gwp.Title : "";
                // Hier den generischen Logtext mit dem Footer bilden.
                log.Comment = ((App.LogSettings.AppendLogText.Length > 0) && !txtComment.Text.EndsWith(App.LogSettings.AppendLogText)) ?
                    string.Format("{0}\r\n{1}", txtComment.Text, App.LogSettings.AppendLogText) : txtComment.Text;
                log.IsFieldNote = chkFieldNote.IsChecked.Value;
                log.LogType = GetLogTypeId();
                log.IsUploaded = false;
                log.IsFavorite = chkFavorite.IsChecked.Value;
                log.PhotoURL = PhotoURI;

                // Only new logs are inserted, because an edited log is already an entry of
                // App.Logs.
                if (!isEditLog)
                {
                    App.Logs.Insert(0, log);

                    if (gwp != null)
                        if ((log.LogType == 2) || (log.LogType == 10))
                        {
                            gwp.Found = true;
                            gwp.WayPointType = gwp.UpdateFoundState(App.WayPointTypes, gwp.Found);
                            gwp.SetIcon();

                            if (App.IsWaypointFavorite(gwp))
                            {
                                App.MapWaypointFavorites.Save();
                            }
                        }
                }

                // The log is saved before any upload, so the local copy survives a failed send.
                App.Logs.Save();

                // Selected index 0 is Found it; each trackable in the user's inventory then gets a
                // pending visit log.
                if (App.LogSettings.AutoLogTrackablesAsVisited && (LogType.SelectedIndex == 0))
                    AutoVisitTrackables();

                // Clearing the edit pointer keeps the next opening of this page from loading this
                // log again.
                App.CurrentGCLogForEdit = null;

                GCLogs.SendAsFieldNote = chkFieldNote.IsChecked.Value;

                // When sending, the page stays open; the completion handlers navigate back only on
                // success.
                if (chkSendImmediately.IsChecked.Value) // Sofort hochladen.
                {
                    SendLog(log);
                }
                else
                {
                    if (!isEditLog)
                        MessageBox.Show(AppResources.String_Log_local_added, AppResources.String_Log_added, MessageBoxButton.OK);
                    else
                        MessageBox.Show(AppResources.String_Log_edited, AppResources.String_Success, MessageBoxButton.OK);

                    NavigationService.GoBack();
                }
            }


            if ((PivotLog.SelectedIndex == PageTrkIndex) && (TrType.SelectedIndex > 0)) // TrackableLog-Seite.
            {

                // Indexes above 2 (Pick up, Grab it, Discovered, Write note) need a tracking
                // number typed in txtID.
                if ((txtID.Text.Length == 0) && (TrType.SelectedIndex > 2))
                {
                    MessageBox.Show(AppResources.String_type_tracking_id, "ID", MessageBoxButton.OK);
                    return;
                }

                GCTrackable gctrk = null;

                // The dropdown lists names, so the inventory entry is found again by its name.
                foreach (GCTrackable trk in App.TrackablesUser)
                {
                    if ((DropTrackable.SelectedItem != null) && DropTrackable.SelectedItem.ToString().Equals(trk.Name))
                    {
                        gctrk = trk;
                        break;
                    }
                }

                // Drop it and Visit (indexes 1 and 2) act on a trackable from the user's
                // inventory, which must exist.
                if ((gctrk == null) && (TrType.SelectedIndex <= 2))
                {
                    MessageBox.Show(AppResources.String_No_Trackables, AppResources.String_Trackables, MessageBoxButton.OK);
                    return;
                }

                // Die Zeit wird nachträglich ergänzt.
                DateTime logDate = new DateTime(DatePicker2.Value.Value.Year, DatePicker2.Value.Value.Month, DatePicker2.Value.Value.Day,
                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                GCTrackable ltrk = new GCTrackable();
                bool isEditTrk = false;

                // An ID-based log replaces a pending entry only with the same tracking number,
                // code and type.
                if (TrType.SelectedIndex > 2)
                {
                    foreach (GCTrackable trkitem in App.TrackableLogs)
                    {
                        if (trkitem.TrackingNumber.Equals(txtID.Text.ToUpper()) &&
                            (trkitem.GCCode == txtGCCodeTrk.Text.ToUpper()) &&
                            (trkitem.LogTypeID == GetTrLogTypeID()) && 
                            (!trkitem.IsUploaded))
                        {
                            ltrk = trkitem;
                            isEditTrk = true;
                            break;
                        }
                    }
                }
                else
                    if (gctrk != null)
                    {
                        foreach (GCTrackable trkitem in App.TrackableLogs)
                        {
                            // An inventory log matches a pending entry by title and code
                            // regardless of its type, so switching between Drop it and Visit
                            // updates the same entry.
                            if ((trkitem.Title.Equals(gctrk.Title)) && 
                                (trkitem.GCCode.Equals(txtGCCodeTrk.Text.ToUpper()) &&
                                (!trkitem.IsUploaded)))
                            {
                                ltrk = trkitem;
                                isEditTrk = true;
                                break;
                            }
                        }
                    }

                ltrk.LogTypeID = GetTrLogTypeID();
                ltrk.GCCode = txtGCCodeTrk.Text.ToUpper();
                ltrk.Comment = trComment.Text;
                ltrk.LogDate = logDate;
                ltrk.IsUploaded = false;

                // For ID-based types the typed number, upper-cased, also serves as title, because
                // no inventory entry supplies one.
                if (TrType.SelectedIndex > 2)
                {
                    ltrk.TrackingNumber = txtID.Text.ToUpper();
                    ltrk.Title = txtID.Text.ToUpper();
                }
                else
                {
                    // gctrk is set here, as checked above.
                    ltrk.TrackingNumber = gctrk.TrackingNumber;
                    ltrk.Title = gctrk.Title;
                }

                if (!isEditTrk)
                {
                    App.TrackableLogs.Insert(0, ltrk);
                }

                // Trackable logs are only stored locally here; this block starts no upload.
                App.TrackableLogs.Save();

                if (!isEditTrk)
                    MessageBox.Show(AppResources.String_Tracking_Log_added, AppResources.String_Log_added, MessageBoxButton.OK);
                else
                    MessageBox.Show(AppResources.String_Tracking_log_edited, AppResources.String_Success, MessageBoxButton.OK);

                NavigationService.GoBack();
            }


        }
        private void AppBar_Photo(object sender, EventArgs e)
        {
            // The chooser also offers the camera; the result arrives in mPhotoChooser_Completed.
            mPhotoChooser.ShowCamera = true;
            mPhotoChooser.Show();
        }

        private void AppBar_Cancel(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        /// <summary>
        /// Creates or updates one pending visit log per trackable in the user's inventory. It uses
        /// the geocache log's code and date with the current time of day, and the visited text from
        /// the log settings.
        /// </summary>
        private void AutoVisitTrackables()
        {
            foreach (GCTrackable en in App.TrackablesUser)
            {
                GCTrackable trk = en;

                // Die Zeit wird nachträglich ergänzt.
                DateTime logDate = new DateTime(DatePicker1.Value.Value.Year, DatePicker1.Value.Value.Month, DatePicker1.Value.Value.Day,
                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                GCTrackable ltrk = new GCTrackable();
                bool isEditTrk = false;

                // A pending entry with the same title and code is reused, so repeating a Found it
                // log does not add duplicates.
                foreach (GCTrackable trkitem in App.TrackableLogs)
                {
                    if (trkitem.Title.Equals(trk.Title) && 
                        (trkitem.GCCode.Equals(txtGCCode.Text.ToUpper())&&
                        (!trkitem.IsUploaded)))
                    {
                        ltrk = trkitem;
                        isEditTrk = true;
                        break;
                    }
                }

                // 75 is also the id GetTrLogTypeID returns for Visit.
                ltrk.LogTypeID = 75; // Visited
                ltrk.GCCode = txtGCCode.Text.ToUpper();
                ltrk.Comment = App.LogSettings.VisitedLogText;
                ltrk.LogDate = logDate;
                ltrk.IsUploaded = false;

                ltrk.TrackingNumber = trk.TrackingNumber;
                ltrk.Title = trk.Title;

                if (!isEditTrk)
                {
                    App.TrackableLogs.Insert(0, ltrk);
                }

                // The list is saved after each trackable, not once at the end.
                App.TrackableLogs.Save();
            }
            
        }

        /// <summary>
        /// Completes the load started in PivotLog_SelectionChanged by stopping the progress display
        /// and listing the fresh trackables.
        /// </summary>
        void TrackablesUser_LoadDone(object sender, EventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            FillLocalTrackables();
        }

        /// <summary>
        /// Rebuilds the dropdown from App.TrackablesUser and selects the first entry when there is
        /// one.
        /// </summary>
        protected void FillLocalTrackables()
        {
            DropTrackable.Items.Clear();

            foreach (GCTrackable aTourItem in App.TrackablesUser)
            {
                DropTrackable.Items.Add(aTourItem.Name);
            }

            if (DropTrackable.Items.Count > 0)
                DropTrackable.SelectedIndex = 0;
        }

        private void PivotLog_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // PageTrkIndex is the trackable page, or -1 when it was removed. The user's
            // trackables are loaded once, on the first visit; without a network, the cached list
            // is shown.
            if ((PageTrkIndex >= 0) && (PivotLog.SelectedIndex == PageTrkIndex) && (!mTrkPageFirst))
            {
                mTrkPageFirst = true;
                if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    App.TrackablesUser.LoadTrackablesOfUser();
                    PerformanceProgressBar.IsIndeterminate = true;
                }
                else
                    FillLocalTrackables();
            }
            ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = (PivotLog.SelectedIndex == PageLogIndex);
        }

        /// <summary>
        /// Copies the note into the log comment and shows the log page. When a note exists, its
        /// creation date becomes the date on both pickers, and the trackable picker is skipped if
        /// that page was removed.
        /// </summary>
        private void btnCopyToLog_Click(object sender, RoutedEventArgs e)
        {
            if (PageLogIndex >= 0)
            {
                txtComment.Text = ntText.Text;
                PivotLog.SelectedIndex = PageLogIndex;
                Note anote = App.Notes[((GeocacheWayPoint)App.CurrentWaypointForDetail).Code];
                if (anote != null)
                {
                    DatePicker1.Value = anote.CreationDate;
                    if (PageTrkIndex >= 0)
                        DatePicker2.Value = anote.CreationDate;
                }
            }
        }

        private void TrType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The inventory dropdown applies to No action, Drop it and Visit. The tracking number
            // field is for No action and indexes above 2.
            DropTrackable.IsEnabled = (TrType.SelectedIndex <= 2);

            txtID.IsEnabled = (TrType.SelectedIndex == 0) || (TrType.SelectedIndex > 2);
        }

        /// <summary>
        /// Only a confirmed choice is handled; a cancel keeps any earlier photo.
        /// </summary>
        private void mPhotoChooser_Completed(object sender, PhotoResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                GeocacheWayPoint gwp = (GeocacheWayPoint)App.CurrentWaypointForDetail;

                // The name joins the cache code and App.PhotoCounter, which is incremented after
                // each photo so later photos get new names.
                string picfilename = string.Format("{0}_{1}.jpg", gwp.Code, App.PhotoCounter);

                App.PhotoCounter++;

                using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {

                    using (IsolatedStorageFileStream isoStream = appStorage.CreateFile(picfilename))
                    {
                        int actualBytesRead = 0;
                        byte[] buffer = new byte[4096];
                        do
                        {
                            // Copies the chosen photo into isolated storage in 4096-byte chunks
                            // until Read returns 0.
                            actualBytesRead = e.ChosenPhoto.Read(buffer, 0, buffer.Length);
                            if (actualBytesRead > 0)
                                isoStream.Write(buffer, 0, actualBytesRead);
                        } while (actualBytesRead > 0);

                        isoStream.Flush();
                        isoStream.Close();
                    }
                }

                // The preview is loaded from the chosen photo's original file, while PhotoURI
                // names the stored copy used for saving and upload.
                BitmapImage image1 = new BitmapImage(new Uri(e.OriginalFileName, UriKind.Absolute));
                LogPhoto.Source = image1;
                LogPhoto.Visibility = Visibility.Visible;
                LabelAttachedPhoto.Visibility = Visibility.Visible;
                ButtonRemoveAttachedPhoto.Visibility = Visibility.Visible;

                PhotoURI = picfilename;
                
            }
        }

        #region Basis GC Funktionen

        /// <summary>
        /// Maps the picker index to the log type id listed in the comment in Loaded; no selection
        /// (-1) yields 0.
        /// </summary>
        protected long GetLogTypeId()
        {
            switch (LogType.SelectedIndex)
            {
                case 0:
                    return 2;
                case 1:
                    return 3;
                case 2:
                    return 4;
                case 3:
                    return 45;
                case 4:
                    return 9;
                case 5:
                    return 10;
                case 6:
                    return 22;
                case 7:
                    return 23;
                case 8:
                    return 46;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of GetLogTypeId; any unknown id maps to index 0.
        /// </summary>
        protected int GetIndexOfLogTypeId(long logtype)
        {
            if (logtype == 2)
                return 0;
            if (logtype == 3)
                return 1;
            if (logtype == 4)
                return 2;
            if (logtype == 45)
                return 3;
            if (logtype == 9)
                return 4;
            if (logtype == 10)
                return 5;
            if (logtype == 22)
                return 6;
            if (logtype == 23)
                return 7;
            if (logtype == 46)
                return 8;
            else
                return 0;
        }

        /// <summary>
        /// Maps the trackable picker index to a trackable log type id; index 0, No action, yields
        /// 0.
        /// </summary>
        protected long GetTrLogTypeID()
        {
            switch (TrType.SelectedIndex)
            {
                case 1:
                    return 14;
                case 2:
                    return 75;
                case 3:
                    return 13;
                case 4:
                    return 19;
                case 5:
                    return 48;
                case 6:
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of GetTrLogTypeID; unknown ids map to 0, No action.
        /// </summary>
        protected int GetIndexOfTrkTypeID(long logtype)
        {
            if (logtype == 14)
                return 1;
            if (logtype == 75)
                return 2;
            if (logtype == 13)
                return 3;
            if (logtype == 19)
                return 4;
            if (logtype == 48)
                return 5;
            if (logtype == 4)
                return 6; 
            else
                return 0;
        }

        #endregion

        /// <summary>
        /// When an existing log is edited, the user must confirm, then its photo file is deleted
        /// and the cleared log is saved. For a new log only the page state is cleared.
        /// </summary>
        private void ButtonRemoveAttachedPhoto_Click(object sender, RoutedEventArgs e)
        {
            if (App.CurrentGCLogForEdit != null)
            {
                if (MessageBox.Show(AppResources.String_Want_delete_image, AppResources.String_Delete_image, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                    return;

                GCLog log = (GCLog)App.CurrentGCLogForEdit;

                if (log.PhotoURL.Length > 0)
                {
                    using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (appStorage.FileExists(log.PhotoURL))
                            appStorage.DeleteFile(log.PhotoURL);
                    }
                }
                
                log.PhotoURL = string.Empty;

                App.Logs.Save();
            }

            PhotoURI = string.Empty;

            LogPhoto.Visibility = Visibility.Collapsed;
            LabelAttachedPhoto.Visibility = Visibility.Collapsed;
            ButtonRemoveAttachedPhoto.Visibility = Visibility.Collapsed;
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            // Tells other pages the edit was abandoned and drops the edit pointer so no log stays
            // selected for editing.
            App.IsLogChangeCanceled = true;
            App.CurrentGCLogForEdit = null;
        }

        private void menuLogSettings_Click(object sender, EventArgs e)
        {
            // The flag makes the next Loaded reload the default text, replacing the current
            // comment.
            IsReturnAfterLogSettings = true;
            NavigationService.Navigate(new Uri("/Pages/PageLogSettings.xaml", UriKind.Relative));
        }

        private void Image_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Clears the log comment when its image is tapped.
            txtComment.Text = "";
        }
        #region Live API

        /// <summary>
        /// Publishes a saved log through the Live API. Without a network a message is shown and the
        /// page stays open; without an access token it returns with no message. In both cases the
        /// log stays local and not uploaded.
        /// </summary>
        private void SendLog(GCLog log)
        {
            log2send = log;

            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show(AppResources.String_No_Internet);
                return;
            }

            if (App.GCLiveSettings.AccessToken.Length == 0)
                return;

            GCLiveV6.CreateFieldNoteAndPublishRequest req = new GCLiveV6.CreateFieldNoteAndPublishRequest();
            req.AccessToken = App.GCLiveSettings.AccessToken;
            req.UTCDateLogged = log.LogDate.ToUniversalTime();
            req.CacheCode = log.GCCode;
            req.EncryptLogText = false;
            string sendtext = log.Comment;
            // [COUNT] becomes the found count plus one for Found it (type 2), once account details
            // have been loaded. Example: 41 finds give "42". Otherwise, and for other types, it is
            // removed.
            if (sendtext.Contains("[COUNT]"))
            {
                if (log.LogType == 2)
                {
                    string count = App.GCAccountDetails.LastUpdate > DateTime.MinValue ? string.Format("{0}", App.GCAccountDetails.CachesFound + 1) : string.Empty;
                    sendtext = sendtext.Replace("[COUNT]", count) ;
                }
                else
                {
                    sendtext = sendtext.Replace("[COUNT]", "");
                }
            }

            // [DATE] and [TIME] take the current date and time in short format, not the log date.
            if (sendtext.Contains("[DATE]"))
                sendtext = sendtext.Replace("[DATE]", DateTime.Now.ToShortDateString());

            if (sendtext.Contains("[TIME]"))
                sendtext = sendtext.Replace("[TIME]", DateTime.Now.ToShortTimeString());

            req.Note = sendtext;
            // The substituted text replaces the stored comment; it is persisted when a completion
            // handler saves App.Logs.
            log.Comment = sendtext;
            req.FavoriteThisCache = log.IsFavorite;
            // A field note is sent without being promoted to a published log.
            req.PromoteToLog = !log.IsFieldNote;
            req.WptLogTypeId = log.LogType;

            App.LiveClient.CreateFieldNoteAndPublishAsync(req);

            PerformanceProgressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// Uploads the log's stored photo, Base64-encoded, to the published log identified by guid.
        /// It is called by the publish handler once the server has returned that guid.
        /// </summary>
        protected void SendLogImage(GCLog log, Guid guid)
        {

            if (App.GCLiveSettings.AccessToken.Length == 0)
                return;

            GCLiveV6.UploadImageToGeocacheLogRequest req = new GCLiveV6.UploadImageToGeocacheLogRequest();
            req.LogGuid = guid;
            req.AccessToken = App.GCLiveSettings.AccessToken;
            req.ImageData = new GCLiveV6.UploadImageData();

            MemoryStream mstream = new MemoryStream();
            using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {

                using (IsolatedStorageFileStream isoStream = appStorage.OpenFile(log.PhotoURL, FileMode.Open))
                {

                    byte[] buffer = new byte[1024];
                    int bytesRead;
                    while ((bytesRead = isoStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        mstream.Write(buffer, 0, bytesRead);
                    }

                    mstream.Close();
                }
            }

            // MemoryStream.ToArray still returns the written bytes after the stream is closed.
            req.ImageData.base64ImageData = System.Convert.ToBase64String(mstream.ToArray());

            App.LiveClient.UploadImageToGeocacheLogAsync(req);
            PerformanceProgressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// Ends the chain that SendLog starts for a log with a photo; success marks the log
        /// uploaded, saves it and goes back.
        /// </summary>
        void LiveClient_UploadImageToGeocacheLogCompleted(object sender, GCLiveV6.UploadImageToGeocacheLogCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "Error", MessageBoxButton.OK);
                return;
            }
            // A null Result silently drops the progress display and shows no message.
            if ((e.Result != null) && (e.Result.Status.StatusCode == 0))
            {
                log2send.IsUploaded = true;
                App.Logs.Save();
                MessageBox.Show(AppResources.String_Success_upload_log, AppResources.String_Success, MessageBoxButton.OK);
                // Account details are reloaded so counts such as found caches and favorites
                // reflect the new log.
                App.GCAccountDetails.LoadDetails(true);
                NavigationService.GoBack();
            }
            else
                if (e.Result != null)
                    MessageBox.Show(e.Result.Status.StatusMessage, "Error", MessageBoxButton.OK);
        }

        /// <summary>
        /// A status code of 0 is success; a transport error or server status is shown and the page
        /// stays open.
        /// </summary>
        void LiveClient_CreateFieldNoteAndPublishCompleted(object sender, GCLiveV6.CreateFieldNoteAndPublishCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "Error", MessageBoxButton.OK);
                return;
            }
            if ((e.Result != null) && (e.Result.Status.StatusCode == 0))
            {
                // A published log with a photo needs the image uploaded before it counts as
                // uploaded; field notes are marked uploaded without their photo.
                if (log2send.PhotoURL.Length > 0 && !log2send.IsFieldNote)
                    SendLogImage(log2send, e.Result.Log.Guid);
                else
                {
                    log2send.IsUploaded = true;
                    App.Logs.Save();
                    MessageBox.Show(AppResources.String_Success_upload_log, AppResources.String_Success, MessageBoxButton.OK);
                    NavigationService.GoBack();
                }
            }
            else
                if (e.Result != null)
                    MessageBox.Show(e.Result.Status.StatusMessage, "Error", MessageBoxButton.OK);
        }


        /// <summary>
        /// Handles completion of a trackable log request: success goes back, errors are shown and
        /// the page stays open.
        /// </summary>
        void LiveClient_CreateTrackableLogCompleted(object sender, GCLiveV6.CreateTrackableLogCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "Error", MessageBoxButton.OK);
                return;
            }
            if ((e.Result != null) && (e.Result.Status.StatusCode == 0))
            {
                NavigationService.GoBack();
            }
            else
                if (e.Result != null)
                    MessageBox.Show(e.Result.Status.StatusMessage, "Error", MessageBoxButton.OK);
        }

        #endregion
    }

}
