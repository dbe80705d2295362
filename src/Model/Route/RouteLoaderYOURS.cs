/*
 * Requests a KML route from YOURS and turns its first coordinates element into a Track, then adds
 * maneuvers where the line bends. GetUrl picks foot, bicycle or motorcar and asks for the fastest
 * route unless the type is Shortest. Parse reads the points and compares the heading into and out
 * of every inner point. At each sharp bend it stores a maneuver with its turn type and generated
 * narrative, and then passes the track to Finish.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using MyTrax.Model.Track;

namespace MyTrax.Model.Route
{
    /// <summary>
    /// Routes from YOURS (yournavigation.org, KML): its answer has the line but no positioned
    /// instructions, so each bend of 67.5 degrees or more becomes a maneuver with the app's text.
    /// </summary>
    public class RouteLoaderYOURS : RouteLoader
    {
        public RouteLoaderYOURS()
        {
            RouteEngine = "YOURS";
        }

        protected override string GetUrl(PointD from, PointD to, RouteParameters parameters)
        {
            string vehicle = parameters.Type == RouteType.Pedestrian ? "foot" : (parameters.Type == RouteType.Bicycle ? "bicycle" : "motorcar");
            return string.Format(CultureInfo.InvariantCulture,
                "http://www.yournavigation.org/api/1.0/gosmore.php?format=kml&flat={0}&flon={1}&tlat={2}&tlon={3}&v={4}&fast={5}&layer=mapnik",
                from.Latitude, from.Longitude, to.Latitude, to.Longitude, vehicle, parameters.Type == RouteType.Shortest ? 0 : 1);
        }

        public override Track.Track Parse(string answer, RouteParameters parameters)
        {
            XNamespace kml = "http://earth.google.com/kml/2.0";
            // An answer without a coordinates element yields null.
            XElement coordinates = XDocument.Parse(answer).Descendants(kml + "coordinates").FirstOrDefault();
            if (coordinates == null)
                return null;
            Track.Track route = new Track.Track();
            // Tuples are separated by any whitespace and read as longitude, then latitude;
            // anything after the second comma is ignored.
            foreach (string pair in coordinates.Value.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] lonlat = pair.Split(',');
                route.AddPoint(new PointD(double.Parse(lonlat[0], CultureInfo.InvariantCulture), double.Parse(lonlat[1], CultureInfo.InvariantCulture)), 0);
            }
            List<TrackPoint> points = route.Path[0].Points;
            for (int i = 1; i + 1 < points.Count; i++)
            {
                // Clockwise bend in 45 degree steps, as TurnType counts them.
                int turn = ((int)Math.Round((Heading(points[i - 1], points[i]) - Heading(points[i], points[i + 1])) / 45.0) % 8 + 8) % 8;
                // Types 0, 1 and 7, straight on and slight bends, get no maneuver. The first and
                // last points are never checked.
                if (turn >= 2 && turn <= 6)
                {
                    points[i].Maneuver = new Maneuver();
                    points[i].Maneuver.TurnType = turn;
                    points[i].Maneuver.Narrative = TrackNavigation.GetManeuverText(points[i].Maneuver);
                }
            }
            return Finish(route, parameters);
        }

        /// <summary>
        /// Counter-clockwise angle of the way from a to b, east being 0.
        /// </summary>
        protected static double Heading(TrackPoint a, TrackPoint b)
        {
            // Longitude differences are scaled by the cosine of a's latitude so that east and
            // north steps compare as distances.
            return new PointD((b.Position.X - a.Position.X) * Math.Cos(a.Position.Latitude * Math.PI / 180.0), b.Position.Y - a.Position.Y).Degree();
        }
    }
}
