/*
 * Holds one track position with its height, creation time and optional maneuver; navigation reads
 * the maneuver on each piece's end point, and TrackVector uses the heights for climb.
 */
using System;
using MyTrax.Model.Route;

namespace MyTrax.Model.Track
{
    public class TrackPoint
    {
        public PointD Position { get; set; }

        // Height in meters
        public double Height { get; set; }

        // Recording timestamp of point
        public DateTime Timestamp { get; set; }

        // Each track point could contain a maneuver
        public Maneuver Maneuver { get; set; }


        public TrackPoint()
        {
            Position = new PointD();
            // Height starts at Double.MinValue until it is set.
            Height = System.Double.MinValue;
            Timestamp = System.DateTime.Now;
            Maneuver = null;
        }
        public TrackPoint(PointD pos, double height)
        {
            // Copies X and Y into a new PointD, so the point does not share the caller's instance;
            // Maneuver keeps its default null.
            Position = new PointD(pos.X, pos.Y);
            Height = height;
            Timestamp = System.DateTime.Now;
        }
    }
}
