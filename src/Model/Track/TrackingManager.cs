/*
 * Keeps the list of saved GPS tracks and records a new track from live positions. Each
 * App.GPSPositionChanged event goes to App_GPSPositionChanged, which adds a point to RecordTrack
 * when the accuracy and distance checks pass. The same handler and a 10-second timer switch
 * between Recording and Paused, thin the track, and autosave it to a fixed "record_track" file in
 * isolated storage. Saved tracks are written as GPX files and listed in "tracks_index.xml":
 * SaveIndex rewrites that file from Tracks, and LoadIndex rebuilds Tracks from it and can resume
 * an unfinished recording. Activation loads a track's points when needed and gives it a slot
 * number and color; the sort methods rebuild Tracks in a chosen order; events reach listeners
 * through the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;

using MyTrax.Model.GPX;
using MyTrax.Model.WayPoint;

namespace MyTrax.Model.Track
{
    /// <summary>
    /// Holds both settings (thresholds, intervals, limits) and the mutable state shared by the GPS
    /// handler, the pause timer, SetState and the save and load methods, so a change to one field
    /// can alter several of these paths.
    /// </summary>
    public class TrackingManager
    {
        public Track CurrentTrack { get; set; }
        /// <summary>
        /// Track being recorded, or null when nothing is being recorded. SetState creates it and
        /// clears it on stop, and App_GPSPositionChanged does nothing while it is null.
        /// </summary>
        public Track RecordTrack { get; set; }
        public TrackingState TrackingState { get; set; }
        public Tracks Tracks { get; set; }
        /// <summary>
        /// Tracks added through ActivateTrack, looked up by file name like Tracks; ActivateTrack
        /// refuses a track that is already here, so each file name appears at most once.
        /// </summary>
        public Tracks ActiveTracks { get; set; }
        public Track EditTrack { get; set; }
        public bool IsEditMode { get; set; }
        public bool IsMoveMode { get; set; }
        public bool IsAddMode { get; set; }
        public bool IsChanged { get; set; }
        public bool IsNewTrack { get; set; }
        /// <summary>
        /// Minimum combined horizontal and height distance, in the same units as DistanceMeters,
        /// between the last added point and a new fix before that fix is recorded. The dynamic rule
        /// in App_GPSPositionChanged can raise it but never lower it.
        /// </summary>
        public double RecordMinDistance { get; set; }
        public bool RecordDynamicMinDistance { get; set; }
        /// <summary>
        /// Position of the last added point. InitRecord resets it to a fresh PointD, so the first
        /// fix of a recording is measured against that default.
        /// </summary>
        public PointD RecordLastPosition { get; set; }
        /// <summary>
        /// Height of the last added point. InitRecord sets -1e+06, which forces the first fix
        /// through the distance check: with a fix at height 250, heightDistance = |-1000000 - 250|
        /// = 1000250, far above any minimum.
        /// </summary>
        public double RecordLastHeight { get; set; }
        /// <summary>
        /// A fix is recorded only when its horizontal accuracy value is at or below this and its
        /// vertical accuracy value is at or below RecordMinGPSVertAccuracy; both checks must pass.
        /// </summary>
        public double RecordMinGPSAccuracy { get; set; }
        public double RecordMinGPSVertAccuracy { get; set; }
        /// <summary>
        /// Seconds without an added point, while Recording, after which the state changes to
        /// Paused.
        /// </summary>
        public double RecordAutoSegmentPauseDuration { get; set; }
        /// <summary>
        /// Distance a Paused recording must move from the last added point before it resumes. This
        /// fixed value replaces the dynamic minimum while paused.
        /// </summary>
        public double RecordAutoSegmentRadius { get; set; }
        public bool RecordWithSounds { get; set; }
        protected GPXReader mGPXReader = new GPXReader(App.WayPointTypes);
        /// <summary>
        /// Time of the last added point, or of the last switch into Recording. Both the GPS handler
        /// and the pause timer measure the pause interval from it.
        /// </summary>
        protected DateTime mRecordLastValidPositionSendTimestamp { get; set; }
        /// <summary>
        /// DateTime.MinValue means the reduce clock has not started. The first added point only
        /// sets it, so thinning can start from the next point on.
        /// </summary>
        protected DateTime mLastReduceDate = DateTime.MinValue;  // last date track was reduced with Douglas Peucker
        protected PointD RecordAutoSegmentPausePosition { get; set; }
        /// <summary>
        /// Time of the last autosave or recording start. DateTime.MinValue turns autosave off in
        /// App_GPSPositionChanged.
        /// </summary>
        public DateTime RecordLastSaveTimeStamp { get; set; }
        public long RecordAutoSaveIntervalSeconds { get; set; }
        /// <summary>
        /// Runs only while Recording, so a pause is still detected when no GPS events arrive to run
        /// the check in App_GPSPositionChanged.
        /// </summary>
        protected DispatcherTimer mPauseTimer = new DispatcherTimer();
        public TracksSortBy SortMethod { get; set; }
        public bool SortDescend { get; set; }
        public string LastSavedTrackName { get; set; }
        /// <summary>
        /// Point limit passed to ReduceTrack, both for the recorded track and for every track
        /// filled by SetTrackFromReader.
        /// </summary>
        public int MaxPointCount { get; set; }
        public int ReduceIntervallSeconds { get; set; }
        public double ReduceIntervallTolerance { get; set; }
        public bool ReduceIntervallOn { get; set; }
        /// <summary>
        /// File name of the track most recently handed to TrackNavigation by ActivateTrack.
        /// </summary>
        public string ActiveTrackingTrackFile { get; set; }

        /// <summary>
        /// All four events are raised through Deployment.Current.Dispatcher.BeginInvoke, so
        /// handlers run on the UI thread even when the work ran on a background thread or in a GPS
        /// callback.
        /// </summary>
        public event EventHandler<EventArgs> LoadTrackAsyncDone;
        public event EventHandler<EventArgs> ActivationDone;
        public event EventHandler<EventArgs> RecordPointAdded;
        public event EventHandler<EventArgs> StateChanged;

        /// <summary>
        /// Background thread started by ActivateAllAsync to load and activate flagged tracks.
        /// </summary>
        protected Thread mThread;

        /// <summary>
        /// Sets the defaults and attaches the GPS, reader and timer handlers. GPS events are
        /// processed from this point on, but App_GPSPositionChanged ignores them until RecordTrack
        /// is set.
        /// </summary>
        public TrackingManager()
        {
            CurrentTrack = null;
            RecordTrack = null;
            Tracks = new Tracks();
            ActiveTracks = new Tracks();
            EditTrack = null;
            IsEditMode = false;
            IsMoveMode = false;
            IsNewTrack = false;
            IsAddMode = false;
            RecordMinDistance = 10;
            RecordDynamicMinDistance = true;
            RecordMinGPSAccuracy = 30; // legacy: use vertical GPS acc. instead
            RecordMinGPSVertAccuracy = 30;
            RecordAutoSegmentPauseDuration = 300;
            RecordAutoSegmentRadius = 30;
            RecordWithSounds = true;
            RecordLastSaveTimeStamp = DateTime.MinValue;
            RecordAutoSaveIntervalSeconds = 300;
            ReduceIntervallOn = false;
            ReduceIntervallSeconds = 600; // reduce track every 10 minutes
            ReduceIntervallTolerance = 1; // meters

            // Sets the recording baseline before TrackingState is first set, so the position,
            // height and timestamp fields are never unset.
            InitRecord();

            TrackingState = TrackingState.None;
            SortMethod = TracksSortBy.Name;
            SortDescend = false;
            MaxPointCount = 2000;
            ActiveTrackingTrackFile = string.Empty;

            // Pause check period of 10 seconds. With the default 300-second pause duration, a
            // pause is noticed at most about 10 seconds late when no GPS events come in.
            mPauseTimer.Interval = new TimeSpan(0, 0, 10);

            App.GPSPositionChanged += App_GPSPositionChanged;
            mGPXReader.LoadDone += new EventHandler<EventArgs>(mGPXReader_LoadDone);

            mPauseTimer.Tick += new EventHandler(mPauseTimer_Tick);
        }

        /// <summary>
        /// Detaches the GPS and reader handlers attached in the constructor.
        /// </summary>
        ~TrackingManager()
        {
            App.GPSPositionChanged -= App_GPSPositionChanged;
            mGPXReader.LoadDone -= new EventHandler<EventArgs>(mGPXReader_LoadDone);
        }

        /// <summary>
        /// Resets the baseline for a new recording: last position, last height sentinel, reduce
        /// clock and pause clock. Called when SetState starts a track and when LoadRecordTrack
        /// restores one.
        /// </summary>
        public void InitRecord()
        {
            RecordLastPosition = new PointD();
            RecordAutoSegmentPausePosition = new PointD();
            RecordLastHeight = -1e+06;
            mLastReduceDate = DateTime.MinValue;
            // Starting the pause clock at now gives the new recording the full pause duration
            // before an auto-pause.
            mRecordLastValidPositionSendTimestamp = DateTime.Now;
        }

        /// <summary>
        /// Handles state transitions. Stopping saves the track when it has more than one point,
        /// then drops the "record_track" autosave once the save succeeded. Starting with no track creates one. The pause
        /// timer runs only while Recording.
        /// </summary>
        public void SetState(TrackingState state)
        {
            // Point count is read before any branch. A stopped track with 0 or 1 point is dropped
            // without writing a GPX file, and saved stays true, so the autosave is deleted too.
            long count = 0;
            if (RecordTrack != null)
            {
                count = RecordTrack.Statistics.Points;
                // Only Recording to Stopped is handled here. Paused to Stopped goes through the
                // else branch below, with the same save steps.
                if (TrackingState == TrackingState.Recording)
                {
                    if (state == TrackingState.Stopped)
                    {
                        // The state and event are set before saving, so the final check at the end
                        // of the method finds no change and does not send a second StateChanged.
                        TrackingState = state;
                        SendStateChangedEvent();
                        bool saved = true;
                        if (count > 1)
                        {
                            // One last Douglas-Peucker pass, only when interval thinning is on, so
                            // the saved file matches what interval thinning would have produced.
                            if (ReduceIntervallOn)
                            {
                            mLastReduceDate = DateTime.Now;
                            RecordTrack.ReduceTrackDouglasPeucker(ReduceIntervallTolerance);
                            }
                            saved = SaveTrack(RecordTrack);
                        }
                        // RecordTrack is cleared even when the save failed. The "record_track"
                        // autosave is deleted only when saved is true, so after a failed save the
                        // last autosaved points stay on storage.
                        RecordTrack = null;
                        if (saved)
                            DeleteRecordTrack(); // we saved the track, so we don't need to keep it in isolated storage
                    }
                }
                else
                {
                    // A Recording request while a track exists and the state is not Recording
                    // means a resume, typically from Paused. A new segment is opened so the gap is
                    // not drawn as one straight line.
                    if (state == TrackingState.Recording)
                    {
                        RecordTrack.AppendSegment(true);

                        if (RecordWithSounds)
                        {
                            Sound.Play(SoundsEnumeration.Beep, true);
                        }
                        // Restarts the autosave interval from the resume.
                        RecordLastSaveTimeStamp = DateTime.Now;
                    }
                    else if (state == TrackingState.Stopped)
                    {
                        TrackingState = state;
                        SendStateChangedEvent();
                        bool saved = true;
                        if (count > 1)
                        {
                            if (ReduceIntervallOn)
                            {
                                mLastReduceDate = DateTime.Now;
                                RecordTrack.ReduceTrackDouglasPeucker(ReduceIntervallTolerance);
                            }
                            saved = SaveTrack(RecordTrack);
                        }
                        RecordTrack = null;
                        if (saved)
                            DeleteRecordTrack(); // we saved the track, so we don't need to keep it in isolated storage
                    }
                }
            }
            else
            {
                // With no track, only a Recording request does anything. The name is four-digit
                // year, two-digit month and day, an underscore, then two-digit hour and minute;
                // GetUniqueName changes it if a saved track already has that name.
                if (state == TrackingState.Recording && RecordTrack == null)
                {
                    RecordTrack = new Track();
                    RecordTrack.Name = GetUniqueName(string.Format("{0}{1:00}{2:00}_{3:00}{4:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute));
                    InitRecord();
                    if (RecordWithSounds)
                    {
                        Sound.Play(SoundsEnumeration.Beep, true);
                    }
                    RecordLastSaveTimeStamp = DateTime.Now;
                }
            }
            // Handles the transitions not handled above, such as Recording to Paused, or a Paused
            // or Stopped request while no track exists.
            if (TrackingState != state)
            {
                TrackingState = state;
                SendStateChangedEvent();
            }
            // The pause clock is reset each time SetState leaves the state at Recording, including
            // on a resume, so a resumed track gets the full pause duration again.
            if (TrackingState == TrackingState.Recording)
            {
                mRecordLastValidPositionSendTimestamp = DateTime.Now;
                mPauseTimer.Start();
            }
            else
            {
                mPauseTimer.Stop();
            }
        }

        /// <summary>
        /// The null check runs inside the dispatched lambda, so it uses the subscribers present
        /// when the UI thread runs it, not when the call was queued.
        /// </summary>
        protected void SendStateChangedEvent()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (StateChanged != null)
                {
                    StateChanged(this, new EventArgs());
                }
            });  
        }

        /// <summary>
        /// Main recording step for each GPS fix. It adds the fix as a point when accuracy and
        /// distance allow, possibly resuming from Paused, then thins the track if needed. After
        /// that it checks for an auto-pause and an autosave. The last two checks run for every
        /// event while RecordTrack exists, even when the fix was rejected.
        /// </summary>
        void App_GPSPositionChanged(object sender, EventArgs e)
        {
            TimeSpan interval;
            if (RecordTrack != null)
            {
                // A fix that fails either accuracy check is not recorded, but it still counts as
                // an event for the pause and autosave checks below.
                if (App.MapProjection.View.GPSAccuracy <= RecordMinGPSAccuracy
                    && App.MapProjection.View.GPSAccuracyVertical <= RecordMinGPSVertAccuracy)
                {
                    // Horizontal distance, combined below with the height change. Example: 8
                    // horizontally and 6 in height give sqrt(64 + 36) = 10, which is not greater
                    // than the default minimum of 10, so that fix is not added.
                    double distance = RecordLastPosition.DistanceMeters(App.MapProjection.View.ObserverPosition);
                    double height = 0;
                    // A NaN height is replaced by 0, so the point is stored with height 0 and
                    // later height differences are measured from 0.
                    if (!Double.IsNaN(App.MapProjection.View.GPSHeight))
                    {
                        height = App.MapProjection.View.GPSHeight;
                    }
                    double heightDistance = Math.Abs(RecordLastHeight - height);
                    double totalDistance = Math.Sqrt((distance * distance) + (heightDistance * heightDistance));
                    double mindist = RecordMinDistance;
                    if (RecordDynamicMinDistance) // we don't consider height, because we don't have a speed for this in the track
                    {
                        // Example: GPSSpeed 5 gives 5 * 3.6 * 2 = 36, which is above the default
                        // 10, so this fix must be more than 36 away.
                        double d = App.MapProjection.View.GPSSpeed * 3.6 * 2.0; // 2 seconds distance
                        if (d > mindist)
                        {
                            mindist = d;
                        }
                    }

                    // && binds tighter than ||, so this reads as (Recording and beyond mindist) or
                    // (Paused and beyond RecordAutoSegmentRadius). While Paused the dynamic
                    // minimum plays no part.
                    if (TrackingState == TrackingState.Recording && totalDistance > mindist
                        || TrackingState == TrackingState.Paused && totalDistance > RecordAutoSegmentRadius)
                    {
                        // Resumes before adding the point, so SetState's new segment receives this
                        // point.
                        if (TrackingState == TrackingState.Paused)
                        {
                            SetState(TrackingState.Recording);
                        }
                        RecordTrack.AddPoint(App.MapProjection.View.ObserverPosition, height);
                        RecordLastPosition.Set(App.MapProjection.View.ObserverPosition);
                        RecordLastHeight = height;
                        mRecordLastValidPositionSendTimestamp = DateTime.Now;
                        // At most one reduction runs per added point. The point-count limit is
                        // checked before interval thinning, and interval thinning waits until the
                        // reduce clock has been started.
                        if (mLastReduceDate == DateTime.MinValue)  // reducing for avoid having too much points
                        {
                            mLastReduceDate = DateTime.Now;
                        }
                        else if (RecordTrack.GetPointsCount() > MaxPointCount)
                        {
                            RecordTrack.ReduceTrack(MaxPointCount);
                        }
                        else if (ReduceIntervallOn)
                        {
                            // Example: with ReduceIntervallSeconds 600 and the last reduction 601
                            // seconds ago, a Douglas-Peucker pass with ReduceIntervallTolerance
                            // runs and the clock restarts.
                            DateTime now = DateTime.Now;
                            TimeSpan t = now.Subtract(mLastReduceDate);
                            if (t.TotalSeconds > ReduceIntervallSeconds)
                            {
                                mLastReduceDate = DateTime.Now;
                                RecordTrack.ReduceTrackDouglasPeucker(ReduceIntervallTolerance);
                            }
                        }
                        // Tells listeners on the UI thread that a point was added, after any
                        // thinning has run, so they see the thinned track.
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                        if (RecordPointAdded != null)
                        {
                            RecordPointAdded(this, new EventArgs());
                        }
                        }); 
                    }
                }
                // Same test as mPauseTimer_Tick. Example: with the default 300 seconds, the first
                // event more than 300 seconds after the last added point switches to Paused.
                if (TrackingState == TrackingState.Recording)
                {
                    DateTime now = DateTime.Now;
                    interval = now.Subtract(mRecordLastValidPositionSendTimestamp);
                    if (interval.TotalSeconds > RecordAutoSegmentPauseDuration)
                    {
                        RecordAutoSegmentPausePosition.Set(RecordLastPosition);
                        SetState(TrackingState.Paused);
                    }
                }
                // Autosave writes the whole track to the fixed "record_track" file without
                // touching the index or Tracks. Example: with the default 300 seconds, the first
                // event more than 300 seconds after the last save writes it again.
                if (RecordLastSaveTimeStamp > DateTime.MinValue)
                {
                    if (DateTime.Now.Subtract(RecordLastSaveTimeStamp).TotalSeconds > RecordAutoSaveIntervalSeconds)
                    {
                        RecordLastSaveTimeStamp = DateTime.Now;
                        SaveRecordTrack(RecordTrack);
                    }
                }
            }
        }

        /// <summary>
        /// Timer copy of the pause test in App_GPSPositionChanged. SetState starts the timer only
        /// in Recording and stops it in every other state, so this cannot pause a track that is not
        /// recording.
        /// </summary>
        void mPauseTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan interval = DateTime.Now.Subtract(mRecordLastValidPositionSendTimestamp);
            if (interval.TotalSeconds > RecordAutoSegmentPauseDuration)
            {
                RecordAutoSegmentPausePosition.Set(RecordLastPosition);
                SetState(TrackingState.Paused);
            }
        }

        /// <summary>
        /// Clears Tracks, then rebuilds it from "tracks_index.xml". Any exception, such as a
        /// missing file or a missing required attribute, returns false, and Tracks then holds only
        /// the entries read before the failure.
        /// </summary>
        public bool LoadIndex()
        {
            try
            {
                Tracks.Clear();
                // Uses the same en-us culture that BuildIndexXml writes with, so decimal numbers
                // read back the same on any device locale.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-us");
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string fileName = "tracks_index.xml";

                    using (IsolatedStorageFileStream f = isoStore.OpenFile(fileName, System.IO.FileMode.Open))
                    {
                        XDocument doc = XDocument.Load(f);
                        XElement index = doc.Element("index");
                        XElement trs = index.Element("tracks");
                        foreach (XElement track in trs.Elements("track"))
                        {
                            Track tr = new Track();
                            // Names are written with XmlConvert.EncodeName, so decoding here
                            // brings back characters not allowed in XML names.
                            tr.Name = XmlConvert.DecodeName(track.Attribute("name").Value);
                            tr.FileName = track.Attribute("filename").Value;
                            // CreationDate is stored as an OLE Automation date number, and
                            // BuildIndexXml writes it back with ToOADate.
                            tr.CreationDate = DateTime.FromOADate((Convert.ToDouble(track.Attribute("CreationDate_OA").Value, culture)));
                            tr.ActiveIndex = Convert.ToInt32(track.Attribute("ActiveIndex").Value, culture);
                            // Color and ShowPoints are optional. An index without them leaves the
                            // Track's defaults in place.
                            XAttribute attr = track.Attribute("Color");
                            if (attr != null)
                            {
                                tr.MapColor = ColorBrushConverter.Parse(attr.Value);
                            }
                            attr = track.Attribute("ShowPoints");
                            if (attr != null)
                            {
                                tr.ShowTrackPoints = Convert.ToBoolean(attr.Value);
                            }
                            XElement stat = track.Element("statistic");
                            tr.Statistics.ReadFromXMLElement(stat);
                            Tracks.Add(tr);
                        }

                        // Restores the saved tracking state. If the state is not Stopped and a
                        // track file is named, that Tracks entry becomes RecordTrack and its
                        // points are read synchronously with the shared mGPXReader. TrackingState
                        // is assigned directly, so no StateChanged event is sent and the pause
                        // timer is not started.
                        XElement rec = index.Element("record");
                        if (rec != null)
                        {
                            TrackingState = (TrackingState)Enum.Parse(typeof(TrackingState), rec.Attribute("state").Value, false);
                            string trackfile_name = rec.Attribute("track").Value;
                            if (trackfile_name.Length > 0 && RecordTrack == null && TrackingState != TrackingState.Stopped)
                            {
                                RecordTrack = Tracks[trackfile_name];
                                mGPXReader.Load(trackfile_name);
                                SetTrackFromReader(RecordTrack, mGPXReader);
                            }
                        }
                    }
                }
                return true;
            }
            catch(Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Replaces the whole index file with the text from BuildIndexXml, deleting the old file
        /// first. Any exception returns false.
        /// </summary>
        public bool SaveIndex()
        {
            IsolatedStorageFile isoStore;
            IsolatedStorageFileStream stream;
            string fileName = "tracks_index.xml";

            try
            {
                using (isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists(fileName))
                    {
                        isoStore.DeleteFile(fileName);
                    }
                    using (stream = isoStore.CreateFile(fileName))
                    {
                        UTF8Encoding utf8 = new UTF8Encoding();
                        byte[] buf = utf8.GetBytes(BuildIndexXml());
                        stream.Write(buf, 0, buf.Length);
                        stream.Close();
                    }
                }
                return true;    // success
            }
            catch (System.Exception)
            {
            }
	        return false;   // failure
        }

        /// <summary>
        /// Builds the index by string concatenation. Only the track name is encoded; file name,
        /// color and statistics text are inserted as given, and LoadIndex expects exactly these
        /// attribute names.
        /// </summary>
        protected string BuildIndexXml()
        {
            string e = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            string s = "<index><tracks>";
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-us");
            foreach (Track tr in Tracks)
            {
                // The date uses the en-us culture so LoadIndex can parse it. A track with null
                // Statistics gets an empty element body.
                s = string.Format("{0}<track name=\"{1}\" filename=\"{2}\" CreationDate_OA=\"{3}\" ActiveIndex=\"{4}\" Color=\"{5}\" ShowPoints=\"{6}\" >{7}</track>",
                    s,
                    XmlConvert.EncodeName(tr.Name),
                    tr.FileName,
                    tr.CreationDate.ToOADate().ToString(culture),
                    tr.ActiveIndex,
                    ColorBrushConverter.ToHexString(tr.MapColor),
                    tr.ShowTrackPoints,
                    tr.Statistics != null?tr.Statistics.GetXMLElement():"");
            }
            s += "</tracks>";
            // The record element holds the state name and the recording track's file name, or an
            // empty string when nothing is being recorded. LoadIndex uses it to resume a
            // recording.
            s += string.Format("<record state=\"{0}\" track=\"{1}\" />", Enum.GetName(typeof(TrackingState), TrackingState), RecordTrack!=null?RecordTrack.FileName:"");
            s += "</index>";

            return e + s;
        }

        /// <summary>
        /// Parses the GPX file with a new reader and passes it to the reader overload. A parse
        /// failure returns false without showing a message.
        /// </summary>
        public bool ImportTrack(string filename, bool with_message=true)
        {
            try
            {
                GPXReader rd = new GPXReader(App.WayPointTypes);
                rd.Load(filename);
                return ImportTrack(rd, with_message);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Saves every track in the reader with index writing held back, then writes the index
        /// once. Returns true only when there was at least one track. Any exception returns false,
        /// and tracks saved before it stay saved.
        /// </summary>
        public bool ImportTrack(GPXReader rd, bool with_message = true)
        {
            try
            {
                if (rd.Tracks.Count > 0)
                {
                    foreach (Track tr in rd.Tracks)
                    {
                        SaveTrack(tr, true);
                    }
                    SaveIndex();
                    if (with_message)
                    {
                        MessageBox.Show(string.Format("Successfully imported {0} track", rd.Tracks.Count), "Success", MessageBoxButton.OK);
                    }
                    return true;
                }
                else if (with_message)
                {
                    MessageBox.Show("No track imported. The file does not contain any track data.", "No track", MessageBoxButton.OK);
                }
           }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Writes the track as GPX under its file name, or under override_track_name if one is
        /// given. If the track has no file name yet, it gets a unique one first. Missing or
        /// zero-length statistics are recalculated. The track is added to Tracks only for a normal
        /// save, and the index is written unless do_not_save_index is set. Returns false on any
        /// exception.
        /// </summary>
        public bool SaveTrack(Track tr, bool do_not_save_index = false, string override_track_name = "")
        {
            IsolatedStorageFile isoStore;
            IsolatedStorageFileStream stream;
            try
            {
                if (tr.FileName.Length == 0 || tr.FileName.StartsWith("gpsies_track")) // otherwise it would override the last gpsies track
                {
                    // Gets a fresh name based on "track". Example: with "track" and "track2"
                    // already listed, the result is "track3".
                    tr.FileName = App.TrackingManager.GetUniqueFileName("track");
                }

                if (tr.Statistics == null || tr.Statistics.Length == 0.0)
                {
                    tr.Statistics = new TrackStatistics();
                    tr.Statistics.Calculate(tr, -1);
                }

                GPXWriter wr = new GPXWriter();
                string buf = wr.BuildGPX(tr);
                string fileName = tr.FileName;
                // An override name writes the GPX to that file instead, but tr.FileName keeps any
                // name it was just given.
                if (override_track_name.Length > 0)
                {
                    fileName = override_track_name;
                }
                using (isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (stream = new IsolatedStorageFileStream(fileName, System.IO.FileMode.Create, isoStore))
                    {
                        UTF8Encoding utf8 = new UTF8Encoding();
                        byte[] xmlBuffer = utf8.GetBytes(buf);
                        stream.Write(xmlBuffer, 0, xmlBuffer.Length);
                        stream.Close();
                    }
                    // A track whose file name is already listed is not added again. Override saves
                    // never add the track to Tracks.
                    if(Tracks[tr.FileName] == null && override_track_name.Length == 0)
                    {
                    Tracks.Add(tr);
                    }
                }
                if (!do_not_save_index)
                {
                    SaveIndex();
                }
                // Set only on a successful save. It holds the display name, not the file name.
                LastSavedTrackName = tr.Name;
                return true;
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Autosaves to the fixed "record_track" file, with no index write and no Tracks entry.
        /// SaveTrack still gives a track with an empty FileName a unique file name, so the first
        /// autosave sets the file name the track keeps when it is finally saved.
        /// </summary>
        public bool SaveRecordTrack(Track rec)
        {
            if (SaveTrack(rec, true, "record_track"))
                return true;
            return false;
        }

        /// <summary>
        /// Returns true both when the autosave file was deleted and when there was none. Returns
        /// false only on a storage exception.
        /// </summary>
        public bool DeleteRecordTrack()
        {
            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists("record_track"))
                    {
                        isoStore.DeleteFile("record_track");
                    }
                }
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Reports whether an autosaved recording is waiting to be restored. A storage exception is
        /// reported as false.
        /// </summary>
        public bool RecordTrackExists()
        {
            try
            {
                bool exists = false;
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists("record_track"))
                    {
                        exists = true;
                    }
                }
                return exists;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Rebuilds a recording from the "record_track" autosave. It creates a new time-named track
        /// and reads the points from that file, then clears FileName so the next SaveTrack gives
        /// the track a new unique file name. The state is set to Recording directly, so no new
        /// segment is opened and no sound plays.
        /// </summary>
        public bool LoadRecordTrack()
        {
            try
            {
                if (RecordTrackExists())
                {
                    RecordTrack = new Track();
                    RecordTrack.Name = GetUniqueName(string.Format("{0}{1:00}{2:00}_{3:00}{4:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute));
                    RecordTrack.FileName = "record_track";
                    InitRecord();
                    LoadTrack(RecordTrack, App.WayPointTypes);
                    RecordTrack.FileName = string.Empty;
                    TrackingState = MyTrax.Model.Track.TrackingState.Recording;
                    SendStateChangedEvent();
                    // make sure we don't catch a pause:
                    mRecordLastValidPositionSendTimestamp = DateTime.Now;
                    // Starts the autosave interval at the restore time.
                    RecordLastSaveTimeStamp = DateTime.Now;
                    mPauseTimer.Start();
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Starts a load through the shared mGPXReader and returns at once. mGPXReader_LoadDone
        /// finishes the load. Only one async load can run at a time; a second call while one is
        /// pending returns false.
        /// </summary>
        public bool LoadTrackAsync(Track tr)
        {
            if (mCurrentAsynLoadTrack == null)
            {
                mCurrentAsynLoadTrack = tr;
                mGPXReader.LoadAsync(mCurrentAsynLoadTrack.FileName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Track waiting for the async reader. Non-null means a load is in progress, which is what
        /// makes LoadTrackAsync refuse new requests.
        /// </summary>
        protected Track mCurrentAsynLoadTrack = null;

        /// <summary>
        /// Synchronous load using its own reader, so it does not touch the shared async reader.
        /// Returns false for a null track or any read exception.
        /// </summary>
        public bool LoadTrack(Track tr, WayPointTypes wpts)
        {
            if (tr == null)
            {
                return false;
            }
            try
            {
                GPXReader rd = new GPXReader(wpts);
                rd.Load(tr.FileName);
                SetTrackFromReader(tr, rd);
                return true;
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Fills the pending track, then clears the busy field before queuing LoadTrackAsyncDone,
        /// so a handler can start another async load straight away.
        /// </summary>
        void mGPXReader_LoadDone(object sender, EventArgs e)
        {
            SetTrackFromReader(mCurrentAsynLoadTrack, mGPXReader);
            mCurrentAsynLoadTrack = null;
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (LoadTrackAsyncDone != null)
                {
                    LoadTrackAsyncDone(this, new EventArgs());
                }
            });
        }

        /// <summary>
        /// Only the reader's first track is used. It replaces the path, description and link, thins
        /// to MaxPointCount, and recalculates statistics. A reader with no tracks, or a null
        /// target, leaves things unchanged.
        /// </summary>
        protected void SetTrackFromReader(Track tr, GPXReader rd)
        {
            if (tr == null)
                return;

            if (rd.Tracks.Count > 0)
            {
                tr.Description = rd.Tracks[0].Description;
                tr.Link = rd.Tracks[0].Link;
                tr.SetPathFromTrack(rd.Tracks[0]);
                tr.ReduceTrack(MaxPointCount);
                tr.Statistics.Calculate(tr, -1);
            }
        }

        /// <summary>
        /// Removes a listed track from Tracks, after confirmation if with_message is set, and
        /// clears Tracks.Current if it was this file. Then it writes the index and deletes the GPX
        /// file. Returns false when the track is not listed, the user cancels, or an exception
        /// occurs.
        /// </summary>
        public bool DeleteTrack(Track tr, bool with_message = true, bool with_save_index=true)
        {
            try
            {
                if (App.TrackingManager.Tracks[tr.FileName] == null)
                {
                    return false;
                }
                if (with_message)
                {
                    if (MessageBox.Show("Do you really want to delete this track?", "Delete track", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }
                if (Tracks.Current != null && Tracks.Current.FileName.Equals(tr.FileName))
                {
                    Tracks.Current = null;
                }
                Tracks.Remove(tr);
                if (with_save_index)
                {
                    SaveIndex();
                }
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists(tr.FileName))
                    {
                        isoStore.DeleteFile(tr.FileName);
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Makes a file name unique among Tracks entries. A trailing number is taken as the
        /// starting counter. Example: with "track5" taken, RightNum gives "5", the base is "track",
        /// "track5" is tried again and "track6" is returned. A name with no trailing digits starts
        /// at 2.
        /// </summary>
        public string GetUniqueFileName(string name)
        {
            if (Tracks[name] != null) // we try a name modfied
            {
                string num = RightNum(name);
                long i = 2;
                if (num.Length > 0)
                {
                    i = Convert.ToInt64(num);
                    name = name.Substring(0, name.Length - num.Length);
                }
                string try_name = name + i.ToString();
                while (Tracks[try_name] != null)
                {
                    ++i;
                    try_name = name + i.ToString();
                }
                return try_name;
            }

            return name;
        }

        /// <summary>
        /// Same scheme, but checks display names through GetByName. Leading zeros of a trailing
        /// number are lost. Example: with "X_0930" taken, the counter starts at 930 and "X_930" is
        /// tried first.
        /// </summary>
        public string GetUniqueName(string name)
        {
            if (Tracks.GetByName(name) != null) // we try a name modfied
            {
                string num = RightNum(name);
                long i = 2;
                if (num.Length > 0)
                {
                    i = Convert.ToInt64(num);
                    name = name.Substring(0, name.Length - num.Length);
                }
                string try_name = name + i.ToString();
                while (Tracks.GetByName(try_name) != null)
                {
                    ++i;
                    try_name = name + i.ToString();
                }
                return try_name;
            }

            return name;
        }

        /// <summary>
        /// Returns the run of digits at the end of the name, or an empty string. Examples:
        /// "track12" gives "12", "track" gives "", and "123" gives "123" because the loop stops at
        /// -1 and Substring(0) takes the whole name. An empty name gives "".
        /// </summary>
        protected string RightNum(string name)
        {
            int i = name.Length - 1;
            string numsonly = "0123456789";
            char[] cnumsonly = numsonly.ToCharArray();

            for (; i >= 0; --i)
            {
                string s = name.Substring(i, 1);
                if (s.IndexOfAny(cnumsonly) < 0)
                {
                    break;
                }
            }

            if (i < name.Length - 1)
            {
                return name.Substring(i + 1);
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds a listed, not yet active track to ActiveTracks. It loads the points from file if
        /// the path is empty. A track with no slot gets the next free one, counted from flagged
        /// Tracks entries. Example: with slots 0 and 1 in use, it gets 2. Returns false if the
        /// track is not listed, is already active, or an exception occurs.
        /// </summary>
        public bool ActivateTrack(Track tr, bool save_index=true, bool use_for_navigation=true)
        {
            if (Tracks[tr.FileName] == null)
            {
                return false;
            }
            if (ActiveTracks[tr.FileName] != null)
            {
                return false;
            }
            try
            {
                if (tr.Path.Count == 0 || tr.Path[0].Points.Count == 0)
                {
                    GPXReader rd = new GPXReader(App.WayPointTypes);
                    rd.Load(tr.FileName);
                    SetTrackFromReader(tr, rd);
                }
                ActiveTracks.Add(tr);
                int idx = (tr.ActiveIndex < 0) ? GetNumberOfActiveTracks() : tr.ActiveIndex;
                // Treats any color with zero red, green and blue, whatever its alpha, as unset and
                // replaces it with the palette color for the slot.
                if (tr.MapColor.R == 0 && tr.MapColor.G == 0 && tr.MapColor.B == 0)
                {
                    tr.MapColor = GetColorOfActiveIndex(idx, false);
                }
                tr.ActiveIndex = idx;
                if (save_index)
                {
                    SaveIndex();
                }
                // For navigation use, the track is handed to TrackNavigation and its file name
                // recorded. ActivateAllThread turns this off so bulk activation does not change
                // the navigation target.
                if (use_for_navigation)
                {
                    App.TrackNavigation.ActiveTrack = tr;
                    App.TrackNavigation.Initialize();
                    App.TrackingManager.ActiveTrackingTrackFile = tr.FileName;
                }
                return true;
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Clears the track's slot, then renumbers the remaining flagged tracks 0, 1, 2 in Tracks
        /// list order, so slots stay contiguous. Example: slots 0 and 2 left after removing slot 1
        /// become 0 and 1. Expects the track to be listed in Tracks.
        /// </summary>
        public bool DeactivateTrack(Track tr)
        {
            if (ActiveTracks[tr.FileName] != null)
            {
                ActiveTracks.Remove(ActiveTracks[tr.FileName]);
            }
            Tracks[tr.FileName].ActiveIndex = -1;
            int i=0;
            foreach (Track trk in Tracks)
            {
                if (trk.ActiveIndex >= 0)
                {
                    trk.ActiveIndex = i++;
                }
            }
            SaveIndex();
            return true;
        }

        /// <summary>
        /// Does nothing and returns false when ActiveTracks already has as many entries as there
        /// are flagged tracks. Otherwise it starts a background thread and returns true at once.
        /// </summary>
        public bool ActivateAllAsync()
        {
            if (ActiveTracks.Count == GetNumberOfActiveTracks())
            {
                return false;
            }
            mThread = new Thread(ActivateAllThread);
            mThread.IsBackground = true;
            mThread.Start();

            return true;
        }

        /// <summary>
        /// Activates every flagged track without writing the index or changing navigation. Already
        /// active tracks are refused by ActivateTrack and skipped. ActivationDone is queued on the
        /// dispatcher after the loop.
        /// </summary>
        protected void ActivateAllThread()
        {
            foreach (Track tr in Tracks)
            {
                if (tr.ActiveIndex >= 0)
                {
                    ActivateTrack(tr, false, false);
                }
            }
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ActivationDone != null)
                {
                    ActivationDone(this, new EventArgs());
                }
            });  
        }

        /// <summary>
        /// Picks one of four colors by index modulo 4. Every selected color has RGB values equal to
        /// or higher than the normal one in the same slot. Example: index 5 gives 5 % 4 = 1, the
        /// second color. A negative index gives a negative remainder in C#, which matches no case
        /// and returns Black.
        /// </summary>
        public static Color GetColorOfActiveIndex(int index, bool selected = false)
        {
            if (selected)
            {
                switch (index % 4)
                {
                    case 3: return Color.FromArgb(250, 120, 120, 120);
                    case 0: return Color.FromArgb(250, 60, 90, 250);
                    case 1: return Color.FromArgb(250, 250, 170, 60);
                    case 2: return Color.FromArgb(250, 120, 220, 120);
                    default: break;
                }
            }
            else
            {
                switch (index % 4)
                {
                    case 3: return Color.FromArgb(250, 70, 70, 70);
                    case 0: return Color.FromArgb(250, 20, 40, 250);
                    case 1: return Color.FromArgb(250, 230, 150, 20);
                    case 2: return Color.FromArgb(250, 80, 180, 80);
                    default: break;
                }
            }
            return System.Windows.Media.Colors.Black;
        }

        /// <summary>
        /// Color.ToString gives the "#AARRGGBB" hex form of the same palette color.
        /// </summary>
        public static string GetListColorOfActiveIndex(int index, bool selected)
        {
            return GetColorOfActiveIndex(index, selected).ToString();
        }

        /// <summary>
        /// Counts tracks in Tracks with a slot of 0 or more, not ActiveTracks entries. The two can
        /// differ until ActivateAllThread finishes.
        /// </summary>
        public int GetNumberOfActiveTracks()
        {
            int cnt = 0;
            foreach (Track tr in Tracks)
            {
                cnt += ((tr.ActiveIndex >= 0)?1:0);
            }
            return cnt;
        }

        public int GetMaxNumberOfActiveTracks()
        {
            return 20;
        }

        /// <summary>
        /// Calls the order method that matches SortMethod. A value not listed leaves Tracks
        /// unchanged.
        /// </summary>
        public void Sort()
        {
            if (SortMethod == TracksSortBy.Name)
            {
                OrderByTitle(SortDescend);
            }
            else if (SortMethod == TracksSortBy.Duration)
            {
                OrderByDuration(SortDescend);
            }
            else if (SortMethod == TracksSortBy.Date)
            {
                OrderByDate(SortDescend);
            }
            else if (SortMethod == TracksSortBy.HeightDifference)
            {
                OrderByHeightDifference(SortDescend);
            }
            else if (SortMethod == TracksSortBy.Length)
            {
                OrderByLength(SortDescend);
            }
        }

        /// <summary>
        /// Selection sort over a dictionary keyed by the upper-cased name. Repeated names get "A"
        /// appended until the key is free; example: two tracks named "run" become keys "RUN" and
        /// "RUNA", so the second sorts right after the first. Tracks is cleared and refilled, n
        /// picks of one scan each.
        /// </summary>
        public void OrderByTitle(bool descend=false)
        {
            Dictionary<string, Track> dict = new Dictionary<string, Track>();
            foreach (Track tr in Tracks)
            {
                string name = tr.Name.ToUpper();
                while (dict.ContainsKey(name))
                {
                    name += "A";
                }
                dict.Add(name, tr);
            }
            Tracks.Clear();
            if (!descend)
            {
                while (dict.Count > 0)
                {
                    bool first = true;
                    string min = string.Empty;
                    foreach (string k in dict.Keys)
                    {
                        if (k.CompareTo(min) < 0 || first)
                        {
                            min = k;
                            first = false;
                        }
                    }
                    Tracks.Add(dict[min]);
                    dict.Remove(min);
                }
            }
            else
            {
                while (dict.Count > 0)
                {
                    bool first = true;
                    string max = "";
                    foreach (string k in dict.Keys)
                    {
                        if (k.CompareTo(max) > 0 || first)
                        {
                            max = k;
                            first = false;
                        }
                    }
                    Tracks.Add(dict[max]);
                    dict.Remove(max);
                }
            }
        }

        /// <summary>
        /// Same selection pattern with duration keys. Equal durations are made distinct by adding
        /// 1e-7. Example: 60, 60, 30 become keys 60, 60.0000001 and 30, and sort ascending as 30,
        /// 60, 60.0000001. The -1 start value serves as the "nothing picked yet" marker.
        /// </summary>
        public void OrderByDuration(bool descend = false)
        {
            Dictionary<double, Track> dict = new Dictionary<double, Track>();
            foreach (Track tr in Tracks)
            {
                double dur = tr.Statistics.Duration;
                while (dict.ContainsKey(dur))
                {
                    dur += 0.0000001;
                }
                dict.Add(dur, tr);
            }
            Tracks.Clear();
            if (!descend)
            {
                while (dict.Count > 0)
                {
                    double min = -1;
                    foreach (double d in dict.Keys)
                    {
                        if (d<=min || min<0)
                        {
                            min = d;
                        }
                    }
                    Tracks.Add(dict[min]);
                    dict.Remove(min);
                }
            }
            else
            {
                while (dict.Count > 0)
                {
                    double max = -1;
                    foreach (double d in dict.Keys)
                    {
                        if (d > max)
                        {
                            max = d;
                        }
                    }
                    Tracks.Add(dict[max]);
                    dict.Remove(max);
                }
            }
        }

        /// <summary>
        /// Same pattern, keyed by MaxHeight minus MinHeight from each track's statistics. Equal
        /// values are separated by adding 1e-7.
        /// </summary>
        public void OrderByHeightDifference(bool descend = false)
        {
            Dictionary<double, Track> dict = new Dictionary<double, Track>();
            foreach (Track tr in Tracks)
            {
                double heightdif = tr.Statistics.MaxHeight - tr.Statistics.MinHeight;
                while (dict.ContainsKey(heightdif))
                {
                    heightdif += 0.0000001;
                }
                dict.Add(heightdif, tr);
            }
            Tracks.Clear();
            if (!descend)
            {
                while (dict.Count > 0)
                {
                    double min = -1;
                    foreach (double d in dict.Keys)
                    {
                        if (d <= min || min<0)
                        {
                            min = d;
                        }
                    }
                    Tracks.Add(dict[min]);
                    dict.Remove(min);
                }
            }
            else
            {
                while (dict.Count > 0)
                {
                    double max = -1;
                    foreach (double d in dict.Keys)
                    {
                        if (d > max)
                        {
                            max = d;
                        }
                    }
                    Tracks.Add(dict[max]);
                    dict.Remove(max);
                }
            }
        }

        /// <summary>
        /// Same pattern, keyed by the OLE Automation date. The 1e-7 nudge for equal dates is 1e-7
        /// of a day, about 8.64 milliseconds.
        /// </summary>
        public void OrderByDate(bool descend = false)
        {
            Dictionary<double, Track> dict = new Dictionary<double, Track>();
            foreach (Track tr in Tracks)
            {
                double date = tr.CreationDate.ToOADate();
                while (dict.ContainsKey(date))
                {
                    date += 0.0000001;
                }
                dict.Add(date, tr);
            }
            Tracks.Clear();
            if (!descend)
            {
                while (dict.Count > 0)
                {
                    double min = -1;
                    foreach (double d in dict.Keys)
                    {
                        if (d <= min || min<0)
                        {
                            min = d;
                        }
                    }
                    Tracks.Add(dict[min]);
                    dict.Remove(min);
                }
            }
            else
            {
                while (dict.Count > 0)
                {
                    double max = -1;
                    foreach (double d in dict.Keys)
                    {
                        if (d > max)
                        {
                            max = d;
                        }
                    }
                    Tracks.Add(dict[max]);
                    dict.Remove(max);
                }
            }
        }

        /// <summary>
        /// Same pattern, keyed by Statistics.Length. Equal lengths are separated by adding 1e-7.
        /// </summary>
        public void OrderByLength(bool descend = false)
        {
            Dictionary<double, Track> dict = new Dictionary<double, Track>();
            foreach (Track tr in Tracks)
            {
                double len = tr.Statistics.Length;
                while (dict.ContainsKey(len))
                {
                    len += 0.0000001;
                }
                dict.Add(len, tr);
            }
            Tracks.Clear();
            if (!descend)
            {
                while (dict.Count > 0)
                {
                    double min = -1;
                    foreach (double d in dict.Keys)
                    {
                        if (d <= min || min<0)
                        {
                            min = d;
                        }
                    }
                    Tracks.Add(dict[min]);
                    dict.Remove(min);
                }
            }
            else
            {
                while (dict.Count > 0)
                {
                    double max = -1;
                    foreach (double d in dict.Keys)
                    {
                        if (d > max)
                        {
                            max = d;
                        }
                    }
                    Tracks.Add(dict[max]);
                    dict.Remove(max);
                }
            }
        }

        /// <summary>
        /// XmlConvert.EncodeName replaces characters not allowed in XML names with _xHHHH_ escapes,
        /// the same encoding BuildIndexXml uses for track names.
        /// </summary>
        protected string XmlEscapeString(string inp)
        {
            string buf = inp;

            return XmlConvert.EncodeName(buf);
        }
    }
}
