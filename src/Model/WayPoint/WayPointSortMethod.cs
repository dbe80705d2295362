/*
 * Four waypoint sort keys numbered 0 to 3; Distance is the default.
 */
namespace MyTrax.Model.WayPoint
{
    public enum WayPointSortMethod
    {
        Distance, Name, Difficulty, Terrain
    }
}
