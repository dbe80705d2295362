/*
 * Filter contract: implementations return true from IsFilterOut when the given waypoint should be
 * excluded.
 */
namespace MyTrax.Model.WayPoint
{
    public interface IWayPointFilter
    {
        bool IsFilterOut(MapWaypoint waypoint);
    }
}
