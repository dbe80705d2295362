/*
 * Holds a longitude/latitude rectangle in degrees that can start empty and grow point by point
 * through Expand. The box can be tested for overlap and near-equality, and its center, its radius
 * in degrees or metres, and a scaled copy are derived from the four edges. Set takes latitudes
 * before longitudes, while PointD is built with longitude first, and each caller has to keep that
 * order.
 */
using System;
using System.Globalization;

namespace MyTrax.Model
{
    /// <summary>
    /// A longitude/latitude rectangle. A new box is invalid (empty) until it is set or expanded.
    /// </summary>
    public class BoundingBox
    {
        /// <summary>
        /// The edges are public and settable, so nothing keeps Min at or below Max; IsInvalid
        /// reports when a box is inverted.
        /// </summary>
        public double LonMin { get; set; }
        public double LatMin { get; set; }
        public double LonMax { get; set; }
        public double LatMax { get; set; }

        public BoundingBox()
        {
            // A new box is inverted on purpose, so the first Expand sets all four edges to that
            // point.
            InitInvalid();
        }

        /// <summary>A square of radius degrees around the center.</summary>
        public BoundingBox(PointD center, double radius)
        {
            // Example: center lon 8, lat 47 with radius 0.5 gives lat 46.5 to 47.5 and lon 7.5 to
            // 8.5.
            Set(center.Latitude - radius, center.Latitude + radius, center.Longitude - radius, center.Longitude + radius);
        }

        public BoundingBox(BoundingBox bb)
        {
            Set(bb);
        }

        public void Set(BoundingBox bb)
        {
            Set(bb.LatMin, bb.LatMax, bb.LonMin, bb.LonMax);
        }

        public void Set(double lat_min, double lat_max, double lon_min, double lon_max)
        {
            LatMin = lat_min;
            LatMax = lat_max;
            LonMin = lon_min;
            LonMax = lon_max;
        }

        public void InitInvalid()
        {
            // Min starts at the largest double and Max at the most negative one, so Min > Max.
            // Example: Expand with lon 10, lat 50 gives LonMin = min(MaxValue, 10) = 10 and LonMax
            // = max(MinValue, 10) = 10.
            Set(double.MaxValue, double.MinValue, double.MaxValue, double.MinValue);
        }

        public bool IsInvalid()
        {
            // True for the freshly initialised box and for any box whose edges were set crosswise.
            return LonMin > LonMax || LatMin > LatMax;
        }

        public void Expand(PointD p)
        {
            // Each edge only moves outward, so expanding with a point already inside changes
            // nothing.
            LonMin = Math.Min(LonMin, p.Longitude);
            LonMax = Math.Max(LonMax, p.Longitude);
            LatMin = Math.Min(LatMin, p.Latitude);
            LatMax = Math.Max(LatMax, p.Latitude);
        }

        /// <summary>True when the two boxes overlap or touch.</summary>
        public bool IsIn(BoundingBox bb)
        {
            // The test is symmetric, so a.IsIn(b) equals b.IsIn(a). Boxes sharing only an edge
            // count as overlapping because the comparisons use <=.
            return LonMin <= bb.LonMax && bb.LonMin <= LonMax && LatMin <= bb.LatMax && bb.LatMin <= LatMax;
        }

        public bool IsEqual(BoundingBox bb, double tolerance)
        {
            // Each of the four edges must lie within tolerance on its own.
            return Math.Abs(LonMin - bb.LonMin) <= tolerance && Math.Abs(LonMax - bb.LonMax) <= tolerance
                && Math.Abs(LatMin - bb.LatMin) <= tolerance && Math.Abs(LatMax - bb.LatMax) <= tolerance;
        }

        public PointD GetCenter()
        {
            // PointD takes longitude first, then latitude.
            return new PointD((LonMin + LonMax) / 2.0, (LatMin + LatMax) / 2.0);
        }

        /// <summary>Half the diagonal, in degrees.</summary>
        public double GetRadius()
        {
            // Treats degrees as a flat plane, so longitude and latitude degrees weigh the same
            // whatever the latitude.
            return new PointD(LonMin, LatMin).Distance(new PointD(LonMax, LatMax)) / 2.0;
        }

        /// <summary>Distance from the center to a corner, in metres.</summary>
        public double GetRadiusOnEarthInMeter()
        {
            // Measures center to the (LonMax, LatMax) corner through PointD.DistanceMeters, so the
            // result is in metres rather than degrees.
            return GetCenter().DistanceMeters(new PointD(LonMax, LatMax));
        }

        /// <summary>Scales the box by factor around center (its own center when null).</summary>
        public void Scale(double factor, PointD center)
        {
            // A null center scales the box about its own middle.
            if (center == null) center = GetCenter();
            // Each edge keeps its offset from the center times factor. Example: lat 0 to 2 about
            // center lat 1 with factor 2 gives -1 to 3. A negative factor swaps the edges and
            // leaves the box inverted.
            Set(center.Latitude + (LatMin - center.Latitude) * factor, center.Latitude + (LatMax - center.Latitude) * factor,
                center.Longitude + (LonMin - center.Longitude) * factor, center.Longitude + (LonMax - center.Longitude) * factor);
        }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            // The invariant culture keeps '.' as the decimal mark, so the commas separate the four
            // values in the order LonMin, LatMin, LonMax, LatMax.
            return LonMin.ToString(c) + "," + LatMin.ToString(c) + "," + LonMax.ToString(c) + "," + LatMax.ToString(c);
        }
    }
}
