/*
 * Uploads pending cache notes, cache logs and trackable logs to the web service one request at a
 * time, then returns to the previous page. On load, CalcOpen counts what is pending and ticks the
 * matching checkboxes. Upload then starts a chain that runs all notes first, then logs, then
 * trackable logs. Each Send* call issues one asynchronous request. Its Completed handler waits
 * through ContinueByTimer and the progress timer, and the timer calls the next Send*, which first
 * books the previous item as done. The in-flight item fields, the open counters and
 * cancel_requested are the state this chain shares.
 */
using MyTrax.GCLiveV6;
using MyTrax.Model;
using MyTrax.Model.GCLiveAPI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Device.Location;
using System.IO;
using System.IO.IsolatedStorage;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;

namespace MyTrax.Pages
{
    /// <summary>
    /// Seite, die nach der Uebertragung aller unbearbeiteter Notizen und Logs zu GC zu Verfuegung steht.
    /// </summary>
    public partial class PageSyncNotesLogs : PhoneApplicationPage
    {
        /// <summary>
        /// Queue of notes filled by CalcOpen and consumed from the front by SendNextNote, so notes
        /// go out in the order App.Notes lists them.
        /// </summary>
        protected List<Note> notes2send = new List<Note>();
        /// <summary>
        /// Remaining counts per category, shown in the labels; each is decremented when the next
        /// item of that category is sent.
        /// </summary>
        protected int mOpenNotes;
        protected int mOpenLogs;
        protected int mOpenTrkLogs;
        protected bool note_upload_in_progress;

        /// <summary>
        /// The item whose request is in flight; a non-null value tells the next SendNext* call to
        /// count it as finished before picking another.
        /// </summary>
        protected GCLog log2send;
        protected GCTrackable tb2send;
        protected Note note2send;
        /// <summary>
        /// Delays the next request. ContinueByTimer arms it, and each tick counts timer_count down.
        /// </summary>
        protected DispatcherTimer mProgressTimer = new DispatcherTimer();

        /// <summary>
        /// max_open is the total selected at upload start; cur_open is what is still left, and
        /// together they give the percentage.
        /// </summary>
        protected int max_open, cur_open;

        /// <summary>
        /// Set when the user confirms a cancel; the SendNext* methods then stop picking new items.
        /// </summary>
        protected bool cancel_requested;
        /// <summary>
        /// Only checked for being above zero on unload, to refresh the account details after
        /// anything was sent.
        /// </summary>
        protected long upload_count;

        /// <summary>
        /// timer_count is the ticks left before the delayed call; timer_call selects it (1 notes, 2
        /// logs, 3 trackable logs).
        /// </summary>
        protected int timer_count;
        protected int timer_call;

        /// <summary>
        /// Offset added to the account's found count for each found log that contains [COUNT].
        /// Starting at 1, the first such log gets CachesFound+1, the second CachesFound+2.
        /// </summary>
        protected int found_count_add = 1;


        public PageSyncNotesLogs()
        {
            InitializeComponent();

            App.AppBarRenameLabels(this.ApplicationBar);

            // At 50 ms per tick, ContinueByTimer's 20 ticks give the one-second pause between
            // requests.
            mProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 50); // Fortschritt nur alle paar Millisekunden updaten
            mProgressTimer.Stop();
        }
            #region Page Events
        /// <summary>
        /// Wahrend des Loadings der Seite wird die komplete Liste ausgelesen und gesendet.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are attached here and removed in Unloaded, so completions only reach this
            // page while it is loaded.
            mProgressTimer.Tick += new EventHandler(mProgressTimer_Tick);
            App.LiveClient.CreateFieldNoteAndPublishCompleted += new EventHandler<CreateFieldNoteAndPublishCompletedEventArgs>(LiveClient_CreateFieldNoteAndPublishCompleted);
            App.LiveClient.CreateTrackableLogCompleted += new EventHandler<CreateTrackableLogCompletedEventArgs>(LiveClient_CreateTrackableLogCompleted);
            App.LiveClient.UploadImageToGeocacheLogCompleted += new EventHandler<UploadImageToGeocacheLogCompletedEventArgs>(LiveClient_UploadImageToGeocacheLogCompleted);
            App.LiveClient.UpdateCacheNoteCompleted += new EventHandler<UpdateCacheNoteCompletedEventArgs>(LiveClient_UpdateCacheNoteCompleted);

