/*
 * Runs the app's import, export, cloud-folder, settings, info-page, purchase and lifecycle paths
 * end to end by sending text commands to a shared phone host and then checking the global App
 * state, isolated storage and the files in the fake Dropbox and SkyDrive folders. Every test
 * changes process-wide state such as App.DownloadCounter, MapOptions, favorites or the trial
 * flags, so each one saves the old values and restores them in a finally block. Dispose returns
 * the frame to the start page so the next test begins from a known page. The fixture's Collection
 * attribute keeps these tests from running in parallel with others in the same collection, because
 * they all drive the one host.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Shell;
using MyTrax.Host;
using Xunit;

namespace MyTrax.Tests
{
    // Import, export and the cloud folders, settings, info and purchases, and the lifecycle, driven through the phone host.
    [Collection("Phone")]
    public class ImportSettingsJobTests : IDisposable
    {
        /// <summary>
        /// The one host from the collection fixture, so navigation and app state carry over from
        /// test to test.
        /// </summary>
        readonly PhoneHost host;

        public ImportSettingsJobTests(PhoneFixture phone)
        {
            host = phone.Host;
        }

        /// <summary>
        /// Wraps a fragment in a GPX 1.1 root element, so a test can build either a track file or a
        /// waypoint-only file from one template.
        /// </summary>
        static string Gpx(string body) =>
            "<?xml version=\"1.0\"?><gpx version=\"1.1\" creator=\"test\" xmlns=\"http://www.topografix.com/GPX/1/1\">" + body + "</gpx>";

        /// <summary>
        /// Builds a track with one segment of two points ten minutes apart, rising from 110 to 130
        /// m, so the import has a real track with time and elevation to read.
        /// </summary>
        static string TrackGpx(string name) => Gpx("<trk><name>" + name + "</name><trkseg>" +
            "<trkpt lat=\"49.41\" lon=\"8.69\"><ele>110</ele><time>2020-05-01T10:00:00Z</time></trkpt>" +
            "<trkpt lat=\"49.42\" lon=\"8.70\"><ele>130</ele><time>2020-05-01T10:10:00Z</time></trkpt></trkseg></trk>");

        /// <summary>
        /// Writes each (name, text) pair into a fresh temporary folder and returns the folder path;
        /// the folder is not removed afterwards.
        /// </summary>
        static string TempFolder(params (string name, string text)[] files)
        {
            string dir = Directory.CreateTempSubdirectory("mytrax-cloud-").FullName;
            foreach (var f in files)
                File.WriteAllText(Path.Combine(dir, f.name), f.text);
            return dir;
        }

        // The host's Dropbox and SkyDrive accounts are folders of the data folder.
        static string Dropbox(string file) => Path.Combine(DropNet.DropNetClient.Folder, file);

        static string SkyDrive(string file) => Path.Combine(Microsoft.Live.LiveConnectClient.Folder, file);

        // Back to the start page, as the other tests expect the app.
        void Home()
        {
            try
            {
                for (int i = 0; i < 20; i++)
                {
                    host.Frame.GoBack();
                    host.Run(0.2);
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so this brings
        /// the frame back to the start page after every test, whether it passed or failed.
        /// </summary>
        public void Dispose()
        {
            Home();
        }

        /// <summary>
        /// Does nothing when no track has that name, so a finally block can call it even if the
        /// import failed.
        /// </summary>
        static void DeleteTrack(string name)
        {
            var track = App.TrackingManager.Tracks.GetByName(name);
            if (track != null)
                App.TrackingManager.DeleteTrack(track, false);
        }

        /// <summary>
        /// The indexer gives null for a name that is not listed; after a removal the list is saved
        /// to gpx_local_files.xml, so the change survives a reload.
        /// </summary>
        static void RemoveLocalFile(string name)
        {
            if (App.DropboxLocalFiles[name] != null)
            {
                App.DropboxLocalFiles.Remove(App.DropboxLocalFiles[name]);
                App.DropboxLocalFiles.Save("gpx_local_files.xml");
            }
        }

        [Fact]
        public void AGpxFileOpenedFromAnotherAppIsImported()
        {
            // A file with a track should become a track, and a waypoint-only file should become a
            // local GPX file; both cases are opened from the same folder.
            string dir = TempFolder(("walk.gpx", TrackGpx("Opened walk")),
                ("spots.gpx", Gpx("<wpt lat=\"49.4\" lon=\"8.7\"><name>Spot</name></wpt>")));
            // The counter is restored in the finally block, because any download counting done by
            // the imports would change the trial limit for later tests.
            long downloads = App.DownloadCounter;
            try
            {
                Home();
                host.Execute("open " + Path.Combine(dir, "walk.gpx"));
                Assert.NotNull(App.TrackingManager.Tracks.GetByName("Opened walk"));

                host.Execute("open " + Path.Combine(dir, "spots.gpx"));
                // The waypoint file is kept as a local file and copied to gpx\\spots.gpx in
                // isolated storage; importing it must not leave the start page.
                Assert.NotNull(App.DropboxLocalFiles["spots.gpx"]);
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    Assert.True(store.FileExists("gpx\\spots.gpx"));
                Assert.Equal("MainPanorama", host.Page.GetType().Name);
            }
            finally
            {
                DeleteTrack("Opened walk");
                RemoveLocalFile("spots.gpx");
                App.DownloadCounter = downloads;
            }
        }

        [Fact]
        public void TracksOfAZipAreImportedFromDropboxIntoTheTrackManager()
        {
            // Puts a zip holding one GPX entry into the Dropbox folder, so the import has to
            // unpack the archive before it can read the track.
            using (var zip = System.IO.Compression.ZipFile.Open(Dropbox("rides.zip"), System.IO.Compression.ZipArchiveMode.Create))
            using (var gpx = new StreamWriter(zip.CreateEntry("ride.gpx").Open()))
                gpx.Write(TrackGpx("Dropbox ride"));
            long downloads = App.DownloadCounter;
            try
            {
                host.Open("/Pages/PageTrackManager.xaml");
                // The fourth app bar button of the track manager leads to the import source
                // choice.
                host.Execute("appbar 3");
                Assert.Equal("PageSelectImport2", host.Page.GetType().Name);
                host.Execute("tap PanelDropbox");
                Assert.Equal("PageDropbox2", host.Page.GetType().Name);
                // Picks the first, and here the only, entry in the Dropbox listing; the next
                // command downloads it.
                host.Execute("select DropboxListBox 0");
                host.Execute("appbar 0");
                Assert.NotNull(App.TrackingManager.Tracks.GetByName("Dropbox ride"));
                // A single downloaded archive counts as exactly one download, even though the
                // track comes from an entry inside it.
                Assert.Equal(downloads + 1, App.DownloadCounter);
            }
            finally
            {
                DeleteTrack("Dropbox ride");
                App.DownloadCounter = downloads;
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    store.DeleteFile("dropbox_user.xml");
                File.Delete(Dropbox("rides.zip"));
            }
        }

        [Fact]
        public void AWaypointFileFromSkyDriveGoesToTheLocalFilesAndTheTrialLimitStopsFurtherDownloads()
        {
            File.WriteAllText(SkyDrive("caches.gpx"), Gpx("<wpt lat=\"49.4\" lon=\"8.7\"><name>C1</name></wpt>"));
            long downloads = App.DownloadCounter;
            try
            {
                host.Open("/Pages/PageWaypoints2.xaml");
                // Pivot item 2 of the waypoints page holds the local files; its first app bar
                // button opens the import source choice.
                host.Execute("select Pivot 2");
                host.Execute("appbar 0");
                host.Execute("tap PanelSkydrive");
                host.Execute("select SkydriveListBox 0");
                host.Execute("appbar 0");
                Assert.NotNull(App.DropboxLocalFiles["caches.gpx"]);
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    Assert.True(store.FileExists("gpx\\caches.gpx"));

                // Removing the first copy means the null check below can only pass if the second
                // download really did not happen.
                RemoveLocalFile("caches.gpx");
                // One over MaxTrialDownloads puts the app past the trial limit, so the next
                // download must be refused with the trial message.
                App.DownloadCounter = App.MaxTrialDownloads + 1;
                Assert.Contains(AppResources.String_Trial_downloads, host.Execute("appbar 0"));
                Assert.Null(App.DropboxLocalFiles["caches.gpx"]);
            }
            finally
            {
                RemoveLocalFile("caches.gpx");
                App.DownloadCounter = downloads;
                // Clears the SkyDrive session so later tests start logged out.
                App.SkydriveSession = null;
                File.Delete(SkyDrive("caches.gpx"));
            }
        }

        [Fact]
        public void ATrackIsExportedToSkyDriveAndMarkedUploaded()
        {
            // The track is first imported from a temp file, so the test has a track of its own to
            // export.
            string dir = TempFolder(("export.gpx", TrackGpx("Export walk")));
            try
            {
                host.Execute("open " + Path.Combine(dir, "export.gpx"));
                var track = App.TrackingManager.Tracks.GetByName("Export walk");
                host.Open("/Pages/PageTrackManager.xaml");
                // Selects the list row whose index is the track's position in the manager's
                // collection.
                host.Execute("select TracksListBox " + App.TrackingManager.Tracks.IndexOf(track));
                host.Execute("menu 1");
                host.Execute("tap PanelSkydrive");
                Assert.Equal("PageSkyDrive", host.Page.GetType().Name);
                // The second app bar button asks for a file name; the prompt text appears in the
                // command output.
                Assert.Contains("prompt: " + AppResources.String_Filename_for_export, host.Execute("appbar 1"));
                // The name walk_out is answered without an extension; the read below shows that
                // .gpx is appended.
                host.Execute("prompt walk_out");

                string uploaded = File.ReadAllText(SkyDrive("walk_out.gpx"));
                Assert.Contains("Export walk", uploaded);
                host.Execute("back");
                Assert.Equal("PageTrackManager", host.Page.GetType().Name);
                // Going back to the manager must leave the track's statistics marked as uploaded.
                Assert.True(track.Statistics.IsUploaded);
            }
            finally
            {
                DeleteTrack("Export walk");
                App.SkydriveSession = null;
                File.Delete(SkyDrive("walk_out.gpx"));
            }
        }

        [Fact]
        public void AFavoriteIsExportedAsGpxToDropbox()
        {
            var wp = new Model.WayPoint.MapWaypoint(App.WayPointTypes.GetType("flag_green", true)) { Name = "Export spot" };
            // Longitude comes first in Set: 8.7 is the longitude and 49.4 the latitude, as the lat
            // check below confirms.
            wp.Position.Set(8.7, 49.4, false);
            App.MapWaypointFavorites.Add(wp);
            try
            {
                host.Open("/Pages/PageWaypoints2.xaml");
                host.Execute("select FavListBox " + App.MapWaypointFavorites.IndexOf(wp));
                // The export entry is item 3 of the context menu in the geocaching edition and
                // item 2 otherwise.
                host.Execute("menu " + (App.IsGeocachingVersion ? 3 : 2));
                host.Execute("tap PanelDropbox");
                host.Execute("appbar 1");
                host.Execute("prompt spots");

                string gpx = File.ReadAllText(Dropbox("spots.gpx"));
                Assert.Contains("Export spot", gpx);
                // Checks only the prefix, so the assertion holds however many digits the writer
                // adds after 49.4.
                Assert.Contains("lat=\"49.4", gpx);
                Assert.True(App.UploadSuccessful);
            }
            finally
            {
                App.MapWaypointFavorites.Remove(wp);
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    store.DeleteFile("dropbox_user.xml");
                File.Delete(Dropbox("spots.gpx"));
            }
        }

        [Fact]
        public void UnitsChangedInSettingsShowInAFormattedDistance()
        {
            try
            {
                Home();
                host.Execute("tap Settings");
                Assert.Equal("PageSettings", host.Page.GetType().Name);
                host.Execute("check radUnitImperial");
                host.Execute("appbar 0");
                // 3218.7 m is about 2 miles, so with imperial units the text must show mi; after
                // the reset below the same length must show km.
                Assert.Contains("mi", UnitFormat.GetLengthText(3218.7));
                // A new MapOptions loaded from storage shows that the choice was saved, not just
                // kept in memory.
                var saved = new ViewModel.MapOptions();
                saved.Load();
                Assert.True(saved.MeasurementsEnglish);
            }
            finally
            {
                // The setting, the formatter and the stored file are each reset, because each
                // holds its own copy of the unit choice.
                App.MapOptions.MeasurementsEnglish = false;
                UnitFormat.Format = UnitFormatEnum.Metrical;
                App.MapOptions.Save();
            }
            Assert.Contains("km", UnitFormat.GetLengthText(3218.7));
        }

        [Fact]
        public void RecordingDefaultsAndTheSearchRadiusAreAppliedWithoutTheGeocachingEdition()
        {
            double minDistance = App.MapOptions.RecordMinDistance, radius = App.NearbySearchRadius;
            try
            {
                Home();
                host.Execute("tap Settings");
                // Four pivot items is the page as it looks outside the geocaching edition.
                Assert.Equal(4, ((Microsoft.Phone.Controls.Pivot)host.Find("Pivot")).Items.Count);
                // The typed 3 is overwritten by the defaults button, so the saved value is the
                // default of 10, not 3.
                host.Execute("type MinDistance 3");
                host.Execute("tap btnDefaults");
                host.Execute("select SearchRadius 2");
                host.Execute("appbar 0");
                Assert.Equal(10, App.MapOptions.RecordMinDistance);
                // Saving must copy the distance into the tracking manager as well as into the
                // options.
                Assert.Equal(10, App.TrackingManager.RecordMinDistance);
                // Entry 2 of the radius list stands for 0.1.
                Assert.Equal(0.1, App.NearbySearchRadius);
            }
            finally
            {
                // Both copies of the minimum distance are reset and saved, so later tests see the
                // original value.
                App.MapOptions.RecordMinDistance = App.TrackingManager.RecordMinDistance = minDistance;
                App.NearbySearchRadius = radius;
                App.MapOptions.Save();
            }
        }

        [Fact]
        public void LeavingTheInfoPageMarksTheNewsAsSeen()
        {
            Home();
            host.Execute("tap Info");
            Assert.Equal("PageInfo", host.Page.GetType().Name);
            host.Execute("back");
            // Leaving the info page sets the count of unseen news to zero and goes back to the
            // start page.
            Assert.Equal(0, App.Infos.Differences);
            Assert.Equal("MainPanorama", host.Page.GetType().Name);
        }

        [Fact]
        public void AVoucherIsRefused()
        {
            host.Open("/Pages/PageInfo.xaml");
            host.Execute("menu 1");
            // The service's answer comes a moment after the code is sent.
            Assert.Contains("message: " + AppResources.String_Info + ": " + AppResources.String_Voucher_Expired, host.Execute("prompt X12345") + host.Execute("wait 1"));
            // After the refusal the app must still be in trial mode with no voucher stored.
            Assert.True(App.IsTrialMode);
            Assert.Equal("", App.MapOptions.VoucherFull);
        }

        [Fact]
        public void AnAddOnIsRefusedInTrialAndAPaidPurchaseIsKeptInTheStoreFile()
        {
            bool outdoor = App.IsOutdoorVersion;
            try
            {
                App.IsOutdoorVersion = false;
                host.Open("/Pages/PageInfo.xaml");
                // While the app is in trial mode, the add-on purchase is refused with a message
                // and the flag stays off.
                Assert.Contains(AppResources.String_No_InApp_for_Trial, host.Execute("tap buy outdoor"));
                Assert.False(App.IsOutdoorVersion);

                // The license, the store's product list, the purchase result and App.IsTrialMode
                // are all switched to the paid state before buying again.
                Microsoft.Phone.Marketplace.LicenseInformation.Trial = false;
                Windows.ApplicationModel.Store.CurrentApp.AddProduct("ADD_OUTDOOR_TO_GC", "outdoor-1");
                Windows.ApplicationModel.Store.CurrentApp.PurchasesSucceed = true;
                App.IsTrialMode = false;
                host.Execute("tap buy outdoor");
                Assert.True(App.IsOutdoorVersion);
                var stored = new StoreManager();
                // A new StoreManager reading the local store file must find the bought product id,
                // which shows the purchase was written to disk.
                Assert.True(stored.LoadLocal());
                Assert.Contains("ADD_OUTDOOR_TO_GC", stored.PurchasedItems);

                // Re-checking the purchases finds the add-on in the store again.
                App.StoreManager.PurchasedItems.Clear();
                App.IsOutdoorVersion = false;
                host.Execute("menu 0");
                Assert.True(App.IsOutdoorVersion);
            }
            finally
            {
                // The purchase and trial state is put back, and the emptied purchase list is saved
                // over the store file, so later tests start in trial with no add-on.
                Windows.ApplicationModel.Store.CurrentApp.AddProduct("ADD_OUTDOOR_TO_GC", "outdoor-1");
                Microsoft.Phone.Marketplace.LicenseInformation.Trial = true;
                Windows.ApplicationModel.Store.CurrentApp.PurchasesSucceed = false;
                App.IsTrialMode = true;
                App.IsOutdoorVersion = outdoor;
                App.StoreManager.PurchasedItems.Clear();
                App.StoreManager.SaveLocal();
            }
        }

        [Fact]
        public void AGpsiesSearchByAreaListsTracksAndTheChosenOneLoadsAsTheCurrentTrack()
        {
            // Two close GPS fixes are sent before the search, so the area search has a current
            // position to search around.
            host.Execute("gps 49.41 8.70");
            host.Execute("gps 49.4101 8.7001");
            host.Open("/Pages/PageSearch2.xaml?OnlyGPSiesAndAddress=true");
            // The second app bar button starts the area search; one second of run time lets the
            // loopback service answer, which should give exactly one track.
            host.Execute("appbar 1");
            host.Run(1);
            Assert.Equal("Heiligenberg round", Assert.Single(App.GPSiesManager).Name);

            host.Execute("select TrackListBox 0");
            host.Execute("appbar 0");
            host.Run(1);
            Assert.Equal("PageTrackDetails2", host.Page.GetType().Name);
            Assert.Equal("Heiligenberg round", App.TrackingManager.CurrentTrack.Name);
            // More than one point in the first path segment shows the full track was loaded, not
            // just its list entry.
            Assert.True(App.TrackingManager.CurrentTrack.Path[0].Points.Count > 1);
        }

        [Fact]
        public void TheTrackFilterChoiceFiltersTheNearbyGpsiesList()
        {
            bool bike = App.TrackFilter.Bike, hiking = App.TrackFilter.Hiking;
            try
            {
                Home();
                host.Execute("gps 49.41 8.70");
                host.Execute("gps 49.4101 8.7001");
                // Panorama item 2 shows the nearby tracks; the filter page is opened from there.
                host.Execute("select Panorama 2");
                host.Run(1);
                host.Execute("tap Filter");
                Assert.Equal("PageTrackFilter", host.Page.GetType().Name);
                host.Execute("check chkBike");
                host.Execute("appbar 0");
                host.Run(1);
                Assert.Equal("MainPanorama", host.Page.GetType().Name);
                // With bike checked, the nearby list holds only the single MTB track from the
                // loopback service.
                Assert.Equal("Königstuhl MTB climb", Assert.Single(App.GPSiesManagerNearby).Name);
            }
            finally
            {
                App.TrackFilter.Bike = bike;
                App.TrackFilter.Hiking = hiking;
            }
        }

        [Fact]
        public void BackOnTheStartPageAsksBeforeClosing()
        {
            bool ask = App.MapOptions.QuestionOnExitApp;
            try
            {
                Home();
                App.MapOptions.QuestionOnExitApp = true;
                // Sets the answer to the next question in advance, so the exit question is
                // cancelled and the app stays open.
                host.Execute("answer cancel");
                // The output of back must be exactly the exit question, ending with a newline, and
                // nothing else.
                Assert.Equal("message: " + AppResources.String_Question + ": " + AppResources.String_Question_Exit_App + "\n", host.Execute("back"));
                Assert.Equal("MainPanorama", host.Page.GetType().Name);
            }
            finally
            {
                App.MapOptions.QuestionOnExitApp = ask;
            }
        }

        [Fact]
        public void AnUnhandledExceptionIsSwallowedAndShownOnlyWithADebugFavorite()
        {
            // The fault is raised on the dispatcher, so it reaches the app's handler for unhandled
            // exceptions instead of failing the test.
            Action fail = () => throw new InvalidOperationException("test fault");
            int shown = MessageBox.Shown.Count;
            Deployment.Current.Dispatcher.BeginInvoke(fail);
            host.Run(0.2);
            // With no favorite named DEBUG, the exception is swallowed without a message box.
            Assert.Equal(shown, MessageBox.Shown.Count);

            // A favorite named DEBUG makes the same fault show one message box.
            var debug = new Model.WayPoint.MapWaypoint(App.WayPointTypes.GetType("flag_green", true)) { Name = "DEBUG" };
            App.MapWaypointFavorites.Add(debug);
            try
            {
                Deployment.Current.Dispatcher.BeginInvoke(fail);
                host.Run(0.2);
                Assert.Equal(shown + 1, MessageBox.Shown.Count);
            }
            finally
            {
                App.MapWaypointFavorites.Remove(debug);
            }
        }

        [Fact]
        public void DeactivateAndActivateAfterATombstoneKeepTheState()
        {
            double min = App.MapOptions.RecordMinDistance;
            try
            {
                host.Open("/Pages/PageInfo.xaml");
                // Setting 17 just before deactivating shows that deactivation saves the options; a
                // new MapOptions then loads 17 from storage.
                App.MapOptions.RecordMinDistance = 17;
                host.Execute("deactivate");
                var saved = new ViewModel.MapOptions();
                saved.Load();
                Assert.Equal(17, saved.RecordMinDistance);

                // Activation is raised with false, the tombstone case: the value must be back in
                // App.MapOptions and the app must return to the info page.
                PhoneApplicationService.Current.RaiseActivated(false);
                host.Run(0.5);
                Assert.Equal(17, App.MapOptions.RecordMinDistance);
                Assert.Equal("PageInfo", host.Page.GetType().Name);
            }
            finally
            {
                App.MapOptions.RecordMinDistance = min;
                App.MapOptions.Save();
            }
        }
    }
}
