/*
 * Configures a hybrid tile source and builds each tile's request URL by filling a server number
 * and a quadkey into the pattern set in the constructor. GetUrl reads the tile's X, Y and Zoom and
 * passes them to the two helpers below.
 */
using System;
using System.Linq;
using System.Text;

namespace MyTrax.Model.MapPresentation
{
    public class MapSourceBing : MapSource
    {
        public MapSourceBing()
        {
            this.UrlPattern = @"http://ecn.t{0}.tiles.virtualearth.net/tiles/h{1}.jpeg?g=470&mkt=en";
            this.FileExtension = "jpg";
            this.AvgFileSizeKB = 30;

            this.Folder = "binghybrid";

            this.MaxZoom = 17;

            this.Type = MapSourceType.Hybrid;
            this.Name = "Microsoft Bing Hybrid";
            
            this.Copyright = "Map Copyright Microsoft (microsoft.com)";
        }

        public override string GetUrl(Map map)
        {
            return (String.Format(UrlPattern, GetServerNum(map.X, map.Y, 4), GetQuadKey(map.X, map.Y, map.Zoom)));
        }

        /// <summary>
        /// Spreads tiles over servers: X=3, Y=5, max 4 gives (3 + 10) % 4 = 1.
        /// </summary>
        protected long GetServerNum(long X, long Y, long max)
        {
            return (X + (2 * Y)) % max;
        }

        /// <summary>
        /// Takes one bit from X and one from Y per level, high bit first, and writes '0' + xbit +
        /// 2*ybit. Example: X=3, Y=5, zoom 3 gives "213"; zoom 0 gives an empty key.
        /// </summary>
        protected string GetQuadKey(long X, long Y, int zoom)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = zoom; i > 0; i--)
            {
                char digit = '0';
                int mask = 1 << (i - 1);

                if ((X & mask) != 0)
                    digit++;

                if ((Y & mask) != 0)
                {
                    digit++;
                    digit++;
                }
                builder.Append(digit);
            }
            return (builder.ToString());
        }
    }
}
