/*
 * Fetches nearby waypoints as GPX from a web service and keeps the nearest MaxResults of them as
 * the manager's list. Update starts Load when the manager is enabled, the area changed (or
 * force_update is set) and no download is running. Load records the box centre in CenterPosition
 * and requests an area whose radius comes from the box. The completion handler parses each wpt,
 * sorts the waypoints by distance to that centre, replaces the list, fills the distance texts and
 * raises the update event. A parse or download error is swallowed before the list is cleared, so
 * the old list stays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.Globalization;

namespace MyTrax.Model.WayPoint
{
    public class MunzeeManager : MapWayPointManager
    {
        /// <summary>
        /// One client serves all requests; the IsBusy checks allow only one download at a time.
        /// </summary>
        protected WebClient mWC;
        /// <summary>
        /// A fixed culture makes coordinates use '.' as the decimal separator, both in the URL and
        /// when parsing.
        /// </summary>
        protected CultureInfo culEN = new CultureInfo("en-US");

        /// <summary>
        /// Cap on the entries kept after a download; 20 by default.
        /// </summary>
        public int MaxResults { get; set; }
        /// <summary>
        /// When non-empty, it restricts the query to this owner; an empty value sends no owner
        /// filter.
        /// </summary>
        public string User { get; set; }
        public MunzeeManager()
        {
            mWC = new WebClient();
            mWC.DownloadStringCompleted += new DownloadStringCompletedEventHandler(mWC_DownloadStringCompleted);
            MaxResults = 20;
            User = string.Empty;
        }
        public bool IsBusy
        {
            get { return mWC.IsBusy; }
        }
        private void mWC_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Cancelled) return;
            try
            {
                // Keyed by distance to CenterPosition, so a second waypoint at exactly the same
                // distance is dropped.
                Dictionary<double, MapWaypoint> temp = new Dictionary<double, MapWaypoint>();
                XDocument file = XDocument.Parse(e.Result);
                XElement root = file.Root;
                XNamespace ns = root.GetDefaultNamespace();
             
                MapWaypoint wp;
                double dist;
                foreach (XElement item in root.Elements(ns + "wpt"))
                {
                    wp = new MapWaypoint();
                    wp.Description = GetElement(item, ns + "desc");
                    // The symbol name gives the type unless the item has a type element.
                    if (item.Element("type") == null)
                    {
                        wp.WayPointType = WayPointTypes.GetType(GetElement(item, ns + "sym"), true);
                    }
                    else
                    {
                        wp.WayPointType = WayPointTypes.GetType(GetElement(item, ns + "type"), true);
                    }
                    wp.Name = GetElement(item, ns + "name");
                    wp.Comment = GetElement(item, ns + "cmt");
                    wp.Link.Href = GetElement(item, ns + "url");
                    wp.Link.Text = GetElement(item, ns + "urlname");
                    // A missing lat or lon attribute throws, and the whole response is discarded.
                    wp.Latitude = Convert.ToDouble(item.Attribute("lat").Value, culEN);
                    wp.Longitude = Convert.ToDouble(item.Attribute("lon").Value, culEN);
                    dist = wp.Distance(CenterPosition);
                    if (!temp.ContainsKey(dist))
                    {
                        // simple sort 
                        temp.Add(dist, wp);
                    }

                }
                base.Clear();
                
                double min, value;

                // Repeatedly takes the smallest remaining distance, a selection sort: distances
                // 30, 10 and 20 with MaxResults 2 yield 10 then 20, and 30 is left out.
                while (temp.Count > 0 && base.Count < MaxResults)
                {
                    // search nearest waypoint
                    min = -1;
                    foreach (double key in temp.Keys)
                    {   
                        value = key;
                        // A min of -1 marks that no key has been seen yet, so the first key is
                        // always taken.
                        if (value <= min || min<0)
                        {
                            min = value;
                        }
                    }
                    base.Add(temp[min]);
                    temp.Remove(min);
                }
                temp.Clear();
                CalcDistanceText();
                SendEventUpdateDone();
            }
            catch (Exception)
            {
            }
        }
        #region IWayPointManager

        public override void Update(BoundingBox bb, bool force_update = false)
        {
            if (IsEnabled)
            {
                // BoundingBox is only taken over when a request actually starts, so an area
                // skipped while busy is still seen as changed next time.
                if ((!this.BoundingBox.IsEqual(bb, 0.001) || force_update) && !mWC.IsBusy)
                {
                    BoundingBox.Set(bb);
                    Load();
                }
            }
        }

        #endregion

        #region Internal

        protected void Load()
        {
            if (mWC.IsBusy) return;
            // The centre saved here is the point the completion handler measures distances from.
            CenterPosition.Set(BoundingBox.GetCenter());

            // The radius is the box radius in metres truncated to an int; a non-empty User adds an
            // escaped own= path segment.
            string url = String.Format("http://munzee.dfx.at/munzee.php/t=r/center={0}%2C{1}/radius={2}/{3}output=gpx/gpx_ri=Pin%2C%20Green"
                + "/gpx_ci=Pin%2C%20Red/gpx_oi=Civil/gpx_si=Pin%2C%20Blue/gpx_gcot=Webcam%20Cache/gpx_gcst=Cache%20In%20Trash%20Out%20Event"
                + "/gpx_gct=Mega-Event%20Cache/exc=h/op=o/cap=h/spc=h/scs=a/ign=business/gpx_uniq=1/munzees.gpx"
                , CenterPosition.Latitude.ToString(culEN), CenterPosition.Longitude.ToString(culEN), (int)BoundingBox.GetRadiusOnEarthInMeter(), User.Length > 0 ? "own=" + Uri.EscapeUriString(User) + "/" : string.Empty);
            mWC.DownloadStringAsync(new Uri(url));
        }

        
        /// <summary>
        /// A missing child gives an empty string instead of null, so the waypoint fields set from
        /// it are never null.
        /// </summary>
        protected string GetElement(XElement xe, XName name)
        {
            XElement e = xe.Element(name);
            if (e != null) return e.Value;
            return string.Empty;
        }
        /// <summary>
        /// Same rule for attributes: a missing one gives an empty string.
        /// </summary>
        protected string GetAttribute(XElement xe, XName name)
        {
            XAttribute e = xe.Attribute(name);
            if (e != null) return e.Value;
            return string.Empty;
        }
        #endregion
    }
}
