/*
 * Part of the map page that handles tapped waypoints, their preview panels, the position-info
 * callout and the drawing of tracks as polylines on TrackCanvas. BuildClientTracks gives each
 * shown track fresh Polyline objects. AddTracksToVisualTree puts those polylines on the canvas and
 * subscribes to waypoint updates. DrawTracks and DrawTrack then fill the polylines with client
 * coordinates, so they must run after the other two, because DrawTrack returns when a track has no
 * lines. Tracking-manager and GPSies events re-enter this chain, and the methods share page fields
 * such as isPreviewVisible, mRouteIsActiveTrack and mLastMapTouch.
 */
using MyTrax.Model;
using MyTrax.Pages;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyTrax.Model.Track;
using Microsoft.Phone.Maps.Services;
using System.Windows.Resources;
using MyTrax.Model.WayPoint;
using MyTrax.Model.WayPoint.POI;
using MyTrax.ViewModel;
using Microsoft.Phone.Controls.Primitives;
using System.Xml.Serialization;

namespace MyTrax.Pages
{
	public partial class PageMap : PhoneApplicationPage
	{
		/// <summary>
		/// Opens the detail view that fits the waypoint by comparing its exact runtime type, so a
		/// subclass of a listed type matches no branch and nothing happens. Most branches hand the
		/// waypoint over through App.CurrentWaypointForDetail before navigating. The GPSies case
		/// loads a track instead.
		/// </summary>
		protected void ShowWayPointDetails(MapWaypoint wp, bool read_only = false)
		{
			if (wp == null)
			{
				return;
			}
			if (wp.GetType() == typeof(MapWaypoint))
			{
				App.CurrentWaypointForDetail = wp;
				// read_only goes into the query string as the bool's text, for example
				// ReadOnly=True. Only the normal detail page gets it.
				NavigationService.Navigate(new Uri(string.Format("/Pages/PageDetailNormal.xaml?ReadOnly={0}", read_only), UriKind.Relative));
				return;
			}
			if (wp.GetType() == typeof(TrackWayPoint))
			{
				App.CurrentWaypointForDetail = wp;
				NavigationService.Navigate(new Uri(string.Format("/Pages/PageDetailNormal.xaml?ReadOnly={0}", read_only), UriKind.Relative));
				return;
			}
			if (wp.GetType() == typeof(PanoramioWayPoint))
			{
				App.CurrentWaypointForDetail = wp;
				NavigationService.Navigate(new Uri("/Pages/PageDetailPanoramio.xaml", UriKind.Relative));
				return;
			}
			if (wp.GetType() == typeof(GeocacheWayPoint))
			{
				App.CurrentWaypointForDetail = wp;
				NavigationService.Navigate(new Uri("/Pages/PageDetailGeocache2.xaml", UriKind.Relative));
				return;
			}
			// No navigation happens here: the load is started, and GPSiesManager_TrackLoaded
			// navigates once the track arrives.
			if (wp.GetType() == typeof(GPSiesWaypoint))
			{
				var gpsieswp = (GPSiesWaypoint) wp;
				App.GPSiesManager.Current = gpsieswp;
				LoadGPSiesTrack(gpsieswp);
				return;
			}
			if (wp.GetType() == typeof(POIWaypoint))
			{
				App.CurrentWaypointForDetail = wp;
				NavigationService.Navigate(new Uri("/Pages/PageDetailPOI.xaml", UriKind.Relative));
				return;
			}
		}

