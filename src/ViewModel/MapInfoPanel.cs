/*
 * Holds two bindable status strings and a set of static helpers that turn a MapInfoType choice
 * into everything a map info field shows: caption, font scale, unit, value text, icon path, icon
 * rotation and icon opacity. The helpers read shared global state from App (MapOptions,
 * MapProjection.View, TrackNavigation, TrackingManager) and the MapView passed in. Several cases
 * read App.MapProjection.View even where a view parameter is given. Value and unit both come from
 * the text of CoordFormat.UnitText, split on a space: token 0 is the number and token 1 the unit,
 * so GetUnitText and UpdateInfoText only agree when both format the same value.
 */
using System;
using System.ComponentModel;
using MyTrax.Model;
using MyTrax.Model.MapPresentation;
using NavigationState = MyTrax.Model.Track.TrackNavigationState;

namespace MyTrax.ViewModel
{
    /// <summary>
    /// Instances carry the status texts for data binding, and the static members are called per
    /// info field with its MapInfoType.
    /// </summary>
    public class MapInfoPanel : INotifyPropertyChanged
    {
        #region Public

        /// <summary>
        /// The setter raises PropertyChanged only when the text really differs, so assigning the
        /// same string again causes no rebinding.
        /// </summary>
        public string StatusDistance
        {
            get { return this.mStatusDistance; }
            set
            {
                if (this.mStatusDistance != value)
                {
                    this.mStatusDistance = value;
                    this.NotifyPropertyChanged("StatusDistance");
                }
            }
        }

        /// <summary>
        /// Same change-only notification as StatusDistance, using its own backing field.
        /// </summary>
        public string StatusGPSAccuracy
        {
            get { return this.mStatusGPSAccuracy; }
            set
            {
                if (this.mStatusGPSAccuracy != value)
                {
                    this.mStatusGPSAccuracy = value;
                    this.NotifyPropertyChanged("StatusGPSAccuracy");
                }
            }
        }

        /// <summary>
        /// None gives an empty caption and any enum value without a case gives "---". Every other
        /// caption comes from AppResources except the two UTM captions.
        /// </summary>
        public static string GetInfoCaption(MapInfoType type)
        {
            switch (type)
            {
                case MapInfoType.None:
                    return String.Empty;
                case MapInfoType.DistanceToTarget:
                    return AppResources.String_Info_DistanceToTarget;
                case MapInfoType.DistanceTrip:
                    return AppResources.String_Info_DistanceTrip;
                case MapInfoType.GPSAccuracy:
                    return AppResources.String_Info_GPSAccuracy;
                case MapInfoType.GPSAccuracyVertical:
                    return AppResources.String_Info_GPSAccuracyVertical;
                case MapInfoType.Height:
                    return AppResources.String_Info_Height;
                case MapInfoType.Latitude:
                    // In UTM mode the Latitude slot is captioned as northing and Longitude as
                    // easting, matching the swapped index UpdateInfoText uses in that mode; these
                    // two captions are literal and not localized.
                    return App.MapOptions.CoordinatesFormat == CoordFormatType.UTM ? "UTM Northing" : AppResources.String_Info_Latitude;
                case MapInfoType.Longitude:
                    return App.MapOptions.CoordinatesFormat == CoordFormatType.UTM ? "UTM Easting" : AppResources.String_Info_Longitude;
                case MapInfoType.ObserverDirection:
                    return AppResources.String_Info_ObserverDirection;
                case MapInfoType.Speed:
                    return AppResources.String_Info_Speed;
                case MapInfoType.Time:
                    return AppResources.String_Info_Time;
                case MapInfoType.TimeOfArrival:
                    return AppResources.String_Info_TimeOfArrival;
                case MapInfoType.TimeToTarget:
                    return AppResources.String_Info_TimeToTarget;
                case MapInfoType.GPSDegree:
                    return AppResources.String_Info_GPSDegree;
                case MapInfoType.GPSDirection:
                    return AppResources.String_Info_GPSDirection;
                case MapInfoType.CompassDegree:
                    return AppResources.String_Info_CompassDegree;
                case MapInfoType.CompassDirection:
                    return AppResources.String_Info_CompassDirection;
                case MapInfoType.SpeedMax:
                    return AppResources.String_Info_SpeedMax;
                case MapInfoType.Pace:
                    return AppResources.String_Info_Pace;
                case MapInfoType.TripTime:
                    return AppResources.String_Info_TripTime;
                case MapInfoType.NavigationInstruction:
                    return AppResources.String_Info_NavigationInstruction;
                case MapInfoType.CrossTrackError:
                    return AppResources.String_Info_XTE;
                case MapInfoType.DistanceRecord:
                    return AppResources.String_Record_Distance;
                case MapInfoType.RecordTime:
                    return AppResources.String_Record_Time;
                case MapInfoType.RecordInMoveTime:
                    return AppResources.String_Record_MoveTime;
                default:
                    return "---";
            }
        }

