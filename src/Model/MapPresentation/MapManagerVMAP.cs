/*
 * Serves map tiles drawn from a vector map file. Load first tries a tile image already written to
 * disk. Only when that fails does it hand the tile to a renderer or park it in a wait list. The
 * vector file is opened lazily on the first request, either at once from internal storage or
 * asynchronously from the memory card, and its reader is shared by every renderer. When a renderer
 * finishes, rt_RenderDone clears the tile's no-file mark and restarts that renderer on the waiting
 * tile nearest the view center. It also discards waiting tiles that are far away. The shared
 * collections LoadedMapBitmaps, LocalNotExist and WaitListMapBitmaps tie these paths together.
 */
using System;
using System.Collections.Generic;
using MyTrax.Model.MapVector.Types;
using MyTrax.Model.MapVector;
using MyTrax.Model.MapVector.Rule;
using MyTrax.Model.MapPresentation;
using System.Windows;
using WindowsPhoneBugFix;
using System.Runtime.CompilerServices;
using System.Runtime;
using Microsoft.Phone.Storage;


namespace MyTrax.Model.MapPresentation
{
    public class MapManagerVMAP : MapManager
    {

        /// <summary>
        /// Filled with one renderer by the constructor. Initialize sets each renderer's ID to its
        /// index in this list, and rt_RenderDone uses that ID to find the renderer that finished.
        /// </summary>
        public List<MapRenderVMAP> Renderers = new List<MapRenderVMAP>();

        public MapVectorFileReader VectorFileReader;
        public MapVectorFile VectorFile;

        /// <summary>
        /// Style rules for the renderers. InitializeInternal builds RuleLookup from Rules against
        /// the loaded file's POI and way tag tables, and builds the Reduction lookup only when
        /// RulesReduction is set.
        /// </summary>
        public Rule Rules;
        public Rule RulesReduction;
        public RuleLookup RuleLookup;
        public RuleLookup RuleLookupReduction;

        public MapManagerVMAP()
        {
            IsInitialized = false;
            Renderers.Add(new MapRenderVMAP());
        }

        /// <summary>
        /// Returns without doing anything for negative tile coordinates, an inactive manager, a
        /// tile already loaded, or a tile marked as having no file. A tile keeps its mark while it
        /// is queued or rendering, so repeated calls for it stop at the third check until
        /// rt_RenderDone clears the mark.
        /// </summary>
        public override void Load(int zoom, int x, int y)
        {
            
            if ((x < 0) || (y < 0) || !IsActive)
            {
                return;
            }

            String hash = GetHashKey(zoom, x, y);

            if (LoadedMapBitmaps.ContainsKey(hash))
            {
                return;
            }

            if (LocalNotExist.Contains(hash))
            {
                return;
            }

            // Makes room in the loaded set, bounded by MaxCountLoaded, before this tile can be
            // added below.
            CleanUp(MaxCountLoaded);

            // With Folder "tiles", ThemeFolder "dark" and extension "png" the path is
            // tiles\dark\<hash>.png. An empty ThemeFolder drops that segment together with its
            // separator.
            String filename = Source.Folder + (Source.ThemeFolder.Length == 0 ? String.Empty : "\\" + Source.ThemeFolder) + "\\" + hash + "." + Source.FileExtension;

            MapBitmap mbtmp = new MapBitmap();
            mbtmp.Map.Zoom = zoom;
            mbtmp.Map.X = x;
            mbtmp.Map.Y = y;

            #region load from file

            // The map file is opened lazily on the first tile request. The memory card path is
            // async, so IsInitialized can stay false for several calls while that load is
            // pending; a pending load is not started a second time.
            if (!IsInitialized)
            {
                Initialize(Source.UrlPattern);
            }

            // A tile read from disk goes to the front of the usage list under the cache lock and
            // counts as a finished load.
            if (LoadFromFile(mbtmp, filename))
            {
                lock (LoadedMapBitmaps)
                {
                    LoadedMapBitmaps.Add(hash, mbtmp);
                    LoadedMapBitmapsUsage.AddFirst(hash);
                    LoadDoneCounter++;
                }

                return;
            }
            else
            {
                // From here on the tile needs rendering, and the mark makes later Load calls for
                // it return early.
                if(!LocalNotExist.Contains(hash))
                    LocalNotExist.Add(hash);
            }

            #endregion load from file

            // dublicate aquire ?
            foreach (MapRenderVMAP rt in Renderers)
            {
                // The hash key is compared with Map.ToString() of a renderer's current bitmap, so
                // both must give the same string for the same tile.
                if (rt.Bitmap != null && rt.Bitmap.Map.ToString() == hash)
                {
                    return;
                }
            }

            if (WaitListMapBitmaps.ContainsKey(hash))
            {
                return;
            }

            // start on a free render target
            foreach (MapRenderVMAP rt in Renderers)
            {
                // The first renderer whose Start accepts the tile takes the job. If none accepts
                // it, the tile is queued below.
                if (rt.Start(mbtmp,Source))
                {
                    return;
                }
            }

            // no free render target
            lock (WaitListMapBitmaps)
            {
                // Queued tiles are started from rt_RenderDone as renderers finish.
                WaitListMapBitmaps.Add(hash, mbtmp);
            }
        }

