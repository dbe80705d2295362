/*
 * Holds stage waypoints read from the file named in FilePath. Load adds each stored waypoint
 * without clearing the list first, and a null result or any exception leaves the list as it was.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;
using System.Device.Location;

namespace MyTrax.Model.WayPoint
{
    public class StageWaypointManager : MapWayPointManager
    {
        public StageWaypointManager() : base()
        {
            FilePath = "stage_wpts.bin";
        }

        public void Load()
        {
            try
            {
                MapWaypoints wpts = MapWaypoints.Load(FilePath, StartWayPointType.NewStage);
                if (wpts == null)
                {
                    return;
                }
                foreach (MapWaypoint wp in wpts)
                {
                    Add(wp);
                }
            }
            catch
            {
            }
        }

    }
}