        /// <summary>
        /// Latitude and Longitude get 0.9, every other listed type gets 1.3, and None or an
        /// unlisted type falls back to 1.0.
        /// </summary>
        public static double GetFontScale(MapInfoType type)
        {
            switch (type)
            {
                case MapInfoType.DistanceToTarget:
                    return 1.3;
                case MapInfoType.DistanceTrip:
                    return 1.3;
                case MapInfoType.GPSAccuracy:
                    return 1.3;
                case MapInfoType.GPSAccuracyVertical:
                    return 1.3;
                case MapInfoType.Height:
                    return 1.3;
                case MapInfoType.Latitude:
                    return 0.9;
                case MapInfoType.Longitude:
                    return 0.9;
                case MapInfoType.ObserverDirection:
                    return 1.3;
                case MapInfoType.Speed:
                    return 1.3;
                case MapInfoType.Time:
                    return 1.3;
                case MapInfoType.TimeOfArrival:
                    return 1.3;
                case MapInfoType.TimeToTarget:
                    return 1.3;
                case MapInfoType.GPSDegree:
                    return 1.3;
                case MapInfoType.GPSDirection:
                    return 1.3;
                case MapInfoType.CompassDegree:
                    return 1.3;
                case MapInfoType.CompassDirection:
                    return 1.3;
                case MapInfoType.SpeedMax:
                    return 1.3;
                case MapInfoType.Pace:
                    return 1.3;
                case MapInfoType.TripTime:
                    return 1.3;
                case MapInfoType.NavigationInstruction:
                    return 1.3;
                case MapInfoType.CrossTrackError:
                    return 1.3;
                case MapInfoType.DistanceRecord:
                    return 1.3;
                case MapInfoType.RecordTime:
                    return 1.3;
                case MapInfoType.RecordInMoveTime:
                    return 1.3;
                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// Any exception inside, such as a UnitText result without a space that makes index 1 fail,
        /// is swallowed and yields an empty unit.
        /// </summary>
        public static string GetUnitText(MapInfoType type, MapView view)
        {
            try
            {
                switch (type)
                {
                    case MapInfoType.None:
                        return string.Empty;
                    case MapInfoType.DistanceToTarget:
                        // A set target waypoint takes precedence over track navigation, the same
                        // order UpdateInfoText uses, so the unit matches the value shown.
                        if (App.MapProjection.View.TargetWayPoint != null)
                        {
                            // The real distance is passed to UnitText, the same value
                            // UpdateInfoText formats, so the unit taken from the result is the one
                            // that goes with the shown number.
                            double distance = App.MapProjection.View.TargetWayPoint.Distance(App.MapProjection.View.ObserverPosition, App.MapProjection.View.GPSHeight, App.MapOptions.FlatDistance);
                            // Index 1 is the unit token; for a text such as "1.2 km" this returns
                            // "km".
                            return CoordFormat.UnitText(distance, App.MapOptions.MeasurementsEnglish, false).Split(' ')[1];
                        }
                        else if (App.TrackNavigation.ActiveTrack != null && App.TrackNavigation.Statistics != null && App.TrackNavigation.State == NavigationState.Active)
                            return CoordFormat.UnitText(App.TrackNavigation.Statistics.DistanceToEnd, App.MapOptions.MeasurementsEnglish, false).Split(' ')[1];
                        else
                            return String.Empty;
                    case MapInfoType.DistanceTrip:
                        return CoordFormat.UnitText(App.MapProjection.View.TripCounter, App.MapOptions.MeasurementsEnglish, false).Split(' ')[1];
                    case MapInfoType.GPSAccuracy:
                        return CoordFormat.UnitText(view.GPSAccuracy, App.MapOptions.MeasurementsEnglish, false).Split(' ')[1];
                    case MapInfoType.GPSAccuracyVertical:
                        return CoordFormat.UnitText(view.GPSAccuracyVertical, App.MapOptions.MeasurementsEnglish, false).Split(' ')[1];
                    case MapInfoType.Height:
                        return CoordFormat.UnitText(view.GPSHeight, App.MapOptions.MeasurementsEnglish, false).Split(' ')[1];
                    case MapInfoType.Latitude:
                        return String.Empty;
                    case MapInfoType.Longitude:
                        return String.Empty;
                    case MapInfoType.ObserverDirection:
                        return "°";
                    case MapInfoType.Speed:
                        // These fixed units match the literal unit suffixes UpdateInfoText writes
                        // for Speed and SpeedMax.
                        return App.MapOptions.MeasurementsEnglish ? "mph" : "km/h";
                    case MapInfoType.Time:
                        return String.Empty;
                    case MapInfoType.TimeOfArrival:
                        return String.Empty;
                    case MapInfoType.TimeToTarget:
                        return String.Empty;
                    case MapInfoType.GPSDegree:
                        return "°";
                    case MapInfoType.GPSDirection:
                        return String.Empty;
                    case MapInfoType.CompassDegree:
                        return "°";
                    case MapInfoType.CompassDirection:
                        return String.Empty;
                    case MapInfoType.SpeedMax:
                        return App.MapOptions.MeasurementsEnglish ? "mph" : "km/h";
                    case MapInfoType.Pace:
                        // Matches the suffix UpdateInfoText puts after the pace value.
                        return App.MapOptions.MeasurementsEnglish ? "min/mi" : "min/km";
                    case MapInfoType.TripTime:
                        return String.Empty;
                    case MapInfoType.NavigationInstruction:
                        // Without active navigation, a placeholder distance of 10 is formatted
                        // only so a unit for the current measurement system can still be returned.
                        if (App.TrackNavigation.ActiveTrack != null && App.TrackNavigation.Statistics != null && App.TrackNavigation.State == NavigationState.Active)
                            return CoordFormat.UnitText(App.TrackNavigation.Statistics.DistanceToNextManeuver, App.MapOptions.MeasurementsEnglish, false).Split(' ')[1];
                        else
                            return CoordFormat.UnitText(10, App.MapOptions.MeasurementsEnglish, false).Split(' ')[1];
                    case MapInfoType.CrossTrackError:
                        // Chosen only by measurement system, not derived from the distance value
                        // as the other distance units are.
                        return App.MapOptions.MeasurementsEnglish ? "ft" : "m";
                    case MapInfoType.DistanceRecord:
                        // With no recording track or no statistics yet, the field has no unit.
                        if (App.TrackingManager.RecordTrack == null || App.TrackingManager.RecordTrack.Statistics == null)
                            return string.Empty;
                        return CoordFormat.UnitText(App.TrackingManager.RecordTrack.Statistics.LengthGround, App.MapOptions.MeasurementsEnglish, false).Split(' ')[1];
                    case MapInfoType.RecordTime:
                    case MapInfoType.RecordInMoveTime:
                        return String.Empty;
                    default:
                        return String.Empty;
                }
            }
            catch
            {
                // Failures from any case above end here, so callers never see an exception from
                // this method.
                return String.Empty;
            }
        }

        /// <summary>
        /// Builds the value text for one field; with_unit false keeps only the text before the
        /// first space. DistanceToTarget without a target or active navigation breaks out of the
        /// switch and ends at the "---" return.
        /// </summary>
        public static string UpdateInfoText(MapInfoType type, MapView view, bool with_unit = true)
        {
            switch (type)
            {
                case MapInfoType.None:
                    return string.Empty;
                case MapInfoType.Latitude:
                    // Uses the map's world center, not the GPS position, and expects a
                    // comma-separated pair. In UTM mode element 1 fills the slot captioned "UTM
                    // Northing" and element 0 the "UTM Easting" one.
                    string text = App.CoordFormat.GetConverted(view.MapWorldCenterPosition);
                    var texts = text.Split(',');
                    return texts[App.MapOptions.CoordinatesFormat == CoordFormatType.UTM ? 1 : 0];
                case MapInfoType.Longitude:
                    text = App.CoordFormat.GetConverted(view.MapWorldCenterPosition);
                    texts = text.Split(',');
                    return texts[App.MapOptions.CoordinatesFormat == CoordFormatType.UTM ? 0 : 1];
                case MapInfoType.Time:
                    // Local time as a zero-padded 24-hour clock, for example 9:05 gives "09:05";
                    // DateTime.Now is read once for the hour and once for the minute.
                    return string.Format("{0:00}:{1:00}", System.DateTime.Now.Hour, System.DateTime.Now.Minute);
                case MapInfoType.GPSAccuracy:
                    string caption = CoordFormat.UnitText(view.GPSAccuracy, App.MapOptions.MeasurementsEnglish, false);
                    // With with_unit false only the numeric token is returned, so the unit can be
                    // shown separately from GetUnitText.
                    if (!with_unit)
                        return caption.Split(' ')[0];
                    else
                        return caption;
                case MapInfoType.GPSAccuracyVertical:
                    caption = CoordFormat.UnitText(view.GPSAccuracyVertical, App.MapOptions.MeasurementsEnglish, false);
                    if (!with_unit)
                        return caption.Split(' ')[0];
                    else
                        return caption;
                case MapInfoType.Height:
                    caption = CoordFormat.UnitText(view.GPSHeight, App.MapOptions.MeasurementsEnglish, false);
                    if (!with_unit)
                        return caption.Split(' ')[0];
                    else
                        return caption;
                case MapInfoType.ObserverDirection:
                    // The course is rounded to three digits behind three spaces, for example 7.4
                    // gives "   007".
                    return string.Format("   {0:000}", view.GPSCourse);
                case MapInfoType.Speed:
                    // GPSSpeedAvg is multiplied by the m/s-to-mph or m/s-to-km/h factor, so 10 m/s
                    // shows as "22.4 mph" or "36.0 km/h".
                    if (App.MapOptions.MeasurementsEnglish)
                        caption = string.Format("{0:0.0} mph", view.GPSSpeedAvg * 2.236936292);
                    else
                        caption = string.Format("{0:0.0} km/h", view.GPSSpeedAvg * 3.6);
                    if (!with_unit)
                        return caption.Split(' ')[0];
                    else
                        return caption;
                case MapInfoType.TimeOfArrival:
                    // Only an arrival time still in the future is shown; otherwise the placeholder
                    // "--:--" appears.
                    if (App.MapProjection.View.EstimatedTimeArrival > System.DateTime.Now)
                        return string.Format("{0:00}:{1:00}", App.MapProjection.View.EstimatedTimeArrival.Hour, App.MapProjection.View.EstimatedTimeArrival.Minute);
                    else
                        return "--:--";
                case MapInfoType.TimeToTarget:
                    // Only the Hours and Minutes components of the remaining span are used, so 1
                    // day 2 h 5 min shows as "02:05".
                    if (App.MapProjection.View.EstimatedTimeArrival > System.DateTime.Now)
                        return string.Format("{0:00}:{1:00}", (App.MapProjection.View.EstimatedTimeArrival.Subtract(System.DateTime.Now).Hours), App.MapProjection.View.EstimatedTimeArrival.Subtract(System.DateTime.Now).Minutes);
                    else
                        return "--:--";
                // Target waypoint first, then active track navigation with its DistanceToEnd; if
                // neither applies, the break leads to "---".
                case MapInfoType.DistanceToTarget:
                    if (App.MapProjection.View.TargetWayPoint != null)
                    {
                        double distance = App.MapProjection.View.TargetWayPoint.Distance(App.MapProjection.View.ObserverPosition, App.MapProjection.View.GPSHeight, App.MapOptions.FlatDistance);
                        caption = CoordFormat.UnitText(distance, App.MapOptions.MeasurementsEnglish, false);
                        if (!with_unit)
                            return caption.Split(' ')[0];
                        else
                            return caption;
                    }
                    else if (App.TrackNavigation.ActiveTrack != null && App.TrackNavigation.Statistics != null && App.TrackNavigation.State == NavigationState.Active)
                    {
                        caption = CoordFormat.UnitText(App.TrackNavigation.Statistics.DistanceToEnd, App.MapOptions.MeasurementsEnglish, false);
                        if (!with_unit)
                            return caption.Split(' ')[0];
                        else
                            return caption;
                    }
                    else
                        break;
                case MapInfoType.GPSDegree:
                    return string.Format("   {0:000}", view.GPSCourse);
                case MapInfoType.GPSDirection:
                    // The course is turned into a text direction by
                    // CoordUtil.DegreeToDirectionText, indented like the degree fields.
                    return string.Format("   {0}", CoordUtil.DegreeToDirectionText(view.GPSCourse));
                case MapInfoType.CompassDegree:
                    // Same three-digit format as GPSDegree, but from the compass rotation instead
                    // of the GPS course.
                    return string.Format("   {0:000}", view.CompassRotation);
                case MapInfoType.CompassDirection:
                    return string.Format("   {0}", CoordUtil.DegreeToDirectionText(view.CompassRotation));
                case MapInfoType.TripTime:
                    // Elapsed trip seconds formatted by UnitFormat.GetTimeTextHMS.
                    return UnitFormat.GetTimeTextHMS(App.MapProjection.View.TripCounterSeconds, false);
                case MapInfoType.DistanceTrip:
                    // Trip distance comes from the global map view, not the view parameter.
                    caption = CoordFormat.UnitText(App.MapProjection.View.TripCounter, App.MapOptions.MeasurementsEnglish, false);
                    if (!with_unit)
                        return caption.Split(' ')[0];
                    else
                        return caption;
                // Pace is minutes per mile or kilometre, 60 divided by speed per hour; zero or
                // negative speed gives a placeholder and avoids dividing by zero.
                case MapInfoType.Pace:
                    if (App.MapOptions.MeasurementsEnglish)
                        if (App.MapProjection.View.GPSSpeedAvg > 0.0)
                        {
                            // Example for the metric branch below: 3 m/s is 10.8 km/h, 60 / 10.8 =
                            // 5.555 minutes, the floor is 5 and 0.555 * 60 = 33.3 is floored to
                            // 33, giving "5:33 min/km".
                            double dd = 1.0 / (((App.MapProjection.View.GPSSpeedAvg * 2.236936292) / 60));
                            // The whole minutes; the fraction is converted to seconds on the next
                            // line and floored when formatted.
                            double ddd = System.Math.Floor(dd);
                            double m = (dd - ddd) * 60;
                            caption = string.Format("{0:0}:{1:00} min/mi", (int)ddd, (int)System.Math.Floor(m));
                        }
                        else
                            caption = "--- min/mi";
                    else
                        if (App.MapProjection.View.GPSSpeedAvg > 0.0)
                        {
                            double dd = 1.0 / (((App.MapProjection.View.GPSSpeedAvg * 3.6) / 60));
                            double ddd = System.Math.Floor(dd);
                            double m = (dd - ddd) * 60;
                            caption = string.Format("{0:0}:{1:00} min/km", (int)ddd, (int)System.Math.Floor(m));
                        }
                        else
                            caption = "--- min/km";
                    // Without the unit the pace becomes "5:33", and the placeholder becomes "---".
                    if (!with_unit)
                        return caption.Split(' ')[0];
                    else
                        return caption;
                case MapInfoType.SpeedMax:
                    // Maximum speed comes from the global map view and uses the same conversion
                    // factors as Speed.
                    if (App.MapOptions.MeasurementsEnglish)
                        caption = string.Format("{0:0.0} mph", App.MapProjection.View.SpeedMax * 2.236936292);
                    else
                        caption = string.Format("{0:0.0} km/h", App.MapProjection.View.SpeedMax * 3.6);
                    if (!with_unit)
                        return caption.Split(' ')[0];
                    else
                        return caption;
                // Shows the distance to the next maneuver, indented by three spaces, only when a
                // track is loaded, navigation is active and statistics exist; otherwise "   ---".
                case MapInfoType.NavigationInstruction:
                    if (App.TrackNavigation.ActiveTrack != null)
                    {
                        if (App.TrackNavigation.State == NavigationState.Active && App.TrackNavigation.Statistics != null)
                        {
                            caption = CoordFormat.UnitText(App.TrackNavigation.Statistics.DistanceToNextManeuver, App.MapOptions.MeasurementsEnglish, false);
                            caption = string.Format("   {0}", with_unit ? caption : caption.Split(' ')[0]);
                            return caption;
                        }
                        else
                            return "   ---";
                    }
                    else
                        return "   ---";
                case MapInfoType.CrossTrackError:
                    // Needs statistics on both the active track and the navigation, but unlike the
                    // other navigation fields it does not require the Active state.
                    if (App.TrackNavigation.ActiveTrack != null && App.TrackNavigation.ActiveTrack.Statistics != null && App.TrackNavigation.Statistics != null)
                    {
                        caption = CoordFormat.UnitText(App.TrackNavigation.Statistics.DistanceFromTrack, App.MapOptions.MeasurementsEnglish, false);
                        caption = string.Format("{0}", with_unit ? caption : caption.Split(' ')[0]);
                        return caption;
                    }
                    else
                        return "---";
                case MapInfoType.DistanceRecord:
                    {
                        // Without a recording track or its statistics the field stays empty rather
                        // than showing "---".
                        if (App.TrackingManager.RecordTrack == null || App.TrackingManager.RecordTrack.Statistics == null)
                            return string.Empty;
                        caption = CoordFormat.UnitText(App.TrackingManager.RecordTrack.Statistics.LengthGround, App.MapOptions.MeasurementsEnglish, false);
                        if (!with_unit)
                            return caption.Split(' ')[0];
                        else
                            return caption;
                    }
                case MapInfoType.RecordTime:
                    {
                        if (App.TrackingManager.RecordTrack == null || App.TrackingManager.RecordTrack.Statistics == null)
                            return string.Empty;
                        // Total duration of the recording, formatted like the trip time.
                        return UnitFormat.GetTimeTextHMS(App.TrackingManager.RecordTrack.Statistics.Duration, false);
                    }
                case MapInfoType.RecordInMoveTime:
                    {
                        if (App.TrackingManager.RecordTrack == null || App.TrackingManager.RecordTrack.Statistics == null)
                            return string.Empty;
                        // Only the time spent in motion, from the recording track's statistics.
                        return UnitFormat.GetTimeTextHMS(App.TrackingManager.RecordTrack.Statistics.DurationInMotion, false);
                    }

            }
            // Reached by the DistanceToTarget break and by any type without a case.
            return "---";
        }

        /// <summary>
        /// Returns pack-style resource paths in the MyTrax assembly: the compass needle for all
        /// direction and degree fields, an arrow for navigation instructions, and an empty string
        /// meaning no icon.
        /// </summary>
        public static string GetIconUri(MapInfoType type)
        {
            switch (type)
            {
                case MapInfoType.ObserverDirection:
                case MapInfoType.CompassDegree:
                case MapInfoType.CompassDirection:
                case MapInfoType.GPSDegree:
                case MapInfoType.GPSDirection:
                    return "/MyTrax;component/Images/icon_kompass_nadel.png";
                case MapInfoType.NavigationInstruction:
                    return "/MyTrax;component/Images/pfeil_blau100.png";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Direction icons are turned by 360 minus the angle, so a course of 90 rotates the needle
        /// to 270. The navigation arrow turns by TurnType times 45, so TurnType 2 gives 90. Without
        /// an active navigation with a next maneuver, or for other types, the rotation is 0.
        /// </summary>
        public static double IconRotation(MapInfoType type, MapView view)
        {
            switch (type)
            {
                case MapInfoType.CompassDegree:
                case MapInfoType.CompassDirection:
                    return 360 - view.CompassRotation;
                case MapInfoType.ObserverDirection:
                case MapInfoType.GPSDegree:
                case MapInfoType.GPSDirection:
                    return 360 - view.GPSCourse;
                case MapInfoType.NavigationInstruction:
                    if (App.TrackNavigation.ActiveTrack != null && App.TrackNavigation.Statistics != null && App.TrackNavigation.State == NavigationState.Active && 
                        App.TrackNavigation.Statistics.NextPointWithManeuver != null && App.TrackNavigation.Statistics.NextPointWithManeuver.Maneuver != null)
                    {
                        // Each TurnType step is a 45 degree turn of the arrow.
                        return App.TrackNavigation.Statistics.NextPointWithManeuver.Maneuver.TurnType * 45;
                    }
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The navigation arrow is dimmed to 0.5 whenever there is no active navigation with a next
        /// maneuver; every other type stays fully opaque.
        /// </summary>
        public static double IconOpacity(MapInfoType type, MapView view)
        {
            switch (type)
            {
                case MapInfoType.NavigationInstruction:
                    if (App.TrackNavigation.ActiveTrack != null && App.TrackNavigation.Statistics != null && App.TrackNavigation.State == NavigationState.Active &&
                        App.TrackNavigation.Statistics.NextPointWithManeuver != null && App.TrackNavigation.Statistics.NextPointWithManeuver.Maneuver != null)
                    {
                        return 1.0;
                    }
                    return 0.5;
                default:
                    return 1.0;
            }
        }

        #endregion

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the event is null and nothing is raised; the name passed must match
        /// the property name exactly for bindings to refresh.
        /// </summary>
        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion

        /// <summary>
        /// The backing fields start as empty strings so bound status text is never null before the
        /// first assignment; being protected, derived classes can set them without raising a
        /// notification.
        /// </summary>
        protected string mStatusDistance = string.Empty;
        protected string mStatusGPSAccuracy = string.Empty;
    }
}