            // Reset the bar to 0% before any counts exist.
            SetProgress(-1);
            // Must run before the labels are filled, since it computes the counters they show.
            CalcOpen();
            lblNotesCount.Text = string.Format("{0}", mOpenNotes);
            lblCachesCount.Text = string.Format("{0}", mOpenLogs);
            lblTrackablesCount.Text = string.Format("{0}", mOpenTrkLogs);

            // evtl Anzahle finds aktualisieren!
            App.GCAccountDetails.LoadDetails(true);

        }

        #endregion


        /// <summary>
        /// Detaches the same handlers. Removing through new delegate instances works because
        /// delegate equality compares target and method.
        /// </summary>
        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            mProgressTimer.Tick -= new EventHandler(mProgressTimer_Tick);
            App.LiveClient.CreateFieldNoteAndPublishCompleted -= new EventHandler<CreateFieldNoteAndPublishCompletedEventArgs>(LiveClient_CreateFieldNoteAndPublishCompleted);
            App.LiveClient.CreateTrackableLogCompleted -= new EventHandler<CreateTrackableLogCompletedEventArgs>(LiveClient_CreateTrackableLogCompleted);
            App.LiveClient.UploadImageToGeocacheLogCompleted -= new EventHandler<UploadImageToGeocacheLogCompletedEventArgs>(LiveClient_UploadImageToGeocacheLogCompleted);
            App.LiveClient.UpdateCacheNoteCompleted -= new EventHandler<UpdateCacheNoteCompletedEventArgs>(LiveClient_UpdateCacheNoteCompleted);
            mProgressTimer.Stop();

            // Undoes the Disabled mode that Upload sets, so the phone can lock normally again.
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled; // set the system idle detection mode

            if (upload_count > 0)
            {
                App.GCAccountDetails.LoadDetails(true);
            }
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Counts down the ticks armed by ContinueByTimer. On reaching zero it stops the timer
        /// first, so the chosen SendNext* runs exactly once.
        /// </summary>
        private void mProgressTimer_Tick(object sender, EventArgs e)
        {
            if (timer_count > 0)
            {
                timer_count--;

                if (timer_count == 0)
                {
                    mProgressTimer.Stop();

                    switch (timer_call)
                    {
                        case 1: // upload notes
                            SendNextNote();
                            break;
                        case 2:
                            SendNextLog();
                            break;
                        case 3:
                            SendNextTBLog();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the time of the last note upload and counts pending notes, logs and trackable
        /// logs. Each checkbox is ticked only when its category has something open.
        /// </summary>
        private void CalcOpen()
        {
            # region Wann wurden noten aus dem Programm ueberstellt?!
            string fileName;
            // With no saved timestamp the minimum date is used, so every note keyed for a cache
            // qualifies.
            double dLastTransfered = DateTime.MinValue.ToOADate();
            fileName = "last_log_sync.log";
            using (IsolatedStorageFile f = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (f.FileExists(fileName))
                {
                    Polenter.Serialization.SharpSerializer s = new Polenter.Serialization.SharpSerializer(true);

                    using (IsolatedStorageFileStream fileReader = new IsolatedStorageFileStream(fileName, FileMode.Open, f))
                    {
                        dLastTransfered = (double)s.Deserialize(fileReader);
                    }
                }
            }
            #endregion

            #region Open Notes
            this.mOpenNotes = 0;
            notes2send.Clear();
            foreach (Note n in App.Notes)
            {
                // A note counts only if it was created after the last note upload and its key
                // starts with GC in any letter case. For example, "gc123" matches, while a note
                // created before the saved time does not.
                if (n.CreationDate.ToOADate() > dLastTransfered && n.Key.ToUpper().StartsWith("GC"))
                {
                   notes2send.Add(n); // alle Notizen die nur fuer GC bestimmt sind!
                   this.mOpenNotes++;
                }
            }

            chkNotes.IsChecked = (mOpenNotes > 0) ? true : false;
            #endregion

            #region Open Logs
            this.mOpenLogs = 0;
            // Logs and trackable logs use their own IsUploaded flag rather than the saved
            // timestamp.
            foreach (GCLog l in App.Logs)
            {
                if (!l.IsUploaded)
                {
                    this.mOpenLogs++;
                }
            }
            chkLogs.IsChecked = (mOpenLogs > 0) ? true : false;
            #endregion

            #region Open TB-Logs
            this.mOpenTrkLogs = 0;
            foreach (GCTrackable tb in App.TrackableLogs)
            {
                if (!tb.IsUploaded)
                {
                    this.mOpenTrkLogs++;
                }
            }
            chkTrkbls.IsChecked = (mOpenTrkLogs > 0) ? true : false;
            #endregion

            cur_open = 0;
        }

        /// <summary>
        /// A negative value resets the bar. Otherwise the width scales linearly up to 420 at 100%;
        /// for example, 60 gives "60%" and a width of 252.
        /// </summary>
        private void SetProgress(int percentage)
        {
            if (percentage < 0)
            {
                txtProgress.Text = "0%";
                rectProgress.Width = 0;
            }
            else
            {
                txtProgress.Text = string.Format("{0}%", percentage);
                rectProgress.Width = (420 * percentage * 0.01);
            }
        }

        /// <summary>
        /// Progressupdate durchfuehren
        /// Die einzigen Aenderungen bestehen theoretisch in den beiden Labels mit den jeweiligen Anzahlen offener Logs/Notes.
        /// </summary>
        protected void UpdateProgress()
        {
            lblCachesCount.Text = string.Format("{0}", mOpenLogs);
            lblNotesCount.Text = string.Format("{0}", mOpenNotes);
            lblTrackablesCount.Text = string.Format("{0}", mOpenTrkLogs);

            // Recount only the checked categories so the result is comparable with max_open from
            // Upload.
            cur_open = 0;
            cur_open += (chkNotes.IsChecked.Value) ? mOpenNotes : 0;
            cur_open += (chkLogs.IsChecked.Value) ? mOpenLogs : 0;
            cur_open += (chkTrkbls.IsChecked.Value) ? mOpenTrkLogs : 0;
            if (max_open>0)
            {
                // Fraction done = 1 - left/total. For example, with max_open 10 and cur_open 4, d
                // is 0.6, and then 60 after scaling.
                double d = 1.0 - (double)cur_open / (double)max_open;
                d *= 100.0;
                SetProgress((int)d);
            }
        }


        #region AppBar Events
        private void AppBar_Start_Click(object sender, EventArgs e)
        {
            Upload();
        }
        #endregion

        #region Communication with GC

        /// <summary>
        /// Prueft, ob noch offene Daten zu senden sind und sendet sie
        /// </summary>
        protected void Upload()
        {
            // The total is taken once here and is the fixed denominator for the progress bar
            // during this run.
            max_open = 0;
            max_open += (chkNotes.IsChecked.Value) ? mOpenNotes : 0;
            max_open += (chkLogs.IsChecked.Value) ? mOpenLogs : 0;
            max_open += (chkTrkbls.IsChecked.Value) ? mOpenTrkLogs : 0;
            if (max_open == 0)
            {
                MessageBox.Show(AppResources.String_Nothing_upload);
                return;
            }

            // Keeps the app running under the lock screen while the request chain is in progress.
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled; // set the system idle detection mode

            cancel_requested = false;
            // The chain always enters through notes. SendNextNote falls through to logs, and logs
            // to trackable logs, when a category is unchecked or empty.
            SendNextNote();
        }

        /// <summary>
        /// merke den Uplaod-Zeitpunkt
        /// </summary>
        protected void UploadDone() 
        {
            // Stores the current time as the cutoff that CalcOpen uses, so notes already sent are
            // not counted on the next visit.
            try
            {
                string fileName = "last_log_sync.log";
                double dLastTransfered = DateTime.Now.ToOADate();
                Polenter.Serialization.SharpSerializer serializer = new Polenter.Serialization.SharpSerializer(true);
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream fileWriter = new IsolatedStorageFileStream(fileName, FileMode.Create, store))
                    {
                        serializer.Serialize(dLastTransfered, fileWriter);
                        fileWriter.Close();
                    }
                }

                // only upload once!
                (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
            }
            catch { }
        }


        /// <summary>
        /// durchsucht die Liste der Logs die noch nicht hochgeladen wurden
        /// wenn gefunden, dann wird es an den Web-Service gesendet
        /// </summary>
        protected void SendNextNote()
        {
            // merke den letzten Log
            if (note2send != null)
            {
                // Reached from the timer after the previous note's request completed, either
                // successfully or after the user chose to continue.
                this.mOpenNotes--;
                UpdateProgress();
            }

            // und sende den naechsten Log
            note2send = null;
            // An empty queue, an unchecked box or a cancel all leave note2send null, which hands
            // control to the log stage below.
            if (chkNotes.IsChecked.Value && notes2send.Count>0 && !this.cancel_requested)
            {
                note2send = notes2send[0];
                notes2send.RemoveAt(0);
                SendNote(note2send);
            }

            // bei leerer Liste, die Logs hochladen
            if (note2send == null)
            {
                SendNextLog();
            }
        }

        protected void SendNote(Note n)
        {
            // Not logged in
            if (App.GCLiveSettings.AccessToken.Length == 0)
            {
                return;
            }

            // Only the first space-separated token is sent as the cache code; for example, "GC123
            // Park" becomes "GC123".
            string key = n.Key;
            if (key.Contains(' '))
            {
                key = key.Split(' ')[0];
            }

            UpdateCacheNoteRequest req = new UpdateCacheNoteRequest();
            req.AccessToken = App.GCLiveSettings.AccessToken;
            req.CacheCode = key;
            req.Note = n.Text;

            // Progress visualisieren
            App.LiveClient.UpdateCacheNoteAsync(req);
            PerformanceProgressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// durchsucht die Liste der Logs die noch nicht hochgeladen wurden
        /// wenn gefunden, dann wird es an den Web-Service gesendet
        /// </summary>
        protected void SendNextLog()
        {
            // merke den letzten Log
            if (log2send != null)
            {
                // The finished log is flagged and the list saved before the search below, so the
                // search cannot pick the same log again.
                log2send.IsUploaded = true;
                App.Logs.Save();
                upload_count++;
                this.mOpenLogs--;
                UpdateProgress();
            }

            // und sende den naechsten Log
            log2send = null;
            if (chkLogs.IsChecked.Value)
            {
                // Each call scans App.Logs from the start and takes the first log not yet
                // uploaded. Only one request is started per call.
                foreach (GCLog log in App.Logs)
                {
                    if (!log.IsUploaded && !cancel_requested)
                    {
                        log2send = log;
                        SendLog(log2send); // GC send
                        break;
                    }
                }
            }

            // bei leerer Liste, TB-Logs uploaded werden
            if (log2send == null)
            {
                SendNextTBLog();
            }
        }

        /// <summary>
        /// sendet den log per Live-Client via Web-Service an Geocaching.com
        /// </summary>
        protected void SendLog(GCLog log)
        {
            // Not logged in
            if (App.GCLiveSettings.AccessToken.Length == 0)
            {
                return;
            }

            // Create Request
            CreateFieldNoteAndPublishRequest req = new CreateFieldNoteAndPublishRequest();
            req.AccessToken = App.GCLiveSettings.AccessToken;
            // The log date is sent in UTC.
            req.UTCDateLogged = log.LogDate.ToUniversalTime();
            req.CacheCode = log.GCCode;
            req.EncryptLogText = false;

            string s = log.Comment;
            // The [COUNT] placeholder becomes the running found number only for log type 2. For
            // other types it is removed. If the account details were never loaded (LastUpdate
            // still MinValue), it is replaced by an empty string, but the offset still advances.
            if (s.Contains("[COUNT]"))
            {
                if (log.LogType == 2)
                {
                    // only for FOUND logs update the string and count up
                    string cnt = (App.GCAccountDetails.LastUpdate > DateTime.MinValue) ? string.Format("{0}", App.GCAccountDetails.CachesFound + found_count_add) : string.Empty;
                    s = s.Replace("[COUNT]", cnt);
                    found_count_add++;
                }
                else
                {
                    s = s.Replace("[COUNT]", ""); // remove
                }
            }
            // [DATE] and [TIME] use the moment of sending, not the log's own date.
            if (s.Contains("[DATE]"))
            {
                s = s.Replace("[DATE]", DateTime.Now.ToShortDateString());
            }
            if (s.Contains("[TIME]"))
            {
                s = s.Replace("[TIME]", DateTime.Now.ToShortTimeString());
            }
            req.Note = s;
            // Because the placeholders are replaced in the stored comment, sending the same log
            // again finds no [COUNT] and does not advance the offset.
            log.Comment = s; // important for the log to remember the found count for GUI  (as LogText) this needs to be cleaned by the placeholders!

            req.FavoriteThisCache = log.IsFavorite;
            // Field notes are published without being promoted to a full log, and their photos are
            // not uploaded.
            req.PromoteToLog = !log.IsFieldNote;
            req.WptLogTypeId = log.LogType;

            App.LiveClient.CreateFieldNoteAndPublishAsync(req);

            // Progress visualisieren
            PerformanceProgressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// sendet den log image per Live-Client via Web-Service an Geocaching.com
        /// </summary>
        protected void SendLogImage(GCLog log, Guid guid)
        {
            // Not logged in
            if (App.GCLiveSettings.AccessToken.Length == 0)
            {
                return;
            }

            UploadImageToGeocacheLogRequest req = new UploadImageToGeocacheLogRequest();
            req.LogGuid = guid;
            req.AccessToken = App.GCLiveSettings.AccessToken;
            req.ImageData = new UploadImageData();

            // Copies the photo file from isolated storage into memory in 1 KB chunks, then sends
            // it base64-encoded in a single request.
            MemoryStream ms = new MemoryStream();
            using (IsolatedStorageFile f = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream iStream = f.OpenFile(log.PhotoURL, FileMode.Open))
                {
                    byte[] b = new byte[1024];
                    int read;
                    while ((read = iStream.Read(b, 0, b.Length)) > 0)
                    {
                        ms.Write(b, 0, read);
                    }

                    ms.Close();
                }
            }
            // ToArray still returns the buffered bytes after the stream has been closed.
            req.ImageData.base64ImageData = Convert.ToBase64String(ms.ToArray());

            App.LiveClient.UploadImageToGeocacheLogAsync(req);

            // Progress visualisieren
            PerformanceProgressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// durchsucht die Liste der TB-Logs die noch nicht hochgeladen wurden
        /// wenn gefunden, dann wird es an den Web-Service gesendet
        /// </summary>
        protected void SendNextTBLog()
        {
            // merke den letzten Log
            if (tb2send != null)
            {
                // Same bookkeeping as for logs. Trackable logs are flagged, saved and counted
                // before the next one is searched.
                tb2send.IsUploaded = true;
                App.TrackableLogs.Save();
                this.mOpenTrkLogs--;
                UpdateProgress();
            }

            // und sende den naechsten Log
            tb2send = null;
            if (chkTrkbls.IsChecked.Value)
            {
                foreach (GCTrackable tb in App.TrackableLogs)
                {
                    if (!tb.IsUploaded && !cancel_requested)
                    {
                        tb2send = tb;
                        SendTBLog(tb2send); // GC send
                        break;
                    }
                }
            }


            // bei leerer Liste, machen wir nichts mehr.
            if (tb2send == null & !cancel_requested)
            {
                // The note timestamp is saved only when notes were part of this run, so unchecked
                // notes stay pending for a later visit.
                if (chkNotes.IsChecked.Value)
                {
                    UploadDone(); // save last upload time
                }

                MessageBox.Show(AppResources.String_Success_upload_logs, AppResources.String_Success, MessageBoxButton.OK);
                this.NavigationService.GoBack();
            }

            if (cancel_requested)
            {
                MessageBox.Show(AppResources.String_Upload_canceled, AppResources.String_Cancel, MessageBoxButton.OK);
            }
        }


        protected void SendTBLog(GCTrackable tb)
        {
            // Not logged in
            if (App.GCLiveSettings.AccessToken.Length == 0)
            {
                return;
            }

            // Create Request
            CreateTrackableLogRequest req = new CreateTrackableLogRequest();
            req.AccessToken = App.GCLiveSettings.AccessToken;
            req.CacheCode = tb.GCCode;
            req.Note = tb.Comment;
            req.UTCDateLogged = tb.LogDate.ToUniversalTime();
            req.LogType = tb.LogTypeID;
            req.TrackingNumber = tb.TrackingNumber;

            App.LiveClient.CreateTrackableLogAsync(req);

            // Progress visualisieren
            PerformanceProgressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// sorgt dafuer, dass in kurzem intervall der nach gelagerte log gesendet wird
        /// </summary>
        /// <param name="call"></param>
        protected void ContinueByTimer(int call)
        {
            // Arms the countdown; the tick handler runs the chosen step once timer_count reaches
            // zero.
            this.timer_count = 20; // derzeit verzoegern wir den naechsten POST um 1 s (20 x 50 ms)
            this.timer_call = call;
            mProgressTimer.Start();
        }

        #endregion

        #region Live Client Events

        private void LiveClient_UploadImageToGeocacheLogCompleted(object sender, UploadImageToGeocacheLogCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;

            // A successful image upload ends this log's work, so the chain moves on to the next
            // log.
            if ((e.Error == null) && (e.Result != null) && (e.Result.Status.StatusCode == 0))
            {
                // wait and then proceed with the next
                ContinueByTimer(2);
            }
            else
            {
                // For a service-side failure, its status message is shown first; a transport error
                // skips straight to the cancel question.
                if ((e.Error == null) && (e.Result != null))
                {
                    MessageBox.Show(e.Result.Status.StatusMessage, AppResources.String_Error, MessageBoxButton.OK);
                }

                // OK means cancel. The flag stops further sends, and the page is left immediately.
                MessageBoxResult result = MessageBox.Show(AppResources.String_Want_cancel_upload_logs, AppResources.String_Question, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // the user doesnt want to continue uploading
                    cancel_requested = true;
                    this.NavigationService.GoBack();
                }
                else
                {
                    // wait and then proceed with the next
                    ContinueByTimer(2);
                }

            }
        }


        private void LiveClient_CreateFieldNoteAndPublishCompleted(object sender, CreateFieldNoteAndPublishCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;

            #region Log an GC senden und auf Erfolg reagieren
            // A successful publish returns the new log's Guid, which the photo upload needs to
            // attach the image.
            if ((e.Error == null) && (e.Result != null) && (e.Result.Status.StatusCode == 0))
            {
                upload_count++;

                // wenn es ein Foto gibt, dann muss ein 2. Request gestartet werden ...
                if (log2send.PhotoURL.Length > 0 && !log2send.IsFieldNote)
                {
                    SendLogImage(log2send, e.Result.Log.Guid);
                }
                else
                {
                    // wait and then proceed with the next
                    ContinueByTimer(2);
                }
            }
            else
            {
                if ((e.Error == null) && (e.Result != null))
                {
                    MessageBox.Show(e.Result.Status.StatusMessage, AppResources.String_Error, MessageBoxButton.OK);
                }

                MessageBoxResult result = MessageBox.Show(AppResources.String_Want_cancel_upload_logs, AppResources.String_Question, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // the user doesnt want to continue uploading
                    cancel_requested = true;
                    this.NavigationService.GoBack();
                }
                else
                {
                    // wait and then proceed with the next
                    ContinueByTimer(2);
                }
            }
            #endregion

        }


        /// <summary>
        /// Mirrors the log handler, but resumes the trackable stage (3).
        /// </summary>
        private void LiveClient_CreateTrackableLogCompleted(object sender, CreateTrackableLogCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;

            #region Log an GC senden und auf Erfolg reagieren
            if ((e.Error == null) && (e.Result != null) && (e.Result.Status.StatusCode == 0))
            {
                upload_count++;

                // wait and then proceed with the next
                ContinueByTimer(3);
            }
            else
            {
                if ((e.Error == null) && (e.Result != null))
                {
                    MessageBox.Show(e.Result.Status.StatusMessage, AppResources.String_Error, MessageBoxButton.OK);
                }

                MessageBoxResult result = MessageBox.Show(AppResources.String_Want_cancel_upload_logs, AppResources.String_Question, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // the user doesnt want to continue uploading
                    cancel_requested = true;
                    this.NavigationService.GoBack();
                }
                else
                {
                    // wait and then proceed with the next
                    ContinueByTimer(3);
                }
            }
            #endregion

        }


        private void LiveClient_UpdateCacheNoteCompleted(object sender, UpdateCacheNoteCompletedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;

            #region Log an GC senden und auf Erfolg reagieren
            // This response is a status object itself, not a result wrapping one, hence
            // e.Result.StatusCode.
            if ((e.Error == null) && (e.Result != null) && (e.Result.StatusCode == 0))
            {
                // wait and then proceed with the next
                ContinueByTimer(1);
            }
            else
            {
                if ((e.Error == null) && (e.Result != null))
                {
                    MessageBox.Show(e.Result.StatusMessage, AppResources.String_Error, MessageBoxButton.OK);
                }

                MessageBoxResult result = MessageBox.Show(AppResources.String_Want_cancel_upload_logs, AppResources.String_Question, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // the user doesnt want to continue uploading
                    cancel_requested = true;
                    this.NavigationService.GoBack();
                }
                else
                {
                    // wait and then proceed with the next
                    ContinueByTimer(1);
                }
            }
            #endregion

        }
        #endregion


        // ApplicationBar Events ############################################################################################################
        #region AppBar Events

        private void AppBar_Cancel_Click(object sender, EventArgs e)
        {
            // Counts only the checked categories that still have open items. Leaving with nothing
            // open needs no confirmation.
            int cnt = 0;
            cnt += (chkNotes.IsChecked.Value) ? mOpenNotes : 0;
            cnt += (chkLogs.IsChecked.Value) ? mOpenLogs : 0;
            cnt += (chkTrkbls.IsChecked.Value) ? mOpenTrkLogs : 0;

            if (cnt > 0)
            {
                MessageBoxResult result = MessageBox.Show(AppResources.String_Want_cancel_upload_logs, AppResources.String_Question, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // the user doesnt want to continue uploading
                    this.cancel_requested = true;
                    this.NavigationService.GoBack();
                }
            }
            else
            {
                this.NavigationService.GoBack();
            }
        }

        #endregion
    }
}
