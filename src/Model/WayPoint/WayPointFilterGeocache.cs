/*
 * Decides, for a geocache search, which caches are hidden: IsFilterOut tests a waypoint against
 * the chosen cache types, the difficulty and terrain ranges, found and inactive caches, and name
 * and owner texts. TypeFlags lists the type switches in the order of GeocacheType values, so
 * IsFilterOut can index it by the cache type and ToString can pair it with the localized type
 * names. ToString gives a one-line summary of the ranges and the types that are switched on.
 * Waypoints that are not GeocacheWayPoint objects are never filtered out.
 */
using System;

namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// The geocache search filter: sent with online searches and applied to the caches of local files.
    /// Waypoints that are not caches pass it.
    /// </summary>
    public class WayPointFilterGeocache : IWayPointFilter
    {
        public int DifficultyFrom { get; set; }
        public int DifficultyTo { get; set; }
        public int TerrainFrom { get; set; }
        public int TerrainTo { get; set; }
        public bool CacheTypeTraditional { get; set; }
        public bool CacheTypeMulti { get; set; }
        public bool CacheTypeUnknown { get; set; }
        public bool CacheTypeEarth { get; set; }
        public bool CacheTypeEvent { get; set; }
        public bool CacheTypeWhereigo { get; set; }
        public bool CacheTypeLetterbox { get; set; }
        public bool CacheTypeMegaEvent { get; set; }
        public bool CacheTypeTrashOut { get; set; }
        public bool CacheTypeVirtual { get; set; }
        public bool CacheTypeWebcam { get; set; }
        public bool HideMyFinds { get; set; }
        public bool HideMyCaches { get; set; }
        public bool HideInactiveCaches { get; set; }
        public bool ShowAdditionalWaypoints { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }

        /// <summary>
        /// The defaults let every cache through: ranges 1 to 5, every type on, and no hide option
        /// set.
        /// </summary>
        public WayPointFilterGeocache()
        {
            DifficultyFrom = TerrainFrom = 1;
            DifficultyTo = TerrainTo = 5;
            CacheTypeTraditional = CacheTypeMulti = CacheTypeUnknown = CacheTypeEarth = CacheTypeEvent = CacheTypeWhereigo = true;
            CacheTypeLetterbox = CacheTypeMegaEvent = CacheTypeTrashOut = CacheTypeVirtual = CacheTypeWebcam = true;
            ShowAdditionalWaypoints = true;
            Name = Owner = string.Empty;
        }

        /// <summary>
        /// The type switches in the order of GeocacheType.
        /// </summary>
        protected bool[] TypeFlags()
        {
            // The array is indexed by (int)GeocacheType, so its order must follow that enum;
            // adding a type means adding a switch here at the same position and a name in
            // ToString.
            return new bool[] { CacheTypeTraditional, CacheTypeMulti, CacheTypeEarth, CacheTypeUnknown, CacheTypeEvent, CacheTypeWhereigo,
                CacheTypeLetterbox, CacheTypeVirtual, CacheTypeWebcam, CacheTypeMegaEvent, CacheTypeTrashOut };
        }

        public bool IsFilterOut(MapWaypoint waypoint)
        {
            // Any other kind of waypoint gives null here and is kept.
            GeocacheWayPoint gc = waypoint as GeocacheWayPoint;
            if (gc == null) return false;
            // A cache of type NA is never rejected for its type. Difficulty and terrain must lie
            // inside the inclusive ranges: with range 2 to 3, a cache rated 1 or 4 is filtered
            // out. Name is a case-insensitive part of Title, so "bridge" keeps "Old Bridge"; Owner
            // must equal the cache owner, also ignoring case. Empty Name or Owner texts are not
            // checked.
            return (gc.CacheType != GeocacheType.NA && !TypeFlags()[(int)gc.CacheType])
                || gc.Difficulty < DifficultyFrom || gc.Difficulty > DifficultyTo
                || gc.Terrain < TerrainFrom || gc.Terrain > TerrainTo
                || (HideMyFinds && gc.Found) || (HideInactiveCaches && !gc.Available)
                || (Name.Length > 0 && gc.Title.IndexOf(Name, StringComparison.OrdinalIgnoreCase) < 0)
                || (Owner.Length > 0 && !Owner.Equals(gc.Owner, StringComparison.OrdinalIgnoreCase));
        }

        public override string ToString()
        {
            // Same order as TypeFlags, so names[i] labels flags[i].
            string[] names = { AppResources.String_Traditional, AppResources.String_Multi, AppResources.String_Earthcache, AppResources.String_Unknown,
                AppResources.String_Event, AppResources.String_Wherigo, AppResources.String_Letterbox, AppResources.String_Virtual,
                AppResources.String_Webcam, AppResources.String_MegaEvent, AppResources.String_CacheinTrashOut };
            bool[] flags = TypeFlags();
            // Starts with both ranges, for example the localized label for difficulty followed by
            // "1-5", then the same for terrain; each type that is switched on is appended after a
            // comma.
            string text = string.Format("{0} {1}-{2}, {3} {4}-{5}", AppResources.String_Difficulty, DifficultyFrom, DifficultyTo,
                AppResources.String_Terrain, TerrainFrom, TerrainTo);
            for (int i = 0; i < flags.Length; i++)
            {
                if (flags[i]) text += ", " + names[i];
            }
            return text;
        }
    }
}
