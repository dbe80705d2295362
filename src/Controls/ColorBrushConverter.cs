using System;
using System.Globalization;
using System.Windows.Media;

namespace MyTrax
{
    // Colours as hex AARRGGBB (tracks_index.xml, PageColor's query string, where a '#' would start a fragment); Parse also takes "#AARRGGBB".
    public class ColorBrushConverter
    {
        public static Color Parse(string hex)
        {
            uint argb = UInt32.Parse(hex.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        public static string ToHexString(Color color)
        {
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
        }
    }
}
