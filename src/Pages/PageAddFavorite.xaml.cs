/*
 * Lets the user create a new favorite waypoint, or a stage inside an existing geocache favorite,
 * and store it in App.MapWaypointFavorites. On load it reads the query flags and seeds both
 * coordinate editors from App.PositionForAddWaypoint, falling back to the map center. It also
 * picks the symbol list and proposes a free name. The target coordinate can be typed in, copied
 * from GPS or the map center, or projected from a start coordinate by bearing and distance through
 * CalcBearing. The save button checks the name, adds the waypoint, saves the collection, may
 * change the map target and position, and navigates back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.ObjectModel;
using System.Device.Location;
using MyTrax.Model;
using MyTrax.Model.WayPoint;
using System.Globalization;

namespace MyTrax.Pages
{
    public partial class PageAddFavorite : PhoneApplicationPage
    {
        /// <summary>
        /// Symbol list used only in stage mode, built by BuildStationTypesList and bound to Symbol
        /// instead of the full App.WayPointTypes.
        /// </summary>
        protected ObservableCollection<WayPointType> mStationTypes = null;
        /// <summary>
        /// Guards the one-time seeding of the coordinate editors, so repeated Loaded events leave
        /// coordinates the user has already edited alone.
        /// </summary>
        protected bool is_loaded = false;
        /// <summary>
        /// Set by the KeepMapPosition query key; when true, saving does not move the map center to
        /// the new waypoint.
        /// </summary>
        protected bool mDoNotSetMapPosition = false;
        /// <summary>
        /// Fixed culture for parsing bearing and distance, so a dot works as decimal separator
        /// whatever the phone's locale; CalcBearing turns commas into dots before parsing.
        /// </summary>
        protected CultureInfo culEN = new CultureInfo("en-US");
        /// <summary>
        /// Parent geocache name from the AsStationOf query key; empty means an ordinary favorite,
        /// while non-empty switches naming, symbol list, saving and targeting to stage mode.
        /// </summary>
        protected string mParentGC = String.Empty;

        public PageAddFavorite()
        {
            InitializeComponent();
            App.AppBarRenameLabels(ApplicationBar);
        }



        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The query keys only need to be present: AsStationOf carries the parent name shown in
            // the title, while NoTarget and KeepMapPosition act as flags whatever their value.
            if (NavigationContext.QueryString.ContainsKey("AsStationOf"))
            {
                mParentGC = Convert.ToString(NavigationContext.QueryString["AsStationOf"]);
                Title.Text = string.Format(AppResources.String_Add_stage_to, mParentGC);
            }
            if (NavigationContext.QueryString.ContainsKey("NoTarget"))
            {
                SetAsTarget.IsChecked = false;
            }
            if (NavigationContext.QueryString.ContainsKey("KeepMapPosition"))
            {
                mDoNotSetMapPosition = true;
            }
            // When no position was handed over, the current map center becomes the default for
            // both the target and the bearing start.
            if (App.PositionForAddWaypoint == null)
            {
                App.PositionForAddWaypoint = new PointD(App.MapProjection.View.MapWorldCenterPosition.Longitude, App.MapProjection.View.MapWorldCenterPosition.Latitude);
            }

            LatLonCoord.AppBar = ApplicationBar;
            StartCoord.AppBar = ApplicationBar;

            if (!is_loaded)
            {
                SetTargetText(App.PositionForAddWaypoint);
                SetStartPositionText(App.PositionForAddWaypoint);
                is_loaded = true;
            }

            // Stages offer only the four station-related symbols; ordinary favorites offer every
            // waypoint type.
            if (mParentGC.Length > 0)
            {
                BuildStationTypesList();
                Symbol.DataContext = mStationTypes;
            }
            else
            {
                Symbol.DataContext = App.WayPointTypes;
            }

            // Bearing
            if (App.MapOptions.MeasurementsEnglish)
            {
                // Unit label beside the distance field; CalcBearing converts feet to meters when
                // English measurements are on.
                TextBlockBearingEinheit.Text = "ft";
            }
            else
            {
                TextBlockBearingEinheit.Text = "m";
            }

            // A name is proposed only when the box is empty, so a name typed before a repeated
            // Loaded event is kept.
            if (txtName.Text.Length == 0)
            {
                if (mParentGC.Length > 0)
                {
                    GeocacheWayPoint gc = (GeocacheWayPoint)App.MapWaypointFavorites[mParentGC];
                    for (int i = 1; i <= 99; i++)
                    {
                        // Stage names are a two-digit counter plus the parent name without its
                        // first two characters, e.g. parent GC12AB gives 0112AB, then 0212AB if
                        // that stage already exists; the loop stops at the first free name or
                        // after 99.
                        txtName.Text = string.Format("{0:00}{1}", i, mParentGC.Substring(2, mParentGC.Length - 2));
                        if (gc.AdditionalWaypoints[txtName.Text] == null)
                        {
                            // valid name found 
                            break;
                        }
                    }
                }
                else
                {
                    txtName.Text = App.MapWaypointFavorites.GetUniqueName("WP");
                }
            }
        }

        /// <summary>
        /// Reads the form into a new MapWaypoint and stores it; each early return happens before
        /// anything is added, so favorites and target stay unchanged.
        /// </summary>
        private void appbar_button1_Click(object sender, EventArgs e)
        {

            // Entering the name #DEVICE_ID shows the device id instead of saving anything.
            if (txtName.Text.Equals("#DEVICE_ID"))
            {
                MessageBox.Show(App.GetDeviceId());
                return;
            }

            // In trial mode the favorites collection is capped at five entries; reaching the cap
            // aborts the add and leaves the page.
            if (App.IsTrialMode && App.MapWaypointFavorites.Count >= 5)
            {
                MessageBox.Show(AppResources.String_Trial_Favorites_Limit, "Trial Mode", MessageBoxButton.OK);
                NavigationService.GoBack();
                return;
            }

            MapWaypoint wp = new MapWaypoint();
            GeocacheWayPoint gc = null;
            wp.Name = txtName.Text;
            // The stored position is whatever the target editor holds, including a result written
            // there by CalcBearing.
            wp.Position.Set(LatLonCoord.GetCoord());
            wp.Description = Description.Text;
            wp.WayPointType = (WayPointType)Symbol.SelectedItem;
            MapWaypoint wp_gc;
            if (mParentGC.Length > 0)
            {
                // save waypoint as stage of GC, new stage becomes current
                wp_gc = App.MapWaypointFavorites[mParentGC];
                // Exact type comparison, so only an entry whose runtime type is GeocacheWayPoint
                // counts as a parent.
                if (wp_gc != null && wp_gc.GetType() == typeof(GeocacheWayPoint))
                {
                    gc = (GeocacheWayPoint)wp_gc;
                    // Stage names must be unique within the geocache's additional waypoints; a
                    // duplicate cancels the save and keeps the page open for editing.
                    if (gc.AdditionalWaypoints[txtName.Text] != null)
                    {
                        MessageBox.Show(AppResources.String_Stage_Name_already_exist, AppResources.String_Duplicate_Name, MessageBoxButton.OK);
                        return;

                    }
                    else
                    {
                        gc.AdditionalWaypoints.Add(wp);
                        gc.AdditionalWaypoints.Current = wp;
                    }
                }
                else
                {
                    // After this message saving still continues, but the new stage has not been
                    // added anywhere in the favorites.
                    MessageBox.Show("Geocache for stage not found");
                }

                // set current Geocache wp as target asap, add new favorite as a new additional wp
                if (App.MapProjection.View.TargetWayPoint != null && App.MapProjection.View.TargetWayPoint.Name.Equals(mParentGC) && App.MapProjection.View.TargetWayPoint.GetType() == typeof(GeocacheWayPoint))
                {
                    // The map target may be a different object from the favorites entry, since
                    // SetTarget is handed clones below, so a clone of the stage is also added to
                    // it and made current.
                    gc = (GeocacheWayPoint)App.MapProjection.View.TargetWayPoint;
                    MapWaypoint wp2 = wp.Clone();
                    gc.AdditionalWaypoints.Add(wp2);
                    gc.AdditionalWaypoints.Current = wp2;
                }
            }
            else
            {
                // Favorite names must be unique in App.MapWaypointFavorites; a duplicate cancels
                // the save and keeps the page open.
                if (App.MapWaypointFavorites[txtName.Text] != null)
                {
                    MessageBox.Show(AppResources.String_Waypoint_Name_already_exist, AppResources.String_Duplicate_Name, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    // SetIcon is called only for ordinary favorites, before the waypoint is added
                    // and made current.
                    wp.SetIcon();
                    App.MapWaypointFavorites.Add(wp);
                    App.MapWaypointFavorites.Current = wp;
                }
            }
            // A single save covers both paths, because stages are added to a geocache object taken
            // from this same collection.
            App.MapWaypointFavorites.Save();
            // gc is reset and reused below as the geocache passed to App.SetTarget; it stays null
            // for an ordinary favorite.
            gc = null;
            // When checked, a clone of the new waypoint becomes the target, together with its
            // parent geocache if it is a stage.
            if (SetAsTarget.IsChecked.Value)
            {
                if (mParentGC.Length > 0)
                {
                    wp_gc = App.MapWaypointFavorites[mParentGC];
                    if (wp_gc != null && wp_gc.GetType() == typeof(GeocacheWayPoint))
                    {
                        gc = (GeocacheWayPoint)wp_gc;
                    }
                }
                App.SetTarget(wp.Clone(), gc);
            }
            else
            {
                // When unchecked, an existing target that is the parent geocache or one of its
                // stages is set again from a clone of the favorites entry, with the geocache that
                // now contains the new stage; any other target is left alone.
                if (App.MapProjection.View.TargetWayPoint != null)
                {
                    if (mParentGC.Length > 0)
                    {
                        wp_gc = App.MapWaypointFavorites[mParentGC];
                        if (wp_gc != null && wp_gc.GetType() == typeof(GeocacheWayPoint))
                        {
                            gc = (GeocacheWayPoint)wp_gc;
                            MapWaypoint aw = null;
                            if (App.MapProjection.View.TargetWayPoint.Name.Equals(mParentGC))
                            {
                                aw = gc;
                            }
                            else
                            {
                                // Lookup by name returns null when the target is not one of this
                                // geocache's stages, and then the target is not touched.
                                aw = gc.AdditionalWaypoints[App.MapProjection.View.TargetWayPoint.Name];
                            }
                            if (aw != null)
                            {
                                App.SetTarget(aw.Clone(), gc);
                            }
                        }
                    }
                }
            }
            // Unless KeepMapPosition was passed, the map is recentered on the new waypoint.
            if (!mDoNotSetMapPosition)
            {
                App.MapProjection.View.MapWorldCenterPosition.Set(wp.Position);
            }
            // The map is told that a waypoint was added, and favorites display is switched on so
            // the new entry appears.
            App.IsWayPointAdded = true;
            App.MapOptions.ShowFavorites = true;
            NavigationService.GoBack();
        }

        private void AppBar_Cancel(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void CanvasBearingOn_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            BearingOn();
        }

        /// <summary>
        /// Swaps the collapsed bearing button area for the bearing input panel.
        /// </summary>
        protected void BearingOn()
        {
            CanvasBearingOn.Visibility = Visibility.Collapsed;
            CanvasBearing.Visibility = Visibility.Visible;
        }

        private void txtAngleB_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalcBearing();
        }
        private void txtDistanceB_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalcBearing();
        }

        /// <summary>
        /// Projects a target from the start coordinate and writes it to the target editor. Both
        /// fields must be non-empty, commas count as decimal points, and the meter distance is
        /// passed to App.MapProjection.Bearing in kilometers. Any parse or projection error is
        /// swallowed, so half-typed input leaves the target unchanged.
        /// </summary>
        private void CalcBearing()
        {
            if (txtAngleB.Text.Length == 0 || txtDistanceB.Text.Length == 0)
            {
                return;
            }
            try
            {
                double ang = Convert.ToDouble(txtAngleB.Text.Replace(',', '.'), culEN);
                double dist = Convert.ToDouble(txtDistanceB.Text.Replace(',', '.'), culEN);
                if (App.MapOptions.MeasurementsEnglish)
                {
                    // E.g. 30 ft at bearing 90 becomes 30 × 0.3048 = 9.144 m, which is passed on
                    // as 0.009144.
                    dist = dist * 0.3048; // feet to meter
                }

                PointD startPos = new PointD();
                startPos.Set(StartCoord.GetCoord());
                PointD target = App.MapProjection.Bearing(startPos, ang, dist * 0.001);
                SetTargetText(target);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Both editors display coordinates in the user's chosen coordinate format.
        /// </summary>
        protected void SetTargetText(PointD pos)
        {
            LatLonCoord.SetCoord(pos, App.MapOptions.CoordinatesFormat);
        }
        protected void SetStartPositionText(PointD pos)
        {
            StartCoord.SetCoord(pos, App.MapOptions.CoordinatesFormat);
        }

        /// <summary>
        /// Hides the application bar; AppBarOn shows it again.
        /// </summary>
        private void AppBarOff(object sender, RoutedEventArgs e)
        {
            ApplicationBar.IsVisible = false;
        }

        private void AppBarOn(object sender, RoutedEventArgs e)
        {
            ApplicationBar.IsVisible = true;
        }

        /// <summary>
        /// Rebuilt on every Loaded in stage mode; the four types are looked up by key in
        /// App.WayPointTypes and listed in this order.
        /// </summary>
        protected void BuildStationTypesList()
        {
            mStationTypes = new ObservableCollection<WayPointType>();
            mStationTypes.Add(App.WayPointTypes["station"]);
            mStationTypes.Add(App.WayPointTypes["final"]);
            mStationTypes.Add(App.WayPointTypes["parking_area"]);
            mStationTypes.Add(App.WayPointTypes["standard"]);
        }

        /// <summary>
        /// Buttons that change the start coordinate rerun CalcBearing at once; the ones that set
        /// the target directly overwrite it and leave the start alone.
        /// </summary>
        private void btnCenterPosGPS_Click(object sender, RoutedEventArgs e)
        {
            SetStartPositionText(App.MapProjection.View.ObserverPosition);
            CalcBearing();
        }

        private void btnCenterPosGPS2_Click(object sender, RoutedEventArgs e)
        {
            SetTargetText(App.MapProjection.View.ObserverPosition);
        }

        private void btnCenterMap_Click(object sender, RoutedEventArgs e)
        {
            SetTargetText(App.MapProjection.View.MapWorldCenterPosition);
        }

        private void btnCenterMap2_Click(object sender, RoutedEventArgs e)
        {
            SetStartPositionText(App.MapProjection.View.MapWorldCenterPosition);
            CalcBearing();
        }

        private void ButtonBearing_Click(object sender, RoutedEventArgs e)
        {
            BearingOn();
        }
    }
}
