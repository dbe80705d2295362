// Stand-in for System.Device.Location.GeoCoordinateWatcher: the host feeds positions (Report) and the status (SetStatus) to started watchers.
namespace System.Device.Location
{
	public class GeoCoordinateWatcher
	{
		GeoPositionStatus status = GeoPositionStatus.Initializing;

		public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy)
		{
		}

		/// <summary>Only a started watcher gets the host's status and positions.</summary>
		public void Start()
		{
			StandIn.Instances<GeoCoordinateWatcher>.Add(this);
		}

		public double MovementThreshold { get; set; }

		public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;
		public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;

		/// <summary>Host: the status changes on each live watcher, which raises StatusChanged.</summary>
		public static void SetStatus(GeoPositionStatus status)
		{
			foreach (var w in StandIn.Instances<GeoCoordinateWatcher>.Live())
			{
				if (w.status == status) continue;
				w.status = status;
				w.StatusChanged?.Invoke(w, new GeoPositionStatusChangedEventArgs(status));
			}
		}

		/// <summary>Host: a position arrives; each live watcher becomes Ready and raises PositionChanged.</summary>
		public static void Report(GeoCoordinate location)
		{
			SetStatus(GeoPositionStatus.Ready);
			var position = new GeoPosition<GeoCoordinate>(location);
			foreach (var w in StandIn.Instances<GeoCoordinateWatcher>.Live())
				w.PositionChanged?.Invoke(w, new GeoPositionChangedEventArgs<GeoCoordinate>(position));
		}
	}

	public enum GeoPositionAccuracy { High }

	public enum GeoPositionStatus { Ready, Initializing, NoData, Disabled }

	public class GeoPosition<T>
	{
		public GeoPosition(T location) { Location = location; }

		public T Location { get; }
	}

	public class GeoPositionChangedEventArgs<T> : EventArgs
	{
		public GeoPositionChangedEventArgs(GeoPosition<T> position) { Position = position; }

		public GeoPosition<T> Position { get; }
	}

	public class GeoPositionStatusChangedEventArgs : EventArgs
	{
		public GeoPositionStatusChangedEventArgs(GeoPositionStatus status) { Status = status; }

		public GeoPositionStatus Status { get; }
	}
}
