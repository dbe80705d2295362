/*
 * Describes a downloadable road tile source whose URL pattern may carry hints after a colon inside
 * its placeholders. On the first GetUrl call, Optimize strips those hints from UrlPattern, reading
 * from them the first server character and whether Y is inverted. It then sets isOptimized so that
 * later calls reuse the cleaned pattern. GetUrl fills either named tokens ({x}, {y}, {z}, {t},
 * {s}) or numbered slots, rotating the server character by loader number.
 */
using System;
using System.Device.Location;
using System.Linq;

namespace MyTrax.Model.MapPresentation
{
    public class MapSourceOSM : MapSource
    {
        protected bool IsYInverted = false;
        protected Char FirstServerChar = 'a';
        /// <summary>
        /// Once true, hints are no longer parsed, so a UrlPattern assigned after the first GetUrl
        /// is used as it stands.
        /// </summary>
        protected bool isOptimized = false;

        public MapSourceOSM()
        {
            UrlPattern = @"http://otile{0:1}.mqcdn.com/tiles/1.0.0/map/{1}/{2}/{3}.jpg";
            FileExtension = "jpg";

            Folder = "mapquest";

            MaxZoom = 18;

            Type = MapSourceType.Road;
            Name = "MapQuest Open";
            Copyright = "© MapQuest (mapquest.com)";
            Key = "mapquest";

            Names.Add("en", this.Name);
            Names.Add("de", this.Name);
            Owner = "";

            ServerCount = 3;

            ParaType = "osm";
            IconFile = "icon_map_quest.png";
            SpecialName = "MapQuest Open";
            FirstServerChar = 'a';
            IsYInverted = false;
            isOptimized = false;

            IsDownloadable = true;
            DownloadLimit = 10000;
            DownloadMaxZoom = 18;
            DownloadMaxThreads = 2;
        }

        public override string GetUrl(Map map, int loader_number = 0)
        {
            if (!isOptimized)
                Optimize();

            if (UrlPattern.Contains("{x}"))
                return (GetUrlByToken(map, loader_number));

            // Counts rows from the bottom when inverted: zoom 3, Y=2 gives 8 - 2 - 1 = 5.
            long arg1 = IsYInverted ? (int)Math.Pow(2, map.Zoom) - map.Y - 1 : map.Y;

            // Without a server slot the numbered slots are zoom, X, Y.
            if (ServerCount < 2)
            {
                return (String.Format(UrlPattern, map.Zoom, map.X, arg1));
            }

            if (FirstServerChar == 'n')
                return (String.Format(UrlPattern, string.Empty, map.Zoom, map.X, arg1));
            // The default pattern's hint makes the first server character '1', so loader 4 gives
            // '1' + 4 % 3 = '2'.
            return (String.Format(UrlPattern, Convert.ToChar((int)FirstServerChar + (loader_number % ServerCount)), map.Zoom, map.X, arg1));
        }

        protected string GetUrlByToken(Map map, int loader_number)
        {
            long arg1 = IsYInverted ? (int)Math.Pow(2, map.Zoom) - map.Y - 1 : map.Y;
            string url = UrlPattern.Replace("{x}", map.X.ToString());
            url = url.Replace("{y}", arg1.ToString());
            url = url.Replace("{z}", map.Zoom.ToString());
            url = url.Replace("{t}", Ticket);
            url = url.Replace("{s}", (FirstServerChar == 'n') ? string.Empty :
                            Convert.ToChar((int)FirstServerChar + (loader_number % ServerCount)).ToString());

            url = url.Replace("$", string.Empty);

            return (url);
        }

        /// <summary>
        /// Optimize URL
        /// </summary>
        public void Optimize()
        {
            // Splitting on both braces leaves placeholder contents at odd indices: "a{0:1}b{1}"
            // gives "a", "0:1", "b", "1", "". Index 1 is the first placeholder, 5 the third and 7
            // the fourth, which matches where Y sits without and with a server slot.
            string[] full_split = UrlPattern.Split(new char[] { '{', '}' });
            string optzd = string.Empty;

            for (int i = 0; i < full_split.Length; ++i)
            {
                if (i % 2 == 1)
                {
                    optzd += "{";

                    if (full_split[i].Contains(":"))
                    {
                        string[] step_1 = full_split[i].Split(new char[] { ':' });

                        //number 1 is letter or whatever for server
                        if ((ServerCount > 1) && (i == 1))
                            FirstServerChar = step_1[1][0];
                        else if (((ServerCount > 1) && (i == 7)) || ((ServerCount == 1) && (i == 5)))
                            if (step_1[1].Equals("i"))
                                IsYInverted = true;

                        optzd += step_1[0];
                    }
                    else
                    {
                        optzd += full_split[i];
                    }

                    optzd += "}";
                }
                else
                {
                    optzd += full_split[i];
                }
            }

            UrlPattern = optzd;

            isOptimized = true;
        }
    }
}
