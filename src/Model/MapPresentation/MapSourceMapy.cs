using System;

namespace MyTrax.Model.MapPresentation
{
    public class MapSourceMapy : MapSource
    {
        public MapSourceMapy()
        {
            this.UrlPattern = @"http://mapserver.mapy.cz/turist/{1}_{2}_{3}";
            this.FileExtension = "gif";
            this.AvgFileSizeKB = 30;

            this.Folder = "mapy";

            this.MaxZoom = 16;

            this.Type = MapSourceType.Road;
            this.Name = "seznam.cz";

            this.Copyright = "Map Copyright seznam.cz";
        }

        public override string GetUrl(Map map)
        {
            // The provider's zoom counts downward: map zoom 14 becomes 3. Y is flipped within the
            // map zoom's range, e.g. 2^14 - 1 - Y.
            int mapyZoom = 17 - map.Zoom;
            int mapyYDec = (int)Math.Pow(2, map.Zoom) - 1 - map.Y;
            int mapyX = map.X;

            // Each coordinate is shifted left by 28 - map zoom and written as at least 7 lowercase
            // hex digits. Example: 5 at map zoom 3 gives 5 << 25 = "a000000".
            string mapyYOct = decToHex(mapyYDec.ToString(), map.Zoom);
            string mapyXOct = decToHex(mapyX.ToString(), map.Zoom);

            return "http://mapserver.mapy.cz/turist_trail/" + mapyZoom.ToString() + "_" + mapyXOct + "_" + mapyYOct;
        }

        public string decToHex(string param, int scale)
        {
            int tmp_str = int.Parse(param) << (28 - scale);
            return string.Format("{0:x7}", tmp_str);
        }
    }
}
