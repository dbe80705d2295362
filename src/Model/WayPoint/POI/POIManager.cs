/*
 * Fetches points of interest for the visible map area from a web service and keeps them as
 * POIWaypoint entries in this manager. The first Load runs a chain on one shared client: amenity
 * categories, then their tags, then each missing icon saved into isolated storage, one download at
 * a time. AmenitiesTagsLoading tracks the step, and the chain ends by searching the stored
 * bounding box. Searches and single-POI detail requests use their own clients, and their handlers
 * parse the XML reply and raise events. Each request is skipped while its client is busy.
 */
using System;
using System.Net;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Text;
using System.Device.Location;
using System.Globalization;


namespace MyTrax.Model.WayPoint.POI
{
    public class POIManager : MapWayPointManager
    {
        /// <summary>
        /// Maps a category id to whether it is included in searches. Only ids set to true go into
        /// the query, and an empty dictionary sends no category filter at all.
        /// </summary>
        public Dictionary<int, bool> EnabledCategories = new Dictionary<int, bool>();
        public int MaxResults { get; set; }
        public AmenityIndex AmenityIndex;
        public POIWaypoint CurrentPOI;

        protected System.Net.WebClient mWC;
        /// <summary>
        /// Shared by the category, tag and icon downloads, so the IsBusy checks on it keep those
        /// steps from overlapping.
        /// </summary>
        protected System.Net.WebClient mWC_Amenities;
        protected System.Net.WebClient mWC_Detail;
        /// <summary>
        /// Load starts a search only while this is 0, so no search runs in the middle of the
        /// amenity chain.
        /// </summary>
        protected int AmenitiesTagsLoading;
        /// <summary>
        /// Cursor into the enumeration order of AmenityIndex.Amenities. It lasts between calls so
        /// the icon chain can resume after each download.
        /// </summary>
        protected int AmenityIconIndex;
        /// <summary>
        /// A fixed culture, so numbers in the XML replies parse with a dot as the decimal separator
        /// whatever the device language.
        /// </summary>
        protected CultureInfo culEN = new CultureInfo("en-US");

        public event EventHandler<EventArgs> DetailUpdateDone;
        public event EventHandler<EventArgs> AmenitiesLoaded;
        /// <summary>
        /// Relative path of the icon being downloaded. LoadIcons sets it and the OpenRead handler
        /// writes to it, which relies on only one icon downloading at a time.
        /// </summary>
        protected string mLocalFile = string.Empty;

        public POIManager()
        {
            MaxResults = 20;
            IsEnabled = true;
            mWC = new System.Net.WebClient();
            mWC.DownloadStringCompleted += new System.Net.DownloadStringCompletedEventHandler(mWC_DownloadStringCompleted);

            mWC_Amenities = new System.Net.WebClient();
            mWC_Amenities.DownloadStringCompleted += new System.Net.DownloadStringCompletedEventHandler(mWC_Amenities_DownloadStringCompleted);
            mWC_Amenities.OpenReadCompleted += new OpenReadCompletedEventHandler(mWC_Amenities_OpenReadCompleted);

            mWC_Detail = new System.Net.WebClient();
            mWC_Detail.DownloadStringCompleted += new System.Net.DownloadStringCompletedEventHandler(mWC_Detail_DownloadStringCompleted);
        }

