/*
 * Fetches public photo locations for the current map box as JSON and shows them as waypoints
 * ordered by distance. Update calls Load when the manager is enabled and the box changed or
 * force_update is set. If no download is running, Load takes over the box and its centre and
 * requests up to MaxResults photos. The completion handler adds each photo not already present by
 * name, sorts by distance, trims the list to MaxListCount, fills the distance texts and raises the
 * update event.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace MyTrax.Model.WayPoint
{
    public class PanoramioManager : MapWayPointManager
    {
        protected WebClient mWC;
        protected CultureInfo culEN   = new CultureInfo("en-US");

        /// <summary>
        /// Sent as the request's upper index ("to"); 10 by default. The list itself is trimmed to
        /// MaxListCount.
        /// </summary>
        public int MaxResults { get; set; }

        public PanoramioManager()
        {
            MaxResults = 10;
            mWC = new WebClient();
            mWC.DownloadStringCompleted += new DownloadStringCompletedEventHandler(mWC_DownloadStringCompleted);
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
                // Any failure reading the response, including a download error surfacing through
                // e.Result, is swallowed and no update event is raised.
                JObject o = JObject.Parse(e.Result);
                JArray a = (JArray)o["photos"];
                for (int i = 0; i < a.Count; i++)
                {
                    // A bad photo entry is skipped on its own without losing the rest.
                    try
                    {
                        JToken p = a[i];
                        PanoramioWayPoint wp = new PanoramioWayPoint();
                        wp.PhotoId = GetValue(p, "photo_id");
                        wp.PhotoTitle = GetValue(p, "photo_title");
                        wp.PhotoUrl = GetValue(p, "photo_url");
                        wp.PhotoFile = GetValue(p, "photo_file_url");
                        wp.UserId = GetValue(p, "owner_id");
                        wp.UserName = GetValue(p, "owner_name");
                        wp.UserUrl = GetValue(p, "owner_url");
                        // A missing coordinate becomes 0.
                        wp.Position.Longitude = GetValue(p, "longitude").Length >0 ? Convert.ToDouble(GetValue(p, "longitude"), culEN) : 0;
                        wp.Position.Latitude = GetValue(p, "latitude").Length > 0 ? Convert.ToDouble(GetValue(p, "latitude"), culEN) : 0;
                        wp.WayPointType = WayPointTypes.GetType("panoramio", true);
                        wp.Name = wp.PhotoTitle;
                        // Results add to the current list, and a title already present as a
                        // waypoint name is skipped, so repeated titles appear only once.
                        if (this[wp.Name] == null)
                        {
                            base.Add(wp);
                        }
                    }
                    catch
                    {
                    }
                }

                // After sorting, entries are removed one at a time from index MaxListCount until
                // the list holds MaxListCount items; 12 entries with MaxListCount 10 lose the last
                // two.
                OrderByDistance();
                while (base.Count > MaxListCount) base.RemoveAt(MaxListCount);

                CalcDistanceText();
                SendEventUpdateDone();
            }
            catch 
            {
            }
        }

        protected string GetValue(JToken token, string name)
        {
            JToken jt = token.SelectToken(name, false);
            if (jt == null) return string.Empty;
            else if (jt is JValue) return ((JValue)jt).ToString(null, culEN);
            else return jt.ToString();
        }


        #region IWayPointManager

        public override void Update(BoundingBox bb, bool force_update = false)
        {
            if (IsEnabled)
            {
                // The box is stored only in Load, so a change skipped while a download runs is
                // still seen as a change next time.
                if (!this.BoundingBox.IsEqual(bb, 0.001) || force_update) // area changed?
                {
                    Load(bb);
                }

            }

        }
        #endregion

        public void Load(BoundingBox bb)
        {
            if (mWC.IsBusy) return;
            BoundingBox.Set(bb);
            CenterPosition.Set(bb.GetCenter());
            // minx, miny, maxx and maxy take lon-min, lat-min, lon-max and lat-max; from is 0 and
            // to is MaxResults.
            string url = String.Format("http://www.panoramio.com/map/get_panoramas.php?order=popularity&set=public&from=0&to={4}&minx={0}&miny={1}&maxx={2}&maxy={3}&size=thumbnail&mapfilter=true"
                    , bb.LonMin.ToString(culEN), bb.LatMin.ToString(culEN), bb.LonMax.ToString(culEN), bb.LatMax.ToString(culEN), MaxResults);
            mWC.DownloadStringAsync(new Uri(url));
        }
    }
}
