/*
 * Holds one SD card list entry's file details and a selection flag. Only IsSelected raises change
 * notifications, so a bound view picks up later edits to the other properties only if it re-reads
 * them. Selecting an item also announces Background, so the view re-reads its color from
 * ColorSettings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MyTrax.Model.SDCard
{
    public class SDCardItem : INotifyPropertyChanged
    {
        public String FileName {get; set;}
        public String Path {get; set;}
        public String FileSize {get; set;}
        public String IconFile {get; set;}
        public String DateTimeText {get; set;}
        public String Id { get; set; }
        public Boolean IsDir { get; set; }
        protected Boolean mIsSelected { get;set; }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        public SDCardItem()
        {
            // Every new item starts with this icon, and nothing here changes it when IsDir is set.
            IconFile = "/MyTrax;component/Images/appbar.file.rest.png";
        }

        /// <summary>
        /// Computed with no setter, so it only refreshes in a view through the notification raised
        /// by IsSelected.
        /// </summary>
        public string Background
        {
            get  {
                if (!this.IsSelected) {
                    return ColorSettings.ListItemBackground;
                }
                else {
                    return ColorSettings.ListItemBackgroundActive;
                }
            }
        }
        public Boolean IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                // Setting the same value again raises no events.
                if (mIsSelected != value) {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    NotifyPropertyChanged("Background");
                }
            }
        }

        private void NotifyPropertyChanged(String property)
        {
            // The event is null when no handler is subscribed.
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

    }
}
