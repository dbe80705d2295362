/*
 * Holds one map vector file's name, URL, byte size, metadata and sub-file lists for display in a
 * bound list. The Background color is derived from the selection state, so setting IsSelected
 * raises change notifications for both IsSelected and Background.
 */
using System.Collections.Generic;
using System.ComponentModel;
using MyTrax.Model.MapVector.Types;

namespace MyTrax.Model.MapVector
{
    public class MapVectorFile: INotifyPropertyChanged
    {
        protected string mFileName { get; set; }
        protected bool mIsSelected { get; set; }

        public long FileSizeBytes { get; set; }
        public string FileURL { get; set; }

        
        public MetaData MetaData { get; set; }
        public List<SubFile> SubFiles { get; set; }
        public List<SubFile> SubFilesByZoom { get; set; }

        /// <summary>
        /// FileName and FileURL start empty rather than null, while MetaData and both sub-file
        /// lists stay null until assigned.
        /// </summary>
        public MapVectorFile()
        {
            FileName = string.Empty;
            FileURL = string.Empty;

            FileSizeBytes = 0;
        }

        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }

        public string FileSizeMB
        {
            // Divides by 1024 twice and appends a literal MB, so 1572864 bytes gives "1.50 MB".
            get { return string.Format("{0:0.00 MB}" ,((double)(FileSizeBytes) / 1024.0) / 1024.0); }
        }
        public string Background
        {
            get
            {
                if (IsSelected)
                {
                    return ColorSettings.ListItemBackgroundActive;
                }
                else
                    return ColorSettings.ListItemBackground;
            }
        }


        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                // Setting the current value again raises no notifications.
                if (mIsSelected != value)
                {

                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    // Background has no setter, so it needs its own notification to refresh.
                    NotifyPropertyChanged("Background");
                }
            }
        }

        // ViewModel implementation for Notifying Properties to data bind
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string property)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

}
