/*
 * Configures a local, non-downloadable hybrid map source whose UrlPattern holds a file name, not a
 * web address, and registers one display name under both language keys.
 */
using System;
using System.Device.Location;

namespace MyTrax.Model.MapPresentation
{
    public class MapSourceGEMF : MapSource
    {
        public MapSourceGEMF()
        {
            Key = "GEMF";
            IconFile = "/MyTrax;component/Images/icon_map_gemf.png";

            MaxZoom = 18;

            Type = MapSourceType.Hybrid;
            Copyright = "© ";

            Name = "GEMF local map";

            this.Names.Add("en", this.Name);
            this.Names.Add("de", this.Name);

            this.UrlPattern = "oxfordc.gemf";

            this.IsDownloadable = false;
        }        
    }
}
