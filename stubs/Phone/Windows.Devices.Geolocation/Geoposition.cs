// Stand-in for Windows.Devices.Geolocation.Geoposition, Geocoordinate and GeocoordinateSatelliteData: they hold what the host reports.
using System;

namespace Windows.Devices.Geolocation
{
	public sealed class Geoposition
	{
		public Geocoordinate Coordinate { get; set; }
	}

	public sealed class Geocoordinate
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Accuracy { get; set; }
		public double? Altitude { get; set; }
		public double? AltitudeAccuracy { get; set; }
		public double? Speed { get; set; }
		public DateTimeOffset Timestamp { get; set; }
		public GeocoordinateSatelliteData SatelliteData { get; set; } = new GeocoordinateSatelliteData();
	}

	public sealed class GeocoordinateSatelliteData
	{
		public double? HorizontalDilutionOfPrecision { get; set; }
		public double? VerticalDilutionOfPrecision { get; set; }
		public double? PositionDilutionOfPrecision { get; set; }
	}
}
