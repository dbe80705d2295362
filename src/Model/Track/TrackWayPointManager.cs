using System.Collections.Generic;
using System.Device.Location;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Maps.Services;
using Microsoft.Phone.Shell;
using MyTrax.Model.WayPoint;
using System.Windows.Controls;
using Microsoft.Phone.Maps.Controls;


namespace MyTrax.Model.Track
{
    public class TrackWayPointManager : MapWayPointManager
    {
        #region ---------- Properties ----------
        /// <summary>
        /// List with all MapWaypoints used by this manager
        /// </summary>
        public MapWaypoints AllWayPoints { get; set; }

        /// <summary>
        /// Default filter used for Map Waypoints
        /// </summary>
        public TrackWayPointFilter Filter { get; set; }

        #endregion
        

        #region ---------- Constructor(s)/ Disposer ------------

        public TrackWayPointManager()
            : base()
        {
            AllWayPoints = new MapWaypoints();
            Filter = new TrackWayPointFilter();
            // Filter is also in Filters, so changes to its properties take effect on the next
            // Update.
            Filters.Add(Filter);
        }

        #endregion


        #region ----------  Methods ------------

        /// <summary>
        /// Go throw all waypoints in AllWayPoints and filter them based on the bounding box and the filters.
        /// The Update() always clears the list of waypoints used by MapLayer control 
        /// (it does not clear AllWayPoints). 
        /// </summary>
        /// <param name="bb">Bounding box of the map. </param>
        /// <param name="force_update">Force waypoint update.</param>
        public override void Update(BoundingBox bb, bool force_update = false)
        {
            // Unless forced, a box equal within 0.001 to the last one leaves the shown list as is.
            if (!force_update && BoundingBox.IsEqual(bb, 0.001))
            {
                return;
            }
            else
            {
                BoundingBox.Set(bb);
            }

            Clear();

            bool invalid = bb.IsInvalid();
            // Points within the circle around the box centre pass, so corners of the circle
            // outside the box are included too.
            double radius = bb.GetRadius() * 1;
            PointD center = bb.GetCenter();

            IsMaxVisibleCountExceeded = false;
            foreach (MapWaypoint wpt in AllWayPoints)
            {
                // An invalid box disables the area test, so every waypoint goes through the
                // filters.
                if (invalid || center.Distance(wpt.Position) <= radius)
                {
                    bool filteredOut = false;
                    foreach (IWayPointFilter filter in Filters)
                    {
                        // Every filter is asked even after one rejects, so each filter sees every
                        // waypoint in the area.
                        if (filter.IsFilterOut(wpt))
                        {
                            filteredOut = true;
                        }
                    }

                    if (!filteredOut) { this.Add(wpt); }
                }

                // too many waypoints -> stop, clear list and waypoints will not be displayed
                if (Count >= MaxVisibleCount)
                {
                    IsMaxVisibleCountExceeded = true;
                    Clear();
                    break;
                }

            } // end foreach(MapWaypoint wpt ...
            // Raised on every completed pass, including when the limit was exceeded, but not when
            // skipped by the unchanged-box check.
            SendEventUpdateDone();
        } // end Update()



        #endregion
    }
}
