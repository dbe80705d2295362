/*
 * Keeps a settings XML document that is loaded from isolated storage and refreshed from a web
 * server. Load reads the local copy first and then starts an asynchronous download. The completion
 * handler copies selected attributes of user-named map entries from the previous settings into the
 * downloaded document, shows a version message once per tag, replaces Settings, saves it, and
 * raises SettingsUpdated. Subscribers should attach before Load, because SettingsUpdated can fire
 * twice: once after a local load and again after a download.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage; 
using System.Xml.Linq;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;

namespace MyTrax
{
    public class OnlineSettings
    {
        public XDocument Settings { get; set; }
        public bool LocalFileExist { get; set; }
        /// <summary>
        /// Public field that the shown code never assigns or reads.
        /// </summary>
        public List<XElement> KeepElements; 
        /// <summary>
        /// A single client serves every refresh, and its completion handler is attached once in the
        /// constructor.
        /// </summary>
        protected WebClient mWebClient = new WebClient();
        public event EventHandler<EventArgs> SettingsUpdated;
        public event EventHandler<EventArgs> FailedToUpdateSettings;

        public OnlineSettings()
        {
            Settings = null;
            LocalFileExist = false;
            mWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(mWebClient_DownloadStringCompleted);
        }

        /// <summary>
        /// Both branches start the online refresh, so a refresh is attempted even when a local file
        /// exists; the method always returns true whatever the outcome.
        /// </summary>
        public bool Load()
        {
            if(LoadLocal())
            {
                UpdateOnline();
            }else
            {
                //Settings aren't present 
                UpdateOnline();
            }
            return true;
        }

        public bool LoadLocal()
        {
            String fileName = "online_settings_local.xml";
            try
            {
                using (IsolatedStorageFile IsolatedStore1 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (IsolatedStore1.FileExists(fileName))
                    {
                        LocalFileExist = true;
                        using (Stream stream = IsolatedStore1.OpenFile(fileName, FileMode.Open))
                        {
                            Settings = XDocument.Load(stream);
                        }
                        // Raised synchronously inside Load, before any download starts, so
                        // handlers see the cached document first.
                        if (SettingsUpdated != null)
                            SettingsUpdated(this, new EventArgs());
                        return true;
                    }
                }
            }
            catch (Exception)
            {

            }
            // Reached when the file is absent or on any exception; the empty catch swallows read
            // and parse errors, and Settings keeps its previous value because assignment happens
            // only after a successful parse.
            return false;
        }

        /// <summary>
        /// CreateFile overwrites any previous file. If Settings is null, the NullReferenceException
        /// is caught and false is returned.
        /// </summary>
        public bool SaveLocal()
        {
            try
            {
                using (IsolatedStorageFile IsolatedStore1 = IsolatedStorageFile.GetUserStoreForApplication())
                using (var stream = IsolatedStore1.CreateFile("online_settings_local.xml"))
                {
                    Settings.Save(stream);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Without a network nothing is requested, and neither SettingsUpdated nor
        /// FailedToUpdateSettings fires for this attempt.
        /// </summary>
        protected bool UpdateOnline()
        {            
            if(NetworkInterface.GetIsNetworkAvailable()){
                // The query value comes from the current time as an OLE date, so each request URL
                // differs and a cached response is not reused.
                var url = string.Format("http://www.settings-host.example/online_settings_outdoor_1509.xml?random={0}", DateTime.Now.ToOADate().ToString());
                mWebClient.DownloadStringAsync(new Uri(url));
            }
            return true;
           
        }

        void mWebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                List<XElement> keepThisElements = new List<XElement>();
                // Gathers the map elements whose name attribute contains "USER" in any case, from
                // the settings held before this download; a map element without a name attribute
                // throws and ends in FailedToUpdateSettings.
                if (Settings != null && Settings.Element("belteto") != null)
                {
                    foreach (XElement item in Settings.Element("belteto").Element("maps").Elements("map"))
                    {
                        if (item.Attribute("name").Value.ToUpper().Contains("USER"))
                        {
                            keepThisElements.Add(item);
                        }
                    }
                }

                // Reading Result throws when the download failed or was cancelled, which routes to
                // the catch and raises FailedToUpdateSettings.
                var new_source = e.Result;
                var xdoc = XDocument.Parse(new_source);
                xdoc.Element("belteto").Add(new XAttribute("LocalDate", DateTime.Now.ToShortDateString()));

                if(xdoc.Element("belteto").Attribute("version_info_tag") != null){
                    var tag = xdoc.Element("belteto").Attribute("version_info_tag"); 
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // A marker file named after the tag value records that its message was
                        // shown, so each distinct tag value produces the message once per install.
                        if (!store.FileExists("version_info_tag_" + tag.Value + ".tag"))
                        {
                            //show new version
                            var stream = store.CreateFile("version_info_tag_" + tag.Value + ".tag");
                            stream.WriteByte(0x1);
                            stream.Close();
                            tag = xdoc.Element("belteto").Attribute("version_info");
                            if (tag != null)
                            {
                                MessageBox.Show(tag.Value, "Info", MessageBoxButton.OK);
                            }
                        }
                    }
                }

                //test if this different map sources variations should be kept
                List<string> keepTheseAttributes = new List<string>();
                // Only these five attributes are carried over from kept maps; any other attribute
                // takes the downloaded value.
                keepTheseAttributes.Add("url");
                keepTheseAttributes.Add("server_count");
                keepTheseAttributes.Add("paratype");
                keepTheseAttributes.Add("ext");
                keepTheseAttributes.Add("max_zoom");

                foreach (XElement keeper in keepThisElements)
                {
                    var map_key = keeper.Attribute("key").Value;
                    foreach (XElement item in xdoc.Element("belteto").Element("maps").Elements("map"))
                    {
                        // Example: a kept map with key "k1" and url A, and a downloaded map with
                        // key "k1" and url B, ends with url A. An attribute present only on the
                        // kept element is not added, because the loop covers only the downloaded
                        // element's attributes.
                        if (item.Attribute("key").Value.Equals(map_key))
                        {
                            //set the url and stuff
                            foreach (XAttribute attr in item.Attributes())
                            {
                                if (keeper.Attribute(attr.Name) != null && keepTheseAttributes.Contains(attr.Name.LocalName))
                                {
                                    attr.Value = keeper.Attribute(attr.Name).Value;
                                }
                            }                            
                        }
                    }
                }


                
                        
                this.Settings = xdoc;

                // The result of SaveLocal is ignored, so SettingsUpdated fires even when saving
                // fails.
                SaveLocal();
                if(SettingsUpdated != null)
                    SettingsUpdated(this, new EventArgs());
            }
            catch (Exception)
            {
                if (FailedToUpdateSettings != null)
                    FailedToUpdateSettings(this, new EventArgs());
            }
        }
    }
}
