/*
 * Keeps a bounded in-memory cache of file orders that are either read from isolated storage under
 * MainFolder or handed to a pool of FileLoader workers for download. Load checks the cache, then
 * the disk, and then, if a network is available and no loader or wait-list entry already holds the
 * key, offers the order to each loader and parks it in a wait list when none accepts. When a
 * loader raises LoadDone, ml_LoadDone releases it, gives it the next waiting order, and raises
 * ReadyForUsage on the UI dispatcher. LoadedFileOrders and LoadedFileOrdersUsage form a
 * most-recently-used cache that CleanUp trims from the tail. The constructor leaves the loader
 * list empty, so InitLoaders must run before any download can start.
 */
using System;
using System.Collections.Generic;
using MyTrax;
using System.IO.IsolatedStorage;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Net.NetworkInformation;
using System.Windows.Resources;

namespace MyTrax.Model
{
    public class FileManager
    {
        #region public fields    

        /// <summary>
        /// Soft cap on cached orders; Load passes it to CleanUp before adding a new entry.
        /// </summary>
        public int MaxCountLoaded { get; set; }
        /// <summary>
        /// Margin below the cap that CleanUp trims down to, so one cleanup frees several slots;
        /// with 10 and 5, a full cache is cut while its count is at least 5, which leaves 4.
        /// </summary>
        public int MaxCountThreshold { get; set; }
        /// <summary>
        /// Counts finished orders, from disk hits in Load and from loader completions in
        /// ml_LoadDone; nothing shown resets it.
        /// </summary>
        public long LoadDoneCounter { get; set; }
        public string UserAgent { get; set; }
        public string MainFolder { get; set; }
        public bool IsInitialized { get; set; }
        public Dictionary<String, FileOrder> LoadedFileOrders { get; set; }
        /// <summary>
        /// Cached keys in order of use, most recent at the head; Load, Get and CleanUp update it
        /// together with LoadedFileOrders.
        /// </summary>
        protected LinkedList<String> LoadedFileOrdersUsage { get; set; }
        /// <summary>
        /// Orders waiting for a free loader, keyed by order key; Load only adds here after every
        /// loader has refused the order.
        /// </summary>
        public Dictionary<String, FileOrder> WaitListFileOrders { get; set; }    
                  

        /// <summary>
        /// Filled by LoadFileStatistics, keyed by FileStatistic.Key.
        /// </summary>
        public Dictionary<string, FileStatistic> FileStatistics { get; set; }

        #endregion

        #region public members

        public FileManager()
        {
            Loaders = new List<FileLoader>();
            LoadedFileOrders = new Dictionary<string, FileOrder>();
            LoadedFileOrdersUsage = new LinkedList<string>();
            WaitListFileOrders = new Dictionary<string, FileOrder>();
            FileStatistics = new Dictionary<string, FileStatistic>();            

            MaxCountLoaded = 10;
            MaxCountThreshold = 5;
            LoadDoneCounter = 0;
            UserAgent = string.Empty;
            IsInitialized = true;
            MainFolder = "downloaded_files";
        }

        /// <summary>
        /// Replaces the loader pool with count new loaders, unsubscribing the old ones first so
        /// their later LoadDone events no longer reach ml_LoadDone. UserAgent and MainFolder are
        /// copied at creation, so changing those properties later only affects loaders made by
        /// another InitLoaders call. With count 0 no loader exists and downloads only pile up in
        /// the wait list.
        /// </summary>
        public void InitLoaders(int count)
        {
            if (Loaders.Count > 0)
            {
                foreach (FileLoader fl in Loaders)
                {
                    fl.LoadDone -= this.ml_LoadDone;
                }
                Loaders.Clear();
            }

            for (int i = 0; i < count; ++i)
            {
                FileLoader fl = new FileLoader();
                fl.LoadDone += this.ml_LoadDone;
                // Reading Count before Add gives IDs 0, 1, 2 and so on, equal to each loader's
                // index, which ml_LoadDone relies on when it looks the loader up by e.LoaderID.
                fl.ID = Loaders.Count;
                fl.UserAgent = UserAgent;
                fl.MainFolder = MainFolder;
                Loaders.Add(fl);
            }
        }

