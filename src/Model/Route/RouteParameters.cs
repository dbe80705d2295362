namespace MyTrax.Model.Route
{
    /// <summary>
    /// What a route is asked for: the kind of route, the speed in m/s that its times are based
    /// on, the language of the instructions ("en_US") and whether it starts at RouteManager.StartPoint.
    /// </summary>
    public class RouteParameters
    {
        public RouteType Type { get; set; }
        public double SpeedAverage { get; set; }
        public string Locale { get; set; }
        public bool IsRouteFromAtoB { get; set; }

        public RouteParameters()
        {
            Type = RouteType.Pedestrian;
            SpeedAverage = 1.0;
            Locale = "en_US";
            IsRouteFromAtoB = false;
        }
    }
}
