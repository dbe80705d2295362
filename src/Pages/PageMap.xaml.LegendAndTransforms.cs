/*
 * Draws the map's scale legend and keeps the map tiles, markers, track lines and info panels in
 * step with the view in App.MapProjection. GetClientCoords and GetWorldCoords convert between map
 * coordinates and screen pixels, undoing or applying the view's scale and rotation around the
 * screen centre. AddWayPointsToVisualTree fills the waypoint canvas from every enabled source.
 * AddMapTranslation moves all drawn elements by a pixel offset while tracking the waypoint nearest
 * to the screen centre. The Set methods copy rotation, scale, translation and origin from the view
 * onto the 5 by 5 grid of tile transforms, and InitInfoPanels configures both info panels from the
 * map options.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using MyTrax.Model;
using MyTrax.Model.Track;
using System.Windows.Media.Animation;
using MyTrax.ViewModel;
using MyTrax.Controls;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Shell;
using System.Windows.Resources;
using MyTrax.Model.WayPoint;

namespace MyTrax.Pages;

public partial class PageMap : PhoneApplicationPage
{
	/// <summary>
	/// Builds a metric and an imperial scale bar. It measures the ground distance covered by a
	/// short stretch of screen, rounds each unit up to the next value in the series 1, 2, 5, 10,
	/// 20, 50 and so on, then walks right pixel by pixel to find where each bar ends.
	/// </summary>
	protected void DrawMapLegend()
	{
		// Any exception leaves the legend as it was; the catch ignores it.
		try
		{
			// While the buttons are auto-hidden the legend is hidden as well.
			if (mAutoHideButtons_Active)
			{
				LegendCanvas.Visibility = Visibility.Collapsed;
				return;
			}
			// The first measurement spans from x = 5 to one twelfth of the screen width, 30 pixels
			// above the bottom.
			int left = App.MapProjection.View.ClientWidth / 12;
			PointD worldCoords = GetWorldCoords(new PointD(5.0, App.MapProjection.View.ClientHeight - 30.0));
			PointD worldCoords2 = GetWorldCoords(new PointD(left, App.MapProjection.View.ClientHeight - 30.0));
			WayPoint val = new WayPoint(worldCoords.Longitude, worldCoords.Latitude);
			WayPoint p = new WayPoint(worldCoords2.Longitude, worldCoords2.Latitude);
			// Ground distance between the two points in metres, without any height difference.
			double distance = val.Distance(p, false);
			double[] pattern = { 1.0, 2.0, 5.0 };
			int pattern_index = 0;
			double multiplier = 1.0;
			double value1 = 1.0;
			int cnt = 0;
			// Picks the smallest series value greater than the distance: 73 m gives 1, 2, 5, 10,
			// 20, 50, then 100, so value1 is 100. The 100 pass limit keeps the loop finite for
			// huge or invalid distances.
			while (cnt++ < 100)
			{
				if (distance < pattern[pattern_index] * multiplier)
				{
					value1 = pattern[pattern_index] * multiplier;
					break;
				}
				pattern_index++;
				if (pattern_index > 2)
				{
					pattern_index = 0;
					multiplier *= 10.0;
				}
			}
			pattern_index = 0;
			multiplier = 1.0;
			double value2 = 1.0;
			// Metres to feet, or to miles when the metric bar exceeds 1000 m; the same choice
			// later selects "ft" or "mi".
			double ft_m = 3.2808399;
			if (value1 > 1000.0)
			{
				ft_m = 0.6213711;
			}
			// The same rounding in the imperial unit: 73 m is 239.5 ft, which rounds up to 500 ft.
			double distance_in_ft = distance * ft_m;
			cnt = 0;
			while (cnt++ < 100)
			{
				if (distance_in_ft < pattern[pattern_index] * multiplier)
				{
					value2 = pattern[pattern_index] * multiplier;
					break;
				}
				pattern_index++;
				if (pattern_index > 2)
				{
					pattern_index = 0;
					multiplier *= 10.0;
				}
			}
			// x1 and x2 end as the last pixels whose distance from the left point is still within
			// value1 and value2.
			int x1 = left;
			int x2 = left;
			bool not_found_x1 = false;
			bool not_found_x2 = false;
			cnt = 0;
			// Ends once both bars have been passed or after about 1000 steps; left then holds the
			// pixel where the walk stopped, which sets the labels and the legend width.
			while (true)
			{
				left++;
				worldCoords2 = GetWorldCoords(new PointD(left, App.MapProjection.View.ClientHeight - 15.0));
				p.Longitude = worldCoords2.Longitude;
				p.Latitude = worldCoords2.Latitude;
				distance = val.Distance(p, false);
				if (distance <= value1)
				{
					x1 = left;
				}
				else
				{
					not_found_x1 = true;
				}
				distance_in_ft = distance * ft_m;
				if (distance_in_ft <= value2)
				{
					x2 = left;
				}
				else
				{
					not_found_x2 = true;
				}
				if ((not_found_x1 && not_found_x2) || cnt++ >= 1000)
				{
					break;
				}
			}
			// Values over 1000 m are shown in km: 2000 becomes "2 km".
			string text = ((!(value1 > 1000.0)) ? $"{value1} m" : $"{value1 / 1000.0} km");
			LegendTextMeter.Text = text;
			LegendTextMeterBG1.Text = text;
			LegendTextMeterBG2.Text = text;
			LegendTextMeterBG3.Text = text;
			LegendTextMeterBG4.Text = text;
			// Uses the same km test as the metric text, matching the earlier choice between feet
			// and miles.
			string text2 = ((!(value1 > 1000.0)) ? $"{value2} ft" : $"{value2 / 1000.0} mi");
			LegendTextFuss.Text = text2;
			LegendTextFussBG1.Text = text2;
			LegendTextFussBG2.Text = text2;
			LegendTextFussBG3.Text = text2;
			LegendTextFussBG4.Text = text2;
			// The label copies are placed at the same x or one pixel to the left or right of the
			// main label.
			LegendTextMeter.Margin = new Thickness(left + 10, LegendTextMeter.Margin.Top, LegendTextMeter.Margin.Right, LegendTextMeter.Margin.Bottom);
			LegendTextMeterBG1.Margin = new Thickness(left + 9, LegendTextMeterBG1.Margin.Top, LegendTextMeterBG1.Margin.Right, LegendTextMeterBG1.Margin.Bottom);
			LegendTextMeterBG2.Margin = new Thickness(left + 11, LegendTextMeterBG2.Margin.Top, LegendTextMeterBG2.Margin.Right, LegendTextMeterBG2.Margin.Bottom);
			LegendTextMeterBG3.Margin = new Thickness(left + 10, LegendTextMeterBG3.Margin.Top, LegendTextMeterBG3.Margin.Right, LegendTextMeterBG3.Margin.Bottom);
			LegendTextMeterBG4.Margin = new Thickness(left + 10, LegendTextMeterBG4.Margin.Top, LegendTextMeterBG4.Margin.Right, LegendTextMeterBG4.Margin.Bottom);
			LegendTextFuss.Margin = new Thickness(left + 10, LegendTextFuss.Margin.Top, LegendTextFuss.Margin.Right, LegendTextFuss.Margin.Bottom);
			LegendTextFussBG1.Margin = new Thickness(left + 9, LegendTextFussBG1.Margin.Top, LegendTextFussBG1.Margin.Right, LegendTextFussBG1.Margin.Bottom);
			LegendTextFussBG2.Margin = new Thickness(left + 11, LegendTextFussBG2.Margin.Top, LegendTextFussBG2.Margin.Right, LegendTextFussBG2.Margin.Bottom);
			LegendTextFussBG3.Margin = new Thickness(left + 10, LegendTextFussBG3.Margin.Top, LegendTextFussBG3.Margin.Right, LegendTextFussBG3.Margin.Bottom);
			LegendTextFussBG4.Margin = new Thickness(left + 10, LegendTextFussBG4.Margin.Top, LegendTextFussBG4.Margin.Right, LegendTextFussBG4.Margin.Bottom);
			// Each end marker is two pixels wide and ends at its bar's last pixel.
			LegendMeter.Margin = new Thickness(x1 - 2, LegendMeter.Margin.Top, x1, LegendMeter.Margin.Bottom);
			LegendFuss.Margin = new Thickness(x2 - 2, LegendFuss.Margin.Top, x2, LegendFuss.Margin.Bottom);
			LegendBody.Width = left;
			// The legend sits lower when the application bar is hidden.
			if (!App.MapOptions.MapAppBarHide)
			{
				LegendCanvas.Margin = new Thickness(12.0, 685.0, 0.0, 0.0);
			}
			else
			{
				LegendCanvas.Margin = new Thickness(12.0, 719.0, 0.0, 0.0);
			}
			LegendCanvas.Visibility = Visibility.Visible;
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Converts a map position to screen pixels: the projection gives the unrotated pixel position,
	/// which is then scaled and rotated around the screen centre like the tiles.
	/// </summary>
	protected PointD GetClientCoords(PointD latlon)
	{
		double half_width = App.MapProjection.View.ClientWidth * 0.5;
		double half_height = App.MapProjection.View.ClientHeight * 0.5;
		PointD result = App.MapProjection.WorldToClientPosD(latlon.Longitude, latlon.Latitude);
		// Moves the origin to the screen centre so scale and rotation turn around it, then moves
		// it back.
		result.Add(0.0 - half_width, 0.0 - half_height);
		result.Scale(App.MapProjection.View.MapScale);
		result.RotateDegree(App.MapProjection.View.MapRotation);
		result.Add(half_width, half_height);
		return result;
	}

	/// <summary>
	/// Inverse of GetClientCoords. Because the scale is uniform it commutes with rotation, so
	/// dividing by the scale and rotating back undoes both: with scale 2, a pixel 100 to the right
	/// of the centre maps to the unscaled pixel 50 to the right.
	/// </summary>
	protected PointD GetWorldCoords(PointD client)
	{
		double half_width = App.MapProjection.View.ClientWidth * 0.5;
		double half_height = App.MapProjection.View.ClientHeight * 0.5;
		PointD pointD = new PointD(client.X, client.Y);
		pointD.Add(0.0 - half_width, 0.0 - half_height);
		pointD.Scale(1.0 / App.MapProjection.View.MapScale);
		pointD.RotateDegree(0.0 - App.MapProjection.View.MapRotation);
		pointD.Add(half_width, half_height);
		// The pixel is truncated to whole numbers before the projection converts it back to
		// latitude and longitude.
		return App.MapProjection.ClientToWorldPos((int)pointD.X, (int)pointD.Y);
	}

	/// <summary>
	/// Rebuilds the waypoint canvas from nothing. Sources are added in a fixed order, and later
	/// children of a canvas are drawn above earlier ones, so route waypoints end up on top of
	/// favorites.
	/// </summary>
	protected void AddWayPointsToVisualTree()
	{
		WayPointCanvas.Children.Clear();
		// In map download mode the canvas stays empty.
		if (App.IsMapDownloadMode)
		{
			return;
		}
		if (App.MapOptions.ShowFavorites)
		{
			foreach (MapWaypoint mapWaypointFavorite in App.MapWaypointFavorites)
			{
				AddWayPointToVisualTree(mapWaypointFavorite);
			}
		}
		if (App.PanoramioManager.IsEnabled)
		{
			foreach (MapWaypoint item in App.PanoramioManager)
			{
				AddWayPointToVisualTree(item);
			}
		}
		if (App.GeocachingManager.IsEnabled)
		{
			foreach (MapWaypoint item in App.GeocachingManager)
			{
				AddWayPointToVisualTree(item);
			}
		}
		if (App.GPSiesManager.IsEnabled)
		{
			foreach (MapWaypoint item in App.GPSiesManager)
			{
				AddWayPointToVisualTree(item);
			}
		}
		if (App.POIManager.IsEnabled)
		{
			foreach (MapWaypoint item in App.POIManager)
			{
				AddWayPointToVisualTree(item);
			}
		}
		if (App.LocalFileWayPointManager.IsEnabled)
		{
			foreach (MapWaypoint item in App.LocalFileWayPointManager)
			{
				AddWayPointToVisualTree(item);
			}
		}
		// Stages, the target waypoint and active track waypoints are drawn without any switch in
		// the options.
		foreach (MapWaypoint item in App.StageManager)
		{
			AddWayPointToVisualTree(item);
		}
		if (App.MapProjection.View.TargetWayPoint != null)
		{
			AddWayPointToVisualTree(App.MapProjection.View.TargetWayPoint);
		}
		foreach (Track activeTrack in App.TrackingManager.ActiveTracks)
		{
			foreach (MapWaypoint waypoint in activeTrack.Waypoints)
			{
				AddWayPointToVisualTree(waypoint);
			}
		}
		// The edited track's waypoints are drawn only while it is a new track.
		if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack)
		{
			foreach (MapWaypoint waypoint2 in App.TrackingManager.EditTrack.Waypoints)
			{
				AddWayPointToVisualTree(waypoint2);
			}
		}
		// When the route is shown as the active track, its waypoints are already drawn above and
		// are skipped here.
		if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null)
		{
			foreach (MapWaypoint waypoint3 in App.RouteManager.ActiveRoute.Waypoints)
			{
				AddWayPointToVisualTree(waypoint3);
			}
		}
	}

	/// <summary>
	/// Adds the waypoints of a manager only when it reports new data, or when force is set, and
	/// clears the flag first. It does not clear the canvas. The manager must also be a
	/// MapWaypoints, or the cast throws.
	/// </summary>
	protected void AddWayPointsToVisualTree(MapWayPointManager wpm, bool force = false)
	{
		if (wpm.IsUpdated || force)
		{
			wpm.IsUpdated = false;
			AddWayPointsToVisualTree((MapWaypoints)wpm);
		}
	}

	protected void AddWayPointsToVisualTree(MapWaypoints wps)
	{
		foreach (MapWaypoint wp in wps)
		{
			AddWayPointToVisualTree(wp);
		}
	}

	/// <summary>
	/// Creates the marker on first use; the new marker stays collapsed until later code places it
	/// and shows it.
	/// </summary>
	protected void AddWayPointToVisualTree(MapWaypoint mwp)
	{
		if (mwp.Image == null)
		{
			mwp.SetIcon();
			mwp.Image.Visibility = Visibility.Collapsed;
		}
		try
		{
			// The Contains check keeps a marker from being added twice. Any exception from Add,
			// such as for a marker still held by another panel, is ignored and that waypoint is
			// not drawn.
			if (!WayPointCanvas.Children.Contains(mwp.Image))
			{
				WayPointCanvas.Children.Add(mwp.Image);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// The distance uses the marker's drawn position, the stored client position plus the current
	/// translation, measured to the fixed point 240,400. Only drawn waypoints count, and with the
	/// strict comparison a tie keeps the waypoint found first.
	/// </summary>
	protected void CalcNearestWaypointToCenter(MapWaypoint mwp)
	{
		if (mwp != null && mwp.IsDrawn)
		{
			PointD pointD = new PointD();
			pointD.Set(mwp.ClientPosition);
			pointD.Add(((CompositeTransform)mwp.Image.RenderTransform).TranslateX, ((CompositeTransform)mwp.Image.RenderTransform).TranslateY);
			double distance = pointD.Distance(new PointD(240.0, 400.0));
			if (distance < mNearestWaypointToCenterDistance)
			{
				mNearestWaypointToCenterDistance = distance;
				mNearestWaypointToCenter = mwp;
			}
		}
	}

	/// <summary>
	/// Resets the search before each pass of CalcNearestWaypointToCenter; 1,000,000 pixels is
	/// larger than any on-screen distance, so the first drawn waypoint always replaces it.
	/// </summary>
	protected void InitNearestWaypointToCenter()
	{
		mNearestWaypointToCenter = null;
		mNearestWaypointToCenterDistance = 1000000.0;
	}

	protected void SetMapRotation()
	{
		for (int i = 0; i < mMapImageTileTransform.Length; i++)
		{
			mMapImageTileTransform[i].Rotation = App.MapProjection.View.MapRotation;
		}
		// The compass turns with the map.
		KompassTransform.Rotation = App.MapProjection.View.MapRotation;
	}

	protected void SetMapScale()
	{
		for (int i = 0; i < mMapImageTileTransform.Length; i++)
		{
			// Tiles are scaled equally in both directions.
			mMapImageTileTransform[i].ScaleX = (mMapImageTileTransform[i].ScaleY = App.MapProjection.View.MapScale);
		}
	}

	/// <summary>
	/// Pans everything drawn by x, y pixels by adding to the existing translations instead of
	/// recomputing positions. The search for the waypoint nearest to the centre is redone in the
	/// same pass. Waypoints without a marker are skipped.
	/// </summary>
	protected void AddMapTranslation(double x, double y)
	{
		for (int i = 0; i < mMapImageTileTransform.Length; i++)
		{
			mMapImageTileTransform[i].TranslateX += x;
			mMapImageTileTransform[i].TranslateY += y;
		}
		ObserverTransform.TranslateX += x;
		ObserverTransform.TranslateY += y;
		CompassViewTransform.TranslateX += x;
		CompassViewTransform.TranslateY += y;
		InitNearestWaypointToCenter();
		if (App.MapOptions.ShowFavorites)
		{
			foreach (MapWaypoint mapWaypointFavorite in App.MapWaypointFavorites)
			{
				if (mapWaypointFavorite.Image != null)
				{
					((CompositeTransform)mapWaypointFavorite.Image.RenderTransform).TranslateX += x;
					((CompositeTransform)mapWaypointFavorite.Image.RenderTransform).TranslateY += y;
					CalcNearestWaypointToCenter(mapWaypointFavorite);
				}
			}
		}
		if (App.PanoramioManager.IsEnabled)
		{
			foreach (MapWaypoint item in App.PanoramioManager)
			{
				if (item.Image != null)
				{
					((CompositeTransform)item.Image.RenderTransform).TranslateX += x;
					((CompositeTransform)item.Image.RenderTransform).TranslateY += y;
					CalcNearestWaypointToCenter(item);
				}
			}
		}
		if (App.GeocachingManager.IsEnabled)
		{
			foreach (MapWaypoint item in App.GeocachingManager)
			{
				if (item.Image != null)
				{
					((CompositeTransform)item.Image.RenderTransform).TranslateX += x;
					((CompositeTransform)item.Image.RenderTransform).TranslateY += y;
					CalcNearestWaypointToCenter(item);
				}
			}
		}
		if (App.GPSiesManager.IsEnabled)
		{
			foreach (MapWaypoint item in App.GPSiesManager)
			{
				if (item.Image != null)
				{
					((CompositeTransform)item.Image.RenderTransform).TranslateX += x;
					((CompositeTransform)item.Image.RenderTransform).TranslateY += y;
					CalcNearestWaypointToCenter(item);
				}
			}
		}
		if (App.POIManager.IsEnabled)
		{
			foreach (MapWaypoint item in App.POIManager)
			{
				if (item.Image != null)
				{
					((CompositeTransform)item.Image.RenderTransform).TranslateX += x;
					((CompositeTransform)item.Image.RenderTransform).TranslateY += y;
					CalcNearestWaypointToCenter(item);
				}
			}
		}
		if (App.LocalFileWayPointManager.IsEnabled)
		{
			// Local file sources with more than mMaxWaypointsWhileMovement points are hidden
			// during movement instead of being moved one by one.
			if (App.LocalFileWayPointManager.Count > mMaxWaypointsWhileMovement)
			{
				HideWayPoints(App.LocalFileWayPointManager);
			}
			else
			{
				foreach (MapWaypoint item in App.LocalFileWayPointManager)
				{
					if (item.Image != null)
					{
						((CompositeTransform)item.Image.RenderTransform).TranslateX += x;
						((CompositeTransform)item.Image.RenderTransform).TranslateY += y;
						CalcNearestWaypointToCenter(item);
					}
				}
			}
		}
		foreach (MapWaypoint item in App.StageManager)
		{
			if (item.Image != null)
			{
				((CompositeTransform)item.Image.RenderTransform).TranslateX += x;
				((CompositeTransform)item.Image.RenderTransform).TranslateY += y;
				CalcNearestWaypointToCenter(item);
			}
		}
		// Both target lines move with the map.
		TargetLineTransform.TranslateX += x;
		TargetLineTransform.TranslateY += y;
		TargetLineTransform2.TranslateX += x;
		TargetLineTransform2.TranslateY += y;
		foreach (Track activeTrack in App.TrackingManager.ActiveTracks)
		{
			foreach (Polyline clientLine in activeTrack.ClientLines)
			{
				((CompositeTransform)clientLine.RenderTransform).TranslateX += x;
				((CompositeTransform)clientLine.RenderTransform).TranslateY += y;
			}
			foreach (MapWaypoint waypoint in activeTrack.Waypoints)
			{
				if (waypoint.Image != null)
				{
					((CompositeTransform)waypoint.Image.RenderTransform).TranslateX += x;
					((CompositeTransform)waypoint.Image.RenderTransform).TranslateY += y;
					CalcNearestWaypointToCenter(waypoint);
				}
			}
		}
		// Only the lines of the recording track are moved here.
		if (App.TrackingManager.RecordTrack != null)
		{
			foreach (Polyline clientLine2 in App.TrackingManager.RecordTrack.ClientLines)
			{
				((CompositeTransform)clientLine2.RenderTransform).TranslateX += x;
				((CompositeTransform)clientLine2.RenderTransform).TranslateY += y;
			}
		}
		if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack)
		{
			foreach (Polyline clientLine3 in App.TrackingManager.EditTrack.ClientLines)
			{
				((CompositeTransform)clientLine3.RenderTransform).TranslateX += x;
				((CompositeTransform)clientLine3.RenderTransform).TranslateY += y;
			}
			foreach (MapWaypoint waypoint2 in App.TrackingManager.EditTrack.Waypoints)
			{
				if (waypoint2.Image != null)
				{
					((CompositeTransform)waypoint2.Image.RenderTransform).TranslateX += x;
					((CompositeTransform)waypoint2.Image.RenderTransform).TranslateY += y;
					CalcNearestWaypointToCenter(waypoint2);
				}
			}
		}
		// The position info moves only while a track is edited in move mode and the info is shown.
		if (App.TrackingManager.IsEditMode && App.TrackingManager.IsMoveMode && TrackPositionInfo.Visibility == Visibility.Visible)
		{
			((CompositeTransform)TrackPositionInfo.RenderTransform).TranslateX += x;
			((CompositeTransform)TrackPositionInfo.RenderTransform).TranslateY += y;
		}
		if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null)
		{
			foreach (Polyline clientLine4 in App.RouteManager.ActiveRoute.ClientLines)
			{
				((CompositeTransform)clientLine4.RenderTransform).TranslateX += x;
				((CompositeTransform)clientLine4.RenderTransform).TranslateY += y;
			}
			foreach (MapWaypoint waypoint3 in App.RouteManager.ActiveRoute.Waypoints)
			{
				if (waypoint3.Image != null)
				{
					((CompositeTransform)waypoint3.Image.RenderTransform).TranslateX += x;
					((CompositeTransform)waypoint3.Image.RenderTransform).TranslateY += y;
					CalcNearestWaypointToCenter(waypoint3);
				}
			}
		}
		// The target waypoint moves with the map but does not take part in the nearest-waypoint
		// search.
		AddMapTranslation(App.MapProjection.View.TargetWayPoint, x, y);
	}

	/// <summary>
	/// Accepts null and waypoints without a marker, and then does nothing.
	/// </summary>
	protected void AddMapTranslation(MapWaypoint mwp, double x, double y)
	{
		if (mwp != null && mwp.Image != null)
		{
			((CompositeTransform)mwp.Image.RenderTransform).TranslateX += x;
			((CompositeTransform)mwp.Image.RenderTransform).TranslateY += y;
		}
	}

	/// <summary>
	/// Sets the tile translations absolutely from the view, unlike AddMapTranslation, which adds an
	/// offset; markers and lines are not touched.
	/// </summary>
	protected void SetMapTranslation()
	{
		for (int i = 0; i < mMapImageTileTransform.Length; i++)
		{
			mMapImageTileTransform[i].TranslateX = App.MapProjection.View.MapTranslation.X;
			mMapImageTileTransform[i].TranslateY = App.MapProjection.View.MapTranslation.Y;
		}
	}

	/// <summary>
	/// Lays out 25 tiles of 256 pixels in a 5 by 5 grid. The tile index runs num = i * 5 + j, where
	/// i sets the column and j the row.
	/// </summary>
	protected void SetMapOrigin(bool with_margin = true)
	{
		int num = 0;
		// Offsets of the map centre relative to the middle of a tile, so 0.5, 0.5 gives no shift.
		double num2 = App.MapProjection.View.MapCenterOffset.X - 0.5;
		double num3 = App.MapProjection.View.MapCenterOffset.Y - 0.5;
		for (int i = 0; i <= 4; i++)
		{
			for (int j = 0; j <= 4; j++)
			{
				if (with_margin)
				{
					// The margin, which positions each tile in the grid, is set only when
					// with_margin is true; otherwise only the origins change.
					mMapImageTiles[num].Margin = new Thickness(0.0 - App.MapProjection.View.MapSize.X + 256.0 * i, 0.0 - App.MapProjection.View.MapSize.X + 256.0 * j, 0.0, 0.0);
				}
				// RenderTransformOrigin is given in units of the tile's own size, so every tile
				// gets the same grid point as its origin. With offset 0.5, 0.5 the top left tile
				// has origin 2.5, 2.5 and the rightmost column has x of -1.5, both the centre of
				// the grid. All tiles then scale and rotate as one picture.
				mMapImageTiles[num].RenderTransformOrigin = new Point(2.5 - i + num2, 2.5 - j + num3);
				num++;
			}
		}
	}

	/// <summary>
	/// Both info panels get the same four info types and page switches from the map options; only
	/// the remembered visible page differs between them.
	/// </summary>
	protected void InitInfoPanels()
	{
		InfoNavigationPanel.InfoPanelTypes[0] = App.MapOptions.InfoType1;
		InfoNavigationPanel.InfoPanelTypes[1] = App.MapOptions.InfoType2;
		InfoNavigationPanel.InfoPanelTypes[2] = App.MapOptions.InfoType3;
		InfoNavigationPanel.InfoPanelTypes[3] = App.MapOptions.InfoType4;
		// Page 1 needs at least one panel and a first or second type that is set; page 2 needs
		// more than two panels and a third or fourth type.
		InfoNavigationPanel.EnabledPages[InfoNavigationPanelPage.InfoPanelPage1] = App.MapOptions.NumberOfInfoPanels > 0 && (App.MapOptions.InfoType1 != 0 || App.MapOptions.InfoType2 != MapInfoType.None);
		InfoNavigationPanel.EnabledPages[InfoNavigationPanelPage.InfoPanelPage2] = App.MapOptions.NumberOfInfoPanels > 2 && (App.MapOptions.InfoType3 != 0 || App.MapOptions.InfoType4 != MapInfoType.None);
		InfoNavigationPanel.EnabledPages[InfoNavigationPanelPage.GPSCoordinatePage] = App.MapOptions.EnableInfoCoord;
		InfoNavigationPanel.EnabledPages[InfoNavigationPanelPage.EmptyPage] = App.MapOptions.EnableInfoEmpty;
		InfoNavigationPanel.InitInfoPanels(App.MapProjection.View);
		// The remembered page is restored only while the number of panels still allows it; the
		// coordinate and empty pages are always restored. Otherwise the panel keeps the page
		// InitInfoPanels chose.
		if ((App.CurrentInfoNavigationPanelPage == InfoNavigationPanelPage.InfoPanelPage1 && App.MapOptions.NumberOfInfoPanels > 0) || (App.CurrentInfoNavigationPanelPage == InfoNavigationPanelPage.InfoPanelPage2 && App.MapOptions.NumberOfInfoPanels > 2) || (App.CurrentInfoNavigationPanelPage != InfoNavigationPanelPage.InfoPanelPage1 && App.CurrentInfoNavigationPanelPage != InfoNavigationPanelPage.InfoPanelPage2))
		{
			InfoNavigationPanel.VisiblePage = App.CurrentInfoNavigationPanelPage;
		}
		InfoNavigationPanel2.InfoPanelTypes[0] = App.MapOptions.InfoType1;
		InfoNavigationPanel2.InfoPanelTypes[1] = App.MapOptions.InfoType2;
		InfoNavigationPanel2.InfoPanelTypes[2] = App.MapOptions.InfoType3;
		InfoNavigationPanel2.InfoPanelTypes[3] = App.MapOptions.InfoType4;
		InfoNavigationPanel2.EnabledPages[InfoNavigationPanelPage.InfoPanelPage1] = App.MapOptions.NumberOfInfoPanels > 0 && (App.MapOptions.InfoType1 != 0 || App.MapOptions.InfoType2 != MapInfoType.None);
		InfoNavigationPanel2.EnabledPages[InfoNavigationPanelPage.InfoPanelPage2] = App.MapOptions.NumberOfInfoPanels > 2 && (App.MapOptions.InfoType3 != 0 || App.MapOptions.InfoType4 != MapInfoType.None);
		InfoNavigationPanel2.EnabledPages[InfoNavigationPanelPage.GPSCoordinatePage] = App.MapOptions.EnableInfoCoord;
		InfoNavigationPanel2.EnabledPages[InfoNavigationPanelPage.EmptyPage] = App.MapOptions.EnableInfoEmpty;
		InfoNavigationPanel2.InitInfoPanels(App.MapProjection.View);
		// Same rule for the second panel, using its own remembered page.
		if ((App.CurrentInfoNavigationPanelPage2 == InfoNavigationPanelPage.InfoPanelPage1 && App.MapOptions.NumberOfInfoPanels > 0) || (App.CurrentInfoNavigationPanelPage2 == InfoNavigationPanelPage.InfoPanelPage2 && App.MapOptions.NumberOfInfoPanels > 2) || (App.CurrentInfoNavigationPanelPage2 != InfoNavigationPanelPage.InfoPanelPage1 && App.CurrentInfoNavigationPanelPage2 != InfoNavigationPanelPage.InfoPanelPage2))
		{
			InfoNavigationPanel2.VisiblePage = App.CurrentInfoNavigationPanelPage2;
		}
	}
}
