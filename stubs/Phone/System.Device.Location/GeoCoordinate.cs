// Stand-in for System.Device.Location.GeoCoordinate: a latitude/longitude pair.
namespace System.Device.Location
{
	public class GeoCoordinate
	{
		public GeoCoordinate(double latitude, double longitude)
		{
			// No range check is made here, unlike the real class, which throws
			// ArgumentOutOfRangeException for a latitude outside ±90 or a longitude outside ±180.
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}
}
