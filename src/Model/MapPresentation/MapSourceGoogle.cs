/*
 * Configures a road tile source whose URL takes X, Y and Zoom plus a server number from 0 to 1.
 */
using System;

namespace MyTrax.Model.MapPresentation
{
    public class MapSourceGoogle : MapSource
    {
        public MapSourceGoogle()
        {
            this.UrlPattern = @"http://mt{3}.google.com/vt/lyrs=m&x={0}&y={1}&z={2}";
            this.FileExtension = "png";
            this.AvgFileSizeKB = 30;

            this.Folder = "googleroad";

            this.MaxZoom = 19;

            this.Type = MapSourceType.Road;
            this.Name = "Google Road";

            this.Copyright = "Map Copyright Google (google.com)";
        }

        public override string GetUrl(Map map)
        {
            return (String.Format(UrlPattern, map.X, map.Y, map.Zoom, GetServerNum(map.X, map.Y, 2)));
        }

        /// <summary>
        /// With max 2 and non-negative coordinates this keeps only the parity of X: X=5, Y=7 gives
        /// 19 % 2 = 1.
        /// </summary>
        protected long GetServerNum(long X, long Y, long max)
        {
            return (X + (2 * Y)) % max;
        }
    }
}