        /// <summary>
        /// Sources whose uppercased form starts with "SD:" are read from the memory card, all
        /// others from internal storage. RenderDone is subscribed once per renderer, even when
        /// this is called again.
        /// </summary>
        public void Initialize(string file)
        {
            if (file.ToUpper().StartsWith("SD:"))
                InitializeSDReader(file);
            else
                InitializeInternal(file);

            for (int i = 0; i < Renderers.Count; i++)
            {
                Renderers[i].ID = i;
                Renderers[i].RenderDone -= new EventHandler<RenderDoneEventArgs>(rt_RenderDone);
                Renderers[i].RenderDone += new EventHandler<RenderDoneEventArgs>(rt_RenderDone);
                // Renderers get the Rules reference as it is at this moment. Assigning Rules later
                // does not reach them until Initialize runs again.
                Renderers[i].Rules = Rules;
            }
        }

        /// <summary>
        /// Runs the base Close before closing the shared vector file reader. The reader reference
        /// is kept here, whereas CleanUpAll drops it.
        /// </summary>
        public override void Close()
        {
            base.Close();
            if (VectorFileReader != null)
                VectorFileReader.Close();

        }
        /// <summary>
        /// Closes the reader first, then detaches rt_RenderDone from every renderer before clearing
        /// the list, so no renderer keeps a reference back to this manager. Next it drops file,
        /// rule and memory card references, and finally lets the base clear its state. Afterwards
        /// Renderers is empty.
        /// </summary>
        public override void CleanUpAll()
        {
            Close();

            for (int i = 0; i < Renderers.Count; i++)
            {
                Renderers[i].RenderDone -= new EventHandler<RenderDoneEventArgs>(rt_RenderDone);
            }
            Renderers.Clear();

            VectorFileReader = null;
            VectorFile = null;

            Rules = null;
            RulesReduction = null;
            RuleLookup = null;
            RuleLookupReduction = null;

            mESD = null;
            mESF = null;
            mSDFileStream = null;

            base.CleanUpAll();
        }

        /// <summary>
        /// Bitmap of renderer e.ID still holds the finished tile here, because Release is only
        /// called further down.
        /// </summary>
        void rt_RenderDone(object sender, RenderDoneEventArgs e)
        {
            MapBitmap mbtmp = Renderers[e.ID].Bitmap;
            String hash = mbtmp.Map.ToString();
            // The tile now exists on disk, so its "no file" mark is cleared and a later Load reads
            // the file instead. A failed render keeps the mark, so the tile is not rendered again.
            LoadDoneCounter++;

            if (LocalNotExist.Contains(hash) && !e.Error)
            {
                LocalNotExist.Remove(hash);
            }

            // When a ping counter is set, it is pinged once every PingInterval finished renders.
            // With PingInterval 10 that is on the 10th, 20th and so on.
            if (mPingCounter != null)
            {
                PingCount++;
                if (PingCount >= PingInterval)
                {
                    PingCount = 0;
                    mPingCounter.Ping();
                }
            }

            // Under the wait-list lock, picks the waiting tile with the smallest DistanceToCenter
            // and restarts this renderer on it. If Start refuses, that tile stays queued.
            lock (WaitListMapBitmaps)
            {
                if (WaitListMapBitmaps.Count > 0)
                {
                    double dist_min = Double.PositiveInfinity;
                    String hash_min = String.Empty;
                    MapBitmap mbmin = null;
                    List<string> WaitListToRemove = new List<string>();

                    foreach (KeyValuePair<String, MapBitmap> mb in WaitListMapBitmaps)
                    {
                        double dist = DistanceToCenter(mb.Value);
                        if (dist < dist_min)
                        {
                            hash_min = mb.Key;
                            mbmin = mb.Value;
                            dist_min = dist;
                        }

                        // distance is to high, remove pending job
                        if (dist > 50)
                        {
                            // Dropped tiles also lose their no-file mark in the loop below, so a
                            // later Load can request them again. The nearest tile is kept even
                            // when it is this far away.
                            WaitListToRemove.Add(mb.Key);
                        }
                    }

                    // The renderer is released before Start so it is free to take the next tile.
                    Renderers[e.ID].Release();
                    if (Renderers[e.ID].Start(mbmin,Source))
                    {
                        WaitListMapBitmaps.Remove(hash_min);
                    }

                    foreach (string rem in WaitListToRemove)
                    {
                        if (!rem.Equals(hash_min))
                        {
                            WaitListMapBitmaps.Remove(rem);
                            if (LocalNotExist.Contains(rem))
                                LocalNotExist.Remove(rem);
                        }
                    }
                }
                else
                {
                    // Nothing is waiting, so the renderer is only released and stays idle.
                    Renderers[e.ID].Release();
                }
            }
        }
         
