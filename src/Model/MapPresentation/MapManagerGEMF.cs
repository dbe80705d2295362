/*
 * Serves map tiles from a single GEMF package file through one shared Reader; its Load never uses
 * the base class network path or wait list. A Source.UrlPattern starting with "SD:" names a
 * package on the first external storage device, which is opened asynchronously. Any other value
 * names a package in isolated storage under "map\". Load initializes the matching source on first
 * use, then asks the reader for each tile and remembers misses in a capped list. Once a header is
 * read, the zoom limits are copied to Source and ReadyForUsage is raised; Close drops the reader
 * so the next Load initializes again.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;
using MyTrax.Model;
using System.Diagnostics;
using MyTrax.Model.GEMF;
using System.Xml.Linq;
using WindowsPhoneBugFix;
using Microsoft.Phone.Storage;
using System.Collections.Generic;

namespace MyTrax.Model.MapPresentation
{
    public class MapManagerGEMF : MapManager
    {
        /// <summary>
        /// Shared by both sources. Once set, it also keeps InitializeSDReader from starting a
        /// second async open.
        /// </summary>
        private MyTrax.Model.GEMF.Reader mReader;
        private IsolatedStorageFileStream mFileStream;

        // External SD card
        private ExternalStorageDevice mESD = null;
        private ExternalStorageFile mESF = null;
        private ExternalStorageFileWrapper mSDFileStream;

        /// <summary>
        /// Folder on the external device that holds the package file; defaults to "map".
        /// </summary>
        public string SDPath { get; set; }

        public MapManagerGEMF() : base()
        {
            // Starting false makes the first Load call Initialize.
            IsInitialized = false;
            SDPath = "map";
         }

        /// <summary>
        /// Unlike the base version, this ignores IsActive, rejects zoom 0 or below, and treats any
        /// key in LocalNotExist as missing until it is pruned or cleared. While the SD package is
        /// still opening, Load returns without marking the tile, so it can be requested again after
        /// ReadyForUsage.
        /// </summary>
        public override void Load(int zoom, int x, int y)
        {
            if (x < 0 || y < 0 || zoom <=0)
            {
                return;
            }

            string hashMB = GetHashKey(zoom, x, y);

            // No reload if already downloaded ...
            if (LoadedMapBitmaps.ContainsKey(hashMB))
            {
                return;
            }

            // No reload if image is known to be missing as a file ...
            if (LocalNotExist.Contains(hashMB))
            {
                return;
            }

            CleanUp(MaxCountLoaded);

            MapBitmap mb = new MapBitmap();

            mb.Map.Zoom = zoom;
            mb.Map.X = x;
            mb.Map.Y = y;

            if (IsInitialized == false)
            {
                // The package name comes from Source.UrlPattern, not from Source.Folder.
                Initialize(mb, Source.UrlPattern);
            }

            if (IsInitialized)
            {
                if (LoadFromFile(mb, Source.UrlPattern))
                {
                    // Available as a file => Add the image to the data path
                    lock (LoadedMapBitmaps)
                    {
                        LoadedMapBitmaps.Add(hashMB, mb);
                        LoadedMapBitmapsUsage.AddFirst(hashMB);
                        LoadDoneCounter++;
                    }
                }
                else
                {
                    // Mark the image as not available as a file ..
                    if (LocalNotExist.Count > 5000)
                    {
                        LocalNotExist.RemoveRange(0, 1000);
                    }
                    LocalNotExist.Add(hashMB);
                }
            }
        }

        // Initializes readers etc.
        public void Initialize(MapBitmap bitmap, string file)
        {
            // For an "SD:" name, IsInitialized stays false until LoadFromSDAsync finishes.
            // Internal packages are marked ready at once and opened lazily by LoadFromInternal.
            if (file.ToUpper().StartsWith("SD:"))
            {
                InitializeSDReader(bitmap, file);
            }
            else
            {
                // Internal file don't need any initialization ...
                IsInitialized = true;
            }
        }

        // Loads a tile image from its default source
        protected override bool LoadFromFile(MapBitmap bitmap, string file)
        {
            if (file.ToUpper().StartsWith("SD:"))
            {
                return LoadFromSD(bitmap, file);
            }
            else
            {
                return LoadFromInternal(bitmap, file);
            }
        }

        protected bool LoadFromInternal(MapBitmap bitmap, string file)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Set even if opening the package fails later, so Load calls Initialize again for
            // internal files only after Close.
            IsInitialized = true;
            try
            {
                // The package is opened once, and later calls reuse mReader and its stream. If the
                // file does not exist, mReader is still kept, so later calls do not retry the
                // open.
                if (mReader == null)
                {
                    try
                    {
                        mReader = new Reader();
                        if (mISF == null)
                        {
                            mISF = IsolatedStorageFile.GetUserStoreForApplication();
                        }
                        // Here the file is really relativ addressed
                        string gemf_file = @"map\" + file; 
                        if (mISF.FileExists(gemf_file))
                        {
                            mFileStream = new IsolatedStorageFileStream(gemf_file, FileMode.Open, mISF);
                            mReader.ReadStream = mFileStream;
                            mReader.ReadHeader(mFileStream);

                            Source.MaxZoom = mReader.GetMaxZoom();
                            Source.MinZoom = mReader.GetMinZoom();

                            // Raised after the header and zoom limits are in place, so listeners
                            // can already query the package.
                            SendReadyForUsageEvent();
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Error reading map file. " + e.Message);
                    }
                }
                // A false result here gives false to Load, which adds the key to LocalNotExist.
                if (mReader.GetMapTile((uint)bitmap.Map.Zoom, (uint)bitmap.Map.X, (uint)bitmap.Map.Y))
                {
                    // Load from Stream ...
                    MemoryStream ThumbnailStream = new MemoryStream(mReader.ImageByteArray);
                    // The stream is cut to ImageLength so the decoder reads only this tile's bytes
                    // from ImageByteArray.
                    ThumbnailStream.SetLength(mReader.ImageLength);
                    BitmapImage bmpi = new BitmapImage();
                    bmpi.CreateOptions = BitmapCreateOptions.None;
                    bmpi.SetSource(ThumbnailStream);
                    bitmap.Bitmap = new WriteableBitmap(bmpi);
                    bmpi.UriSource = null;
                    sw.Stop();
                    return true;
                }
            }
            catch (Exception)
            {
                // It is ok if the tile is not in the data - may holes
                // Thats ok!
            }
            return false;
        }

        // Initializes the SD Card reader
        protected void InitializeSDReader(MapBitmap bitmap, string file)
        {
            // Only the first call starts the async open; while it runs, later calls see mReader
            // set and return.
            if (mReader == null)
            {
                mReader = new Reader();
                LoadFromSDAsync(bitmap, file);
            }
        }
   
        /// <summary>
        /// Returns false while IsInitialized is false, so nothing is read before the async open has
        /// loaded the header.
        /// </summary>
        protected bool LoadFromSD(MapBitmap bitmap, string file)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                if (IsInitialized && mReader.GetMapTile((uint)bitmap.Map.Zoom, (uint)bitmap.Map.X, (uint)bitmap.Map.Y))
                {
                    // Load from Stream ...
                    MemoryStream ThumbnailStream = new MemoryStream(mReader.ImageByteArray);
                    ThumbnailStream.SetLength(mReader.ImageLength);
                    BitmapImage bmpi = new BitmapImage();
                    bmpi.CreateOptions = BitmapCreateOptions.None;
                    bmpi.SetSource(ThumbnailStream);
                    bitmap.Bitmap = new WriteableBitmap(bmpi);
                    bmpi.UriSource = null;
                    sw.Stop();

                    return true;
                }
            }
            catch (Exception)
            {
                // It is ok if the tile is not in the package - may holes
                // => Thats ok!
            }
            return false;
        }

        /// <summary>
        /// Callers cannot await this method. Errors are shown in a message box and leave
        /// IsInitialized false.
        /// </summary>
        protected async void LoadFromSDAsync(MapBitmap bitmap, string file)
        {

            try
            {
                mESD = null;
                IEnumerable<ExternalStorageDevice> storageDevices = await ExternalStorage.GetExternalStorageDevicesAsync();

                foreach (ExternalStorageDevice sde in storageDevices)
                {
                    // Only the first device reported is used.
                    mESD = sde;
                    break;
                }
                if (mESD != null)
                {
                    // Strips the three-character prefix: "SD:world.gemf" becomes "world.gemf",
                    // which is opened as "map\world.gemf" with the default SDPath.
                    file = file.Substring(3, file.Length - 3);

                    mESF = await mESD.GetFileAsync(SDPath + @"\" + file);
                    if (mESF != null)
                    {
                        Stream stream = await mESF.OpenForReadAsync();
                        mSDFileStream = new ExternalStorageFileWrapper(stream);

                        // Create the reader
                        mReader.ReadStream = mSDFileStream;
                        // Read the GEMF header from the SD-Card
                        mReader.ReadHeader(mSDFileStream);

                        Source.MaxZoom = mReader.GetMaxZoom();
                        Source.MinZoom = mReader.GetMinZoom();
                        // Set after the header and zoom limits are read, because LoadFromSD starts
                        // reading tiles as soon as this is true.
                        IsInitialized = true;
                        SendReadyForUsageEvent();
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error reading map file from SD. " +
                                e.Message);
            }
        }

        /// <summary>
        /// Resets only when a stream is open. Setting IsInitialized to false makes the next Load
        /// run Initialize and reopen the package.
        /// </summary>
        public override void Close()
        {
            if (mReader != null)
                if (mReader.ReadStream != null)
                {
                    mReader.ReadStream.Close();
                    mReader.ReadStream.Dispose();
                    mReader.ReadStream = null;
                    mReader = null;
                    IsInitialized = false;
                }
        }

        /// <summary>
        /// Needs an open reader. Picks the middle zoom by integer division and the center of the
        /// first range at that zoom: zooms 5 to 12 give zoom 8, and an X range of 100..140 gives X
        /// 120. With no range at that zoom, X and Y keep their Map defaults.
        /// </summary>
        public override Map GetCenterTileOfMapPackage()
        {
            Map m = new Map();
            m.Zoom = (mReader.GetMaxZoom() + mReader.GetMinZoom()) / 2;
            List<MyTrax.Model.GEMF.Range> r = mReader.RangesByZoomIndex[m.Zoom];
            if (r.Count > 0)
            {
                m.X = (int)(r[0].XMin + r[0].XMax) / 2;
                m.Y = (int)(r[0].YMin + r[0].YMax) / 2;
            }
            return m;
        }

        /// <summary>
        /// A zoom above 20, or any exception such as no open reader or no ranges for that zoom,
        /// returns false. Otherwise the result is true if any range at that zoom contains the tile.
        /// </summary>
        public override bool IsMapTileInRange(int zoom, int x, int y)
        {
            try
            {
                if (zoom <= 20)
                {
                    List<MyTrax.Model.GEMF.Range> r = mReader.RangesByZoomIndex[zoom];
                    foreach (MyTrax.Model.GEMF.Range rm in r)
                    {
                        if (rm.IsInRange((uint)zoom, (uint)x, (uint)y))
                            return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

    }
}
