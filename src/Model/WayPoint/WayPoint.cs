namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// A bare lon/lat point, as the map scale bar measures with it.
    /// </summary>
    public class WayPoint : MapWaypoint
    {
        public WayPoint(double lon, double lat)
        {
            Longitude = lon;
            Latitude = lat;
        }

        /// <summary>
        /// Metres to the other point.
        /// </summary>
        public double Distance(WayPoint other, bool flat = true)
        {
            return Distance(other.Position, other.Height, flat);
        }
    }
}
