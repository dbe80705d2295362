// Stands in for the plain HTTP services: usage pings and route quota (do2.php), vector style files, POIs, help feeds, GPSies, Panoramio, the two routing services and the address search.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;

namespace MyTrax.Services
{
    /// <summary>
    /// Answers the requests that ServicesHost routes here by host, with one public method per
    /// service, building each reply from XML files under the data folder. The do2.php counts in the
    /// two dictionaries last for the life of the process and are read and written under a lock on
    /// events. Trackstats unwraps the base64 call and hands it to RouteUsage or Count. The routing
    /// handlers share Route, Meters and Compass.
    /// </summary>
    public class Web
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public static readonly byte[] Placeholder = System.IO.File.ReadAllBytes(Path.Combine(ServicesHost.DataFolder, "blank.png"));
        readonly Dictionary<string, int> routeCounts = new Dictionary<string, int>();
        readonly Dictionary<string, int> events = new Dictionary<string, int>();

        public static XElement Load(string name) { return XDocument.Load(Path.Combine(ServicesHost.DataFolder, name)).Root; }

        public Reply File(string name)
        {
            string path = Path.GetFullPath(Path.Combine(ServicesHost.DataFolder, name));
            if (!path.StartsWith(ServicesHost.DataFolder) || !System.IO.File.Exists(path))
                return Reply.NotFound();
            string ext = Path.GetExtension(path).ToLowerInvariant();
            return Reply.Bytes(System.IO.File.ReadAllBytes(path), ext == ".xml" ? "text/xml; charset=utf-8" : ext == ".png" ? "image/png" : ext == ".html" ? "text/html; charset=utf-8" : "application/octet-stream");
        }

