/*
 * Holds the display data for one entry in a file listing and tracks whether it is selected.
 * Setting IsSelected to a new value raises change notifications for both IsSelected and
 * Background, so bound views redraw with the matching ColorSettings color.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.ComponentModel;

namespace MyTrax.Model.Dropbox
{
    public class DropboxItem : INotifyPropertyChanged
    {
        public string FileName { get; set; }
        public string FileSize { get; set; }
        public string IconFile { get; set; }
        public string DateTimeText { get; set; }
        
        public bool IsDir { get; set; }

        public DropboxItem()
        {
            // Every new item starts with the gray file icon, which stays unless IconFile is set
            // later.
            IconFile = "/MyTrax;component/Images/appbar.file.gray.png";
        }

        protected bool mIsSelected { get; set; }
        /// <summary>
        /// Has no stored value; it is derived from IsSelected on each read, so views only learn of
        /// a change through the IsSelected setter.
        /// </summary>
        public string Background
        {
            get
            {
                if (!IsSelected)
                {
                    return ColorSettings.ListItemBackground;
                }
                else
                {
                    return ColorSettings.ListItemBackgroundActive;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                // Setting the current value again assigns nothing and raises no events.
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    NotifyPropertyChanged("Background");
                }
            }
        }

        private void NotifyPropertyChanged(String property)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