        /// <summary>
        /// Returns the cached order for the folder@filename key, or null, and moves the key to the
        /// head of the usage list so CleanUp evicts it last; it never starts a load.
        /// </summary>
        public FileOrder Get(string folder, string filename)
        {
            string key = GetHashKey(folder, filename);
            if (LoadedFileOrders.ContainsKey(key))
            {
                FileOrder fo = LoadedFileOrders[key];
                LoadedFileOrdersUsage.Remove(key);
                LoadedFileOrdersUsage.AddFirst(key);
                return fo;
            }
            return null;
        }

        /// <summary>
        /// Loads the ordered file from local storage, or queues it for download when it is not stored yet
        /// </summary>
        /// <param name="order">file order to be loaded</param>
        public virtual void Load(FileOrder order)
        {
            string key = order.Key;

           
            // Already cached: returns without refreshing the usage order, which only Get does.
            if (LoadedFileOrders.ContainsKey(key))
            {
                return;
            }            
            
            // Trims before adding so the cache stays near MaxCountLoaded.
            CleanUp(MaxCountLoaded);

            // A disk hit is cached and counted at once, without raising ReadyForUsage.
            if (LoadFromFile(order))
            {
                lock (LoadedFileOrders)
                {
                    LoadedFileOrders.Add(key, order);
                    LoadedFileOrdersUsage.AddFirst(key);
                    LoadDoneCounter += 1;
                }                
                return;
            }

            // Offline and not on disk: the order is dropped rather than queued, so a later Load
            // call has to retry it.
            if (!NetworkInterface.GetIsNetworkAvailable())                
            {
                return;
            }

            // A loader already holding this key means the download is in flight, so the duplicate
            // request is ignored.
            foreach (FileLoader ml in Loaders)
            {
                if (ml.File != null && ml.File.Key.Equals(key))
                {
                    return;
                }
            }

            if (WaitListFileOrders.ContainsKey(key))
            {
                return;
            }

            foreach (FileLoader ml in Loaders)
            {
                // Start returning true means the loader accepted the order; the first loader to
                // accept takes it.
                if (ml.Start(order) == true) return;
            }            

            // Every loader refused or none exists: the order waits here, and the key check above
            // keeps Add from meeting a duplicate.
            lock (WaitListFileOrders)
            {
                WaitListFileOrders.Add(key, order);
            }            
        }

        /// <summary>
        /// Returns true when MainFolder\Folder\FileName exists: LocalUrl content only gets an
        /// isostore URL, Bitmap content is decoded into a WriteableBitmap, and other types open the
        /// file but fill nothing. A decode failure still returns true, while any other exception
        /// returns false. mISF is opened once and kept for later calls, unlike the other methods,
        /// which dispose their own store.
        /// </summary>
        protected virtual bool LoadFromFile(FileOrder order)
        {
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();

            string key = order.Key;
            try
            {                
                if (mISF == null)
                {
                    mISF = IsolatedStorageFile.GetUserStoreForApplication();
                }

                // For example, "downloaded_files", folder "a" and file "b.png" give
                // "downloaded_files\a\b.png".
                string file = MainFolder + "\\" + order.Folder + "\\" + order.FileName;
                if (mISF.FileExists(file))
                {
                    if (order.Content.Type == FileContentType.LocalUrl)
                    {
                        // The URL form, such as "isostore:/downloaded_files/a/b.png", lets the
                        // consumer read the file itself, so the file is not opened here.
                        order.Content.LocalUrl = String.Format("isostore:/{0}/{1}/{2}", MainFolder, order.Folder, order.FileName);
                        return true;
                    }

                    using (var isoFileStream = new IsolatedStorageFileStream(file, FileMode.Open, mISF))
                    {
                        try
                        {
                            if (order.Content.Type == FileContentType.Bitmap)
                            {
                                var bi = new BitmapImage();
                                // With no delayed creation the image is decoded inside SetSource,
                                // while the stream is still open; the using block disposes the
                                // stream right after.
                                bi.CreateOptions = BitmapCreateOptions.None;                                
                                bi.SetSource(isoFileStream);

                                //Use WritableBitmap if supported
                                order.Content.Bitmap = new WriteableBitmap(bi);
                                bi.UriSource = null;
                            }   

                            stopWatch.Stop();
                        }
                        catch
                        {
                            // Trims the cache to half the cap; with the defaults keep_limit is 10
                            // / 2 = 5, and 5 - 5 = 0 makes CleanUp remove every entry once at
                            // least 5 are cached.
                            CleanUp(MaxCountLoaded / 2);
                        }

                        // Reports success even after a failed decode, so Load still caches the
                        // order with its Bitmap possibly unset.
                        return true;
                   }
                }
                return false;
            }
            catch
            {
                stopWatch.Stop();
                
            }
            return false;
        }

