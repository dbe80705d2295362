using System;
using MyTrax.Model.Track;

namespace MyTrax.Model.Route
{
    /// <summary>
    /// Routing state of the app: the service and its loader, the parameters, the points A and B
    /// and the route last loaded.
    /// </summary>
    public class RouteManager
    {
        protected RouteLoader mLoader;

        /// <summary>
        /// "MAPQUEST" or "YOURS", the RouteEngine of the loader to use.
        /// </summary>
        public string RouteService { get; set; }
        public RouteParameters Parameters { get; set; }
        public Track.Track ActiveRoute { get; set; }
        public PointD StartPoint { get; set; }
        public PointD TargetPoint { get; set; }
        public OnlineState RouteUsage { get; protected set; }

        /// <summary>
        /// The manager hears of a loaded route first and makes it the ActiveRoute.
        /// </summary>
        public RouteLoader Loader
        {
            get { return mLoader; }
            set
            {
                if (mLoader != null)
                    mLoader.RouteLoaded -= Loader_RouteLoaded;
                mLoader = value;
                mLoader.RouteLoaded += Loader_RouteLoaded;
            }
        }

        public RouteManager()
        {
            RouteService = "MAPQUEST";
            Parameters = new RouteParameters();
            StartPoint = new PointD();
            RouteUsage = new OnlineState();
        }

        void Loader_RouteLoaded(object sender, RouteLoadedEventArgs e)
        {
            if (e.Success)
                ActiveRoute = mLoader.Route;
        }

        public static TrackType GetTrackType(RouteType type)
        {
            switch (type)
            {
                case RouteType.Pedestrian:
                    return TrackType.Hike;
                case RouteType.Bicycle:
                    return TrackType.Bike;
                default:
                    return TrackType.Unknown;
            }
        }
    }
}
