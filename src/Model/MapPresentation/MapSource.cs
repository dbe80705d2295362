using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Device.Location;

#if WINDOWS_PHONE
using System.Windows;
using System.Windows.Controls;
using Microsoft.Live;
#endif


namespace MyTrax.Model.MapPresentation
{
// settings of one map source
    public class MapSource : INotifyPropertyChanged
    {
        #region Properties

        public string UrlPattern {get;set;} // Url to load maps
        public string FileExtension { get; set; }
        public int AvgFileSizeKB { get; set; } // for size estimation
        public int MaxZoom { get; set; }
        public MapSourceType Type { get; set; }
        public bool IsDownloadable {get;set;}
        public string Description { get; set; }
        public string CopyrightLong { get; set; }
        public string CopyrightURL { get; set; }
        public string Coverage { get; set; }
        public long DownloadLimit { get; set; }
        public int DownloadMaxZoom { get; set; }
        public int DownloadMaxThreads { get; set; }
        public string UserAgent {get;set;} // for the browser header
        public string UserAgentDownload { get; set; } // special one for downloader
        public string PingUsage { get; set; }
        public string PingDownload { get; set; }
        public string Key { get; set; }
        public string ParaType { get; set; }
        public int ServerCount { get; set; }
        public string Name { get; set; }
        public string Folder { get; set; }
        public string Owner { get; set; }
        public string Copyright { get; set; }
        public int PixelWidth { get; set; }
        public int PixelHeight { get; set; }
        public bool IsOverlay {get;set;}
        public string Regional { get; set; }
        public string Ticket { get; set; }

        public int MinZoom { get; set; }
        public string ThemeCode { get; set; }
        public string ThemeFolder { get; set; }

        public Dictionary<string,string> Names {get;set;}  // multi language
        public string IconFile {get;set;}
        public string SpecialName {get;set;}

        public bool mIsSelected {get;set;} // to show which map is currently selected, backing field
        #endregion

        #region Constructors and notifiers
        public MapSource()
        {
            UrlPattern = string.Empty;
            FileExtension = string.Empty;
            AvgFileSizeKB = 20;
            ServerCount = 1;
            MaxZoom = 15;
            MinZoom = 3;
            Type = MapSourceType.Road;
            Key = string.Empty;
            Name = string.Empty;
            Folder = "unspecified";
            Copyright = string.Empty;
            CopyrightURL = string.Empty;
            CopyrightLong = string.Empty;
            Description = string.Empty;
            DownloadLimit = 1000;
            DownloadMaxZoom = 15;
            DownloadMaxThreads = 2;
            Owner = string.Empty;
            PixelWidth = 256;
            PixelHeight = 256;
            Names = new Dictionary<string,string>();
            IconFile = string.Empty;
            SpecialName = string.Empty;
            IsSelected = false;
            IsDownloadable = false;
            UserAgent = string.Empty;
            UserAgentDownload = string.Empty;
            PingUsage = string.Empty;
            PingDownload = string.Empty;
            IsOverlay = false;
            Regional = "World";
            Coverage = "World";
            Ticket = string.Empty;
            ThemeCode = string.Empty;
            ThemeFolder = string.Empty;
        }

        // when this map source is shown in the list of available map sources
        public string Background
        {
            get
            {
                if (!IsSelected)
                    return ColorSettings.ListItemBackground;
                
                return ColorSettings.ListItemBackgroundActive;
            }
        }
        #endregion

        #region Notifiers
        public bool IsSelected
        {
            get { return mIsSelected; }
            set 
            { 
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    NotifyPropertyChanged("Background");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Virtual and concrete methods

        // derived sources may override to build server specific urls
        public virtual string GetUrl(Map map)
        {
            return UrlPattern + "\\" + map.ToString();
        }

        public virtual string GetUrl(Map map, int loader_number)
        {
            return GetUrl(map);
        }

        public string DownloadIcon
        {
            get {
                if (!IsDownloadable)
                    return "/MyTrax;component/Images/icon_download_no.png";
                else return ""; }
        }

        public string DownloadLimitDescription
        {
            get { 
                if (!IsDownloadable) 
                    return "no";
                return string.Format("yes, {0:0,0} tiles/day\r\nMax zoom {1}, download {2} tile(s) at once", DownloadLimit, DownloadMaxZoom, DownloadMaxThreads); 
            }
        }

        public void SendNotifies()
        {
            NotifyPropertyChanged("IsSelected");
            NotifyPropertyChanged("Background");
            NotifyPropertyChanged("Name");
            NotifyPropertyChanged("UrlPattern");
            NotifyPropertyChanged("SpecialName");
        }

        void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion
    }
}
