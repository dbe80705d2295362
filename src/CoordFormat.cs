/*
 * Converts between numeric positions and text. GetConverted either projects the point to UTM with
 * ToUTM and appends the band from UtmBand, or formats latitude and longitude separately through
 * Format in the style picked by Type. Parse, and GetConvertedAsPoint together with FromUTM, read
 * text back. Coordinates are formatted and parsed in the invariant culture, while the static unit
 * helpers use UnitFormat.CultureInfo.
 */
using System;
using System.Globalization;
using MyTrax.Model;

namespace MyTrax
{
    /// <summary>
    /// Formats positions in the chosen CoordFormatType and reads them back; formats distances in
    /// metrical or imperial units.
    /// </summary>
    public class CoordFormat
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        /// <summary>
        /// WGS84 semi-major axis in metres and its flattening, used by both projection directions.
        /// </summary>
        private const double WgsA = 6378137.0;
        private const double WgsF = 1 / 298.257223563;
        private const double UtmK0 = 0.9996;
        private const string UtmBands = "CDEFGHJKLMNPQRSTUVWX";

        public CoordFormatType Type { get; set; }

        public string GetConverted(PointD p)
        {
            if (Type == CoordFormatType.UTM)
            {
                UTMxy utm = ToUTM(p);
                // Example: 48.1° N, 9.0° E gives zone 32, band U and an easting of exactly 500000,
                // because 9° is the zone's central meridian; both numbers are rounded to whole
                // metres.
                return string.Format(Invariant, "{0}{1} {2:0}, {3:0}", utm.Zone, UtmBand(p.Latitude), utm.X, utm.Y);
            }
            return GetLatitude(p) + ", " + GetLongitude(p);
        }

        public string GetLatitude(PointD p)
        {
            // The sign becomes the hemisphere letter and Format gets only the absolute value, so
            // -33.5 prints with S.
            return Format(p.Latitude, p.Latitude < 0 ? "S" : "N", 2);
        }

        public string GetLongitude(PointD p)
        {
            // Three-digit degrees, so 8.5° E prints as 008 in the minute and second styles.
            return Format(p.Longitude, p.Longitude < 0 ? "W" : "E", 3);
        }

        /// <summary>
        /// Same parser for both axes; the sign comes from a hemisphere letter or a minus in the
        /// text, not from which method is called.
        /// </summary>
        public double GetLatitude(string text)
        {
            return Parse(text);
        }

        public double GetLongitude(string text)
        {
            return Parse(text);
        }

        /// <summary>Reads a UTM position such as "32U 691234 5336789".</summary>
        public PointD GetConvertedAsPoint(string text)
        {
            // Expects zone with band, easting and northing separated by spaces; fewer than three
            // parts or non-numeric text throws.
            string[] part = text.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string zone = part[0].TrimEnd(UtmBands.ToCharArray());
            // A band letter below N marks the south, so FromUTM takes off the false northing;
            // without a letter the position is read as northern.
            bool south = part[0].Length > zone.Length && char.ToUpper(part[0][part[0].Length - 1]) < 'N';
            UTMxy utm = new UTMxy
            {
                Zone = int.Parse(zone, Invariant),
                X = double.Parse(part[1], Invariant),
                Y = double.Parse(part[2], Invariant)
            };
            UTMLatLon ll = FromUTM(utm, south);
            return new PointD(ll.Lon, ll.Lat);
        }

        private string Format(double value, string hemisphere, int digits)
        {
            double v = Math.Abs(value);
            // Whole degrees zero-padded to the given number of digits; the fraction carries on as
            // minutes.
            string deg = ((int)v).ToString(new string('0', digits), Invariant);
            double minutes = (v - (int)v) * 60.0;
            switch (Type)
            {
                case CoordFormatType.Degree:
                    return string.Format(Invariant, "{0} {1:0.000000}°", hemisphere, v);
                case CoordFormatType.DMS:
                    // Example: 48.5125 gives 30.75 minutes, printed as 30 minutes and 45.0
                    // seconds.
                    double seconds = Math.Round((minutes - (int)minutes) * 60.0, 1);
                    return string.Format(Invariant, "{0} {1}°{2:00}'{3:00.0}\"", hemisphere, deg, (int)minutes, seconds);
                default:
                    return string.Format(Invariant, "{0} {1}°{2:00.000}'", hemisphere, deg, Math.Round(minutes, 3));
            }
        }

