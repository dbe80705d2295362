/*
 * Holds the cloud drive folder listing shown in the UI, built by Load from a list of name/value
 * dictionaries. Folders are always kept, while files are kept only for the map and track
 * extensions checked in Load. Sizes and dates become display text. An indexer finds items by exact
 * file name, and Current keeps the selected item's IsSelected flag in step.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Collections.ObjectModel;

namespace MyTrax.Model.Skydrive
{
    // Summary description for SkydriveList.
    // this is the collection class that will be bound to the list of cloud drive files and folders.
    public class SkydriveList : ObservableCollection<SkydriveItem>
    {
        protected SkydriveItem mCurrent;

        /// <summary>
        /// A linear, case-sensitive search that returns the first item whose FileName equals
        /// filename, or null when none does.
        /// </summary>
        public SkydriveItem this[string filename]
        {
            get
            {
                foreach (SkydriveItem item in this)
                {
                    if (item.FileName.Equals(filename))
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        public SkydriveItem Current
        {
            get { return mCurrent; }
            // Clears IsSelected on the old item before marking the new one. Selecting only through
            // this property keeps at most one item flagged. Setting null clears the selection.
            set
            {
                if (mCurrent != null)
                {
                    mCurrent.IsSelected = false;
                }
                mCurrent = value;
                if (mCurrent != null)
                {
                    mCurrent.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Each entry must be an IDictionary with string "type", "name" and "id" values. Files also
        /// need "size" and "updated_time". A missing key or wrong type throws, and the throw
        /// happens after the list has been cleared.
        /// </summary>
        public void Load(List<object> data)
        {
            this.Clear();
            foreach (IDictionary<string, object> entry in data)
            {
                bool isFolder = ((string)entry["type"]).Equals("folder");
                string name = (string)entry["name"];
                string id = (string)entry["id"];

                if (isFolder)
                {
                    SkydriveItem folder = new SkydriveItem();
                    folder.FileName = name;
                    folder.FileSize = "[Directory]";
                    folder.DateTimeText = string.Empty;
                    folder.IconFile = "/MyTrax;component/Images/appbar.folder.gray.png";
                    folder.Id = id;
                    folder.IsDir = true;
                    this.Add(folder);
                }
                else
                {
                    // check to see if it is a known file type
                    if (name.ToLower().EndsWith(".gpx")
                        || name.ToLower().EndsWith(".zip")
                        || name.ToLower().EndsWith(".gemf")
                        || name.ToLower().EndsWith(".vmap")
                        || name.ToLower().EndsWith(".map"))
                    {
                        SkydriveItem file = new SkydriveItem();
                        file.FileName = name;
                        file.FileSize = GetSizeText(Convert.ToInt64(entry["size"]));
                        DateTime d = Convert.ToDateTime(entry["updated_time"]);
                        // Shows the short date followed by the short time, both in the current
                        // culture.
                        file.DateTimeText = d.Date.ToShortDateString() + " " + d.ToShortTimeString();
                        file.IconFile = "/MyTrax;component/Images/appbar.file.gray.png";
                        file.Id = id;
                        file.IsDir = false;
                        this.Add(file);
                    }
                }
            }
        }

        /// <summary>
        /// Divides by 1024 at most twice, only when the value is strictly above 1024. So 1024 gives
        /// "1024.00 Bytes", 1536 gives "1.50 KB" and 5242880 gives "5.00 MB"; anything larger is
        /// still shown in MB.
        /// </summary>
        protected string GetSizeText(Int64 filesize)
        {
            double new_size = (double)filesize;
            string size = "Bytes";
            // make it easier to read
            if (new_size > 1024)
            {
                new_size = new_size / 1024;
                size = "KB";
                if (new_size > 1024)
                {
                    new_size = new_size / 1024;
                    size = "MB";
                }
            }
            return String.Format("{0:0.00} {1}", new_size, size);
        }

    }
}
