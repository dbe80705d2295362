/*
 * Builds the fixed catalogue of way point types and resolves a type from any of several names for
 * it. Fill appends each entry to the observable collection in display order and registers it in a
 * private dictionary under its key, its localized name and, for some entries, extra external
 * names. The string indexer searches the collection by key alone, while GetType searches the
 * dictionary and falls back to the "standard" entry through that indexer. Fill must run exactly
 * once before lookups are useful, because both the collection and the dictionary start empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// Collection of way point types that doubles as a name resolver; because it derives from
    /// ObservableCollection, every Add in Fill raises CollectionChanged, so bound lists update as
    /// entries arrive and show them in insertion order.
    /// </summary>
    public class WayPointTypes : ObservableCollection<WayPointType>
    {
        /// <summary>
        /// Maps every accepted spelling to its entry: the key, the localized name and any extra
        /// import names. Several strings point to the same instance, so the dictionary holds more
        /// entries than the collection. Lookups use the default ordinal, case-sensitive comparer.
        /// </summary>
        protected Dictionary<string, WayPointType> mAlternateNames = new Dictionary<string, WayPointType>();

        /// <summary>
        /// returns a symbol or null
        /// </summary>
        public WayPointType this[string key]
        {
            // A linear scan over the collection that compares only Key and never consults
            // mAlternateNames, so a localized name or import name passed here returns null even
            // though GetType would resolve it.
            get
            {
                // Scans in insertion order and returns the first match; since Fill adds "standard"
                // first, the fallback lookup used by GetType ends on the first iteration.
                foreach (WayPointType t in this)
                {
                    // Equals is ordinal and case-sensitive, so "Standard" does not match
                    // "standard"; a null key never matches and the scan falls through to null.
                    if (t.Key.Equals(key))
                    {
                        return t;
                    }
                }
                // Reached when nothing matches, including when the collection is empty because
                // Fill has not run yet.
                return null;                
            }
        }

        /// <summary>
        /// Populates the collection and the alias dictionary in one pass. Dictionary.Add throws
        /// ArgumentException on a repeated key, so this may run only once per instance, and no two
        /// registered strings may be equal. A second call would append another "standard" entry to
        /// the collection and then throw at its first alias.
        /// </summary>
        public void Fill()
        {
            // A single variable is reused for every entry, but each block assigns a fresh
            // WayPointType before setting fields, so no two entries share an instance.
            WayPointType item = null;
            
            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_standard2.png";
            item.Key = "standard";
            // Name, Symbol and Type all receive the same localized string, so the name alias added
            // below depends on the current resource language: a name saved under one language will
            // not resolve under another, while the key always will.
            item.Name = item.Symbol = item.Type = AppResources.String_Standard;
            item.TypeEnum = WayPointTypeEnum.Standard;

            // Collection order is display order and also fixes which entry the key indexer finds
            // first; keep "standard" as the first entry.
            this.Add(item);
            // Registering the key makes GetType resolve the same language-independent keys that
            // the indexer accepts.
            mAlternateNames.Add(item.Key, item);
            // The localized name is registered as a second alias; if a translation ever equals
            // another entry's key or name, Dictionary.Add throws here and Fill stops with the
            // collection only partly filled.
            mAlternateNames.Add(item.Name, item);


            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/address_logo.png";
            item.Key = "address";
            item.Name = item.Symbol = item.Type = AppResources.String_Address;
            item.TypeEnum = WayPointTypeEnum.Address;
            // Class is set only on some entries; the standard entry above and the flag, point,
            // parking and pin entries never set it here, so code that reads Class must expect
            // whatever default WayPointType gives it.
            item.Class = "NominatimWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_track_roundtrip.png";
            item.Key = "track_roundtrip";
            item.Name = item.Symbol = item.Type =  AppResources.String_Roundtrip;
            item.TypeEnum = WayPointTypeEnum.Track_Roundtrip;
            item.Class = "GPSiesWaypoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_track_oneway.png";
            item.Key = "track_oneway";
            item.Name = item.Symbol = item.Type =  AppResources.String_Oneway_trip;
            item.TypeEnum = WayPointTypeEnum.Track_Oneway;
            item.Class = "GPSiesWaypoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_flag_green.png";
            item.Key = "flag_green";
            item.Name = item.Symbol = item.Type = AppResources.String_Flag_Green;
            item.TypeEnum = WayPointTypeEnum.FlagGreen;
            // OffsetX and OffsetY are set only on the three flag entries and the target entry;
            // every flag uses 15 and -15, and the target uses 13 and -15.
            item.OffsetX = 15;
            item.OffsetY = -15;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_flag_blue.png";
            item.Key = "flag_blue";
            item.Name = item.Symbol = item.Type = AppResources.String_Flag_Blue;
            item.TypeEnum = WayPointTypeEnum.FlagBlue;
            item.OffsetX = 15;
            item.OffsetY = -15;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_flag_red.png";
            // This entry's key is "final" although its icon is the red flag, so lookups by a
            // colour-style key such as "flag_red" miss it and fall back to "standard".
            item.Key = "final";
            item.Name = item.Symbol = item.Type = AppResources.String_Final_Location;
            item.TypeEnum = WayPointTypeEnum.Final;
            item.OffsetX = 15;
            item.OffsetY = -15;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            // An extra alias in "category|name" form, so a type string in that form resolves to
            // this entry; it is registered in addition to the key and the localized name.
            mAlternateNames.Add("Waypoint|Final Location", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_flag_target.png";
            item.Key = "target";
            item.Name = item.Symbol = item.Type = AppResources.String_Target;
            item.TypeEnum = WayPointTypeEnum.Target;
            item.OffsetX = 13;
            item.OffsetY = -15;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_panoramio2.png";
            item.Key = "panoramio";
            // The name here is a fixed literal, not a resource, so it does not change with
            // language. The key "panoramio" and this name differ only in case, and because the
            // comparer is case-sensitive they are stored as two separate aliases instead of
            // colliding.
            item.Name = item.Symbol = item.Type =  "Panoramio";
            item.TypeEnum = WayPointTypeEnum.Panoramio;
            item.Class = "PanoramioWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_traditional.png";
            item.Key = "traditional";
            item.Name = item.Symbol = item.Type =  AppResources.String_Traditional;
            item.TypeEnum = WayPointTypeEnum.GeocacheTraditional;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            // Each geocache kind below registers a "Geocache|..." alias, and every "found" variant
            // registers the same text with " Found" appended, so the plain and found forms resolve
            // to different entries.
            mAlternateNames.Add("Geocache|Traditional Cache", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_traditional_found.png";
            item.Key = "traditional_found";
            item.Name = item.Symbol = item.Type =  AppResources.String_Traditional_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheTraditionalFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            // Example: GetType("Geocache|Traditional Cache Found") returns the traditional_found
            // entry, while the string without " Found" returns the traditional entry above.
            mAlternateNames.Add("Geocache|Traditional Cache Found", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_multi.png";
            item.Key = "multi";
            item.Name = item.Symbol = item.Type = AppResources.String_Multi;
            item.TypeEnum = WayPointTypeEnum.GeocacheMulti;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Multi-cache", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_multi_found.png";
            item.Key = "multi_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Multi_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheMultiFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Multi-cache Found", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_unknown.png";
            item.Key = "unknown";
            item.Name = item.Symbol = item.Type = AppResources.String_Unknown;
            item.TypeEnum = WayPointTypeEnum.GeocacheUnknown;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Unknown Cache", item);
            // The unknown entry takes two external aliases, so both "Geocache|Unknown Cache" and
            // "Geocache|Mystery Cache" resolve to this same instance.
            mAlternateNames.Add("Geocache|Mystery Cache", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_unknown_found.png";
            item.Key = "unknown_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Unknown_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheUnknownFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Unknown Cache Found", item);
            // The found variant mirrors the pair above with " Found" added, so both spellings land
            // on unknown_found.
            mAlternateNames.Add("Geocache|Mystery Cache Found", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_earth.png";
            item.Key = "earth";
            item.Name = item.Symbol = item.Type = AppResources.String_Earthcache;
            item.TypeEnum = WayPointTypeEnum.GeocacheEarth;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Earthcache", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_earth_found.png";
            item.Key = "earth_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Earthcache_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheEarthFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Earthcache Found", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_event.png";
            item.Key = "event";
            item.Name = item.Symbol = item.Type =AppResources.String_Event;
            item.TypeEnum = WayPointTypeEnum.GeocacheEvent;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Event Cache", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_event_found.png";
            item.Key = "event_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Event_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheEventFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Event Cache Found", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_mega.png";
            item.Key = "mega";
            item.Name = item.Symbol = item.Type = AppResources.String_MegaEvent;
            item.TypeEnum = WayPointTypeEnum.GeocacheMegaEvent;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Mega-Event Cache", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_mega_found.png";
            item.Key = "mega_found";
            item.Name = item.Symbol = item.Type = AppResources.String_MegaEvent_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheMegaEventFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Mega-Event Cache Found", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_whereigo.png";
            // The key, icon name and enum member use the spelling "whereigo", but the extra
            // aliases use "Wherigo"; callers passing a key must use the former and import names
            // the latter.
            item.Key = "whereigo";
            item.Name = item.Symbol = item.Type = AppResources.String_Wherigo;
            item.TypeEnum = WayPointTypeEnum.GeocacheWhereigo;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Wherigo Cache", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_whereigo_found.png";
            item.Key = "whereigo_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Wherigo_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheWhereigoFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Wherigo Cache Found", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_letterbox.png";
            item.Key = "letterbox";
            item.Name = item.Symbol = item.Type = AppResources.String_Letterbox;
            item.TypeEnum = WayPointTypeEnum.GeocacheLetterbox;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Letterbox Hybrid", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_letterbox_found.png";
            item.Key = "letterbox_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Letterbox_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheLetterboxFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Letterbox Hybrid Found", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_virtual.png";
            item.Key = "virtual";
            item.Name = item.Symbol = item.Type = AppResources.String_Virtual;
            item.TypeEnum = WayPointTypeEnum.GeocacheVirtual;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Virtual Cache", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_virtual_found.png";
            item.Key = "virtual_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Virtual_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheVirtualFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Virtual Cache Found", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_webcam.png";
            item.Key = "webcam";
            item.Name = item.Symbol = item.Type = AppResources.String_Webcam;
            item.TypeEnum = WayPointTypeEnum.GeocacheWebcam;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Webcam Cache", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_webcam_found.png";
            item.Key = "webcam_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Webcam_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheWebcamFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Webcam Cache Found", item);


            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_trash_out.png";
            item.Key = "cito";
            // The key "cito" is registered as written; the long form appears only in the
            // "Geocache|Cache In Trash Out Event" alias below.
            item.Name = item.Symbol = item.Type = AppResources.String_CacheinTrashOut;
            item.TypeEnum = WayPointTypeEnum.GeocacheTrashOut;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Cache In Trash Out Event", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_geocache_trash_out_found.png";
            item.Key = "cito_found";
            item.Name = item.Symbol = item.Type = AppResources.String_CacheinTrashOut_Found;
            item.TypeEnum = WayPointTypeEnum.GeocacheTrashOutFound;
            item.Class = "GeocacheWayPoint";
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Geocache|Cache In Trash Out Event Found", item);

            // Unlike the other geocache-related entries, this stage entry sets no Class, and its
            // extra alias uses the "Waypoint|" prefix rather than "Geocache|".
            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_puzzle_green.png";
            item.Key = "station";
            item.Name = item.Symbol = item.Type = AppResources.String_Geocache_Stage;
            item.TypeEnum = WayPointTypeEnum.GeocacheStation;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Waypoint|Question to Answer", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_parking_area.png";
            item.Key = "parking_area";
            item.Name = item.Symbol = item.Type = AppResources.String_Parking_Area;
            item.TypeEnum = WayPointTypeEnum.ParkingArea;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            // The parking entry likewise sets no Class and is reachable through its key, its
            // localized name and a "Waypoint|" alias.
            mAlternateNames.Add("Waypoint|Parking Area", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_munzee_normal.png";
            item.Key = "munzee_normal";
            item.Name = item.Symbol = item.Type = AppResources.String_Munzee_Normal;
            item.TypeEnum = WayPointTypeEnum.MunzeeNormal;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            // The pin entries take colour aliases instead of "category|name" aliases; each of the
            // six pin types below owns exactly one colour string, so the colour alone selects the
            // type.
            mAlternateNames.Add("Pin, Green", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_munzee_normal_found.png";
            item.Key = "munzee_normal_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Munzee_Normal_Found;
            item.TypeEnum = WayPointTypeEnum.MunzeeNormalFound;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            // The found variant is told apart from the entry above only by its colour alias, so
            // changing either string changes which entry a pin colour resolves to.
            mAlternateNames.Add("Pin, Red", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_munzee_virtual.png";
            item.Key = "munzee_virtual";
            item.Name = item.Symbol = item.Type = AppResources.String_Munzee_Virtual;
            item.TypeEnum = WayPointTypeEnum.MunzeeVirtual;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Pin, Gray", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_munzee_virtual_found.png";
            item.Key = "munzee_virtual_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Munzee_Virtual_Found;
            item.TypeEnum = WayPointTypeEnum.MunzeeVirtualFound;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Pin, DarkGray", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_munzee_mystery.png";
            item.Key = "munzee_mystery";
            item.Name = item.Symbol = item.Type = AppResources.String_Munzee_Mystery;
            item.TypeEnum = WayPointTypeEnum.MunzeeMystery;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Pin, Blue", item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_munzee_mystery_found.png";
            item.Key = "munzee_mystery_found";
            item.Name = item.Symbol = item.Type = AppResources.String_Munzee_Mystery_Found;
            item.TypeEnum = WayPointTypeEnum.MunzeeMysteryFound;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
            mAlternateNames.Add("Pin, Black", item);

            // The three point entries at the end register only their key and localized name, with
            // no extra import alias.
            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_point_small.png";
            item.Key = "point_small";
            item.Name = item.Symbol = item.Type = AppResources.String_Point_Small;
            item.TypeEnum = WayPointTypeEnum.PointSmall;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_point_small_red.png";
            item.Key = "point_small_red";
            item.Name = item.Symbol = item.Type = AppResources.String_Point_Small_Red;
            item.TypeEnum = WayPointTypeEnum.PointSmallRed;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);

            item = new WayPointType();
            item.IconFile = "/MyTrax;component/Images/icon_point_mid.png";
            // The key is "point_medium" while the icon file uses "mid"; only the key and the name
            // are accepted by lookups.
            item.Key = "point_medium";
            item.Name = item.Symbol = item.Type = AppResources.String_Point_Medium;
            item.TypeEnum = WayPointTypeEnum.PointMedium;
            this.Add(item);
            mAlternateNames.Add(item.Key, item);
            mAlternateNames.Add(item.Name, item);
        }

        /// <summary>
        /// Resolves a key, a localized name or an import name. On a miss, it returns the entry
        /// with key "standard" when not_found_as_standard is true, and null otherwise. Before
        /// Fill has run, every name misses and null is returned.
        /// </summary>
        public WayPointType GetType(string name, bool not_found_as_standard = true)
        {
            // ContainsKey throws ArgumentNullException for a null name, so callers must not pass
            // null even when they want the fallback.
            if (mAlternateNames.ContainsKey(name))
            {
                return mAlternateNames[name];
            }
            // The fallback goes through the key indexer rather than the dictionary; before Fill
            // runs, that indexer also returns null, so the result is null either way.
            if (not_found_as_standard)
                return this["standard"];

            return null;
        }
    }

}
