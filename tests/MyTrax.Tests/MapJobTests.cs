/*
 * Drives the app's map screens through the shared PhoneHost with text commands such as open, tap,
 * type, select, appbar and back, then checks the static state on App, the isolated store and the
 * recorded message boxes. Every test here shares one host and one App with the other "Phone"
 * collection tests, so a test that changes the map source, the downloaded, imported or user map
 * lists, or the downloader mode puts it back in a finally block. Dispose returns to the start page
 * and empties the back stack after each test. Asynchronous work is awaited by running the host in
 * half-second steps, with a bound, until the expected state appears.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using MyTrax.Host;
using MyTrax.Model.MapPresentation;
using MyTrax.Pages;
using Xunit;

namespace MyTrax.Tests
{
    // The map area, driven through the phone host and the loopback services.
    [Collection("Phone")]
    public class MapJobTests : IDisposable
    {
        /// <summary>
        /// Taken from the collection fixture, so every test in the collection drives the same host
        /// and sees the same App statics.
        /// </summary>
        readonly PhoneHost host;

        /// <summary>
        /// xUnit builds a new instance for each test, so the host is run for one second before
        /// every test, not once per class.
        /// </summary>
        public MapJobTests(PhoneFixture phone)
        {
            host = phone.Host;
            host.Run(1);
        }

        /// <summary>
        /// Runs after each test. Backing out of the start page is avoided by opening it, and
        /// RemoveBackEntry is called until it returns null, so a later "back" cannot land on a page
        /// left by this test.
        /// </summary>
        public void Dispose()
        {
            host.Open("/MainPanorama.xaml");
            while (host.Frame.RemoveBackEntry() != null) { }
        }

        /// <summary>
        /// Throws InvalidCastException if the named element is not a ListBox or its DataContext is
        /// not a MapSources.
        /// </summary>
        MapSources Listed(string name) => (MapSources)((ListBox)host.Find(name)).DataContext;

        [Fact]
        public void TheOnlineSettingsFillTheMapSourceList()
        {
            host.Open("/Pages/PageMapManager2.xaml");
            // The expected order is the order the page lists the world sources in. Single on the
            // regional list also fails if that list has more than one entry.
            Assert.Equal(new[] { "MQOSM", "OSM", "OCM", "BINGH", "GOOGLE" }, Listed("WorldListBox").Select(s => s.Key));
            Assert.Equal("MAPY", Listed("RegionalListBox").Single().Key);
            Assert.Equal("MAPQUEST", App.RouteManager.RouteService);
            // On a fresh store the system files count as due for an update. The vector style test
            // later waits for this to turn false and then deletes a file from the store.
            Assert.True(App.SystemFilesNeedUpdate());
        }

        [Fact]
        public void AUserMapSourceIsListedAfterARestart()
        {
            host.Open("/Pages/PageMapManager2.xaml");
            // These steps fill the add-user form, and the first app-bar button saves the source.
            host.Execute("tap ButtonAddUser");
            host.Execute("type txtName Hill shading");
            host.Execute("type txtUrl http://tiles.example/{z}/{x}/{y}.png");
            host.Execute("appbar 0");
            try
            {
                // The in-memory list is dropped before activation is raised. The page can then
                // list the source only if activation reads it back from storage, which is the
                // restart this test checks.
                App.MapSourcesUser = null;
                PhoneApplicationService.Current.RaiseActivated(false);
                host.Open("/Pages/PageMapManager2.xaml");
                MapSource user = Listed("UserListBox").Single();
                Assert.Equal("Hill shading", user.Name);
                // The source gets a generated key that begins with "USER", not a key typed by the
                // user.
                Assert.StartsWith("USER", user.Key);
                Assert.Equal("http://tiles.example/{z}/{x}/{y}.png", user.UrlPattern);
            }
            finally
            {
                // The list is emptied and written to user_maps.xml, so later tests and later runs
                // start with no user source.
                App.MapSourcesUser.Clear();
                App.MapSourcesUser.Save("user_maps.xml");
            }
        }

        [Fact]
        public void TheAreaInTheMapsBoxDownloadsThroughTheTileServiceAndTrialAllowsOnlyOne()
        {
            // The current map code and file are saved so the finally block can restore them with
            // ApplyMapSource, because downloading through the map page changes the active source.
            string code = App.MapOptions.MapCode, file = App.MapOptions.MapFile;
            try
            {
                host.Open("/Pages/PageMapManager2.xaml");
                host.Execute("select Pivot 1");
                // Index 0 of the world list is MQOSM, the first key expected by
                // TheOnlineSettingsFillTheMapSourceList. The second app-bar button then opens the
                // map page with the download box.
                host.Execute("select WorldListBox 0");
                host.Execute("appbar 1");
                Assert.IsType<PageMap>(host.Page);
                // The box's margins and size are client pixels. Its top-left and bottom-right
                // corners are turned into world positions, which gives the area the download
                // should cover.
                var box = (System.Windows.FrameworkElement)host.Find("DownloadArea");
                MyTrax.Model.PointD from = App.MapProjection.ClientToWorldPos((int)box.Margin.Left, (int)box.Margin.Top);
                MyTrax.Model.PointD to = App.MapProjection.ClientToWorldPos((int)(box.Margin.Left + box.Width), (int)(box.Margin.Top + box.Height));
                host.Execute("appbar 0");
                // The loop waits at most 60 × 0.5 = 30 seconds of host time for the area to appear
                // in DownloadedMaps.
                for (int i = 0; i < 60 && App.DownloadedMaps.Count == 0; i++)
                    host.Run(0.5);
                MapTileCollector area = App.DownloadedMaps.Single();
                Assert.Equal("MQOSM", area.MapCode);
                // Screen y grows downward, so the top-left corner gives the maximum latitude and
                // the minimum longitude, and the bottom-right corner gives the minimum latitude
                // and the maximum longitude.
                Assert.Equal(new[] { to.Latitude, from.Latitude, from.Longitude, to.Longitude },
                    new[] { area.BoundingBox.LatMin, area.BoundingBox.LatMax, area.BoundingBox.LonMin, area.BoundingBox.LonMax });
                // This guards against a box of zero size, where the equality check above would
                // pass with equal bounds.
                Assert.True(area.BoundingBox.LatMax > area.BoundingBox.LatMin && area.BoundingBox.LonMax > area.BoundingBox.LonMin);
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    Assert.All(area.GetTiles(), tile => Assert.True(store.FileExists("mqosm\\" + tile + ".jpg")));

                host.Open("/Pages/PageMapManager2.xaml");
                host.Execute("select Pivot 1");
                host.Execute("select WorldListBox 0");
                host.Execute("appbar 1");
                Assert.IsType<PageMapManager2>(host.Page);
                // A second download of the same kind is refused while one area is already stored.
                // The page stays open, and the last message ends with the trial limit text.
                Assert.EndsWith(AppResources.String_Trial_Download_Limit, System.Windows.MessageBox.Shown.Last());
            }
            finally
            {
                // The finally block restores the map source and empties the downloaded list, even
                // if an assertion failed. Both are saved, so later tests start with no areas.
                App.ApplyMapSource(code, file, false);
                App.DownloadedMaps.Clear();
                App.DownloadedMaps.Save();
            }
        }

        [Fact]
        public void RefreshInTheMapInfoLoadsTheAreaAgain()
        {
            // The area has a single zoom level (13 to 13) over a box about 0.01° wide, so its tile
            // list stays small.
            var area = new MapTileCollector { MapCode = "MQOSM", Zoom = 13, ZoomTo = 13, Name = "to refresh" };
            area.BoundingBox.Set(49.45, 49.46, 8.65, 8.66);
            App.DownloadedMaps.Add(area);
            // The stale file is the first tile's own path. A refresh must overwrite this exact
            // file.
            string tile = area.GetTiles()[0].ToString(), stale = "mqosm\\" + tile + ".jpg";
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The tile string's last "\" segment is cut off to leave its folder, which must
                // exist before a file can be created in it.
                store.CreateDirectory("mqosm\\" + tile.Remove(tile.LastIndexOf('\\')));
                // The file holds a single byte, so a length above one afterwards shows the refresh
                // rewrote it.
                using (var s = store.CreateFile(stale))
                    s.WriteByte(1);
            }
            try
            {
                host.Open("/Pages/PageMapInfo2.xaml?MapCode=MQOSM");
                host.Execute("select Pivot 1");
                host.Execute("select DownloadsListBox 0");
                host.Execute("appbar 0");
                // The loop waits while the download page is shown, at most 30 seconds of host
                // time, until the app returns to the info page.
                for (int i = 0; i < 60 && host.Page is PageDownloadMap; i++)
                    host.Run(0.5);
                Assert.IsType<PageMapInfo2>(host.Page);
                Assert.EndsWith(AppResources.String_Download_Success_Map, System.Windows.MessageBox.Shown.Last());
                // Assert.Same checks that the refresh reloaded the existing collector object, not
                // a new entry.
                Assert.Same(area, App.DownloadedMaps.Single());
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                using (var s = store.OpenFile(stale, FileMode.Open))
                    Assert.True(s.Length > 1);
            }
            finally
            {
                // Update mode is switched off, so a later download in another test does not start
                // in that mode.
                App.MapTileDownloader.UpdateMode = false;
                App.DownloadedMaps.Clear();
                App.DownloadedMaps.Save();
            }
        }

        [Fact]
        public void ClearingTheCacheOfAMapDeletesItsTiles()
        {
            // The two tiles sit at different zoom levels under the ocm folder, so the clear must
            // cover every zoom, not only one.
            string[] tiles = { "ocm\\14\\8589\\5608.png", "ocm\\15\\17178\\11216.png" };
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                foreach (string tile in tiles)
                {
                    // Backslashes are replaced first so GetDirectoryName can split the path on a
                    // host whose separator is "/".
                    store.CreateDirectory(Path.GetDirectoryName(tile.Replace('\\', '/')));
                    store.CreateFile(tile).Dispose();
                }
            host.Open("/Pages/PageMapInfo2.xaml?MapCode=OCM");
            host.Execute("select Pivot 2");
            host.Execute("tap Clear cache");
            host.Run(1);
            // The deleted-tiles message carries the count, here 2, one for each file created
            // above.
            Assert.EndsWith(string.Format(AppResources.String_Tiles_Deleted, 2), System.Windows.MessageBox.Shown.Last());
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                Assert.DoesNotContain(tiles, store.FileExists);
        }

        [Fact]
        public void TheMapFileInfoPageLeftAndReturnedToStillClearsTheCache()
        {
            // The map file info points at a file that is not in the store.
            App.MapFileInfo = new MyTrax.Model.MapFile.MapFileInfo { FileName = "none.gemf" };
            host.Open("/Pages/PageMapFileInfo.xaml");
            // Another page over it and back, as when the user leaves the app and returns.
            host.Open("/MainPanorama.xaml");
            host.Execute("back");
            host.Execute("tap Clear cache");
            host.Run(1);
            Assert.EndsWith("tiles deleted", System.Windows.MessageBox.Shown.Last());
            // The progress bar must not stay indeterminate after the clear, which shows the page's
            // work ended after leaving and returning.
            Assert.False(((Microsoft.Phone.Controls.PerformanceProgressBar)host.Find("PerformanceProgressBar")).IsIndeterminate);
        }

        [Fact]
        public void AVectorMapDownloadTellsItsEndAlsoWhenItFails()
        {
            // A new downloader is used on its own, outside any page. Every DownloadDone event is
            // counted.
            var downloader = new MyTrax.Model.MapVector.MapVectorFileDownloader();
            int done = 0;
            downloader.DownloadDone += (sender, e) => done++;
            // Download returns true when it accepts the file, even though the download later
            // fails.
            Assert.True(downloader.Download(new MyTrax.Model.MapVector.MapVectorFile { FileURL = "http://www.trackstats.example/vfiles/none.map", FileName = "none.map" }));
            for (int i = 0; i < 20 && done == 0; i++)
                host.Run(0.5);
            // The event fires exactly once for the failed download, and Error is set.
            Assert.Equal(1, done);
            Assert.True(downloader.Error);

            Assert.True(downloader.Download(new MyTrax.Model.MapVector.MapVectorFile { FileURL = "http://www.trackstats.example/vfiles/styles/MTB.xml", FileName = "MTB.xml" }));
            // The wait ends once the count moves past 1, so the second download gets its own
            // event.
            for (int i = 0; i < 20 && done == 1; i++)
                host.Run(0.5);
            Assert.False(downloader.Error);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                Assert.True(store.FileExists("vmaps\\MTB.xml"));
        }

        [Fact]
        public void TheImportSectionOpensTheMapFilePicker()
        {
            host.Open("/Pages/PageMapManager2.xaml");
            host.Execute("tap CanvasImport");
            host.Run(0.5);
            // Tapping the import section enables the second app-bar button, and that button leads
            // to the file picker.
            Assert.True(((ApplicationBarIconButton)((ApplicationBar)host.Page.ApplicationBar).Buttons[1]).IsEnabled);
            host.Execute("appbar 1");
            Assert.IsType<PageSelectImportMap>(host.Page);
        }

        [Fact]
        public void AGemfFileOpenedFromAnotherAppIsImported()
        {
            // CreateTempSubdirectory gives a unique folder, so the name valley.gemf cannot clash
            // between runs.
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "valley.gemf");
            // Read as zoom, first and last x, first and last y, the ranges hold 2 × 2 tiles at
            // zoom 10 and 2 × 2 at zoom 11. That is the 8 tiles the test expects.
            File.WriteAllBytes(file, GemfFile.Write(new[] { 10, 535, 536, 356, 357 }, new[] { 11, 1070, 1071, 712, 713 }));
            try
            {
                // The host's "open" command hands the file to the app as a file opened from
                // another app.
                host.Execute("open " + file);
                host.Run(1);
                // Imported maps are looked up by file name.
                MapTileCollector map = App.ImportedMaps.GetByName("valley.gemf");
                Assert.Equal("GEMF", map.MapCode);
                Assert.Equal(10, map.Zoom);
                Assert.Equal(11, map.ZoomTo);
                Assert.Equal(8, map.TilesCount);
            }
            finally
            {
                App.ImportedMaps.Clear();
                App.ImportedMaps.Save();
            }
        }

        [Fact]
        public void AGemfFileOnTheSDCardIsListedAndItsTilesShown()
        {
            // The host's SD card is the folder SDCard in the data folder; PhoneFixture puts a map folder on it.
            string card = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SDCard");
            // The map folder already exists, because the fixture creates it on the SD card.
            File.WriteAllBytes(Path.Combine(card, "map", "hills.gemf"), GemfFile.Write(new[] { 10, 535, 536, 356, 357 }, new[] { 11, 1070, 1071, 712, 713 }));
            string code = App.MapOptions.MapCode, file = App.MapOptions.MapFile;
            try
            {
                host.Open("/Pages/PageMapManager2.xaml");
                host.Execute("tap CanvasSD");
                host.Execute("select SDListBox 0");
                host.Execute("appbar 0");
                // The selected SD map is stored with the "SD:" prefix before its file name.
                Assert.Equal("SD:hills.gemf", App.MapOptions.MapFile);
                App.MapManager.Load(10, 535, 356);
                host.Run(0.5);
                // Load is called again after the host has run, so the check does not rely on the
                // first call delivering the tile at once.
                App.MapManager.Load(10, 535, 356);
                // The bitmap width is expected to equal the tile's x, 535, which shows the right
                // tile was read from the file.
                Assert.Equal(535, App.MapManager.Get(10, 535, 356).Bitmap.PixelWidth);
            }
            finally
            {
                App.ApplyMapSource(code, file, false);
                File.Delete(Path.Combine(card, "map", "hills.gemf"));
            }
        }

        [Fact]
        public void TheVectorStyleFilesDownloadSignTheSystemFilesDateAndServeEverySpeedOption()
        {
            // The map source is saved for the finally block, because the test sets VMAP and
            // applies a missing file.
            string code = App.MapOptions.MapCode, file = App.MapOptions.MapFile;
            try
            {
                // The map of a vector map code asks for the style files first, and the downloader fetches them.
                App.MapOptions.MapCode = "VMAP";
                host.Open("/MainPanorama.xaml");
                host.Execute("tap Map");
                Assert.IsType<PageFileDownloader>(host.Page);
                // The loop waits up to 10 seconds of host time for the downloader to bring the
                // system files up to date.
                for (int i = 0; i < 20 && App.SystemFilesNeedUpdate(); i++)
                    host.Run(0.5);
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    Assert.False(App.SystemFilesNeedUpdate());
                    Assert.True(store.FileExists("vfiles\\styles\\MTB.xml"));
                    // This file is deleted after the check, so the store again reports the system
                    // files as due for an update, which the first test in this class expects.
                    store.DeleteFile("system_files_20260101.txt");
                }
                host.Execute("back");
                App.ApplyMapSource("VMAP", "none.map", true);
                // The speeds are taken out of order, so each pass selects a value different from
                // the one saved before.
                foreach (int speed in new[] { 1, 3, 2 })
                {
                    host.Open("/Pages/PageMapOptions2.xaml");
                    host.Execute("select SpeedOptimization " + speed);
                    // The answer is set before the action that asks the question, so the dialog is
                    // answered with cancel when it appears.
                    host.Execute("answer cancel");
                    host.Execute("appbar 0");
                    // The style file name is built from the chosen speed, so speed 3 gives
                    // rule_reduction3.xml.
                    Assert.Equal("rule_reduction" + speed + ".xml", App.MapOptions.ReductionStyleFile);
                    // The cast fails if applying VMAP did not make App.MapManager a
                    // MapManagerVMAP.
                    Assert.NotNull(((MapManagerVMAP)App.MapManager).RulesReduction);
                }

                // The map file is not there, so the tile fails to render and its renderer is free again.
                App.MapManager.Load(14, 8580, 5600);
                host.Run(1);
                Assert.All(((MapManagerVMAP)App.MapManager).Renderers, renderer => Assert.Null(renderer.Bitmap));
            }
            finally
            {
                App.ApplyMapSource(code, file, false);
            }
        }

        [Fact]
        public void ATileMissedWhileOfflineIsDownloadedOnceOnline()
        {
            // A separate manager with one loader is used, so its counters and LocalNotExist list
            // start empty, apart from the app's own manager.
            var manager = new MapManager { Source = new MapSourceOSM() };
            manager.InitLoaders(1);
            // Any cached copy is removed, so the first Load cannot find the tile locally.
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                if (store.FileExists("mapquest\\5\\16\\10.jpg"))
                    store.DeleteFile("mapquest\\5\\16\\10.jpg");
            manager.OnlineAccessAllowed = false;
            manager.Load(5, 16, 10);
            // While offline, the missing tile is recorded once in LocalNotExist.
            Assert.Single(manager.LocalNotExist);

            manager.OnlineAccessAllowed = true;
            // The same tile is loaded again once online access is allowed. The loop waits up to 10
            // seconds for LoadDoneCounter to count a finished load.
            manager.Load(5, 16, 10);
            for (int i = 0; i < 20 && manager.LoadDoneCounter == 0; i++)
                host.Run(0.5);
            // A final Load is needed before Get returns the downloaded tile.
            manager.Load(5, 16, 10);
            Assert.NotNull(manager.Get(5, 16, 10));
        }

    }
}
