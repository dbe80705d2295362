/*
 * Stores an ordered list of track points plus one direction vector per consecutive pair. Vectors
 * are rebuilt on demand through CalculateVectors, which navigation needs before it can match
 * positions.
 */
using System;
using System.Collections.Generic;

namespace MyTrax.Model.Track
{
    public class TrackSegment
    {
        // Point definition of the track
        public List<TrackPoint> Points { get; set; }

        // Directions towards next point for easy track projection
        public List<TrackVector> Directions { get; set; }

        public TrackSegment()
        {
            Points = new List<TrackPoint>();
            Directions = new List<TrackVector>();
        }

        public TrackPoint AddPoint(PointD pos, double height)
        {
            TrackPoint tp = new TrackPoint(pos, height);
            Points.Add(tp);
            return tp;
        }

        /// <summary>
        /// Returns the removed point, or returns null and changes nothing when index is out of
        /// range.
        /// </summary>
        public TrackPoint DeletePoint(int index)
        {
            TrackPoint tp = null;
            if ((index >= 0) && (index < Points.Count))
            {
                tp = Points[index];
                Points.RemoveAt(index);
            }
            return tp;
        }
        public List<PointD> GetPointsAsList()
        {
            List<PointD> points = new List<PointD>();
            foreach (TrackPoint p in Points)
                points.Add(p.Position);
            return points;
        }

        /// <summary>
        /// Must be re-run after points change. With fewer than two points it returns before Clear,
        /// so earlier Directions remain; otherwise Directions[i] runs from Points[i] to
        /// Points[i+1], giving Count - 1 vectors.
        /// </summary>
        public void CalculateVectors()
        {
            if (Points.Count <= 1)
                return;
            Directions.Clear();
            for (int i = 0; i < Points.Count - 1; i++)
            {
                TrackVector tv = new TrackVector();
                Directions.Add(tv);
                tv.Set(Points[i], Points[i + 1]);
            }
        }
    }
}
