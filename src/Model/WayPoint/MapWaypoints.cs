using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Maps.Controls;
using Polenter.Serialization;

namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// Managed collection of waypoints (MapWaypoint objects). 
    /// </summary>
    public class MapWaypoints : ObservableCollection<MapWaypoint>
    {
        #region ---------- Members ----------

        /// <summary>
        /// Current/selected/focus waypoint.
        /// </summary>
        protected MapWaypoint mCurrent;

        #endregion


        #region ---------- Properties ----------
        /// <summary>
        /// Center of the map.
        /// </summary>
        public PointD CenterPosition { get; set; }

        /// <summary>
        /// Use english units, miles, kilometers, ...
        /// </summary>
        public bool EnglishUnits { get; set; }

        /// <summary>
        /// Filepath to the waypoints file.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Bounding box of the map (waypoints drawn only within bounding box).
        /// </summary>
        public BoundingBox BoundingBox { get; set; }

        /// <summary>
        /// Determines if the waypoints are hidden (not drawn).
        /// </summary>
        public bool IsDrawnHidden { get; set; }

        /// <summary>
        /// MapLayer inside the map.
        /// </summary>
        public MapLayer MapLayer { get; set; }

        /// <summary>
        /// Maximal size of the list.
        /// </summary>
        public int MaxListCount { get; set; }

        #endregion
        
        
        #region ---------- Constructor(s)/ Disposer ------------

        /// <summary>
        /// MapWaypoints constructor.
        /// Initializes values and bounding box.
        /// </summary>
        public MapWaypoints()
        {
            Current = null;
            CenterPosition = new PointD();
            EnglishUnits = false;
            FilePath = string.Empty;
            IsDrawnHidden = false;
            BoundingBox = new BoundingBox();
            MapLayer = null;
            MaxListCount = 50;
        }

        #endregion

        #region ---------- Public properties ------------

        /// <summary>
        /// Return the first waypoint with the the given name.
        /// </summary>
        public MapWaypoint this[string name]
        {
            // Linear scan with case-sensitive Equals; a waypoint with a null Name throws here.
            get { foreach (MapWaypoint wpt in this){ if (wpt.Name.Equals(name)) { return wpt; } } return null;}
        }

        /// <summary>
        /// Return selected/focus/current waypoint.
        /// </summary>
        public MapWaypoint Current
        {
            get            
            {
                // Reading Current re-marks it selected, which undoes a DeselectAll or other
                // external clear of the flag.
                if (mCurrent != null) { mCurrent.IsSelected = true; }
                return mCurrent; 
            }
            set            
            {
                // Only a change of waypoint touches flags, so assigning the same one again does
                // not toggle anything.
                if (mCurrent != value)
                {
                    if (mCurrent != null) { mCurrent.IsSelected = false; }
                    mCurrent = value;
                    if (mCurrent != null) { mCurrent.IsSelected = true; }
                }
            }
        }

        #endregion

        #region ----------  Methods ------------

        /// <summary>
        /// Set IsSelected to false for all waypoints in the list. 
        /// </summary>
        public void DeselectAll()
        {
            foreach (MapWaypoint wpt in this)
            {
                wpt.IsSelected = false;
            }
        }


        /// <summary>
        /// Set IsSelected to true for all waypoints in the list. 
        /// </summary>
        public void SelectAll()
        {
            foreach (MapWaypoint wpt in this)
            {
                wpt.IsSelected = true;
            }
        }

        /// <summary>
        /// Add a new waypoint to the list, but only if the list does not contains the given waypoint.
        /// </summary>
        /// <param name="other">Waypoint to be added to the list.</param>
        public void Merge(MapWaypoints other)
        {
            foreach (MapWaypoint wpt in other)
            {
                // Contains uses the waypoint's equality, so duplicates are only skipped when
                // Equals treats them as the same.
                if (!Contains(wpt))
                {
                    Add(wpt);
                }
            }
        }


        /// <summary>
        /// Find a waypoint by its name and position. 
        /// </summary>
        /// <param name="name">Waypoint name.</param>
        /// <param name="position">Waypoint position.</param>
        /// <returns>Pointer to the mathing waypoint or null when non is found. </returns>
        public MapWaypoint Find(string name, PointD position)
        {
            foreach (MapWaypoint wpt in this)
            {
                double diffX = wpt.Position.X - position.X;
                double diffY = wpt.Position.Y - position.Y;
                if (diffX < 0) { diffX = -diffX; }
                if (diffY < 0) { diffY = -diffY; }

                // Position must match within 0.001 on each axis, strictly less, as well as the
                // exact name.
                if ((wpt.Name.Equals(name)) && (diffX < 0.001) && (diffY < 0.001))
                {
                    return wpt;
                }
            }
            return null;    
        }

        /// <summary>
        /// Load waypoints from the file. If the file does not exist, then empty list is created.
        /// When reading fails, null is returned.
        /// </summary>
        /// <param name="filepath">The file path to load waypoints from.</param>
        /// <param name="retry_counter">Retry counter (not used).</param>
        /// <returns>Pointer to the new waypoints list created.</returns>
        public static MapWaypoints Load(string filepath, int retry_counter = 3)
        {
            MapWaypoints list = null;

            // Any failure in opening or deserializing is swallowed and null is returned; a missing
            // file gives an empty list instead.
            try
            {
                SharpSerializer serializer = new SharpSerializer(true);
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (store.FileExists(filepath))
                    {
                        using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(filepath, FileMode.Open, store))
                        {
                            list = (MapWaypoints)serializer.Deserialize(stream);
                        }
                    }
                    else
                    {
                        list = new MapWaypoints();
                    }
                }
            }
            catch (Exception)
            {
            }

            // FilePath is recorded only on success, so a later Save() without a path returns false
            // when it stays empty.
            if (list != null)
            {
                list.FilePath = filepath;
            }
            return list;
        }

        public static MapWaypoints Load(string filepath, StartWayPointType type)
        {
            return Load(filepath);
        }

        /// <summary>
        /// Save waypoints to the file which is result of the Load() call. 
        /// </summary>
        /// <returns>True when saved successfully.</returns>
        public bool Save()
        {
            // An empty FilePath makes this return false without touching storage.
            return ((FilePath.Length > 0) && Save(FilePath));
        }

        /// <summary>
        /// Save waypoints to the file given by the filepath. 
        /// </summary>
        /// <param name="filepath">Destination file.</param>
        /// <returns>True when saved successfully.</returns>
        public bool Save(string filepath)
        {
            try
            {
                SharpSerializer serializer;

                serializer = new SharpSerializer(true);

                // icons are not stored, they are removed while saving and restored afterwards
                Dictionary<MapWaypoint, Image> images = new Dictionary<MapWaypoint, Image>();
                // Images are detached so the serializer does not try to write them; images.Add
                // throws on a duplicate waypoint in the list.
                foreach (MapWaypoint wpt in this)
                {
                    images.Add(wpt, wpt.Image);
                    wpt.Image = null;
                }

                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(filepath, FileMode.Create, store))
                    {
                        serializer.Serialize(this, stream);
                        stream.Close();
                    }
                }

                // Images are restored only on success; if serialization throws, waypoints keep a
                // null Image until InitIcons is called.
                foreach (MapWaypoint wpt in this)
                {
                    wpt.Image = images[wpt];
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error while writing waypoints to local storage.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create a unique name by adding number at the end of the name.
        /// </summary>
        /// <param name="name">Currently used name.</param>
        /// <returns>A new unique name.</returns>
        public string GetUniqueName(string name)
        {
            if (this[name] != null) // the name already exists
            {
                // A trailing digit run is reused as the starting counter, e.g. "Cache7" taken
                // gives base "Cache" and tries "Cache7" first, then "Cache8".
                string nameNum = RightNum(name);

                // Without trailing digits numbering starts at 2, e.g. "Home" becomes "Home2".
                long numSuffix = 2;
                if (nameNum.Length > 0)
                {
                    // ToInt64 throws on a digit run beyond the long range.
                    numSuffix = System.Convert.ToInt64(nameNum);
                    name = name.Substring(0, name.Length - nameNum.Length);
                }

                string newName = name + numSuffix.ToString();
                while (this[newName] != null)
                {
                    numSuffix += 1;
                    newName = name + numSuffix.ToString();
                }

                return newName;
            }

            return name;
        }

        /// <summary>
        /// Set an icon for every waypoint in the list.
        /// Used after loading list from the storage, because the local storage 
        /// stores just icon name, but not the icon itself.
        /// </summary>
        public void InitIcons(bool force = false)
        {
            foreach (MapWaypoint wpt in this)
            {
                if ((wpt.Image == null) || force)
                {
                    wpt.SetIcon();
                }
            }
        }

        /// <summary>
        /// Apply the specified sort method.
        /// </summary>
        /// <param name="sort"></param>
        public void ApplyWayPointSort(WayPointSort sort)
        {
            if (sort.SortMethod == WayPointSortMethod.Name)
            {
                OrderByTitle(sort.IsDescend);
            }
            else if (sort.SortMethod == WayPointSortMethod.Difficulty)
            {
                OrderByDifficulty(sort.IsDescend);
            }
            else if (sort.SortMethod == WayPointSortMethod.Terrain)
            {
                OrderByTerrain(sort.IsDescend);
            }
            else
            {
                OrderByDistance();
            }
        }

        /// <summary>
        /// Arrange the list alphabetically.
        /// </summary>
        public void OrderByTitle(bool descend = false)
        {
            Dictionary<string, MapWaypoint> tempList = new Dictionary<string, MapWaypoint>();

            foreach (MapWaypoint wpt in this)
            {
                string title = wpt.Title.ToUpper();
                // Appending "A" keeps equal titles distinct, e.g. two "PARK" become "PARK" and
                // "PARKA"; the suffix can then sort among other titles.
                while (tempList.ContainsKey(title)) { title += "A"; }  // Dictionary does not permit adding same keys
                tempList.Add(title, wpt);
            }
            this.Clear();

            if (!descend)
            {
                // Selection sort by repeated minimum scan: quadratic in the list size.
                while (tempList.Count > 0)
                {
                    bool first = true;
                    string minKey = string.Empty;
                    foreach (string key in tempList.Keys)
                    {
                        if ((key.CompareTo(minKey) < 0) || first)
                        {
                            minKey = key;
                            first = false;
                        }
                    }

                    this.Add(tempList[minKey]);
                    tempList.Remove(minKey);
                }
            }
            else
            {
                while (tempList.Count > 0)
                {
                    bool first = true;
                    string maxKey = "";
                    foreach (string key in tempList.Keys)
                    {
                        if ((key.CompareTo(maxKey) > 0) || first)
                        {
                            maxKey = key;
                            first = false;
                        }
                    }

                    this.Add(tempList[maxKey]);
                    tempList.Remove(maxKey);
                }
            }
        } // end OrderByTitle()


        /// <summary>
        /// Arrange the list by difficulty.
        /// Works only for Groundspeak geocaches.
        /// </summary>
        public void OrderByDifficulty(bool descend = false)
        {
            Dictionary<double, MapWaypoint> tempList = new Dictionary<double, MapWaypoint>();

            foreach (MapWaypoint wpt in this)
            {
                // Distance is added into the key so equal ratings order by distance; ratings are
                // scaled by 10000000, so they dominate unless distances reach that size.
                double key = wpt.Distance(CenterPosition, 0, true);
                if (wpt.GetType() == typeof(GeocacheWayPoint))
                {
                    // Descending is emulated as ascending on 5 minus the rating, e.g. rating 4
                    // gives 1*10000000, so ratings are assumed to be at most 5.
                    if (descend) { key += (5.0 - ((GeocacheWayPoint)wpt).Difficulty) * 10000000; }
                    else { key += ((GeocacheWayPoint)wpt).Difficulty * 10000000; }
                }
                while (tempList.ContainsKey(key)) { key += 0.0001; }  // Dictionary does not permit adding same keys
                tempList.Add(key, wpt);
            }
            this.Clear();

            while (tempList.Count > 0)
            {
                // -1 marks "no minimum yet", which relies on all keys being non-negative.
                double minKey = -1;
                foreach (double key in tempList.Keys)
                {
                    double num = key;
                    if ((num < minKey) || (minKey < 0))
                    {
                        minKey = num;
                    }
                }

                this.Add(tempList[minKey]);
                tempList.Remove(minKey);
            }
        } // end OrderByDifficulty()
       
        /// <summary>
        /// Arrange the list by terrain.
        /// Works only for Groundspeak geocaches.
        /// </summary>
        public void OrderByTerrain(bool descend = false)
        {
            Dictionary<double, MapWaypoint> tempList = new Dictionary<double, MapWaypoint>();

            foreach (MapWaypoint wpt in this)
            {
                double key = wpt.Distance(CenterPosition, 0, true);
                if (wpt.GetType() == typeof(GeocacheWayPoint))
                {
                    if (descend) { key += (5.0 - ((GeocacheWayPoint)wpt).Terrain) * 10000000; }
                    else { key += ((GeocacheWayPoint)wpt).Terrain * 10000000; }
                }
                while (tempList.ContainsKey(key)) { key += 0.0001; }  // Dictionary does not permit adding same keys
                tempList.Add(key, wpt);
            }
            this.Clear();

            while (tempList.Count > 0)
            {
                double minKey = -1;
                foreach (double key in tempList.Keys)
                {
                    double num = key;
                    if ((num < minKey) || (minKey < 0))
                    {
                        minKey = num;
                    }
                }

                this.Add(tempList[minKey]);
                tempList.Remove(minKey);
            }
        } // end OrderByTerrain()

        /// <summary>
        /// Arrange the list by distance.
        /// </summary>
        public void OrderByDistance()
        {
            Dictionary<double, MapWaypoint> tempList = new Dictionary<double, MapWaypoint>();

            foreach (MapWaypoint wpt in this)
            {
                double key = wpt.Distance(CenterPosition, 0, true);
                // Ties are nudged by 0.0000001 to keep keys unique; order among equal distances
                // follows insertion.
                while (tempList.ContainsKey(key)) { key += 0.0000001; }  // Dictionary does not permit adding same keys
                tempList.Add(key, wpt);
            }
            this.Clear();

            while (tempList.Count > 0)
            {
                double minKey = -1;
                foreach (double key in tempList.Keys)
                {
                    double num = key;
                    if ((num < minKey) || (minKey < 0))
                    {
                        minKey = num;
                    }
                }

                this.Add(tempList[minKey]);
                tempList.Remove(minKey);
            }
        } // end OrderByDistance()

        /// <summary>
        /// Calculate distance for every waypoint in the list.
        /// </summary>
        public void CalcDistanceText()
        {
            foreach (var wpt in this)
            {
                double distance = wpt.Distance(CenterPosition, 0, true);
                wpt.DistanceToCenterText = CoordFormat.UnitText(distance, EnglishUnits, false);
            }
        }

        /// <summary>
        /// Returns the trailing digit run of the name, or empty when the last character is not a
        /// digit, e.g. "Pt12" gives "12".
        /// </summary>
        protected string RightNum(string name)
        {
            int indx = name.Length - 1;
            string numbers = "0123456789";
            char[] digits = numbers.ToCharArray();
            while (indx >= 0)
            {
                string one_char = name.Substring(indx, 1);
                if (one_char.IndexOfAny(digits) < 0) { break; }
                indx -= 1;
            }
            if (indx < name.Length - 1) { return name.Substring(indx + 1, name.Length - indx - 1); }
            return string.Empty;
        } // end RightNum()

        #endregion
    }
}