		/// <summary>
		/// Shows the busy bar and the LOAD_TRK label only when Load returns true. On false the page
		/// stays as it is.
		/// </summary>
		private void LoadGPSiesTrack(GPSiesWaypoint wp)
		{
			if (App.GPSiesManager.Load(wp))
			{
				PerformanceProgressBar.IsIndeterminate = true;
				mLabelStates.SetState("LOAD_TRK", true);
				UpdateInfoVisibility();
			}
		}
		/// <summary>
		/// Completion handler for a GPSies load. It clears the busy state that LoadGPSiesTrack set,
		/// makes the loaded track the current one and opens the track details page.
		/// </summary>
		private void GPSiesManager_TrackLoaded(object sender, EventArgs e)
		{
			PerformanceProgressBar.IsIndeterminate = false;
			mLabelStates.SetState("LOAD_TRK", false);

			App.TrackingManager.CurrentTrack = App.GPSiesManager.LastLoadedTrack;
			// Written through CurrentTrack, so the assignment above must come first.
			App.TrackingManager.CurrentTrack.Statistics.Type = App.GPSiesManager.LoadedType;

			NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?DeleteTrackManagerPage=false", UriKind.Relative));
		}
		/// <summary>
		/// Shows the preview panel that fits the waypoint's exact type, or hides all of them when
		/// wp is null. The selection is stored in the map view first in both cases.
		/// </summary>
		protected void ShowWaypointPreview(MapWaypoint wp = null)
		{
			// wp may be null!
			App.MapProjection.View.SelectedWayPoint = wp;
			// Reset first, so a null waypoint leaves the name empty and a real one overwrites it
			// below.
			App.SelectedWaypointName = string.Empty;

			if (wp == null)
			{   //hide preview
				PreviewGeocache.Visibility = System.Windows.Visibility.Collapsed;
				PreviewWaypoint.Visibility = System.Windows.Visibility.Collapsed;
				PreviewPOI.Visibility = System.Windows.Visibility.Collapsed;
				PreviewPanoramio.Visibility = System.Windows.Visibility.Collapsed;
				PreviewTrackPoint.Visibility = System.Windows.Visibility.Collapsed;
				TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
				// Hiding restores the night-mode dimming: opacity 0.5 and visible in night mode,
				// otherwise collapsed.
				RectNightmode.Opacity = App.MapOptions.MapNightMode ? 0.5 : 0.0;
				RectNightmode.Visibility = App.MapOptions.MapNightMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; ;
				DrawRing(false);
				// Keeps the state from before this call, so wasPreviewVisible is true only if a
				// preview was showing up to now.
				wasPreviewVisible = isPreviewVisible;
				isPreviewVisible = false;
			}
			else
			{
				App.SelectedWaypointName = wp.Name;
				DrawRing(true);
				PointD pos = GetClientCoords(wp.Position);
				if (wp.GetType() == typeof(GeocacheWayPoint))
				{
					// Vertical placement keeps the panel clear of the marker. For pos.Y 500 the
					// margin is 100 (above the marker), for pos.Y 300 it is 380 (below), and
					// between 370 and 430 it stays 50.
					double margin = 50;
					if (pos.Y > 430)
						margin = pos.Y - 400;
					else if (pos.Y < 370)
						margin = pos.Y + 80;
					PreviewGeocache.Margin = new Thickness(0, margin, 0, 0);
					PreviewGeocache.ShowInfo((GeocacheWayPoint)wp);
					PreviewWaypoint.Visibility = System.Windows.Visibility.Collapsed;
					PreviewPOI.Visibility = Visibility.Collapsed;
					PreviewGeocache.Visibility = System.Windows.Visibility.Visible;
					PreviewPanoramio.Visibility = System.Windows.Visibility.Collapsed;
					PreviewTrackPoint.Visibility = System.Windows.Visibility.Collapsed;
					TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
				}

				else if (wp.GetType() == typeof(TrackWayPoint))
				{
					TrackWayPoint twayp = (TrackWayPoint)wp;
					// Edit buttons appear only when edit mode is on and this point belongs to the
					// track being edited. Any other track point gets the read-only preview.
					if (App.TrackingManager.IsEditMode && App.TrackingManager.EditTrack == twayp.Track)
					{   // edit track maps
						double left = 0;
						double margin = 50;
						// For example, pos (100, 400) gives margin 280 and left 130. Any X of 140
						// or more pins left at 140.
						if (pos.Y > 330)
							margin = pos.Y - 120;
						else
							margin = pos.Y + 50;
						if (pos.X < 140)
							left = pos.X + 30;
						else
							left = 140;
						TrackPointEditButtons.Margin = new Thickness(left, margin, 0, 0);
						PreviewTrackPoint.Visibility = System.Windows.Visibility.Collapsed;
						TrackPointEditButtons.Visibility = System.Windows.Visibility.Visible;
						TrackEditor.Message.Text = App.CoordFormat.GetConverted(twayp.Position);
					}
					else
					{
						double margin = 50;
						if (pos.Y > 430)
							margin = pos.Y - 400;
						else if (pos.Y < 370)
							margin = pos.Y + 80;
						PreviewTrackPoint.Margin = new Thickness(0, margin, 0, 0);
						PreviewTrackPoint.ShowInfo(twayp);
						PreviewTrackPoint.Visibility = System.Windows.Visibility.Visible;
						TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
					}
					PreviewWaypoint.Visibility = System.Windows.Visibility.Collapsed;
					PreviewPOI.Visibility = Visibility.Collapsed;
					PreviewGeocache.Visibility = System.Windows.Visibility.Collapsed;
					PreviewPanoramio.Visibility = System.Windows.Visibility.Collapsed;
				}

				else if (wp.GetType() == typeof(PanoramioWayPoint))
				{
					double margin = 50;
					if (pos.Y > 430)
						margin = pos.Y - 400;
					else if (pos.Y < 370)
						margin = pos.Y + 80;
					PreviewPanoramio.Margin = new Thickness(0, margin, 0, 0);
					PreviewPanoramio.ShowInfo((PanoramioWayPoint)wp);
					PreviewWaypoint.Visibility = System.Windows.Visibility.Collapsed;
					PreviewPOI.Visibility = Visibility.Collapsed;
					PreviewGeocache.Visibility = System.Windows.Visibility.Collapsed;
					PreviewPanoramio.Visibility = System.Windows.Visibility.Visible;
					PreviewTrackPoint.Visibility = System.Windows.Visibility.Collapsed;
					TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
				}

				else if (wp.GetType() == typeof(POIWaypoint))
				{
					double margin = 50;
					if (pos.Y > 430)
						margin = pos.Y - 400;
					else if (pos.Y < 370)
						margin = pos.Y + 80;
					PreviewPOI.Margin = new Thickness(0, margin, 0, 0);
					PreviewPOI.ShowInfo((POIWaypoint)wp);
					PreviewWaypoint.Visibility = System.Windows.Visibility.Collapsed;
					PreviewPOI.Visibility = Visibility.Visible;
					PreviewGeocache.Visibility = System.Windows.Visibility.Collapsed;
					PreviewPanoramio.Visibility = System.Windows.Visibility.Collapsed;
					PreviewTrackPoint.Visibility = System.Windows.Visibility.Collapsed;
					TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
				}

				else
				{
					// The generic panel uses its own numbers: default 80, and pos.Y - 310 when
					// low. For example, pos.Y 500 gives 190.
					double margin = 80;
					if (pos.Y > 430)
						margin = pos.Y - 310;
					else if (pos.Y < 370)
						margin = pos.Y + 80;
					PreviewWaypoint.Margin = new Thickness(0, margin, 0, 0);
					PreviewWaypoint.ShowInfo(wp);
					PreviewGeocache.Visibility = System.Windows.Visibility.Collapsed;
					PreviewPOI.Visibility = Visibility.Collapsed;
					PreviewWaypoint.Visibility = System.Windows.Visibility.Visible;
					PreviewPanoramio.Visibility = System.Windows.Visibility.Collapsed;
					PreviewTrackPoint.Visibility = System.Windows.Visibility.Collapsed;
					TrackPointEditButtons.Visibility = System.Windows.Visibility.Collapsed;
				}
				// Any shown preview dims the map at 0.3, whether or not night mode is on.
				RectNightmode.Opacity = 0.3;
				RectNightmode.Visibility = System.Windows.Visibility.Visible;
				isPreviewVisible = true;
				// Stamps the time of this map interaction, as ShowPositionInfo also does.
				mLastMapTouch = DateTime.Now;
			}
		}

