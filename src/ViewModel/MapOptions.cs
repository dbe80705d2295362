/*
 * Holds the map, tracking, alert and licensing settings, with every default set in the
 * constructor. Load overlays values read from "map_options.xml" in isolated storage onto those
 * defaults. Save writes the current values back as attributes of one "MapOptions" element. Load
 * and Save must use the same attribute names, and several of those names differ from the property
 * names. ResetOptionsForVersions applies one-time value changes, each gated by a marker file. The
 * Coupon helpers keep a '#'-delimited feature list, and MapInfoTypeList pairs display texts with
 * info panel types.
 */
using System;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using MyTrax.Model;
using MyTrax.Model.Track;
using MyTrax.Model.MapPresentation;

namespace MyTrax.ViewModel
{
    public class MapOptions : INotifyPropertyChanged
    {
        public bool CenterCompass { get; set; }
        public bool ShowViewAngle { get; set; }
        public bool NorthArrow { get; set; }
        public bool ShowLegend { get; set; }
        public bool ShowCrossHairs { get; set; }
        public bool ShowFavorites { get; set; }
        public bool ShowRefreshButton { get; set; }
        public bool ShowSystemTray { get; set; }
        public bool ShowQuickInfo { get; set; }
        public bool DarkButtons { get; set; }
        public double DarkButtonOpacity { get; set; }
        public double LightButtonOpacity { get; set; }
        public bool AddWaypointOnTap { get; set; }
        public bool RefreshOnlineServicesOnTap { get; set; }
        public bool FlatDistance { get; set; }
        public double TargetReachedDistance { get; set; }
        public bool ShowTargetReachedMessage { get; set; }
        public bool ZoomButtons { get; set; }
        public bool MeasurementsEnglish { get; set; }
        public MapAlignment MapAlignment { get; set; }
        /// <summary>
        /// Load sets this to 4 whatever the file holds, so it effectively stays at 4 even though
        /// Save writes it out.
        /// </summary>
        public int NumberOfInfoPanels { get; set; }
        public MapInfoType InfoType1 { get; set; }
        public MapInfoType InfoType2 { get; set; }
        public MapInfoType InfoType3 { get; set; }
        public MapInfoType InfoType4 { get; set; }

        /// <summary>
        /// Kept as a free string; Load copies the stored attribute unchecked, so any value saved
        /// earlier comes back as is.
        /// </summary>
        public string MapCode { get; set; }

        public bool GPSLocationServiceUse { get; set; }
        public bool CompassEnabled { get; set; }
        public bool DisableIdleMode { get; set; }
        public bool RunUnderLockScreen { get; set; }
        public bool RunUnderLockScreenWithTargetOnly { get; set; }

        public int LastOptionPage { get; set; }

        /// <summary>
        /// The three Proximity lists are parallel: the same index in each describes one alert
        /// stage. Load and Save address indices 0 to 2 directly, so each list must keep at least
        /// three entries.
        /// </summary>
        public List<double> ProximityDistances { get; set; }
        public List<SoundsEnumeration> ProximitySounds { get; set; }
        public List<string> ProximitySpeechText { get; set; }

        public TrackingStrokeType StrokeType { get; set; }
        public double RecordMinDistance { get; set; }
        public bool RecordDynamicMinDistance { get; set; }
        public double RecordMinGPSAccuracy { get; set; }
        public double RecordMinGPSVertAccuracy { get; set; }
        public double RecordAutoSegmentPauseDuration { get; set; }
        public double RecordAutoSegmentRadius { get; set; }
        public bool RecordStateChangeSound { get; set; }
        public long RecordAutoSaveIntervalSeconds { get; set; }
        public bool RecordAutoReduce { get; set; }
        public bool MapAppBarHide { get; set; }
        public bool AutoHideButtons { get; set; }
        public int AutoHideSeconds { get; set; }

        public bool AutoHideInfoPanel { get; set; }
        public bool ShowInfopanel1 { get; set; }
        public bool ShowInfopanel2 { get; set; }
        public bool EnableInfoCoord { get; set; }
        public bool EnableInfoEmpty { get; set; }

        public CoordFormatType CoordinatesFormat { get; set; }

        public bool MapNightMode { get; set; }
        public bool MapShowLandmarks { get; set; }
        public bool MapShowPedestrian { get; set; }
        public int MapPitch { get; set; }
        public bool MapDigitalZoom { get; set; }
        public bool MapOfflineOnly { get; set; }
        public string MapFile { get; set; }
        public int MaxWaypointVisualLimit { get; set; }
        public bool RecordButtonInMapAlways { get; set; }
        /// <summary>
        /// Holds a run of features, each wrapped in '#', for example "#a##b#"; it is maintained
        /// only through CouponAdd and CouponRemove below.
        /// </summary>
        public string Coupon { get; set; }
        public string LanguageShortKey { get; set; }
        public string ThemeStyleFile { get; set; }
        public string ReductionStyleFile { get; set; }
        public string VoucherGeocaching { get; set; }
        public string VoucherOutdoor { get; set; }
        public string VoucherFull { get; set; }
        public string VoucherPro { get; set; }
        public int VectorTileSize { get; set; }
        public bool QuestionOnExitApp { get; set; }

