using System;

namespace MyTrax.Model
{
    public static class GeoMath
    {
        public static double DistanceMeters(PointD a, PointD b)
        {
            return a.DistanceMeters(b);
        }

        /// <summary>
        /// Metres of a distance given in degrees, measured at a point: the degrees are laid off
        /// diagonally from the point, so longitude and latitude count alike.
        /// </summary>
        public static double DistanceMeters(PointD at, double degrees)
        {
            double d = degrees / Math.Sqrt(2.0);
            return at.DistanceMeters(new PointD(at.Longitude + d, at.Latitude + d));
        }
    }
}
