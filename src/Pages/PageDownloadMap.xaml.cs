/*
 * Shows and controls the download of the map tiles of one area through the shared
 * MapTileDownloader. Loaded subscribes to progress and completion and, unless a download is
 * already running, picks the tile source from the area's map code, prepares the loaders and starts
 * loading. Progress changes update the text, and completion records the area in the downloaded
 * maps and returns to the previous page. Back key and the Cancel button stop the download, asking
 * first if one is running; Unloaded removes the handlers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Phone.Controls;
using MyTrax.Model.MapPresentation;

namespace MyTrax.Pages
{
    public partial class PageDownloadMap : PhoneApplicationPage
    {
        public PageDownloadMap()
        {
            InitializeComponent();
            App.AppBarRenameLabels(ApplicationBar);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            MapTileDownloader downloader = App.MapTileDownloader;
            downloader.PropertyChanged += MapTileDownloader_PropertyChanged;
            downloader.DownloadDone += MapTileDownloader_DownloadDone;
            txtName.Text = downloader.Collector.Name;
            // A running download keeps going; the page only subscribes again to show its progress.
            if (downloader.InProgress)
                return;

            // Also runs when the page comes back after deactivation stopped the download; tiles already on disk are skipped.
            string code = downloader.Collector.MapCode;
            // Codes beginning with "USER", in any case, come from the user's own sources; all
            // others from the built-in sources.
            downloader.Source = code.ToUpper().StartsWith("USER") ? App.MapSourcesUser[code] : App.MapSources[code];
            // Loaders are created once, with as many threads as the source allows, and reused by
            // later downloads.
            if (downloader.Loaders.Count == 0)
                downloader.InitLoaders(downloader.Source.DownloadMaxThreads);
            downloader.ReleaseLoaders();
            if (!downloader.StartLoad(0))
            {
                MessageBox.Show(AppResources.String_Download_not_started, AppResources.String_Error, MessageBoxButton.OK);
            }
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.MapTileDownloader.PropertyChanged -= MapTileDownloader_PropertyChanged;
            App.MapTileDownloader.DownloadDone -= MapTileDownloader_DownloadDone;
        }

        private void MapTileDownloader_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on every property change of the downloader, showing for example "40 % (120 /
            // 300)".
            txtProgress.Text = string.Format("{0} ({1} / {2})", App.MapTileDownloader.PercentageDoneText, App.MapTileDownloader.TilesDoneCount, App.MapTileDownloader.TilesCount);
        }

        private void MapTileDownloader_DownloadDone(object sender, EventArgs e)
        {
            // A refresh, or a resumed one, reloads an area that is already in the list.
            if (App.DownloadedMaps.GetByName(App.MapTileDownloader.Collector.Name) == null)
            {
                App.DownloadedMaps.Add(App.MapTileDownloader.Collector);
                App.DownloadedMaps.Save();
            }
            MessageBox.Show(AppResources.String_Download_Success_Map, AppResources.String_Success, MessageBoxButton.OK);
            NavigationService.GoBack();
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            // Cancelling the event keeps the user on the page when they decline to stop a running
            // download.
            e.Cancel = !StopDownload();
        }

        private void AppBar_Cancel(object sender, EventArgs e)
        {
            if (StopDownload())
                NavigationService.GoBack();
        }

        protected bool StopDownload()
        {
            // Asks only while a download runs; Stop is called in every other case, including when
            // nothing runs.
            if (App.MapTileDownloader.InProgress && MessageBox.Show(AppResources.String_Want_Stop_Download, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                return false;
            App.MapTileDownloader.Stop();
            return true;
        }
    }
}
