using System;
using System.IO.IsolatedStorage;
using System.Linq;

namespace MyTrax.Model
{
    /// <summary>
    /// Wraps the application-wide isolated storage settings. Values set here stay in memory and are
    /// only written to disk when Save is called.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        IsolatedStorageSettings settings;

        public AppSettings()
        {
            settings = IsolatedStorageSettings.ApplicationSettings;
        }

        /// <summary>
        /// Get property from isolated storage
        /// <param name="name">Name of the parameter to get</param>
        /// <param name="default_value">Default value to return if the parameter doesn't exist</param>
        /// </summary>
        public object GetProperty(string name, object default_value)
        {
            // Checking first means a missing name returns the caller's default rather than going
            // through the indexer.
            if (settings.Contains(name))
            {
                return settings[name];
            }
            else
            {
                return default_value;
            }
        }
        /// <summary>
        /// Save property to isolated storage
        /// <param name="name">Name of the parameter to set</param>
        /// <param name="value">Value assigned</param>
        /// </summary>
        public void SetProperty(string name, object value)
        {
            settings[name] = value;
        }

        /// <summary>
        /// Persist stored properties to disk
        /// </summary>
        public void Save()
        {
            settings.Save();
        }
    }
}
