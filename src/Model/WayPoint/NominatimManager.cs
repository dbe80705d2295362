/*
 * Runs place searches against a Nominatim search endpoint and keeps the results as a list ordered
 * by distance from CenterPosition. Load builds the request URL from a search term, a view box, a
 * result limit and the bounded flag, and starts it unless a download is already running. The
 * completion handler turns each place element into a NominatimWayPoint and picks a display name
 * from the most specific settlement level present. It then adds the places nearest first, fills
 * the distance texts and raises SearchDone. SearchDone is also raised when the download fails, so
 * callers can stop waiting.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Net;
using System.Globalization;

namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// Derives from MapWaypoints directly, so the search results are the items of this object.
    /// </summary>
    public class NominatimManager : MapWaypoints
    {
        protected WebClient mWC;
        protected CultureInfo culEN = new CultureInfo("en-US");

        /// <summary>
        /// Raised when the results of a search are in the list.
        /// </summary>
        public event EventHandler<EventArgs> SearchDone;

        public NominatimManager()
        {
            mWC = new WebClient();
            mWC.DownloadStringCompleted += new DownloadStringCompletedEventHandler(mWC_DownloadStringCompleted);

        }
        private void mWC_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // A cancelled download raises nothing.
            if (e.Cancelled) return;
            // On an error nothing is parsed and the list stays as it was.
            if (e.Error != null)
            {
                if (SearchDone != null) SearchDone(this, new EventArgs());
                return;
            }

            /*
            (1) http://open.mapquestapi.com/nominatim/v1/search?format=xml&viewbox=9.42,50.12,9.48,50.08&addressdetails=1&q=Gc258dj
                    <?xml version="1.0" encoding="UTF-8" ?>
                    <searchresults timestamp="Sun, 28 Mar 10 20:06:43 +0000" querystring="Gc258dj" polygon="false" exclude_place_ids="3481123" viewbox="9.42,50.12,9.48,50.08" more_url="http://open.mapquestapi.com/nominatim/v1/search.php?format=xml&amp;addressdetails=1&amp;viewbox=9.42,50.12,9.48,50.08&amp;exclude_place_ids=3481123&amp;q=Gc258dj">
                    <place place_id="" osm_type="node" osm_id="1112081765" boundingbox="50.099949,50.099949,9.466004,9.466004" lat="50.099949" lon="9.466004" display_name="Gc258dj - Spielplatz Zum Mühlchen, Im Mühlchen, Orb, Main-Kinzig-Kreis, Hesse, 63917, Germany" class="highway" type="track" icon="http://osmlab.github.io/nominatim-maki/markers/marker-line.png">
                    <house_number>Gc258dj</house_number>
                    <road>Spielplatz Zum Mühlchen</road>
                    <neighbourhood>Im Mühlchen</neighbourhood>
                    <village>Orb</village>
                    <county>Main-Kinzig-Kreis</county>
                    <state_district>Hesse</state_district>
                    <state>Hesse</state>
                    <postcode>63917</postcode>
                    <country>Germany</country>
                    <country_code>de</country_code>
                    </place>
                    </searchresults>
             




            (2) http://open.mapquestapi.com/nominatim/v1/search?format=xml&addressdetails=1&q=Schlüchtern
                    <?xml version="1.0" encoding="UTF-8" ?>
                    <searchresults timestamp="Sun, 28 Mar 10 20:05:13 +0000" querystring="Schl%C3%BCchtern" polygon="false" exclude_place_ids="17857088" more_url="http://open.mapquestapi.com/nominatim/v1/search.php?format=xml&amp;addressdetails=1&amp;exclude_place_ids=17857088&amp;q=Schl%C3%BCchtern">
                    <place place_id="" osm_type="node" osm_id="838796315" boundingbox="50.353986,50.35616,9.509525,9.509735" lat="50.3550431" lon="9.5095623" display_name="Schlüchtern, Main-Kinzig-Kreis, Hesse, 36412, Germany" class="place" type="city">
                    <city>Schlüchtern</city>
                    <county>Main-Kinzig-Kreis</county>
                    <state>Hesse</state>
                    <postcode>36412</postcode>
                    <country>Germany</country>
                    <country_code>de</country_code>
                    </place>
                    <place place_id="17857088" osm_type="relation" osm_id="2166721" boundingbox="50.347576,50.366974,9.505624,9.522859" lat="50.356925" lon="9.51409089325836" display_name="Schlüchtern, Main-Kinzig-Kreis, Hesse, 36341, Germany" class="boundary" type="administrative" icon="http://osmlab.github.io/nominatim-maki/markers/marker-polygon.png">
                    <city_district>Schlüchtern</city_district>
                    <city>Schlüchtern</city>
                    <county>Main-Kinzig-Kreis</county>
                    <state_district>Hesse</state_district>
                    <state>Hesse</state>
                    <postcode>36341</postcode>
                    <country>Germany</country>
                    <country_code>de</country_code>
                    </place>
                    </searchresults>
             */ 

            Dictionary<double, NominatimWayPoint> temp = new Dictionary<double, NominatimWayPoint>();
            // The root must be searchresults, and places are read only from its direct place
            // children.
            XDocument file = XDocument.Parse(e.Result);
            XElement root = file.Element("searchresults");
            NominatimWayPoint wp;
            double dist;

            foreach (XElement place in root.Elements("place"))
            {
                wp = new NominatimWayPoint();
                // Coordinates are read with the en-US culture and passed longitude first; the
                // first sample place gives lon 9.466004 and lat 50.099949.
                wp.Position.Set(Convert.ToDouble(place.Attribute("lon").Value, culEN), Convert.ToDouble(place.Attribute("lat").Value, culEN), false);
                // Icon and display_name are attributes, while the address parts below are child
                // elements that read as empty when absent.
                wp.ResultIcon = GetAttribute(place, "icon");
                wp.Description = GetAttribute(place, "display_name");
                wp.City = GetElement(place, "city");
                wp.CityDistrict = GetElement(place, "city_district");
                wp.County = GetElement(place, "county");
                wp.StateDistrict = GetElement(place, "state_district");
                wp.State = GetElement(place, "state");
                wp.Postcode = GetElement(place, "postcode");
                wp.Country = GetElement(place, "country");
                wp.CountryCode = GetElement(place, "country_code");
                wp.Place = GetElement(place, "place");
                wp.Town = GetElement(place, "town");
                wp.HouseNumber = GetElement(place, "house_number");
                wp.Road = GetElement(place, "road");
                wp.Village = GetElement(place, "village");
                wp.Neighbourhood = GetElement(place, "neighbourhood");
                wp.Suburb = GetElement(place, "suburb");
                wp.Hamlet = GetElement(place, "hamlet");
                
                // The name takes the first non-empty value of City, Town, Village, Suburb, Hamlet
                // and County. In sample (2) both places get Schlüchtern from city. Sample (1) has
                // none of the first five, so its name becomes the county, Main-Kinzig-Kreis. With
                // none of them, the name keeps its constructor value.
                if (wp.City.Length > 0) 
                {
                    wp.Name = wp.City;
                }
                else if(wp.Town.Length > 0) 
                {
                    wp.Name = wp.Town;
                }
                else if (wp.Village.Length > 0) 
                {
                    wp.Name = wp.Village;
                }
                else if (wp.Suburb.Length > 0) 
                {
                    wp.Name = wp.Suburb;
                }
                else if (wp.Hamlet.Length > 0) 
                {
                    wp.Name = wp.Hamlet;
                }
                else if (wp.County.Length > 0) 
                {
                    wp.Name = wp.County;
                }

                // Distance is measured from CenterPosition, and a place at exactly the same
                // distance as an earlier one is dropped.
                dist = wp.Distance(CenterPosition);
                if (!temp.ContainsKey(dist))
                {
                    // simple sort 
                    temp.Add(dist, wp);
                }

            }
            
            double min, value;

            // Adds places nearest first by repeatedly removing the smallest distance key, so n
            // places take n passes over the remaining keys.
            while (temp.Count > 0)
            {
                // search nearest waypoint
                min = -1;
                foreach (double key in temp.Keys)
                {
                    value = key;
                    if (value <= min || min<0)
                    {
                        min = value;
                    }
                }
                base.Add(temp[min]);
                temp.Remove(min);
            }
            // Distance texts are computed only after all places are in the list.
            CalcDistanceText();
            if (SearchDone != null) SearchDone(this, new EventArgs());
        }

        /// <summary>
        /// Searches near CenterPosition (a box of one degree around it, not bounded to it).
        /// </summary>
        public void Load(String search_term)
        {
            // Uses MaxListCount as the result limit and leaves the search unbounded, so places
            // outside the box can still be returned.
            Load(search_term, new BoundingBox(CenterPosition, 1), MaxListCount, false);
        }

        /// <summary>
        /// The view box is sent as lon-min, lat-min, lon-max, lat-max; bounded becomes 1 or 0, and
        /// a null term is sent as empty.
        /// </summary>
        public void Load(String search_term, BoundingBox bb, int results_limit, bool bounded)
        {
            // http://open.mapquestapi.com/nominatim/v1/search?format=xml&addressdetails=1&q=Schlüchtern&viewbox=9.42,50.12,9.48,50.08&limit=10
            // limit = 0..50
            // bounded 0,1

            string url = String.Format("http://open.mapquestapi.com/nominatim/v1/search?format=xml&viewbox={0},{1},{2},{3}&addressdetails=1&bounded={4}&limit={5}&q={6}"
                , bb.LonMin.ToString(culEN), bb.LatMin.ToString(culEN), bb.LonMax.ToString(culEN), bb.LatMax.ToString(culEN)
                , bounded ?1 : 0, results_limit, Uri.EscapeDataString(search_term ?? string.Empty));
            // While a search is running, the new one is dropped and no SearchDone is raised for
            // it.
            if (!mWC.IsBusy) mWC.DownloadStringAsync(new Uri(url));

        }
        /// <summary>
        /// Returns empty rather than null for a missing element, so the Length checks on the name
        /// fields never meet null.
        /// </summary>
        protected string GetElement(XElement xe, XName name)
        {
            XElement e = xe.Element(name);
            if (e != null) return e.Value;
            return string.Empty;
        }
        /// <summary>
        /// Same rule for attributes such as icon and display_name.
        /// </summary>
        protected string GetAttribute(XElement xe, XName name)
        {
            XAttribute e = xe.Attribute(name);
            if (e != null) return e.Value;
            return string.Empty;
        }
    }
}
