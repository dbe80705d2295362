/*
 * Computes summary statistics for a track made of segments of timestamped, height-tagged points,
 * and writes part of them to and from a small XML fragment. Calculate first resets every computed
 * value through Init. It then walks each point once, summing distances, times, climbs and the
 * bounding box. A second pass uses the finished bounding box to turn the points into metre offsets
 * and derive an enclosed area. The string properties format the stored values through UnitFormat,
 * and after Calculate only Segments and Points raise PropertyChanged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace MyTrax.Model.Track
{
    public class TrackStatistics : System.ComponentModel.INotifyPropertyChanged
    {
        protected const double DEG_TO_RAD = 0.017453292519943295;
        /// <summary>
        /// Sphere radius used by Distance; the result is scaled by 1000, so every distance in this
        /// class is in metres.
        /// </summary>
        protected const double EARTH_RADIUS_IN_KM = 6372.797560856;

        public event PropertyChangedEventHandler PropertyChanged;

        // primary properties
        public double Length { get; set; }
        public double LengthGround { get; set; }
        public double SpeedAverage { get; set; }
        public double SpeedMax { get; set; }
        public double PaceAvg { get; set; }
        public double MinHeight { get; set; }
        public double MaxHeight { get; set; }
        public double Duration { get; set; }
        public double DurationInMotion { get; set; }
        public double PauseTime { get; set; }
        public double ClimbHeight { get; set; }
        public double ClimbLength { get; set; }
        public double DescentHeight { get; set; }
        public double DescentLength { get; set; }
        public long Points { get; set; }
        public int Segments { get; set; }
        public double Area { get; set; }
        public bool IsUploaded { get; set; }
        public TrackType Type { get; set; }

        public PointD StartPoint { get; set; }
        public BoundingBox BoundingBox { get; set; }
        public DateTime CalculationTimestamp { get; set; }

        public bool IsRoute { get; set; }
        public int FirstTurnType { get; set; }

        /// <summary>
        /// Filled by Calculate with the ground length walked up to and including each point, so the
        /// first point gets 0; the point at max_point_index gets no entry.
        /// </summary>
        public List<double> DistancesFromStartForEachPoint { get; set; }

        // string properties
        public string LengthString
        {
            get { return UnitFormat.GetLengthText(Length); }
        }

        public string LengthGroundString
        {
            get { return UnitFormat.GetLengthText(this.LengthGround); }
        }

        public string MinHeightString
        {
            get { return UnitFormat.GetHeightText(MinHeight); }
        }

        public string MaxHeightString
        {
            get { return UnitFormat.GetHeightText(MaxHeight); }
        }

        public string SpeedAverageString
        {
            // Speeds are stored as metres per second, and 3.6 turns them into km/h, e.g. 5 m/s
            // becomes 18.
            get { return UnitFormat.GetSpeedText(SpeedAverage * 3.6); }
        }

        public string SpeedMaxString
        {
            get { return UnitFormat.GetSpeedText(SpeedMax * 3.6); }
        }

        public string PaceAverageString
        {
            // PaceAvg holds minutes per km; multiplying by 60 gives seconds, e.g. 5.5 becomes 330.
            get { return String.Format("{0} min/km", UnitFormat.GetTimeTextHMS(PaceAvg*60d, false)); }
        }

        public string AreaString
        {
            get { return UnitFormat.GetSquareText(Area); }
        }

        public string DurationString
        {
            get { return UnitFormat.GetTimeText(Duration); }
        }

        public string DurationInMotionString
        {
            get { return UnitFormat.GetTimeText(DurationInMotion); }
        }

        public string PauseTimeString
        {
            get { return UnitFormat.GetTimeText(PauseTime); }
        }

        public string ClimgHeightString
        {
            get { return UnitFormat.GetHeightText(ClimbHeight); }
        }

        public string ClimgLengthString
        {
            get { return UnitFormat.GetLengthText(ClimbLength); }
        }

        public string DescentHeightString
        {
            get { return UnitFormat.GetHeightText(DescentHeight); }
        }

        public string DescentLengthString
        {
            get { return UnitFormat.GetLengthText(DescentLength); }
        }

        public string PointsString
        {
            get 
            {
                // Only an English UI culture gets "pts"; every other language gets "Pkt".
                if (UnitFormat.CultureInfo.TwoLetterISOLanguageName.ToUpper().Equals("EN"))
                    return String.Format("{0} pts", Points); 
                else 
                    return String.Format("{0} Pkt", Points); 
            }
        }

        /// <summary>
        /// Type and IsUploaded are set here and not in Init, so a later Calculate keeps them.
        /// </summary>
        public TrackStatistics()
        {
            this.Init();
            this.Type = TrackType.Unknown;
            this.IsUploaded = false;
        }

        /// <summary>
        /// New BoundingBox, PointD and list instances replace the old ones, so references taken
        /// before a reset keep their old contents; FirstTurnType -1 means no maneuver seen yet.
        /// </summary>
        public void Init()
        {
            this.Length = 0.0;
            this.LengthGround = 0.0;
            this.SpeedAverage = 0.0;
            this.SpeedMax = 0.0;
            this.MinHeight = 0.0;
            this.MaxHeight = 0.0;
            this.Duration = 0.0;
            this.DurationInMotion = 0.0;
            this.PauseTime = 0.0;
            this.ClimbHeight = 0.0;
            this.ClimbLength = 0.0;
            this.DescentHeight = 0.0;
            this.DescentLength = 0.0;
            this.PaceAvg = 0.0;
            this.Area = 0.0;
            this.Points = 0;
            this.Segments = 0;
            this.BoundingBox = new BoundingBox();
            this.CalculationTimestamp = DateTime.MinValue;
            this.StartPoint = new PointD();
            this.DistancesFromStartForEachPoint = new List<double>();

            this.IsRoute = false;
            this.FirstTurnType = -1;
        }

        /// <summary>
        /// A negative max_point_index processes the whole track; otherwise it stops at that index,
        /// counted across all segments. Points still adds the full count of every segment it
        /// enters.
        /// </summary>
        public void Calculate(Track track, long max_point_index = -1)
        {
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            this.Init();
            this.Segments = track.Path.Count;
            // Sentinels far outside real heights, so the first point replaces both.
            double minimum_height = 1000000;
            double maximum_height = -1000000;
            this.BoundingBox.InitInvalid();
            long point_index = 0;
            // last_join_p2 outlives each segment, so the time between the end of one segment and
            // the start of the next goes into PauseTime rather than DurationInMotion.
            TrackPoint last_join_p2 = null;
            TrackPoint last_p2 = null;
            this.FirstTurnType = -1;

            foreach (TrackSegment segment in track.Path)
            {
                Points += segment.Points.Count;

                last_p2 = null;
                foreach (TrackPoint point in segment.Points)
                {
                    if (point.Height < minimum_height) minimum_height = point.Height;
                    if (point.Height > maximum_height) maximum_height = point.Height;
                    // Only the first point carrying a maneuver sets FirstTurnType; later maneuvers
                    // are ignored.
                    if (point.Maneuver != null)
                    {
                        if (FirstTurnType < 0)
                            FirstTurnType = point.Maneuver.TurnType;
                    }

                    // The first point of a segment has no predecessor in it, so it adds no
                    // distance or motion time.
                    if (last_p2 == null) // first point of segment
                    {
                        last_p2 = point;
                        if (last_join_p2 != null)
                        {
                            this.PauseTime += TimeDiff(last_p2, last_join_p2);
                        }
                    }
                    else
                    {
                        double distance = Distance(last_p2, point);
                        // Length uses slope distance and LengthGround flat distance, e.g. 30 m
                        // flat with a 40 m height change adds 50 m to Length and 30 m to
                        // LengthGround.
                        double distance_with_height = DistanceWithHeight(last_p2.Height, point.Height, distance);
                        double time = TimeDiff(last_p2, point);

                        this.Length += distance_with_height;
                        this.LengthGround += distance;
                        this.DurationInMotion += time;

                        // Points with equal timestamps give zero time; they are skipped for
                        // SpeedMax to avoid a division by zero.
                        if (time > 0)
                        {
                            double speed = distance / time;
                            if (speed > SpeedMax) SpeedMax = speed;
                        }

                        // Equal heights count as climbing: ClimbLength gets the step and
                        // ClimbHeight gets 0, so ClimbLength plus DescentLength always equals
                        // Length.
                        if (last_p2.Height <= point.Height)
                        {
                            ClimbHeight += point.Height - last_p2.Height;
                            ClimbLength += distance_with_height;
                        }
                        if (last_p2.Height > point.Height)
                        {
                            DescentHeight += last_p2.Height - point.Height;
                            DescentLength += distance_with_height;
                        }

                        last_p2 = point;

                    }

                    BoundingBox.Expand(point.Position);
                    last_join_p2 = point;

                    // This check comes after the sums, the bounding box and last_join_p2, so the
                    // point at max_point_index is counted in them and ends Duration. It gets no
                    // DistancesFromStartForEachPoint entry.
                    if ((max_point_index >= 0) && ((point_index) >= max_point_index))
                        break;

                    // The index runs across segments and is only raised after the break check.
                    point_index++;

                    // Added after the sums, so the entry includes the step to the current point.
                    DistancesFromStartForEachPoint.Add(LengthGround);
                }
                // Carries the inner break out to the segment loop.
                if ((max_point_index >= 0) && ((point_index) >= max_point_index))
                    break;
            }

            // With zero or one point these keep their Init value of 0. Duration runs from the
            // track's first point to the last processed one, so pauses are inside it. PaceAvg
            // example: 1800 s over 6000 m gives 30 / 6 = 5 min/km. With LengthGround 0, the double
            // division yields infinity or NaN instead of throwing.
            if (Points > 1)
            {
                this.Duration = TimeDiff(track.GetPoint(0), last_join_p2);
                this.SpeedAverage = (this.DurationInMotion > 0) ? this.LengthGround / this.DurationInMotion : 0;
                this.MinHeight = minimum_height;
                this.MaxHeight = maximum_height;
                this.PaceAvg = this.DurationInMotion / 60.0 / (this.LengthGround * 0.001);
            }

            TrackPoint start_p = track.GetPoint(0);
            // GetPoint(0) may return null here, which leaves StartPoint at its reset value.
            if (start_p != null)
            {
                StartPoint.Set(start_p.Position);
            }


            // area
            List<TrackPoint> points = new List<TrackPoint>();
            TrackPoint temp;
            // Scratch point, reused for each lookup at a bounding-box edge.
            TrackPoint area_p = new TrackPoint();
            foreach (TrackSegment segment in track.Path)
            {
                foreach (TrackPoint point in segment.Points)
                {
                    temp = new TrackPoint();
                    // x becomes the distance in metres from the western box edge at the point's
                    // latitude, and y the distance from the southern edge at its longitude; each
                    // point is stored in temp as a planar metre pair. This pass covers every point
                    // of the track, whatever max_point_index was.
                    area_p.Position.Set(this.BoundingBox.LonMin, point.Position.Latitude);
                    temp.Position.Longitude = Distance(area_p, point);

                    area_p.Position.Set(point.Position.Longitude, this.BoundingBox.LatMin);
                    temp.Position.Latitude = Distance(area_p, point);

                    points.Add(temp);
                }
            }
            // Repeating the first point closes the ring; all segments are joined into one polygon.
            if (points.Count > 0)
                points.Add(points[0]);
            for (int i = 0; i < points.Count - 1; i++)
            {
                // Shoelace sum over the closed ring. Example square (0,0),(10,0),(10,10),(0,10):
                // only the third term is nonzero, (10-0)*(10+10)=200, and halving gives 100 m².
                this.Area += (points[i].Position.Longitude - points[i + 1].Position.Longitude) * (points[i].Position.Latitude + points[i + 1].Position.Latitude);
            }

            this.Area *= 0.5;
            // Abs makes the area independent of whether the points run clockwise or
            // counter-clockwise.
            this.Area = Math.Abs(this.Area);

            CalculationTimestamp = DateTime.Now;

            // Init has already reset IsRoute to false, so it turns true only when a maneuver was
            // found.
            if (FirstTurnType >= 0)
                IsRoute = true;

            sw.Stop();

            // Only these two notifications are raised; bindings to other properties are not told
            // of the new values.
            NotifyPropertyChanged("Segments");
            NotifyPropertyChanged("Points");

        }

        /// <summary>
        /// Haversine distance on a sphere, in metres. Math.Min keeps rounding error from pushing
        /// the Asin argument above 1. Example: a 1° latitude difference gives about 111,226 m. With
        /// flat false, the height difference is added as the second side of a right triangle.
        /// </summary>
        public double Distance(TrackPoint p1, TrackPoint p2, bool flat = true)
        {

            double dLat1InRad = (p1.Position.Latitude - p2.Position.Latitude) * (DEG_TO_RAD);
            double dLong1InRad = (p1.Position.Longitude - p2.Position.Longitude) * (DEG_TO_RAD);
            double dLatSinDiv2 = Math.Sin(dLat1InRad / 2);

            double dLongSinDiv2 = Math.Sin(dLong1InRad / 2);

            dLatSinDiv2 = (dLatSinDiv2 * dLatSinDiv2);

            dLongSinDiv2 = (dLongSinDiv2 * dLongSinDiv2);

            double a = Math.Cos(p1.Position.Latitude * (DEG_TO_RAD)) * Math.Cos(p2.Position.Latitude * (DEG_TO_RAD));
            double c = 2 * Math.Asin(Math.Min(1.0, Math.Sqrt(dLatSinDiv2 + (a * dLongSinDiv2))));
            double flat_distance = c * EARTH_RADIUS_IN_KM * 1000.0;

            if (flat)
                return flat_distance;
            else
            {
                // calculate distance with height
                double height_diff = p1.Height - p2.Height;
                return Math.Sqrt(flat_distance * flat_distance + height_diff * height_diff);
            }

        }

        /// <summary>
        /// Same as the non-flat branch of Distance but takes a precomputed flat distance, so
        /// Calculate runs the haversine only once per step.
        /// </summary>
        protected double DistanceWithHeight(double height1, double height2, double flat_distance)
        {
            // calculate distance with height
            double height_diff = height1 - height2;
            return Math.Sqrt(flat_distance * flat_distance + height_diff * height_diff);
        }

        /// <summary>
        /// Returns 0 when either timestamp is DateTime.MinValue, or when the time or distance is
        /// zero.
        /// </summary>
        public double Speed(TrackPoint p1, TrackPoint p2)
        {
            if (p1.Timestamp > DateTime.MinValue && p2.Timestamp > DateTime.MinValue)
            {

                double distance = Distance(p1, p2);
                double time = TimeDiff(p1, p2);

                if (time > 0 && distance > 0)
                {
                    return distance / time;
                }
            }

            return 0;
        }

        /// <summary>
        /// Overload for a distance already known; a non-positive distance returns 0 before the
        /// timestamps are read.
        /// </summary>
        protected double Speed(TrackPoint p1, TrackPoint p2, double distance)
        {
            if (distance > 0 && p1.Timestamp > DateTime.MinValue && p2.Timestamp > DateTime.MinValue)
            {
                double time = TimeDiff(p1, p2);

                if (time > 0)
                {
                    return distance / time;
                }
            }

            return 0;
        }

        public double TimeDiff(TrackPoint p1, TrackPoint p2)
        {
            // The absolute value makes the argument order irrelevant and keeps out-of-order
            // timestamps from producing negative time.
            return (Math.Abs(p1.Timestamp.Subtract(p2.Timestamp).TotalSeconds));
        }

        public String GetXMLElement()
        {
            // Writing with en-us forces '.' as the decimal separator, matching the culture that
            // ReadFromXMLElement parses with, whatever the UI culture is.
            System.Globalization.CultureInfo uic = new System.Globalization.CultureInfo("en-us");
            // Booleans render as True/False and Type as its enum name, which is the form
            // Convert.ToBoolean and Enum.Parse read back.
            string statisticsString = String.Format("<statistic><length>{0}</length><speed>{1}</speed><min_height>{2}</min_height><max_height>{3}</max_height><duration>{4}</duration><points>{5}</points><is_uploaded>{6}</is_uploaded><type>{7}</type><start_lon>{8}</start_lon><start_lat>{9}</start_lat><is_route>{10}</is_route><first_turn_type>{11}</first_turn_type></statistic>", 
                Length.ToString(uic), 
                SpeedAverage.ToString(uic), 
                MinHeight.ToString(uic),
                MaxHeight.ToString(uic),
                Duration.ToString(uic),
                Points,
                this.IsUploaded,
                this.Type,
                StartPoint.Longitude.ToString(uic),
                StartPoint.Latitude.ToString(uic),
                this.IsRoute,
                this.FirstTurnType);
            return statisticsString;
        }

        /// <summary>
        /// Missing elements fall back to defaults, but text that is present yet malformed throws
        /// from Convert or Enum.Parse. The type name must match in case because ignoreCase is
        /// false.
        /// </summary>
        public void ReadFromXMLElement(XElement xe)
        {
            if (xe == null)
                return;
            
            System.Globalization.CultureInfo uic = new System.Globalization.CultureInfo("en-us");
            Length = Convert.ToDouble(GetElement(xe, "length", "0.0"), uic);
            SpeedAverage = Convert.ToDouble(GetElement(xe, "speed", "0.0"), uic);
            MinHeight = Convert.ToDouble(GetElement(xe, "min_height", "0.0"), uic);
            MaxHeight = Convert.ToDouble(GetElement(xe, "max_height", "0.0"), uic);
            Duration = Convert.ToDouble(GetElement(xe, "duration", "0.0"), uic);
            Points = Convert.ToInt64(GetElement(xe, "points", "0"), uic);
            IsUploaded = Convert.ToBoolean(GetElement(xe, "is_uploaded", "false"));
            Type = (TrackType)Enum.Parse(typeof(TrackType), GetElement(xe, "type", "Unknown"), false);
            // Writes into the existing StartPoint instance rather than replacing it.
            StartPoint.Longitude = Convert.ToDouble(GetElement(xe, "start_lon", "0.0"), uic);
            StartPoint.Latitude = Convert.ToDouble(GetElement(xe, "start_lat", "0.0"), uic);
            IsRoute = Convert.ToBoolean(GetElement(xe, "is_route", "false"));
            FirstTurnType = Convert.ToInt32(GetElement(xe, "first_turn_type", "-1"), uic);
        }

        /// <summary>
        /// Returns the text of the first child with that name, or no_value when xe or the child is
        /// absent.
        /// </summary>
        protected string GetElement(XElement xe, XName name, string no_value = "")
        {
            if (xe == null)
                return no_value;
            
            XElement element = xe.Element(name);    
            if (element != null)
                return element.Value;
            return no_value;
        }

        public void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

    }
}
