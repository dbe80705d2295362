// Stand-in for Windows.Devices.Geolocation.Geolocator: the host feeds fixes (Report) and the device status (SetStatus).
using System.Collections.Generic;
using Windows.Foundation;

namespace Windows.Devices.Geolocation
{
	public sealed class Geolocator
	{
		static PositionStatus status = PositionStatus.Initializing;

		public Geolocator()
		{
			StandIn.Instances<Geolocator>.Add(this);
		}

		public event TypedEventHandler<Geolocator, PositionChangedEventArgs> PositionChanged;
		public event TypedEventHandler<Geolocator, StatusChangedEventArgs> StatusChanged;

		public PositionStatus LocationStatus => status;
		public uint ReportInterval { get; set; }
		public PositionAccuracy DesiredAccuracy { get; set; }
		public double MovementThreshold { get; set; }

		/// <summary>Host: the device's location status changes; each geolocator raises StatusChanged.</summary>
		public static void SetStatus(PositionStatus value)
		{
			if (status == value) return;
			status = value;
			foreach (var g in StandIn.Instances<Geolocator>.Live())
				g.StatusChanged?.Invoke(g, new StatusChangedEventArgs { Status = value });
		}

		/// <summary>Host: a fix arrives; the status becomes Ready and each geolocator raises PositionChanged.</summary>
		public static void Report(Geocoordinate coordinate)
		{
			SetStatus(PositionStatus.Ready);
			var position = new Geoposition { Coordinate = coordinate };
			foreach (var g in StandIn.Instances<Geolocator>.Live())
				g.PositionChanged?.Invoke(g, new PositionChangedEventArgs { Position = position });
		}
	}
}
