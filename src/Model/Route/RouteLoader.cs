using System;
using System.Net;
using System.Net.NetworkInformation;
using MyTrax.Model.Track;

namespace MyTrax.Model.Route
{
    /// <summary>
    /// Base of the route loaders: Load sends one request to the routing service, the answer is
    /// parsed into Route and RouteLoaded tells whether that worked.
    /// </summary>
    public abstract class RouteLoader
    {
        protected RouteParameters mParameters;

        public event EventHandler<RouteLoadedEventArgs> RouteLoaded;

        /// <summary>
        /// The service's name, as RouteManager.RouteService and the route usage server write it.
        /// </summary>
        public string RouteEngine { get; protected set; }
        public bool IsBusy { get; protected set; }
        public Track.Track Route { get; protected set; }

        /// <summary>
        /// False when a request is still running or there is no network.
        /// </summary>
        public bool Load(PointD from, PointD to, RouteParameters parameters)
        {
            if (IsBusy || !NetworkInterface.GetIsNetworkAvailable())
                return false;
            IsBusy = true;
            mParameters = parameters;
            WebClient wc = new WebClient();
            wc.DownloadStringCompleted += wc_DownloadStringCompleted;
            wc.DownloadStringAsync(new Uri(GetUrl(from, to, parameters)));
            return true;
        }

        void wc_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            Track.Track route = null;
            try
            {
                route = Parse(e.Result, mParameters);
            }
            catch (Exception)
            {
            }
            IsBusy = false;
            if (route != null)
                Route = route;
            if (RouteLoaded != null)
                RouteLoaded(this, new RouteLoadedEventArgs(route != null));
        }

        protected abstract string GetUrl(PointD from, PointD to, RouteParameters parameters);

        /// <summary>
        /// The service's answer as a track with maneuvers, or null when it holds no route.
        /// </summary>
        public abstract Track.Track Parse(string answer, RouteParameters parameters);

        /// <summary>
        /// Times the points at the parameters' average speed from now and calculates the statistics.
        /// </summary>
        protected Track.Track Finish(Track.Track route, RouteParameters parameters)
        {
            DateTime time = DateTime.Now;
            TrackPoint last = null;
            foreach (TrackPoint point in route.Path[0].Points)
            {
                if (last != null)
                    time = time.AddSeconds(point.Position.DistanceMeters(last.Position) / parameters.SpeedAverage);
                point.Timestamp = time;
                last = point;
            }
            route.Statistics.Calculate(route);
            return route;
        }
    }
}
