using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;

namespace MyTrax.Model.GCLiveAPI
{
    /// <summary>
    /// Bindable friend entry for list views. Only IsSelected and PhotoURL raise change events when
    /// set; after setting the other properties, call NotifyChanges so bound views refresh.
    /// </summary>
    public class GCFriend : INotifyPropertyChanged
    {

        #region init

        /// <summary>
        /// init GCFriend instance
        /// </summary>
        public GCFriend()
        {
            // Text fields start as empty strings rather than null, so bound text shows blank.
            Username = "";
            FoundCaches = 0;
            LastFoundCache = "";
            mPhotoURL = "";
            ID = "";
            Guid = "";
            AvatarUrl = "";
            mIsSelected = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Background color depending on IsSelected
        /// </summary>
        public string Background { get { return IsSelected ? ColorSettings.ListItemBackgroundActive : ColorSettings.ListItemBackground; } }

        /// <summary>
        /// Determines whether the Friend is selected in a list
        /// </summary>
        protected bool mIsSelected { get; set; }
        public bool IsSelected { 
            get { return mIsSelected; }
            // Events are raised only when the value actually changes, so setting the same value
            // again causes no refresh.
            set { if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    // Background has no setter and is computed from IsSelected, so its change must
                    // be raised here too.
                    NotifyPropertyChanged("Background");

                }
            }
        }

        /// <summary>
        /// GC Live unique username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Caches that this Geocacher has found
        /// </summary>
        public long FoundCaches { get; set; }

        /// <summary>
        /// Last cache found by this Geocacher
        /// </summary>
        public string LastFoundCache { get; set; }

        /// <summary>
        /// Other referal ID for the Geocacher
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// URL of the user's image
        /// </summary>
        public string AvatarUrl { get; set; }

        /// <summary>
        /// Unique user ID
        /// </summary>
        public string Guid { get; set; }

        protected string mPhotoURL { get; set; }

        /// <summary>
        /// URI of the friend photo
        /// </summary>
        public string PhotoURL {
            get { return mPhotoURL; }
            // Unlike IsSelected, this raises PhotoURL on every set, even when the value is
            // unchanged.
            set { mPhotoURL = value;
            NotifyPropertyChanged("PhotoURL");
            }
        }

        #endregion

        #region Methods

        #region Events

        /// <summary>
        /// Perform property change notification
        /// </summary>
        /// <param name="property">Property that changed</param>
        private void NotifyPropertyChanged(string property)
        {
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

        /// <summary>
        /// A group of properties changed; notify these at once
        /// </summary>
        public void NotifyChanges()
        {
            // Username, ID, Guid and AvatarUrl are not raised here, so views bound to them do not
            // refresh through this call.
            NotifyPropertyChanged("LastFoundCache");
            NotifyPropertyChanged("FoundCaches");
            NotifyPropertyChanged("PhotoURL");
            NotifyPropertyChanged("IsSelected");
            NotifyPropertyChanged("Background");
        }

        #endregion

    }
}
