using System;
using System.Device.Location;
using System.Linq;
using MyTrax.Model.WayPoint;

namespace MyTrax.Model.MapPresentation
{
    /// <summary>
    /// Holds the view state of the map screen: observer, map transform, client size, GPS readings,
    /// trip figures and waypoints. The only derived value is the client center, set in
    /// CalcProperties.
    /// </summary>
    public class MapView
    {
        /// <summary>
        /// Backing field for Zoom. It is initialised to 10 so that it holds a valid level before
        /// any setter call.
        /// </summary>
        protected int mZoom = 10;

        /// <summary>
        /// Constructor
        /// </summary>
        public MapView()
        {
            // Each PointD gets its own instance because CalcProperties changes MapClientCenter in
            // place through Set; shared instances would change together.
            this.ObserverPosition = new PointD(0, 0);
            this.ObserverRotation = 0;
            this.ObserverCenterMap = true;

            this.MapWorldCenterPosition = new PointD(0, 0);
            this.MapTranslation = new PointD(0, 0);
            this.MapCenterOffset = new PointD(0, 0);
            this.MapCenterTile = new PointD(0, 0);
            this.MapSize = new PointD(0, 0);
            this.MapClientCenter = new PointD(0, 0);
            this.TargetWayPoint = null;
            this.SelectedWayPoint = null;

            this.MapScale = 1;
            this.MapRotation = 0;
            this.CompassRotation = 0;
            // This goes through the setter; 10 lies inside 3..20, so it is stored.
            this.Zoom = 10;

            // Defaults to a 480x800 portrait client until real sizes are assigned.
            this.ClientWidth = 480;
            this.ClientHeight = 800;
            this.ClientOrientation = ClientOrientation.Portrait;
            this.VisibleWorld = new BoundingBox();

            // Accuracy starts at a large 1000 m until a reading replaces it.
            this.GPSAccuracy = 1000;
            this.GPSAccuracyVertical = 1000;
            this.GPSCourse = 0;
            this.GPSHeight = 0;
            this.GPSSpeed = 0;
            this.GPSSpeedAvg = 0;
            this.GPSHDOP = 0;
            this.GPSVDOP = 0;
            this.GPSPDOP = 0;

            // The ETA starts at the construction time.
            this.EstimatedTimeArrival = DateTime.Now;
            this.SpeedMax = 0;
            this.TripCounter = 0;
            this.TripCounterSeconds = 0;
        }

        /// <summary>
        /// gets/sets the position of the observer or null if not known
        /// </summary>
        public PointD ObserverPosition { get; set; }

        /// <summary>
        /// gets/sets the direction where the observer is heading to
        /// </summary>
        public double ObserverRotation { get; set; }

        /// <summary>
        /// determs if the map centers the observer's position
        /// </summary>
        public bool ObserverCenterMap { get; set; }

        /// <summary>
        /// gets/sets the offset of the center of the map from the center of the map's world projection (both in pixels)
        /// </summary>
        public PointD MapWorldCenterPosition { get; set; }

        /// <summary>
        /// gets/sets the translation of the map
        /// </summary>
        public PointD MapTranslation { get; set; }

        /// <summary>
        /// gets/sets the rotation of the map in degree
        /// </summary>
        public double MapRotation { get; set; }

        /// <summary>
        /// gets/sets the map scaling
        /// </summary>
        public double MapScale { get; set; }

        /// <summary>
        /// gets/sets the GPS accuracy in meters
        /// </summary>
        public double GPSAccuracy { get; set; }

        /// <summary>
        /// gets/sets the GPS vertical accuracy in meters
        /// </summary>
        public double GPSAccuracyVertical { get; set; }

        /// <summary>
        /// gets/sets the actual GPS course
        /// </summary>
        public double GPSCourse { get; set; }

        /// <summary>
        /// gets/sets the actual GPS height in meters
        /// </summary>
        public double GPSHeight { get; set; }

        /// <summary>
        /// gets/sets the actual GPS speed in m/s
        /// </summary>
        public double GPSSpeed { get; set; }

        /// <summary>
        /// gets/sets the actual average GPS speed in m/s
        /// </summary>
        public double GPSSpeedAvg { get; set; }

        /// <summary>
        /// gets/sets the GPS vertical dilution of position
        /// </summary>
        public double GPSVDOP { get; set; }

        /// <summary>
        /// gets/sets the GPS horizontal dilution of position
        /// </summary>
        public double GPSHDOP { get; set; }

        /// <summary>
        /// gets/sets the GPS position dilution of position
        /// </summary>
        public double GPSPDOP { get; set; }

        /// <summary>
        /// gets/sets the max speed in m/s
        /// </summary>
        public double SpeedMax { get; set; }

        /// <summary>
        /// gets/sets the trip counter in m
        /// </summary>
        public double TripCounter { get; set; }

        /// <summary>
        /// gets/sets the trip counter in seconds
        /// </summary>
        public double TripCounterSeconds { get; set; }

        /// <summary>
        /// gets/sets the estimated time remaining (ETA)
        /// </summary>
        public DateTime EstimatedTimeArrival { get; set; }

        /// <summary>
        /// gets/sets the selected target position
        /// </summary>
        public MapWaypoint TargetWayPoint { get; set; }

        /// <summary>
        /// gets/sets the selected target position
        /// </summary>
        public MapWaypoint SelectedWayPoint { get; set; }

        /// <summary>
        /// determs the zooming level of the map
        /// </summary>
        public int Zoom
        {
            get { return mZoom; }
            set 
            { 
                // Values outside 3..20 are ignored and the previous zoom stays, so callers cannot
                // push the zoom past these bounds.
                if (value >= 3 && value <= 20)
                    mZoom = value; 
            }
        }

        /// <summary>
        /// gets/sets the notional height of the map (i.e. map tiles at current zoom level)
        /// </summary>
        public PointD MapSize { get; set; }

        /// <summary>
        /// gets/sets the offset of the map client center from tile center
        /// </summary>
        public PointD MapCenterOffset { get; set; }

        /// <summary>
        /// gets/sets the map tile corresponding to the map center
        /// </summary>
        public PointD MapCenterTile { get; set; }

        /// <summary>
        /// gets/sets the rotation of the compass
        /// </summary>
        public double CompassRotation { get; set; }

        /// <summary>
        /// gets/sets the width of the client of this map (i.e. width of the phone)
        /// </summary>
        public int ClientWidth { get; set; }

        /// <summary>
        /// gets/sets the height of the client of this map (i.e. height of the phone)
        /// </summary>
        public int ClientHeight { get; set; }

        /// <summary>
        /// gets/sets the client orientation (Portrait/Landscape)
        /// </summary>
        public ClientOrientation ClientOrientation { get; set; }

        /// <summary>
        /// gets/sets the center of the client
        /// </summary>
        public PointD MapClientCenter { get; set; }

        /// <summary>
        /// gets/sets the visible part of the world represented as bounding box
        /// </summary>
        public BoundingBox VisibleWorld { get; set; }

        /// <summary>
        /// Recomputes MapClientCenter from MapSize and the client size, so call it after any of
        /// them changes. Example: MapSize 1024x1024 with a 480x800 client gives (752, 912). The
        /// client halves use integer division, so a width of 481 contributes 240.
        /// </summary>
        public void CalcProperties()
        {
            // calc position of client center
            MapClientCenter.Set( (MapSize.X * 0.5) + (double)(ClientWidth / 2), (MapSize.Y * 0.5) + (double)(ClientHeight / 2), false);
        }
    }
}
