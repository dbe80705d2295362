/*
 * Turns a waypoint collection or a recorded track into GPX XML text, built by string concatenation
 * rather than an XML writer. The waypoint overload leaves each waypoint's markup to the waypoint's
 * own export formatting and only supplies the document wrapper, switching schema when a geocache
 * is present. The track overload writes metadata, then one trkseg per segment and one trkpt per
 * point, with an optional maneuver extension on a point. Track free text passes through
 * EscapeString, and numbers use a fixed culture so the output does not depend on device settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;
using System.Globalization;
using MyTrax.Model.WayPoint;
using MyTrax.Model.Track;

namespace MyTrax.Model.GPX
{
    public class GPXWriter
    {
        public GPXWriter()
        {
            
        }

        /// <summary>
        /// Returns an empty string for null; an empty collection yields a gpx element with no
        /// waypoints in it.
        /// </summary>
        public string BuildGPX(MapWaypoints wpts)
        {
            if (wpts == null) return String.Empty;
            string gpx = string.Empty;
            string xmlheader = @"<?xml version=""1.0"" encoding=""utf-8""?>";
            bool is_geocache = false;
            // The test compares exact runtime types, so an instance of a class derived from
            // GeocacheWayPoint does not count as a geocache here.
            foreach(MapWaypoint wpt in wpts)
                if(wpt.GetType() == typeof(GeocacheWayPoint))
                {
                    is_geocache = true;
                    break;
                }

            string gpxheader = @"<gpx creator=""belteto"" version=""1.1"" xmlns=""http://www.topografix.com/GPX/1/1"">";
            // A single geocache among the waypoints makes the whole file use GPX 1.0 plus the
            // cache schema instead of GPX 1.1.
            if (is_geocache)
                gpxheader = @"<gpx xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" version=""1.0"" creator=""belteto"" xsi:schemaLocation=""http://www.topografix.com/GPX/1/0 http://www.topografix.com/GPX/1/0/gpx.xsd http://www.groundspeak.com/cache/1/0/1 http://www.groundspeak.com/cache/1/0/1/cache.xsd"" xmlns=""http://www.topografix.com/GPX/1/0"">";

            string wpt_string = string.Empty;
            foreach(MapWaypoint wpt in wpts)
            {
                string txt_waypoint = wpt.ToString(WayPointToStringOption.GPXExport);
                wpt_string = string.Format("{0}{1}\r\n", wpt_string, txt_waypoint);
            }
            gpx = string.Format("{0}\r\n{1}\r\n{2}\r\n</gpx>", xmlheader, gpxheader, wpt_string);
            return gpx;
        }

        public string BuildGPX(Track.Track tr)
        {
            if (tr == null) return String.Empty;
            // The fixed culture keeps the decimal separator a dot, so a latitude of 47.5 is
            // written "47.5" even on a device whose language uses a decimal comma.
            CultureInfo ci = new CultureInfo("en-us");
            string gpx = string.Empty;
            string xmlheader = @"<?xml version=""1.0"" encoding=""utf-8""?>";
            string gpxheader = @"<gpx creator=""belteto"" version=""1.1"" xmlns=""http://www.topografix.com/GPX/1/1"">";
            // Name is written twice, once into metadata and once as the trk name. Link is inserted
            // escaped.
            string trkheader = string.Format(
                 @"<metadata><name>{0}</name><desc>{1}</desc><link href=""{2}"" /></metadata>" +
                  "<trk><name>{3}</name>", 
                EscapeString(tr.Name), EscapeString(tr.Description), EscapeString(tr.Link ?? string.Empty), EscapeString(tr.Name));
                  
            string trksegheader = string.Empty;
            foreach(MyTrax.Model.Track.TrackSegment seg in tr.Path)
            {
                trksegheader += "<trkseg>\r\n";
                List<string> trkpts = new List<string>();

                string narrative = string.Empty;

                foreach(MyTrax.Model.Track.TrackPoint wpt in seg.Points)
                {
                    // Reset for every point so that a point without a maneuver does not repeat the
                    // previous point's extensions.
                    narrative = string.Empty;
                    if (wpt.Maneuver != null)
                    {
                        narrative = string.Format(@"<extensions><maneuver><turnType>{0}</turnType><direction>{1}</direction><narrative>{2}</narrative></maneuver></extensions>",
                            wpt.Maneuver.TurnType, wpt.Maneuver.Direction, EscapeString(wpt.Maneuver.Narrative)
                        );
                    }

                    trkpts.Add(string.Format(@"<trkpt lat=""{0}"" lon=""{1}""><ele>{2}</ele><time>{3}</time>{4}</trkpt>" + "\r\n",
                             wpt.Position.Latitude.ToString(ci), 
                             wpt.Position.Longitude.ToString(ci), 
                             wpt.Height.ToString(ci), 
                             wpt.Timestamp.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffK"),
                             narrative));
                }
                trksegheader += string.Concat(trkpts.ToArray());
                trksegheader += "</trkseg>\r\n";
            }

            trkheader += string.Format(@"{0}</trk>" + "\r\n", trksegheader);
            gpx = string.Format(@"{0}" + "\r\n" + @"{1}" + "\r\n" + @"{2}" + "\r\n" + "</gpx>", xmlheader, gpxheader, trkheader);
            return gpx;
        }

       /// <summary>
       /// The ampersand is replaced first; replacing it later would turn the entities made by the
       /// other replacements into "&amp;amp;lt;" and the like. Example: a&lt;b &amp; "c" becomes
       /// a&amp;lt;b &amp;amp; &amp;quot;c&amp;quot;.
       /// </summary>
       protected string EscapeString(string str)
        {
            str = str.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
            return str;
        }
    }
}
