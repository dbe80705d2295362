/*
 * Describes one track piece as a unit direction, a flat length and a height change, built by
 * CalculateVectors and read by DistanceFlat.
 */
using System;

namespace MyTrax.Model.Track
{
    public class TrackVector
    {
        public PointD Direction { get; set; }

        // Meters
        public double HeightDiff { get; set; }

        // Meters
        public double LengthFlat { get; set; }

        public TrackVector()
        {
            Direction = new PointD();
            HeightDiff = 0;
            LengthFlat = 1;
        }

        /// <summary>
        /// Direction becomes end minus start, and LengthFlat takes the value Normalize returns,
        /// which DistanceFlat treats as the piece length along the unit direction.
        /// </summary>
        public void Set(TrackPoint start, TrackPoint end)
        {
            Direction.Set(end.Position);
            Direction.Sub(start.Position);
            LengthFlat = Direction.Normalize();
            HeightDiff = end.Height - start.Height;
        }
    }
}
