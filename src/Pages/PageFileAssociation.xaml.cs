/*
 * Handles a file that another app hands over by token. Loaded reads the token from the navigation
 * query, asks the shared storage manager for the file name, and picks an importer by extension.
 * Each importer copies the shared file into a folder of the app's local storage, replacing any
 * file of the same name, and then opens it from isolated storage under that folder's relative
 * path. GPX files become tracks, or a listed local file when they hold no tracks; GEMF tile
 * archives are scanned to register an imported map; VMAP and MAP files go to a separate importer.
 * Every path ends by navigating back, including errors when the back stack allows it.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System;
using MyTrax.Model;
using MyTrax.Model.MapPresentation;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using System.Windows.Resources;
using Windows.Storage;
using Windows.Phone.Storage.SharedAccess;
using MyTrax.Model.GPX;

namespace MyTrax.Pages
{
    public partial class PageFileAssociation : PhoneApplicationPage
    {
        /// <summary>
        /// Share token taken from the 'fileToken' query value; the importers pass it to
        /// CopySharedFileAsync to fetch the file's contents.
        /// </summary>
        protected string mFileID;
        /// <summary>
        /// File name that the shared storage manager reports for the token. It picks the importer
        /// and is reused as the local file name and as the key for the GPX file list and the
        /// imported maps.
        /// </summary>
        protected string mFileName;

        public PageFileAssociation()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {            
            // Clears the three status labels before any lookup, so no text from an earlier visit
            // remains shown.
            this.Token.Text = String.Empty;
            this.FilePath.Text = String.Empty;
            this.Progress.Text = String.Empty;
            
            if (NavigationContext.QueryString.ContainsKey("fileToken"))
            {
                mFileID = Convert.ToString(NavigationContext.QueryString["fileToken"]);
            }

            mFileName = SharedStorageAccessManager.GetSharedFileName(mFileID);

            this.Token.Text = mFileID;
            this.FilePath.Text = mFileName;

            // Extensions are compared after upper-casing, so 'track.gpx' and 'TRACK.GPX' both
            // reach the GPX import; any other extension returns straight to the previous page.
            if (mFileName.ToUpper().EndsWith(".GPX"))
            {                
                ImportGPXFile();
            }
            else if (mFileName.ToUpper().EndsWith(".GEMF"))
            {                
                ImportGEMFFile();
            }
            else if ( (mFileName.ToUpper().EndsWith(".VMAP")) || (mFileName.ToUpper().EndsWith(".MAP")))
            {                
                ImportVMAPFile();
            }
            else
            {
                this.NavigationService.GoBack();
            }            
        }
              

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {

        }
        

        /// <summary>
        /// Tracks found in the file go to the tracking manager. Otherwise the file stays in the
        /// 'gpx' folder and is recorded in the local file list, and only that case shows a success
        /// message. In both cases the download counter rises by one.
        /// </summary>
        protected async void ImportGPXFile()
        {
            try
            {
                Progress.Text = AppResources.String_Import_GPX;

                StorageFolder downloadFolder =  await ApplicationData.Current.LocalFolder.CreateFolderAsync("gpx", CreationCollisionOption.OpenIfExists);

                IStorageFolder storageFolder = downloadFolder;
                IStorageFile storageFile = await SharedStorageAccessManager.CopySharedFileAsync(storageFolder, mFileName, NameCollisionOption.ReplaceExisting, mFileID);

                // The copy lands in the local folder's 'gpx' subfolder, which isolated storage
                // reaches by the relative path 'gpx\<name>'.
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                using (var isoFileStream = new System.IO.IsolatedStorage.IsolatedStorageFileStream("gpx\\" + this.mFileName, System.IO.FileMode.Open, store))
                {
                    MyTrax.Model.GPX.GPXReader gpx = new MyTrax.Model.GPX.GPXReader(App.WayPointTypes);
                    // Gives the reader an empty track list to fill, so the Count test below sees
                    // only tracks from this file.
                    gpx.Tracks = new Model.Track.Tracks();
                    gpx.LoadFromStream(isoFileStream);
                    if (gpx.Tracks.Count > 0)
                    {
                        App.TrackingManager.ImportTrack(gpx, true);
                        App.DownloadCounter++;
                    }
                    else
                    {
                        Model.Dropbox.DropboxItem dbi = new Model.Dropbox.DropboxItem();
                        dbi.FileName = this.mFileName;
                        dbi.FileSize = GetFileSizeText(isoFileStream.Length);
                        dbi.IconFile = "/MyTrax;component/Images/appbar.file.gray.png";                        
                        dbi.IsDir = false;
                        dbi.DateTimeText = DateTime.Now.ToShortDateString();
                        // Any entry with the same file name is removed before the new one is
                        // added, so importing the same file again keeps one entry per name.
                        if (App.DropboxLocalFiles[dbi.FileName] != null)
                        {
                            App.DropboxLocalFiles.Remove(App.DropboxLocalFiles[dbi.FileName]);
                        }
                        App.DropboxLocalFiles.Add(dbi);
                        App.DropboxLocalFiles.Save("gpx_local_files.xml");
                        App.DownloadCounter++;
                        isoFileStream.Close();
                        MessageBox.Show(AppResources.String_Import_Success, AppResources.String_Success, MessageBoxButton.OK); 
                    }
                    NavigationService.GoBack();                    
                }
            }
            catch (Exception ex)
            {
                // Any failure in copying, reading or saving shows the exception text; going back
                // is guarded by CanGoBack because the back stack may be empty.
                MessageBox.Show(ex.Message);
                if (NavigationService.CanGoBack)
                    NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Registers a GEMF tile archive as an imported map. The header's ranges give the zoom span
        /// and the tile count, and a bounding box taken from the deepest zoom only.
        /// </summary>
        protected async void ImportGEMFFile()
        {
            try
            {
                Progress.Text = AppResources.String_Import_GEMF;
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Ensures the 'map' directory exists in isolated storage; the folder creation
                    // below opens the same directory if it already exists.
                    if (!store.DirectoryExists("map"))
                    {
                        store.CreateDirectory("map");
                    }

                    var downloadFolder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("map",CreationCollisionOption.OpenIfExists);
                    IStorageFolder storageFolder = downloadFolder;
                    IStorageFile storageFile = await SharedStorageAccessManager.CopySharedFileAsync(storageFolder, mFileName, NameCollisionOption.ReplaceExisting, mFileID);

                    string targetFilename = @"map\" + this.mFileName;
                    using (var isoFileStream = new IsolatedStorageFileStream(targetFilename, System.IO.FileMode.Open, store))
                    {
                        Model.GEMF.Reader reader = new Model.GEMF.Reader();                        
                        reader.ReadStream = isoFileStream;
                        reader.ReadHeader(isoFileStream);
                        // minZoom starts high so the first range lowers it. maxZoom starts at 0,
                        // and boxSet forces the first range to set the box even when that range is
                        // at zoom 0.
                        uint minZoom = 100;
                        uint maxZoom = 0;
                        uint tilesCount = 0;
                        bool boxSet = false;

                        long missing = isoFileStream.Length;

                        MapProjection proj = new MapProjection();
                        MapTileCollector collector = new MapTileCollector();
                        foreach (Model.GEMF.Range range in reader.Ranges)
                        {
                            if (range.Zoom < minZoom)
                            {
                                minZoom = range.Zoom;
                            }
                            // A range deeper than any seen so far resets the box to that range
                            // alone; a range at the same deepest zoom widens it. Example: ranges
                            // at zoom 5, 7, 7 set the box from the zoom 5 range, replace it with
                            // the first zoom 7 range, then widen it with the second; minZoom ends
                            // at 5 and maxZoom at 7.
                            if (range.Zoom > maxZoom || !boxSet)
                            {
                                maxZoom = range.Zoom;
                                boxSet = true;
                                PointD p;

                                // The (XMin, YMax) tile corner is stored as the minimum latitude
                                // and longitude, and the (XMax, YMin) corner as the maximum.
                                p = proj.TileToWorldPosD(range.XMin, range.YMax, (int)range.Zoom);                                
                                collector.BoundingBox.LatMin = p.Latitude;
                                collector.BoundingBox.LonMin = p.Longitude;

                                p = proj.TileToWorldPosD(range.XMax, range.YMin, (int)range.Zoom);                                
                                collector.BoundingBox.LatMax = p.Latitude;
                                collector.BoundingBox.LonMax = p.Longitude;
                            }
                            else if (range.Zoom == maxZoom)
                            {
                                PointD p = proj.TileToWorldPosD(range.XMin, range.YMax, (int)range.Zoom);
                                collector.BoundingBox.LatMin = Math.Min(collector.BoundingBox.LatMin, p.Latitude);
                                collector.BoundingBox.LonMin = Math.Min(collector.BoundingBox.LonMin, p.Longitude);

                                p = proj.TileToWorldPosD(range.XMax, range.YMin, (int)range.Zoom);
                                collector.BoundingBox.LatMax = Math.Max(collector.BoundingBox.LatMax, p.Latitude);
                                collector.BoundingBox.LonMax = Math.Max(collector.BoundingBox.LonMax, p.Longitude);
                            }
                            // Counts tiles over all ranges at every zoom, with inclusive bounds: X
                            // 10..12 and Y 5..6 add 3 × 2 = 6.
                            tilesCount += ((range.XMax - range.XMin + 1) * (range.YMax - range.YMin + 1));                            
                        }
                        collector.Name = this.mFileName;
                        collector.MapCode = "GEMF";
                        collector.MapName = this.mFileName;
                        collector.Zoom = (int)minZoom;
                        collector.ZoomTo = (int)maxZoom;
                        collector.TilesCount = (int)tilesCount;
                        collector.FileSizeBytes = isoFileStream.Length;

                        // An earlier import with the same file name is removed first, so the map
                        // list holds one entry per name.
                        if (App.ImportedMaps.GetByName(this.mFileName) != null)
                        {
                            App.ImportedMaps.Remove(App.ImportedMaps.GetByName(this.mFileName));
                        }

                        App.ImportedMaps.Add(collector);
                        App.ImportedMaps.SetTileSourceInfos(App.MapSources);
                        App.ImportedMaps.Save();
                        MessageBox.Show(AppResources.String_Import_Success, AppResources.String_Success, MessageBoxButton.OK);                        
                        NavigationService.GoBack();
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (NavigationService.CanGoBack)
                    NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Copies the file into 'map' in the same way as the GEMF import, then hands the folder and
        /// file name to MapFileImporter. Success is reported only when ImportFile returns true, but
        /// the page goes back in both cases.
        /// </summary>
        protected async void ImportVMAPFile()
        {
            try
            {
                Progress.Text = AppResources.String_Import_GEMF;
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {                    
                    string mapPath = "map";
                    if (!store.DirectoryExists(mapPath))
                    {
                        store.CreateDirectory(mapPath);
                    }

                    var downloadFolder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("map", CreationCollisionOption.OpenIfExists);
                    IStorageFolder storageFolder = downloadFolder;
                    IStorageFile storageFile = await SharedStorageAccessManager.CopySharedFileAsync(storageFolder, mFileName, NameCollisionOption.ReplaceExisting, mFileID);

                    MapFileImporter importer = new MapFileImporter();
                    if (importer.ImportFile(mapPath, this.mFileName))
                    {
                        MessageBox.Show(AppResources.String_Import_Success, AppResources.String_Success, MessageBoxButton.OK);
                    }

                    NavigationService.GoBack();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (NavigationService.CanGoBack)
                    NavigationService.GoBack();
            }            
        }
                 
        /// <summary>
        /// Formats a byte count with one decimal: megabytes from 1048576 bytes up, kilobytes below
        /// that. Example: 1572864 gives '1.5 MB' and 512000 gives '500.0 KB'; the decimal separator
        /// follows the current culture.
        /// </summary>
        protected string GetFileSizeText(long bytes)
        {
            if (bytes >= 1048576)
                return string.Format("{0:0.0} MB", ((double)(bytes / 1024.0) / 1024.0));
            else
                return string.Format("{0:0.0} KB", (double)(bytes / 1024.0));
        }
    }
}
