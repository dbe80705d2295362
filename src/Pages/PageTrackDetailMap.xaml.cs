/*
 * Shows one track on a map page. On load it reads an optional centre, zoom and track source from
 * the navigation query string. It marks the track's first and last points with two waypoints, then
 * sets up and draws whichever of two map controls the app's map code selects. Loaded must run
 * before ShowMap, since ShowMap reads the centre, zoom and track that Loaded fills in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;

using System.Windows.Ink;
using Microsoft.Phone.Tasks;
using System.Device.Location;
using MyTrax.Model.WayPoint;
using Microsoft.Phone.Shell;

namespace MyTrax.Pages
{
    public partial class PageTrackDetailMap : PhoneApplicationPage {
        /// <summary>
        /// Track being shown, chosen in Loaded from the active route, the recording track or the
        /// current track; if it is null, no waypoints are set.
        /// </summary>
        protected Model.Track.Track  mCurrent;

        protected MapWaypoints          mWaypoints = new MapWaypoints();

        /// <summary>
        /// Lon and Lat are parsed with en-US culture so a decimal point reads the same whatever the
        /// phone's locale, e.g. "8.5" is read as 8.5.
        /// </summary>
        protected System.Globalization.CultureInfo cEN = new System.Globalization.CultureInfo("en-US");

        /// <summary>
        /// Map centre; it stays at 0,0 when the query string omits Lon or Lat, and zoom stays at 13
        /// when Zoom is absent.
        /// </summary>
        protected double                 lon = 0;
        protected double                 lat = 0;
        protected int                    zoom = 13;

        public PageTrackDetailMap() {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e) {
            if (NavigationContext.QueryString.ContainsKey("Lon"))
                lon = Convert.ToDouble(NavigationContext.QueryString["Lon"],this.cEN);
            if (NavigationContext.QueryString.ContainsKey("Lat"))
                lat = Convert.ToDouble(NavigationContext.QueryString["Lat"],this.cEN);
            if (NavigationContext.QueryString.ContainsKey("Zoom"))
                zoom = Convert.ToInt32(NavigationContext.QueryString["Zoom"]);

            // Route wins over Record; if neither is present and true, the current track is used.
            if (NavigationContext.QueryString.ContainsKey("Route") && Convert.ToBoolean(NavigationContext.QueryString["Route"]))
                mCurrent = App.RouteManager.ActiveRoute;
            else if (NavigationContext.QueryString.ContainsKey("Record") && Convert.ToBoolean(NavigationContext.QueryString["Record"]))
                mCurrent = App.TrackingManager.RecordTrack;
            else
                mCurrent = App.TrackingManager.CurrentTrack;

            if (mCurrent != null) {
                Model.WayPoint.MapWaypoint wp = new Model.WayPoint.MapWaypoint();
                wp.WayPointType = App.WayPointTypes.GetType("flag_green",true);
                mWaypoints.Add(wp);

                wp = new Model.WayPoint.MapWaypoint();
                wp.WayPointType = App.WayPointTypes.GetType("target",true);
                mWaypoints.Add(wp);
            
                // Index 0 is the green flag and index 1 the target, matching the Add order above;
                // the last point index is Points - 1, e.g. 120 points gives index 119.
                mWaypoints[0].Position.Set(mCurrent.GetPoint(0).Position);
                mWaypoints[1].Position.Set(mCurrent.GetPoint((int)mCurrent.Statistics.Points - 1).Position);

                // Any map code containing "here" in any letter case picks the HERE control,
                // otherwise the default one; ShowMap repeats the same test.
                if (App.MapCode.ToUpper().Contains("HERE"))
                    MapControlHere.WayPoints = mWaypoints;  
                else
                    MapControl.WayPoints = mWaypoints;
            }

            ShowMap();
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e) {

        }
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e) {
        }

        protected void ShowMap() {
            if (App.MapCode.ToUpper().Contains("HERE")) {
                this.MapControlHere.Visibility = Visibility.Visible;

                MapControlHere.MapProjection.View.MapWorldCenterPosition.Set(lon, lat, false);
                MapControlHere.MapProjection.View.Zoom = zoom;

                MapControlHere.TrackToDraw = mCurrent;
                MapControlHere.StrokeType = App.MapOptions.StrokeType;
                MapControlHere.MapDragEnabled = true;
                // Init is called after the track, stroke type and drag settings are assigned, and
                // Draw follows it, with red passed as the colour.
                MapControlHere.Init(Colors.Red);
                MapControlHere.Draw();
            }
            else {
                this.MapControl.Visibility = Visibility.Visible;

                MapControl.MapProjection.View.MapWorldCenterPosition.Set(lon,lat,false);
                MapControl.MapProjection.View.Zoom = zoom;

                MapControl.TrackToDraw = mCurrent;
                MapControl.StrokeType = App.MapOptions.StrokeType;
                MapControl.MapDragEnabled = true;
                MapControl.Init(Colors.Red);
                // Unlike the HERE branch, the default control's Draw is passed true.
                MapControl.Draw(true);
            }
       }
    }
}
