/*
 * Lists one folder of the first external storage device (the SD card) into Items, then raises
 * ListUpdated so bound views can refresh. List is async void, so Init and List return before the
 * listing finishes. Callers should read Items, GetFilesOnly or GetFoldersOnly only after
 * ListUpdated fires. KnownExtensions and KnownIcons act as parallel lists: when extensions are
 * given, only matching files are kept, and each file takes the icon at the same index. The device
 * handle is found once and reused on later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Microsoft.Phone.Storage;

namespace MyTrax.Model.SDCard
{
    public class SDCardLister
    {
        /// <summary>
        /// Cleared and refilled on each successful List call.
        /// </summary>
        public SDCardList Items { get; set; }
        public bool SDCardAvailable { get; set; }
        /// <summary>
        /// Upper-case extensions without the dot, such as "GPX", because file extensions are
        /// upper-cased before lookup. When the list is empty, every file is listed.
        /// </summary>
        public List<string> KnownExtensions { get; set; }
        /// <summary>
        /// Must have one entry per KnownExtensions entry, in the same order, because the icon is
        /// picked by KnownExtensions.IndexOf.
        /// </summary>
        public List<string> KnownIcons { get; set; }
        public string Path { get; set; }
        

        /// <summary>
        /// Stays null while no device has been found, so each List call searches again until one
        /// appears.
        /// </summary>
        protected ExternalStorageDevice mESD;
        public event EventHandler<EventArgs> ListUpdated;
        
        public SDCardLister()
        {
            Items = new SDCardList();
            SDCardAvailable = false;
            KnownExtensions = new List<string>();
            KnownIcons = new List<string>();
        }

        public void Init(string path, string alternate_path = "")
        {
            List(path, alternate_path);
        }

        /// <summary>
        /// Any exception, including a missing folder, is swallowed. In that case ListUpdated is not
        /// raised, and Items keeps whatever was added before the failure.
        /// </summary>
        public async void List(string path, string alternate_path = "")
        {
            try
            {
                Path = path;
                // get access to the device
                if (mESD == null)
                {
                    ExternalStorageDevice esd = null;
                    // Only the first device returned is used; the loop breaks after taking it.
                    foreach (ExternalStorageDevice ESD in await ExternalStorage.GetExternalStorageDevicesAsync())
                    {
                        esd = ESD;
                        break;
                    }
                    mESD = esd;
                }

                if (mESD != null)
                {
                    SDCardAvailable = true;
                    // Cleared only once a device exists. With no card, the previous Items and
                    // SDCardAvailable are left as they were.
                    Items.Clear();
                    
                    // now drill down the path to get to our folder
                    ExternalStorageFolder folder = null;
                    if (Path.Length > 0)
                    {
                        bool bad = false;
                        try
                        {
                            folder = await mESD.GetFolderAsync(Path);
                        }
                        catch
                        {                        
                            bad = true;
                        }
                        // The alternate path is tried only when the primary lookup threw. On
                        // success it replaces Path, so the next List call uses it directly.
                        if (bad && alternate_path.Length > 0)
                        {
                            folder = await mESD.GetFolderAsync(alternate_path);
                            // now we have it, so make it the new path
                            Path = alternate_path;
                        }
                    }
                    else
                    {
                        folder = mESD.RootFolder;
                    }

                    // get any folders
                    foreach (ExternalStorageFolder subdir in await folder.GetFoldersAsync())
                    {
                        SDCardItem item = new SDCardItem();
                        item.FileName = subdir.Name;
                        item.Path = folder.Path;
                        // The UTC modification date is used, so near midnight it can differ from
                        // the local date.
                        item.DateTimeText = subdir.DateModified.UtcDateTime.ToShortDateString();
                        item.IsDir = true;
                        item.IsSelected = false;
                        item.IconFile = "/MyTrax;component/Images/appbar.folder.rest.png";
                        Items.Add(item);
                    }

                    // get all the files
                    foreach (ExternalStorageFile file in await folder.GetFilesAsync())
                    {
                        string extension = string.Empty;
                        // Example: "track.gpx" gives index 5 and extension "gpx". A name starting
                        // with a dot, such as ".hidden", gives index 0 and an empty extension.
                        int parts = file.Name.LastIndexOf('.');
                        if (parts > 0)
                        {
                            extension = file.Name.Substring(parts+1, file.Name.Length - parts - 1);
                        }
                        // Files are kept when no filter is set or their upper-cased extension is
                        // in KnownExtensions.
                        if (KnownExtensions.Count == 0 || (KnownExtensions.Contains(extension.ToUpper())))
                        {
                            SDCardItem item = new SDCardItem();
                            item.FileName = file.Name;
                            item.Path = "/" + folder.Path;
                            item.DateTimeText = file.DateModified.UtcDateTime.ToShortDateString();
                            item.IsDir = false;
                            item.IsSelected = false;
                            // With a filter set, the icon comes from the KnownIcons entry that
                            // parallels the matched extension. Without a filter, a generic file
                            // icon is used.
                            item.IconFile = (KnownExtensions.Count == 0) ? "/MyTrax;component/Images/appbar.file.rest.png" : KnownIcons[KnownExtensions.IndexOf(extension.ToUpper())];
                            Items.Add(item);
                        }
                    }

                    // indicate we have been updated, so subscribers can refresh
                    if (ListUpdated != null)
                    {
                        ListUpdated(this, new EventArgs());
                    }
                }
            }
            catch (Exception)
            {
                // NOP
            }
        }

        /// <summary>
        /// Returns a new SDCardList holding the same item objects, in listing order, so changing an
        /// item's state shows in both lists.
        /// </summary>
        public SDCardList GetFilesOnly()
        {
            SDCardList result = new SDCardList();
            // create a new collection with just the files
            foreach (SDCardItem item in Items)
            {
                if (!item.IsDir)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        public SDCardList GetFoldersOnly()
        {
            SDCardList result = new SDCardList();
            // create a new collection with just the folders
            foreach (SDCardItem item in Items)
            {
                if (item.IsDir)
                {
                    result.Add(item);
                }
            }
            return result;
        }

    }
}
