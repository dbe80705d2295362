/*
 * Turns GPX files from isolated storage, plain or zipped, into Tracks and MapWaypoints. Load opens
 * the file and, for a zip, runs LoadFromStream once for each .gpx entry and gathers the tracks.
 * LoadAsync runs Load on the thread pool and raises LoadDone on the UI dispatcher. LoadFromStream
 * resets both results and walks the trk/trkseg/trkpt and wpt elements; ReadWayPoint picks a type
 * through WayPointTypes and passes any Groundspeak cache element to ReadCache. Numbers are parsed
 * with the en-US culture so '.' is read as the decimal mark whatever the device locale is.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using MyTrax.Model.Route;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;

namespace MyTrax.Model.GPX
{
    // GPX 1.0/1.1 tracks (with GPXWriter's maneuvers), waypoints and Groundspeak caches; each load replaces the last results.
    public class GPXReader
    {
        /// <summary>
        /// The type table given to the constructor; ReadWayPoint looks up every waypoint's type in
        /// it.
        /// </summary>
        protected WayPointTypes mWayPointTypes;
        /// <summary>
        /// Used for every number conversion so GPX values such as "47.5" parse the same on every
        /// locale.
        /// </summary>
        protected CultureInfo mCulture = new CultureInfo("en-US");

        // Groundspeak cache type names in the order of GeocacheType.
        protected static readonly string[] CacheTypeNames = { "Traditional Cache", "Multi-cache", "Earthcache", "Unknown Cache", "Event Cache", "Wherigo Cache", "Letterbox Hybrid", "Virtual Cache", "Webcam Cache", "Mega-Event Cache", "Cache In Trash Out Event" };
        /// <summary>
        /// ReadCache casts the position of a container name to GeocacheSize, so "Micro" becomes 0
        /// and "Large" becomes 3.
        /// </summary>
        protected static readonly string[] ContainerNames = { "Micro", "Small", "Regular", "Large" };

        public Tracks Tracks { get; set; }

        /// <summary>
        /// Null until the first load, and set back to null when an async load fails.
        /// </summary>
        public MapWaypoints WayPoints { get; set; }

        public event EventHandler<EventArgs> LoadDone;

        public GPXReader(WayPointTypes types)
        {
            mWayPointTypes = types;
            // WayPoints is left null here; LoadFromStream is the first code to create it.
            Tracks = new Tracks();
        }

        public void Load(string isoFile)
        {
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream = isoStore.OpenFile(isoFile, FileMode.Open, FileAccess.Read))
                {
                    // The extension alone decides the format, compared without regard to case.
                    if (!isoFile.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                    {
                        LoadFromStream(stream);
                        return;
                    }
                    // A zip (track import from the cloud) gives the tracks of all its GPX files.
                    Tracks all = new Tracks();
                    using (ZipArchive zip = new ZipArchive(stream))
                    {
                        foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name.EndsWith(".gpx", StringComparison.OrdinalIgnoreCase)))
                        {
                            using (Stream gpx = entry.Open())
                            {
                                LoadFromStream(gpx);
                            }
                            // Tracks must be copied out here because the next entry's
                            // LoadFromStream replaces it.
                            foreach (Track.Track tr in Tracks)
                            {
                                all.Add(tr);
                            }
                        }
                    }
                    // WayPoints ends up with only the last entry's waypoints, or keeps its earlier
                    // value when the archive holds no .gpx entry.
                    Tracks = all;
                }
            }
        }

        // LoadDone comes on the UI thread, also after a failed read (then with empty results).
        public void LoadAsync(string isoFile)
        {
            // Every exception is caught inside the work item so a bad file cannot end the
            // thread-pool thread.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    Load(isoFile);
                }
                catch (Exception)
                {
                    // Results from a read that failed partway are dropped in favour of empty
                    // tracks and no waypoints.
                    Tracks = new Tracks();
                    WayPoints = null;
                }
                // The handler runs through the dispatcher so it can update bound UI directly.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (LoadDone != null)
                    {
                        LoadDone(this, new EventArgs());
                    }
                });
            });
        }

        public void LoadFromStream(Stream stream)
        {
            // Both results are replaced before parsing, so a document that fails to load leaves
            // them empty instead of stale.
            Tracks = new Tracks();
            WayPoints = new MapWaypoints();
            XElement root = XDocument.Load(stream).Root;
            // The root's own default namespace is used, so GPX 1.0 and 1.1 files work with the
            // same element names.
            XNamespace ns = root.GetDefaultNamespace();

            // GPX 1.1 keeps name, desc and link in metadata, GPX 1.0 directly in gpx.
            XElement meta = root.Element(ns + "metadata") ?? root;
            foreach (XElement trk in root.Elements(ns + "trk"))
            {
                Track.Track tr = new Track.Track();
                // A track with no name or desc of its own takes the file-level value, and falls
                // back to "" when that is missing too.
                tr.Name = GetElement(trk, ns + "name", GetElement(meta, ns + "name", ""));
                tr.Description = GetElement(trk, ns + "desc", GetElement(meta, ns + "desc", ""));
                tr.Link = GetLink(trk, ns).Href;
                // GetLink returns "" for a missing href, so an empty Href means the track has no
                // link of its own.
                if (tr.Link.Length == 0)
                {
                    tr.Link = GetLink(meta, ns).Href;
                }
                foreach (XElement seg in trk.Elements(ns + "trkseg"))
                {
                    // Each trkseg opens a new segment and its points go into the last one, so a
                    // segment with no points stays empty.
                    tr.AppendSegment();
                    foreach (XElement pt in seg.Elements(ns + "trkpt"))
                    {
                        tr.Path[tr.Path.Count - 1].Points.Add(ReadTrackPoint(pt, ns));
                    }
                }
                Tracks.Add(tr);
            }
            foreach (XElement wpt in root.Elements(ns + "wpt"))
            {
                WayPoints.Add(ReadWayPoint(wpt, ns));
            }
        }

        protected TrackPoint ReadTrackPoint(XElement pt, XNamespace ns)
        {
            TrackPoint tp = new TrackPoint();
            // Position.Set takes longitude first. A trkpt missing lat or lon throws here and
            // aborts the whole load.
            tp.Position.Set(ParseDouble(pt.Attribute("lon").Value), ParseDouble(pt.Attribute("lat").Value));
            if (pt.Element(ns + "ele") != null)
            {
                tp.Height = ParseDouble(pt.Element(ns + "ele").Value);
            }
            if (pt.Element(ns + "time") != null)
            {
                // Local mode turns a UTC time such as "2020-01-01T12:00:00Z" into device-local
                // time.
                tp.Timestamp = XmlConvert.ToDateTime(pt.Element(ns + "time").Value, XmlDateTimeSerializationMode.Local);
            }
            // GPXWriter's maneuver element has the file's namespace; look it up by name only.
            XElement maneuver = pt.Descendants().FirstOrDefault(e => e.Name.LocalName == "maneuver");
            if (maneuver != null)
            {
                XNamespace mns = maneuver.Name.Namespace;
                tp.Maneuver = new Maneuver();
                // A missing turnType or direction reads as 0, and a missing narrative as an empty
                // string.
                tp.Maneuver.TurnType = Convert.ToInt32(GetElement(maneuver, mns + "turnType", "0"), mCulture);
                tp.Maneuver.Direction = Convert.ToInt32(GetElement(maneuver, mns + "direction", "0"), mCulture);
                tp.Maneuver.Narrative = GetElement(maneuver, mns + "narrative", "");
            }
            return tp;
        }

        protected MapWaypoint ReadWayPoint(XElement wpt, XNamespace ns)
        {
            string type = GetElement(wpt, ns + "type", "");
            string sym = GetElement(wpt, ns + "sym", "");
            // The type element is tried first and the sym element second; only the sym lookup
            // passes true.
            WayPointType wpt_type = mWayPointTypes.GetType(type, false) ?? mWayPointTypes.GetType(sym, true);
            // The Groundspeak cache element is a child of wpt in GPX 1.0 and inside extensions in 1.1.
            XElement cache = wpt.Descendants().FirstOrDefault(e => e.Name.LocalName == "cache");

            // Either a Groundspeak cache element or a type whose Class is GeocacheWayPoint makes
            // this a GeocacheWayPoint.
            MapWaypoint wp = (cache != null || wpt_type.Class == "GeocacheWayPoint") ? new GeocacheWayPoint() : new MapWaypoint();
            wp.WayPointType = wpt_type;
            wp.Name = GetElement(wpt, ns + "name", "");
            wp.Description = GetElement(wpt, ns + "desc", "");
            wp.Comment = GetElement(wpt, ns + "cmt", "");
            wp.Type = type;
            wp.Latitude = ParseDouble(wpt.Attribute("lat").Value);
            wp.Longitude = ParseDouble(wpt.Attribute("lon").Value);
            // A missing ele gives height 0, but an ele that is not a number throws.
            wp.Height = ParseDouble(GetElement(wpt, ns + "ele", "0"));
            if (wpt.Element(ns + "time") != null)
            {
                wp.DateTime = XmlConvert.ToDateTime(wpt.Element(ns + "time").Value, XmlDateTimeSerializationMode.Local);
            }
            Link link = GetLink(wpt, ns);
            wp.Link.Href = link.Href;
            wp.Link.Text = link.Text;

            GeocacheWayPoint gc = wp as GeocacheWayPoint;
            if (gc != null)
            {
                // For caches the wpt name holds the cache code, so it is copied into Code.
                gc.Code = wp.Name;
                // A cache counts as found when sym is "Geocache Found" or the chosen type's key
                // ends in "_found".
                gc.Found = sym.Equals("Geocache Found") || wpt_type.Key.EndsWith("_found");
                if (cache != null)
                {
                    // The cache element's own namespace is passed on, so the Groundspeak schema
                    // version does not matter.
                    ReadCache(gc, cache, cache.Name.Namespace);
                }
                if (gc.Found)
                {
                    // Runs after ReadCache so the found type is the last one set.
                    gc.WayPointType = gc.UpdateFoundState(mWayPointTypes, true);
                }
            }
            return wp;
        }

        // Filled as GeocachingManager.SetCacheProperties fills a cache from the Live API.
        protected void ReadCache(GeocacheWayPoint gc, XElement cache, XNamespace gs)
        {
            // A missing available attribute counts as available, and the comparison ignores case.
            gc.Available = GetAttribute(cache, "available", "True").Equals("True", StringComparison.OrdinalIgnoreCase);
            gc.Description = GetElement(cache, gs + "name", gc.Description);
            // The owner element is preferred, with placed_by as the fallback.
            gc.Owner = GetElement(cache, gs + "owner", GetElement(cache, gs + "placed_by", ""));
            XElement owner = cache.Element(gs + "owner");
            // OwnerID is 0 when there is no owner element or it has no id attribute.
            gc.OwnerID = owner != null ? Convert.ToInt64(GetAttribute(owner, "id", "0"), mCulture) : 0;
            // "Mystery Cache" becomes "Unknown Cache" and so index 3. A name not in the list gives
            // -1 and therefore NA.
            int idx = Array.IndexOf(CacheTypeNames, GetElement(cache, gs + "type", "").Replace("Mystery", "Unknown"));
            gc.CacheType = idx < 0 ? GeocacheType.NA : (GeocacheType)idx;
            idx = Array.IndexOf(ContainerNames, GetElement(cache, gs + "container", ""));
            // A container such as "Virtual" or "Other" is not in the list and becomes NotChoosen.
            gc.Container = idx < 0 ? GeocacheSize.NotChoosen : (GeocacheSize)idx;
            gc.Difficulty = ParseDouble(GetElement(cache, gs + "difficulty", "0"));
            gc.Terrain = ParseDouble(GetElement(cache, gs + "terrain", "0"));
            gc.Hint = GetElement(cache, gs + "encoded_hints", "");

            XElement short_desc = cache.Element(gs + "short_description");
            XElement long_desc = cache.Element(gs + "long_description");
            // The short description comes first, followed by a CRLF and a <br /> that separate it
            // from the long one.
            gc.LongDescription = short_desc == null ? string.Empty : short_desc.Value + "\r\n<br /> ";
            if (long_desc != null)
            {
                bool is_html = GetAttribute(long_desc, "html", "False").Equals("True", StringComparison.OrdinalIgnoreCase);
                // Plain-text descriptions get a <br /> after each CRLF so that line breaks survive
                // when shown as HTML; HTML is kept as it is.
                gc.LongDescription += is_html ? long_desc.Value : long_desc.Value.Replace("\r\n", "\r\n<br />");
            }

            // Logs and attributes are cleared first so the cache holds only what this file lists.
            gc.Logs.Clear();
            foreach (XElement l in cache.Descendants(gs + "log"))
            {
                GeocacheLog log = new GeocacheLog();
                // A log without a date gets DateTime's minimum date.
                log.Date = XmlConvert.ToDateTime(GetElement(l, gs + "date", "0001-01-01T00:00:00"), XmlDateTimeSerializationMode.Local);
                log.Type = GetElement(l, gs + "type", "");
                log.Finder = GetElement(l, gs + "finder", "");
                // FinderID is "" when there is no finder element or it has no id attribute.
                log.FinderID = l.Element(gs + "finder") != null ? GetAttribute(l.Element(gs + "finder"), "id", "") : "";
                log.Text = HtmlToAscii(GetElement(l, gs + "text", ""));
                gc.Logs.Add(log);
            }
            gc.Attributes.Clear();
            foreach (XElement a in cache.Descendants(gs + "attribute"))
            {
                // An attribute with no id reads as id 0, and one with no inc counts as included
                // ("1").
                gc.Attributes.Add(GeocacheAttributeTypes.GetAttribute(Convert.ToInt32(GetAttribute(a, "id", "0"), mCulture), GetAttribute(a, "inc", "1").Equals("1")));
            }
            // Runs last because it works on the LongDescription built above.
            gc.ExtractPicturesFromDescription();
        }

        // Line-breaking tags become '\n', other tags are dropped, entities decoded.
        public static string HtmlToAscii(string html)
        {
            // Null input gives an empty string instead of throwing.
            if (html == null)
            {
                return string.Empty;
            }
            // The optional \n before a break tag is consumed, so a line break next to a tag yields
            // only one newline. Example: "a\r\n<br />b" becomes "a\nb".
            string text = Regex.Replace(html.Replace("\r\n", "\n"), @"\n?<\s*(br|/p|/div|/li|/tr|/h\d)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            // After the line breaks are in place, all remaining tags are removed without
            // replacement.
            text = Regex.Replace(text, @"<[^>]*>", string.Empty);
            // Entities are decoded only after tags are removed, so "&lt;b&gt;" ends up as the
            // literal text "<b>" instead of being stripped.
            return WebUtility.HtmlDecode(text).Trim();
        }

        // GPX 1.1 link (href, text) or GPX 1.0 url/urlname.
        protected Link GetLink(XElement parent, XNamespace ns)
        {
            Link link = new Link();
            XElement e = parent.Element(ns + "link");
            if (e != null)
            {
                link.Href = GetAttribute(e, "href", "");
                link.Text = GetElement(e, ns + "text", "");
            }
            else
            {
                // With no link element the GPX 1.0 url and urlname children are used; both default
                // to "".
                link.Href = GetElement(parent, ns + "url", "");
                link.Text = GetElement(parent, ns + "urlname", "");
            }
            return link;
        }

        protected string GetElement(XElement parent, XName name, string default_value)
        {
            XElement e = parent.Element(name);
            // An element that is present but empty gives "", not the default.
            return e != null ? e.Value : default_value;
        }

        protected string GetAttribute(XElement e, string name, string default_value)
        {
            XAttribute a = e.Attribute(name);
            return a != null ? a.Value : default_value;
        }

        protected double ParseDouble(string text)
        {
            // Text that is not a number throws FormatException, which ends the whole load.
            return Convert.ToDouble(text, mCulture);
        }
    }
}