        /// <summary>Reads degrees with optional minutes and seconds and an optional N/S/E/W or sign.</summary>
        private static double Parse(string text)
        {
            string t = text.Trim().ToUpperInvariant();
            // Any S, W or minus anywhere in the text makes the result negative.
            double sign = t.IndexOfAny(new[] { 'S', 'W', '-' }) >= 0 ? -1 : 1;
            // Hemisphere letters, signs and spaces are stripped from both ends, and the rest is
            // split at degree, minute and second marks.
            string[] parts = t.Trim('N', 'S', 'E', 'W', '-', '+', ' ').Split(new[] { '°', '\'', '"', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double value = 0, unit = 1;
            foreach (string part in parts)
            {
                // Each part counts 60 times less than the one before: "48 30.5" gives 48 + 30.5/60
                // = 48.5083; a comma decimal separator is accepted too.
                value += double.Parse(part.Replace(',', '.'), Invariant) / unit;
                unit *= 60;
            }
            return sign * value;
        }

        private static char UtmBand(double lat)
        {
            // Clamped so latitudes beyond ±80 still map to C or X; example: 48° gives floor(128/8)
            // = 16, the letter U.
            return UtmBands[Math.Max(0, Math.Min(UtmBands.Length - 1, (int)Math.Floor((lat + 80) / 8)))];
        }

        /// <summary>Transverse Mercator (Krüger series) on WGS84.</summary>
        private static UTMxy ToUTM(PointD p)
        {
            // Six-degree zones counted from 180° W: longitude 9 gives floor(189/6) + 1 = 32.
            int zone = (int)Math.Floor((p.Longitude + 180) / 6) + 1;
            // Third flattening n and the rectifying radius a used by the series.
            double n = WgsF / (2 - WgsF), a = WgsA / (1 + n) * (1 + n * n / 4 + n * n * n * n / 64);
            double[] alpha = { n / 2 - 2 * n * n / 3 + 5 * n * n * n / 16, 13 * n * n / 48 - 3 * n * n * n / 5, 61 * n * n * n / 240 };
            // dlon is measured from the zone's central meridian at zone*6 - 183 degrees, which is
            // 9° for zone 32.
            double lat = p.Latitude * Math.PI / 180, dlon = (p.Longitude - (zone * 6 - 183)) * Math.PI / 180;
            double e = Math.Sqrt(WgsF * (2 - WgsF));
            double t = Math.Sinh(Atanh(Math.Sin(lat)) - e * Atanh(e * Math.Sin(lat)));
            double xi = Math.Atan2(t, Math.Cos(dlon)), eta = Atanh(Math.Sin(dlon) / Math.Sqrt(1 + t * t));
            double x = eta, y = xi;
            for (int j = 1; j <= 3; j++)
            {
                x += alpha[j - 1] * Math.Cos(2 * j * xi) * Math.Sinh(2 * j * eta);
                y += alpha[j - 1] * Math.Sin(2 * j * xi) * Math.Cosh(2 * j * eta);
            }
            // The false easting of 500000 keeps eastings positive, and southern points get
            // 10000000 added to the northing.
            return new UTMxy { Zone = zone, X = 500000 + UtmK0 * a * x, Y = UtmK0 * a * y + (p.Latitude < 0 ? 10000000 : 0) };
        }

        private static UTMLatLon FromUTM(UTMxy utm, bool south)
        {
            double n = WgsF / (2 - WgsF), a = WgsA / (1 + n) * (1 + n * n / 4 + n * n * n * n / 64);
            double[] beta = { n / 2 - 2 * n * n / 3 + 37 * n * n * n / 96, n * n / 48 + n * n * n / 15, 17 * n * n * n / 480 };
            double[] delta = { 2 * n - 2 * n * n / 3 - 2 * n * n * n, 7 * n * n / 3 - 8 * n * n * n / 5, 56 * n * n * n / 15 };
            double xi = (utm.Y - (south ? 10000000 : 0)) / (UtmK0 * a), eta = (utm.X - 500000) / (UtmK0 * a);
            double xi1 = xi, eta1 = eta;
            for (int j = 1; j <= 3; j++)
            {
                xi1 -= beta[j - 1] * Math.Sin(2 * j * xi) * Math.Cosh(2 * j * eta);
                eta1 -= beta[j - 1] * Math.Cos(2 * j * xi) * Math.Sinh(2 * j * eta);
            }
            // chi is the conformal latitude, which the delta series turns into geodetic latitude.
            double chi = Math.Asin(Math.Sin(xi1) / Math.Cosh(eta1)), lat = chi;
            for (int j = 1; j <= 3; j++)
            {
                lat += delta[j - 1] * Math.Sin(2 * j * chi);
            }
            return new UTMLatLon
            {
                Lat = lat * 180 / Math.PI,
                Lon = utm.Zone * 6 - 183 + Math.Atan2(Math.Sinh(eta1), Math.Cos(xi1)) * 180 / Math.PI
            };
        }

        private static double Atanh(double x)
        {
            return 0.5 * Math.Log((1 + x) / (1 - x));
        }

        public static double MeterToFeet(double meters)
        {
            // Feet per metre; MeterToMiles chains this with 5280 feet per mile.
            return meters * 3.2808399;
        }

        public static double FeetToMile(double feet)
        {
            return feet / 5280.0;
        }

        public static double MeterToMiles(double meters)
        {
            return FeetToMile(MeterToFeet(meters));
        }

        /// <summary>A length in the small unit (m, ft), or with unit 0 in the large one (km, mi).</summary>
        public static double GetLengthValue(double meters, bool imperial, double unit)
        {
            if (imperial)
            {
                // Example: 2000 m gives about 1.243 mi with unit 0 and 6561.68 ft otherwise.
                return unit == 0 ? MeterToMiles(meters) : MeterToFeet(meters);
            }
            return unit == 0 ? meters / 1000.0 : meters;
        }

        /// <summary>Distances from one kilometre or mile up in km/mi; heights always in m/ft.</summary>
        public static string UnitText(double meters, bool english, bool height)
        {
            return english ? ImperialUnitText(meters, height) : MetricalUnitText(meters, height);
        }

        public static string MetricalUnitText(double meters, bool only_meters)
        {
            // Example: 999 gives "999 m" and 1500 gives 1.50 km, with the separator set by
            // UnitFormat.CultureInfo; negative values switch at -1000 the same way.
            if (only_meters || Math.Abs(meters) < 1000)
            {
                return string.Format(UnitFormat.CultureInfo, "{0:0} m", meters);
            }
            return string.Format(UnitFormat.CultureInfo, "{0:0.00} km", meters / 1000.0);
        }

        public static string ImperialUnitText(double meters, bool only_feet)
        {
            double feet = MeterToFeet(meters);
            // The switch to miles happens at 5280 feet, about 1609 m.
            if (only_feet || Math.Abs(feet) < 5280)
            {
                return string.Format(UnitFormat.CultureInfo, "{0:0} ft", feet);
            }
            return string.Format(UnitFormat.CultureInfo, "{0:0.00} mi", FeetToMile(feet));
        }
    }
}