		/// <summary>
		/// Shows a callout for a tapped map position in the outdoor version only. It draws a line
		/// from the observer to the point and, when a target exists, a second line from the target
		/// to the point. Every call first resets the pressed state and hides the callout buttons,
		/// and a null argument hides everything.
		/// </summary>
		protected void ShowPositionInfo(PointD wp = null)
		{
			if (!App.IsOutdoorVersion)
				return;
			MapPositionInfo.ButtonIsPressed = false;
			ShowPositionInfoButtons(false);
			if (wp == null)
			{   //hide position info
				GPSLine.Visibility = System.Windows.Visibility.Collapsed;
				GPSLine2.Visibility = System.Windows.Visibility.Collapsed;
				MapPositionInfoIcon.Visibility = System.Windows.Visibility.Collapsed;
				MapPositionInfo.Visibility = System.Windows.Visibility.Collapsed;
				isPositionInfoVisible = false;
			}
			else
			{
				PointD pos = GetClientCoords(wp);
				PointD centerpos = GetClientCoords(App.MapProjection.View.ObserverPosition);

				// The line ends take Longitude and Latitude of the client-coordinate PointD, while
				// the placement below reads X and Y of the same values.
				GPSLine.X1 = centerpos.Longitude;
				GPSLine.Y1 = centerpos.Latitude;
				GPSLine.X2 = pos.Longitude;
				GPSLine.Y2 = pos.Latitude;
				GPSLine.Visibility = System.Windows.Visibility.Visible;

				if (App.MapProjection.View.TargetWayPoint != null)
				{
					PointD targetpos = GetClientCoords(App.MapProjection.View.TargetWayPoint.Position);
					GPSLine2.X1 = targetpos.Longitude;
					GPSLine2.Y1 = targetpos.Latitude;
					GPSLine2.X2 = pos.Longitude;
					GPSLine2.Y2 = pos.Latitude;
					GPSLine2.Visibility = System.Windows.Visibility.Visible;
				}
				else
					GPSLine2.Visibility = System.Windows.Visibility.Collapsed;

				double margin = 50;
				double left = 0;
				if (pos.Y > 330)
					margin = pos.Y - 100;
				else
					margin = pos.Y + 30;
				// For example, pos.X 120 gives left 150, and pos.X 250 is clamped to 200.
				left = pos.X < 200 ? pos.X + 30 : 200;

				MapPositionInfo.Margin = new Thickness(left, margin, 0, 0);
				// The callout's ShowInfo takes a waypoint, so a temporary one is built around the
				// position.
				MapWaypoint wayp = new MapWaypoint();
				wayp.Position.Set(wp);
				MapPositionInfo.ShowInfo(wayp);
				MapPositionInfo.Visibility = System.Windows.Visibility.Visible;
				// The icon is dropped once the point lies more than 240 px beyond the client area,
				// but the callout itself still shows. With a ClientWidth of 480, X = 800 exceeds
				// 720 and hides the icon.
				if (pos.X < -240 || pos.X > App.MapProjection.View.ClientWidth + 240 || pos.Y < -240 || pos.Y > App.MapProjection.View.ClientHeight + 240)
				{// outside of visible map
					MapPositionInfoIcon.Visibility = System.Windows.Visibility.Collapsed;
				}
				else
				{
					// The icon is shifted 24 px left and up from the point.
					MapPositionInfoIcon.Margin = new Thickness(pos.X - 24, pos.Y - 24, 0, 0);
					MapPositionInfoIcon.Visibility = System.Windows.Visibility.Visible;
				}
				// Keeps both the geographic and the client position of the shown callout in page
				// fields.
				PositionInfoWaypoint.Set(wp);
				PositionInfoClientPosition.Set(pos);
				isPositionInfoVisible = true;
				mLastMapTouch = DateTime.Now;
			}
		}

