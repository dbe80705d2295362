/*
 * Gathers descriptive details about a stored map file and exposes them as name/value rows for a
 * details page. Analyse resolves the path, prefixing map\ unless the file is on the SD card, and
 * records the size from isolated storage. By extension it then dispatches to AnalyseGEMF, which
 * reads the header from the already opened stream, or to AnalyseMapsforge, which opens the file
 * itself through its own reader. Both append rows through AddDetailInfo into InfoItems, which is
 * never cleared, so each Analyse call on the same instance adds to the rows already there.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows.Navigation;
using System.IO;
using System.ServiceModel;
using System.Collections.ObjectModel;
using System.Windows;
using MyTrax.Model.MapVector;
using MyTrax.Model.GEMF;
using System.Net.NetworkInformation;
using Microsoft.Phone.Storage;
using System.Windows.Threading;
using Newtonsoft.Json;

namespace MyTrax.Model.MapFile
{    
    public class MapFileInfo
    {   
        public MapFileInfo() 
        {             
            FileSizeBytes = 0;
            FileName = string.Empty;
            MapFileType = MyTrax.Model.MapFile.MapFileType.Unknown;
            IsSDCard = false;
            MapCode = string.Empty;
            InfoItems = new ObservableCollection<MapFileInfoItem>();            
        }

        /// <summary>
        /// Public field rather than a property; as an ObservableCollection it raises a change
        /// notification for every row AddDetailInfo appends.
        /// </summary>
        public ObservableCollection<MapFileInfoItem> InfoItems;

        /// <summary>
        /// Stays 0 unless Analyse finds the file in isolated storage and opens it.
        /// </summary>
        protected long FileSizeBytes { get; set; }

        public string FileName { get; set; }

        public MapFileType MapFileType { get; set; }

        public bool IsSDCard { get; set; }

        public string MapCode { get; set; }

        /// <summary>
        /// Converts bytes to mebibytes with two decimals; e.g. 1572864 bytes gives 1572864 / 1024 /
        /// 1024 = 1.5, shown as "1.50 MB".
        /// </summary>
        public string FileSizeMB { get { return string.Format("{0:0.00 MB}", FileSizeBytes / 1024.0 / 1024.0); } }

        public void Analyse(string mapcode,string filename, bool is_sdcard)
        {          
            MapCode = mapcode;
            // Files on the SD card keep the name as given; others are looked up under the map
            // folder, e.g. "alps.gemf" becomes map\alps.gemf.
            FileName = is_sdcard ? filename : @"map\" + filename;
            IsSDCard = is_sdcard;

            IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
            // The size and the GEMF header come only from isolated storage; if the file is not
            // there, the size stays 0 and no GEMF rows are added.
            if (isf.FileExists(FileName))
            {
                try
                {
                    IsolatedStorageFileStream stream = new IsolatedStorageFileStream(FileName, FileMode.Open, isf);
                    if (stream != null)
                    {
                        FileSizeBytes = stream.Length;

                        // The extension test uses the name as passed, not the prefixed path, and
                        // ignores case through ToUpper.
                        if (filename.ToUpper().EndsWith(".GEMF"))
                        {
                            MapFileType = MapFileType.GEMF;
                            // AnalyseGEMF reads from the stream just opened, so it starts at the
                            // beginning; the stream is closed only after it returns.
                            AnalyseGEMF(stream);
                        }

                        stream.Close();
                    }
                }
                catch (Exception)
                {
                    // Any failure while opening or reading shows an error and returns before the
                    // Mapsforge check.
                    MessageBox.Show(AppResources.String_Error_reading_file);
                    return;
                }
            }

            // This check runs whether or not the file was found above, because AnalyseMapsforge
            // opens FileName through its own reader.
            if (filename.ToUpper().EndsWith(".VMAP") || filename.ToUpper().EndsWith(".MAP"))
            {                
                MapFileType = MapFileType.Mapsforge;                
                AnalyseMapsforge();
            }
        }

        public void AnalyseMapsforge()
        {            
            MapVectorFile vmap = new MapVectorFile();
            vmap.FileName = this.FileName;
            MapVectorFileReader sr = new MapVectorFileReader();
            // Rows are added only when the reader loads the file, in this order: header fields,
            // six rows per zoom level, POI tags, way tags.
            if (sr.Load(vmap))
            {
                AddDetailInfo("Comment", vmap.MetaData.Comment);
                AddDetailInfo("CreatedBy", vmap.MetaData.CreatedBy);
                AddDetailInfo("DateOfCreation", vmap.MetaData.DateOfCreation.ToShortDateString());
                AddDetailInfo("Version", vmap.MetaData.FileVersion.ToString());
                AddDetailInfo("Flags", vmap.MetaData.Flags.ToString());
                AddDetailInfo("HeaderSize", vmap.MetaData.HeaderSize.ToString());
                AddDetailInfo("Language", vmap.MetaData.Language);
                AddDetailInfo("MagicByte", vmap.MetaData.MagicByte);
                AddDetailInfo("MinLon", vmap.MetaData.BoundingBox.LonMin.ToString());
                AddDetailInfo("MinLat", vmap.MetaData.BoundingBox.LatMin.ToString());
                AddDetailInfo("MaxLon", vmap.MetaData.BoundingBox.LonMax.ToString());
                AddDetailInfo("MaxLat", vmap.MetaData.BoundingBox.LatMax.ToString());
                AddDetailInfo("POITagsCount", vmap.MetaData.POITags.Count.ToString());
                AddDetailInfo("Projection", vmap.MetaData.Projection);
                AddDetailInfo("TileSize", vmap.MetaData.TileSize.ToString());
                AddDetailInfo("WayTagsCount", vmap.MetaData.WayTags.Count.ToString());
                AddDetailInfo("ZoomLevelCount", vmap.MetaData.ZoomLevelCount.ToString());

                // One sub-file is read per zoom level, indexed 0 to ZoomLevelCount - 1, so a label
                // like BaseZoomLevel[0] matches the sub-file position.
                for (int i = 0; i < vmap.MetaData.ZoomLevelCount; i++)
                {
                    MyTrax.Model.MapVector.Types.SubFile subfile = vmap.SubFiles[i];
                    AddDetailInfo(string.Format("BaseZoomLevel[{0}]", i), subfile.BaseZoomLevel.ToString());
                    AddDetailInfo(string.Format("MinimalZoomLevel[{0}]", i), subfile.MinimalZoomLevel.ToString());
                    AddDetailInfo(string.Format("MaximalZoomLevel[{0}]", i), subfile.MaximalZoomLevel.ToString());
                    AddDetailInfo(string.Format("SubFileStartPosition[{0}]", i), subfile.SubFileStartPosition.ToString());
                    AddDetailInfo(string.Format("SubFileSize[{0}]", i), subfile.SubFileSize.ToString());
                    AddDetailInfo(string.Format("IndexStartAddress[{0}]", i), subfile.IndexStartAddress.ToString());
                }

                for (int i = 0; i < vmap.MetaData.POITags.Count; i++)
                {
                    AddDetailInfo(string.Format("POITag[{0}]", i), vmap.MetaData.POITags[i]);
                }

                for (int i = 0; i < vmap.MetaData.WayTags.Count; i++)
                {
                    AddDetailInfo(string.Format("WayTag[{0}]", i), vmap.MetaData.WayTags[i]);
                }

                sr.Close();
            }
            else
            {
                MessageBox.Show(AppResources.String_Unknown_file_format);
            }
        }

        public void AnalyseGEMF(Stream in_stream)
        {
            Reader gemfReader = new Reader();
            // Only the header is read; tile data is not touched.
            gemfReader.ReadHeader(in_stream);

            AddDetailInfo("MinZoom", gemfReader.GetMinZoom().ToString());
            AddDetailInfo("MaxZoom", gemfReader.GetMaxZoom().ToString());

            AddDetailInfo("Ranges", gemfReader.Ranges.Count.ToString());

            // Each range adds six rows suffixed with its index, e.g. two ranges add twelve rows,
            // Zoom[0] through Offset[1].
            for(int i=0; i<gemfReader.Ranges.Count; i++)
            {
                MyTrax.Model.GEMF.Range r = gemfReader.Ranges[i];

                AddDetailInfo(string.Format("Zoom[{0}]", i), r.Zoom.ToString());
                AddDetailInfo(string.Format("XMin[{0}]", i), r.XMin.ToString());
                AddDetailInfo(string.Format("XMax[{0}]", i), r.XMax.ToString());
                AddDetailInfo(string.Format("YMin[{0}]", i), r.YMin.ToString());
                AddDetailInfo(string.Format("YMax[{0}]", i), r.YMax.ToString());
                AddDetailInfo(string.Format("Offset[{0}]", i), r.Offset.ToString());
            }
        }

        public void ShowInfoPage(NavigationService navigation)
        {
            // Navigates by a fixed relative URI with no query string, so this call passes nothing
            // about this instance to the page.
            navigation.Navigate(new Uri("/Pages/PageMapFileInfo.xaml", UriKind.Relative));
        }

        protected void AddDetailInfo(string name, string value)
        {
            MapFileInfoItem info = new MapFileInfoItem();
            info.Name = name;
            info.Value = value;            
            InfoItems.Add(info);
        }
    }
}
