using System;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using System.Windows.Media;

namespace MyTrax.Model.GCLiveAPI
{
    /// <summary>
    /// Bindable log entry for list views. Only IsSelected, IsUploaded and PhotoURL raise change
    /// events; the icon and text properties are computed on each read from the plain properties.
    /// </summary>
    public class GCLog : INotifyPropertyChanged
    {
        #region init

        /// <summary>
        /// init GCLog instance
        /// </summary>
        public GCLog()
        {
            GCCode = string.Empty;
            GCTitle = string.Empty;
            Comment = string.Empty;
            LogType = 0;
            // A new log is dated with the device's current local time.
            LogDate = DateTime.Now;
            IsFieldNote = false;
            IsFavorite = false;
            mIsUploaded = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Background color depending on IsSelected
        /// </summary>
        public string Background { get { return IsSelected ? ColorSettings.ListItemBackgroundActive : ColorSettings.ListItemBackground; } }

        /// <summary>
        /// Determines whether the Log is selected in a list
        /// </summary>
        protected bool mIsSelected { get; set; }
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                // Events are raised only when the value changes; Background is computed from
                // IsSelected, so it is raised as well.
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    NotifyPropertyChanged("Background");

                }
            }
        }

        /// <summary>
        /// Determine if this Log has been uploaded to the server
        /// </summary>
        protected bool mIsUploaded = false;
        public bool IsUploaded
        {
            get { return mIsUploaded; }
            set
            {
                mIsUploaded = value;
                NotifyPropertyChanged("Background");
                NotifyPropertyChanged("IsUploaded");
                NotifyPropertyChanged("IconUploaded");
            }
        }

        /// <summary>
        /// The code of the Geocache that has been found
        /// </summary>
        public string GCCode { get; set; }

        /// <summary>
        /// The title of the respective Geocache
        /// </summary>
        public string GCTitle { get; set; }

        /// <summary>
        /// The log's comment
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// The log type
        /// </summary>
        public long LogType { get; set; }

        /// <summary>
        /// The date and time this log was made
        /// </summary>
        public DateTime LogDate { get; set; }

        /// <summary>
        /// is the found it a field note?
        /// </summary>
        public bool IsFieldNote { get; set; }

        /// <summary>
        /// is the found it a favorite point?
        /// </summary>
        public bool IsFavorite { get; set; }

        /// <summary>
        /// address to local image
        /// </summary>
        protected string mPhotoURL = string.Empty;
        public string PhotoURL
        {
            get { return mPhotoURL; }
            set
            {
                mPhotoURL = value;
                NotifyPropertyChanged("PhotoURL");
            }
        }

        /// <summary>
        /// Returns the URL string of the stored image in iso storage
        /// </summary>
        public string PhotoUrlList
        {
            // Turns the stored relative path into an isolated-storage URI; for example,
            // "photo1.jpg" becomes "isostore:/photo1.jpg".
            get { return string.Format("isostore:/{0}", mPhotoURL); }
        }
        /// <summary>
        /// Retrieve the bitmap from the local isolated storage
        /// </summary>
        public ImageSource PhotoBitmap
        {
            get
            {
                // An empty path means the log has no photo, so the image binding gets null instead
                // of a bitmap.
                if (mPhotoURL.Length == 0) return null;  // no image

                // Each read creates a new bitmap and reads the file again; nothing is cached
                // between reads.
                BitmapImage bitmap = new BitmapImage();
                using (var File = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Opening with FileMode.Open throws if no file exists at the stored path; this
                    // getter does not catch that.
                    using (var Stream = File.OpenFile(mPhotoURL, FileMode.Open, FileAccess.Read))
                    {
                        // SetSource runs while the stream is still open; the stream and the store
                        // are disposed only after it returns.
                        bitmap.SetSource(Stream);
                    }
                }
                return bitmap;
            }
        }
        /// <summary>
        /// Returns Title of Cache
        /// </summary>
        public string Title { get { return string.Format("{0} - {1}", GCCode, GCTitle); } }

        /// <summary>
        /// Icon for uploaded state
        /// </summary>
        public string IconUploaded
        {
            // An empty string means no icon is shown for logs that are not uploaded.
            get { return IsUploaded ? "/MyTrax;component/Images/icon_ok_green.png" : ""; }
        }

        /// <summary>
        /// URL for the icon depending on the GC log type
        /// </summary>
        public string IconUrl
        {
            get
            {
                // Any log type not listed here falls back to the found icon, so every log always
                // gets an icon.
                if (LogType == 2) return "/MyTrax;component/Images/icon_found.png";
                else if (LogType == 3) return "/MyTrax;component/Images/icon_not_found.png";
                else if (LogType == 4) return "/MyTrax;component/Images/appbar.file.rest.png";
                else if (LogType == 22) return "/MyTrax;component/Images/icon_disabled.png";
                else if (LogType == 23) return "/MyTrax;component/Images/icon_enabled.png";
                else if (LogType == 45) return "/MyTrax;component/Images/icon_maintenance.png";
                else if (LogType == 46) return "/MyTrax;component/Images/icon_maintenance_green.png";

                else return "/MyTrax;component/Images/icon_found.png";
            }
        }

        /// <summary>
        /// Is the cache finally found?
        /// </summary>
        public bool IsFound { get { return LogType == 2; } }

        /// <summary>
        /// Favorite point icon
        /// </summary>
        public string IconFavorite { get { return IsFavorite ? "/MyTrax;component/Images/icon_medal.png" : ""; } }

        /// <summary>
        /// Field Note icon
        /// </summary>
        public string IconFieldNote { get { return IsFieldNote ? "/MyTrax;component/Images/appbar.file.gray.png" : ""; } }

        /// <summary>
        /// returns the date in local format
        /// </summary>
        public string LocalDateString { get { return string.Format("{0}", LogDate.ToShortDateString()); } }

        #endregion

        #region Methods

        #region Events

        /// <summary>
        /// Perform property change notification
        /// </summary>
        /// <param name="property">Property that changed</param>
        private void NotifyPropertyChanged(string property)
        {
            // PropertyChanged is null until a listener subscribes; without this check, raising it
            // would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// INotifyPropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #endregion

  
    }
}
