/*
 * Tests favourites, waypoint layers from GPX files, sharing by mail and SMS, address search,
 * points of interest and map photos through the shared PhoneHost and the App statics. The
 * constructor records the favourite names and the map zoom and clears the recorded messages.
 * Dispose removes every favourite whose name was not there before, saves the list, backs out to
 * the start page and restores the zoom. AddFavorites writes favourites directly through App,
 * SelectFavorite selects by the favourite's current index, Restart raises the Activated event, and
 * HeidelbergOnTheMap with RefreshAndTapMarker puts the map on a fixed fix before a marker is
 * tapped.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using MyTrax.Host;
using MyTrax.Model;
using MyTrax.Model.Dropbox;
using MyTrax.Model.WayPoint;
using MyTrax.Model.WayPoint.POI;
using MyTrax.Pages;
using Xunit;

namespace MyTrax.Tests
{
    [Collection("Phone")]
    public class WaypointJobTests : IDisposable
    {
        /// <summary>
        /// This field holds the host shared through the fixture, so pages and App statics carry
        /// over between tests.
        /// </summary>
        readonly PhoneHost host;
        /// <summary>
        /// Names are recorded, not objects, because Dispose compares favourites by name. A
        /// favourite renamed during a test counts as new and is removed.
        /// </summary>
        readonly string[] favoritesBefore;
        /// <summary>
        /// The zoom is recorded because the map tests step it to 14, and Dispose sets it back.
        /// </summary>
        readonly int zoomBefore;

        public WaypointJobTests(PhoneFixture phone)
        {
            host = phone.Host;
            favoritesBefore = App.MapWaypointFavorites.Select(w => w.Name).ToArray();
            zoomBefore = App.MapProjection.View.Zoom;
            // The list is cleared so message assertions see only this test's messages. The count
            // of trial messages in TheTrialKeepsFavouritesAtFive depends on this.
            MessageBox.Shown.Clear();
        }

        // Each test leaves the favourites (and their file) as it found them, and goes back to the start page.
        public void Dispose()
        {
            // ToList copies the matches before any removal, so the collection is not changed while
            // it is enumerated.
            foreach (MapWaypoint wp in App.MapWaypointFavorites.Where(w => !favoritesBefore.Contains(w.Name)).ToList())
            {
                // A favourite that is the current one is unset before removal, so Current does not
                // keep pointing at a waypoint no longer in the list.
                if (App.MapWaypointFavorites.Current == wp)
                {
                    App.MapWaypointFavorites.Current = null;
                }
                App.MapWaypointFavorites.Remove(wp);
            }
            App.MapWaypointFavorites.Save();
            Home();
            App.MapProjection.View.Zoom = zoomBefore;
        }

        void Home()
        {
            // Back is pressed at most ten times, so the loop ends even if the start page is never
            // reached.
            for (int i = 0; i < 10 && !(host.Page is MainPanorama); i++)
            {
                host.Execute("back");
            }
        }

        static void Restart()
        {
            // Raising Activated with false stands for the app coming back, and the tests use it as
            // a restart.
            PhoneApplicationService.Current.RaiseActivated(false);
        }

        static void AddFavorites(params string[] names)
        {
            foreach (string name in names)
            {
                var wp = new MapWaypoint { Name = name };
                // Set takes longitude first. The mail test reads the link as mlat=49.4 and
                // mlon=8.7.
                wp.Position.Set(8.7, 49.4);
                App.CloneAndAddAsFavoriteWaypoint(wp, true);
            }
            // The list is saved once after all names are added, so a restart or a file read sees
            // them.
            App.MapWaypointFavorites.Save();
        }

        void SelectFavorite(string name)
        {
            // The index is looked up in the current order, so it stays right after the list has
            // been sorted.
            host.Execute("select FavListBox " + App.MapWaypointFavorites.IndexOf(App.MapWaypointFavorites[name]));
        }

        [Fact]
        public void FavouritesAreSortedAndDeletedOnPageWaypoints2()
        {
            // The names are added as b, C, a. A case-insensitive sort gives a, b, C, while an
            // ordinal sort would put C first.
            AddFavorites("b", "C", "a");
            WayPointSortMethod method = App.FavoriteWayPointSort.SortMethod;
            try
            {
                Home();
                host.Execute("tap Waypoints");
                host.Execute("appbar 1");
                host.Execute("select SortBy 1");
            }
            finally
            {
                // The sort method is restored even if a step fails. The order already applied to
                // the list stays.
                App.FavoriteWayPointSort.SortMethod = method;
            }
            // Only the one-letter names are kept, so favourites from other tests do not disturb
            // the order check.
            Assert.Equal(new[] { "a", "b", "C" }, App.MapWaypointFavorites.Select(w => w.Name).Where(n => n.Length == 1));

            SelectFavorite("b");
            // The confirmation is answered ahead of time, and the first context-menu entry deletes
            // the selected favourite.
            host.Execute("answer ok");
            host.Execute("menu 0");
            Assert.Null(App.MapWaypointFavorites["b"]);
            // Reading favorites.xml again shows the deletion was saved, not only made in memory.
            Assert.Null(MapWaypoints.Load("favorites.xml")["b"]);
            host.Execute("back");
            Assert.IsType<MainPanorama>(host.Page);
        }

        [Fact]
        public void TwoSelectedFavouritesAreEMailedFromTheStartPagesMenu()
        {
            AddFavorites("Spring", "Hut");
            Home();
            host.Execute("menu 0");
            Assert.IsType<PageFavorites>(host.Page);
            host.Execute("menu 3");
            SelectFavorite("Spring");
            SelectFavorite("Hut");
            host.Execute("menu 1");
            // The mail is the last task the app showed, and its body must name both favourites.
            string body = ((EmailComposeTask)PhoneTask.Shown.Last()).Body;
            Assert.Contains("Spring", body);
            Assert.Contains("Hut", body);
            // Split gives one more piece than there are matches. Both favourites lie at 49.4, 8.7,
            // so the link must appear twice.
            Assert.Equal(2, body.Split("http://www.openstreetmap.org/?mlat=49.4&mlon=8.7&").Length - 1);
        }

        [Fact]
        public void MyPositionIsSentAsSmsFromTheStartPagesMenuAfterAQuestionWhileTheSignalIsBad()
        {
            Home();
            // A bad signal makes the app ask first. Answering cancel keeps the start page open and
            // shows the "GPS-Signal bad" message.
            App.IsGPSSignalStable = false;
            host.Execute("answer cancel");
            host.Execute("menu 1");
            Assert.IsType<MainPanorama>(host.Page);
            Assert.StartsWith("GPS-Signal bad", MessageBox.Shown.Last());

            // After a fix, the SMS link is expected to drop the trailing zeros: 8.7100 becomes
            // 8.71.
            host.Execute("gps 49.4135 8.7100");
            host.Execute("menu 1");
            host.Execute("tap AsSms");
            Assert.Contains("http://www.openstreetmap.org/?mlat=49.4135&mlon=8.71&", ((SmsComposeTask)PhoneTask.Shown.Last()).Body);
        }

        [Fact]
        public void AFavouriteIsEditedOnItsDetailPage()
        {
            AddFavorites("Well");
            // A comment equal to the description is not shown, and is kept.
            App.MapWaypointFavorites["Well"].Description = App.MapWaypointFavorites["Well"].Comment = "spring";
            host.Open("/Pages/PageWaypoints2.xaml");
            SelectFavorite("Well");
            // The third app-bar button opens the detail page of the selected favourite.
            host.Execute("appbar 2");
            Assert.IsType<PageDetailNormal>(host.Page);
            host.Execute("type txtName Old well");
            host.Execute("tap btnEditDescr");
            host.Execute("type Description dry since 1990");
            host.Execute("appbar 1");
            Assert.IsType<PageWaypoints2>(host.Page);
            try
            {
                // After the restart, the favourite is found under its new name, the comment is
                // kept, and the description is also stored as a note under that name.
                Restart();
                Assert.Equal("dry since 1990", App.MapWaypointFavorites["Old well"].Description);
                Assert.Equal("spring", App.MapWaypointFavorites["Old well"].Comment);
                Assert.Equal("dry since 1990", App.Notes["Old well"].Text);
            }
            finally
            {
                // The note is removed and saved even if an assertion fails. Dispose removes the
                // renamed favourite, because "Old well" is a new name.
                App.Notes.Remove(App.Notes["Old well"]);
                App.Notes.Save();
            }
        }

        [Fact]
        public void AnImportedGpxFileIsActivatedAsWaypointLayerAndDeleted()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.CreateFile("gpx\\hike.gpx")))
            {
                writer.Write("<?xml version=\"1.0\"?><gpx version=\"1.1\" creator=\"test\" xmlns=\"http://www.topografix.com/GPX/1/1\">"
                    + "<wpt lat=\"49.41\" lon=\"8.70\"><name>Spring</name></wpt><wpt lat=\"49.42\" lon=\"8.71\"><name>Hut</name></wpt></gpx>");
            }
            // The file is listed as a local file, so it appears in the import list. It is added
            // last, so its index is Count − 1.
            App.DropboxLocalFiles.Add(new DropboxItem { FileName = "hike.gpx" });
            // The layer's IsEnabled flag is recorded so the finally block can restore it after
            // activation changes it.
            bool enabled = App.LocalFileWayPointManager.IsEnabled;
            try
            {
                host.Open("/Pages/PageWaypoints2.xaml");
                host.Execute("select Pivot 2");
                host.Execute("select ImportListBox " + (App.DropboxLocalFiles.Count - 1));
                host.Execute("appbar 1");
                host.Run(1);
                Assert.Equal(new[] { "Hut", "Spring" }, App.LocalFileWayPointManager.Select(w => w.Name).OrderBy(n => n));

                // Two confirmations are answered ahead of time, then the first context-menu entry
                // deletes the file.
                host.Execute("answer ok");
                host.Execute("answer ok");
                host.Execute("menu 0");
            }
            finally
            {
                App.LocalFileWayPointManager.IsEnabled = enabled;
            }
            // After deletion, the entry, the layer's file path and the stored GPX file must all be
            // gone.
            Assert.Null(App.DropboxLocalFiles["hike.gpx"]);
            Assert.Equal("", App.LocalFileWayPointManager.GPXFilePath);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                Assert.False(store.FileExists("gpx\\hike.gpx"));
            }
        }

        [Fact]
        public void AGpxFileWithACacheAndAOneLetterWaypointIsActivatedWhole()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.CreateFile("gpx\\mill.gpx")))
            {
                // This GPX 1.0 file mixes a cache waypoint, with its extension elements in another
                // namespace, and a waypoint named by one letter. The whole file must still load.
                writer.Write("<?xml version=\"1.0\"?><gpx version=\"1.0\" creator=\"test\" xmlns=\"http://www.topografix.com/GPX/1/0\">"
                    + "<wpt lat=\"49.41\" lon=\"8.70\"><name>GC1ABCD</name><sym>Geocache</sym><type>Geocache|Multi-cache</type>"
                    + "<groundspeak:cache xmlns:groundspeak=\"http://www.groundspeak.com/cache/1/0/1\"><groundspeak:name>Old mill</groundspeak:name>"
                    + "<groundspeak:type>Multi-cache</groundspeak:type></groundspeak:cache></wpt>"
                    + "<wpt lat=\"49.42\" lon=\"8.71\"><name>X</name></wpt></gpx>");
            }
            App.DropboxLocalFiles.Add(new DropboxItem { FileName = "mill.gpx" });
            bool enabled = App.LocalFileWayPointManager.IsEnabled;
            try
            {
                host.Open("/Pages/PageWaypoints2.xaml");
                host.Execute("select Pivot 2");
                host.Execute("select ImportListBox " + (App.DropboxLocalFiles.Count - 1));
                host.Execute("appbar 1");
                host.Run(1);
                // The layer must be loaded and must contain the one-letter waypoint "X".
                Assert.True(App.LocalFileWayPointManager.IsLoaded);
                Assert.Contains(App.LocalFileWayPointManager, w => w.Name == "X");

                host.Execute("answer ok");
                host.Execute("answer ok");
                host.Execute("menu 0");
            }
            finally
            {
                App.LocalFileWayPointManager.IsEnabled = enabled;
            }
            Assert.Null(App.DropboxLocalFiles["mill.gpx"]);
        }

        [Fact]
        public void AFavouriteAddedOnPageAddFavoriteIsInTheFavoritesAfterARestart()
        {
            Home();
            host.Execute("tap Waypoints");
            host.Execute("appbar 0");
            Assert.IsType<PageAddFavorite>(host.Page);
            // The start position is read before the bearing and distance are typed, because the
            // new favourite is placed relative to it.
            PointD from = App.PositionForAddWaypoint;
            host.Execute("type txtName Old bridge");
            host.Execute("tap CanvasBearingOn");
            // A bearing of 90° and a distance of 1000 m place the point due east. At about 49.4°
            // latitude that is roughly 1000 / 72,500 ≈ 0.014° of longitude.
            host.Execute("type txtAngleB 90");
            host.Execute("type txtDistanceB 1000");
            host.Execute("type Description meet here");
            // Setting the favourite as target leads back to the waypoints page instead of the map.
            // Going back must then clear IsComeFromWaypoints.
            host.Execute("check SetAsTarget");
            host.Execute("appbar 0");
            Assert.IsType<PageWaypoints2>(host.Page);
            host.Execute("back");
            Assert.False(App.IsComeFromWaypoints);

            Restart();
            MapWaypoint fav = App.MapWaypointFavorites["Old bridge"];
            Assert.NotNull(fav);
            Assert.Equal("meet here", fav.Description);
            // The distance may be off by 10 m either way, and the longitude must have grown by
            // less than 0.1°, which matches a point east of the start.
            Assert.InRange(GeoMath.DistanceMeters(from, fav.Position), 990, 1010);
            Assert.InRange(fav.Position.Longitude, from.Longitude, from.Longitude + 0.1);
        }

        [Fact]
        public void AHoldOnTheMapAddsAWaypointThere()
        {
            Home();
            host.Execute("tap Map");
            var map = (Microsoft.Phone.Maps.Controls.Map)host.Find("HereMap");
            // The expected coordinate is read from the map before the hold, so it matches what the
            // map shows at that viewport point.
            System.Device.Location.GeoCoordinate at = map.ConvertViewportPointToGeoCoordinate(new Point(120, 200));
            host.Execute("hold HereMap 120 200");
            Assert.IsType<PageAddFavorite>(host.Page);
            host.Execute("type txtName Bench");
            host.Execute("check SetAsTarget");
            host.Execute("appbar 0");
            Assert.IsType<PageMap3>(host.Page);
            host.Execute("back");

            PointD bench = App.MapWaypointFavorites["Bench"].Position;
            // The favourite must lie within 2 m of that coordinate.
            Assert.InRange(GeoMath.DistanceMeters(bench, new PointD(at.Longitude, at.Latitude)), 0, 2);
        }

        [Fact]
        public void AFavouriteNameIsTakenOnlyOnce()
        {
            AddFavorites("Gate");
            int count = App.MapWaypointFavorites.Count;
            // NoTarget=true opens the add page without the target option.
            host.Open("/Pages/PageAddFavorite.xaml?NoTarget=true");
            host.Execute("type txtName Gate");
            host.Execute("appbar 0");
            // A duplicate name keeps the page open, adds nothing and shows the name-exists
            // message.
            Assert.IsType<PageAddFavorite>(host.Page);
            Assert.Equal(count, App.MapWaypointFavorites.Count);
            Assert.Contains(MessageBox.Shown, m => m.Contains(AppResources.String_Waypoint_Name_already_exist));
        }

        [Fact]
        public void ABadTypedCoordinateIsRefused()
        {
            int count = App.MapWaypointFavorites.Count;
            host.Open("/Pages/PageAddFavorite.xaml?NoTarget=true");
            host.Execute("type txtName Nowhere");
            host.Execute("type LatLonCoord.LatitudeDegree 4x");
            // The host reports the failed parse in the text Execute returns. The page stays open
            // and no favourite is added.
            Assert.Contains("unhandled exception", host.Execute("appbar 0"));
            Assert.IsType<PageAddFavorite>(host.Page);
            Assert.Equal(count, App.MapWaypointFavorites.Count);
        }

        [Fact]
        public void TheTrialKeepsFavouritesAtFive()
        {
            // Favourites are named Fav plus the current count, so each name is new. Nothing is
            // added if five or more already exist.
            while (App.MapWaypointFavorites.Count < 5)
            {
                AddFavorites("Fav" + App.MapWaypointFavorites.Count);
            }

            host.Open("/Pages/PageWaypoints2.xaml");
            // Three attempts are made at the trial limit: the add button on the waypoints page,
            // saving a typed sixth favourite, and a direct clone. Each one shows a "Trial Mode"
            // message and adds nothing.
            host.Execute("appbar 0");
            Assert.IsType<PageWaypoints2>(host.Page);
            host.Open("/Pages/PageAddFavorite.xaml?NoTarget=true");
            host.Execute("type txtName Sixth");
            host.Execute("appbar 0");
            Assert.IsType<PageWaypoints2>(host.Page);
            App.CloneAndAddAsFavoriteWaypoint(App.MapWaypointFavorites[0]);
            Assert.Equal(5, App.MapWaypointFavorites.Count);
            Assert.Equal(3, MessageBox.Shown.Count(m => m.StartsWith("Trial Mode")));

            // With the trial flag off, a restart lifts the limit and a sixth favourite is
            // accepted.
            LicenseInformation.Trial = false;
            try
            {
                Restart();
                host.Open("/Pages/PageAddFavorite.xaml?NoTarget=true");
                host.Execute("type txtName Sixth");
                host.Execute("appbar 0");
                Assert.Equal(6, App.MapWaypointFavorites.Count);
            }
            finally
            {
                // The trial flag is set back, and the app is restarted again so App.IsTrialMode
                // reads it. Dispose removes the sixth favourite by name.
                LicenseInformation.Trial = true;
                Restart();
            }
            Assert.True(App.IsTrialMode);
        }

        [Fact]
        public void AnAddressFoundOnPageSearch2BecomesAFavourite()
        {
            host.Open("/Pages/PageSearch2.xaml?AddressFirstPage=true");
            host.Execute("type AdressSearchTerm heidelberg");
            host.Execute("key AdressSearchTerm Enter");
            host.Run(1);
            // The results are read from the list's ItemsSource, because their order is not fixed.
            // The names are compared sorted.
            var found = ((System.Collections.Generic.IList<MapWaypoint>)((System.Windows.Controls.ListBox)host.Find("AdressListBox")).ItemsSource).ToList();
            Assert.Equal(new[] { "Handschuhsheim", "Heidelberg" }, found.Select(w => w.Name).OrderBy(n => n));

            // The index of Heidelberg is found in the unsorted list, because selection goes by
            // position.
            host.Execute("select AdressListBox " + found.FindIndex(w => w.Name == "Heidelberg"));
            host.Execute("appbar 0");
            // An address result becomes a favourite with the shared "address" waypoint type.
            Assert.Same(App.WayPointTypes["address"], App.MapWaypointFavorites["Heidelberg"].WayPointType);
        }

        [Fact]
        public void TheInfoButtonOfATappedPositionShowsItsDetails()
        {
            // PageMap and PageMap3 each show the position info for a tap away from the waypoints.
            foreach (string map in new[] { "MapImage_MouseLeftButtonDown", "HereMap" })
            {
                host.Open(map == "HereMap" ? "/Pages/PageMap3.xaml" : "/Pages/PageMap.xaml");
                // The position 240, 300 is a tap on the map away from any waypoint. The wait lets
                // the position info appear before its button is tapped.
                host.Execute("tap " + map + " 240 300");
                host.Execute("wait 0.5");
                host.Execute("tap MapPositionInfo.ButtonInfo");
                host.Execute("tap MapPositionInfoButtons.ButtonInfo_Click");
                Assert.IsType<PageDetailNormal>(host.Page);
                // The detail page shows the waypoint made for the tapped position.
                Assert.Same(App.PositionInfoWaypoint, App.CurrentWaypointForDetail);
                host.Execute("back");
                // Coming back from the details must hide the position info panel.
                Assert.Equal(Visibility.Collapsed, ((FrameworkElement)host.Find("MapPositionInfo")).Visibility);
            }
        }

        [Fact]
        public void ATrackPointBecomesAPlainFavouriteFromItsDetailPage()
        {
            var track = new MyTrax.Model.Track.Track { Name = "Loop" };
            track.AppendSegment();
            track.AddPoint(new PointD(8.70, 49.41), 120);
            track.AddPoint(new PointD(8.71, 49.41), 125);
            // Statistics are calculated before the waypoints are populated from the track.
            track.Statistics.Calculate(track);
            track.PopulateWaypoints(App.WayPointTypes);
            App.CurrentWaypointForDetail = track.Waypoints.AllWayPoints[0];
            host.Open("/Pages/PageDetailNormal.xaml");
            host.Execute("appbar 0");
            // GetType is compared exactly, so a subclass of MapWaypoint would fail. The favourite
            // must be a plain waypoint.
            Assert.Equal(typeof(MapWaypoint), App.MapWaypointFavorites[track.Waypoints.AllWayPoints[0].Name].GetType());
        }

        // The map page centred on a fix in Heidelberg (at the height the track tests walk from) at zoom 14.
        Microsoft.Phone.Maps.Controls.Map HeidelbergOnTheMap()
        {
            Home();
            host.Execute("gps 49.41 8.70 100");
            host.Execute("gps 49.41 8.70 100");
            host.Execute("tap Map");
            // The map is centred on the observer only when the centre button is shown.
            if (((FrameworkElement)host.Find("CenterObserverCanvas")).Visibility == Visibility.Visible)
            {
                host.Execute("tap ButtonCenterObserver");
            }
            var map = (Microsoft.Phone.Maps.Controls.Map)host.Find("HereMap");
            // The map is zoomed in or out one step at a time until it reaches exactly 14.
            while (map.ZoomLevel != 14)
            {
                host.Execute(map.ZoomLevel < 14 ? "tap ButtonZoomIn" : "tap ButtonZoomOut");
            }
            return map;
        }

        // The refresh button loads the online layers of the area shown; then a finger on the marker at the position.
        void RefreshAndTapMarker(Microsoft.Phone.Maps.Controls.Map map, double lat, double lon)
        {
            host.Execute("tap ButtonRefresh");
            // The host runs for three seconds so the online layers can load after the refresh.
            host.Run(3);
            Point at = map.ConvertGeoCoordinateToViewportPoint(new System.Device.Location.GeoCoordinate(lat, lon));
            // Invariant formatting writes the coordinates with "." even when the photo test has
            // set a German culture.
            host.Execute(FormattableString.Invariant($"tap HereMap {at.X} {at.Y}"));
        }

        [Fact]
        public void PoisOfAnAreaLoadAndOneBecomesAFavouriteFromItsDetailPage()
        {
            RefreshAndTapMarker(HeidelbergOnTheMap(), 49.4106, 8.7153);
            POIManager pois = App.POIManager;
            // The area load is expected to leave this place out, while the restaurant below is
            // loaded with its amenity.
            Assert.DoesNotContain(pois, p => p.Name == "Aussicht Karlshöhe");
            Assert.Equal("restaurant", ((POIWaypoint)pois["Schlossweinstube"]).Amenity.Name);

            // The page opens the icon the manager stored as mapicons\<icon> as mapicons/<icon>.
            host.Execute("tap PreviewPOI.ButtonInfo");
            host.Run(1);
            Assert.IsType<PageDetailPOI>(host.Page);
            // The phone tag must reach the detail page's current point of interest.
            Assert.Equal("+49 6221 000000", pois.CurrentPOI.Tags["phone"]);
            host.Execute("appbar 0");
            Assert.IsType<POIWaypoint>(App.MapWaypointFavorites["Schlossweinstube"]);
        }

        [Fact]
        public void PanoramioPhotosOfAnAreaLoadAndOneBecomesAFavouriteFromItsDetailPage()
        {
            Microsoft.Phone.Maps.Controls.Map map = HeidelbergOnTheMap();
            // A phone set to German writes a decimal comma.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // The culture is restored in the finally block, so a failed step does not leave later
            // tests formatting with a comma.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // These steps open the layer settings, turn on the photo layer and close them
                // before the refresh.
                host.Execute("appbar 3");
                host.Execute("tap WPButton");
                host.Execute("check chkPanoramio");
                host.Execute("appbar 0");
                RefreshAndTapMarker(map, 49.4128, 8.7101);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
                // The photo layer is turned off again, so later map tests do not load photos.
                App.PanoramioManager.IsEnabled = false;
            }
            Assert.Equal("Clara", ((PanoramioWayPoint)App.PanoramioManager["Castle from the old bridge"]).UserName);

            host.Execute("tap PreviewPanoramio.ButtonInfo");
            Assert.IsType<PageDetailPanoramio>(host.Page);
            host.Execute("appbar 0");
            // The favourite made from the photo keeps the owner's id, which the owner's page link
            // is built from.
            Assert.Equal("501", ((PanoramioWayPoint)App.MapWaypointFavorites["Castle from the old bridge"]).UserId);

            // The owner's page: the collapsed browser is loaded once the link shows it, then it navigates.
            host.Execute("tap PictureDetailLink");
            host.Run(1);
            Assert.Equal("http://www.panoramio.com/user/501", ((Microsoft.Phone.Controls.WebBrowser)host.Find("PictureWebBrowser")).Source.ToString());
            Assert.False(((Microsoft.Phone.Controls.PerformanceProgressBar)host.Find("PerformanceProgressBar")).IsIndeterminate);
        }
    }
}
