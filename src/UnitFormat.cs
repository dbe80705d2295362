/*
 * Turns metric quantities (meters, square meters, seconds, km/h) into display strings, choosing
 * metric or imperial output from the shared static Format field. Length and height text is handed
 * to CoordFormat, while area, time and speed are computed here.
 */
using System.Globalization;

namespace MyTrax
{
 public   class UnitFormat
    {
        public static CultureInfo CultureInfo = new CultureInfo("en-us");

        /// <summary>
        /// Shared mutable setting read by the length, height, area and speed formatters, so
        /// changing it affects all later calls to them.
        /// </summary>
        public static UnitFormatEnum Format = UnitFormatEnum.Metrical;

        public static string GetLengthText(double meters)
        {
            return CoordFormat.UnitText(meters, UnitFormat.Format == UnitFormatEnum.Imperial, false);
        }

        public static string GetHeightText(double meters)
        {
            return CoordFormat.UnitText(meters, UnitFormat.Format == UnitFormatEnum.Imperial, true);
        }

        public static string GetSquareText(double square_meters)
        {
            if (Format == UnitFormatEnum.Imperial)
            {
                double square_feets = square_meters*10.7639104;
                double square_acres = square_meters*0.000247105381;
                
                // Acres are used once the area reaches one acre (about 4047 m²); below that it is
                // whole square feet, e.g. 1000 m² gives 10764 ft².
                if (square_acres >= 1)
                {
                    return $"{square_acres:0.00} acres";
                }
                else
                {
                    return $"{square_feets:0} ft²";
                }
            }
            else
            {
                // Areas under 10000 m² stay in whole square meters; larger ones switch to km² with
                // three decimals, e.g. 25000 m² gives 0.025 km².
                if (square_meters < 10000)
                {
                    return $"{square_meters:0} m²";
                }
                else
                {
                    return $"{(square_meters/1000000):0.000} km²";
                }
            }
        }

        public static string GetMetersText(double meters)
        {
            return CoordFormat.MetricalUnitText(meters, true);
        }

        public static string GetFeetsText(double meters)
        {
            return CoordFormat.ImperialUnitText(meters, true);
        }

        public static string GetTimeText(double seconds)
        {
            // Hours and minutes are truncated to whole numbers and the remainder stays as seconds,
            // e.g. 3725 s gives 1 hour, 2 minutes and 5 seconds.
            long hour = (long)(seconds / 60 / 60);
            seconds -= hour * 3600;
            long minute = (long)(seconds / 60);
            seconds -= minute * 60;

            if (hour > 0)
            {
                return $"{hour:0}h {minute:0}m {seconds:0}s";
            }
            else
            {
                return $"{minute:0}m {seconds:0}s";
            }
        }

        public static string GetTimeTextHMS(double seconds, bool force_hour = false)
        {
            long hour = (long)(seconds / 60 / 60);
            seconds -= hour * 3600;
            long minute = (long)(seconds / 60);
            seconds -= minute * 60;

            // force_hour keeps the hour field even when it is zero, e.g. 125 s gives 00:02:05
            // instead of 02:05.
            if (hour > 0 || force_hour)
            {
                return $"{hour:00}:{minute:00}:{(seconds):00}";
            }
            else
            {
                return $"{minute:00}:{(seconds):00}";
            }
        }

        public static string GetSpeedText(double km_h)
        {
            switch (Format)
            {
                case UnitFormatEnum.Metrical:
                {
                        return $"{km_h:0.00} km/h";
                }

                // Any format value other than Metrical falls back to imperial output.
                case UnitFormatEnum.Imperial:
                default:
                {
                    // Treats km/h as meters per hour, converts to feet and then to miles, giving
                    // mi/h.
                    double feets = CoordFormat.MeterToFeet(km_h * 1000);
                    double miles = CoordFormat.FeetToMile(feets);
                    return $"{miles:0.00} mi/h";
                }
            }
        }
    }
}