		protected void ShowPositionInfoButtons(bool visible)
		{
			if (visible)
			{
				// Places the buttons 69.5 px below the callout's top, so MapPositionInfo.Margin
				// must already be set.
				MapPositionInfoButtons.Margin = new Thickness(MapPositionInfo.Margin.Left, MapPositionInfo.Margin.Top + 69.5, 0, 0);
				MapPositionInfoButtons.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				MapPositionInfoButtons.Visibility = System.Windows.Visibility.Collapsed;
			}

		}

		//-------------------------------------------------------------------------
		// draw tracks

		protected void DrawTracks()
		{
			// While dragging or moving, the canvas is collapsed and every track is hidden instead
			// of recomputed. The order of checks is: active tracks, recording, new edit track,
			// then the route if it is not already an active track.
			TrackCanvas.Visibility = (isDraging || isMoving) ? Visibility.Collapsed : Visibility.Visible;
			foreach (Track t in App.TrackingManager.ActiveTracks)
			{
				if (!isDraging && !isMoving)
					DrawTrack(t);
				else
					HideTrack(t);

			}
			if (App.TrackingManager.RecordTrack != null)
			{
				if (!isDraging && !isMoving)
					DrawTrack(App.TrackingManager.RecordTrack);
				else
					HideTrack(App.TrackingManager.RecordTrack);
			}
			if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack)
			{
				if (!isDraging && !isMoving)
					DrawTrack(App.TrackingManager.EditTrack);
				else
					HideTrack(App.TrackingManager.EditTrack);
			}
			if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null)
			{
				if (!isDraging && !isMoving)
					DrawTrack(App.RouteManager.ActiveRoute);
				else
					HideTrack(App.RouteManager.ActiveRoute);
			}
		}

		/// <summary>
		/// Rebuilds all of a track's polylines from scratch. All segments are projected into the
		/// first line, stopping after 10000 points in total, and the same points are then copied
		/// into any further lines. Because the segments are joined into one polyline, the end of
		/// one segment connects straight to the start of the next.
		/// </summary>
		protected void DrawTrack(Track t)
		{
			if (t == null)
				return;
			if ((t.ClientLines.Count == 0))
				return;

			int trackpointcount = 0;

			foreach (Polyline line in t.ClientLines)
			{
				// Resets the transform left by earlier panning or rotating, since the fresh points
				// are already in current client coordinates.
				line.Points.Clear();
				((CompositeTransform)line.RenderTransform).TranslateX = 0;
				((CompositeTransform)line.RenderTransform).TranslateY = 0;
				((CompositeTransform)line.RenderTransform).Rotation = 0;
			}

			var line1 = t.ClientLines[0];

			foreach (TrackSegment ts in t.Path)
			{
				foreach (TrackPoint tp in ts.Points)
				{
					PointD pos = GetClientCoords(tp.Position);
					line1.Points.Add(new Point(pos.X, pos.Y));
					trackpointcount++;
					// The cap counts over all segments together. The inner break leaves the point
					// loop, and the outer check leaves the segment loop.
					if (trackpointcount >= 10000)
						break;
				}
				if (trackpointcount >= 10000)
					break;
			}

			line1.Visibility = System.Windows.Visibility.Visible;
			// trackpointcount equals the number of points in line1, so indexing line1.Points stays
			// in range.
			for (int l = 1; l < t.ClientLines.Count; l++)
			{
				Polyline line = t.ClientLines[l];
				for (int i = 0; i < trackpointcount; i++)
				{
					Point p = line1.Points[i];
					line.Points.Add(new Point(p.X, p.Y));
				}
				line.Visibility = System.Windows.Visibility.Visible;
			}
			DrawWayPoints(t.Waypoints);
		}

		/// <summary>
		/// Only collapses the lines and hides the waypoints. The points stay in place until the
		/// next DrawTrack.
		/// </summary>
		protected void HideTrack(Track t)
		{
			if (t == null)
				return;
			foreach (Polyline line in t.ClientLines)
			{
				line.Visibility = System.Windows.Visibility.Collapsed;
			}
			HideWayPoints(t.Waypoints);
		}

		/// <summary>
		/// Creates polylines for every track to be shown. mRouteIsActiveTrack is set when the
		/// active route is also an active track, so the route is not built a second time. Edit
		/// tracks are drawn in black and the recording track in red.
		/// </summary>
		protected void BuildClientTracks()
		{
			mRouteIsActiveTrack = false;
			foreach (Track t in App.TrackingManager.ActiveTracks)
			{
				BuildClientTrack(t, t.MapColor);
				if (t == App.RouteManager.ActiveRoute)
					mRouteIsActiveTrack = true;
			}
			if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack)
			{
				BuildClientTrack(App.TrackingManager.EditTrack, Colors.Black);
			}
			if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null)
			{
				BuildClientTrack(App.RouteManager.ActiveRoute, App.RouteManager.ActiveRoute.MapColor);
			}
			if (App.TrackingManager.RecordTrack != null)
			{
				BuildClientTrack(App.TrackingManager.RecordTrack, Colors.Red);
			}
		}

		/// <summary>
		/// Replaces the track's lines. The navigated track gets a 16 px white line plus an 8 px
		/// colored line, the others just an 8 px colored line. The white line comes first, so on
		/// the canvas the colored line is added later and lies on top.
		/// </summary>
		protected void BuildClientTrack(Track t, Color col)
		{
			t.ClientLines.Clear();
			t.ClientLines.Add(new Polyline());
			//generate Path Markers
			if (t == App.TrackNavigation.ActiveTrack)
			{
				t.ClientLines.Add(new Polyline());
				t.ClientLines[0].Stroke = new SolidColorBrush(Colors.White);
				t.ClientLines[0].StrokeThickness = 16;
				t.ClientLines[1].Stroke = new SolidColorBrush(col);
				t.ClientLines[1].StrokeThickness = 8;
			}
			else
			{
				t.ClientLines[0].Stroke = new SolidColorBrush(col);
				t.ClientLines[0].StrokeThickness = 8;
			}
			foreach (Polyline line in t.ClientLines)
			{
				// DrawTrack casts RenderTransform to CompositeTransform, so every line needs one
				// here or that cast fails.
				line.RenderTransform = new CompositeTransform();
				line.StrokeLineJoin = PenLineJoin.Round;
				line.StrokeStartLineCap = PenLineCap.Round;
				line.StrokeEndLineCap = PenLineCap.Round;
			}
		}

		/// <summary>
		/// Puts the built polylines onto a cleared canvas and prepares each track's waypoints. The
		/// filter zoom is Zoom + ceil(MapScale) - 1: zoom 14 with scale 1.0 gives 14, and with
		/// scale 1.5 gives 15. Removing the handler before adding it keeps repeated calls from
		/// subscribing twice. No waypoint handling is set up for the recording track.
		/// </summary>
		protected void AddTracksToVisualTree()
		{
			TrackCanvas.Children.Clear();

			foreach (Track t in App.TrackingManager.ActiveTracks)
			{
				foreach (Polyline line in t.ClientLines)
				{
					TrackCanvas.Children.Add(line);
				}
				t.Waypoints.Filter.ZoomLevel = App.MapProjection.View.Zoom + (int)Math.Ceiling(App.MapProjection.View.MapScale) - 1;
				t.Waypoints.Filter.IsEnabled = true;
				t.PopulateWaypoints(App.WayPointTypes);
				t.Waypoints.UpdateDone -= Waypoints_UpdateDone;
				t.Waypoints.UpdateDone += Waypoints_UpdateDone;
				TrackWaypointEventHandlersAdded = true;
			}
			if (App.TrackingManager.RecordTrack != null)
			{
				foreach (Polyline line in App.TrackingManager.RecordTrack.ClientLines)
				{
					TrackCanvas.Children.Add(line);
				}
			}
			if (App.TrackingManager.EditTrack != null && App.TrackingManager.IsNewTrack)
			{
				foreach (Polyline line in App.TrackingManager.EditTrack.ClientLines)
				{
					TrackCanvas.Children.Add(line);
				}
				App.TrackingManager.EditTrack.Waypoints.UpdateDone -= Waypoints_UpdateDone;
				App.TrackingManager.EditTrack.Waypoints.UpdateDone += Waypoints_UpdateDone;
				TrackWaypointEventHandlersAdded = true;
			}
			if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null)
			{
				foreach (Polyline line in App.RouteManager.ActiveRoute.ClientLines)
				{
					TrackCanvas.Children.Add(line);
				}
				App.RouteManager.ActiveRoute.Waypoints.Filter.ZoomLevel = App.MapProjection.View.Zoom + (int)Math.Ceiling(App.MapProjection.View.MapScale) - 1;
				App.RouteManager.ActiveRoute.Waypoints.Filter.IsEnabled = true;
				App.RouteManager.ActiveRoute.PopulateWaypoints(App.WayPointTypes);
				App.RouteManager.ActiveRoute.Waypoints.UpdateDone -= Waypoints_UpdateDone;
				App.RouteManager.ActiveRoute.Waypoints.UpdateDone += Waypoints_UpdateDone;
				TrackWaypointEventHandlersAdded = true;
			}
		}

		/// <summary>
		/// Runs when a track's waypoint list finishes updating. It sets the ZOOM_IN label if any
		/// active track or the separate route exceeds its visible-waypoint limit. The label is
		/// never cleared here.
		/// </summary>
		private void Waypoints_UpdateDone(object sender, EventArgs e)
		{
			isWaypointsUpdated = true;

			// signal if too many waypoints
			foreach (Track t in App.TrackingManager.ActiveTracks)
			{
				if (t.Waypoints.IsMaxVisibleCountExceeded)
				{
					mLabelStates.SetState("ZOOM_IN", true);
					UpdateInfoVisibility();
				}
			}
			if (!mRouteIsActiveTrack && App.RouteManager.ActiveRoute != null && App.RouteManager.ActiveRoute.Waypoints.IsMaxVisibleCountExceeded)
			{
				mLabelStates.SetState("ZOOM_IN", true);
				UpdateInfoVisibility();
			}

			// Skipped while the map moves.
			if (!isMoving)	// update after loading complete
				TriggerDrawMap(false, false);
		}

		private void TrackingManager_ActivationDone(object sender, EventArgs e)
		{
			TrackingManager_Activation(true);
		}

		/// <summary>
		/// Starts navigation on any active track whose file name equals ActiveTrackingTrackFile,
		/// then rebuilds lines and canvas in that order. Waypoints are refreshed only when
		/// with_waypoints is true, which is the case from ActivationDone.
		/// </summary>
		private void TrackingManager_Activation(bool with_waypoints = false)
		{
			foreach (Track t in App.TrackingManager.ActiveTracks)
			{
				if (t.FileName.Equals(App.TrackingManager.ActiveTrackingTrackFile))
				{
					App.StartNavigation(t);
				}
			}
			BuildClientTracks();
			AddTracksToVisualTree();
			if (with_waypoints)
			{
				UpdateWaypointsActiveTracks(null, true, null);
				AddWayPointsToVisualTree();
			}
			if (!isMoving)
				TriggerDrawMap(false, false);
		}

		private void TrackingManager_RecordPointAdded(object sender, EventArgs e)
		{
			bool time_distance_upd = false;
			// True if any of the four info slots shows record distance, record time or moving
			// time. Only then are statistics recalculated.
			time_distance_upd |= (App.MapOptions.InfoType1 == MapInfoType.DistanceRecord || App.MapOptions.InfoType1 == MapInfoType.RecordTime || App.MapOptions.InfoType1 == MapInfoType.RecordInMoveTime);
			time_distance_upd |= (App.MapOptions.InfoType2 == MapInfoType.DistanceRecord || App.MapOptions.InfoType2 == MapInfoType.RecordTime || App.MapOptions.InfoType2 == MapInfoType.RecordInMoveTime);
			time_distance_upd |= (App.MapOptions.InfoType3 == MapInfoType.DistanceRecord || App.MapOptions.InfoType3 == MapInfoType.RecordTime || App.MapOptions.InfoType3 == MapInfoType.RecordInMoveTime);
			time_distance_upd |= (App.MapOptions.InfoType4 == MapInfoType.DistanceRecord || App.MapOptions.InfoType4 == MapInfoType.RecordTime || App.MapOptions.InfoType4 == MapInfoType.RecordInMoveTime);

			if (time_distance_upd)
			{
				// Throttled to one recalculation per 4 seconds, except while the first segment has
				// fewer than 20 points, when it runs on every point.
				if (DateTime.Now.Subtract(mLastRecordUpdate).TotalSeconds > 4.0 || (App.TrackingManager.RecordTrack!=null && App.TrackingManager.RecordTrack.Path[0].Points.Count < 20))
				{
					mLastRecordUpdate = DateTime.Now;
					App.TrackingManager.RecordTrack.Statistics.Calculate(App.TrackingManager.RecordTrack, -1);
				}
			}

			// Redraws the whole recording track for each new point, up to the 10000-point cap in
			// DrawTrack.
			DrawTrack(App.TrackingManager.RecordTrack);

			if (!isMoving)	// update after loading complete
				TriggerDrawMap(false, false);
		}
		#region track edit mode

		/// <summary>
		/// Shows or collapses the editor according to IsEditMode, then refreshes its message and
		/// the button layout.
		/// </summary>
		private void ShowTrackEditMode()
		{
			TrackEditor.Visibility = App.TrackingManager.IsEditMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			ShowTrackEditModeMessage();
			PositionButtons();
		}

		/// <summary>
		/// Enters edit mode for tr and places the point edit buttons with the same formula as the
		/// edit branch of ShowWaypointPreview. For example, pos (100, 400) gives left 130 and
		/// margin 280. The info canvas and app bar are hidden while editing.
		/// </summary>
		private void StartTrackEditMode(Track tr, PointD pos, bool show_edit_buttons = true)
		{
			App.TrackingManager.IsEditMode = true;
			App.TrackingManager.EditTrack = tr;

			TrackEditor.ShowInfo(App.TrackingManager.EditTrack);
			ShowTrackEditMode();

			PointD trkpos = GetClientCoords(pos);
			double margin = 50;
			if (trkpos.Y > 330)
				margin = trkpos.Y - 120;
			else
				margin = trkpos.Y + 50;
			TrackPointEditButtons.Margin = new Thickness(trkpos.X < 140 ? trkpos.X + 30 : 140, margin, 0, 0);
			PreviewTrackPoint.Visibility = System.Windows.Visibility.Collapsed;
			if (show_edit_buttons)
			{
				TrackPointEditButtons.Visibility = System.Windows.Visibility.Visible;
				// The message shows the tapped position in the configured coordinate format, only
				// when the buttons are shown.
				TrackEditor.Message.Text = App.CoordFormat.GetConverted(pos);
			}
			ShowInfoCanvas(false);
			ShowAppBar(false);
		}


		#endregion
	}
}
