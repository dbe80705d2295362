/*
 * Keeps the list of downloaded map collections, saves it as XML in isolated storage, and deletes
 * the files behind a collection either on the calling thread or on a background thread. Tile-based
 * collections are compared by the text form of their tiles, so a tile shared with another
 * collection of the same map code is left on disk. Delete and DeleteFiles set InProgress while
 * they run, and both async entry points refuse to start while it is set. Completion events and the
 * removal that follows Delete are posted to the UI dispatcher. Load rebuilds collectors from the
 * XML that Save writes, and SetTileSourceInfos then fills in their display text.
 */
using MyTrax.Model.MapVector;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Linq;

namespace MyTrax.Model.MapPresentation {
    /// <summary>
    /// Carries the number reported by a delete, and is used by both DeleteDone and DeleteFilesDone.
    /// </summary>
    public class DeleteDoneEventArgs : EventArgs {

        public DeleteDoneEventArgs(int del_count) {
            DeletedTilesCount = del_count;
        }

        public int DeletedTilesCount { get; protected set; }
    }

    /// <summary>
    /// Kolekcija odradjenih MapTile-ova
    /// </summary>
    public class MapTileCollection : ObservableCollection<MapTileCollector> {
        /// <summary>
        /// Backing field for Current; the setter moves the IsSelected mark from the old collector
        /// to the new one.
        /// </summary>
        protected MapTileCollector mCurrent;
        /// <summary>
        /// Arguments for the background deletes are passed through these fields because the thread
        /// methods take none; each async call overwrites them.
        /// </summary>
        protected MapSources mMapSources;
        protected MapTileCollector mDeleteCollector;
        protected Thread mThread;
        protected string mMapCode = String.Empty;
        protected string mThemeFolder = String.Empty;
        /// <summary>
        /// When true, DeleteFiles removes every file under the folder instead of sparing tiles
        /// still listed by a collector.
        /// </summary>
        protected bool mIgnoreAlreadyExistingOnDelete;

        public string SaveFile { get; set; }
        public bool InProgress { get; protected set; }
        public event EventHandler<DeleteDoneEventArgs> DeleteDone;
        public event EventHandler<DeleteDoneEventArgs> DeleteFilesDone;

        public MapTileCollection() {
            InProgress = false;
            SaveFile = "downloaded_maps.xml";
        }

        public MapTileCollector Current {
            get {
                return mCurrent;
            }
            set {
                // Assigning the same collector again does nothing, and assigning null only clears
                // the old selection.
                if (mCurrent != value) {
                    if (mCurrent != null)
                        mCurrent.IsSelected = false;

                    mCurrent = value;

                    if (mCurrent != null)
                        mCurrent.IsSelected = true;
                }
            }
        }

        public MapTileCollector GetByName(string name) {
            foreach (MapTileCollector collector in this) {
                // Names compare without regard to case, so "Alps" matches "ALPS", and the first
                // match in collection order wins.
                if (collector.Name.ToUpper().Equals(name.ToUpper()))
                    return collector;
            }
            return null;
        }