        /// <summary>
        /// LoadFromSDAsync clears the flag in its finally block, so a failed memory card load is
        /// attempted again on the next tile request.
        /// </summary>
        protected void InitializeSDReader(string file)
        {
            if (mSDLoadPending)
                return;
            mSDLoadPending = true;
            LoadFromSDAsync(file);
        }
        /// <summary>
        /// Loads synchronously. On success the rule lookups are built and handed to every renderer
        /// together with the file and reader. If Load fails, IsInitialized stays false and the next
        /// tile request tries again.
        /// </summary>
        protected void InitializeInternal(string file)
        {
            VectorFile = new MapVectorFile();
            VectorFile.FileName = file;

            VectorFileReader = new MapVectorFileReader();

            if (VectorFileReader.Load(VectorFile))
            {
                RuleOptimizer ruleOptimizer = new RuleOptimizer(Rules);
                RuleLookup = ruleOptimizer.BuildLookup(VectorFile.MetaData.POITags, VectorFile.MetaData.WayTags);

                if (RulesReduction != null)
                {
                    RuleOptimizer ruleOptimizerRed = new RuleOptimizer(RulesReduction);
                    RuleLookupReduction = ruleOptimizerRed.BuildLookup(VectorFile.MetaData.POITags, VectorFile.MetaData.WayTags);
                }

                foreach (MapRenderVMAP rt in Renderers)
                {
                    rt.VectorFile = VectorFile;
                    rt.VectorFileReader = VectorFileReader;
                    rt.RuleLookup = RuleLookup;
                    rt.RuleLookupReduction = RuleLookupReduction;
                }

                IsInitialized = true;
            }
        }

        Microsoft.Phone.Storage.ExternalStorageDevice mESD = null;
        Microsoft.Phone.Storage.ExternalStorageFile mESF = null;
        /// <summary>
        /// Memory card state: the chosen device, the opened file and the wrapper around its read
        /// stream that the reader consumes. CleanUpAll drops all three.
        /// </summary>
        WindowsPhoneBugFix.ExternalStorageFileWrapper mSDFileStream = null;
        private bool mSDLoadPending = false;

        /// <summary>
        /// Folder on the memory card that the map file name is joined to.
        /// </summary>
        public string SDPath
        {
            set;
            get;
        }

        /// <summary>
        /// async void, so the caller does not wait. Exceptions are caught here and shown in a
        /// message box instead of propagating.
        /// </summary>
        protected async void LoadFromSDAsync(string file)
        {
            try
            {
                mESD = null;

                var devices = await ExternalStorage.GetExternalStorageDevicesAsync();
                // Only the first device returned is used.
                foreach (var d in devices)
                {
                    mESD = d;
                    break;
                }

                if (mESD != null)
                {
                    // Strips the three-character prefix. With "SD:region.map" and SDPath "Maps",
                    // the file opened is Maps\region.map.
                    file = file.Substring(3, file.Length - 3);
                    mESF = await mESD.GetFileAsync(SDPath+"\\"+file);

                    if (mESF != null)
                    {
                        var fileStream = await mESF.OpenForReadAsync();

                        mSDFileStream = new ExternalStorageFileWrapper(fileStream);

                        VectorFile = new MapVectorFile();
                        VectorFile.FileName = file;

                        VectorFileReader = new MapVectorFileReader();

                        // Unlike InitializeInternal, this path builds no rule lookups and hands
                        // renderers only the file and the reader.
                        if (VectorFileReader.Load(mSDFileStream, VectorFile))
                        {
                            foreach (MapRenderVMAP rt in Renderers)
                            {
                                rt.VectorFile = VectorFile;
                                rt.VectorFileReader = VectorFileReader;
                            }

                            IsInitialized = true;
                        }

                        // Sent after a read attempt whether or not the reader loaded the file. It
                        // is not sent when no device or no file is found.
                        SendReadyForUsageEvent();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error reading map file from SD. " + ex.Message);
            }
            finally
            {
                mSDLoadPending = false;
            }
        }

    }
}
