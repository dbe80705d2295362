/*
 * Holds the sunrise and sunset time for one date and position, computed once by SunTimes at
 * construction.
 */
using System;

namespace MyTrax.Model
{
    public class Sun
    {
        public DateTime Sunrise;
        public DateTime Sunset;

        public Sun(double Latitude, double Longtitude, int year, int month, int day)
        {
            Sunrise = new DateTime();
            Sunset = new DateTime();
            bool bIsSunriseValid = false;
            bool bIsSunsetValid = false;
            // The validity flags filled in here are not kept, so callers see only the two DateTime
            // values. An impossible year, month or day throws from the DateTime constructor.
            SunTimes.Instance.CalculateSunRiseSetTimes(Latitude, Longtitude, new DateTime(year, month, day),
                ref Sunrise, ref Sunset, ref bIsSunriseValid, ref bIsSunsetValid);
        }
    }
}
