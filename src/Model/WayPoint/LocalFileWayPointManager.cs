/*
 * Holds every waypoint read from one GPX file and shows, as the manager's own list, only those
 * inside the current view that pass all filters. LoadGPX starts an asynchronous read through
 * mGPXReader. Its LoadDone handler copies the result into mAllWayPoints, attaches extra waypoints
 * to their geocaches, marks caches found from Logs, sets IsLoaded and raises LoadDone. Update
 * rebuilds the visible list from mAllWayPoints, but until loading has finished it only starts the
 * load. Setting GPXFilePath to a different path discards everything loaded so far.
 */
using System;
using System.Collections.Generic;
using MyTrax.Model.GPX;
using System.IO;
using System.Threading;
using System.IO.IsolatedStorage;
using System.Xml.Linq;

namespace MyTrax.Model.WayPoint
{
    public class LocalFileWayPointManager : MapWayPointManager
    {
        /// <summary>
        /// Full content of the loaded file; the inherited list holds only the subset shown for the
        /// current BoundingBox.
        /// </summary>
        protected MapWaypoints mAllWayPoints;
        /// <summary>
        /// Reads asynchronously and reports through its LoadDone event, which is wired once in the
        /// constructor.
        /// </summary>
        protected GPXReader mGPXReader = new GPXReader(App.WayPointTypes);
        protected string mGPXFilePath = String.Empty;
        protected Thread mThread;

        public bool IsLoaded { get; set; }
        /// <summary>
        /// IsLoadStarted is true only between LoadGPX and the reader's LoadDone, and it blocks a
        /// second read in the meantime.
        /// </summary>
        public bool IsLoadStarted { get; set; }
        /// <summary>
        /// Updated only after a read that returned waypoints; true when at least one of them is
        /// exactly a GeocacheWayPoint.
        /// </summary>
        public bool ContainsGeocaches { get; set; }
        /// <summary>
        /// Optional; when null, no cache gets marked found from logs.
        /// </summary>
        public GCLiveAPI.GCLogs Logs { get; set; }
       
        public event EventHandler<EventArgs> LoadStart;
        public event EventHandler<EventArgs> LoadDone;

        public LocalFileWayPointManager()
        {
            mGPXFilePath = String.Empty;
            IsLoaded = false;
            IsLoadStarted = false;
            ContainsGeocaches = false;
            Logs = null;
            mAllWayPoints = new MapWaypoints();
            mGPXReader.LoadDone += new EventHandler<EventArgs>(mGPXReader_LoadDone);
        }

        public string GPXFilePath
        {
            get { return mGPXFilePath; }
            set
            {
                // A null path is ignored and the current one is kept.
                if (value == null) return;
                // Assigning the same path again keeps the loaded data, so it does not force a
                // reload.
                if (!mGPXFilePath.Equals(value))
                {
                    // file path does not match -> new file
                    IsLoaded = false;
                    // Clearing both flags lets the next Update or LoadGPX read the new file.
                    IsLoadStarted = false;
                    mAllWayPoints.Clear();
                    base.Clear();
                    BoundingBox.InitInvalid();
                }
                mGPXFilePath = value;
            }
        }
        public Int64 GetAllItemCount() { return mAllWayPoints.Count; }
       

        #region IWayPointManager

        public override void Update(BoundingBox bb, bool force_update = false)
        {
            // This call returns with the list still empty; an Update made after loading has
            // finished fills it.
            if (!IsLoaded)
            {
                // loading not started or failed
                LoadGPX(GPXFilePath);
                return;
            }
            // Boxes that differ by no more than 0.001 count as unchanged, so small pans keep the
            // current list unless force_update is set.
            if (!force_update && BoundingBox.IsEqual(bb, 0.001)) return; // no update necessary
            bool bb_invalid = bb.IsInvalid(); // check before copy
            BoundingBox.Set(bb);

            base.Clear(); // clear and add only ones inside the new bounding box
            double radius = bb.GetRadius();
            PointD center = bb.GetCenter();
            bool filteredout;
            foreach (MapWaypoint wp in mAllWayPoints)
            {
                // An invalid box lets every waypoint pass the position test. Otherwise a point is
                // kept when it lies within the radius around the box centre, which is a circle
                // test rather than a rectangle test.
                if (bb_invalid || center.Distance(wp.Position) <= radius)
                {
                    filteredout = false;
                    // A waypoint is dropped if any filter rejects it, and every filter is still
                    // asked.
                    foreach (IWayPointFilter wpf in Filters)
                    {
                        if (wpf.IsFilterOut(wp)) filteredout = true;
                    }
                    if (!filteredout) base.Add(wp);
                }
            }
            // Raised after every rebuild, even when the list ends up empty.
            SendEventUpdateDone();
        }

