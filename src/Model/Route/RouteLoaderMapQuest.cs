/*
 * Requests a route from MapQuest's open directions service and turns its JSON answer into a Track
 * with maneuvers attached to shape points. GetUrl puts both ends, the route type in lower case,
 * the locale and kilometre units into the query. Parse reads the flat shape array into track
 * points. It then walks the maneuvers of all legs in order, pairing each with the next entry of
 * maneuverIndexes, and passes the track to Finish.
 */
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace MyTrax.Model.Route
{
    /// <summary>
    /// Routes from MapQuest's open directions service (JSON): the route's shape points become
    /// the track, each maneuver sits on the shape point its maneuver index names.
    /// </summary>
    public class RouteLoaderMapQuest : RouteLoader
    {
        public RouteLoaderMapQuest()
        {
            RouteEngine = "MAPQUEST";
        }

        protected override string GetUrl(PointD from, PointD to, RouteParameters parameters)
        {
            return string.Format(CultureInfo.InvariantCulture,
                "http://open.mapquestapi.com/directions/v2/route?key=YOUR_MAPQUEST_KEY&from={0},{1}&to={2},{3}&routeType={4}&locale={5}&unit=k&narrativeType=text&shapeFormat=raw&fullShape=true&generalize=0",
                from.Latitude, from.Longitude, to.Latitude, to.Longitude, parameters.Type.ToString().ToLower(), parameters.Locale);
        }

        /// <summary>
        /// The arrival (turn type -1) is no turn and gets no maneuver.
        /// </summary>
        public override Track.Track Parse(string answer, RouteParameters parameters)
        {
            JObject result = JObject.Parse(answer);
            // Any non-zero status returns null instead of a track.
            if ((int)result["info"]["statuscode"] != 0)
                return null;
            Track.Track route = new Track.Track();
            JArray shape = (JArray)result["route"]["shape"]["shapePoints"];
            // The flat array alternates latitude and longitude, so [50.1, 8.6, 50.2, 8.7] gives
            // points (8.6, 50.1) and (8.7, 50.2). A trailing odd value is dropped.
            for (int i = 0; i + 1 < shape.Count; i += 2)
                route.AddPoint(new PointD((double)shape[i + 1], (double)shape[i]), 0);
            JArray indexes = (JArray)result["route"]["shape"]["maneuverIndexes"];
            int m = 0;
            foreach (JToken leg in result["route"]["legs"])
            {
                foreach (JToken step in leg["maneuvers"])
                {
                    // The index is taken before the arrival check, so a skipped maneuver still
                    // uses up its entry and later ones stay aligned.
                    int index = (int)indexes[m++];
                    if ((int)step["turnType"] < 0)
                        continue;
                    Maneuver maneuver = new Maneuver();
                    maneuver.TurnType = (int)step["turnType"];
                    maneuver.Direction = (int)step["direction"];
                    maneuver.Narrative = (string)step["narrative"];
                    route.GetPoint(index).Maneuver = maneuver;
                }
            }
            return Finish(route, parameters);
        }
    }
}
