/*
 * Holds the app's help entries, how-to entries, news items and user notes as observable
 * collections that a UI can bind to. Helpers, HowTos and Infos fill themselves from XML index
 * files downloaded asynchronously: Load or LoadOnline starts the request, and the completion
 * handler parses the XML, replaces the contents and detaches itself. Infos and Notes persist to
 * fixed files in isolated storage through SharpSerializer, Helpers to a path the caller passes.
 * The loaders swallow errors and fall back to null or an empty collection, and each collection
 * tracks one Current item by toggling the items' IsSelected flags.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Device.Location;
using System.Collections.ObjectModel;    
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Globalization;
using System.Diagnostics;
using System.Xml.Linq;
using Coding4Fun.Phone.Controls;

namespace MyTrax.Model
{
    /// <summary>
    /// Help entries looked up by title, ID or tree, refreshed from the server index named by
    /// IndexFile; UpdateDone is raised when a refresh attempt finishes.
    /// </summary>
    public class Helpers : ObservableCollection<Helper>
    {
        protected Helper mCurrent = null;
        protected WebClient mWebClient = null;

        public string IndexFile { get; set; }
        public event EventHandler<EventArgs> UpdateDone;

        public Helpers()
        {
            this.IndexFile = "helpers_index.xml";
        }

        public Helper Current
        {
            get { return this.mCurrent; }
            // Clears the flag on the previous current item before marking the new one, so among
            // items chosen through this setter only the latest is selected; assigning null just
            // deselects.
            set
            {
                if (this.mCurrent != null)
                    this.mCurrent.IsSelected = false;
                this.mCurrent = value;
                if (this.mCurrent != null)
                    this.mCurrent.IsSelected = true;
            }
        }

        /// <summary>
        /// These lookups scan the whole list with Equals; when several entries share a value the
        /// first one wins, and GetByTitle and GetByID return null when nothing matches.
        /// </summary>
        public bool ContainsTree(string tree)
        {
            foreach (Helper hlp in this)
                if (hlp.Tree.Equals(tree))
                    return true;
            return false;
        }

        public Helper GetByTitle(string title)
        {
            foreach (Helper hlp in this)
                if (hlp.Title.Equals(title))
                    return hlp;
            return null;
        }

        public Helper GetByID(string id)
        {
            foreach (Helper hlp in this)
                if (hlp.ID.Equals(id))
                    return hlp;
            return null;
        }

        /// <summary>
        /// Does nothing when no network is available, and then neither the completion handler nor
        /// UpdateDone runs. Each call creates a new WebClient and attaches the handler to it.
        /// </summary>
        public void Load()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                mWebClient = new WebClient();
                mWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(mWebClient_DownloadStringCompleted);
                // The query parameter is the current time as an OLE Automation date, which makes
                // each request URL distinct so an earlier cached response is not reused.
                string url = string.Format("http://www.belteto.net/{0}?random={1}", this.IndexFile, DateTime.Now.ToOADate().ToString());
                mWebClient.DownloadStringAsync(new Uri(url));
            }
        }

        /// <summary>
        /// Returns null when the file does not exist or reading fails for any reason, so callers
        /// have to check the result.
        /// </summary>
        public static Helpers LoadLocal(string filepath)
        {
            Helpers mps = null;

            try
            {
                Polenter.Serialization.SharpSerializer mSerializer = new Polenter.Serialization.SharpSerializer(true);
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isf.FileExists(filepath))
                    {
                        using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(filepath, FileMode.Open, isf))
                            mps = (Helpers)mSerializer.Deserialize(isfs);
                    }
                }
            }
            catch (Exception ex)
            {}
            return mps;
        }

        /// <summary>
        /// FileMode.Create replaces an existing file; any exception is swallowed and shows up only
        /// as the false return.
        /// </summary>
        public bool SaveLocal(string filepath)
        {
            try
            {
                Polenter.Serialization.SharpSerializer mSerializer = new Polenter.Serialization.SharpSerializer(true);
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(filepath, FileMode.Create, isf))
                {
                    mSerializer.Serialize(this, isfs);
                    isfs.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        // Handle udpate process
        private void mWebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                Debug.WriteLine("Helpers: Loading helpers XML ... ");
                // e.Result throws when the download failed or was cancelled; that happens before
                // Clear, so the existing entries stay in place.
                XDocument helpersFile = XDocument.Parse(e.Result);

                // From here on a failure leaves the collection partly filled: a helper element
                // without a title, text or url attribute throws and ends the loop with the entries
                // added so far.
                this.Clear();

                Debug.WriteLine("Helpers: Processing XML...");
                foreach (XElement helperData in helpersFile.Element("helpers").Elements("helper"))
                {
                    Helper hlp = new Helper();
                    hlp.Title = helperData.Attribute("title").Value;
                    hlp.Text = helperData.Attribute("text").Value;
                    // tree and id are optional; when the attribute is absent the property keeps
                    // the value it had after construction.
                    if (helperData.Attribute("tree") != null)
                        hlp.Tree = helperData.Attribute("tree").Value;
                    if (helperData.Attribute("id") != null)
                        hlp.ID = helperData.Attribute("id").Value;
                    hlp.URL = helperData.Attribute("url").Value;
                    this.Add(hlp);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Helpers: Web request failed --> " + ex.Message);
            }
            // A delegate built from the same method and instance compares equal to the attached
            // one, so this removal detaches the handler on success and failure alike.
            mWebClient.DownloadStringCompleted -= new DownloadStringCompletedEventHandler(mWebClient_DownloadStringCompleted);
            // Raised whether or not parsing succeeded, so a listener has to look at the collection
            // rather than assume new data arrived.
            if (UpdateDone != null)
                UpdateDone(this, new EventArgs());
        }
    }

    /// <summary>
    /// How-to entries filtered by the running app edition and grouped for display; this collection
    /// has no local storage and raises no completion event.
    /// </summary>
    public class HowTos : ObservableCollection<HowTo>
    {
        protected HowTo mCurrent = null;
        protected WebClient mWebClient = null;

        public HowTo Current
        {
            get { return this.mCurrent; }
            set
            {
                if (this.mCurrent != null)
                    this.mCurrent.IsSelected = false;
                this.mCurrent = value;
                if (this.mCurrent != null)
                    this.mCurrent.IsSelected = true;
            }
        }

        public void Load()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                mWebClient = new WebClient();
                mWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(mWebClient_DownloadStringCompleted);
                string url = string.Format("http://www.belteto.net/{0}?random={1}", AppResources.String_HowTo_Index_file, DateTime.Now.ToOADate().ToString());
                mWebClient.DownloadStringAsync(new Uri(url));
            }
        }

        // Handle udpate process
        private void mWebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                Debug.WriteLine("HowTos: Loading HowTos XML ... ");
                XDocument howtosFile = XDocument.Parse(e.Result);

                // Starting value for the group comparison; the first kept entry keeps its group
                // name unless that name is exactly "12345".
                string lastgroup = "12345";

                this.Clear();

                Debug.WriteLine("HowTos: Processing XML...");
                foreach (XElement infoData in howtosFile.Element("howtos").Elements("howto"))
                {
                    HowTo ifo = new HowTo();
                    ifo.Title = infoData.Attribute("title").Value;
                    ifo.Text = infoData.Attribute("text").Value;
                    ifo.URL = infoData.Attribute("url").Value;
                    ifo.Group = GetAttribute(infoData, "group", "");
                    // Convert.ToBoolean accepts "true" and "false" in any letter case; other text
                    // throws and ends the parsing.
                    ifo.IsGeocaching = Convert.ToBoolean(GetAttribute(infoData, "is_geocaching", "false"));
                    ifo.IsOutdoor = Convert.ToBoolean(GetAttribute(infoData, "is_outdoor", "false"));

                    bool is_outdoor = App.IsOutdoorVersion;
                    bool is_geocaching = App.IsGeocachingVersion;

                    // An entry is kept when its flag matches the running edition, or when it
                    // carries neither flag and so applies to every edition.
                    if((is_geocaching && ifo.IsGeocaching) || (is_outdoor && ifo.IsOutdoor) || (!ifo.IsOutdoor && !ifo.IsGeocaching))
                    {
                        // Only the first of consecutive kept entries with the same group keeps the
                        // name, giving one header per run. Example: kept groups A, A, B, A become
                        // A, "", B, A. Entries dropped by the filter do not affect the comparison.
                        if (ifo.Group.Equals(lastgroup))
                            ifo.Group = string.Empty;
                        else
                            lastgroup = ifo.Group;

                        this.Add(ifo);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("HowTos: Web request failed --> " + ex.Message);
            }
            mWebClient.DownloadStringCompleted -= new DownloadStringCompletedEventHandler(mWebClient_DownloadStringCompleted);            
        }

        /// <summary>
        /// Any failure, including the NullReferenceException from a missing attribute, yields
        /// default_value; an attribute that exists with empty text returns the empty string.
        /// </summary>
        private string GetAttribute(XElement xe, string name, string default_value = "")
        {
            try
            {
                string val = xe.Attribute(name).Value;
                return val;
            }
            catch { }
            return default_value;
        }
    }

    /// <summary>
    /// News items from the server with a version counter: VersionLoaded is the version of the
    /// downloaded index, VersionSeen the one the user has reached, and Differences the gap between
    /// them.
    /// </summary>
    public class Infos : ObservableCollection<Info>
    {
        protected Info mCurrent = null;
        protected WebClient mWebClient = null;
        protected int mVersionSeen = 0;
        protected int mVersionLoaded = 0;

        /// <summary>
        /// Returns the first item whose title matches, or null.
        /// </summary>
        public Info this[string title]
        {
            get
            {
                foreach (Info ifo in this)
                    if (ifo.Title.Equals(title))
                        return ifo;
                return null;
            }
        }

        public Info Current
        {
            get
            {
                // Reading Current also marks the current item as selected.
                if (mCurrent != null)
                    mCurrent.IsSelected = true;
                return this.mCurrent;
            }
            set
            {
                // Assigning the item that is already current does nothing, so its flag is not
                // cleared and set again.
                if (this.mCurrent != value)
                {
                    if (this.mCurrent != null)
                        this.mCurrent.IsSelected = false;
                    this.mCurrent = value;
                    if (this.mCurrent != null)
                        this.mCurrent.IsSelected = true;
                }
            }
        }

        public int VersionSeen
        {
            get { return mVersionSeen; }
            set { mVersionSeen = value; }
        }

        public int VersionLoaded
        {
            get { return mVersionLoaded; }
            set { mVersionLoaded = value; }
        }

        public int Differences
        {
            // Example: VersionLoaded 7 and VersionSeen 5 give 2; the result is negative when
            // VersionSeen is larger.
            get { return mVersionLoaded - mVersionSeen; }
        }

        /// <summary>
        /// Retries by recursion, sleeping 100 ms on the calling thread before each retry. A missing
        /// file also leaves infos null, so with the default of 3 a missing or unreadable infos.bin
        /// costs three sleeps, about 300 ms, before an empty Infos is returned; the result is never
        /// null.
        /// </summary>
        public static Infos Load(int retry_counter = 3)
        {
            Infos infos = null;

            try
            {
                Polenter.Serialization.SharpSerializer mSerializer = new Polenter.Serialization.SharpSerializer(true);
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isf.FileExists("infos.bin"))
                    {
                        using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream("infos.bin", FileMode.Open, isf))
                        {
                            infos = (Infos)mSerializer.Deserialize(isfs);
                            // The first stored item becomes Current, so a list opened after
                            // loading already has a selection.
                            if (infos.Count > 0)
                                infos.Current = infos[0];
                        }
                    }
                }
            }
            catch (Exception ex)
            {}

            if (infos == null)
            {
                System.Threading.Thread.Sleep(100);
                if (retry_counter > 1)
                    return Load(retry_counter - 1);
                else
                    infos = new Infos();
            }

            return infos;
        }

        /// <summary>
        /// Besides returning false, a failed write is reported to the user with a message box.
        /// </summary>
        public bool Save()
        {
            try
            {
                Polenter.Serialization.SharpSerializer mSerializer = new Polenter.Serialization.SharpSerializer(true);
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream("infos.bin", FileMode.Create, isf))
                {
                    mSerializer.Serialize(this, isfs);
                    isfs.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Tell the user what went wrong
                MessageBox.Show("Error while writing infos to local storage.");
            }
            return false;
        }

        public void LoadOnline()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                mWebClient = new WebClient();
                mWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(mWebClient_DownloadStringCompleted);
                string filename = AppResources.String_Info_Outdoor_index_xml;
                string url = string.Format("http://www.belteto.net/{0}?random={1}", filename, DateTime.Now.ToOADate().ToString());
                mWebClient.DownloadStringAsync(new Uri(url));
            }
        }

        // Handle udpate process
        private void mWebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                Debug.WriteLine("Infos: Loading infos XML ... ");
                XDocument infosFile = XDocument.Parse(e.Result);

                // Dates in the index are parsed with German conventions, so the day comes before
                // the month.
                CultureInfo ci = new CultureInfo("de-DE");

                // Read before Clear: a missing or non-numeric version attribute throws and leaves
                // both the old items and the old version in place.
                mVersionLoaded = Convert.ToInt32(infosFile.Element("infos").Attribute("version").Value);

                this.Clear();

                Debug.WriteLine("Infos: Processing XML...");
                foreach (XElement infoData in infosFile.Element("infos").Elements("info"))
                {
                    Info ifo = new Info();
                    ifo.Title = infoData.Attribute("title").Value;
                    ifo.Text = infoData.Attribute("text").Value;
                    // The index stores line breaks as the two-character sequences backslash-r and
                    // backslash-n; they become real carriage-return and newline characters here.
                    ifo.Text = ifo.Text.Replace("\\r", "\r");
                    ifo.Text = ifo.Text.Replace("\\n", "\n");
                    ifo.URL = infoData.Attribute("url").Value;
                    ifo.Date = Convert.ToDateTime(infoData.Attribute("date").Value, ci);
                    this.Add(ifo);
                }
                // On the first load VersionSeen is still 0, so it is set one below the loaded
                // version, making Differences 1. Example: an index version of 7 sets VersionSeen
                // to 6.
                if (this.VersionSeen == 0)
                    this.VersionSeen = this.VersionLoaded - 1;
                // Saved only after a complete parse, so infos.bin holds the new items together
                // with both version counters.
                Save();
            }
            catch(Exception ex)
            {
                Debug.WriteLine("Infos: Web request failed --> " + ex.Message);
            }
            mWebClient.DownloadStringCompleted -= new DownloadStringCompletedEventHandler(mWebClient_DownloadStringCompleted);
        }
    }

    /// <summary>
    /// The user's notes, one per key (a cache code or a title), kept in notes.bin.
    /// </summary>
    public class Notes : ObservableCollection<Note>
    {
        protected Note mCurrent = null;

        public Note this[string key]
        {
            get
            {
                foreach (Note note in this)
                    if (note.Key.Equals(key))
                        return note;
                return null;
            }
        }

        public Note Current
        {
            get { return mCurrent; }
            set
            {
                if (mCurrent != null)
                    mCurrent.IsSelected = false;
                mCurrent = value;
                if (mCurrent != null)
                    mCurrent.IsSelected = true;
            }
        }

        /// <summary>
        /// Tries up to retry_counter times, 100 ms apart, and never returns null.
        /// </summary>
        public static Notes Load(int retry_counter = 3)
        {
            Notes notes = null;
            try
            {
                Polenter.Serialization.SharpSerializer mSerializer = new Polenter.Serialization.SharpSerializer(true);
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isf.FileExists("notes.bin"))
                    {
                        using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream("notes.bin", FileMode.Open, isf))
                        {
                            notes = (Notes)mSerializer.Deserialize(isfs);
                        }
                    }
                    else
                    {
                        // A missing file yields an empty Notes at once; only an exception leaves
                        // notes null and leads to the retries below.
                        notes = new Notes();
                    }
                }
            }
            catch (Exception ex)
            {}

            if (notes == null)
            {
                System.Threading.Thread.Sleep(100);
                if (retry_counter > 1)
                    return Load(retry_counter - 1);
                else
                    notes = new Notes();
            }
            return notes;
        }

        public bool Save()
        {
            try
            {
                Polenter.Serialization.SharpSerializer mSerializer = new Polenter.Serialization.SharpSerializer(true);
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream("notes.bin", FileMode.Create, isf))
                {
                    mSerializer.Serialize(this, isfs);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error while writing notes to local storage.");
            }
            return false;
        }

        /// <summary>
        /// Newest first.
        /// </summary>
        public void SortByDate()
        {
            // A copy is sorted, then the collection is cleared and refilled, so observers see a
            // reset followed by one add per note. List.Sort is not stable, so notes with equal
            // CreationDate may change their relative order.
            System.Collections.Generic.List<Note> sorted = new System.Collections.Generic.List<Note>(this);
            sorted.Sort((a, b) => b.CreationDate.CompareTo(a.CreationDate));
            Clear();
            foreach (Note note in sorted)
                Add(note);
        }
    }
}
