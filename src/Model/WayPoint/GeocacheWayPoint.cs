/*
 * Models a geocache as a map waypoint carrying its code, state, ratings, owner, texts, logs,
 * attributes, pictures and stage waypoints. The copy constructor backs Clone, which also drops the
 * image. UpdateFoundState picks the marker kind for a found or unfound cache, and
 * ExtractPicturesFromDescription collects image addresses from the HTML description. ToString adds
 * a code-and-name label and a GPX waypoint with the cache extension. The static tables turn the
 * type and size enums into marker keys and GPX names by position, so their order must follow the
 * enums.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// A geocache: Name holds the code, Description the cache name; the stages are AdditionalWaypoints.
    /// </summary>
    public class GeocacheWayPoint : MapWaypoint
    {
        // indexed by GeocacheType
        protected static readonly string[] TypeKeys = { "traditional", "multi", "earth", "unknown", "event", "whereigo", "letterbox", "virtual", "webcam", "mega", "cito" };
        /// <summary>
        /// Indexed like TypeKeys but one entry longer, ending in Other; these are the GPX type
        /// names.
        /// </summary>
        protected static readonly string[] GpxTypeNames = { "Traditional Cache", "Multi-cache", "Earthcache", "Unknown Cache", "Event Cache", "Wherigo Cache",
            "Letterbox Hybrid", "Virtual Cache", "Webcam Cache", "Mega-Event Cache", "Cache In Trash Out Event", "Other" };
        // indexed by GeocacheSize
        protected static readonly string[] GpxContainers = { "Micro", "Small", "Regular", "Large", "Not chosen" };

        public string Code { get; set; }
        public bool Available { get; set; }
        public bool Found { get; set; }
        public bool IsLite { get; set; }
        public GeocacheType CacheType { get; set; }
        public GeocacheSize Container { get; set; }
        public double Difficulty { get; set; }
        public double Terrain { get; set; }
        public int FavoritePoints { get; set; }
        public string Owner { get; set; }
        public long OwnerID { get; set; }
        public string Hint { get; set; }
        public string LongDescription { get; set; }
        public DateTime DownloadDate { get; set; }
        public ObservableCollection<GeocacheLog> Logs { get; set; }
        public ObservableCollection<GeocacheAttribute> Attributes { get; set; }
        public ObservableCollection<GeocachePicture> Pictures { get; set; }
        public ObservableCollection<GeocacheDescriptionItem> DescriptionParts { get; set; }
        public MapWaypoints AdditionalWaypoints { get; set; }

        /// <summary>
        /// Lists show the cache name as the title and the code beneath it.
        /// </summary>
        public override string Title { get { return Description; } }
        public override string SubTitle { get { return Code; } }

        public GeocacheWayPoint()
        {
            // Empty strings rather than null, so ExtractPicturesFromDescription has text to search
            // even before a description is loaded.
            Code = Owner = Hint = LongDescription = string.Empty;
            Available = true;
            CacheType = GeocacheType.NA;
            Container = GeocacheSize.NotChoosen;
            FavoritePoints = -1;
            DownloadDate = DateTime.Now;
            Logs = new ObservableCollection<GeocacheLog>();
            Attributes = new ObservableCollection<GeocacheAttribute>();
            Pictures = new ObservableCollection<GeocachePicture>();
            DescriptionParts = new ObservableCollection<GeocacheDescriptionItem>();
            AdditionalWaypoints = new MapWaypoints();
        }

        /// <summary>
        /// The lists are new lists; the stages are cloned, logs, pictures and attributes shared.
        /// </summary>
        public GeocacheWayPoint(GeocacheWayPoint other) : base(other)
        {
            Code = other.Code;
            Available = other.Available;
            Found = other.Found;
            IsLite = other.IsLite;
            CacheType = other.CacheType;
            Container = other.Container;
            Difficulty = other.Difficulty;
            Terrain = other.Terrain;
            FavoritePoints = other.FavoritePoints;
            Owner = other.Owner;
            OwnerID = other.OwnerID;
            Hint = other.Hint;
            LongDescription = other.LongDescription;
            DownloadDate = other.DownloadDate;
            // New collections over the same items, so adding or removing logs on the copy leaves
            // the original's list unchanged while the log objects themselves are shared.
            Logs = new ObservableCollection<GeocacheLog>(other.Logs);
            Attributes = new ObservableCollection<GeocacheAttribute>(other.Attributes);
            Pictures = new ObservableCollection<GeocachePicture>(other.Pictures);
            DescriptionParts = new ObservableCollection<GeocacheDescriptionItem>(other.DescriptionParts);
            // Unlike the other lists, stages are cloned one by one through their own Clone.
            AdditionalWaypoints = new MapWaypoints();
            foreach (MapWaypoint stage in other.AdditionalWaypoints)
            {
                AdditionalWaypoints.Add(stage.Clone());
            }
        }

        public override MapWaypoint Clone()
        {
            // The clone starts without an image, whatever the original had.
            return new GeocacheWayPoint(this) { Image = null };
        }

        /// <summary>
        /// The marker kind of this cache type, found or not; an unknown type keeps the current one.
        /// </summary>
        public WayPointType UpdateFoundState(WayPointTypes types, bool found)
        {
            // With CacheType NA there is no key, so the current WayPointType comes back unchanged.
            if (CacheType == GeocacheType.NA) return WayPointType;
            // A found multi cache asks types for 'multi_found' and an unfound one for 'multi'. The
            // result is returned, not stored.
            return types.GetType(TypeKeys[(int)CacheType] + (found ? "_found" : string.Empty), true);
        }

        /// <summary>
        /// Adds the images of the long description that are not in Pictures yet; returns how many.
        /// </summary>
        public int ExtractPicturesFromDescription()
        {
            int added = 0;
            // Matches img tags with a quoted src, in any letter case, and captures the address.
            foreach (Match m in Regex.Matches(LongDescription, "<img[^>]+src\\s*=\\s*[\"']([^\"']+)[\"']", RegexOptions.IgnoreCase))
            {
                string url = m.Groups[1].Value;
                bool known = false;
                foreach (GeocachePicture p in Pictures)
                {
                    // A picture counts as known by either of its paths. An address repeated in the
                    // description is added only once, because by its second match the first copy
                    // is already in Pictures.
                    known |= url.Equals(p.Path) || url.Equals(p.OriginalPath);
                }
                if (!known)
                {
                    // Name is the text after the last slash, e.g. images/a.jpg gives a.jpg; with
                    // no slash it is the whole address.
                    Pictures.Add(new GeocachePicture { Path = url, OriginalPath = url, Name = url.Substring(url.LastIndexOf('/') + 1) });
                    added++;
                }
            }
            return added;
        }

        public override string ToString(WayPointToStringOption option)
        {
            switch (option)
            {
                case WayPointToStringOption.InformativeName:
                    // For example 'ABC12 - Old Mill', since Title is the cache name.
                    return Code + " - " + Title;
                case WayPointToStringOption.GPXExport:
                    CultureInfo ci = CultureInfo.InvariantCulture;
                    // The same type name goes into both the GPX type and the cache extension's
                    // type element.
                    string type = GpxTypeNames[(int)CacheType];
                    // The text starts with GpxStart() and ends by closing wpt. Code goes into name
                    // and the cache name into desc, and difficulty and terrain use the invariant
                    // culture, so 2.5 is never written as 2,5.
                    return string.Format("{0}<name>{1}</name><desc>{2}</desc><sym>{3}</sym><type>Geocache|{4}</type>" +
                        "<groundspeak:cache available=\"{5}\" archived=\"False\" xmlns:groundspeak=\"http://www.groundspeak.com/cache/1/0/1\">" +
                        "<groundspeak:name>{2}</groundspeak:name><groundspeak:placed_by>{6}</groundspeak:placed_by><groundspeak:owner id=\"{7}\">{6}</groundspeak:owner>" +
                        "<groundspeak:type>{4}</groundspeak:type><groundspeak:container>{8}</groundspeak:container>" +
                        "<groundspeak:difficulty>{9}</groundspeak:difficulty><groundspeak:terrain>{10}</groundspeak:terrain>" +
                        "<groundspeak:long_description html=\"True\">{11}</groundspeak:long_description><groundspeak:encoded_hints>{12}</groundspeak:encoded_hints>" +
                        "</groundspeak:cache></wpt>",
                        GpxStart(), Escape(Code), Escape(Description), Found ? "Geocache Found" : "Geocache", type, Available ? "True" : "False",
                        Escape(Owner), OwnerID, GpxContainers[(int)Container], Difficulty.ToString(ci), Terrain.ToString(ci), Escape(LongDescription), Escape(Hint));
                default:
                    // Other options fall back to the base waypoint's text.
                    return base.ToString(option);
            }
        }
    }
}
