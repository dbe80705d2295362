/*
 * Supports tile display: Map names a tile by zoom and x/y, MapBitmap pairs a copy of such a tile
 * with its bitmap and usage counters, and MapDownloadManager keeps per-key online and daily
 * download counters persisted as XML in isolated storage. MapLoader downloads one tile at a time
 * into isolated storage. Start hands it a bitmap and source; a background thread polls for that
 * work, downloads through a WebClient while waiting until the completion handler clears
 * DownloadInProgress, then raises LoadDone on the UI dispatcher. Release must be called before the
 * same loader accepts another Start.
 */
using System;
using System.IO.IsolatedStorage;
using System.IO;
using System.ServiceModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using Coding4Fun.Phone.Controls;
using System.Xml.Linq;
using MyTrax.Model.MapVector;
using Microsoft.Phone.Controls;
using Microsoft.Devices;
using MyTrax.Model.GEMF;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Microsoft.Phone.Storage;
using System.Windows.Threading;
using Newtonsoft.Json;

namespace MyTrax.Model.MapPresentation
{    
    /// <summary>
    /// Tile address; Name is not set by either constructor and stays null until assigned.
    /// </summary>
    public class Map
    {        
        private int mX;
        private int mY;
        private int mZoom;
        private string mName;

        public Map()
        {
            mX = 0;
            mY = 0;
            mZoom = 1;
        }

        public Map(int X, int Y, int zoom)
        {
            mX = X;
            mY = Y;
            mZoom = zoom;
        }

        public string Name { get { return mName; } set { mName = value; } }

        public int X { get { return mX; } set { mX = value; } }

        public int Y { get { return mY; } set { mY = value; } }

        public int Zoom { get { return mZoom; } set { mZoom = value; } }

        /// <summary>
        /// True exactly for the values the parameterless constructor sets: x 0, y 0, zoom 1.
        /// </summary>
        public bool IsZero()
        {
            return mX == 0 && mY == 0 && mZoom == 1;
        }

        public override string ToString()
        {
            // Builds a backslash path zoom\x\y, e.g. zoom 5, x 17, y 10 gives "5\17\10"; MapLoader
            // uses it as the relative tile path and as the MapCode of its done event.
            return mZoom.ToString() + "\\" + mX.ToString() + "\\" + mY.ToString();
        }
    }

    public class MapBitmap
    {
        public MapBitmap()
        {
            Bitmap = null;
            Map = new Map();
            UsageCount = 0;
            UsageLastAccessCount = 0;
        }

        /// <summary>
        /// Copies zoom, x and y into a new Map, so later changes to the argument do not move this
        /// bitmap's tile; Name is not copied.
        /// </summary>
        public MapBitmap(Map map)
        {
            Bitmap = null;
            Map = new Map();
            UsageCount = 0;
            UsageLastAccessCount = 0;

            Map.Zoom = map.Zoom;
            Map.X = map.X;
            Map.Y = map.Y;
        }

        public WriteableBitmap Bitmap { get; set; }

        public Map Map { get; set; }

        public long UsageCount { get; set; }

        public long UsageLastAccessCount { get; set; }        
    }        

    /// <summary>
    /// Online counts carry over between loads, while a download count is kept only on the day it
    /// was saved.
    /// </summary>
    public class MapDownloadManager
    {
        public MapDownloadManager()
        {
            OnlineMapTileCounter = new Dictionary<string, long>();
            DownloadMapTileCounter = new Dictionary<string, long>();
        }

        public Dictionary<string, long> OnlineMapTileCounter { get; set; }

        public Dictionary<string, long> DownloadMapTileCounter { get; set; }

        /// <summary>
        /// Reading a missing key inserts it with 0, so a lookup also grows the dictionary.
        /// </summary>
        public long GetOnlineCount(string key)
        {
            if (OnlineMapTileCounter.ContainsKey(key))
                return OnlineMapTileCounter[key];

            OnlineMapTileCounter.Add(key, 0);
            return 0;
        }

        public long GetDownloadCount(string key)
        {
            if (DownloadMapTileCounter.ContainsKey(key))
                return DownloadMapTileCounter[key];

            DownloadMapTileCounter.Add(key, 0);
            return 0;
        }

        /// <summary>
        /// Overwrites or adds, so a new key does not make it throw.
        /// </summary>
        public void SetOnlineCount(string key, long val)
        {
            if (OnlineMapTileCounter.ContainsKey(key))
                OnlineMapTileCounter[key] = val;
            else
                OnlineMapTileCounter.Add(key, val);
        }

        public void SetDownloadCount(string key, long val)
        {
            if (DownloadMapTileCounter.ContainsKey(key))
                DownloadMapTileCounter[key] = val;
            else
                DownloadMapTileCounter.Add(key, val);
        }

