/*
 * Keeps a bounded cache of map tile bitmaps keyed by "zoom\x\y". It fills the cache from local
 * storage and, when that fails, from a pool of MapLoader downloaders. Load checks the cache and a
 * list of keys known to lack a local file, then reads the file, and otherwise hands the tile to an
 * idle loader or parks it in a wait list. When a loader reports completion, ml_LoadDone gives it
 * the queued tile nearest the current center and zoom. Get serves cached tiles and records each
 * use in a recency list that CleanUp trims from the least recently used end.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;
using MyTrax.Model;
using MyTrax.Model.MapPresentation;
using System.Diagnostics;
using System.Collections.Generic;

namespace MyTrax.Model.MapPresentation
{
    public class MapManager
    {
        public MapSource Source { get; set; }
        public PointD MapCenterTile { get; set; }
        public int Zoom { get; set; }
        public int MaxCountLoaded { get; set; }
        public int MaxCountThreshold { get; set; }
        /// <summary>
        /// Counts tiles loaded from file plus finished downloads; CleanUpAll resets it to zero.
        /// </summary>
        public long LoadDoneCounter { get; set; }
        public string PingURL { get; set; }
        public int PingInterval { get; set; }
        public int PingCount { get; set; }
        public string UserAgent { get; set; }
        public bool IsInitialized { get; set; }
        public bool OnlineAccessAllowed { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// CleanUp evicts tiles when App.GetTotalMemoryMB(false) exceeds this value, even if the
        /// tile count is below its limit.
        /// </summary>
        public double MemoryLimitMB { get; set; }

        // Currently loaded tiles
        public Dictionary<string, MapBitmap> LoadedMapBitmaps { get; set; }
        /// <summary>
        /// Front holds the most recently used key, back the least; CleanUp evicts from the back and
        /// removes the same key from LoadedMapBitmaps, so both collections must hold the same keys.
        /// </summary>
        protected LinkedList<string> LoadedMapBitmapsUsage { get; set; }
        public List<string> LocalNotExist { get; set; }
        // Tiles in waiting (download queue)
        public Dictionary<string, MapBitmap> WaitListMapBitmaps { get; set; }
        // Download objects
        public List<MapLoader> Loaders { get; set; }

        protected long mAccessCounter = 0;
        /// <summary>
        /// Opened lazily by the first LoadFromFile and reused afterwards.
        /// </summary>
        protected IsolatedStorageFile mISF = null;

        /// <summary>
        /// Stays null unless InitPingUsage receives a non-empty URL, and while null the ping step
        /// in ml_LoadDone is skipped.
        /// </summary>
        protected OnlineState mPingCounter = null;
        protected bool mNoSDCard = true;

        public event EventHandler<EventArgs> ReadyForUsage;

        public MapManager()
        {
            Source = null;
            Loaders = new List<MapLoader>();
            LoadedMapBitmaps = new Dictionary<string, MapBitmap>();
            LoadedMapBitmapsUsage = new LinkedList<string>();
            WaitListMapBitmaps = new Dictionary<string, MapBitmap>();
            LocalNotExist = new List<string>();

            MaxCountLoaded = 100;
            MaxCountThreshold = 30;
            LoadDoneCounter = 0;
            PingURL = string.Empty;
            PingInterval = 100;
            PingCount = 0;
            UserAgent = string.Empty;
            mPingCounter = null;

            IsInitialized = true;
            OnlineAccessAllowed = true;
            MapCenterTile = new PointD();
            IsActive = true;
            MemoryLimitMB = 300;
        }

        /// <summary>
        /// Detaching handlers before clearing keeps discarded loaders from still calling
        /// ml_LoadDone. Each new loader's ID equals its index in Loaders (0..count-1), which
        /// ml_LoadDone relies on to find the loader from e.ID. UserAgent is copied at creation, so
        /// set it before calling this. With count 0 no loader exists, and every tile that needs a
        /// download ends up in the wait list.
        /// </summary>
        public void InitLoaders(int count)
        {
            if (Loaders.Count > 0)
            {
                foreach (MapLoader ml in Loaders)
                {
                    ml.LoadDone -= new EventHandler<DownloadDoneEventArgs>(ml_LoadDone);
                }
                Loaders.Clear();
            }

            for (int i = 0; i < count; i++)
            {
                MapLoader ml = new MapLoader();
                ml.LoadDone += new EventHandler<DownloadDoneEventArgs>(ml_LoadDone);
                ml.ID = Loaders.Count;
                ml.UserAgent = UserAgent;
                Loaders.Add(ml);
            }
        }

        /// <summary>
        /// An empty url leaves any existing counter and PingCount untouched.
        /// </summary>
        public void InitPingUsage(string url)
        {
            PingURL = url;
            if (PingURL.Length > 0)
            {
                mPingCounter = new OnlineState("MAP_USAGE_COUNT", url);
                PingCount = 0;
            }
        }

        /// <summary>
        /// Returns only tiles already in the cache and never starts a load. A hit moves the key to
        /// the front of LoadedMapBitmapsUsage so CleanUp evicts it last. Negative coordinates or an
        /// inactive manager give null.
        /// </summary>
        public MapBitmap Get(int zoom, int x, int y)
        {
            MapBitmap mb;

            if (x < 0 || y < 0 || IsActive == false)
            {
                return null;
            }

            string hashMB = GetHashKey(zoom, x, y);

            if (LoadedMapBitmaps.ContainsKey(hashMB))
            {
                mb = LoadedMapBitmaps[hashMB];
                // Updathe tile usage ...
                LoadedMapBitmapsUsage.Remove(hashMB);
                LoadedMapBitmapsUsage.AddFirst(hashMB);
                return mb;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Produces no result directly; callers pick up new tiles later through Get. The checks run
        /// in a fixed order so one tile is not read or downloaded twice: cache, known-missing list,
        /// file, network, running loaders, wait list, and finally a free loader.
        /// </summary>
        public virtual void Load(int zoom, int x, int y)
        {
            if (x < 0 || y < 0 || IsActive == false)
            {
                return;
            }

            string hashMB = GetHashKey(zoom, x, y);

            // No reload if already downloaded ...
            if (LoadedMapBitmaps.ContainsKey(hashMB))
            {
                return;
            }

            // No reload if image is known to be missing as a file, unless it was marked while
            // offline, is neither downloading nor queued, and the network is back ...
            if (LocalNotExist.Contains(hashMB) &&
                (NetworkInterface.GetIsNetworkAvailable() == false || OnlineAccessAllowed == false ||
                 WaitListMapBitmaps.ContainsKey(hashMB) || Loaders.Exists(ml => ml.Bitmap != null && ml.Bitmap.Map.ToString().Equals(hashMB))))
            {
                return;
            }

            // Trimming before adding keeps the cache near MaxCountLoaded; CleanUp decides how much
            // is actually dropped.
            CleanUp(MaxCountLoaded);

            // The key doubles as a relative path: Folder "tiles", extension "png" and key
            // "12\2200\1343" give "tiles\12\2200\1343.png".
            string file = Source.Folder + "\\" + hashMB + "." + Source.FileExtension;

            MapBitmap mb = new MapBitmap();

            mb.Map.Zoom = zoom;
            mb.Map.X = x;
            mb.Map.Y = y;

            if (LoadFromFile(mb, file))
            {
                // Available as a file => Add the image to the data path
                lock (LoadedMapBitmaps)
                {
                    LoadedMapBitmaps.Add(hashMB, mb);
                    LoadedMapBitmapsUsage.AddFirst(hashMB);
                    LoadDoneCounter++;
                }
                return;
            }
            else
            {
                // Mark the image as not available as a file ..
                if (LocalNotExist.Contains(hashMB) == false)
                {
                    // Stops later calls from hitting storage for the same absent file while it is
                    // offline or downloading; CleanUp and a finished download remove the entry again.
                    LocalNotExist.Add(hashMB);
                }
            }

            // No online access if network is not available ...
            if (NetworkInterface.GetIsNetworkAvailable() == false ||
                OnlineAccessAllowed == false)
            {
                return;
            }

            // Assure that nothing is downloading at time to the same tile ...
            foreach (MapLoader ml in Loaders)
            {
                if (ml.Bitmap != null)
                {
                    // This compares against Map.ToString(), so it only matches if that text has
                    // the same form as GetHashKey.
                    if (ml.Bitmap.Map.ToString().Equals(hashMB))
                        return;
                }
            }
            if (WaitListMapBitmaps.ContainsKey(hashMB))
                return;

            // Download from the net ...
            foreach (MapLoader ml in Loaders)
            {
                // The first loader whose Start accepts the tile owns it; if none accepts it, the
                // tile is queued below.
                if (ml.Start(mb, Source))
                    return;
            }

            // No MapLoader was able to start their download. 
            // So, the download is appended to the WaitList
            lock (WaitListMapBitmaps)
            {
                // ml_LoadDone drains queued entries one at a time, nearest to the center first.
                WaitListMapBitmaps.Add(hashMB, mb);
            }

        }

        // Loads a tile image from its default source
        protected virtual bool LoadFromFile(MapBitmap bitmap, string file)
        {
            // Returns true as soon as the file exists, even if decoding throws. That failure is
            // treated as low memory and runs CleanUp with half of MaxCountLoaded as the trigger. A
            // missing file or a storage exception returns false.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            string hashMB = GetHashKey(bitmap.Map.Zoom, bitmap.Map.X, bitmap.Map.Y);

            try
            {
                if (mISF == null)
                {
                    mISF = IsolatedStorageFile.GetUserStoreForApplication();
                }
                if (mISF.FileExists(file))
                {
                    using (IsolatedStorageFileStream ifs = new IsolatedStorageFileStream(file, FileMode.Open, mISF))
                    {
                        try
                        {
                            // Load from file ...
                            BitmapImage bmpi = new BitmapImage();
                            bmpi.CreateOptions = BitmapCreateOptions.None;
                            bmpi.SetSource(ifs);

                            bitmap.Bitmap = new WriteableBitmap(bmpi);

                            bmpi.UriSource = null;

                            sw.Stop();
                        }
                        catch
                        {
                            // Possibly out of memory
                            CleanUp(MaxCountLoaded / 2);
                        }
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                sw.Stop();
            }
            return false;
        }

        /// <summary>
        /// Box edges are tile coordinates, with longitude as x and latitude as y. Minimums are
        /// floored, maximums ceiled, and both ends are inclusive: LonMin 2.3, LonMax 4.1, LatMin
        /// 7.0 and LatMax 7.5 give x 2..5 and y 7..8, which is 8 calls. The returned count includes
        /// tiles that were skipped or already cached. The virtual Load is called, so a subclass
        /// override is used.
        /// </summary>
        public int Load(BoundingBox tile_box, int zoom)
        {
            int minLon = (int)Math.Floor(tile_box.LonMin);
            int maxLon = (int)Math.Ceiling(tile_box.LonMax);
            int minLat = (int)Math.Floor(tile_box.LatMin);
            int maxLat = (int)Math.Ceiling(tile_box.LatMax);
            int counter = 0;
            for (int lon = minLon; lon <= maxLon; lon++)
            {
                for (int lat = minLat; lat <= maxLat; lat++)
                {
                    Load(zoom, lon, lat);
                    counter++;
                }
            }
            return counter;
        }

        public virtual void Close()
        {
            // Only needed for MapManagerGEMF
        }

        /// <summary>
        /// keep_limit only decides whether to act: cleanup runs when the recency list holds at
        /// least that many keys or memory is above MemoryLimitMB. The real target is then 60% of
        /// the current count, but at least 25, and keys are removed from the least recently used
        /// end. For example, 100 keys keep 60 and drop 40. With 30 keys over the memory limit, 18
        /// is raised to 25 and 5 are dropped. Below 25 keys nothing is dropped, but GC.Collect
        /// still runs.
        /// </summary>
        public void CleanUp(int keep_limit)
        {
            string key; // key to remove
            if (LoadedMapBitmapsUsage.Count >= keep_limit ||
                App.GetTotalMemoryMB(false) > MemoryLimitMB)
            {
                keep_limit = (int)(LoadedMapBitmapsUsage.Count * 0.6);
                if (keep_limit < 25)
                    keep_limit = 25;
                lock (LoadedMapBitmaps)
                {
                    while (LoadedMapBitmapsUsage.Count > keep_limit)
                    {
                        key = LoadedMapBitmapsUsage.Last.Value;
                        LoadedMapBitmaps.Remove(key);
                        LoadedMapBitmapsUsage.RemoveLast();
                        LocalNotExist.Remove(key);
                    }
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Empties the cache, the usage list, the known-missing list and the wait list. Running
        /// loaders are not stopped and still report through ml_LoadDone.
        /// </summary>
        public virtual void CleanUpAll()
        {
            lock (LoadedMapBitmaps)
            {
                LoadedMapBitmaps.Clear();
                LoadedMapBitmapsUsage.Clear();
                LoadDoneCounter = 0;
                LocalNotExist.Clear();
                WaitListMapBitmaps.Clear();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
        /// <summary>
        /// The handler runs later on the UI dispatcher, so loader or async threads may call this
        /// method. The null check happens when the handler runs, not at the call.
        /// </summary>
        public void SendReadyForUsageEvent()
        {
            // NOTE: ReadyForUsage may be from another Thread
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ReadyForUsage != null)
                    ReadyForUsage(this, new EventArgs());
            });
        }

        /// <summary>
        /// The base class returns a default Map; MapManagerGEMF derives one from its package.
        /// </summary>
        public virtual Map GetCenterTileOfMapPackage()
        {
            return new Map();
        }

        /// <summary>
        /// The base class accepts every tile; MapManagerGEMF limits this to the ranges stored in
        /// its package.
        /// </summary>
        public virtual bool IsMapTileInRange(int zoom, int x, int y)
        {
            return true;
        }

        /// <summary>
        /// e.ID indexes Loaders directly, so it must match the position assigned in InitLoaders.
        /// Removing the key from LocalNotExist lets a later Load look for the tile in storage
        /// again. The same loader is then released and reused for the queued tile with the smallest
        /// DistanceToCenter.
        /// </summary>
        void ml_LoadDone(object sender, DownloadDoneEventArgs e)
        {
            MapBitmap mb = Loaders[e.ID].Bitmap;
            string hashMB = mb.Map.ToString();

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Add bitmap to loaded maps
            LoadDoneCounter++;

            if (LocalNotExist.Contains(hashMB))
            {
                LocalNotExist.Remove(hashMB);
            }

            // Only tiles fetched from the net count toward the ping, so with PingInterval 100
            // every 100th such download sends one ping.
            if (mPingCounter != null && Loaders[e.ID].LoadedFromNet)
            {
                PingCount++;
                if (PingCount >= PingInterval)
                {
                    PingCount = 0;
                    mPingCounter.Ping();
                }
            }

            MapBitmap mb_new;
            double dist; // distance of MapBitmap mb to actual map center
            lock (WaitListMapBitmaps)
            {
                if (WaitListMapBitmaps.Count > 0)
                {
                    // Take the next from waitlist (from the tile with the smallest distance to the current map zoom)
                    double opt_dist = Double.PositiveInfinity;
                    string opt_key = string.Empty;
                    MapBitmap opt_mb = null;
                    foreach (KeyValuePair<string, MapBitmap> kvp in WaitListMapBitmaps)
                    {
                        dist = DistanceToCenter(kvp.Value);
                        if (dist < opt_dist)
                        {
                            opt_key = kvp.Key;
                            opt_mb = kvp.Value;
                            opt_dist = dist;
                        }
                    }

                    // Release comes before Start so the loader can take the new tile. If Start
                    // fails, the tile stays in the wait list for the next completion.
                    Loaders[e.ID].Release();
                    if (Loaders[e.ID].Start(opt_mb, Source))
                    {
                        WaitListMapBitmaps.Remove(opt_key);
                    }
                }
                else
                {
                    // No more waitlist entries ...
                    Loaders[e.ID].Release();
                }
            }

            sw.Stop();
        }

        /// <summary>
        /// Adds 100 per zoom level away from Zoom to the Distance result. A tile one level off,
        /// sitting at the center, scores 100 and ranks behind same-zoom tiles whose Distance is
        /// under 100.
        /// </summary>
        protected double DistanceToCenter(MapBitmap mb)
        {
            PointD p = new PointD(mb.Map.X, mb.Map.Y);
            double dist = p.Distance(MapCenterTile) + Math.Abs(this.Zoom - mb.Map.Zoom) * 100;
            return dist;
        }

        /// <summary>
        /// Zoom 12, x 2200 and y 1343 give "12\2200\1343"; Load also uses this key as the relative
        /// file path.
        /// </summary>
        protected string GetHashKey(int zoom, int x, int y)
        {
            return string.Format("{0}\\{1}\\{2}", zoom, x, y);
        }
    }
}