        /// <summary>
        /// Both state hooks are empty, so this manager keeps nothing of its own between sessions.
        /// </summary>
        public override void SaveState()
        {
        }
        public override void LoadState()
        {
        }
        #endregion

        #region GPX-File

        public void LoadGPX(string filepath)
        {
            // Returns at once while a read is running, or when the same path already has
            // waypoints; a new path goes through the property setter, which clears the old data
            // first.
            if (IsLoadStarted || (mAllWayPoints.Count > 0 && GPXFilePath.Equals(filepath))) return; // do not load again!
            GPXFilePath = filepath;
            IsLoadStarted = true;
            ContainsGeocaches = false;
            
            if( LoadStart != null) LoadStart(this, new EventArgs());
            // The reader gets the path under the gpx folder, e.g. "track.gpx" becomes
            // "gpx\track.gpx".
            mGPXReader.LoadAsync("gpx\\" + GPXFilePath);
        }
        private void mGPXReader_LoadDone(object sender, EventArgs e)
        {
            // Rebuilds from scratch; a read without WayPoints leaves the list empty but still sets
            // IsLoaded, so Update does not retry it.
            mAllWayPoints.Clear();
            if (mGPXReader.WayPoints != null)
            {
                bool foundcaches = false;
                foreach (MapWaypoint wp in mGPXReader.WayPoints)
                {
                    mAllWayPoints.Add(wp);
                    // Only the exact type counts; a subclass of GeocacheWayPoint would not.
                    if (!foundcaches && wp.GetType() == typeof(GeocacheWayPoint)) foundcaches = true;
                }
                if (foundcaches)
                {
                    // move Additional Waypoints
                    List<MapWaypoint> remove_list = new List<MapWaypoint>();
                    // Matches are collected and removed after the loop, because removing from
                    // mAllWayPoints while enumerating it would break the foreach.
                    foreach (MapWaypoint wp in mAllWayPoints)
                    {
                        if (wp.GetType() != typeof(GeocacheWayPoint))
                        {
                            GeocacheWayPoint gc = GetCacheForAdditionalWaypoint(wp);
                            if (gc != null)
                            {
                                // An attached waypoint leaves the top-level list; one with no
                                // matching cache stays an ordinary waypoint.
                                gc.AdditionalWaypoints.Add(wp);
                                remove_list.Add(wp);
                            }
                        }
                        else
                        {
                            GeocacheWayPoint gc = (GeocacheWayPoint)wp;
                            // A cache already marked found is left as it is; otherwise Logs
                            // decides by the cache code, and with null Logs it stays not found.
                            if (!gc.Found)
                            {
                                gc.Found = Logs != null && Logs.IsFound(gc.Code);
                                if (gc.Found)
                                {
                                    // Type and icon are refreshed only when the state flips to
                                    // found.
                                    gc.WayPointType = gc.UpdateFoundState(App.WayPointTypes, gc.Found);
                                    gc.SetIcon();
                                }
                            }
                        }
                    }
                    foreach (MapWaypoint wp in remove_list)
                    {
                        mAllWayPoints.Remove(wp);
                    }
                    remove_list.Clear();
                }
                ContainsGeocaches = foundcaches;
            }
            // The flags are set after the list is complete, so LoadDone listeners see the final
            // content.
            IsLoaded = true;
            IsLoadStarted = false;
            if (LoadDone != null) LoadDone(this, new EventArgs());
        }

        protected GeocacheWayPoint GetCacheForAdditionalWaypoint(MapWaypoint mwp)
        {
            // Swaps the first two characters of the name for "GC": "PK1ABCD" looks up "GC1ABCD".
            // A name shorter than two characters has no cache.
            if (mwp.Name.Length < 2) return null;
            string search_code = String.Format("GC{0}", mwp.Name.Substring(2, mwp.Name.Length - 2));
            // A null result means no waypoint carries that code. Only an exact GeocacheWayPoint is
            // returned, so two additional waypoints never attach to each other.
            MapWaypoint wp = mAllWayPoints[search_code];
            if (wp != null && wp.GetType()== typeof(GeocacheWayPoint)) return (GeocacheWayPoint)wp;
            return null;
        }


        #endregion
    }
}
