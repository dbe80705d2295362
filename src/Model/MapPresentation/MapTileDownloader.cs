/*
 * Downloads a list of map tiles into isolated storage, spreading them over a pool of MapLoader
 * workers and skipping tiles whose file already exists unless UpdateMode is set. StartLoad takes
 * the tile list from Collector and hands one tile to each free loader. After that, each loader's
 * LoadDone callback hands that same loader the next tile that still needs a file, so the fill
 * index only moves forward. Progress is kept in counters that raise PropertyChanged for binding.
 * SaveState and LoadState keep the collector's area and the done count in an XML file so an
 * interrupted download can be resumed, and Stop or a completed run deletes that file.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace MyTrax.Model.MapPresentation
{
    public class MapTileDownloader : INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Whole percent of TilesDoneCount over TilesCount, truncated by the int cast.
        /// </summary>
        protected int mPercentageDone = 0; // shows download progress in %
        protected int mTilesCount = 0; // number of tiles to download
        /// <summary>
        /// Counts both finished downloads and skipped tiles, so it can reach TilesCount even when
        /// few tiles were fetched.
        /// </summary>
        protected int mTilesDoneCount = 0; // number of tiles processed. If tile already existed, no download is involved
        protected int mTilesDownloadedCount = 0; // number of tiles downloaded
        /// <summary>
        /// Index into mMapsToLoad of the next tile not yet handed out or skipped; it never moves
        /// backwards during a run.
        /// </summary>
        protected int mTilesFillIndex = 0; // at which maps index filling is
        /// <summary>
        /// Once set, loader callbacks return early without starting new tiles.
        /// </summary>
        protected bool mIsStopped = false; // to send stop signal

        public MapTileCollector Collector { get; set; }
        public List<MapLoader> Loaders {get;set;}
        public MapSource Source {get;set;}
        public bool UpdateMode {get;set;}
        public bool InProgress {get;set;} // notify main loop, do not exit until ready
        public bool DownloadUnfinished { get; set; } // remember at startup to enable menu
        public bool IsRefresh { get; set; }
        #endregion

        #region Events
        public event EventHandler<System.EventArgs> DownloadDone;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Protected
        /// <summary>
        /// Filled by StartLoad from Collector.GetTiles() and also used as the lock object in
        /// ml_LoadDone.
        /// </summary>
        protected List<Map> mMapsToLoad { get; set; }

        protected IsolatedStorageFile mISF;

        protected string GetHashKey(int zoom, int x, int y)
        {
            // Joins zoom, x and y with backslashes; for example zoom 12, x 2200, y 1343 gives
            // "12\2200\1343".
            return string.Format("{0}\\{1}\\{2}", zoom, x, y);
        }
        #endregion

        #region Constructors
        public MapTileDownloader()
        {
            Collector = null;
            Loaders = new List<MapLoader>();
            Source = null;
            UpdateMode = false;
            InProgress = false;
            mMapsToLoad = null;
            IsRefresh = false;
        }

        /// <summary>
        /// Source must be set first, because each loader takes its user agent from
        /// Source.UserAgentDownload. Calling this again appends more loaders and does not replace
        /// the existing ones.
        /// </summary>
        public void InitLoaders(int count)
        {
            for (int i = 0; i < count; ++i)
            {
                MapLoader ml = new MapLoader();
                ml.LoadDone += ml_LoadDone;
                // The ID is the loader's index in Loaders, because it is taken before Add.
                // ml_LoadDone relies on this when it looks up Loaders[e.ID].
                ml.ID = Loaders.Count;
                ml.UserAgent = Source.UserAgentDownload;
                Loaders.Add(ml);
            }
        }
        #endregion

        // if resume = 0, start a fresh download
        public bool StartLoad(int resume_at_tile_count = 0)
        {
            // Returns false with no state changed when there is no network. Every later path
            // returns true, even if no tile was started.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }

            mMapsToLoad = Collector.GetTiles();

            TilesCount = mMapsToLoad.Count;
            // On resume, TilesDoneCount and TilesFillIndex both start at the saved count, so the
            // first N tiles of the list are treated as done. This assumes GetTiles returns the
            // tiles in the same order as when the progress was saved.
            TilesDoneCount = resume_at_tile_count;
            TilesDownloadedCount = 0;

            IsStopped = false;

            if (mISF == null)
                mISF = IsolatedStorageFile.GetUserStoreForApplication();

            InProgress = (TilesFillIndex < TilesCount);

            TilesFillIndex = resume_at_tile_count; // by default, at 0 (if not a continuing download)

            while (TilesFillIndex < TilesCount)
            {
                Map m = mMapsToLoad[TilesFillIndex];
                string filename = m.ToString();
                // The file name is built from the source folder, the tile's ToString() and the
                // extension; for folder "osm" and extension "png" this gives "osm\<tile>.png".
                // ml_LoadDone uses the same form.
                string path = Source.Folder + "\\" + filename + "." + Source.FileExtension;
                if (UpdateMode || !mISF.FileExists(path))
                {
                    MapBitmap b = new MapBitmap(m);

                    bool success = false;

                    // Offers the tile to each loader in turn until one accepts it.
                    foreach (MapLoader ml in Loaders)
                    {
                        if (ml.Start(b, Source))
                        {
                            success = true;
                            break;
                        }
                    }

                    // When every loader is busy, the loop stops without advancing TilesFillIndex.
                    // That tile is handed out later from ml_LoadDone when a loader finishes.
                    if (!success) // no more thread available
                        break;
                }
                else
                { // tile already there, skipping and taking it into account
                    // Existing files count as done, so the percentage moves even though nothing is
                    // downloaded. For example, 37 of 150 gives 24.66, which is shown as 24.
                    TilesDoneCount++;

                    PercentageDone = (int)(((double)TilesDoneCount / (double)TilesCount) * 100);
                }
                TilesFillIndex++;
            }

            // True while some tile has not yet been handed out or skipped. If nothing was left to
            // do, DownloadDone fires here at once.
            InProgress = (TilesFillIndex < TilesCount);

            if (!InProgress)
            {
                if (DownloadDone != null)
                    DownloadDone(this, new EventArgs());

                DownloadUnfinished = false;
            }

            return true;
        }

        public void ReleaseLoaders()
        {
            foreach (MapLoader ml in Loaders)
            {
                ml.Release();
            }
        }

        /// <summary>
        /// Passing false keeps downloading_map.xml, so LoadState still finds the interrupted
        /// download afterwards. The default removes it.
        /// </summary>
        public void Stop(bool delete_file = true)
        {
            IsStopped = true;
            InProgress = false;
            DownloadUnfinished = false;

            if (delete_file)
            {
                if (mISF == null)
                    mISF = IsolatedStorageFile.GetUserStoreForApplication();

                if (mISF.FileExists("downloading_map.xml"))
                    mISF.DeleteFile("downloading_map.xml");
            }
        }

        public void SaveState()
        {
            try
            {
                XDocument current = new XDocument();

                // Numbers and booleans are written with the en-US culture, so the decimal
                // separator does not depend on the device locale. LoadState parses them with the
                // same culture.
                CultureInfo provider = new CultureInfo("en-US");

                XElement el = new XElement("current_download");
                el.Add(new XAttribute("Zoom", Collector.Zoom));
                el.Add(new XAttribute("ZoomTo", Collector.ZoomTo));
                el.Add(new XAttribute("MapCode", Collector.MapCode));
                el.Add(new XAttribute("Name", Collector.Name));
                el.Add(new XAttribute("LatMin", Collector.BoundingBox.LatMin.ToString(provider)));
                el.Add(new XAttribute("LatMax", Collector.BoundingBox.LatMax.ToString(provider)));
                el.Add(new XAttribute("LonMin", Collector.BoundingBox.LonMin.ToString(provider)));
                el.Add(new XAttribute("LonMax", Collector.BoundingBox.LonMax.ToString(provider)));
                // Only the done count is stored, not the fill index. On resume, it is used as the
                // starting point for both.
                el.Add(new XAttribute("Progress", TilesDoneCount));
                el.Add(new XAttribute("UpdateMode", UpdateMode.ToString(provider)));

                current.Add(el);

                if (mISF == null)
                    mISF = IsolatedStorageFile.GetUserStoreForApplication();

                using (IsolatedStorageFileStream f = mISF.CreateFile("downloading_map.xml"))
                {
                    current.Save(f);
                }
            }
            catch (Exception)
            {
            }
        }

        // returns true if a download was unfinished
        public bool LoadState()
        {
            // Any exception, such as a missing attribute or a value that cannot be parsed, falls
            // through to return false.
            try
            {
                if (mISF == null)
                    mISF = IsolatedStorageFile.GetUserStoreForApplication();

                if (!mISF.FileExists("downloading_map.xml"))
                {
                    DownloadUnfinished = false;
                    return false;
                }

                // Cleared before parsing, so a file that fails to load leaves DownloadUnfinished
                // false.
                DownloadUnfinished = false;

                using (IsolatedStorageFileStream f = mISF.OpenFile("downloading_map.xml", FileMode.Open, FileAccess.Read))
                {
                    XDocument current = XDocument.Load(f);

                    CultureInfo provider = new CultureInfo("en-US");

                    // A collector is created when none exists, so the saved area can be restored
                    // into it before StartLoad is called.
                    if (Collector == null)
                        Collector = new MapTileCollector();

                    XElement el = current.Element("current_download");
                    Collector.Zoom = Convert.ToInt32(el.Attribute("Zoom").Value);
                    Collector.ZoomTo = Convert.ToInt32(el.Attribute("ZoomTo").Value);
                    Collector.MapCode = el.Attribute("MapCode").Value;
                    Collector.Name = el.Attribute("Name").Value;
                    Collector.BoundingBox.LatMin = Convert.ToDouble(el.Attribute("LatMin").Value, provider);
                    Collector.BoundingBox.LatMax = Convert.ToDouble(el.Attribute("LatMax").Value, provider);
                    Collector.BoundingBox.LonMin = Convert.ToDouble(el.Attribute("LonMin").Value, provider);
                    Collector.BoundingBox.LonMax = Convert.ToDouble(el.Attribute("LonMax").Value, provider);
                    TilesDoneCount = Convert.ToInt32(el.Attribute("Progress").Value);
                    UpdateMode = Convert.ToBoolean(el.Attribute("UpdateMode").Value, provider);

                    DownloadUnfinished = true;
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        void ml_LoadDone(object sender, DownloadDoneEventArgs e)
        {
            string tile_name = e.MapCode;

            // Uses the field directly, so this increment raises no PropertyChanged.
            mTilesDownloadedCount++;

            if (IsStopped)
                return;

            // Loader callbacks can overlap, so the fill index and the counters are changed under
            // this lock.
            lock (mMapsToLoad)
            {
                // Frees the loader that reported, so the same loader can be given the next tile.
                Loaders[e.ID].Release();

                while (TilesFillIndex < TilesCount)
                {
                    Map m = mMapsToLoad[TilesFillIndex];
                    tile_name = m.ToString();
                    string path = Source.Folder + "\\" + tile_name + "." + Source.FileExtension;
                    if (UpdateMode || !mISF.FileExists(path))
                    {
                        MapBitmap b = new MapBitmap(m);

                        // The loader that just finished is reused for the next missing tile. The
                        // break means at most one new tile is started per callback.
                        Loaders[e.ID].Start(b, Source);

                        TilesFillIndex++;
                        break;
                    }
                    else
                    { // tile already there, skipping and taking it into account
                        TilesDoneCount++;

                        PercentageDone = (int)(((double)TilesDoneCount / (double)TilesCount) * 100);
                    }
                    // Reached only for skipped tiles; the download branch has already advanced the
                    // index before its break.
                    TilesFillIndex++;
                }
                // Counts the tile whose download just finished, in addition to any tiles skipped
                // above.
                TilesDoneCount++;

                PercentageDone = (int)(((double)TilesDoneCount / (double)TilesCount) * 100);

                // Completion here is judged by the done count, not the fill index, so the run ends
                // only after the last tile reports back.
                InProgress = TilesDoneCount < TilesCount;

                if (!InProgress)
                {
                    if (DownloadDone != null)
                        DownloadDone(this, new EventArgs());

                    // delete file for unfinished downloads
                    if (mISF.FileExists("downloading_map.xml"))
                        mISF.DeleteFile("downloading_map.xml");

                    DownloadUnfinished = false;
                }
            }
        }

        void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #region Notifiers
        /// <summary>
        /// Also notifies PercentageDoneText, because that text is derived from this value.
        /// </summary>
        public int PercentageDone
        {
            get { return mPercentageDone; }
            set
            {
                if (mPercentageDone != value)
                {
                    mPercentageDone = value;
                    NotifyPropertyChanged("PercentageDone");
                    NotifyPropertyChanged("PercentageDoneText");
                }
            }
        }
        
        public string PercentageDoneText { get { return string.Format("Download: {0}%", mPercentageDone); } }

        public int TilesCount
        {
            get { return mTilesCount; }
            set
            {
                if (mTilesCount != value)
                {
                    mTilesCount = value;
                    NotifyPropertyChanged("TilesCount");
                }
            }
        }

        public int TilesDoneCount
        {
            get { return mTilesDoneCount; }
            set
            {
                if (mTilesDoneCount != value)
                {
                    mTilesDoneCount = value;
                    NotifyPropertyChanged("TilesDoneCount");
                }
            }
        }

        public int TilesDownloadedCount
        {
            get { return mTilesDownloadedCount; }
            set
            {
                if (mTilesDownloadedCount != value)
                {
                    mTilesDownloadedCount = value;
                    NotifyPropertyChanged("TilesDownloadedCount");
                }
            }
        }
        public int TilesFillIndex
        {
            get { return mTilesFillIndex; }
            set
            {
                if (mTilesFillIndex != value)
                {
                    mTilesFillIndex = value;
                    NotifyPropertyChanged("TilesFillIndex");
                }
            }
        }

        /// <summary>
        /// Set by StartLoad to false and by Stop to true.
        /// </summary>
        public bool IsStopped
        {
            get { return mIsStopped; }
            set 
            {
                if (mIsStopped != value)
                {
                    mIsStopped = value;
                    NotifyPropertyChanged("IsStopped");
                }
            }
        }
        #endregion
    }
}
