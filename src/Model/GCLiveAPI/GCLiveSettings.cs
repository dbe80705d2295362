/*
 * Holds live API credentials and app details, saved to isolated storage with SharpSerializer in
 * binary format under a default file name. Load returns null when the file is missing or
 * unreadable, so callers must supply their own defaults, and Save ignores errors.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using Polenter.Serialization;

namespace MyTrax.Model.GCLiveAPI
{
     public class GCLiveSettings
    {
        #region public fields

        public string AccessToken { get; set; }
        public string ConnectionString { get; set; }
        public string UniqueID { get; set; }
        public string AppVersion { get; set; }
        public string UserName { get; set; }
        public bool IsBasic { get; set; }
        #endregion

        #region public members
        public GCLiveSettings()
        {
            AccessToken = string.Empty;
            ConnectionString = string.Empty;
            UniqueID = string.Empty;
            UserName = string.Empty;
            // GCAccountDetails sends this value as the application version in its device info.
            AppVersion = "1.6";
            IsBasic = true;
        }

        /// <summary>
        /// Unlike GCFriends.Load it does not retry, and it returns null instead of an empty object.
        /// </summary>
        static public GCLiveSettings Load(string file = "gc_live_settings.xml")
        {
            try
            {
                SharpSerializer serializer = new SharpSerializer(true);
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    //check if file exists
                    if (isf.FileExists(file))
                    {
                        using (var isfs = new IsolatedStorageFileStream(file, FileMode.Open, isf))
                        {
                            return (GCLiveSettings)serializer.Deserialize(isfs);
                        }            
                    }            
                }
                    
            }
            catch (Exception)
            {
            }            
            return null;               
        }

        /// <summary>
        /// FileMode.Create replaces any earlier file; a failure is swallowed, so callers cannot
        /// tell whether the settings were saved.
        /// </summary>
        public void Save(string file = "gc_live_settings.xml")
        {
            try
            {
                SharpSerializer serializer = new SharpSerializer(true);
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var isfs = new IsolatedStorageFileStream(file, FileMode.Create, isf))
                    {
                        serializer.Serialize(this, isfs);
                        isfs.Close();
                    }
                }                  
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
