/*
 * Lists the folders and files of one external storage device so the user can walk its folder tree.
 * ShowFiles takes the first device it finds, reads the folder named by mFilePath and refills
 * SDCardList, which is bound to SDCardListBox. Picking a folder in the list pushes the current
 * path onto mPathes and opens the child folder. AppBar_Back pops the last path and lists that
 * folder again. The state of both app bar buttons follows the selection and the depth of the path
 * stack.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Storage;
using MyTrax.Model.SDCard;

namespace MyTrax.Pages
{
    public partial class PageSDBrowser : PhoneApplicationPage
    {
        /// <summary>
        /// Device being browsed; stays null until ShowFiles finds one, and the app bar buttons are
        /// enabled only once it is set.
        /// </summary>
        protected ExternalStorageDevice mESD;
        /// <summary>
        /// Path of the folder now listed; an empty value makes ShowFiles read the device's root
        /// folder directly.
        /// </summary>
        protected string mFilePath = string.Empty;
        private SDCardList SDCardList = new SDCardList();
        /// <summary>
        /// Stack of parent paths, newest last; each folder opened adds one entry and each
        /// AppBar_Back removes one.
        /// </summary>
        protected List<string> mPathes = new List<string>();

        // Konstruktor
        public PageSDBrowser()
        {
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// Sets the list box's data context to the same SDCardList instance that ShowFiles clears
        /// and refills, so later refills show up without rebinding.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            ShowFiles();
            SDCardListBox.DataContext = SDCardList;
            ShowAppBar();
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        #endregion

        #region internal functions
        /// <summary>
        /// Rebuilds SDCardList for mFilePath, with folders first and then files. Every entry starts
        /// unselected and carries a folder or file icon. Any exception along the way is shown in a
        /// message box, and the list is left as it was at that point.
        /// </summary>
        protected async void ShowFiles()
        {
            try
            {
                // The device is looked up only once; after that, navigation reuses mESD and only
                // changes mFilePath.
                if (this.mESD == null)
                {
                    IEnumerable<ExternalStorageDevice> devices = await ExternalStorage.GetExternalStorageDevicesAsync();

                    if (devices != null)
                    {
                        // Only the first device in the sequence is used, and the loop breaks after
                        // it; with no devices mESD stays null and nothing is listed.
                        foreach (ExternalStorageDevice device in devices)
                        {
                            this.mESD = device;

                            this.mFilePath = this.mESD.RootFolder.Path;
                            break;
                        }
                    }
                }
                if (this.mESD != null)
                {
                    // Clears the old entries before the awaited reads, so the list stays empty
                    // until the new folder's contents arrive.
                    this.SDCardList.Clear();
                    ExternalStorageFolder efolder = null;
                    if (this.mFilePath.Length > 0)
                    {
                        efolder = await this.mESD.GetFolderAsync(mFilePath);
                    }
                    else
                    {
                        efolder = this.mESD.RootFolder;
                    }

                    IEnumerable<ExternalStorageFolder> efolders = await efolder.GetFoldersAsync();

                    foreach (ExternalStorageFolder e in efolders)
                    {
                        SDCardItem item = new SDCardItem();
                        item.FileName = e.Name;
                        // Shows the date as the short date of the UTC modification time, not local
                        // time.
                        item.DateTimeText = e.DateModified.UtcDateTime.ToShortDateString();
                        item.IsDir = true;
                        item.IsSelected = false;
                        item.IconFile = "/MyTrax;component/Images/appbar.folder.rest.png";
                        this.SDCardList.Add(item);
                    }

                    IEnumerable<ExternalStorageFile> efiles = await efolder.GetFilesAsync();
                    foreach (ExternalStorageFile e in efiles)
                    {
                        SDCardItem item = new SDCardItem();
                        item.FileName = e.Name;
                        item.DateTimeText = e.DateModified.UtcDateTime.ToShortDateString();
                        item.IsDir = false;
                        item.IsSelected = false;
                        item.IconFile = "/MyTrax;component/Images/appbar.file.rest.png";
                        this.SDCardList.Add(item);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }
        }

        /// <summary>
        /// Enables the first two app bar buttons only when a device has been found.
        /// </summary>
        protected void ShowAppBar()
        {
            ((ApplicationBarIconButton)this.ApplicationBar.Buttons[0]).IsEnabled = this.mESD != null;
            ((ApplicationBarIconButton)this.ApplicationBar.Buttons[1]).IsEnabled = this.mESD != null;
        }
        #endregion

        #region events

        /// <summary>
        /// A folder selection opens that folder and turns off the first button. A file selection,
        /// or clearing the selection (index -1), turns the first button on.
        /// </summary>
        private void SDCardListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SDCardListBox.SelectedIndex != -1)
            {
                var item = (SDCardItem)SDCardListBox.SelectedItem;
                this.SDCardList.Current = item;
                if (item.IsDir)
                {
                    ((ApplicationBarIconButton)this.ApplicationBar.Buttons[0]).IsEnabled = false;
                    // Saves the current path before changing it, so AppBar_Back can return to it.
                    this.mPathes.Add(mFilePath);
                    // Joins with "/" only when the current path is not empty; for example, "Root"
                    // plus folder "Tracks" gives "Root/Tracks", while "" plus "Tracks" gives
                    // "Tracks".
                    this.mFilePath = mFilePath + (mFilePath.Length > 0 ? "/" : "" ) + item.FileName;
                    this.ShowFiles();
                    ((ApplicationBarIconButton)this.ApplicationBar.Buttons[1]).IsEnabled = this.mPathes.Count > 0;
                }
                else
                {
                    ((ApplicationBarIconButton)this.ApplicationBar.Buttons[0]).IsEnabled = true;
                }
            }
            else
            {
                ((ApplicationBarIconButton)this.ApplicationBar.Buttons[0]).IsEnabled = true;
            }
        }
        #endregion
        #region AppBar
        
        private void AppBar_Download(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Restores the most recently saved path and lists it again, then enables the second button
        /// only if more saved paths remain; with an empty stack, only the button state is updated.
        /// </summary>
        private void AppBar_Back(object sender, EventArgs e)
        {
            if (this.mPathes.Count > 0)
            {
                this.mFilePath = this.mPathes[this.mPathes.Count - 1];
                this.mPathes.RemoveAt(this.mPathes.Count - 1);
                this.ShowFiles();
            }
            ((ApplicationBarIconButton)this.ApplicationBar.Buttons[1]).IsEnabled = this.mPathes.Count > 0;
        }
        #endregion
    }
}
