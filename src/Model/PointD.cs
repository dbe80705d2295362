using System;
using System.Globalization;

namespace MyTrax.Model
{
    /// <summary>
    /// A point or vector of doubles. On geographic points X is the longitude and Y the latitude.
    /// </summary>
    public class PointD
    {
        public const double EarthRadiusMeters = 6371000.0;

        public double X { get; set; }
        public double Y { get; set; }

        public double Longitude { get { return X; } set { X = value; } }
        public double Latitude { get { return Y; } set { Y = value; } }

        public PointD() { }

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public PointD(PointD p) : this(p.X, p.Y) { }

        public void Set(PointD p)
        {
            X = p.X;
            Y = p.Y;
        }

        public void Set(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// With normalize set, a geographic position is brought into range: the longitude wraps to
        /// -180..180 and the latitude is held within -90..90.
        /// </summary>
        public void Set(double x, double y, bool normalize)
        {
            Set(x, y);
            if (normalize)
            {
                X = ((X + 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
                Y = Math.Max(-90.0, Math.Min(90.0, Y));
            }
        }

        public void Add(double x, double y)
        {
            X += x;
            Y += y;
        }

        public void Add(PointD p)
        {
            Add(p.X, p.Y);
        }

        public void Sub(PointD p)
        {
            X -= p.X;
            Y -= p.Y;
        }

        public void Scale(double factor)
        {
            X *= factor;
            Y *= factor;
        }

        public double Length()
        {
            return Math.Sqrt(X * X + Y * Y);
        }

        /// <summary>Makes the vector unit length and returns the length it had.</summary>
        public double Normalize()
        {
            double length = Length();
            if (length > 0) Scale(1.0 / length);
            return length;
        }

        /// <summary>Dot product.</summary>
        public double Scalar(PointD p)
        {
            return X * p.X + Y * p.Y;
        }

        /// <summary>Angle of the vector from the X axis, counter-clockwise, 0..360.</summary>
        public double Degree()
        {
            double degree = Math.Atan2(Y, X) * 180.0 / Math.PI;
            return degree < 0 ? degree + 360.0 : degree;
        }

        public void RotateDegree(double degree)
        {
            double rad = degree * Math.PI / 180.0;
            double cos = Math.Cos(rad), sin = Math.Sin(rad);
            Set(X * cos - Y * sin, X * sin + Y * cos);
        }

        public double Distance(PointD p)
        {
            double dx = X - p.X, dy = Y - p.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>Great-circle distance in metres between two geographic points.</summary>
        public double DistanceMeters(PointD p)
        {
            double lat1 = Latitude * Math.PI / 180.0, lat2 = p.Latitude * Math.PI / 180.0;
            double dlat = lat2 - lat1, dlon = (p.Longitude - Longitude) * Math.PI / 180.0;
            double a = Math.Sin(dlat / 2) * Math.Sin(dlat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dlon / 2) * Math.Sin(dlon / 2);
            return 2 * EarthRadiusMeters * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }

        public bool Equals(PointD p)
        {
            return p != null && X == p.X && Y == p.Y;
        }

        public override string ToString()
        {
            return X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture);
        }
    }
}
