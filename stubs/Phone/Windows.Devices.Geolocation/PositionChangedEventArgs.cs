// Stand-in for the Geolocator event arguments and enums of Windows.Devices.Geolocation.
namespace Windows.Devices.Geolocation
{
	public sealed class PositionChangedEventArgs
	{
		public Geoposition Position { get; internal set; }
	}

	public sealed class StatusChangedEventArgs
	{
		public PositionStatus Status { get; internal set; }
	}

	public enum PositionStatus { Ready, Initializing, NoData, Disabled }

	public enum PositionAccuracy { High }
}
