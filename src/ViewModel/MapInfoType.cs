/*
 * Twenty-five map info kinds numbered 0 to 24; None, value 0, is the default.
 */
namespace MyTrax.ViewModel
{
    public enum MapInfoType
    {
        None, Latitude, Longitude, Height, Speed, GPSAccuracy, DistanceTrip, DistanceRecord, DistanceToTarget, TimeToTarget, TimeOfArrival,
        /// <summary>
        /// Numbering continues across lines: Time is 11, right after TimeOfArrival at 10.
        /// </summary>
        Time, ObserverDirection, GPSAccuracyVertical, CompassDegree, CompassDirection, GPSDegree, GPSDirection, SpeedMax, Pace, TripTime, RecordTime, RecordInMoveTime,
        NavigationInstruction, CrossTrackError
    }
}