        public static double Meters(double lat1, double lon1, double lat2, double lon2)
        {
            double dLat = (lat2 - lat1) * Math.PI / 180, dLon = (lon2 - lon1) * Math.PI / 180;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        static double D(XElement e, string name) { return double.Parse((string)e.Attribute(name), Inv); }

        // do2.php: the query is base64 with an 'F' put in at index 10; the answer is base64 with one character put in at index 6.
        public Reply Trackstats(Request r)
        {
            if (r.Path.StartsWith("/vfiles/"))
                return r.Path == "/vfiles/vfiles.xml" ? VFilesIndex() : File(r.Path.Substring(1));
            if (r.Path != "/do2.php")
                return Reply.NotFound();
            string wf = r.RawQuery.Substring(r.RawQuery.IndexOf("wf=") + 3);
            string call = Encoding.UTF8.GetString(Convert.FromBase64String(wf.Remove(10, 1)));
            Request inner = new Request { Path = call.Split('?')[0] };
            foreach (string pair in call.Substring(call.IndexOf('?') + 1).Split('&'))
                inner.Query[pair.Split('=')[0]] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1));
            string answer;
            lock (events)
                answer = inner.Path == "route_usage.php" ? RouteUsage(inner) : inner.Path == "ins_db.php" ? Count(inner) : "ERROR";
            string b64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(answer));
            return Reply.Text(b64.Insert(6, "x"));
        }

        string Count(Request r)
        {
            string key = r.Get("app") + "/" + r.Get("evt") + "/" + r.Get("val");
            events[key] = events.GetValueOrDefault(key) + 1;
            return "OK " + events[key];
        }

        /// <summary>The asked service while its daily quota for the device lasts, else another with quota left, else EXCEED.</summary>
        string RouteUsage(Request r)
        {
            List<XElement> services = Load("trackstats.xml").Elements("route_service").ToList();
            string asked = r.Get("rs", "").ToUpperInvariant();
            if (!services.Any(s => (string)s.Attribute("name") == asked))
                return "ERROR";
            foreach (XElement s in services.OrderBy(s => (string)s.Attribute("name") == asked ? 0 : 1))
            {
                string name = (string)s.Attribute("name"), key = r.Get("dev") + "/" + name + "/" + DateTime.UtcNow.ToString("yyyyMMdd");
                if (routeCounts.GetValueOrDefault(key) < (int)s.Attribute("daily_quota"))
                {
                    if (name == asked && r.Get("ins") == "1")
                        routeCounts[key] = routeCounts.GetValueOrDefault(key) + 1;
                    return name;
                }
            }
            return "EXCEED";
        }

        /// <summary>The index of the files under data/vfiles, dated by the online settings' system_files_date.</summary>
        Reply VFilesIndex()
        {
            string root = Path.Combine(ServicesHost.DataFolder, "vfiles");
            string date = (string)Load("online_settings.xml").Attribute("system_files_date");
            XElement index = new XElement("file_downloader", new XAttribute("main_local_folder", "vfiles"));
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                string folder = Path.GetDirectoryName(rel).Replace('/', '\\');
                index.Add(new XElement("file", new XAttribute("local_name", Path.GetFileName(rel)), new XAttribute("local_folder", folder),
                    new XAttribute("remote_file", "http://www.trackstats.example/vfiles/" + rel), new XAttribute("creation_date", date)));
            }
            return Reply.Xml(index);
        }

        // belteto.net: POI categories, tags, icons, search and details; the help, how-to and info feeds are files.
        public Reply Belteto(Request r)
        {
            XElement data = Load("poi.xml");
            switch (r.Path)
            {
                case "/amenity.php":
                    return Reply.Xml(new XElement("amenitys", data.Elements("amenity")));
                case "/amenity_tags.php":
                    return Reply.Xml(new XElement("tags", data.Elements("tag")));
                case "/pois.php":
                    double[] box = r.Get("bbox", "").Split(',').Select(v => double.Parse(v, Inv)).ToArray();
                    HashSet<string> catgs = r.Get("catg_ids") == null ? null : new HashSet<string>(r.Get("catg_ids").Split(','));
                    IEnumerable<XElement> pois = data.Elements("poi").Where(p => D(p, "lon") >= box[0] && D(p, "lat") >= box[1] && D(p, "lon") <= box[2] && D(p, "lat") <= box[3]
                        && (catgs == null || data.Elements("amenity").Any(a => (string)a.Attribute("id") == (string)p.Attribute("amenity_id") && catgs.Contains((string)a.Attribute("catg_id")))));
                    return Reply.Xml(new XElement("pois", pois.Take((int)r.Number("limit", 100)).Select(p => new XElement("poi", p.Attributes()))));
                case "/poi.php":
                    return Reply.Xml(new XElement("pois", data.Elements("poi").Where(p => (string)p.Attribute("id") == r.Get("id"))
                        .Select(p => new XElement("poi", p.Attributes(), new XElement("tags", p.Elements("tag"))))));
            }
            if (r.Path.StartsWith("/mapicons/"))
                return data.Elements("amenity").Any(a => "/mapicons/" + (string)a.Attribute("icon") == r.Path) ? Reply.Bytes(Placeholder, "image/png") : Reply.NotFound();
            return File("belteto" + r.Path);
        }

        // GPSies: the tracks in data/gpsies, their figures computed from the GPX files.
        public Reply Gpsies(Request r)
        {
            XElement index = Load("gpsies/tracks.xml");
            if (r.Path == "/download.do")
            {
                XElement t = index.Elements("track").FirstOrDefault(e => (string)e.Attribute("fileId") == r.Get("fileId"));
                // The filetype parameter is ignored, so every download returns the stored GPX
                // file, whatever format was asked for.
                return t == null ? Reply.NotFound() : File("gpsies/" + (string)t.Attribute("file"));
            }
            if (r.Path != "/api.do")
                return Reply.NotFound();
            XElement tracks = new XElement("tracks");
            foreach (XElement t in index.Elements("track"))
            {
                XElement gpx = Load("gpsies/" + (string)t.Attribute("file"));
                List<XElement> pts = gpx.Descendants().Where(e => e.Name.LocalName == "trkpt").ToList();
                double length = 0, up = 0, down = 0;
                List<double> ele = pts.Select(p => double.Parse(p.Elements().First(e => e.Name.LocalName == "ele").Value, Inv)).ToList();
                for (int i = 1; i < pts.Count; i++)
                {
                    length += Meters(D(pts[i - 1], "lat"), D(pts[i - 1], "lon"), D(pts[i], "lat"), D(pts[i], "lon"));
                    up += Math.Max(0, ele[i] - ele[i - 1]);
                    down += Math.Max(0, ele[i - 1] - ele[i]);
                }
                XElement first = pts[0], last = pts[pts.Count - 1];
                string property = Meters(D(first, "lat"), D(first, "lon"), D(last, "lat"), D(last, "lon")) < 200 ? "roundtrip" : "onewaytrip";
                bool near = r.Get("lat") == null || Meters(r.Number("lat"), r.Number("lon"), D(first, "lat"), D(first, "lon")) <= r.Number("perimeter") * 1000;
                Func<string, bool> match = name => r.Get(name) == null || ((string)t.Attribute(name) ?? "").IndexOf(r.Get(name), StringComparison.OrdinalIgnoreCase) >= 0;
                if (!near || !(r.Get("trackTypes") == null || r.Get("trackTypes").Split(',').Contains((string)t.Attribute("type"))) || !(r.Get("trackProperty") == null || r.Get("trackProperty") == property)
                    || length / 1000 < r.Number("minLength") || length / 1000 > r.Number("maxLength", double.MaxValue) || up < r.Number("minTotalAscent") || up > r.Number("maxTotalAscent", double.MaxValue)
                    || !match("country") || !match("zip") || !match("city") || !(r.Get("searchText") == null || ((string)t.Attribute("title")).IndexOf(r.Get("searchText"), StringComparison.OrdinalIgnoreCase) >= 0)
                    || !(r.Get("searchUsername") == null || string.Equals((string)t.Attribute("user"), r.Get("searchUsername"), StringComparison.OrdinalIgnoreCase)))
                    continue;
                Func<double, string> n = v => v.ToString("0.##", Inv);
                tracks.Add(new XElement("track",
                    new XElement("title", (string)t.Attribute("title")), new XElement("fileId", (string)t.Attribute("fileId")),
                    new XElement("downloadLink", "http://www.gpsies.com/download.do?fileId=" + (string)t.Attribute("fileId") + "&filetype=gpxTrk"),
                    new XElement("createdDate", (string)t.Attribute("created")), new XElement("changedDate", (string)t.Attribute("created")),
                    new XElement("trackProperty", property), new XElement("technicalTrackQuality", pts.Count > 5 ? 2 : 1),
                    new XElement("startPointLat", (string)first.Attribute("lat")), new XElement("startPointLon", (string)first.Attribute("lon")),
                    new XElement("endPointLat", (string)last.Attribute("lat")), new XElement("endPointLon", (string)last.Attribute("lon")),
                    new XElement("trackLengthM", n(length)), new XElement("countTrackpoints", pts.Count),
                    new XElement("altitudeMinHeightM", n(ele.Min())), new XElement("altitudeMaxHeightM", n(ele.Max())),
                    new XElement("totalAscentM", n(up)), new XElement("totalDescentM", n(down))));
            }
            XElement shown = new XElement("tracks", tracks.Elements().Take((int)r.Number("limit", 100)));
            return Reply.Xml(new XElement("gpsies", new XElement("meta", new XAttribute("resultSize", tracks.Elements().Count())), shown));
        }

        // Panoramio: photos of data/panoramio.xml in the box, most popular first; photo bytes for the photos it knows.
        public Reply Panoramio(Request r)
        {
            List<XElement> photos = Load("panoramio.xml").Elements("photo").ToList();
            if (r.Path.StartsWith("/photos/"))
                return photos.Any(p => r.Path.EndsWith("/" + (string)p.Attribute("id") + ".jpg")) ? Reply.Bytes(Placeholder, "image/png") : Reply.NotFound();
            if (r.Path.StartsWith("/user/"))
            {
                List<XElement> own = photos.Where(p => "/user/" + (string)p.Attribute("owner_id") == r.Path).ToList();
                return own.Count == 0 ? Reply.NotFound() : Reply.Text("<html><body><h1>" + (string)own[0].Attribute("owner") + "</h1><ul>"
                    + string.Concat(own.Select(p => "<li>" + (string)p.Attribute("title") + "</li>")) + "</ul></body></html>", "text/html; charset=utf-8");
            }
            if (r.Path != "/map/get_panoramas.php")
                return Reply.NotFound();
            List<XElement> inBox = photos.Where(p => D(p, "lon") >= r.Number("minx") && D(p, "lon") <= r.Number("maxx") && D(p, "lat") >= r.Number("miny") && D(p, "lat") <= r.Number("maxy"))
                .OrderByDescending(p => D(p, "popularity")).ToList();
            int from = (int)r.Number("from"), to = (int)r.Number("to", 20);
            var list = inBox.Skip(from).Take(Math.Max(0, to - from)).Select(p => new Dictionary<string, object>
            {
                ["photo_id"] = (long)p.Attribute("id"), ["photo_title"] = (string)p.Attribute("title"),
                ["photo_url"] = "http://www.panoramio.com/photo/" + (string)p.Attribute("id"),
                ["photo_file_url"] = "http://static.panoramio.com/photos/" + r.Get("size", "thumbnail") + "/" + (string)p.Attribute("id") + ".jpg",
                ["longitude"] = D(p, "lon"), ["latitude"] = D(p, "lat"), ["width"] = 240, ["height"] = 180,
                ["owner_id"] = (long)p.Attribute("owner_id"), ["owner_name"] = (string)p.Attribute("owner"),
                ["owner_url"] = "http://www.panoramio.com/user/" + (string)p.Attribute("owner_id"),
            });
            return Reply.Text(JsonSerializer.Serialize(new Dictionary<string, object> { ["count"] = inBox.Count, ["has_more"] = inBox.Count > to, ["photos"] = list }), "application/json");
        }

        // Nominatim address search: the places of data/places.xml whose display name holds the term; bounded=1 keeps those in the viewbox.
        static Reply Nominatim(Request r)
        {
            string q = r.Get("q", "");
            double[] box = r.Get("viewbox", "0,0,0,0").Split(',').Select(v => double.Parse(v, Inv)).ToArray();
            // A real address search geocodes over map data; here a place matches only when its
            // display_name in places.xml contains q, ignoring case, and an empty q matches
            // nothing.
            IEnumerable<XElement> places = Load("places.xml").Elements("place").Where(p => q.Length > 0 && ((string)p.Attribute("display_name")).Contains(q, StringComparison.OrdinalIgnoreCase)
                && (r.Get("bounded") != "1" || D(p, "lon") >= box[0] && D(p, "lat") >= box[1] && D(p, "lon") <= box[2] && D(p, "lat") <= box[3]));
            return Reply.Xml(new XElement("searchresults", new XAttribute("querystring", q), places.Take((int)r.Number("limit", 10))));
        }

        /// <summary>The route from A to B: first along the meridian of A, then along the parallel of B; the bend is a turn.</summary>
        static List<double[]> Route(Request r, string from, string to)
        {
            double[] a = r.Get(from).Split(',').Select(v => double.Parse(v, Inv)).ToArray(), b = r.Get(to).Split(',').Select(v => double.Parse(v, Inv)).ToArray();
            List<double[]> points = new List<double[]> { a };
            if (a[0] != b[0] && a[1] != b[1])
                points.Add(new[] { b[0], a[1] });
            points.Add(b);
            return points;
        }

        static string Compass(double[] p, double[] q)
        {
            string[] names = { "north", "northeast", "east", "southeast", "south", "southwest", "west", "northwest" };
            double deg = Math.Atan2((q[1] - p[1]) * Math.Cos(p[0] * Math.PI / 180), q[0] - p[0]) * 180 / Math.PI;
            return names[((int)Math.Round(deg / 45) % 8 + 8) % 8];
        }

        public Reply MapQuest(Request r)
        {
            if (r.Path == "/nominatim/v1/search")
                return Nominatim(r);
            if (r.Path != "/directions/v2/route")
                return Reply.NotFound();
            if (r.Get("from") == null || r.Get("to") == null)
                return Reply.Text("{\"info\":{\"statuscode\":400,\"messages\":[\"from and to are needed\"]}}", "application/json");
            // A real directions service follows the road network; here the shape is the at most
            // three points from Route, so the distances are great-circle lengths of those legs,
            // not road lengths.
            List<double[]> pts = Route(r, "from", "to");
            int[] direction = { 1, 3, 8, 5, 4, 6, 7, 2 };
            string[] names = { "north", "northeast", "east", "southeast", "south", "southwest", "west", "northwest" };
            var maneuvers = new List<object>();
            double total = 0;
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                string heading = Compass(pts[i], pts[i + 1]);
                double dist = Meters(pts[i][0], pts[i][1], pts[i + 1][0], pts[i + 1][1]) / 1000;
                total += dist;
                int turn = 0;
                if (i > 0)
                {
                    int bend = ((Array.IndexOf(names, heading) - Array.IndexOf(names, Compass(pts[i - 1], pts[i]))) % 8 + 8) % 8;
                    turn = bend == 2 ? 2 : 6;
                }
                maneuvers.Add(new { turnType = turn, direction = direction[Array.IndexOf(names, heading)], distance = dist,
                    narrative = (i == 0 ? "Start out going " + heading : "Turn " + (turn == 2 ? "right" : "left") + " to go " + heading) + string.Format(Inv, " for {0:0.0} km.", dist) });
            }
            maneuvers.Add(new { turnType = -1, direction = 0, distance = 0.0, narrative = "You have arrived at your destination." });
            var answer = new
            {
                info = new { statuscode = 0, messages = new string[0] },
                route = new
                {
                    distance = total,
                    shape = new { shapePoints = pts.SelectMany(p => p), maneuverIndexes = Enumerable.Range(0, pts.Count) },
                    legs = new[] { new { distance = total, maneuvers } },
                },
            };
            return Reply.Text(JsonSerializer.Serialize(answer), "application/json");
        }

        public Reply Yours(Request r)
        {
            if (r.Path != "/api/1.0/gosmore.php" || r.Get("flat") == null || r.Get("tlat") == null)
                return Reply.NotFound();
            r.Query["from"] = r.Get("flat") + "," + r.Get("flon");
            r.Query["to"] = r.Get("tlat") + "," + r.Get("tlon");
            // As with MapQuest, the KML line has at most three points, and its distance is the sum
            // of the great-circle legs, not the length of a road route.
            List<double[]> pts = Route(r, "from", "to");
            double total = 0;
            for (int i = 1; i < pts.Count; i++)
                total += Meters(pts[i - 1][0], pts[i - 1][1], pts[i][0], pts[i][1]) / 1000;
            XNamespace kml = "http://earth.google.com/kml/2.0";
            return Reply.Text(new XElement(kml + "kml", new XElement(kml + "Document",
                new XElement(kml + "distance", total.ToString("0.000", Inv)),
                new XElement(kml + "Folder", new XElement(kml + "Placemark", new XElement(kml + "LineString",
                    new XElement(kml + "coordinates", string.Join("\n", pts.Select(p => string.Format(Inv, "{0},{1}", p[1], p[0]))))))))).ToString(),
                "application/vnd.google-earth.kml+xml");
        }
    }
}
