/*
 * Holds the list of map sources as an observable collection in which CurrentSource marks the
 * selected entry. The list starts as one default source and falls back to it when a settings load
 * throws. Loading either rebuilds the list from the online settings, keeping sources whose names
 * contain USER, or reads a local isolated-storage XML file that Save writes in the same layout.
 * Each source is created by its paratype and then filled attribute by attribute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace MyTrax.Model.MapPresentation
{
    public class MapSources : ObservableCollection<MapSource>
    {
        /* Properties */
        protected MapSource mCurrentSource;
        /// <summary>
        /// The setter clears the flag on the old source before setting it on the new one, and it
        /// accepts null on either side. Loading never assigns this property, so after a reload it
        /// can point to an object that is no longer in the list.
        /// </summary>
        public MapSource CurrentSource
        {
            get { return mCurrentSource; }
            set
            {
                if (mCurrentSource != null)
                    mCurrentSource.IsSelected = false;
                mCurrentSource = value;
                if (mCurrentSource != null)
                    mCurrentSource.IsSelected = true;
            }
        }

        /* Methods */
        public MapSources()
        {
            Init();
        }

        /// <summary>
        /// This is the default state, used by the constructor and after an exception in either XML
        /// loader: a single MapSourceHere that is also selected.
        /// </summary>
        protected void Init()
        {
            Clear();
            MapSource ms = new MapSourceHere();
            Add(ms);
            CurrentSource = this[0];
        }

        /// <summary>
        /// Searches linearly by Key with case-sensitive equality and returns the first match, or
        /// null if there is none. GetUniqueKey relies on the null to detect a free key.
        /// </summary>
        public MapSource this[string key]
        {
            get
            {
                foreach (MapSource ms in this)
                {
                    if (ms.Key.Equals(key))
                        return ms;
                }
                return null;
            }
        }

        /// <summary>
        /// Rebuilds the list from belteto/maps in the online settings. Most attributes are read
        /// with .Value, so a missing one, a bad number or a bad boolean throws. The catch then
        /// resets to the default list and the method returns false.
        /// </summary>
        public bool Load(OnlineSettings settings)
        {
            try
            {
                List<MapSource> myMapSources = new List<MapSource>();
                List<string> mySources = new List<string>();
                bool bUserDefinedExists = false;

                // Sources whose upper-cased name contains USER are set aside before Clear so they
                // survive the rebuild. mySources holds their upper-cased names so that matching
                // ignores case.
                foreach (MapSource u in this)
                {
                    if (u.Name.ToUpper().Contains("USER"))
                    {
                        myMapSources.Add(u);
                        mySources.Add(u.Name.ToUpper());
                    }
                }

                Clear();

                foreach (XElement map in settings.Settings.Element("belteto").Element("maps").Elements("map"))
                {
                    MapSource ms = null;

                    string pt = map.Attribute("paratype").Value;

                    // An entry with an unrecognised paratype is skipped entirely: it is not added
                    // and does not count towards bUserDefinedExists.
                    if (pt.Equals("osm"))
                        ms = new MapSourceOSM();
                    else if (pt.Equals("bing"))
                        ms = new MapSourceBing();
                    else if (pt.Equals("yahoo"))
                        ms = new MapSourceYahoo();
                    else if (pt.Equals("google"))
                        ms = new MapSourceGoogle();
                    else if (pt.Equals("mapy"))
                        ms = new MapSourceMapy();

                    else continue;

                    ms.Key = map.Attribute("key").Value;
                    ms.Name = map.Attribute("name").Value;
                    ms.Names.Clear();
                    ms.Names.Add("en", ms.Name);
                    ms.Names.Add("de", map.Attribute("name_de").Value);
                    ms.Owner = map.Attribute("owner").Value;
                    ms.Copyright = map.Attribute("copyright").Value;
                    ms.Folder = map.Attribute("path").Value;
                    // The stored URL uses @@ in place of &, which is the encoding Save writes, so
                    // the & is restored here.
                    ms.UrlPattern = map.Attribute("url").Value.Replace("@@", "&");
                    ms.MaxZoom = Convert.ToInt32(map.Attribute("max_zoom").Value);
                    ms.ServerCount = Convert.ToInt32(map.Attribute("server_count").Value);
                    ms.ParaType = pt;
                    ms.FileExtension = map.Attribute("ext").Value;
                    ms.IconFile = map.Attribute("icon_file").Value;
                    ms.SpecialName = map.Attribute("short_description").Value;
                    // Convert.ToBoolean accepts only true or false, in any letter case. A value
                    // such as 1 throws, and the whole load falls back to the default list.
                    ms.IsDownloadable = Convert.ToBoolean(GetAttribute(map, "is_download", "false"));
                    ms.DownloadLimit = Convert.ToInt64(GetAttribute(map, "download_limit", "0"));
                    ms.DownloadMaxThreads = Convert.ToInt32(GetAttribute(map, "download_max_threads", "2"));
                    ms.DownloadMaxZoom = Convert.ToInt32(GetAttribute(map, "download_max_zoom", "16"));
                    ms.CopyrightLong = GetAttribute(map, "copyright_long", "");
                    ms.CopyrightURL = GetAttribute(map, "copyright_url", "");
                    ms.Description = GetAttribute(map, "description", "");
                    ms.Coverage = GetAttribute(map, "coverage", "unknown");
                    ms.UserAgent = GetAttribute(map, "user_agent", "");
                    ms.UserAgentDownload = GetAttribute(map, "user_agent_download", "");
                    ms.PingUsage = GetAttribute(map, "usage_ping", "");
                    ms.PingDownload = GetAttribute(map, "download_ping", "");
                    ms.IsOverlay = Convert.ToBoolean(GetAttribute(map, "is_overlay_only", "false"));
                    ms.Regional = GetAttribute(map, "regional", "World");

                    // When a settings entry has the same name as a kept user source (ignoring
                    // case), only the download, user agent, ping and overlay settings are copied
                    // onto the kept source. Its URL, key and other fields stay as they were.
                    if (mySources.Contains(ms.Name.ToUpper()))
                    {
                        foreach (MapSource u in myMapSources)
                        {
                            if (u.Name.ToUpper().Equals(ms.Name.ToUpper()))
                            {
                                u.IsDownloadable = ms.IsDownloadable;
                                u.DownloadLimit = ms.DownloadLimit;
                                u.DownloadMaxThreads = ms.DownloadMaxThreads;
                                u.DownloadMaxZoom = ms.DownloadMaxZoom;
                                u.UserAgent = ms.UserAgent;
                                u.PingDownload = ms.PingDownload;
                                u.PingUsage = ms.PingUsage;
                                u.IsOverlay = ms.IsOverlay;
                            }
                        }
                    }
                    // Overlay-only entries are not added. Entries that match a kept user source
                    // are not added either; the kept object comes back below instead.
                    if (!ms.IsOverlay && !mySources.Contains(ms.Name.ToUpper()))
                        Add(ms);
                    // This is set for any recognised entry whose name contains USER, overlay or
                    // not. Without such an entry, the kept user sources are dropped.
                    if (ms.Name.ToUpper().Contains("USER"))
                        bUserDefinedExists = true;
                }
                if (myMapSources.Count > 0)
                {
                    if (bUserDefinedExists)
                    {
                        // Kept sources are appended after all settings entries, in their original
                        // order. Only those that are not overlays after the update above are
                        // added.
                        foreach (MapSource u in myMapSources)
                            if (!u.IsOverlay)
                            {
                                // exclude_list on the belteto element is a comma-separated list,
                                // and a missing attribute throws. Each item is tested as a
                                // case-insensitive substring of the URL pattern. An empty item,
                                // such as one produced by a trailing comma, matches every pattern.
                                string str_user_sources = settings.Settings.Element("belteto").Attribute("exclude_list").Value;
                                string[] user_sources = str_user_sources.Split(',');
                                bool bCnt = false;
                                foreach (string s in user_sources)
                                {
                                    if (u.UrlPattern.ToUpper().Contains(s.ToUpper()))
                                        bCnt = true;
                                }
                                if (bCnt)
                                    u.UrlPattern = "http://excluded_user_setting";
                                Add(u);
                            }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Clear has already run at this point, so this reset replaces any partial list,
                // and the kept user sources are lost too.
                Init();
            }

            return false;
        }

        /// <summary>
        /// FilePath is recorded first, so a later Save() targets this path even when loading fails.
        /// </summary>
        public bool Load(string filepath)
        {
            try
            {
                FilePath = filepath;

                using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // A missing file returns false and leaves the current list as it is. An
                    // exception while opening or parsing the file is swallowed with the same
                    // result. Errors inside Load(XDocument) reset the list to the default instead.
                    if (!iso.FileExists(filepath)) return false;

                    using (IsolatedStorageFileStream isfs = iso.OpenFile(filepath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        XDocument settings = XDocument.Load(isfs);
                        return Load(settings);
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Reads the maaloo/maps layout that Save writes. Only key and name are required; max_zoom
        /// defaults to 18 and server_count to 2. Overlay entries are added like any other, and
        /// there is no merging of user sources.
        /// </summary>
        public bool Load(XDocument settings)
        {
            try
            {
                Clear();
                foreach (XElement map in settings.Element("maaloo").Element("maps").Elements("map"))
                {
                    MapSource ms = null;

                    string pt = map.Attribute("paratype").Value;

                    if (pt.Equals("osm"))
                        ms = new MapSourceOSM();
                    else if (pt.Equals("bing"))
                        ms = new MapSourceBing();
                    else if (pt.Equals("yahoo"))
                        ms = new MapSourceYahoo();
                    else if (pt.Equals("google"))
                        ms = new MapSourceGoogle();
                    else if (pt.Equals("mapy"))
                        ms = new MapSourceMapy();
                    else continue;

                    ms.Key = map.Attribute("key").Value;
                    ms.Name = map.Attribute("name").Value;
                    ms.Names.Clear();
                    ms.Names.Add("en", ms.Name);
                    // Save writes no name_de, user_agent, usage_ping or download_ping attributes,
                    // so after a save and reload these come back as empty strings.
                    ms.Names.Add("de", GetAttribute(map, "name_de", ""));
                    ms.Owner = GetAttribute(map, "owner", "");
                    ms.Copyright = GetAttribute(map, "copyright", "");
                    ms.Folder = GetAttribute(map, "path", "");
                    ms.UrlPattern = GetAttribute(map, "url", "").Replace("@@", "&");
                    ms.MaxZoom = Convert.ToInt32(GetAttribute(map, "max_zoom", "18"));
                    ms.ServerCount = Convert.ToInt32(GetAttribute(map, "server_count", "2"));
                    ms.ParaType = pt;
                    ms.FileExtension = GetAttribute(map, "ext", "");
                    ms.IconFile = GetAttribute(map, "icon_file", "");
                    ms.SpecialName = GetAttribute(map, "short_description", "");
                    ms.IsDownloadable = Convert.ToBoolean(GetAttribute(map, "is_download", "false"));
                    ms.DownloadLimit = Convert.ToInt64(GetAttribute(map, "download_limit", "0"));
                    ms.DownloadMaxThreads = Convert.ToInt32(GetAttribute(map, "download_max_threads", "2"));
                    ms.DownloadMaxZoom = Convert.ToInt32(GetAttribute(map, "download_max_zoom", "16"));
                    ms.CopyrightLong = GetAttribute(map, "copyright_long", "");
                    ms.CopyrightURL = GetAttribute(map, "copyright_url", "");
                    ms.Description = GetAttribute(map, "description", "");
                    ms.Coverage = GetAttribute(map, "coverage", "unknown");
                    ms.UserAgent = GetAttribute(map, "user_agent", "");
                    ms.PingUsage = GetAttribute(map, "usage_ping", "");
                    ms.PingDownload = GetAttribute(map, "download_ping", "");
                    ms.IsOverlay = Convert.ToBoolean(GetAttribute(map, "is_overlay_only", "false"));
                    ms.Regional = GetAttribute(map, "regional", "World");

                    Add(ms);
                }
                return true;
            }
            catch (Exception)
            {
                Init();
            }

            return false;
        }

        /// <summary>
        /// Load(string) sets this field. While it is empty, Save() without arguments writes nothing
        /// and returns false.
        /// </summary>
        public string FilePath = string.Empty;
        public bool Save()
        {
            return (FilePath.Length > 0) && Save(FilePath);
        }

        /// <summary>
        /// Writes each source as a map element, in collection order. If a string property is null,
        /// XAttribute throws and the method returns false. Because the document is built first, the
        /// existing file is left untouched in that case.
        /// </summary>
        public bool Save(string filepath)
        {
            try
            {
                CultureInfo ci = new CultureInfo("en-US");
                XDocument xdoc = new XDocument();
                xdoc.Add(new XElement("maaloo"));
                xdoc.Element("maaloo").Add(new XElement("maps"));
                foreach (MapSource ms in this)
                {
                    XElement xe = new XElement("map");
                    xe.Add(new XAttribute("key", ms.Key));
                    xe.Add(new XAttribute("name", ms.Name));
                    xe.Add(new XAttribute("owner", ms.Owner));
                    xe.Add(new XAttribute("short_description", ms.SpecialName));
                    xe.Add(new XAttribute("path", ms.Folder));
                    xe.Add(new XAttribute("url", ms.UrlPattern.Replace("&", "@@")));
                    xe.Add(new XAttribute("icon_file", ms.IconFile));
                    xe.Add(new XAttribute("server_count", ms.ServerCount));
                    xe.Add(new XAttribute("paratype", ms.ParaType));
                    xe.Add(new XAttribute("ext", ms.FileExtension));
                    xe.Add(new XAttribute("max_zoom", ms.MaxZoom));
                    xe.Add(new XAttribute("copyright", ms.Copyright));
                    xe.Add(new XAttribute("regional", ms.Regional));
                    xe.Add(new XAttribute("is_overlay_only", ms.IsOverlay));
                    xe.Add(new XAttribute("is_download", ms.IsDownloadable));
                    xe.Add(new XAttribute("coverage", ms.Coverage));
                    xe.Add(new XAttribute("download_limit", ms.DownloadLimit));
                    xe.Add(new XAttribute("description", ms.Description));
                    xe.Add(new XAttribute("copyright_long", ms.CopyrightLong));
                    xe.Add(new XAttribute("copyright_url", ms.CopyrightURL));
                    xe.Add(new XAttribute("download_max_zoom", ms.DownloadMaxZoom));
                    xe.Add(new XAttribute("download_max_threads", ms.DownloadMaxThreads));
                    xdoc.Element("maaloo").Element("maps").Add(xe);
                }
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The old file is deleted before the new one is created, so a failure while
                    // writing after this point leaves no complete copy.
                    if (isf.FileExists(filepath))
                        isf.DeleteFile(filepath);
                    using (IsolatedStorageFileStream isfs = isf.CreateFile(filepath))
                        xdoc.Save(isfs);
                }
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Returns def when the element or the attribute is absent. An attribute that is present
        /// but empty is returned as an empty string, and Convert.ToInt32 or ToBoolean then throws
        /// on it.
        /// </summary>
        protected string GetAttribute(XElement xe, string attribute, string def)
        {
            if (xe == null)
                return def;

            if (xe.Attribute(attribute) == null)
                return def;

            return xe.Attribute(attribute).Value;
        }

        /// <summary>
        /// Returns key unchanged if no source uses it. Otherwise it appends 2, 3 and so on and
        /// returns the first free form; with osm and osm2 taken, it returns osm3. If every suffix
        /// up to 999999 is taken, it returns key itself.
        /// </summary>
        public string GetUniqueKey(string key)
        {
            if (this[key] == null)
                return key;

            for (int i = 2; i < 1000000; i++)
            {
                string ret = string.Format("{0}{1}", key, i);
                if (this[ret] == null)
                    return ret;
            }
            return key;
        }




    }
}
