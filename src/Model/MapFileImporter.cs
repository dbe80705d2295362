/*
 * Registers a map file that already lies in isolated storage as an imported map. ImportFile opens
 * the file and picks an importer by extension; ImportGEMF reads the GEMF header and derives the
 * zoom range, tile count and bounding box from its tile ranges, while ImportVMAP records fixed
 * zoom limits without reading the file. Both build a MapTileCollector, replace any earlier entry
 * of the same name in App.ImportedMaps, refresh its tile source info from App.MapSources and save
 * the list. Failures are written to the debug output and returned as false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Windows.Controls;
using MyTrax.Model.MapPresentation;
using MyTrax.Model.GEMF;

namespace MyTrax.Model
{
    public class MapFileImporter
    {
        public MapFileImporter()
        {
        }

        /// <summary>
        /// The file is opened at path + "\\" + local_file. The extension test ignores letter case:
        /// ".gemf" goes to the GEMF import, ".vmap" and ".map" to ImportVMAP, and any other name
        /// returns false. The stream is disposed once the chosen import returns.
        /// </summary>
        public bool ImportFile(string path, string local_file)
        {
            try
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(path + "\\" + local_file, FileMode.Open, isf))
                {
                    if (local_file.ToUpper().EndsWith(".GEMF"))
                        return ImportGEMF(local_file, isfs);
                    if(local_file.ToUpper().EndsWith(".VMAP") || local_file.ToUpper().EndsWith(".MAP"))
                        return ImportVMAP(local_file, isfs);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(this.GetType().Name + ": " + MethodBase.GetCurrentMethod().Name + "() : Exception caught --> " + ex.Message);
            }
            return false;
        }

        protected bool ImportGEMF(string local_file, IsolatedStorageFileStream isfs)
        {
            try
            {
                Reader gemf_reader = new Reader();
                gemf_reader.ReadStream = isfs;
                gemf_reader.ReadHeader(isfs);

                // z starts above any zoom in the ranges and falls to the lowest one; zt starts at
                // 0 and rises to the highest. With no ranges at all the entry is stored with Zoom
                // 100 and ZoomTo 0.
                int z = 100;
                int zt = 0;
                long tc = 0;
                long file_size = isfs.Length;
                MyTrax.Model.MapPresentation.MapProjection mp = new MapPresentation.MapProjection();

                MapTileCollector mtc = new MapTileCollector();
                foreach (MyTrax.Model.GEMF.Range r in gemf_reader.Ranges)
                {
                    if ((long)r.Zoom < z)
                    {
                        z = (int)r.Zoom;
                    }
                    // The bounding box comes from the highest zoom's ranges only. If several ranges
                    // share that zoom, the box covers them all. Tile YMax gives the southern
                    // edge, because tile Y grows southward.
                    if ((long)r.Zoom > zt)
                    {
                        zt = (int)r.Zoom;

                        PointD pos_min = mp.TileToWorldPosD(r.XMin, r.YMax, (int)r.Zoom);
                        mtc.BoundingBox.LatMin = pos_min.Latitude;
                        mtc.BoundingBox.LonMin = pos_min.Longitude;
                        PointD pos_max = mp.TileToWorldPosD(r.XMax, r.YMin, (int)r.Zoom);
                        mtc.BoundingBox.LatMax = pos_max.Latitude;
                        mtc.BoundingBox.LonMax = pos_max.Longitude;
                    }
                    else if ((long)r.Zoom == zt)
                    {
                        PointD pos_min = mp.TileToWorldPosD(r.XMin, r.YMax, (int)r.Zoom);
                        mtc.BoundingBox.LatMin = Math.Min(mtc.BoundingBox.LatMin, pos_min.Latitude);
                        mtc.BoundingBox.LonMin = Math.Min(mtc.BoundingBox.LonMin, pos_min.Longitude);
                        PointD pos_max = mp.TileToWorldPosD(r.XMax, r.YMin, (int)r.Zoom);
                        mtc.BoundingBox.LatMax = Math.Max(mtc.BoundingBox.LatMax, pos_max.Latitude);
                        mtc.BoundingBox.LonMax = Math.Max(mtc.BoundingBox.LonMax, pos_max.Longitude);
                    }
                    // The tile count adds the inclusive tile rectangle of every range at every
                    // zoom. Example: X 10 to 12 and Y 5 to 6 add 3 × 2 = 6 tiles.
                    tc += (r.XMax - r.XMin + 1) * (r.YMax - r.YMin + 1);
                }

                mtc.Name = local_file;
                mtc.MapCode = "GEMF";
                mtc.MapName = local_file;
                mtc.Zoom = z;
                mtc.ZoomTo = zt;
                mtc.TilesCount = (int)tc;
                mtc.FileSizeBytes = isfs.Length;

                // Removing by name before adding lets a re-import of the same file replace its
                // entry instead of adding a second one.
                if (App.ImportedMaps.GetByName(local_file) != null)
                    App.ImportedMaps.Remove(App.ImportedMaps.GetByName(local_file));
                App.ImportedMaps.Add(mtc);
                App.ImportedMaps.SetTileSourceInfos(App.MapSources);
                // The imported map list is written to storage after every successful import.
                App.ImportedMaps.Save();
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("MapTileCollector: ProcessImportZip caught exception --> " + ex.Message);
            }
            return false;
        }

        protected bool ImportVMAP(string local_file, IsolatedStorageFileStream isfs)
        {
            try
            {
                MapTileCollector mtc = new MapTileCollector();
                mtc.Name = local_file;
                mtc.MapCode = "VMAP";
                mtc.MapName = local_file;
                // Vector maps get fixed zoom limits of 9 through 20 and a tile count of 0, since
                // the file contents are not read here.
                mtc.Zoom = 9;
                mtc.ZoomTo = 20;
                mtc.TilesCount = 0;
                mtc.FileSizeBytes = isfs.Length;

                if (App.ImportedMaps.GetByName(local_file) != null)
                    App.ImportedMaps.Remove(App.ImportedMaps.GetByName(local_file));
                App.ImportedMaps.Add(mtc);
                App.ImportedMaps.SetTileSourceInfos(App.MapSources);
                App.ImportedMaps.Save();
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("MapTileCollector: ProcessImportZip caught exception --> " + ex.Message);
            }
            return false;
        }
    }
}
