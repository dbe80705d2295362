/*
 * Provides a satellite tile source with fixed settings and its own way of turning tile coordinates
 * into a request URL.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;

namespace MyTrax.Model.MapPresentation
{
    public class MapSourceYahoo : MapSource
    {
        public MapSourceYahoo()
            : base()
        {
            UrlPattern = "http://maps3.yimg.com/ae/ximg?v=1.9&t=a&s=256&.intl=en&x={0}&y={1}&z={2}&r=1";
            FileExtension = "jpg";
            MaxZoom = 17;
            Type = MapSourceType.Satellite;
            Name = "Yahoo Satellite";
            Copyright = "Yahoo (yahoo.com)";
        }

        public override string GetUrl(Map map)
        {
            // The URL flips the tile row to 2^(Zoom-1) - 1 - Y and raises the zoom by one. For
            // example, Zoom 3, X 5, Y 1 gives x=5, y=4-1-1=2 and z=4.
            return string.Format(UrlPattern, map.X, ((1 << map.Zoom) >> 1) - 1 - map.Y, map.Zoom + 1, GetServerNum(map.X, map.Y, 2) + 1);
        }

        protected long GetServerNum(long X, long Y, long max)
        {
            return (X + 2 * Y) % max;
        }

    }
}
