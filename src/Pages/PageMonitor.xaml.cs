/*
 * Shows a compass with the current heading, a marker pointing toward the selected target waypoint,
 * and twelve info panels of GPS-derived values such as speed, pace, trip data and sunrise. The
 * App-level GPS, compass and calibration events only set flags. A 50 ms dispatcher timer polls
 * those flags, redraws the compass and target visuals, and refreshes the info panels when the
 * position changed. Loaded subscribes to the events, starts the timer and compass and adjusts the
 * back-stack flags; Unloaded undoes the subscriptions and stops both. The application bar is
 * rebuilt to match edit mode and whether a target is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Device.Location;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyTrax.Controls;
using System.Windows.Threading;
using MyTrax;
using MyTrax.Model;
using Microsoft.Devices.Sensors;

namespace MyTrax.Pages
{
    public partial class PageMonitor : PhoneApplicationPage
    {
        /// <summary>
        /// Polling timer that does all display work; event handlers only raise flags, so several
        /// sensor events within one 50 ms interval lead to a single redraw.
        /// </summary>
        protected DispatcherTimer mCompassTimer = new DispatcherTimer();

        /// <summary>
        /// Set by the calibration event and cleared by the next tick, which then opens the
        /// calibration page.
        /// </summary>
        protected bool mNeedsCalibration = false;

        protected double mCompassLastValue = 0.0;

        /// <summary>
        /// Set by the compass event and cleared by the tick once the heading has been redrawn.
        /// </summary>
        protected bool mCompassValueHasChanged = false;

        /// <summary>
        /// Set by the GPS event and cleared at the end of a tick that finished without an
        /// exception; after an exception it stays set, so the next tick tries again.
        /// </summary>
        protected bool mGPSPositionChanged = false;

        protected Queue<double> mCompassMovingAverage = new Queue<double>();

        /// <summary>
        /// In edit mode the app bar holds a single check button, and Back leaves edit mode instead
        /// of leaving the page.
        /// </summary>
        protected bool mIsEditMode = false;

        /// <summary>
        /// Panel indexes are fixed by the order of the Adds in the constructor: 0 is altitude, 1
        /// speed, 2 pace and so on up to 11 for sunset, matching InitInfos and ShowInfos.
        /// </summary>
        protected List<InfoPanel> mInfoPanels = new List<InfoPanel>();

        // Konstruktor
        public PageMonitor()
        {
            InitializeComponent();

            // 50 ms gives at most 20 redraws per second.
            mCompassTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            mCompassTimer.Tick += new EventHandler(mCompassTimer_Tick);
            // The timer runs only while the page is loaded; Loaded starts it and Unloaded stops
            // it.
            mCompassTimer.Stop();

            TextTargetName.Text = "";

            // All twelve panels must be in the list before InitInfos runs, because it indexes the
            // list directly from 0 to 11.
            mInfoPanels.Clear();
            mInfoPanels.Add(Info1);
            mInfoPanels.Add(Info2);
            mInfoPanels.Add(Info3);
            mInfoPanels.Add(Info4);
            mInfoPanels.Add(Info5);
            mInfoPanels.Add(Info6);
            mInfoPanels.Add(Info7);
            mInfoPanels.Add(Info8);
            mInfoPanels.Add(Info9);
            mInfoPanels.Add(Info10);
            mInfoPanels.Add(Info11);
            mInfoPanels.Add(Info12);

            InitInfos();
        }

        #region event handling

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Subscribed on every Loaded and removed in Unloaded, so the handlers are only
                // attached while the page is shown.
                App.GPSPositionChanged += new EventHandler<EventArgs>(App_GPSPositionChanged);
                App.CompassValueChanged += new EventHandler<EventArgs>(App_CompassValueChanged);
                App.CompassNeedsCalibration += new EventHandler<EventArgs>(App_CompassNeedsCalibration);

                mCompassTimer.Start();

                // The sensor is started only if it exists, is supported and is enabled in the
                // options; otherwise the tick takes the heading from ObserverRotation.
                if (App.Compass != null && Microsoft.Devices.Sensors.Compass.IsSupported && App.MapOptions.CompassEnabled)
                {
                    App.Compass.Start();
                }
            }
            catch
            {
                // An exception while subscribing or starting the compass shows an error, but the
                // rest of Loaded still runs.
                MessageBox.Show(AppResources.String_Compass_error, AppResources.String_Error, MessageBoxButton.OK);
            }

            // wenn wir nicht aus der Karte kommen, dann setzen wir coming from compass auf true
            // das ist wichtig um den zurueck-Knopf funktional richtig zu belegen.
            if ( !App.IsComeFromMap )
            {
                App.IsComeFromCompass = true;
            }
            
            // Wenn wir von der kartenseite kommen, wurde der backstack zur wegpunktseite 
            // bereits enfernt. Wenn wir nun hierher navigieren, fehlt was im backstack.
            if ( App.RemoveBackStackEntry )
            {
                // The flag is cleared before the entry is removed, so a later Loaded does not
                // remove a second back-stack entry.
                App.RemoveBackStackEntry = false;
                // Wir entfernen noch den Karteneintrag, denn der muss nicht zweimal im Back-Stack sein
                NavigationService.RemoveBackEntry();
            }
            
            // Energie hoch fahren
            App.ActivateEnergyOptions();

            ShowAppBar();

            // Filling the panels right away means values are visible before the first GPS change
            // is flagged.
            ShowInfos();
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removal with a new delegate works because delegates compare equal by target and
                // method.
                App.GPSPositionChanged -= new EventHandler<EventArgs>(App_GPSPositionChanged);
                App.CompassValueChanged -= new EventHandler<EventArgs>(App_CompassValueChanged);
                App.CompassNeedsCalibration -= new EventHandler<EventArgs>(App_CompassNeedsCalibration);

                // Stops the sensor even when the compass option is off.
                if (App.Compass != null && Microsoft.Devices.Sensors.Compass.IsSupported)
                {
                    App.Compass.Stop();
                }
            }
            catch { }

            // A stopped timer cannot redraw or navigate to calibration while the page is not
            // shown.
            mCompassTimer.Stop();

            // Energie-Optionen auf normal setzen
            App.DeactivateEnergyOptions();
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            // Cancelling the back navigation keeps the page and only ends edit mode.
            if (mIsEditMode)
            {
                mIsEditMode = false;
                ShowAppBar();
                e.Cancel = true;
                return;
            }

            // Leaving by Back clears the flag that marks the compass page as the origin.
            App.IsComeFromCompass = false; 
        }

        #endregion

        #region Info's

        protected void InitInfos()
        {
            CoordTitle.Text = AppResources.String_GPS_coordinate;
            // Titles are assigned by index and must stay in step with the ShowInfo indexes in
            // ShowInfos.
            mInfoPanels[0].Title = AppResources.String_Altitude;
            mInfoPanels[1].Title = AppResources.String_Speed;
            mInfoPanels[2].Title = AppResources.String_Pace;
            mInfoPanels[3].Title = AppResources.String_Speed_max;
            mInfoPanels[4].Title = AppResources.String_Trip_time;
            mInfoPanels[5].Title = AppResources.String_Trip_counter;
            mInfoPanels[6].Title = AppResources.String_Distance;
            mInfoPanels[7].Title = AppResources.String_ETA;
            mInfoPanels[8].Title = AppResources.String_GPS_Accuracy;
            mInfoPanels[9].Title = AppResources.String_GPS_Acc_vert;
            mInfoPanels[10].Title = AppResources.String_Sunrise;
            mInfoPanels[11].Title = AppResources.String_Sunset;

            // Only the trip time and trip counter panels show the option sign.
            mInfoPanels[4].OptionSignVisible = true;
            mInfoPanels[5].OptionSignVisible = true;

            // Content and unit stay empty until the first ShowInfos call.
            foreach (var info in mInfoPanels)
            {
                info.Unit = string.Empty;
                info.ContentText = string.Empty;
            }
        }
        
        protected void ShowInfos()
        {
            CoordContent.Text    = App.CoordFormat.GetConverted(App.MapProjection.View.ObserverPosition);
            // ShowInfo splits on spaces, so each formatted text must put the value first and the
            // unit after one space.
            ShowInfo(0, App.MapOptions.MeasurementsEnglish ? UnitFormat.GetFeetsText(App.MapProjection.View.GPSHeight) : UnitFormat.GetMetersText(App.MapProjection.View.GPSHeight));
            // GPSSpeedAvg is converted from m/s with 3.6 for km/h or 2.236936292 for mph; for
            // example 2.5 m/s becomes "9.0 km/h", shown as "9.0" with unit "km/h".
            ShowInfo(1, App.MapOptions.MeasurementsEnglish ? string.Format("{0:0.0 mph}", App.MapProjection.View.GPSSpeedAvg * 2.236936292) : string.Format("{0:0.0 km/h}", App.MapProjection.View.GPSSpeedAvg * 3.6));
            if (App.MapOptions.MeasurementsEnglish)
            {
                if (App.MapProjection.View.GPSSpeedAvg > 0)
                {
                    // Welche Zeit benoetigt man um 1 Meile zu gehen
                    double zeitalt = 1 / ( (App.MapProjection.View.GPSSpeedAvg * 2.236936292) / 60);
                    // zeitalt is minutes per mile (60 divided by mph); stundenalt holds its whole
                    // minutes and minutenalt the fraction times 60, i.e. seconds.
                    var   stundenalt = Math.Floor(zeitalt);
                    var   minutenalt = (zeitalt - stundenalt) * 60;
                        
                    ShowInfo(2, string.Format("{0:0}:{1:00} min/mi", (int) stundenalt, (int) Math.Floor(minutenalt)));
                }
                else
                {
                    // With no speed the pace would be infinite, so a placeholder is shown instead.
                    ShowInfo(2, "--- min/mi");
                }
            }
            else
            {
                if (App.MapProjection.View.GPSSpeedAvg > 0)
                {
                    // Welche Zeit benoetigt man um 1 Kilometer zu gehen
                    double zeitalt = 1 / ( (App.MapProjection.View.GPSSpeedAvg * 3.6) / 60);
                    // Example: 2.5 m/s is 9 km/h, so zeitalt = 60 / 9 = 6.667, stundenalt = 6 and
                    // minutenalt = 40, shown as "6:40" with unit "min/km".
                    var   stundenalt = Math.Floor(zeitalt);
                    var   minutenalt = (zeitalt - stundenalt) * 60;
                
                    ShowInfo(2, string.Format("{0:0}:{1:00} min/km", (int) stundenalt, (int) Math.Floor(minutenalt)));
                }
                else
                {
                    ShowInfo(2, "--- min/km");
                }
            }
            // Maximum speed uses the same m/s conversion factors as the current speed.
            ShowInfo(3, App.MapOptions.MeasurementsEnglish ? string.Format("{0:0.0 mph}", App.MapProjection.View.SpeedMax * 2.236936292) : string.Format("{0:0.0 km/h}", App.MapProjection.View.SpeedMax * 3.6));
            // Trip time is shown as hours, minutes and seconds from TripCounterSeconds.
            ShowInfo(4, UnitFormat.GetTimeTextHMS(App.MapProjection.View.TripCounterSeconds, false));
            ShowInfo(5, CoordFormat.UnitText(App.MapProjection.View.TripCounter, App.MapOptions.MeasurementsEnglish, false));
            if ( App.MapProjection.View.TargetWayPoint != null )
            {
                // Distance to the target uses the observer position, the GPS height and the
                // flat-distance option.
                var distance = App.MapProjection.View.TargetWayPoint.Distance(App.MapProjection.View.ObserverPosition, App.MapProjection.View.GPSHeight, App.MapOptions.FlatDistance);
                ShowInfo(6, CoordFormat.UnitText(distance, App.MapOptions.MeasurementsEnglish, false));
            }
            else
            {
                // Without a target the panel shows a placeholder with the unit for the chosen
                // system.
                ShowInfo(6, string.Format("--- {0}", App.MapOptions.MeasurementsEnglish ? "ft" : "m"));
            }
            
            // Only an ETA later than now is shown; any past or unset time gives the placeholder.
            if ( App.MapProjection.View.EstimatedTimeArrival > DateTime.Now )
            {
                ShowInfo(7, String.Format("{0:00}:{1:00}", App.MapProjection.View.EstimatedTimeArrival.Hour, App.MapProjection.View.EstimatedTimeArrival.Minute));
            }
            else
            {
                // The trailing spaces split into empty words, so the unit becomes "" and only
                // "--:--" is shown.
                ShowInfo(7, "--:--  ");
            }
                        
            ShowInfo(8, CoordFormat.UnitText(App.MapProjection.View.GPSAccuracy, App.MapOptions.MeasurementsEnglish, false));
            ShowInfo(9, CoordFormat.UnitText(App.MapProjection.View.GPSAccuracyVertical, App.MapOptions.MeasurementsEnglish, false));

            // Sun times are computed again on every call for today's local date at the observer
            // position.
            var    sunInfo = new MyTrax.Model.Sun(App.MapProjection.View.ObserverPosition.Latitude, App.MapProjection.View.ObserverPosition.Longitude, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            // The appended spaces let ShowInfo split cleanly; a culture time like "6:12 AM  "
            // gives content "6:12" and unit "AM".
            ShowInfo(10, sunInfo.Sunrise.ToShortTimeString() + "  ");
            ShowInfo(11, sunInfo.Sunset.ToShortTimeString() + "  ");
        }

        protected void ShowInfo(int index, string text)
        {
            // The first word becomes the content and the second the unit; any further words are
            // dropped, and text without a space leaves the unit empty.
            string[] words = text.Split(' ');
            
            mInfoPanels[index].ContentText = words[0];
            mInfoPanels[index].Unit = words.Length > 1 ? words[1] : "";
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Navigation to the calibration page is deferred to the timer tick through
        /// mNeedsCalibration.
        /// </summary>
        private void App_CompassNeedsCalibration(object sender, EventArgs e)
        {
            mNeedsCalibration = true;
            try
            {
                // A heading accuracy above 10 degrees colours the accuracy text red; errors while
                // reading the compass are ignored.
                if (( App.Compass != null ) && ( App.Compass.CurrentValue.HeadingAccuracy > 10 ))
                {
                    TextAccuracy.Foreground = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    TextAccuracy.Foreground = new SolidColorBrush(Colors.White); 
                }
            }
            catch 
            {}
        }

        /// <summary>
        /// Only flags the change; the heading is read and drawn in the next tick.
        /// </summary>
        private void App_CompassValueChanged(object sender, EventArgs e)
        {
            mCompassValueHasChanged = true;
        }

        private void App_GPSPositionChanged(object sender, EventArgs e)
        {
            mGPSPositionChanged = true;
        }

      private void mCompassTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Info panels refresh only when a GPS change was flagged since the last tick.
                if ( mGPSPositionChanged ) { ShowInfos(); }

                // The compass is redrawn on a compass change, or on a GPS change when the compass
                // is unsupported or disabled, since the heading then comes from the map view.
                if (mCompassValueHasChanged || (mGPSPositionChanged && 
                     (!Compass.IsSupported || App.MapOptions.CompassEnabled == false)))
                {
                    mCompassValueHasChanged = false;
                    double heading = 0;

                    if (App.MapOptions.CompassEnabled && Compass.IsSupported)
                    {
                        // Uses the averaged compass value rather than the raw reading.
                        heading = App.CompassAverage.Mean;
                    }
                    else
                    {
                        heading = App.MapProjection.View.ObserverRotation;
                    }
                    
                    // Rotating by the negative heading keeps the rose's north mark pointing north
                    // as the device turns; heading 90 rotates the rose by -90.
                    CompassTransform.Rotation = -heading;
                    CompassRoseTransform.Rotation = -heading;
                    // The "000" format pads the heading, so 7.4 is shown as "007°".
                    TextHeadingValue.Text = String.Format("{0:000}°", heading);

                    
                    // Accuracy is shown only while the geolocator reports Ready; otherwise "---".
                    if ( App.Geolocator.LocationStatus == Windows.Devices.Geolocation.PositionStatus.Ready )
                    {
                        TextGPSAccuracy.Text = String.Format("{0}", CoordFormat.UnitText(App.MapProjection.View.GPSAccuracy, App.MapOptions.MeasurementsEnglish, false));
                    }
                    else
                    {
                        TextGPSAccuracy.Text = "---";
                    }

                    TextDirectionValue.Text = CoordUtil.DegreeToDirectionText(heading);
                    if (Compass.IsSupported)
                    {
                        // Shows the sensor's heading accuracy in whole degrees.
                        TextAccuracy.Text = String.Format("{0:0}°", App.Compass.CurrentValue.HeadingAccuracy); 
                    }
                    
                    // Ziel im Display zeichnen
                    if (App.MapProjection.View.TargetWayPoint != null)
                    {                        
                        TextTargetName.Text = App.MapProjection.View.TargetWayPoint.ToString(Model.WayPoint.WayPointToStringOption.InformativeName);
                        if (App.Geolocator.LocationStatus == Windows.Devices.Geolocation.PositionStatus.Ready)
                        {
                            double distance = App.MapProjection.View.TargetWayPoint.Distance(App.MapProjection.View.ObserverPosition, App.MapProjection.View.GPSHeight,
                                                      App.MapOptions.FlatDistance);
                            TextDistanceValue.Text = CoordFormat.UnitText(distance, App.MapOptions.MeasurementsEnglish, false);

                            // Bearing from the observer to the target in degrees clockwise from
                            // north.
                            double targetBearing = GetTargetBearing(App.MapProjection.View.ObserverPosition, App.MapProjection.View.TargetWayPoint.Position);
                            // The marker starts 167 units above the compass centre and is rotated
                            // by the bearing relative to the heading, so it sits on the ring in
                            // the target's direction as seen from the device.
                            PointD displayPosition = new PointD(0.0, -167.0);
                            displayPosition.RotateDegree(targetBearing - heading);
                            CompassTargetTransform1.TranslateX = displayPosition.X;
                            CompassTargetTransform1.TranslateY = displayPosition.Y;
                            CompassTargetTransform2.TranslateX = displayPosition.X;
                            CompassTargetTransform2.TranslateY = displayPosition.Y;

                            TextDirectionTargetValue.Text = CoordUtil.DegreeToDirectionText(targetBearing);

                            CompassTarget.Visibility = Visibility.Visible;
                            CompassTargetCircle.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // Without a GPS fix the target name stays visible, but the distance
                            // and marker are hidden.
                            TextDistanceValue.Text = "---";
                            CompassTarget.Visibility = Visibility.Collapsed;
                            CompassTargetCircle.Visibility = Visibility.Collapsed;
                        }
                        CanvasTarget.Visibility = Visibility.Visible;
                        CanvasTargetHeader.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // With no target all target visuals are hidden.
                        CanvasTarget.Visibility = Visibility.Collapsed;
                        CanvasTargetHeader.Visibility = Visibility.Collapsed;
                        CompassTarget.Visibility = Visibility.Collapsed;
                        CompassTargetCircle.Visibility = Visibility.Collapsed;
                    }

                }
                // Cleared only after both the panel refresh and the redraw have used it.
                mGPSPositionChanged = false;
            }
            catch  {}

            // Runs outside the try, so the calibration page opens even if drawing failed in this
            // tick.
            if (mNeedsCalibration)
            {
                mNeedsCalibration = false;
                NavigationService.Navigate(new Uri("/Pages/PageCalibrate.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// Returns the initial great-circle bearing, atan2(sin Δlon · cos lat2, cos lat1 · sin lat2
        /// − sin lat1 · cos lat2 · cos Δlon), in degrees from 0 up to 360; for two points on the
        /// equator with the target 1° east, x &gt; 0 and y = 0, giving 90.
        /// </summary>
        protected double GetTargetBearing(PointD wp1, PointD wp2)
        {
            // Unterschied in der Länge ausrechnen
            var dlon = wp2.Longitude - wp1.Longitude;

            // Umrechnungsfaktor - damit wir diese Werte in Rad berechnen koennen
            var	conv = (2*Math.PI/360);
            // Schaue erst mal, welcher wert fuer den Unterschied der langen gelten muss.
            // Dieser bezieht sich schlieslich auf die Breite
            dlon = dlon * conv;

            // Nun den X-Wert berechnen
            var	x =	Math.Sin(dlon) * Math.Cos(wp2.Latitude * Math.PI / 180);
            var	y =	(Math.Cos(wp1.Latitude * Math.PI / 180) * Math.Sin(wp2.Latitude * Math.PI / 180)) - (Math.Sin(wp1.Latitude * Math.PI / 180) * Math.Cos(wp2.Latitude * Math.PI / 180) * Math.Cos(dlon));
                            
            // ermittelten Winkel in Grad zurückgeben
            var	deg = Math.Atan2(x,y) * 180 / Math.PI;
            // Atan2 yields -180 to 180, so negatives are shifted; -90 becomes 270. Identical
            // points give atan2(0,0) = 0.
            if (deg < 0)
            {
                deg = deg + 360;
            }

            return deg;
        }

        #endregion

        #region AppMenu

        protected void ShowAppBar(bool force =false )
        {
            ApplicationBar.Mode = ApplicationBarMode.Default;

            // Rebuilds only when the button count does not match the mode: edit mode has one
            // button, normal mode three or four. Force rebuilds anyway, for example when the
            // cancel-target button must be removed.
            if ((mIsEditMode && ApplicationBar.Buttons.Count > 1) ||
                (!mIsEditMode && ApplicationBar.Buttons.Count <= 1) || force)
            {
                ApplicationBar.Buttons.Clear();
                ApplicationBar.MenuItems.Clear();

                if (mIsEditMode)
                {
                    ApplicationBarIconButton appBarIconButton = new ApplicationBarIconButton(new Uri("/Images/appbar.check2.rest.png", UriKind.Relative));
                    appBarIconButton.Text = AppResources.String_Edit;
                    ApplicationBar.Buttons.Add(appBarIconButton);
                    appBarIconButton.Click += new EventHandler(AppBarStopEdit_Click);
                }
                else
                {
                    ApplicationBarIconButton appBarIconButton = new ApplicationBarIconButton(new Uri("/Images/appbar.favs.rest.png", UriKind.Relative));
                    appBarIconButton.Text = AppResources.String_Waypoints;
                    ApplicationBar.Buttons.Add(appBarIconButton);
                    appBarIconButton.Click += new EventHandler(AppBarFavs_Click);

                    appBarIconButton = new ApplicationBarIconButton(new Uri("/Images/appbar.info2.png", UriKind.Relative));
                    appBarIconButton.Text = AppResources.String_Info;
                    ApplicationBar.Buttons.Add(appBarIconButton);
                    appBarIconButton.Click += new EventHandler(AppBarInfo_Click);

                    appBarIconButton = new ApplicationBarIconButton(new Uri("/Images/appbar.map.png", UriKind.Relative));
                    appBarIconButton.Text = AppResources.String_Map;
                    ApplicationBar.Buttons.Add(appBarIconButton);
                    appBarIconButton.Click += new EventHandler(AppBarMap_Click);

                    // The cancel-target button exists only while a target is set.
                    if ( App.MapProjection.View.TargetWayPoint != null )
                    {
                        appBarIconButton = new ApplicationBarIconButton(new Uri("/Images/appbar.nogo.png", UriKind.Relative));
                        appBarIconButton.Text = AppResources.String_Cancel_Target;
                        ApplicationBar.Buttons.Add(appBarIconButton);
                        appBarIconButton.Click += new EventHandler(AppBarButton_StopGo);
                    }
                }
            }
            
            // Buttons[1] is the info button in normal mode; it is enabled only with a target,
            // since ShowWayPointDetails does nothing without one.
            if (!mIsEditMode)
            {
                ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = (App.MapProjection.View.TargetWayPoint == null ? false : true);
            }


        }

        private void AppBarButton_StopGo(object sender, EventArgs e)
        {
            // The target is cleared only after the user confirms.
            if (MessageBox.Show(AppResources.String_Want_cancel_target, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                StopTarget();
            }
        }

        private void AppBarInfo_Click(object sender, EventArgs e)
        {
            ShowWayPointDetails();
        }

        private void AppBarMenu_ActivateEdit(object sender, EventArgs e)
        {
            // ShowAppBar sees one too many buttons for edit mode and replaces them with the single
            // check button.
            mIsEditMode = true;
            ShowAppBar();
        }

        private void AppBarStopEdit_Click(object sender, EventArgs e)
        {
            mIsEditMode = false;
            ShowAppBar();        
        }


        /// <summary>
        /// Tapping the target name opens the same details as the info button.
        /// </summary>
        private void TextTargetName_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ShowWayPointDetails();
        }

        protected void ShowWayPointDetails()
        {
            if (App.MapProjection.View.TargetWayPoint != null)
            {
                // The selected name is stored before navigating to the details of the waypoint's
                // parent.
                App.SelectedWaypointName = App.MapProjection.View.TargetWayPoint.Name;
                App.ShowWayPointDetails(NavigationService, App.GetParentOfWaypoint(App.MapProjection.View.TargetWayPoint), true);
            }
        }

        private void AppBarMap_Click(object sender, EventArgs e)
        { 
            // The compass page stops being the origin once the user switches to the map.
            App.IsComeFromCompass = false;
            // Map Seite besteht bereits im Backstack
            if ( App.IsComeFromMap )
            {
                // The map page is already on the back stack, so going back avoids a second copy.
                NavigationService.GoBack();
            }
            else
            {
                //Wir wollen die Wegpunkteseite nicht im backstack haben, wenn wir zur Kartenseite wechseln.
                App.RemoveBackStackEntry = true; 
                // RemoveBackStackEntry is set before navigating so the back stack is trimmed on
                // the way to the map.
                App.NavigateToMapPage(NavigationService);
            }
        }

        private void AppBarFavs_Click(object sender, EventArgs e)
        {
            // Opens the waypoint list page.
            NavigationService.Navigate(new Uri("/Pages/PageWaypoints2.xaml", UriKind.Relative));
        }

        private void AppBarWaypoint_Click(object sender, EventArgs e)
        {

        }

        private void AppMenuWaypoints_Click(object sender, EventArgs e)
        {
            // Same target page as the waypoints app bar button.
            NavigationService.Navigate(new Uri("/Pages/PageWaypoints2.xaml", UriKind.Relative));
        }


        #endregion

        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the pivot page refreshes the app bar, including the info button's enabled
            // state.
            ShowAppBar();
        }

        private void StackPanel_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // After confirmation, trip time, trip distance and maximum speed are reset and the
            // panels redrawn at once.
            if (MessageBox.Show(AppResources.String_Question_Reset_Trip_counter, AppResources.String_Question, MessageBoxButton.OKCancel) ==
                MessageBoxResult.OK )
            {
                App.MapProjection.View.TripCounterSeconds = 0;
                App.MapProjection.View.TripCounter = 0;
                App.MapProjection.View.SpeedMax = 0.0;
                ShowInfos();
            }
        }

        protected void StopTarget()
        {
            App.UnselectTarget(true);
            // Force is needed because four buttons dropping to three still passes the count check
            // for normal mode, so the cancel-target button would otherwise stay.
            ShowAppBar(true);
        }
    }
}
