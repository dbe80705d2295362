/*
 * Holds one file or folder entry for a list view; setting IsSelected raises PropertyChanged for
 * both IsSelected and the derived Background, so a bound row restyles itself.
 */
using System.ComponentModel;

namespace MyTrax.Model.Skydrive
{
    public class SkydriveItem : INotifyPropertyChanged
    {
        public string FileName { get; set; }
        public string FileSize { get; set; }
        public string IconFile { get; set; }
        public string DateTimeText { get; set; }
        public string Id { get; set; }
        public bool IsDir { get; set; }

        public SkydriveItem()
        {
            // New items start with the gray file icon until IconFile is assigned.
            IconFile = "/MyTrax;component/Images/appbar.file.gray.png";
        }

        public string Background
        {
            get
            {
                return IsSelected
                    ? ColorSettings.ListItemBackgroundActive
                    : ColorSettings.ListItemBackground;
            }
        }

        protected bool mIsSelected { get; set; }

        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }
            set
            {
                // Assigning the current value raises no events.
                if (mIsSelected == value) return;
                mIsSelected = value;

                NotifyPropertyChanged("IsSelected");
                // Background has no setter, so this notification is the only way bindings learn
                // its colour changed.
                NotifyPropertyChanged("Background");
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string property)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // subscriber detaches in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler) handler(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
