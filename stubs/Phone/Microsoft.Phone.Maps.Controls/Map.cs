// Stands in for the phone's map control: it holds what the code sets (center, zoom, modes, layers, elements) and
// draws nothing; its view is a plain Web Mercator projection of its size (the screen's when none is set, as it fills
// the map pages), so points and coordinates convert, and a finger's drag (ManipulationDelta) pans it.
using System;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Maps.Controls
{
	public enum MapCartographicMode { Road, Hybrid }
	public enum MapColorMode { Light, Dark }
	public enum MapWatermarkMode { None }

	public class MapCenterChangedEventArgs : EventArgs { }
	public class MapZoomLevelChangedEventArgs : EventArgs { }

	public class Map : Control
	{
		GeoCoordinate center = new GeoCoordinate(0, 0);
		double zoomLevel = 1;

		public GeoCoordinate Center
		{
			get { return center; }
			set { center = value; CenterChanged?.Invoke(this, new MapCenterChangedEventArgs()); }
		}

		public double ZoomLevel
		{
			get { return zoomLevel; }
			set { zoomLevel = value; ZoomLevelChanged?.Invoke(this, new MapZoomLevelChangedEventArgs()); }
		}

		public double Heading { get; set; }
		public double Pitch { get; set; }
		public bool LandmarksEnabled { get; set; }
		public bool PedestrianFeaturesEnabled { get; set; }
		public MapCartographicMode CartographicMode { get; set; }
		public MapColorMode ColorMode { get; set; }
		public MapWatermarkMode WatermarkMode { get; set; }
		public MapLayerCollection Layers { get; } = new MapLayerCollection();
		public MapElementCollection MapElements { get; } = new MapElementCollection();

		public event EventHandler<MapCenterChangedEventArgs> CenterChanged;
		public event EventHandler<MapZoomLevelChangedEventArgs> ZoomLevelChanged;

		public Map()
		{
			ManipulationDelta += (sender, e) => Center = ConvertViewportPointToGeoCoordinate(
				new Point(ViewWidth / 2 - e.DeltaManipulation.Translation.X, ViewHeight / 2 - e.DeltaManipulation.Translation.Y));
		}

		double Scale => 256 * Math.Pow(2, zoomLevel);
		double ViewWidth => double.IsNaN(Width) ? Application.Current.Host.Content.ActualWidth : Width;
		double ViewHeight => double.IsNaN(Height) ? Application.Current.Host.Content.ActualHeight : Height;

		static Point World(double lat, double lon)
		{
			double s = Math.Sin(lat * Math.PI / 180);
			return new Point((lon + 180) / 360, 0.5 - Math.Log((1 + s) / (1 - s)) / (4 * Math.PI));
		}

		/// <summary>
		/// This stub's conversions ignore Heading and Pitch, whereas the phone's map takes its
		/// rotation and tilt into account.
		/// </summary>
		public Point ConvertGeoCoordinateToViewportPoint(GeoCoordinate geoCoordinate)
		{
			Point p = World(geoCoordinate.Latitude, geoCoordinate.Longitude), c = World(center.Latitude, center.Longitude);
			return new Point((p.X - c.X) * Scale + ViewWidth / 2, (p.Y - c.Y) * Scale + ViewHeight / 2);
		}

		public GeoCoordinate ConvertViewportPointToGeoCoordinate(Point viewportPoint)
		{
			Point c = World(center.Latitude, center.Longitude);
			double x = c.X + (viewportPoint.X - ViewWidth / 2) / Scale, y = c.Y + (viewportPoint.Y - ViewHeight / 2) / Scale;
			return new GeoCoordinate(Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y))) * 180 / Math.PI, x * 360 - 180);
		}
	}

	public class MapElement : DependencyObject { }

	public class MapPolyline : MapElement
	{
		public GeoCoordinateCollection Path { get; set; } = new GeoCoordinateCollection();
		public System.Windows.Media.Color StrokeColor { get; set; }
		public double StrokeThickness { get; set; }
	}

	public class GeoCoordinateCollection : Collection<GeoCoordinate> { }
	public class MapElementCollection : Collection<MapElement> { }
	public class MapLayerCollection : Collection<MapLayer> { }
	public class MapLayer : ObservableCollection<MapOverlay> { }

	public class MapOverlay : DependencyObject
	{
		public object Content { get; set; }
		public GeoCoordinate GeoCoordinate { get; set; }
		public Point PositionOrigin { get; set; }
	}
}