        public int MovingAverageAltitude { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// These values are what callers see when no settings file exists, and what remains for any
        /// property Load cannot read.
        /// </summary>
        public MapOptions()
        {
            CenterCompass = false;
            ShowViewAngle = false;
            NorthArrow = true;
            ZoomButtons = true;
            ShowLegend = true;
            ShowCrossHairs = true;
            ShowFavorites = true;
            ShowRefreshButton = true;
            ShowSystemTray = true;
            ShowQuickInfo = false;
            DarkButtons = true;
            DarkButtonOpacity = 0.8;
            LightButtonOpacity = 0.4;
            AutoHideButtons = true;
            AutoHideSeconds = 5;

            ShowInfopanel1 = true;
            ShowInfopanel2 = false;
            EnableInfoCoord = true;
            EnableInfoEmpty = true;

            AddWaypointOnTap = true;
            RefreshOnlineServicesOnTap = false;
            FlatDistance = true;
            TargetReachedDistance = 10;
            ShowTargetReachedMessage = false;
            MeasurementsEnglish = false;
            MapAlignment = MapAlignment.ObserverDirection;

            LastOptionPage = 0;

            NumberOfInfoPanels = 4;
            InfoType1 = MapInfoType.Speed;
            InfoType2 = MapInfoType.Time;
            InfoType3 = MapInfoType.Pace;
            InfoType4 = MapInfoType.Height;

            MapCode = "here_road";
            
            GPSLocationServiceUse = true;
            CompassEnabled = true;
            DisableIdleMode = true;
            RunUnderLockScreenWithTargetOnly = false;
            RunUnderLockScreen = true; 
            
            // Stage 0 pairs 100 with Beep and the "in 100 meters" text, stage 1 pairs 30 with
            // Beep, and stage 2 pairs 10 with Alarm and the "reached" text, so entries must be
            // added in matching order.
            ProximityDistances = new List<double>();
            ProximityDistances.Add(100);
            ProximityDistances.Add(30);
            ProximityDistances.Add(10);
            ProximitySounds = new List<SoundsEnumeration>();
            ProximitySounds.Add(SoundsEnumeration.Beep);
            ProximitySounds.Add(SoundsEnumeration.Beep);
            ProximitySounds.Add(SoundsEnumeration.Alarm);
            ProximitySpeechText = new List<string>();
            ProximitySpeechText.Add(AppResources.String_Cache_in_100_meters);
            ProximitySpeechText.Add(AppResources.String_Cache_in_30_meters);
            ProximitySpeechText.Add(AppResources.String_Cache_reached_good_luck);

            StrokeType = TrackingStrokeType.SingleLine;
            RecordMinDistance = 10;
            RecordDynamicMinDistance = true;
            RecordMinGPSAccuracy = 30;
            RecordMinGPSVertAccuracy = 30;
            RecordAutoSegmentPauseDuration = 30;
            RecordAutoSegmentRadius = 20;
            RecordStateChangeSound = true;
            RecordAutoSaveIntervalSeconds = 500;
            RecordAutoReduce = false;

            MapAppBarHide = false;
            CoordinatesFormat = CoordFormatType.DMM;
            MapNightMode = false;
            MapShowLandmarks = true;
            MapShowPedestrian = true;
            MapPitch = 0;
            MapDigitalZoom = true;
            MapOfflineOnly = false;
            // Empty rather than null, so Save can write the attribute and string operations on it
            // do not throw.
            MapFile = String.Empty;
            MaxWaypointVisualLimit = 150;
            RecordButtonInMapAlways = false;
            LanguageShortKey = String.Empty;
            // Starts empty so CouponContains and CouponAdd can call string methods on it without a
            // null check; Add on "" gives "#feature#".
            Coupon = String.Empty;
            AutoHideInfoPanel = true;

            ThemeStyleFile = "MTB.xml";
            ReductionStyleFile = "rule_reduction2.xml";

            VoucherGeocaching = "";
            VoucherOutdoor = "";
            VoucherFull = "";
            VoucherPro = "";
            VectorTileSize = 256;
            QuestionOnExitApp = false;

            MovingAverageAltitude = 10;
        }

        /// <summary>
        /// Reads the saved file and assigns each value it can parse. Any failure is swallowed, so
        /// the object is never left half-constructed and keeps defaults or earlier values for
        /// anything unread.
        /// </summary>
        public void Load()
        {
            try
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // With no file yet, for example on first run, every property keeps its
                    // constructor value.
                    if (!isf.FileExists("map_options.xml"))
                        return;
                    using (IsolatedStorageFileStream fs = isf.OpenFile("map_options.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        // Malformed XML makes this throw, and the outer catch then leaves all
                        // properties untouched.
                        XDocument xmlDoc = XDocument.Load(fs);
                        // Doubles are parsed with a fixed en-US culture so the '.' decimal
                        // separator Save produces, as in "10.5", reads back the same on devices
                        // whose culture uses a comma.
                        var ci = new CultureInfo("en-US");
                        // Element returns null if the root is not named "MapOptions"; the first
                        // attribute access in each block then throws, and both blocks are skipped.
                        XElement xeMapOptions = xmlDoc.Element("MapOptions");

                        // Within this block, a missing attribute makes Attribute return null and
                        // .Value throw. Every later line of the block is then skipped while
                        // earlier assignments stand, and control continues with the second block.
                        try
                        {
                            this.CenterCompass = Convert.ToBoolean(xeMapOptions.Attribute("CenterCompass").Value);
                            this.NorthArrow = Convert.ToBoolean(xeMapOptions.Attribute("NorthArrow").Value);
                            this.ShowLegend = Convert.ToBoolean(xeMapOptions.Attribute("ShowLegend").Value);
                            this.ShowCrossHairs = Convert.ToBoolean(xeMapOptions.Attribute("ShowCrosshairs").Value);
                            this.ZoomButtons = Convert.ToBoolean(xeMapOptions.Attribute("ZoomButtons").Value);

                            // The parse is case-sensitive (ignoreCase false) and expects the enum
                            // name that Save writes, for example "ObserverDirection"; a numeric or
                            // unknown text ends this block.
                            this.MapAlignment = (MapAlignment)Enum.Parse(typeof(MapAlignment), xeMapOptions.Attribute("MapAlignment").Value, false);

                            this.NumberOfInfoPanels = 4;
                            this.InfoType1 =  (MapInfoType) Enum.Parse(typeof(MapInfoType),xeMapOptions.Attribute("InfoType1").Value,false);
                            this.InfoType2 = (MapInfoType)Enum.Parse(typeof(MapInfoType), xeMapOptions.Attribute("InfoType2").Value, false);
                            this.InfoType3 = (MapInfoType)Enum.Parse(typeof(MapInfoType), xeMapOptions.Attribute("InfoType3").Value, false);
                            this.InfoType4 = (MapInfoType)Enum.Parse(typeof(MapInfoType), xeMapOptions.Attribute("InfoType4").Value, false);

                            // The attribute name here must match the one Save uses; renaming
                            // either side makes existing files stop restoring the value.
                            this.MapCode = xeMapOptions.Attribute("MapCode").Value;

                            this.MeasurementsEnglish = Convert.ToBoolean(xeMapOptions.Attribute("MeasurementsEnglish").Value);
                            this.GPSLocationServiceUse = Convert.ToBoolean(xeMapOptions.Attribute("GPSLocationServiceUse").Value);
                        }
                        catch
                        {
                            ;
                        }

                        // Second, independent block. A failure in the first block does not prevent
                        // these values from loading, and a failure here does not undo the first
                        // block.
                        try
                        {
                            this.ShowFavorites = Convert.ToBoolean(xeMapOptions.Attribute("ShowFavorites").Value);
                            this.ShowRefreshButton = Convert.ToBoolean(xeMapOptions.Attribute("ShowRefreshButton").Value);
                            this.AddWaypointOnTap = Convert.ToBoolean(xeMapOptions.Attribute("AddWaypointOnTap").Value);

                            this.DisableIdleMode = Convert.ToBoolean(xeMapOptions.Attribute("DisableIdleMode").Value);
                            this.ShowSystemTray = Convert.ToBoolean(xeMapOptions.Attribute("ShowSystemTray").Value);
                            this.RefreshOnlineServicesOnTap = Convert.ToBoolean(xeMapOptions.Attribute("RefreshOnlineServicesOnTap").Value);

                            this.ShowViewAngle = Convert.ToBoolean(xeMapOptions.Attribute("ShowViewAngle").Value);
                            this.ShowQuickInfo = Convert.ToBoolean(xeMapOptions.Attribute("ShowQuickInfo").Value);
                            // The attribute names "RunUnderLock" and "RunUnderLockTarget" differ
                            // from the property names and must stay aligned with Save.
                            this.RunUnderLockScreen = Convert.ToBoolean(xeMapOptions.Attribute("RunUnderLock").Value);
                            this.RunUnderLockScreenWithTargetOnly = Convert.ToBoolean(xeMapOptions.Attribute("RunUnderLockTarget").Value);
                            this.ShowTargetReachedMessage = Convert.ToBoolean(xeMapOptions.Attribute("ShowReachedMessage").Value);

                            // Overwrites the existing entries by index instead of rebuilding the
                            // lists, which relies on the constructor having created three entries
                            // per list.
                            this.ProximityDistances[0] = Convert.ToDouble(xeMapOptions.Attribute("ProximityDistance1").Value, ci);
                            this.ProximityDistances[1] = Convert.ToDouble(xeMapOptions.Attribute("ProximityDistance2").Value, ci);
                            this.ProximityDistances[2] = Convert.ToDouble(xeMapOptions.Attribute("ProximityDistance3").Value, ci);
                            // The stored text is the name produced by Sound.GetSoundName in Save,
                            // and this converts it back to the enumeration value.
                            this.ProximitySounds[0] = Model.Sound.GetSoundFromName(xeMapOptions.Attribute("ProximitySound1").Value);
                            this.ProximitySounds[1] = Model.Sound.GetSoundFromName(xeMapOptions.Attribute("ProximitySound2").Value);
                            this.ProximitySounds[2] = Model.Sound.GetSoundFromName(xeMapOptions.Attribute("ProximitySound3").Value);

                            // Stored under "TrackLineType", the name Save writes with
                            // Enum.GetName.
                            this.StrokeType = (TrackingStrokeType)Enum.Parse(typeof(TrackingStrokeType),xeMapOptions.Attribute("TrackLineType").Value,false);
                            this.RecordMinDistance = Convert.ToDouble(xeMapOptions.Attribute("RecordMinDistance").Value, ci);
                            this.RecordMinGPSAccuracy = Convert.ToDouble(xeMapOptions.Attribute("RecordMinGPSAccuracy").Value, ci);
                            this.RecordAutoSegmentPauseDuration = Convert.ToDouble(xeMapOptions.Attribute("RecordAutoSegmentPauseDuration").Value, ci);
                            this.RecordAutoSegmentRadius = Convert.ToDouble(xeMapOptions.Attribute("RecordAutoSegmentRadius").Value, ci);
                            this.RecordStateChangeSound = Convert.ToBoolean(xeMapOptions.Attribute("RecordStateChangeSound").Value);
                            this.RecordDynamicMinDistance = Convert.ToBoolean(xeMapOptions.Attribute("RecordDynamicMinDistance").Value);

                            // MapAppBarHide and, further down, DarkButtons are set to fixed values
                            // here instead of being read, even though Save writes both.
                            this.MapAppBarHide = false;
                            this.CoordinatesFormat = (CoordFormatType)Enum.Parse(typeof(CoordFormatType),xeMapOptions.Attribute("CoordFormat").Value,false);
                            this.MapNightMode = Convert.ToBoolean(xeMapOptions.Attribute("MapNightMode").Value);
                            this.MapShowLandmarks = Convert.ToBoolean(xeMapOptions.Attribute("MapShowLandmarks").Value);
                            this.MapShowPedestrian = Convert.ToBoolean(xeMapOptions.Attribute("MapShowPedestrian").Value);
                            this.MapPitch = Convert.ToInt32(xeMapOptions.Attribute("MapPitch").Value);

                            this.ProximitySpeechText[0] = xeMapOptions.Attribute("ProximityText1").Value;
                            this.ProximitySpeechText[1] = xeMapOptions.Attribute("ProximityText2").Value;
                            this.ProximitySpeechText[2] = xeMapOptions.Attribute("ProximityText3").Value;
                            // The theme lives in the static Themes.CurrentTheme rather than on
                            // this instance, so loading changes shared state immediately.
                            Themes.CurrentTheme = (ThemesEnumeration)Enum.Parse(typeof(ThemesEnumeration), xeMapOptions.Attribute("Theme").Value, false);
                            this.DarkButtons = true;
                            this.MapOfflineOnly = Convert.ToBoolean(xeMapOptions.Attribute("MapOfflineOnly").Value);
                            this.MapFile = xeMapOptions.Attribute("MapFile").Value;
                            this.CompassEnabled = Convert.ToBoolean(xeMapOptions.Attribute("CompassEnabled").Value);
                            this.RecordButtonInMapAlways = Convert.ToBoolean(xeMapOptions.Attribute("RecordButtonInMapAlways").Value);
                            this.LanguageShortKey = xeMapOptions.Attribute("LanguageShortKey").Value;
                            this.Coupon = xeMapOptions.Attribute("Coupon").Value;
                            // Parsed as a 64-bit integer to match the long property; a fractional
                            // text such as "500.5" throws and ends the block.
                            this.RecordAutoSaveIntervalSeconds = Convert.ToInt64(xeMapOptions.Attribute("RecordAutoSaveIntervalSeconds").Value);
                            this.RecordMinGPSVertAccuracy = Convert.ToDouble(xeMapOptions.Attribute("RecordMinGPSVertAccuracy").Value, ci);
                            this.ThemeStyleFile = xeMapOptions.Attribute("ThemeStyleFile").Value;
                            this.ThemeStyleFile = "MTB.xml";
                            this.AutoHideButtons = Convert.ToBoolean(xeMapOptions.Attribute("AutoHideButtons").Value);
                            this.AutoHideInfoPanel = Convert.ToBoolean(xeMapOptions.Attribute("AutoHideInfoPanel").Value);
                            this.ShowInfopanel1 = Convert.ToBoolean(xeMapOptions.Attribute("ShowInfopanel1").Value);
                            this.ShowInfopanel2 = Convert.ToBoolean(xeMapOptions.Attribute("ShowInfopanel2").Value);
                            this.EnableInfoCoord = Convert.ToBoolean(xeMapOptions.Attribute("EnableInfoCoord").Value);
                            this.EnableInfoEmpty = Convert.ToBoolean(xeMapOptions.Attribute("EnableInfoEmpty").Value);

                            // Read straight from the file, so a stored name replaces the
                            // "rule_reduction2.xml" default; ResetOptionsForVersions can set it
                            // again once.
                            this.ReductionStyleFile = xeMapOptions.Attribute("ReductionStyleFile").Value;

                            this.VoucherOutdoor = xeMapOptions.Attribute("VoucherOutdoor").Value;
                            this.VoucherGeocaching = xeMapOptions.Attribute("VoucherGeocaching").Value;
                            this.VoucherFull = xeMapOptions.Attribute("VoucherFull").Value;
                            this.VectorTileSize = Convert.ToInt32(xeMapOptions.Attribute("VectorTileSize").Value);

                            this.QuestionOnExitApp = Convert.ToBoolean(xeMapOptions.Attribute("QuestionOnExitApp").Value);

                            this.VoucherPro = xeMapOptions.Attribute("VoucherPro").Value;

                            // Because the block stops at its first failure, a file lacking an
                            // earlier attribute such as VoucherPro keeps the values read before it
                            // but leaves RecordAutoReduce unchanged.
                            this.RecordAutoReduce = Convert.ToBoolean(xeMapOptions.Attribute("RecordAutoReduce").Value);
                        }
                        catch
                        {
                            ;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Builds the whole document in memory first and opens the file only afterward. An
        /// exception while building, such as a proximity list with fewer than three entries,
        /// therefore leaves the existing file untouched. TargetReachedDistance, FlatDistance, the
        /// button opacities, AutoHideSeconds, LastOptionPage, MaxWaypointVisualLimit,
        /// MapDigitalZoom and MovingAverageAltitude are neither written here nor read in Load, so
        /// they start from constructor values on each run.
        /// </summary>
        public void Save()
        {
            try
            {
                // Not used by the attribute constructors below, which format numbers and booleans
                // independently of the current culture, giving "true" and "10.5" forms that Load's
                // parsing accepts.
                var ci = new CultureInfo("en-US");
                XDocument xmlDoc = new XDocument();
                XElement xeMapOptions = new XElement("MapOptions");
                xeMapOptions.Add(new XAttribute("CenterCompass", this.CenterCompass));
                xeMapOptions.Add(new XAttribute("ShowViewAngle", this.ShowViewAngle));
                xeMapOptions.Add(new XAttribute("NorthArrow", this.NorthArrow));
                xeMapOptions.Add(new XAttribute("ShowLegend", this.ShowLegend));
                xeMapOptions.Add(new XAttribute("ShowCrosshairs", this.ShowCrossHairs));
                xeMapOptions.Add(new XAttribute("ShowFavorites", this.ShowFavorites));
                xeMapOptions.Add(new XAttribute("ShowRefreshButton", this.ShowRefreshButton));
                xeMapOptions.Add(new XAttribute("AddWaypointOnTap", this.AddWaypointOnTap));
                xeMapOptions.Add(new XAttribute("ZoomButtons", this.ZoomButtons));
                // An enum value becomes its name text, which is the form Load's case-sensitive
                // Enum.Parse expects.
                xeMapOptions.Add(new XAttribute("MapAlignment", this.MapAlignment));

                xeMapOptions.Add(new XAttribute("NumberOfInfoPanels", this.NumberOfInfoPanels));
                xeMapOptions.Add(new XAttribute("InfoType1", this.InfoType1));
                xeMapOptions.Add(new XAttribute("InfoType2", this.InfoType2));
                xeMapOptions.Add(new XAttribute("InfoType3", this.InfoType3));
                xeMapOptions.Add(new XAttribute("InfoType4", this.InfoType4));

                xeMapOptions.Add(new XAttribute("MapCode", this.MapCode));

                xeMapOptions.Add(new XAttribute("MeasurementsEnglish", this.MeasurementsEnglish));
                xeMapOptions.Add(new XAttribute("GPSLocationServiceUse", this.GPSLocationServiceUse));

                xeMapOptions.Add(new XAttribute("DisableIdleMode", this.DisableIdleMode));
                xeMapOptions.Add(new XAttribute("ShowSystemTray", this.ShowSystemTray));
                xeMapOptions.Add(new XAttribute("ShowQuickInfo", this.ShowQuickInfo));
                xeMapOptions.Add(new XAttribute("RefreshOnlineServicesOnTap", this.RefreshOnlineServicesOnTap));

                xeMapOptions.Add(new XAttribute("RunUnderLock", this.RunUnderLockScreen));
                xeMapOptions.Add(new XAttribute("RunUnderLockTarget", this.RunUnderLockScreenWithTargetOnly));

                xeMapOptions.Add(new XAttribute("ShowReachedMessage", this.ShowTargetReachedMessage));

                // Indices 0 to 2 are written as separate numbered attributes, matching Load's
                // ProximityDistance1 to 3.
                xeMapOptions.Add(new XAttribute("ProximityDistance1", this.ProximityDistances[0]));
                xeMapOptions.Add(new XAttribute("ProximityDistance2", this.ProximityDistances[1]));
                xeMapOptions.Add(new XAttribute("ProximityDistance3", this.ProximityDistances[2]));
                xeMapOptions.Add(new XAttribute("ProximitySound1", MyTrax.Model.Sound.GetSoundName(this.ProximitySounds[0])));
                xeMapOptions.Add(new XAttribute("ProximitySound2", MyTrax.Model.Sound.GetSoundName(this.ProximitySounds[1])));
                xeMapOptions.Add(new XAttribute("ProximitySound3", MyTrax.Model.Sound.GetSoundName(this.ProximitySounds[2])));

                xeMapOptions.Add(new XAttribute("TrackLineType", Enum.GetName(typeof(TrackingStrokeType), this.StrokeType)));
                xeMapOptions.Add(new XAttribute("RecordMinDistance", this.RecordMinDistance));
                xeMapOptions.Add(new XAttribute("RecordMinGPSAccuracy", this.RecordMinGPSAccuracy));
                xeMapOptions.Add(new XAttribute("RecordAutoSegmentPauseDuration", this.RecordAutoSegmentPauseDuration));
                xeMapOptions.Add(new XAttribute("RecordAutoSegmentRadius", this.RecordAutoSegmentRadius));
                xeMapOptions.Add(new XAttribute("RecordStateChangeSound", this.RecordStateChangeSound));
                xeMapOptions.Add(new XAttribute("RecordDynamicMinDistance", this.RecordDynamicMinDistance));
                xeMapOptions.Add(new XAttribute("RecordAutoReduce", this.RecordAutoReduce));

                xeMapOptions.Add(new XAttribute("MapAppBarHide", this.MapAppBarHide));
                xeMapOptions.Add(new XAttribute("CoordFormat", this.CoordinatesFormat));
                xeMapOptions.Add(new XAttribute("MapNightMode", this.MapNightMode));
                xeMapOptions.Add(new XAttribute("MapShowLandmarks", this.MapShowLandmarks));
                xeMapOptions.Add(new XAttribute("MapShowPedestrian", this.MapShowPedestrian));
                xeMapOptions.Add(new XAttribute("MapPitch", this.MapPitch));

                // Double quotes are turned into spaces before storing, so the text say "go"
                // becomes say  go  and Load returns it in that form.
                xeMapOptions.Add(new XAttribute("ProximityText1", this.ProximitySpeechText[0].Replace('"',' ')));
                xeMapOptions.Add(new XAttribute("ProximityText2", this.ProximitySpeechText[1].Replace('"', ' ')));
                xeMapOptions.Add(new XAttribute("ProximityText3", this.ProximitySpeechText[2].Replace('"', ' ')));
                // Saves the shared static theme, not an instance property, so whatever theme is
                // active at call time is what gets stored.
                xeMapOptions.Add(new XAttribute("Theme", Enum.GetName(typeof(ThemesEnumeration), Themes.CurrentTheme)));
                xeMapOptions.Add(new XAttribute("AutoHideButtons", this.AutoHideButtons));
                xeMapOptions.Add(new XAttribute("DarkButtons", this.DarkButtons));
                xeMapOptions.Add(new XAttribute("MapOfflineOnly", this.MapOfflineOnly));
                xeMapOptions.Add(new XAttribute("MapFile", this.MapFile));
                xeMapOptions.Add(new XAttribute("CompassEnabled", this.CompassEnabled));
                xeMapOptions.Add(new XAttribute("RecordButtonInMapAlways", this.RecordButtonInMapAlways));
                xeMapOptions.Add(new XAttribute("LanguageShortKey", this.LanguageShortKey));
                xeMapOptions.Add(new XAttribute("Coupon", this.Coupon));
                xeMapOptions.Add(new XAttribute("RecordAutoSaveIntervalSeconds", this.RecordAutoSaveIntervalSeconds));
                xeMapOptions.Add(new XAttribute("RecordMinGPSVertAccuracy", this.RecordMinGPSVertAccuracy));
                xeMapOptions.Add(new XAttribute("AutoHideInfoPanel", this.AutoHideInfoPanel));
                xeMapOptions.Add(new XAttribute("ThemeStyleFile", this.ThemeStyleFile));
                xeMapOptions.Add(new XAttribute("ReductionStyleFile", this.ReductionStyleFile));
                xeMapOptions.Add(new XAttribute("ShowInfopanel1", this.ShowInfopanel1));
                xeMapOptions.Add(new XAttribute("ShowInfopanel2", this.ShowInfopanel2));
                xeMapOptions.Add(new XAttribute("EnableInfoCoord", this.EnableInfoCoord));
                xeMapOptions.Add(new XAttribute("EnableInfoEmpty", this.EnableInfoEmpty));

                xeMapOptions.Add(new XAttribute("VoucherOutdoor", this.VoucherOutdoor));
                xeMapOptions.Add(new XAttribute("VoucherGeocaching", this.VoucherGeocaching));
                xeMapOptions.Add(new XAttribute("VoucherFull", this.VoucherFull));
                xeMapOptions.Add(new XAttribute("VoucherPro", this.VoucherPro));

                xeMapOptions.Add(new XAttribute("VectorTileSize",this.VectorTileSize));
                xeMapOptions.Add(new XAttribute("QuestionOnExitApp", this.QuestionOnExitApp));

                xmlDoc.Add(xeMapOptions);
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // CreateFile replaces any existing file, so the saved document always holds
                    // exactly the attributes built above.
                    using (IsolatedStorageFileStream fs = isf.CreateFile("map_options.xml"))
                    {
                        xmlDoc.Save(fs);
                    }
                }
            }
            catch (Exception)
            {
                // Storage or formatting errors are swallowed; the caller gets no signal that
                // nothing was written.
                ;
            }
        }

        /// <summary>
        /// Applies one-time setting changes, each guarded by a marker file in the application
        /// store. A block runs only while its marker is absent and writes the marker with one byte
        /// before assigning values, so each block applies once per store. Later blocks are checked
        /// after earlier ones, so on a store with no markers all four blocks run in order.
        /// </summary>
        public bool ResetOptionsForVersions()
        {
            try
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string fileName = "belteto_v240b.ver";
                    if (!isf.FileExists(fileName))
                    {
                        IsolatedStorageFileStream fs = isf.CreateFile(fileName);
                        fs.WriteByte(1);
                        fs.Close();
                        // This block sets the info types on this instance, while the remaining
                        // assignments in every block go through App.MapOptions.
                        this.InfoType1 = MapInfoType.Speed;
                        // The second panel's default depends on App.IsOutdoorVersion:
                        // NavigationInstruction when true, Time otherwise.
                        if (App.IsOutdoorVersion)
                            this.InfoType2 = MapInfoType.NavigationInstruction;
                        else
                            this.InfoType2 = MapInfoType.Time;
                        this.InfoType3 = MapInfoType.Pace;
                        this.InfoType4 = MapInfoType.GPSDirection;

                        App.MapOptions.MapAppBarHide = false;
                        App.MapOptions.DarkButtons = true;
                        App.MapOptions.NorthArrow = true;
                        App.MapOptions.MapAlignment = MapAlignment.ObserverDirection;
                    }

                    fileName = "belteto_v242.ver";
                    if (!isf.FileExists(fileName))
                    {
                        IsolatedStorageFileStream fs = isf.CreateFile(fileName);
                        fs.WriteByte(1);
                        fs.Close();
                        // Sets the pause duration to 30, unchanged from the constructor default,
                        // and sets the radius to 30, above the constructor's 20.
                        App.MapOptions.RecordAutoSegmentPauseDuration = 30;
                        App.MapOptions.RecordAutoSegmentRadius = 30;
                    }

                    fileName = "belteto_v280.ver";
                    if (!isf.FileExists(fileName))
                    {
                        IsolatedStorageFileStream fs = isf.CreateFile(fileName);
                        fs.WriteByte(1);
                        fs.Close();
                        // Turns auto-hiding of buttons and the info panel off, overriding the
                        // constructor's true defaults for both.
                        App.MapOptions.AutoHideButtons = false;
                        App.MapOptions.AutoHideInfoPanel = false;
                        App.MapOptions.EnableInfoCoord = true;
                        App.MapOptions.EnableInfoEmpty = true;
                        App.MapOptions.ShowInfopanel1 = true;
                        App.MapOptions.ShowInfopanel2 = false;
                    }
                    fileName = "belteto_v281.ver";
                    if (!isf.FileExists(fileName))
                    {
                        IsolatedStorageFileStream fs = isf.CreateFile(fileName);
                        fs.WriteByte(1);
                        fs.Close();
                        // Restores the reduction rules file name to the constructor default,
                        // replacing whatever Load read from the file.
                        App.MapOptions.ReductionStyleFile = "rule_reduction2.xml";
                    }
                }
            }
            catch
            {
                ;
            }
            return false;
        }

        /// <summary>
        /// Matches the feature only as a whole '#'-wrapped token. With Coupon "#maps##pro#", "pro"
        /// is found but "pr" is not, because "#pr#" does not occur.
        /// </summary>
        public bool CouponContains(string feature)
        {
            string sub = String.Format("#{0}#",feature);
            return (this.Coupon.Contains(sub));
        }

        public void CouponAdd(string feature)
        {
            // The check keeps each feature at most once. Starting from "", adding "pro" gives
            // "#pro#", and adding "maps" gives "#pro##maps#"; adding "pro" again changes nothing.
            if (!CouponContains(feature))
            {
                this.Coupon = String.Format("{0}#{1}#",this.Coupon,feature);
            }
        }

        /// <summary>
        /// Removes the first '#'-wrapped occurrence of the feature. For example, "#pro##maps#"
        /// minus "pro" finds "#pro#" at index 0, removes its 5 characters, and leaves "#maps#".
        /// Calling it for a feature that is absent leaves Coupon unchanged.
        /// </summary>
        public void CouponRemove(string feature)
        {
            if (CouponContains(feature))
            {
                string sub = String.Format("#{0}#", feature);
                this.Coupon = this.Coupon.Remove(this.Coupon.IndexOf(sub),sub.Length);
            }
        }

        /// <summary>
        /// Builds a new map from localized display texts to info types on every call, for example
        /// for a picker. The keys come from resources, so two identical texts in a language would
        /// make Add throw ArgumentException.
        /// </summary>
        public Dictionary<string,MapInfoType> MapInfoTypeList()
        {
            Dictionary<string,MapInfoType> list = new Dictionary<string,MapInfoType>();
            list.Add(AppResources.String_Info_None,MapInfoType.None);
            list.Add(AppResources.String_Info_DistanceToTarget,MapInfoType.DistanceToTarget);
            list.Add(AppResources.String_Info_GPSAccuracy,MapInfoType.GPSAccuracy);
            list.Add(AppResources.String_Info_GPSAccuracyVertical,MapInfoType.GPSAccuracyVertical);
            list.Add(AppResources.String_Info_Height,MapInfoType.Height);
            list.Add(AppResources.String_Info_Latitude,MapInfoType.Latitude);
            list.Add(AppResources.String_Info_Longitude,MapInfoType.Longitude);
            list.Add(AppResources.String_Info_GPSDegree, MapInfoType.ObserverDirection);
            list.Add(AppResources.String_Info_GPSDirection, MapInfoType.GPSDirection);
            list.Add(AppResources.String_Info_CompassDegree,MapInfoType.CompassDegree);
            list.Add(AppResources.String_Info_CompassDirection,MapInfoType.CompassDirection);
            list.Add(AppResources.String_Info_Speed,MapInfoType.Speed);
            list.Add(AppResources.String_Info_SpeedMax,MapInfoType.SpeedMax);
            list.Add(AppResources.String_Info_Pace,MapInfoType.Pace);
            list.Add(AppResources.String_Info_Time,MapInfoType.Time);
            list.Add(AppResources.String_Trip_length,MapInfoType.DistanceTrip);
            list.Add(AppResources.String_Info_TripTime,MapInfoType.TripTime);
            list.Add(AppResources.String_Record_Distance,MapInfoType.DistanceRecord);
            list.Add(AppResources.String_Record_Time,MapInfoType.RecordTime);
            list.Add(AppResources.String_Record_MoveTime,MapInfoType.RecordInMoveTime);
            list.Add(AppResources.String_Info_TimeOfArrival, MapInfoType.TimeOfArrival);
            list.Add(AppResources.String_Info_TimeToTarget, MapInfoType.TimeToTarget);
            list.Add(AppResources.String_Info_NavigationInstruction, MapInfoType.NavigationInstruction);

            return list;
        }

        /// <summary>
        /// Raises PropertyChanged with the given property name when at least one handler is
        /// attached and does nothing otherwise. The auto-properties above do not call it, so
        /// notification happens only where a caller invokes this method.
        /// </summary>
        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
