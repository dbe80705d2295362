using System;
using System.Collections.Generic;

namespace MyTrax
{
    /// <summary>
    /// The languages offered in the settings: ShortKeys, the names shown for them and the
    /// culture each one stands for, all in the same order.
    /// </summary>
    public class LocalizationManager
    {
        protected List<string> mNames = new List<string> { "English", "Deutsch" };
        protected List<string> mCultures = new List<string> { "en-US", "de-DE" };

        public List<string> ShortKeys { get; protected set; }

        public LocalizationManager()
        {
            ShortKeys = new List<string> { "en", "de" };
        }

        public List<string> GetLanguageNames()
        {
            return mNames;
        }

        /// <summary>
        /// An unknown short key gives the first language.
        /// </summary>
        public string GetLanguageOfShortKey(string shortKey)
        {
            int index = ShortKeys.IndexOf(shortKey);
            return mCultures[index < 0 ? 0 : index];
        }
    }
}