        public string GetUniqueName(string name) {
            if (GetByName(name) != null) { // ako postoji proba da je nadje...
                // Tries two-digit suffixes 01 to 99, so with "Trip" and "Trip01" taken the result
                // is "Trip02". If all 99 are taken, the current date is appended as yyyyMMdd
                // instead, and that name is not checked.
                for (int i = 1; i < 100; i++) {
                    string new_name = String.Format("{0}{1:00}", name, i);
                    if (GetByName(new_name) == null)
                        return new_name; // nasao je unique ime...
                }
                return String.Format("{0}{1:0000}{2:00}{3:00}", name, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            }
            // ime je unique, ne postoji nijedno slicno
            return name;
        }

        /// <summary>
        /// brise sve tile-ove iz kolecktora
        /// </summary>
        public int Delete(MapSources sources, MapTileCollector collector) {
            InProgress = true;

            // These map codes are stored as one file under the map folder, named after the
            // collector, so deleting that file removes the whole collection. The reported count is
            // the stored TilesCount, not a count of deleted files.
            if (collector.MapCode.Equals("GEMF") || collector.MapCode.Equals("VMAP") || collector.MapCode.Equals("MAP")) {
                string file = "map\\" + collector.Name;
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
                    if (store.FileExists(file))
                        store.DeleteFile(file);
                }
                // Removal and the following Save run later on the UI dispatcher, so the collection
                // still contains the collector when this method returns.
                Deployment.Current.Dispatcher.BeginInvoke(() => {
                    this.Remove(collector);
                    Save();
                });
                InProgress = false;
                return collector.TilesCount;
            }
            else {
                List<string> delete_tiles = GetStringList(collector.GetTiles());
                int del_count = delete_tiles.Count;

                // ovde je bitno izbaciti one koje su mozda za isti source za neki drugi template/kolekciju download-a
                foreach (MapTileCollector m in this) {
                    if ((m != collector) && (m.MapCode.Equals(collector.MapCode))) {
                        List<string> remained_tiles = GetStringList(m.GetTiles());
                        // Removing an item shifts later items left, so i is stepped back to
                        // re-check the same index. For [a, b, c] with b shared, b is removed at i
                        // = 1 and c is checked next at i = 1.
                        for (int i = 0; i < delete_tiles.Count; i++) {
                            string tile = delete_tiles[i];
                            if (remained_tiles.Contains(tile)) {
                                delete_tiles.Remove(tile);
                                i--;
                            }
                        }
                    }
                }

                // A failure outside the per-file deletes, such as the source lookup, skips
                // removing and saving the collector. InProgress is still cleared and the filtered
                // count is still returned.
                try {
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
                        // ovde mora da se izbace svi koji su <MapCode>
                        MapSource source = sources[collector.MapCode];
                        // Each tile maps to Folder\tile.extension, and a file that cannot be
                        // deleted is skipped so the rest still go.
                        foreach (string tile in delete_tiles) {
                            string del_item = source.Folder + "\\" + tile + "." + source.FileExtension;
                            try { store.DeleteFile(del_item); }
                            catch (Exception ex) { }
                        }
                    }

                    Deployment.Current.Dispatcher.BeginInvoke(() => {
                        this.Remove(collector);
                        Save();
                    });
                }
                catch (Exception ex) { }

                InProgress = false;
                // The count is the number of tiles targeted after sparing shared ones, not the
                // number of files actually removed.
                return delete_tiles.Count;
            }
        }

        /// <summary>
        /// brise sve tile-ove iz kolecktora - async
        /// </summary>
        public bool DeleteAsync(MapSources sources, MapTileCollector collector) {
            // Refuses while a Delete or DeleteFiles is running; the new thread sets InProgress
            // itself once Delete starts.
            if (InProgress) return false;

            this.mMapSources = sources;
            this.mDeleteCollector = collector;
            mThread = new Thread(DeleteThread);
            mThread.IsBackground = true;
            mThread.Start();
            return true;
        }

        protected void DeleteThread() {
            // The count is raised on the UI dispatcher so DeleteDone handlers can touch UI
            // objects.
            int del = Delete(mMapSources, mDeleteCollector);
            Deployment.Current.Dispatcher.BeginInvoke(() => {
                if (DeleteDone != null)
                    DeleteDone(this, new DeleteDoneEventArgs(del));
            });
        }

