/*
 * Keeps the user's cache logs as an observable list that can be looked up by cache code, with one
 * entry marked as selected. The whole list is saved to and read from a binary file in isolated
 * storage. Reads are retried briefly, and if they still fail an empty list is used instead. A
 * small settings class stores default log texts and a trackable flag as escaped attributes in an
 * XML file. A second observable list keeps its own selected query item.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;

using System.IO;
using Polenter.Serialization;
using System.Xml.Linq;
using System.Globalization;
using System.Threading;

using MyTrax.GCLiveV6;

namespace MyTrax.Model.GCLiveAPI
{
    public class GCLogs : System.Collections.ObjectModel.ObservableCollection<GCLog>
    {
        /// <summary>
        /// Static, so one value is shared by every GCLogs, and each constructor call sets it back
        /// to false.
        /// </summary>
        public static bool SendAsFieldNote { get; set; }
        protected GCLog mCurrent;

        /// <summary>
        /// Scans the list and returns the first log whose GCCode matches with exact, case-sensitive
        /// equality, or null when none matches.
        /// </summary>
        public GCLog this[string code]
        {
            get
            {
                foreach (GCLog i in this)
                {
                    if (i.GCCode.Equals(code))
                    {
                        return i;
                    }
                }
                return null;
            }
        }

        public GCLog Current
        {
            // Reading sets IsSelected on the current log again, so a flag that was cleared
            // elsewhere comes back on the next read.
            get
            {
                if (mCurrent != null)
                    mCurrent.IsSelected = true;
                return mCurrent;
            }
            set
            {
                // Assigning the item that is already current does nothing. Otherwise the old log
                // is deselected before the new one is selected.
                if (mCurrent != value)
                {
                    if (mCurrent != null)
                    {
                        mCurrent.IsSelected = false;
                    }
                    mCurrent = value;
                    if (mCurrent != null)
                        mCurrent.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Returns false both when no log has this code and when the log exists but is not marked
        /// found.
        /// </summary>
        public bool IsFound(string gc_code)
        {
            GCLog log = this[gc_code];
            return (log != null) && (log.IsFound);
        }

        /// <summary>
        /// Each failed attempt, including a missing file, sleeps 100 ms and calls itself with one
        /// less retry. With the default of 3 there are three attempts and three sleeps, then an
        /// empty collection is returned, so the result is never null.
        /// </summary>
        public static GCLogs Load(int retry_counter=3)
        {
            GCLogs logs=null;
            try
            {
                SharpSerializer serializer = new SharpSerializer(true);
                using (IsolatedStorageFile IsoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (IsoStore.FileExists("logs.bin"))
                    {
                        using (IsolatedStorageFileStream IsoStream = new IsolatedStorageFileStream("logs.bin", FileMode.Open, IsoStore))
                        {
                            logs = (GCLogs)serializer.Deserialize(IsoStream);
                            // Selecting the first loaded log means a current item exists whenever
                            // stored logs exist.
                            if(logs.Count>0)
                                logs.Current = logs[0];
                        }
                    }
                }
            }
            catch (Exception)
            {                
            }
            if (logs == null)
            {
                Thread.Sleep(100);
                if (retry_counter > 1)
                    return Load(retry_counter - 1);

                else
                    logs = new GCLogs();
            }
            return logs;
        }

        /// <summary>
        /// FileMode.Create replaces any existing logs.bin. On failure the user sees a message box
        /// and the method returns false.
        /// </summary>
        public bool Save()
        {
            try
            {
                SharpSerializer serializer = new SharpSerializer(true);
                using (IsolatedStorageFile IsoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream IsoStream = new IsolatedStorageFileStream("logs.bin", FileMode.Create, IsoStore))
                    {
                        serializer.Serialize(this, IsoStream);
                        IsoStream.Close();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Error while writing logs to local storage.");
            }
            return false;
        }

        public GCLogs() : base()
        {
            SendAsFieldNote = false;
        }
    }

    /// <summary>
    /// The constructor values remain in place when Load finds no file.
    /// </summary>
    public class GCLogSettings
    {
        public string DefaultLogText { get; set; }
        public string AppendLogText { get; set; }
        public string VisitedLogText { get; set; }
        public bool AutoLogTrackablesAsVisited { get; set; }

        public GCLogSettings()
        {
            DefaultLogText = "TFTC...";
            AppendLogText = "";
            VisitedLogText = "";
            AutoLogTrackablesAsVisited = false;
        }

        /// <summary>
        /// Reads the four attributes in order. If one is missing or cannot be parsed, the inner
        /// catch stops there: earlier fields keep the stored values and later ones keep whatever
        /// they already held.
        /// </summary>
        public void Load()
        {
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!store.FileExists("gclogsettings.xml"))
                        return;

                    using (IsolatedStorageFileStream stream = store.OpenFile("gclogsettings.xml", FileMode.Open, FileAccess.Read))
                    {
                        XDocument doc = XDocument.Load(stream);
                        CultureInfo ci = new CultureInfo("en-US");
                        XElement allSettings = doc.Element("GCLogSettings");
                        try
                        {
                            // Save percent-escaped these texts, so unescaping restores line breaks
                            // and other characters that would not survive as raw attribute text.
                            DefaultLogText = Uri.UnescapeDataString(allSettings.Attribute("DefaultLogText").Value);
                            AppendLogText = Uri.UnescapeDataString(allSettings.Attribute("AppendLogText").Value);
                            VisitedLogText = Uri.UnescapeDataString(allSettings.Attribute("VisitedLogText").Value);
                            // Convert.ToBoolean accepts the lowercase true/false text that
                            // XAttribute writes for a bool.
                            AutoLogTrackablesAsVisited = Convert.ToBoolean(allSettings.Attribute("AutoLogTrackablesAsVisited").Value);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception)
            {
                //Can't read settings file - ignore
            }            
        }

        /// <summary>
        /// Writes one GCLogSettings element whose attributes mirror what Load reads. CreateFile
        /// overwrites any earlier file, and exceptions end in the empty catch.
        /// </summary>
        public void Save()
        {
            // Save Settings to Isolated Storage
            try
            {
                CultureInfo ci = new CultureInfo("en-US");
                XDocument doc = new XDocument();
                XElement allSettings = new XElement("GCLogSettings");

                string a = Uri.EscapeDataString(DefaultLogText);

                allSettings.Add(new XAttribute("DefaultLogText", a));
                allSettings.Add(new XAttribute("AppendLogText", Uri.EscapeDataString(AppendLogText)));
                allSettings.Add(new XAttribute("VisitedLogText", Uri.EscapeDataString(VisitedLogText)));
                allSettings.Add(new XAttribute("AutoLogTrackablesAsVisited", AutoLogTrackablesAsVisited));

                doc.Add(allSettings);

                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream stream = store.CreateFile("gclogsettings.xml"))
                    {
                        doc.Save(stream);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }    

    public class GCPQList : System.Collections.ObjectModel.ObservableCollection<GCPQItem>
    {
        public GCPQList()
            : base()
        {
        }
        protected GCPQItem mCurrent;

        public GCPQItem Current
        {
            get
            {
                return mCurrent;
            }
            set
            {
                // There is no equality check, so assigning the same item again clears its flag and
                // then sets it, leaving it selected.
                if (mCurrent != null)
                {
                    mCurrent.IsSelected = false;
                }
                mCurrent = value;
                if (mCurrent != null)
                    mCurrent.IsSelected = true;
            }
        }
    }
}
