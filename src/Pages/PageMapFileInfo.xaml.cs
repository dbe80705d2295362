using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Polenter.Serialization;

using MyTrax.Model;
using MyTrax.Model.MapPresentation;

namespace MyTrax.Pages
{
    public partial class PageMapFileInfo : PhoneApplicationPage
    {
        #region Helper
        /// <summary>
        /// Only the empty default is ever assigned here; the page reads its file from
        /// App.MapFileInfo instead.
        /// </summary>
        private String mFilename = String.Empty;
        private MapManagerVMAP MapManager = new MapManagerVMAP();
        #endregion

        #region Constructor
        public PageMapFileInfo()
        {
            InitializeComponent();

            App.AppBarRenameLabels(this.ApplicationBar);
        }
        #endregion

        #region Navigation Events
        // Page Events
        bool mIsLoaded = false;
        /// <summary>
        /// Loaded can fire again when the user navigates back, so the flag keeps the labels from
        /// being filled again. The handlers are attached on every Loaded, because Unloaded removes
        /// them each time.
        /// </summary>
        void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!mIsLoaded)
            {
                FileInfos();
            }

            mIsLoaded = true;

            MapManager.ReadyForUsage += new EventHandler<EventArgs>(MapManager_ReadyForUsage);
            App.ImportedMaps.DeleteDone += new EventHandler<DeleteDoneEventArgs>(ImportedMaps_DeleteDone);
            App.DownloadedMaps.DeleteFilesDone += new EventHandler<DeleteDoneEventArgs>(DownloadedMaps_DeleteFilesDone);
        }

        void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a new delegate works because delegate equality compares the target and the
            // method, so the handler attached in Loaded is removed.
            MapManager.ReadyForUsage -= new EventHandler<EventArgs>(MapManager_ReadyForUsage);
            App.ImportedMaps.DeleteDone -= new EventHandler<DeleteDoneEventArgs>(ImportedMaps_DeleteDone);
            App.DownloadedMaps.DeleteFilesDone -= new EventHandler<DeleteDoneEventArgs>(DownloadedMaps_DeleteFilesDone);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Needs App.MapFileInfo to be set before navigation; a null value throws here.
        /// </summary>
        protected void FileInfos()
        {
            lblName.Text = App.MapFileInfo.FileName;
            lblSize.Text = App.MapFileInfo.FileSizeMB;
            lblType.Text = Enum.GetName(typeof(Model.MapFile.MapFileType), App.MapFileInfo.MapFileType);
            DetailsListBox.DataContext = App.MapFileInfo.InfoItems;
        }
        #endregion

        #region Navigation Events
        private void DetailsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion

        #region Map Cache
        void MapManager_ReadyForUsage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The tile cache is cleared under the fixed code "VMAP", not under this file's name.
        /// </summary>
        private void ClearCache_Click(object sender, RoutedEventArgs e)
        {
            // Clear the isolated storage for this map
            if (App.DownloadedMaps.DeleteFilesAsync(App.MapSources, "VMAP", "std", true))
            {
                // The bar keeps spinning until DeleteFilesDone clears it; if the call returns
                // false, nothing is started.
                PerformanceProgressBar.IsIndeterminate = true;
            }
        }

        void ImportedMaps_DeleteDone(object sender, DeleteDoneEventArgs e)
        {
            // Leaves the page once the map is deleted, because its details no longer exist.
            NavigationService.GoBack();
        }

        void DownloadedMaps_DeleteFilesDone(object sender, DeleteDoneEventArgs e)
        {
            // tile deletion finished
            PerformanceProgressBar.IsIndeterminate = false;
            MessageBox.Show(string.Format("{0} tiles deleted", e.DeletedTilesCount), "Deletion Complete", MessageBoxButton.OK);
        }
        #endregion

        #region Application bar events
        // File deletion
        private void appbar_delete_Click(object sender, EventArgs e)
        {
            if (App.ImportedMaps.Current != null)
            {
                // Delete from filesystem?
                MessageBoxResult result = MessageBox.Show(AppResources.String_Delete_Map_File, AppResources.String_Question, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.Cancel)
                {
                    return;
                }

                // deleting map tiles may last longer => update details page and delete item from map list afterwards
                MapTileCollector deleteItem = App.ImportedMaps.Current;
                // Clearing the selection before the asynchronous delete means the list no longer
                // points at an item that is being removed.
                App.ImportedMaps.Current = null;

                // Delete map
                if (App.ImportedMaps.DeleteAsync(App.MapSources, deleteItem))
                {
                    PerformanceProgressBar.IsIndeterminate = true;
                }
            }
        }
        #endregion
    }
}
