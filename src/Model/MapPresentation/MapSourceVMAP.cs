/*
 * Sets up a map source entry for a vector map that is stored on the device. The constructor fills
 * fixed base-class properties: one display name used for both English and German, a file name
 * where web sources have a URL pattern, and downloading switched off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using System.IO.Compression;

namespace MyTrax.Model.MapPresentation
{
    public class MapSourceVMAP : MapSource
    {
        public MapSourceVMAP()
            : base()
        {
            Key = "VMAP";
            IconFile = "/MyTrax;component/Images/icon_map_vmap.png";
            MaxZoom = 18;
            Type = MapSourceType.Road;
            Copyright = "© ";
            Name = "OSM mapsforge";
            Names.Add("en", Name);
            Names.Add("de", Name);

            FileExtension = "jpg";
            Folder = "vmaptiles";
            UrlPattern = "file.vmap";
            IsDownloadable = false;
            ThemeCode = "std";
            ThemeFolder = "std";
        }


    }
}