        protected int DeleteFiles(MapSources sources, string mapcode) {
            InProgress = true;
            int count = 0;

            List<string> exists_tiles = new List<string>();
            // Unless everything is being deleted, collect every tile named by any collector with
            // this map code, without duplicates, so files still in use are kept.
            if (!mIgnoreAlreadyExistingOnDelete) {
                foreach (MapTileCollector collector in this) {
                    if (collector.MapCode.Equals(mapcode)) {
                        List<string> tlist = GetStringList(collector.GetTiles());
                        foreach (string t in tlist) {
                            if (!exists_tiles.Contains(t)) exists_tiles.Add(t);
                        }
                    }
                }
            }

            bool delete_all = mIgnoreAlreadyExistingOnDelete;
            try {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
                    MapSource source = null;
                    // VMAP has its own source type rather than an entry in sources.
                    if (mapcode.Equals("VMAP"))
                        source = new MapSourceVMAP();
                    else
                        source = sources[mapcode];

                    // A theme folder, when given, is one level below the source folder. The walk
                    // then expects zoom folders, node folders inside them, and tile files inside
                    // those.
                    string folder = source.Folder + (mThemeFolder.Length > 0 ? "\\" + mThemeFolder : mThemeFolder);
                    string[] zoom_folders = store.GetDirectoryNames(folder + "\\*");
                    foreach (string zoom_folder in zoom_folders) {
                        string[] node_folders = store.GetDirectoryNames(folder + "\\" + zoom_folder + "\\*");
                        foreach (string node_folder in node_folders) {
                            string[] files = store.GetFileNames(folder + "\\" + zoom_folder + "\\" + node_folder + "\\*.*");
                            foreach (string file in files) {
                                string del_item = folder + "\\" + zoom_folder + "\\" + node_folder + "\\" + file;
                                // The key drops the extension and the source folder so it can be
                                // compared with the strings from GetStringList: zoom folder 12,
                                // node folder 2281 and file 1420.png give 12\2281\1420.
                                string file_name = zoom_folder + "\\" + node_folder + "\\" + file.Substring(0, file.IndexOf('.'));
                                if (delete_all || !exists_tiles.Contains(file_name)) {
                                    try {
                                        store.DeleteFile(del_item);
                                        // Only files actually deleted are counted, and a failure
                                        // on a single file is skipped.
                                        count++;
                                    }
                                    catch (Exception ex) { }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { }

            InProgress = false;
            return count;
        }

        /// <summary>
        /// brise sve tile-ove iz kolecktora map code-a - async
        /// </summary>
        public bool DeleteFilesAsync(MapSources sources, string mapcode, string theme_folder, bool delete_all = false) {
            if (InProgress) return false;

            mMapSources = sources;
            mMapCode = mapcode;
            mThemeFolder = theme_folder;
            // The flag is reset on every call, so a full delete does not carry over to the next
            // one.
            mIgnoreAlreadyExistingOnDelete = delete_all;
            mThread = new Thread(DeleteFilesThread);
            mThread.IsBackground = true;
            mThread.Start();
            return true;
        }

        protected void DeleteFilesThread() {
            int del = DeleteFiles(mMapSources, mMapCode);
            Deployment.Current.Dispatcher.BeginInvoke(() => {
                if (DeleteFilesDone != null)
                    DeleteFilesDone(this, new DeleteDoneEventArgs(del));
            });
        }

        /// <summary>
        /// Tiles are compared as their ToString text, so two Map values match when their text is
        /// equal.
        /// </summary>
        protected List<string> GetStringList(List<Map> maps) {
            List<string> list = new List<string>();
            foreach (Map map in maps) {
                list.Add(map.ToString());
            }
            return list;
        }

        public bool Load() {
            try {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
                    if (!store.FileExists(SaveFile)) return false;
                    using (IsolatedStorageFileStream isfs = store.OpenFile(SaveFile, FileMode.Open, FileAccess.Read)) {
                        XDocument xdoc = XDocument.Load(isfs);
                        // Numbers are parsed with en-US rules, matching how Save writes the
                        // bounding box, so the decimal point is read the same whatever the device
                        // culture.
                        var culture = new CultureInfo("en-US");
                        var xcol = xdoc.Element("MapTileCollection");
                        // Collectors are appended to whatever the collection already holds;
                        // nothing is cleared first.
                        foreach (XElement xc in xcol.Elements("MapTileCollector")) {
                            MapTileCollector collector = new MapTileCollector();
                            collector.Zoom = Convert.ToInt32(xc.Attribute("Zoom").Value);
                            collector.ZoomTo = Convert.ToInt32(xc.Attribute("ZoomTo").Value);
                            collector.MapCode = xc.Attribute("MapCode").Value;
                            collector.Name = xc.Attribute("Name").Value;
                            collector.BoundingBox.LatMin = Convert.ToDouble(xc.Attribute("LatMin").Value, culture);
                            collector.BoundingBox.LatMax = Convert.ToDouble(xc.Attribute("LatMax").Value, culture);
                            collector.BoundingBox.LonMin = Convert.ToDouble(xc.Attribute("LonMin").Value, culture);
                            collector.BoundingBox.LonMax = Convert.ToDouble(xc.Attribute("LonMax").Value, culture);
                            // TilesCount and FileSizeBytes are optional. If an attribute is
                            // missing or cannot be parsed, the collector is still added, keeping
                            // any value read before the failure and defaults after it.
                            try {
                                collector.TilesCount = Convert.ToInt32(xc.Attribute("TilesCount").Value);
                                collector.FileSizeBytes = Convert.ToInt64(xc.Attribute("FileSizeBytes").Value);
                            }
                            catch { };
                            this.Add(collector);
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex) { }
            return false;
        }

        public bool Save() {
            try {
                var culture = new CultureInfo("en-US");
                XDocument xdoc = new XDocument();
                var xcol = new XElement("MapTileCollection");
                foreach (MapTileCollector collector in this) {
                    var xc = new XElement("MapTileCollector");
                    xc.Add(new XAttribute("Zoom", collector.Zoom));
                    xc.Add(new XAttribute("ZoomTo", collector.ZoomTo));
                    xc.Add(new XAttribute("MapCode", collector.MapCode));
                    xc.Add(new XAttribute("Name", collector.Name));
                    xc.Add(new XAttribute("LatMin", collector.BoundingBox.LatMin.ToString(culture)));
                    xc.Add(new XAttribute("LatMax", collector.BoundingBox.LatMax.ToString(culture)));
                    xc.Add(new XAttribute("LonMin", collector.BoundingBox.LonMin.ToString(culture)));
                    xc.Add(new XAttribute("LonMax", collector.BoundingBox.LonMax.ToString(culture)));
                    xc.Add(new XAttribute("TilesCount", collector.TilesCount));
                    xc.Add(new XAttribute("FileSizeBytes", collector.FileSizeBytes));
                    xcol.Add(xc);
                }
                xdoc.Add(xcol);

                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
                    // CreateFile replaces any previous save file with the full current collection.
                    using (IsolatedStorageFileStream isfs = store.CreateFile(SaveFile)) {
                        xdoc.Save(isfs);
                        return true;
                    }
                }
            }
            catch (Exception ex) { }
            return false;
        }

        public void SetTileSourceInfos(MapSources sources) {
            foreach (MapTileCollector collector in this) {
                MapSource source = null;

                // VMAP size comes only from FileSizeBytes, so 5242880 bytes shows as 5.00 MB.
                if (collector.MapCode.Equals("VMAP")) {
                    source = new MapSourceVMAP();
                    collector.IconFile = source.IconFile;
                    collector.MapName = source.Name;
                    collector.DescriptionText = String.Format("{0:0.00} MB", collector.FileSizeBytes / 1024d / 1024d);
                }
                else if (collector.MapCode.Equals("GEMF")) {
                    source = new MapSourceGEMF();
                    collector.IconFile = source.IconFile;
                    collector.MapName = source.Name;
                    // GEMF uses the stored byte size when known, and otherwise estimates
                    // TilesCount times the source's average tile size: 2000 tiles at 15 KB gives
                    // 29.30 MB.
                    collector.DescriptionText = String.Format("{0:0.00} MB ({1} tiles, {2}-{3} zoom)", collector.FileSizeBytes > 0 ? collector.FileSizeBytes / 1024d / 1024d : ((double)collector.TilesCount * source.AvgFileSizeKB / 1024d), collector.TilesCount, collector.Zoom, collector.ZoomTo);
                }
                else {
                    // Any other code, MAP included, is looked up in sources, and an unknown code
                    // leaves the collector's display fields untouched.
                    source = sources[collector.MapCode];
                    if (source != null) {
                        collector.IconFile = source.IconFile;
                        collector.MapName = source.Name;
                        // Unlike VMAP and GEMF, these sources call CalculateTilesCount before the
                        // text is built, and the size shown is always an estimate from the tile
                        // count.
                        collector.CalculateTilesCount();
                        collector.DescriptionText = String.Format("{0:0.00} MB ({1} tiles, {2}-{3} zoom)", ((double)collector.TilesCount * source.AvgFileSizeKB / 1024d), collector.TilesCount, collector.Zoom, collector.ZoomTo);
                    }
                }
            }
        }
    }
}
