/*
 * Stores a recorded route as a list of segments of points and exposes them through one flat point
 * index that runs across all segments. GetPoint, GetSegment, GetSegmentIndex, DeletePoint and
 * IsFirstPointOfSegment all find a flat index the same way: they walk the segments and subtract
 * each segment's count. The editing methods insert, extrapolate, thin out or reverse points and
 * rebuild Path. AddPoint and PopulateWaypoints also read Statistics, so Statistics must describe
 * the current Path. The remaining properties feed list and map bindings, and they raise
 * PropertyChanged through thread-safe event accessors.
 */
using Microsoft.Phone.Maps.Controls;
using Microsoft.Phone.Maps.Services;
using MyTrax.Model.WayPoint;
using MyTrax.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MyTrax.Model.Track
{
	public class Track : INotifyPropertyChanged
	{
		public List<TrackSegment> Path { get; set; }

		public string Name { get; set; }

		public string FileName { get; set; }

		public DateTime CreationDate { get; set; }

		public string Link { get; set; }

		public string Description { get; set; }

		public TrackStatistics Statistics { get; set; }

		public List<Polyline> ClientLines { get; set; }

		public bool IsTrackLoaded { get; set; }

		public Color MapColor { get; set; }

		public TrackWayPointManager Waypoints { get; set; }

		public bool ShowTrackPoints { get; set; }

		/// <summary>
		/// A value of -1 means inactive: IsActive and ActivationColor treat any negative value as
		/// "not active".
		/// </summary>
		protected int mActiveIndex;

		protected bool mIsSelected;

		public Track()
		{
			Path = new List<TrackSegment>();
			// Starting with one empty segment keeps Path[Path.Count - 1] valid for AddPoint and
			// AppendSegment. Code that replaces Path with an empty list breaks that.
			Path.Add(new TrackSegment());

			ClientLines = new List<Polyline>();

			mActiveIndex = -1;
			Name = "";
			FileName = "";
			Link = "";
			Description = "";
			CreationDate = DateTime.Now;
			IsTrackLoaded = false;
			Statistics = new TrackStatistics();
			// Black is the default, and ActivationColor renders a black MapColor as transparent.
			MapColor = Colors.Black;
			Waypoints = new TrackWayPointManager();
			ShowTrackPoints = false;
		}

		public TrackPoint AddPoint(PointD pos, double height)
		{
			// New recorded points always go to the last segment. AppendSegment starts a new one.
			TrackPoint p = Path[Path.Count - 1].AddPoint(pos, height);

			return (p);
		}

		/// <summary>
		/// Inserts a point after the flat index previous_index. When pos is null, the position is
		/// derived from the neighbouring points. Height and timestamp are always derived, even when
		/// pos is given.
		/// </summary>
		public TrackPoint AddPoint(int previous_index, PointD pos = null)
		{
			// Uses Statistics.Points as the point count, so a stale Statistics picks the wrong
			// branch.
			if (previous_index < Statistics.Points - 1)
			{
				TrackPoint p1 = GetPoint(previous_index);
				TrackPoint p2 = GetPoint(previous_index + 1);
				// p2 may be the first point of the next segment. The new point is still inserted
				// into segment s, directly after p1.
				int s = GetSegment(previous_index);
				int i = GetSegmentIndex(previous_index);

				TrackPoint p = new TrackPoint();
				if (pos == null)
				{
					p.Position.X = (p1.Position.X + p2.Position.X) * 0.5;
					p.Position.Y = (p1.Position.Y + p2.Position.Y) * 0.5;
				}
				else
				{
					p.Position.Set(pos);
				}
				p.Height = (p1.Height + p2.Height) * 0.5;
				TimeSpan ts = p2.Timestamp.Subtract(p1.Timestamp);
				// Halving the tick difference gives the midpoint in time: p1 at 10:00:00 and p2 at
				// 10:00:40 give 10:00:20.
				TimeSpan ts2 = new TimeSpan(ts.Ticks / 2);
				p.Timestamp = p1.Timestamp.Add(ts2);
				Path[s].Points.Insert(i + 1, p);

				return (p);
			}

			else if (previous_index > 0)
			{
				// previous_index is the last point here, so the step from the point before it is
				// repeated.
				TrackPoint p1 = GetPoint(previous_index - 1);
				TrackPoint p2 = GetPoint(previous_index);
				int s = GetSegment(previous_index);

				TrackPoint p = new TrackPoint();
				if (pos == null)
				{
					// The last step is added once more: p1 (0,0) and p2 (1,2) give (2,4). Height
					// and time are extrapolated the same way.
					p.Position.X = p2.Position.X + (p2.Position.X - p1.Position.X);
					p.Position.Y = p2.Position.Y + (p2.Position.Y - p1.Position.Y);
				}
				else
				{
					p.Position.Set(pos);
				}
				p.Height = p2.Height + (p2.Height - p1.Height);
				TimeSpan ts = p2.Timestamp.Subtract(p1.Timestamp);
				p.Timestamp = p2.Timestamp.Add(ts);
				Path[s].Points.Add(p);

				return (p);
			}

			else if (Statistics.Points == 0)
			{
				// Emtpy
				return (null);
			}
			else
			{
				// Reached only with previous_index 0 on a single-point track. There is no second
				// point to copy a step from, so the new point gets a small fixed X offset, the
				// same height and a time 20 seconds later.
				TrackPoint p1 = GetPoint(previous_index);

				TrackPoint p = new TrackPoint();
				if (pos == null)
				{
					p.Position.X = p1.Position.X + 0.0001;
					p.Position.Y = p1.Position.Y;
				}
				else
				{
					p.Position.Set(pos);
				}
				p.Height = p1.Height;
				p.Timestamp = p1.Timestamp.Add(new TimeSpan(0, 0, 20));
				Path[0].Points.Add(p);

				return (p);
			}
		}

		/// <summary>
		/// With segments of 3 and 4 points, index 5 fails the first segment, becomes 5-3=2, and
		/// returns Path[1].Points[2]. A negative or past-the-end index returns null.
		/// </summary>
		public TrackPoint GetPoint(int index)
		{
			if (index < 0)
			{
				return null;
			}

			for (int i = 0; i < Path.Count; ++i)
			{
				if (Path[i].Points.Count > index)
				{
					return Path[i].Points[index];
				}

				index -= Path[i].Points.Count;
			}

			return (null);
		}

		public int GetPointsCount()
		{
			int c = 0;

			if (Path != null)
			{
				foreach (TrackSegment s in Path)
				{
					c += s.Points.Count;
				}
			}

			return (c);
		}

		/// <summary>
		/// Maps the flat index to a segment-local index the same way GetPoint does, then lets that
		/// segment delete the point. Out of range returns null.
		/// </summary>
		public TrackPoint DeletePoint(int index)
		{
			if (index < 0)
			{
				return null;
			}

			for (int i = 0; i < Path.Count; ++i)
			{
				if (Path[i].Points.Count > index)
				{
					return Path[i].DeletePoint(index);
				}

				index -= Path[i].Points.Count;
			}

			return (null);
		}

		/// <summary>
		/// Out-of-range indexes return 0, which looks the same as a valid index in the first
		/// segment.
		/// </summary>
		public int GetSegment(int index)
		{
			if (index < 0)
			{
				return 0;
			}

			for (int i = 0; i < Path.Count; ++i)
			{
				if (Path[i].Points.Count > index)
				{
					return i;
				}

				index -= Path[i].Points.Count;
			}

			return (0);
		}

		/// <summary>
		/// Returns the index local to the segment. With segments of 3 and 4, index 5 gives 2. Out
		/// of range returns 0.
		/// </summary>
		public int GetSegmentIndex(int index)
		{
			if (index < 0)
			{
				return 0;
			}

			for (int i = 0; i < Path.Count; ++i)
			{
				if (Path[i].Points.Count > index)
				{
					return (index);
				}

				index -= Path[i].Points.Count;
			}

			return (0);
		}

		/// <summary>
		/// The test for zero runs before each subtraction. With segments of 3 and 4, index 3
		/// becomes 0 at the second segment, so the result is true. Index 0 is always true, and
		/// negative indexes are always false.
		/// </summary>
		public bool IsFirstPointOfSegment(int index)
		{
			for (int i = 0; i < Path.Count; ++i)
			{
				if (index == 0)
				{
					return (true);
				}

				index -= Path[i].Points.Count;
			}

			return (false);
		}

		/// <summary>
		/// By default no segment is added while the last one is still empty, which avoids runs of
		/// empty segments. Passing false forces a new segment anyway.
		/// </summary>
		public void AppendSegment(bool none_empty_pre_segment = true)
		{
			if (none_empty_pre_segment && Path[Path.Count - 1].Points.Count == 0)
			{
				return;
			}

			Path.Add(new TrackSegment());
		}

		public void SetPathFromTrack(Track other)
		{
			// Both tracks then share the same list, so later edits to either Path are seen by
			// both.
			Path = other.Path;
		}

		/// <summary>
		/// Runs Douglas-Peucker passes with tolerances of 1, 2, 4 and so on, each pass on the
		/// already thinned path. It stops once the count is at or below points_to_keep, or after 20
		/// passes, so the target may not be reached. Returns how many points were removed.
		/// </summary>
		public int ReduceTrack(int points_to_keep)
		{
			int c = 0;
			foreach (TrackSegment s in Path)
			{
				c += s.Points.Count;
			}

			if (c <= points_to_keep)
			{
				return 0;
			}

			int new_count = c;
			double tolerance = 1.0;
			for (int i = 0; new_count > points_to_keep && i < 20; i++)
			{
				ReduceTrackDouglasPeucker(tolerance);

				new_count = 0;
				foreach (TrackSegment s in Path)
				{
					new_count += s.Points.Count;
				}

				tolerance *= 2.0;
			}

			return (c - new_count);
		}

		/// <summary>
		/// Keeps a point each time the integer part of a running sum of point_count/c changes. With
		/// c=10 and point_count=5, the factor 0.5 gives the sums 0.5, 1.0, 1.5, 2.0 and so on.
		/// Since index_i starts at -1, points 1, 2, 4, 6, 8 and 10 are kept.
		/// </summary>
		public int ReduceTrackSimple(int point_count)
		{
			int c = 0;
			foreach (TrackSegment s in Path)
			{
				c += s.Points.Count;
			}

			if (point_count > c)
			{
				return 0;
			}

			double factor = (double)point_count / (double)c;
			double index_d = 0.0;
			int index_i = -1;
			int new_count = 0;

			List<TrackSegment> new_path = new List<TrackSegment>();

			foreach (TrackSegment s in Path)
			{
				TrackSegment new_seg = new TrackSegment();

				foreach (TrackPoint p in s.Points)
				{
					// The running sum carries over from one segment to the next, so sampling stays
					// even across segment boundaries.
					index_d += factor;
					int index = (int)index_d;
					if (index != index_i)
					{
						// Copies position, height and timestamp only. Maneuvers are not carried
						// over.
						TrackPoint new_point = new_seg.AddPoint(p.Position, p.Height);
						new_point.Timestamp = p.Timestamp;
						index_i = index;
						new_count++;
					}
				}

				// Segments left with one point or none are left out of the new path.
				if (new_seg.Points.Count > 1)
				{
					new_path.Add(new_seg);
				}
			}

			Path = new_path;

			return (c - new_count);
		}

		public int ReduceTrackDouglasPeucker(double tolerance_meters)
		{
			DouglasPeucker dp = new DouglasPeucker();

			int org_count = 0;
			foreach (TrackSegment s in Path)
			{
				org_count += s.Points.Count;
			}

			// Scales the tolerance in meters into the point coordinate units used by
			// DouglasPeucker: 5 m becomes 0.00005.
			double t = tolerance_meters / 100000.0;

			List<TrackSegment> new_path = new List<TrackSegment>();

			foreach (TrackSegment s in Path)
			{
				// Segments of two points or fewer cannot be thinned and are reused as the same
				// instance.
				if (s.Points.Count > 2)
				{
					TrackSegment new_seg = new TrackSegment();

					List<PointD> l = s.GetPointsAsList();
					List<int> reduced_list = dp.DouglasPeuckerReductionIndexsToKeep(l, t);
					// The sorted dictionary removes duplicate indexes and returns the kept indexes
					// in ascending order, so the points keep their order.
					SortedDictionary<int, int> indexes = new SortedDictionary<int, int>();
					foreach (int index in reduced_list)
					{
						indexes.Add(index, index);
					}

					// add all with a maneuver...
					for (int i = 0; i < s.Points.Count; i++)
					{
						if (s.Points[i].Maneuver != null && !indexes.ContainsKey(i))
						{
							indexes.Add(i, i);
						}
					}

					// Each kept point is copied into a fresh segment together with its timestamp
					// and maneuver.
					foreach (int index in indexes.Keys)
					{
						TrackPoint op = s.Points[index];

						TrackPoint np = new_seg.AddPoint(op.Position, op.Height);
						np.Timestamp = op.Timestamp;
						np.Maneuver = op.Maneuver;
					}

					new_path.Add(new_seg);
				}
				else
				{
					new_path.Add(s);
				}
			}

			Path = new_path;

			int new_count = 0;
			foreach (TrackSegment s in Path)
			{
				new_count += s.Points.Count;
			}

			return (org_count - new_count);
		}

		/// <summary>
		/// Reverses segment and point order, then mirrors every timestamp within the same time span
		/// so the times still rise along the new direction. Needs at least one point, because
		/// GetPoint returns null on an empty track.
		/// </summary>
		public void ReverseTrack()
		{
			TrackSegment lastTrackSegment = Path[Path.Count - 1];

			// startTime is the old last timestamp and endTime the old first one, so duration is
			// the length of the whole track.
			DateTime startTime = GetPoint(GetPointsCount() - 1).Timestamp;
			DateTime endTime = GetPoint(0).Timestamp;
			TimeSpan duration = startTime.Subtract(endTime);

			// Reverse the order of the track segments
			Path.Reverse();

			foreach (TrackSegment trackSegment in Path)
			{
				// Reverse the order of the points in the segment
				trackSegment.Points.Reverse();

				// The new time works out to first + last - t. With first 10:00, last 11:00 and a
				// point at 10:15, the point becomes 10:45.
				foreach (TrackPoint trackPoint in trackSegment.Points)
				{
					// Calculate how much time in segment has passed to trackpoint
					TimeSpan pointTimeOffset = startTime.Subtract(trackPoint.Timestamp);

					// Calculate new time offset (because time goes now backwards)
					TimeSpan timeOffset = duration.Subtract(pointTimeOffset);

					// Compute new time stamp for trackpoint
					trackPoint.Timestamp = startTime.Subtract(timeOffset);

					// Invert maneuvers
					if (trackPoint.Maneuver != null)
					{
						trackPoint.Maneuver.InvertDirection();
					}
				}
			}
		}

		public int GetNumberOfManeuvers()
		{
			int result = 0;

			foreach (TrackSegment segment in Path)
			{
				foreach (TrackPoint point in segment.Points)
				{
					if (point.Maneuver != null)
					{
						result++;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Rebuilds Waypoints with one entry per point, numbered across segments starting at 1.
		/// Each entry gets its name, type, icon and text for altitude, speed, time and distance.
		/// Distances are read from Statistics by flat index, so Statistics must match Path.
		/// </summary>
		public void PopulateWaypoints(WayPoint.WayPointTypes types)
		{
			Waypoints.AllWayPoints.Clear();
			Waypoints.BoundingBox.InitInvalid();

			long pidx = 1;
			long countpoints = Statistics.Points;
			TrackWayPoint wpt = null;
			TrackPoint prev_tpt = null;

			foreach (TrackSegment seg in Path)
			{
				// Resetting the previous point per segment gives speed 0 at each segment start,
				// rather than a speed measured across a gap.
				prev_tpt = null;

				foreach (TrackPoint tpt in seg.Points)
				{
					wpt = new TrackWayPoint();
					wpt.Track = this;
					wpt.Maneuver = tpt.Maneuver;
					wpt.PointIndex = (int)pidx - 1;
					wpt.Position.Set(tpt.Position);
					double speed = prev_tpt != null ? (Statistics.Speed(prev_tpt, tpt) * 3.6) : 0;
					wpt.Description = string.Format("{0}: {1}, {2}: {3}, {4} {5}", AppResources.String_Altitude, UnitFormat.GetMetersText(tpt.Height), AppResources.String_Speed, UnitFormat.GetSpeedText(speed), tpt.Timestamp.ToShortDateString(), tpt.Timestamp.ToLongTimeString());
					wpt.StatisticsText.Clear();
					wpt.StatisticsText.Add("Altitude", UnitFormat.GetMetersText(tpt.Height));
					wpt.StatisticsText.Add("Speed", UnitFormat.GetSpeedText(speed));
					wpt.StatisticsText.Add("TimeStamp", string.Format("{0} {1}", tpt.Timestamp.ToShortDateString(), tpt.Timestamp.ToLongTimeString()));
					wpt.StatisticsText.Add("DistanceStart", UnitFormat.GetLengthText(Statistics.DistancesFromStartForEachPoint[(int)pidx - 1]));
					wpt.StatisticsText.Add("DistanceEnd", UnitFormat.GetLengthText(Statistics.LengthGround - Statistics.DistancesFromStartForEachPoint[(int)pidx - 1]));

					if (pidx == 1)
					{
						wpt.Name = string.Format("{0} {1}", AppResources.String_Start, Name);
						wpt.SegmentType = SegmentType.StartPoint;
					}
					else if (pidx == countpoints)
					{
						wpt.Name = string.Format("{0} {1}", AppResources.String_Ziel, Name);
						wpt.SegmentType = SegmentType.EndPoint;
					}
					else
					{
						wpt.Name = string.Format("{0}/{1}", pidx, countpoints);
						wpt.SegmentType = SegmentType.TrackPoint;
						// Only intermediate points with a maneuver get SignalType.Display.
						wpt.SignalType = (wpt.Maneuver != null) ? SignalType.Display : SignalType.None;
					}
					wpt.SetIcon(types);

					Waypoints.AllWayPoints.Add(wpt);

					prev_tpt = tpt;
					pidx++;
				}
			}
		}

		// view model stuff
		public bool IsSelected
		{
			get
			{
				return (mIsSelected);
			}
			// Raises events only on a real change. Background depends on this value.
			set
			{
				if (mIsSelected != value)
				{
					mIsSelected = value;

					NotifyPropertyChanged("IsSelected");
					NotifyPropertyChanged("Background");
					NotifyPropertyChanged("ActivationColor");
				}
			}
		}

		public bool IsActive
		{
			get
			{
				return (ActiveIndex >= 0);
			}
		}

		public int ActiveIndex
		{
			get
			{
				return (mActiveIndex);
			}
			// Raises its events on every assignment, even when the value does not change.
			set
			{
				mActiveIndex = value;

				NotifyPropertyChanged("Background");
				NotifyPropertyChanged("ActivationColor");
			}
		}

		public string Icon
		{
			get
			{
				return ("");
			}
		}

		public string ShortDescription
		{
			get
			{
				if (Statistics != null)
				{
					return (string.Format("{0}, {1}", Statistics.LengthString, Statistics.DurationString));
				}
				else
				{
					return ("");
				}
			}
		}

		public virtual string Background
		{
			get
			{
				if (!IsSelected)
				{
					return (ColorSettings.ListItemBackground);
				}
				else
				{
					return (ColorSettings.ListItemBackgroundActive);
				}
			}
		}

		/// <summary>
		/// When active, shows MapColor unless it is pure black, including the default black. Black
		/// is treated as no color and ignores alpha.
		/// </summary>
		public string ActivationColor
		{
			get
			{
				if (mActiveIndex >= 0)
				{
					if (MapColor.R == 0 && MapColor.G == 0 && MapColor.B == 0)
					{
						return ("transparent");
					}
					else
					{
						return (MapColor.ToString());
					}
				}
				else
				{
					return ("transparent");
				}
			}
		}

		public string RouteIcon
		{
			get
			{
				if (Statistics.IsRoute)
				{
					return ("/Images/pfeil_blau100b.png");
				}
				else
				{
					return ("");
				}
			}
		}

		/// <summary>
		/// Each turn type step is 45 degrees: a FirstTurnType of 2 gives 90.
		/// </summary>
		public double RouteIconRotation
		{
			get
			{
				return (Statistics.FirstTurnType * 45.0);
			}
		}

		public string UploadedIcon
		{
			get
			{
				if (Statistics.IsUploaded)
				{
					return ("/Images/icon_uploaded.png");
				}
				else
				{
					return ("");
				}
			}
		}

		public string UploadedIconResource
		{
			get
			{
				if (Statistics.IsUploaded)
				{
					return ("/MyTrax;component/Images/icon_uploaded2.png");
				}
				else
				{
					return ("");
				}
			}
		}

		public string TrackTypeIcon
		{
			get
			{
				switch (Statistics.Type)
				{
					case TrackType.Hike:
						return "/Images/icon_hiking_black.png";
					case TrackType.Bike:
						return "/Images/icon_bike_black.png";
					case TrackType.Jogging:
						return "/Images/icon_running_black.png";
					default:
						return "/MyTrax;component/Images/icon_tracktype_unknown_black.png";
				}
			}
		}

		public string TrackTypeIconResource
		{
			get
			{
				switch (Statistics.Type)
				{
					case TrackType.Hike:
						return "/MyTrax;component/Images/icon_hiking_black2.png";
					case TrackType.Bike:
						return "/MyTrax;component/Images/icon_bike_black2.png";
					case TrackType.Jogging:
						return "/MyTrax;component/Images/icon_running_black2.png";
					default:
						return "/MyTrax;component/Images/icon_tracktype_unknown_black2.png";
				}
			}
		}

		/// <summary>
		/// Re-raises every display property at once, for when many fields were set directly without
		/// notification.
		/// </summary>
		public void SendPropertyChangedEvents()
		{
			NotifyPropertyChanged("Name");
			NotifyPropertyChanged("Description");
			NotifyPropertyChanged("ShortDescription");
			NotifyPropertyChanged("CreationDate");
			NotifyPropertyChanged("UploadedIcon");
			NotifyPropertyChanged("UploadedIconResource");
			NotifyPropertyChanged("TrackTypeIcon");
			NotifyPropertyChanged("TrackTypeIconResource");
			NotifyPropertyChanged("ActivationColor");
		}

		// Property change notification stuff
		private PropertyChangedEventHandler m_propertyChanged;

		public event PropertyChangedEventHandler PropertyChanged
		{
			// Compare-and-swap loop: if another thread swaps the delegate between the read and the
			// write, the combine is retried with the fresh value, so no subscription is lost.
			add
			{
				PropertyChangedEventHandler handler = this.m_propertyChanged;
				PropertyChangedEventHandler prev;
				do
				{
					prev = handler;
					PropertyChangedEventHandler next = (PropertyChangedEventHandler)Delegate.Combine(prev, value);
					handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.m_propertyChanged, next, prev);
				} while (handler != prev);
			}
			// Same retry loop as add, using Delegate.Remove.
			remove
			{
				PropertyChangedEventHandler handler = this.m_propertyChanged;
				PropertyChangedEventHandler prev;
				do
				{
					prev = handler;
					PropertyChangedEventHandler next = (PropertyChangedEventHandler)Delegate.Remove(prev, value);
					handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.m_propertyChanged, next, prev);
				} while (handler != prev);
			}
		}

		public void NotifyPropertyChanged(string property)
		{
			// Copying the handler into a local first means a concurrent unsubscribe cannot null it
			// between the check and the call.
			PropertyChangedEventHandler handler = m_propertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(property));
			}
		}
	}
}
