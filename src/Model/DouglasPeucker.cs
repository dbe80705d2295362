using System;
using System.Collections.Generic;
using System.Linq;

namespace MyTrax.Model
{
    /// <summary>
    /// Simplifies a path by keeping its endpoints and then, recursively, the point farthest from
    /// each chord while that distance exceeds the tolerance.
    /// </summary>
    public class DouglasPeucker
    {
        /// <summary>
        /// Tolerance is in the same units as the coordinates. Null or fewer than three points
        /// returns the input list itself.
        /// </summary>
        public List<PointD> DouglasPeuckerReduction(List<PointD> Points, double Tolerance = 0.00003)
        {
            if (Points == null || Points.Count < 3) return Points;

            int firstPoint = 0;
            int lastPoint = Points.Count - 1;
            List<int> pointIndexsToKeep = new List<int>();

            //Add the first and last index to the keepers
            pointIndexsToKeep.Add(firstPoint);
            pointIndexsToKeep.Add(lastPoint);

            //The first and the last point cannot be the same
            while (lastPoint > firstPoint && Points[firstPoint].Equals(Points[lastPoint]))
            {
                lastPoint--;
            }

            DouglasPeuckerReduction(Points, firstPoint, lastPoint, Tolerance, ref pointIndexsToKeep);

            List<PointD> returnPoints = new List<PointD>();
            // Indices are added depth-first, so sorting restores the original path order.
            pointIndexsToKeep.Sort();
            foreach (int index in pointIndexsToKeep)
            {
                returnPoints.Add(Points[index]);
            }

            return returnPoints;
        }

        public List<int> DouglasPeuckerReductionIndexsToKeep(List<PointD> Points, double Tolerance = 0.00003)
        {
            List<int> pointIndexsToKeep = new List<int>();
            // Unlike DouglasPeuckerReduction, fewer than three points gives an empty list here.
            if (Points == null || Points.Count < 3) return pointIndexsToKeep;

            int firstPoint = 0;
            int lastPoint = Points.Count - 1;

            //Add the first and last index to the keepers
            pointIndexsToKeep.Add(firstPoint);
            pointIndexsToKeep.Add(lastPoint);

            //The first and the last point cannot be the same
            while (lastPoint > firstPoint && Points[firstPoint].Equals(Points[lastPoint]))
            {
                lastPoint--;
            }
            DouglasPeuckerReduction(Points, firstPoint, lastPoint, Tolerance, ref pointIndexsToKeep);

            pointIndexsToKeep.Sort();

            return pointIndexsToKeep;
        }

        private void DouglasPeuckerReduction(List<PointD> points, int firstPoint, int lastPoint, double tolerance, ref List<int> pointIndexsToKeep)
        {
            double maxDistance = 0;
            int indexFarthest = 0;

            // The point at firstPoint lies on the chord and scores 0, so any chosen index falls
            // strictly inside the range and none is added twice.
            for (int index = firstPoint; index < lastPoint; index++)
            {
                double distance = PerpendicularDistance(points[firstPoint], points[lastPoint], points[index]);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    indexFarthest = index;
                }
            }

            // Recursion stops once no point in the range exceeds the tolerance.
            if (maxDistance > tolerance && indexFarthest != 0)
            {
                //Add the largest point that exceeds the tolerance
                pointIndexsToKeep.Add(indexFarthest);

                DouglasPeuckerReduction(points, firstPoint, indexFarthest, tolerance, ref pointIndexsToKeep);
                DouglasPeuckerReduction(points, indexFarthest, lastPoint, tolerance, ref pointIndexsToKeep);
            }
        }

        /// <summary>
        /// The distance of a point from a line made from point1 and point2.
        /// </summary>
        /// <param name="Point1">Point 1 of the line.</param>
        /// <param name="Point2">Point 2 of the line.</param>
        /// <param name="Point">Point to check against.</param>
        /// <returns>The distance from the line.</returns>
        public double PerpendicularDistance(PointD Point1, PointD Point2, PointD Point)
        {
            //Area = |(1/2)(x1y2 + x2y3 + x3y1 - x2y1 - x3y2 - x1y3)|   *Area of triangle
            //Base = v((x1-x2)²+(y1-y2)²)                               *Base of Triangle*
            //Area = .5*Base*H                                          *Solve for height
            //Height = Area/.5/Base

            double area = Math.Abs(.5 * (Point1.X * Point2.Y + Point2.X * Point.Y + Point.X * Point1.Y - Point2.X * Point1.Y - Point.X * Point2.Y - Point1.X * Point.Y));
            double bottom = Math.Sqrt(Math.Pow(Point1.X - Point2.X, 2) + Math.Pow(Point1.Y - Point2.Y, 2));
            // Height is 2*area/base. For the line (0,0)-(4,0) and the point (2,3), area = 6, base
            // = 4 and height = 3.
            double height = area / bottom * 2;

            return height;
        }
    }
}