        /// <summary>
        /// Builds a LocalUrl order for each file in one subfolder of MainFolder without reading any
        /// contents or touching the cache. Returns null if a storage call throws.
        /// </summary>
        public List<FileOrder> GetListOfLocalFiles(string folder)
        {            
            try
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    List<FileOrder> orders = new List<FileOrder>();

                    string folders = MainFolder + "\\" + folder + "\\*.*";
                    string[] files = isf.GetFileNames(folders);
                    foreach (string f in files)
                    {
                        FileOrder order = new FileOrder();
                        order.FileName = f;
                        order.Folder = folder;
                        order.Url = string.Format("isostore:/{0}/{1}/{2}", MainFolder, folder, f);
                        order.Content.LocalUrl = order.Url;
                        order.Content.Type = FileContentType.LocalUrl;
                        orders.Add(order);
                    }

                    return orders;
                }    
            }
            catch (Exception)
            {                
                       
            }
            return null;
        }

        /// <summary>
        /// Rebuilds FileStatistics from disk two levels deep, each subfolder of MainFolder and the
        /// files in it, recording size and UTC creation time. It clears the dictionary first, so an
        /// exception leaves only the entries gathered so far. A missing MainFolder gives an empty
        /// result. It returns the same instance held by the property, not a copy.
        /// </summary>
        public Dictionary<string, FileStatistic> LoadFileStatistics()
        {
            try
            {
                FileStatistics.Clear();
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isf.DirectoryExists(MainFolder))
                    {
                        string[] folders = isf.GetDirectoryNames(MainFolder + "\\" + "*");
                        foreach (string folder in folders)
                        {
                            string folders1 = MainFolder + "\\" + folder + "\\*.*";
                            string[] files = isf.GetFileNames(folders1);

                            foreach (string f in files)
                            {
                                FileStatistic fstat = new FileStatistic();
                                fstat.FileName = f;
                                fstat.Folder = folder;
                                fstat.CreationTimestamp = isf.GetCreationTime(MainFolder + "\\" + folder + "\\" + f).UtcDateTime;

                                // The file is opened only to read its Length.
                                using (var isof = isf.OpenFile(MainFolder + "\\" + folder + "\\" + f, FileMode.Open))
                                {
                                    fstat.FileSizeBytes = isof.Length;
                                    isof.Close();
                                }

                                // Add throws on a repeated key, which ends the scan through the
                                // catch below with partial results.
                                FileStatistics.Add(fstat.Key, fstat);
                            }
                        }    
                    }                
                }
            }
            catch (Exception)
            {
               
            }
            return this.FileStatistics;
        }

        /// <summary>
        /// Walks the same folder layout and deletes each file whose folder@name key is in the given
        /// dictionary, removing that entry from the caller's dictionary as it goes. Entries left
        /// afterwards were not found on disk, or were not reached because an error stopped the
        /// walk. Cached orders in LoadedFileOrders are not touched.
        /// </summary>
        public void DeleteFiles(Dictionary<string, FileStatistic> files_to_delete)
        {
            try
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isf.DirectoryExists(MainFolder))
                    {
                        string[] folders = isf.GetDirectoryNames(MainFolder + "\\" + "*");
                        foreach (string folder in folders)
                        {
                            string folders1 = MainFolder + "\\" + folder + "\\*.*";
                            string[] files = isf.GetFileNames(folders1);

                            foreach (string f in files)
                            {
                                string key = string.Format("{0}@{1}", folder, f);
                                if (files_to_delete.ContainsKey(key))
                                {
                                    files_to_delete.Remove(key);
                                    isf.DeleteFile(MainFolder + "\\" + folder + "\\" + f);
                                }
                            }
                        }    
                    }
                }   
            }
            catch (Exception)
            {
                   
            }
        }

        /// <summary>
        /// Once the usage list reaches keep_limit, evicts least recently used keys from its tail
        /// until fewer than keep_limit - MaxCountThreshold remain; with 10, 5 and a count of 10 it
        /// removes 6 and keeps 4. The Count &gt; 0 guard ends the loop when that difference is 0 or
        /// less, where the second condition is always true.
        /// </summary>
        public void CleanUp(int keep_limit)
        {
            //Check if cleanup is needed
            if (LoadedFileOrdersUsage.Count >= keep_limit)
            {   
                lock (LoadedFileOrders)
                {
                    while (LoadedFileOrdersUsage.Count > 0 &&  LoadedFileOrdersUsage.Count >= keep_limit - MaxCountThreshold)
                    {
                        string key = LoadedFileOrdersUsage.Last.Value;
                        LoadedFileOrders.Remove(key);
                        LoadedFileOrdersUsage.RemoveLast();
                    }
                }
            }            
        }
        #endregion

        /// <summary>
        /// Each loader's index in this list equals its ID.
        /// </summary>
        public List<FileLoader> Loaders { get; set; }

        /// <summary>
        /// Swaps the delegate with Interlocked.CompareExchange and retries whenever another thread
        /// changed dp in between, so concurrent subscribe and unsubscribe calls never lose a
        /// handler.
        /// </summary>
        public event EventHandler<EventArgs> ReadyForUsage
        {
            add
            {
                EventHandler<EventArgs> handler = dp;
                EventHandler<EventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref dp, handler3, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                EventHandler<EventArgs> handler = dp;
                EventHandler<EventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<EventArgs> handler3 = (EventHandler<EventArgs>)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref dp, handler3, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Queues the raise on the UI dispatcher and returns at once; dp is read only when the
        /// queued action runs, so handlers added in the meantime are called too.
        /// </summary>
        public void SendReadyForUsageEvent()
        {
            Deployment.Current.Dispatcher.BeginInvoke(
                        () =>
                        {
                            if (dp != null)
                            {
                                dp(this, new EventArgs());
                            }
                        }
                    );
        }

        /// <summary>
        /// Handles a loader's completion by finding it through e.LoaderID as an index into Loaders,
        /// releasing it and giving it the first waiting order. If Start refuses that order, it
        /// stays in the wait list. ReadyForUsage is raised after every completion. The finished
        /// order is not put into LoadedFileOrders here. Exceptions are swallowed.
        /// </summary>
        private void ml_LoadDone(object sender, FileLoadDoneEventArgs e)
        {
            try
            {
                FileOrder fo = Loaders[e.LoaderID].File;
                string key = fo.Key;

                System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Start();
                LoadDoneCounter += 1;
        
                //If we have files to download
                lock (WaitListFileOrders)
                {
                    if (WaitListFileOrders.Count > 0)
                    {
                        FileOrder ml_file = null;

                        // Takes whichever value enumerates first; Dictionary enumeration order is
                        // not defined, so waiting orders are not served in insertion order.
                        foreach (FileOrder f in WaitListFileOrders.Values)
                        {
                            ml_file = f;
                            break;
                        }

                        // Release must come before Start so the loader can accept a new order.
                        Loaders[e.LoaderID].Release();
                        if (Loaders[e.LoaderID].Start(ml_file) == true)
                        {
                            WaitListFileOrders.Remove(ml_file.Key);                        
                        }                    
                    }
                    else
                    {
                        Loaders[e.LoaderID].Release();                        
                    }
                }
                stopWatch.Stop();
                SendReadyForUsageEvent();
            }
            catch (Exception)
            {
               
            }            
        }
           

        #region private members

        /// <summary>
        /// Same folder@filename format that DeleteFiles builds for its keys.
        /// </summary>
        protected string GetHashKey(string folder, string filename)
        {
            return string.Format("{0}@{1}", folder, filename);
        }

        /// <summary>
        /// Backing delegate for ReadyForUsage, replaced as a whole by the event accessors.
        /// </summary>
        private EventHandler<EventArgs> dp;
        protected long mAccessCounter;
        /// <summary>
        /// Store opened lazily by LoadFromFile and reused afterwards.
        /// </summary>
        protected IsolatedStorageFile mISF;

        #endregion
    }
}