        /// <summary>
        /// Reflects only the search client, not the amenity or detail downloads.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return mWC.IsBusy;
            }
        }

        public override void Update(BoundingBox bb, bool force_update = false)
        {
            if (IsEnabled)
            {
                // A box equal to the stored one within a 0.001 tolerance is ignored unless
                // force_update is set.
                if (!BoundingBox.IsEqual(bb, 0.001) || force_update)
                {
                    Load(bb);
                }
            }
        }

        public void Load(BoundingBox bb)
        {
            // With no amenity index yet, the box is only remembered, and the chain's final step
            // searches it.
            if (this.AmenityIndex == null)
            {
                BoundingBox.Set(bb);
                LoadAmenities();
            }
            else
            {
                // While categories, tags or icons are loading, the request is dropped, and the
                // chain's own closing search covers it.
                if (AmenitiesTagsLoading == 0)
                {
                    Search(bb);
                }
            }
        }

        public void LoadAmenities()
        {
            try
            {
                // If this is skipped or throws, AmenityIndex stays null, so the next Load tries
                // again.
                if (NetworkInterface.GetIsNetworkAvailable() && !mWC_Amenities.IsBusy)
                {
                    string strWebURI;
                    strWebURI = "http://belteto.net/amenity.php?format=xml";
                    mWC_Amenities.DownloadStringAsync(new Uri(strWebURI));
                }
            }
            catch (Exception) { }
        }

        public void LoadTags()
        {
            try
            {
                // The reply comes back to the same handler, which treats it as tags because
                // AmenitiesTagsLoading is 1 by then.
                if (!mWC_Amenities.IsBusy)
                {
                    string strWebURI;
                    strWebURI = "http://belteto.net/amenity_tags.php?format=xml";
                    mWC_Amenities.DownloadStringAsync(new Uri(strWebURI));
                }
            }
            catch (Exception) { }

        }

        public void LoadIcons()
        {
            try
            {
                // Each call rescans from the start, using i to reach the cursor. An icon that is
                // rejected or already stored moves the cursor, and since i then matches it at the
                // next element, the same pass goes on.
                int i = 0;
                foreach (KeyValuePair<long, Amenity> kv in AmenityIndex.Amenities)
                {
                    if (i == AmenityIconIndex)
                    {
                        if (kv.Value.Icon.Length > 0 && IsIconInFolder(kv.Value.Icon))
                        {
                            mLocalFile = @"mapicons\" + kv.Value.Icon;
                            bool exist = false;
                            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                exist = isoStore.FileExists(mLocalFile);
                            }
                            AmenityIconIndex++;
                            // Starts one download and returns, and the OpenRead handler calls
                            // LoadIcons again. Example: with icons a, b, c where only b is
                            // missing, the first call passes a, starts b and returns; the second
                            // passes c, then searches.
                            if (!exist && !mWC_Amenities.IsBusy)
                            {
                                string strWebURI;
                                strWebURI = "http://belteto.net/mapicons/" + kv.Value.Icon;
                                mWC_Amenities.OpenReadAsync(new Uri(strWebURI));
                                return;
                            }
                        }
                        else
                        {
                            AmenityIconIndex++;
                        }
                    }
                    i++;
                }
                // Reached only when this pass started no download, so the chain ends and the area
                // stored by Load is searched.
                AmenitiesTagsLoading = 0;
                Search(BoundingBox);
            }
            catch (Exception) { }

        }

        public bool Search(BoundingBox bb)
        {
            try
            {
                // A search requested while another is in flight is dropped, not queued.
                if (!mWC.IsBusy)
                {
                    if (!bb.IsInvalid())
                    {
                        BoundingBox.Set(bb);
                        CenterPosition.Set(bb.GetCenter());
                        PointD center = bb.GetCenter();


                        // Example: a box with lon 19.0 to 19.1 and lat 47.4 to 47.5, limit 20 and
                        // categories 3 and 7 enabled gives
                        // bbox=19,47.4,19.1,47.5&limit=20&catg_ids=3,7&format=xml. The invariant
                        // culture keeps the dots.
                        string strWebURI = string.Format("http://www.belteto.net/pois.php?bbox={0},{1},{2},{3}&limit={4}{5}&format=xml",
                                BoundingBox.LonMin.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                BoundingBox.LatMin.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                BoundingBox.LonMax.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                BoundingBox.LatMax.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                MaxListCount,
                                (EnabledCategories.Count > 0) ? string.Format("&catg_ids={0}", GetEnabledCategories()) : string.Empty);
                        mWC.DownloadStringAsync(new Uri(strWebURI));
                    }
                }
                // True even when the request was skipped as busy or invalid. False only when
                // building or starting it threw.
                return true;

            }
            catch (Exception) { }
            return false;

        }

        public void LoadDetails(POIWaypoint poi)
        {
            try
            {
                // Replaced before the checks, so a later reply is matched against this POI even if
                // this request is not sent.
                CurrentPOI = poi;
                if (CurrentPOI != null && CurrentPOI.ID > 0)
                {
                    if (!mWC_Detail.IsBusy)
                    {
                        string strWebURI = string.Format("http://www.belteto.net/poi.php?id={0}&format=xml", CurrentPOI.ID);
                        mWC_Detail.DownloadStringAsync(new Uri(strWebURI));
                    }
                }
            }
            catch (Exception) { }
        }


        public static string GetLocalIconFile(Amenity am)
        {
            return @"mapicons/" + am.Icon;
        }

        private static bool IsIconInFolder(string icon)
        {
            // Rejects a colon, a leading slash or backslash, and any '..' segment even with spaces
            // around it, so the name stays under mapicons. Example: shop/bakery.png passes;
            // ../x.png and /x.png fail.
            if (icon.IndexOf(':') >= 0 || icon.StartsWith("\\") || icon.StartsWith("/"))
            {
                return false;
            }
            foreach (string part in icon.Split(new char[] { '\\', '/' }))
            {
                if (part.Trim() == "..")
                {
                    return false;
                }
            }
            return true;
        }

        /* x=floor((1800+longitude(WGS84))*10); y=floor((900+latitude(WGS84))*10);
         * 
         */
        protected long GetGeoHash(PointD center)
        {
            // Example: a centre at lon 19.05, lat 47.5 gives floor(1990.5) = 1990, times 10000,
            // plus floor(1375.0) = 1375, so 19901375. Each unit is a tenth of a degree.
            return (((long)Math.Floor((center.Longitude + 180) * 10)) * 10000) + (long)Math.Floor((center.Latitude + 90) * 10);  
        }

        /* Return a list of geohashs in string format, in order: current, left, right, top, bottom */
        protected string GetGeoHashs(BoundingBox bb)
        {
            List<long> gl = new List<long>();
            long lon_min = (long)Math.Floor((bb.LonMin + 180) * 10),
                lon_max = (long)Math.Floor((bb.LonMax + 180) * 10),
                lat_min = (long)Math.Floor((bb.LatMin + 90) * 10),
                lat_max = (long)Math.Floor((bb.LatMax + 90) * 10);

            PointD center = bb.GetCenter();
            long x = (long)Math.Floor((center.Longitude + 180) * 10),
                 y = (long)Math.Floor((center.Latitude + 90) * 10);

            // Narrows each side to at most one cell beyond the centre cell. Example: lon 19.02 to
            // 19.44 spans cells 1990 to 1994 around centre cell 1992 (lon 19.23), which become
            // 1991 to 1993.
            if (x - lon_min > 1)
            {
                lon_min = x - 1;
            }

            if (lon_max - x > 1)
            {
                lon_max = x + 1;
            }

            if (lat_max - y > 1)
            {
                lat_max = y + 1;
            }

            if (y - lat_min > 1)
            {
                lat_min = y - 1;
            }

            // Rows run south to north, each west to east. The example above with lat 47.42 to
            // 47.58 (rows 1374 and 1375) gives
            // 19911374,19921374,19931374,19911375,19921375,19931375.
            for (long i = lat_min; i <= lat_max; i++)
                for (long j = lon_min; j <= lon_max; j++)
                {
                    gl.Add(j * 10000 + i);
                    if (gl.Count > 10)
                        break;
                }

            string list = string.Empty;
            foreach (long hs in gl)
                list += hs + ",";

            list = list.Substring(0, list.Length - 1);
            return list;


        }

        void mWC_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                return;
            }
            try
            {
                Dictionary<double, POIWaypoint> tstd = new Dictionary<double, POIWaypoint>();
                string result = e.Result.Trim(new char[] { ' ' });
                XDocument xmlDocument = XDocument.Parse(result);
                XElement root = xmlDocument.Root;
                XNamespace ns = root.GetDefaultNamespace();
                if (root != null)
                {
                    foreach (XElement xTr in root.Elements(ns + "poi"))
                    {
                        POIWaypoint p = new POIWaypoint();
                        // Longitude is passed before latitude, and both parse with the en-US
                        // culture.
                        p.Position.Set(Convert.ToDouble(xTr.Attribute(ns + "lon").Value, culEN), Convert.ToDouble(xTr.Attribute(ns + "lat").Value, culEN), false);
                        p.Name = xTr.Attribute("name").Value;
                        p.ID = Convert.ToUInt64(xTr.Attribute("id").Value, culEN);

                        long am_id = Convert.ToInt64(xTr.Attribute(ns + "amenity_id").Value);
                        // An amenity_id missing from the index throws, which ends the loop and
                        // shows the message but keeps the POIs already added.
                        p.Amenity = AmenityIndex.Amenities[am_id];
                        p.Symbol = @"mapicons/" + p.Amenity.Icon;
                        // A localized name keyed by the amenity name is used when the resources
                        // have one, otherwise the raw name.
                        p.Description = AppResources.ResourceManager.GetString("String_POI_" + p.Amenity.Name);
                        if (p.Description == null)
                        {
                            p.Description = p.Amenity.Name;
                        }
                            Add(p);
                    }
                }

                //Order by distance
                OrderByDistance();

                // Remove extra waypoints
                while (Count > MaxListCount)
                {
                    // Keeps the first MaxListCount points in distance order, so 25 points with a
                    // limit of 20 lose the last five.
                    RemoveAt(MaxListCount);
                }


                CalcDistanceText();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Raised after success or a handled error, but not after a cancelled download.
            SendEventUpdateDone();
        }

        void mWC_Detail_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Cancelled || CurrentPOI == null)
            {
                return;
            }
            try
            {
                Dictionary<double, POIWaypoint> tstd = new Dictionary<double, POIWaypoint>();
                string result = e.Result.Trim(new char[] { ' ' });
                XDocument xmlDocument = XDocument.Parse(result);
                XElement root = xmlDocument.Root;
                XNamespace ns = root.GetDefaultNamespace();
                if (root != null)
                {
                    foreach (XElement xTr in root.Elements(ns + "poi"))
                    {
                        ulong id = Convert.ToUInt64(xTr.Attribute("id").Value, culEN);
                        // Only the first poi element is read. If its id is not the current POI's,
                        // for example because another POI was selected meanwhile, the tags stay as
                        // they were.
                        if (CurrentPOI.ID != id)
                        {
                            break;
                        }

                        // Tags are replaced, not merged. A repeated tag name makes Add throw,
                        // which keeps the tags read so far and shows the error.
                        CurrentPOI.Tags.Clear();
                        XElement xTags = xTr.Element(ns + "tags");

                        foreach (XElement xTag in xTags.Elements(ns + "tag"))
                        {
                            string name = xTag.Attribute(ns + "name").Value;
                            string value = xTag.Attribute(ns + "value").Value;
                            CurrentPOI.Tags.Add(name, value);
                        }
                        break;
                           
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            if (DetailUpdateDone != null)
            {
                DetailUpdateDone(this, new EventArgs());
            }
        }

        /// <summary>
        /// Category reply (state 0): builds a new index, raises AmenitiesLoaded and requests tags.
        /// Tag reply (state 1): merges into the same index and starts icons. Replies in state 2 are
        /// ignored.
        /// </summary>
        void mWC_Amenities_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                return;
            }
            try
            {
                if (AmenitiesTagsLoading == 0)
                {
                    AmenitiesTagsLoading = 1;
                    AmenityIndex = new AmenityIndex();
                    AmenityIndex.LoadXml(e.Result);
                    if (AmenitiesLoaded != null)
                    {
                        AmenitiesLoaded(this, new EventArgs());
                    }
                    LoadTags();
                }
                else
                    if (AmenitiesTagsLoading == 1)
                    {
                        AmenitiesTagsLoading = 2;
                        AmenityIndex.LoadXml(e.Result);
                        LoadIcons();
                    }
            }
            catch (Exception ex)
            {
                // Any failure drops the index and the step, so the next Load starts again from the
                // categories.
                AmenitiesTagsLoading = 0;
                AmenityIndex = null;
                MessageBox.Show(ex.Message);
            }
        }

        void mWC_Amenities_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            try
            {
                if (!e.Cancelled && e.Error == null)
                {
                    using (var isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // Creates each backslash-separated folder level. For mapicons\shop\x.png
                        // it makes sure mapicons exists, then mapicons\shop.
                        string[] dirs = mLocalFile.Split(new char[] { '\\' });
                        if (dirs.Length > 1)
                        {
                            string d = string.Empty;
                            for (int i = 0; i < dirs.Length - 1; i++)
                            {
                                d = d + dirs[i];
                                if (!isoFile.DirectoryExists(d))
                                {
                                    isoFile.CreateDirectory(d);
                                }
                                d = d + @"\";
                            }
                        }
                        using (IsolatedStorageFileStream targetStream = new IsolatedStorageFileStream(mLocalFile, FileMode.Create, isoFile))
                        {
                            //Read the buffer and write it to the file if we download anything
                            int readBytes = 0;
                            var buffer = new byte[4096];
                            do
                            {
                                readBytes = e.Result.Read(buffer, 0, buffer.Length);
                                if (readBytes > 0)
                                    targetStream.Write(buffer, 0, readBytes);
                            } while (readBytes > 0);
                            targetStream.Flush();
                            targetStream.Close();
                        }
                    }
                }
                // Continues the icon chain even when this download was cancelled or failed.
                LoadIcons();
            }
            catch (Exception)
            {
            }

        }

        public string GetEnabledCategories()
        {
            string res = string.Empty;
            string comma = string.Empty;
            // Example: {3: true, 5: false, 7: true} gives 3,7, and all false gives an empty
            // string.
            foreach (KeyValuePair<int, bool> kv in EnabledCategories)
            {
                if (kv.Value)
                {
                    res = res + comma + kv.Key;
                    comma = ",";
                }
            }
            return res;
        }

        public void SetEnabledCategories(string catgs)
        {
            EnabledCategories.Clear();
            // Empty entries are skipped, so 3,,7 enables 3 and 7. A repeated or non-numeric id
            // throws, leaving the ids parsed before it.
            string[] an = catgs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in an)
            {
                EnabledCategories.Add(Convert.ToInt32(s), true);
            }
        }

        /// <summary>
        /// A missing element or child gives an empty string, which looks the same as an empty
        /// value.
        /// </summary>
        protected string GetElement(XElement xe, XName name)
        {
            if (xe != null)
            {
                XElement xtmp = xe.Element(name);
                if (xtmp != null)
                {
                    return xtmp.Value;
                }
            }
            return string.Empty;
        }

        protected string GetAttribute(XElement xe, XName name)
        {
            if (xe != null)
            {
                XAttribute xtmp = xe.Attribute(name);
                if (xtmp != null)
                {
                    return xtmp.Value;
                }
            }
            return string.Empty;
        }
    }
}