        /// <summary>
        /// Returns true only after every element parsed; a missing file, missing attribute,
        /// unparsable number or a key already present throws, is swallowed and returns false,
        /// leaving the entries added before the failure in place.
        /// </summary>
        public bool Load()
        {
            try
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var stream = isf.OpenFile("map_download_manager.xml", FileMode.Open))
                    {
                        XDocument doc = XDocument.Load(stream);

                        foreach (XElement el in doc.Element("maps").Elements("map"))
                        {
                            string key = el.Attribute("key").Value;
                            long online_count = Convert.ToInt64(el.Attribute("online_count").Value);
                            long download_count = Convert.ToInt64(el.Attribute("download_count").Value);
                            long download_date = Convert.ToInt64(el.Attribute("download_date").Value);

                            OnlineMapTileCounter.Add(key, online_count);

                            // Dates are stored as whole OLE Automation day numbers; a file saved
                            // on an earlier day loads every download count as 0 while keeping the
                            // online counts.
                            if (download_date == (long)Math.Floor(DateTime.Now.ToOADate()))
                                DownloadMapTileCounter.Add(key, download_count);
                            else
                                DownloadMapTileCounter.Add(key, 0);
                        }

                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Overwrites the file; failures are swallowed, so the caller cannot tell whether it was
        /// written.
        /// </summary>
        public void Save()
        {
            try
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {                    
                    using (var stream = isf.CreateFile("map_download_manager.xml"))
                    {                        
                        XDocument doc = new XDocument();
                        XElement root = new XElement("maps");                        
                        
                        // Only keys present in DownloadMapTileCounter are written, so a key held
                        // only in OnlineMapTileCounter is not saved; GetOnlineCount here may add
                        // to that other dictionary, not the one being enumerated.
                        foreach (var val in DownloadMapTileCounter)
                        {                            
                            XElement el = new XElement("map");
                            el.Add(new XAttribute("key", val.Key));
                            el.Add(new XAttribute("online_count", GetOnlineCount(val.Key)));
                            el.Add(new XAttribute("download_count", val.Value));
                            // Every entry is stamped with today's day number, so a Load on the
                            // same day keeps all saved download counts.
                            el.Add(new XAttribute("download_date", (long)Math.Floor(DateTime.Now.ToOADate())));                            
                            root.Add(el);
                        }

                        doc.Add(root);                        
                        doc.Save(stream);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// MapLoader fills MapCode with the tile's zoom\x\y string and ID with its own loader ID.
    /// </summary>
    public class DownloadDoneEventArgs : EventArgs
    {
        public DownloadDoneEventArgs(string map_code, int loader_id, bool error)
        {
            MapCode = map_code;
            ID = loader_id;
            Error = error;
        }

        public int ID { get; protected set; }

        public string MapCode { get; protected set; }

        public bool Error { get; set; }
    }

    public class MapLoader
    {
        /// <summary>
        /// Raised through the UI dispatcher, not on the loader thread, so handlers run on the UI
        /// thread.
        /// </summary>
        public event EventHandler<DownloadDoneEventArgs> LoadDone;

        /// <summary>
        /// Created by the first accepted Start and kept looping for the loader's lifetime.
        /// </summary>
        protected Thread mThread;
        protected WebClient mWC;
        protected IsolatedStorageFile mISF;
        protected ExternalStorageDevice mESD;
        /// <summary>
        /// Work request flag: set by Start, cleared by the loader thread when the tile is done and
        /// by Release.
        /// </summary>
        protected bool mStartLoad;
        protected string mLocalFile = string.Empty;
        protected bool mWaitSDCard;
        protected int mPingCount;
        
        public MapSource Source { get; protected set; }
        
        public MapBitmap Bitmap { get; protected set; }
        
        public bool Idle { get; protected set; }
        
        public bool Error { get; protected set; }

        public bool DownloadInProgress { get; protected set; }
        
        public int ID { get; set; }

        public bool NoSDCard { get; set; }

        public bool LoadedFromSD { get; set; }

        public bool LoadedFromNet { get; set; }

        public string UserAgent { get; set; }

        public MapLoader()
        {
            Source = null;
            Bitmap = null;
            Idle = true;
            // Error starts true and is reset to true at the start of each load; only a completed
            // write sets it false.
            Error = true;
            mStartLoad = false;
            DownloadInProgress = false;
            NoSDCard = true;
            UserAgent = string.Empty;
            ID = -1;

            mISF = IsolatedStorageFile.GetUserStoreForApplication();            

            // One WebClient is reused for every tile this loader fetches; its completion handler
            // is attached once here.
            mWC = new WebClient();
            mWC.OpenReadCompleted += new OpenReadCompletedEventHandler(mWC_OpenReadCompleted);                        
        }

        public bool Start(MapBitmap bitmap, MapSource source)
        {
            // The loader thread never clears Bitmap, so after a load Start returns false until
            // Release sets it back to null.
            if (Idle && !mStartLoad && Bitmap == null)
            {
                Bitmap = bitmap;
                Source = source;

                if (mThread == null)
                {                    
                    mThread = new Thread(new ThreadStart(LoaderThread));
                    mThread.IsBackground = true;
                    mThread.Start();
                }

                // Set last, after Bitmap and Source are assigned, because the thread acts on this
                // flag together with them.
                mStartLoad = true;
                return true;
            }

            return false;
        }

        public void Release()
        {            
            // Clearing mStartLoad also drops a request the thread has not yet picked up.
            Bitmap = null;
            mStartLoad = false;                                    
        }

        protected void LoaderThread()
        {
            while (true)
            {
                // Any exception in an iteration is swallowed so the thread keeps polling.
                try
                {                    
                    // All three must be set; otherwise the thread sleeps 1 ms and checks again.
                    if (mStartLoad && Bitmap != null && Source != null)
                    {
                        Idle = false;
                        Error = true;
                        LoadedFromNet = false;
                        LoadedFromSD = false;
                                                
                        // Builds the target path, e.g. Folder "osm", tile 5\17\10 and extension
                        // "png" give osm\5\17\10.png; the completion handler writes to this path.
                        mLocalFile = Source.Folder + "\\" + Bitmap.Map.ToString() + "." + Source.FileExtension;

                        // Blocks until the download finishes or fails; with no network it returns
                        // at once and Error stays true.
                        LoadFromNet();

                        // Both are cleared before LoadDone is raised, so the handler can Start the
                        // loader again right after the event.
                        mStartLoad = false;
                        Idle = true;
                        // The values are taken here, so a Release before the dispatcher runs does
                        // not affect the handler.
                        string map = Bitmap.Map.ToString();
                        bool error = Error;
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            if (LoadDone != null)
                                LoadDone(this, new DownloadDoneEventArgs(map, ID, error));
                        });
                    }
                    else
                        Thread.Sleep(1);

                    Idle = true;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Reports false both when the file is absent and when the storage check throws.
        /// </summary>
        protected bool LocalExists(string file)
        {            
            try
            {                       
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {                    
                    return isf.FileExists(file);
                }                
            }
            catch { }

            return false;
        }

        protected bool LoadFromNet()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
                return false;            

            try
            {
                DownloadInProgress = true;
                
                // The loader ID is passed to the source along with the tile when building the URL.
                string url = Source.GetUrl(Bitmap.Map, ID);

                // Set only when a user agent was given; an empty one leaves the WebClient's
                // headers as they are.
                if (UserAgent.Length > 0)
                    mWC.Headers[HttpRequestHeader.UserAgent] = UserAgent;

                mWC.OpenReadAsync(new Uri(url));

                // Waits, checking every millisecond, until mWC_OpenReadCompleted clears
                // DownloadInProgress; the method then returns true whether or not the download
                // succeeded, so Error holds the outcome.
                while (DownloadInProgress)
                    Thread.Sleep(1);

                return true;
            }
            catch (Exception)
            {
                // Reached when building the URL or starting the request throws; the flag is
                // cleared so no download appears to be in progress.
                DownloadInProgress = false;
            }

            return false;
        }

        private void mWC_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {            
            try
            {
                // A cancelled or failed request writes nothing and leaves Error true.
                if (!e.Cancelled && e.Error == null)
                {
                    using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // Creates the zoom\x folder under the source folder, the directory part of
                        // mLocalFile, e.g. osm\5\17 for osm\5\17\10.png.
                        string st = Source.Folder + "\\" + Bitmap.Map.Zoom.ToString() + "\\" + Bitmap.Map.X.ToString();
                        if (!isf.DirectoryExists(st))
                            isf.CreateDirectory(st);

                        using (IsolatedStorageFileStream fstream = new IsolatedStorageFileStream(mLocalFile, System.IO.FileMode.Create, isf))
                        {
                            int c = 0;
                            // Copies the response in 4096-byte chunks until Read returns 0.
                            byte[] buffer = new byte[4096];
                            do
                            {
                                c = e.Result.Read(buffer, 0, buffer.Length);
                                if (c > 0)
                                    fstream.Write(buffer, 0, c);

                            } while (c > 0);

                            fstream.Flush();
                            fstream.Close();

                            // Set only after the file is fully written and closed.
                            Error = false;
                            LoadedFromNet = true;
                        }
                    }
                    
                }

                // Clearing this releases the wait in LoadFromNet, after a success and after a
                // cancelled or failed request alike.
                DownloadInProgress = false;
            }
            catch (Exception)
            {
                // Any failure while writing removes a partly written tile so it is never read back
                // as complete.
                try
                {
                    using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (isf.FileExists(mLocalFile))
                            isf.DeleteFile(mLocalFile);
                    }
                }
                catch { }

                // Also cleared here so LoadFromNet stops waiting after a failed write too.
                DownloadInProgress = false;
            }
        }
    }      
 
    /// <summary>
    /// Wraps a Map for an event; the Map can only be set through the constructor.
    /// </summary>
    public class MapLoadDoneEventArgs : EventArgs
    {
        public MapLoadDoneEventArgs(Map map)
        {
            Map = map;
        }

        public Map Map { get; protected set; }
    }    
}
