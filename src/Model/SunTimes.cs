using System;

namespace MyTrax.Model
{
    /// <summary>
    /// Sunrise and sunset by the sunrise equation (solar mean anomaly, equation of center, ecliptic
    /// longitude, declination and hour angle, with -0.833 degrees for refraction and the sun's disc).
    /// </summary>
    public class SunTimes
    {
        private static readonly DateTime J2000 = new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc);

        public static readonly SunTimes Instance = new SunTimes();

        /// <summary>
        /// Times are local. A flag is false where the sun does not rise or set that day (polar day
        /// or night); the time is left as it was then.
        /// </summary>
        public bool CalculateSunRiseSetTimes(double lat, double lon, DateTime date, ref DateTime riseTime, ref DateTime setTime,
            ref bool isRiseValid, ref bool isSetValid)
        {
            double rad = Math.PI / 180.0;
            double n = Math.Round((new DateTime(date.Year, date.Month, date.Day, 12, 0, 0, DateTimeKind.Utc) - J2000).TotalDays);
            double j = n - lon / 360.0;
            double m = (357.5291 + 0.98560028 * j) % 360.0;
            double c = 1.9148 * Math.Sin(m * rad) + 0.02 * Math.Sin(2 * m * rad) + 0.0003 * Math.Sin(3 * m * rad);
            double l = (m + c + 180.0 + 102.9372) % 360.0;
            double transit = j + 0.0053 * Math.Sin(m * rad) - 0.0069 * Math.Sin(2 * l * rad);
            double sinDecl = Math.Sin(l * rad) * Math.Sin(23.44 * rad);
            double cosDecl = Math.Cos(Math.Asin(sinDecl));
            double cosHour = (Math.Sin(-0.833 * rad) - Math.Sin(lat * rad) * sinDecl) / (Math.Cos(lat * rad) * cosDecl);
            isRiseValid = isSetValid = cosHour >= -1.0 && cosHour <= 1.0;
            if (!isRiseValid)
            {
                return false;
            }
            double hour = Math.Acos(cosHour) / rad / 360.0;
            riseTime = J2000.AddDays(transit - hour).ToLocalTime();
            setTime = J2000.AddDays(transit + hour).ToLocalTime();
            return true;
        }
    }
}
