/*
 * Drives the geocaching features end to end through the shared phone host. Each test opens pages,
 * sends tap, select, type and app bar commands, and lets the host run until the service calls
 * finish; then it checks App state, stored files or shown messages. Paid wraps nearly every test:
 * it unlocks the geocaching add-on through the store's purchase path and signs an account in, and
 * afterwards it undoes the purchase and restores the saved service settings. Each test undoes its
 * own pages, files and settings in a finally block, because one app instance carries its static
 * state and page stack from test to test.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Phone.Controls;
using MyTrax.Host;
using MyTrax.Model.GCLiveAPI;
using MyTrax.Model.WayPoint;
using MyTrax.Services;
using Windows.ApplicationModel.Store;
using Xunit;

namespace MyTrax.Tests
{
    [Collection("Phone")]
    public class GeocachingJobTests
    {
        /// <summary>
        /// Host of the "Phone" collection fixture, shared with the other classes of that
        /// collection.
        /// </summary>
        readonly PhoneHost host;

        public GeocachingJobTests(PhoneFixture phone)
        {
            host = phone.Host;
        }

        // The geocaching add-on bought in the store stand-in and found by the app's restore of purchases, signed in as anna; all undone after.
        void Paid(Action job)
        {
            // Everything a job may change in the service settings is captured here and written
            // back in finally, including IsBasic, which some tests switch.
            GCLiveSettings s = App.GCLiveSettings;
            string[] before = { s.AccessToken, s.UserName, s.ConnectionString };
            bool basic = s.IsBasic;
            // The product is registered, purchases are set to succeed and one is requested, so
            // that RecheckInApps finds the add-on among the purchases.
            CurrentApp.AddProduct("ADD_GEOCACHING", "geocaching");
            CurrentApp.PurchasesSucceed = true;
            try
            {
                CurrentApp.RequestProductPurchaseAsync("geocaching", false).Wait();
                App.RecheckInApps();
                // Gives the recheck time to finish before IsGeocachingVersion is checked.
                host.Run(0.2);
                Assert.True(App.IsGeocachingVersion);
                // Credentials of a signed-in account pointed at the Live endpoint; the sign-in
                // test later expects this same token to be saved.
                s.AccessToken = "anna-0f3c9e";
                s.UserName = "anna";
                s.ConnectionString = Live.Endpoint;
                job();
            }
            finally
            {
                // Purchases fail again, and the add-on is dropped from the store manager's
                // purchased items and from its local copy, so it is not found again later.
                CurrentApp.PurchasesSucceed = false;
                CurrentApp.AddProduct("ADD_GEOCACHING", "geocaching");
                App.StoreManager.PurchasedItems.Remove("ADD_GEOCACHING");
                App.StoreManager.SaveLocal();
                App.IsGeocachingVersion = false;
                s.AccessToken = before[0];
                s.UserName = before[1];
                s.ConnectionString = before[2];
                s.IsBasic = basic;
                // The restored values are saved as well, because sign-in and other jobs write this
                // settings file.
                s.Save("gc_live_settings.xml");
            }
        }

        // Taps the app bar button with this text on the current page.
        void AppBar(string text)
        {
            // Looking the button up by text finds it wherever it sits in the bar; First throws if
            // no button has that text, which fails the test.
            var bar = (Microsoft.Phone.Shell.ApplicationBar)host.Page.ApplicationBar;
            int i = Enumerable.Range(0, bar.Buttons.Count).First(n => ((Microsoft.Phone.Shell.ApplicationBarIconButton)bar.Buttons[n]).Text == text);
            host.Execute("appbar " + i);
        }

        [Fact]
        public void UnpaidTheLogButtonOnlyTellsOfTheGeocachingEdition()
        {
            // The detail page takes its cache from this static when it opens.
            App.CurrentWaypointForDetail = new GeocacheWayPoint { Code = "GC1HDB5", Name = "GC1HDB5" };
            host.Open("/Pages/PageDetailGeocache2.xaml");
            try
            {
                AppBar(AppResources.String_Log);
                // Still on the detail page: without the add-on the Log button does not open the
                // log page.
                Assert.IsType<MyTrax.Pages.PageDetailGeocache2>(host.Page);
            }
            finally
            {
                host.Execute("back");
            }
        }

        [Fact]
        public void ALogSentForACacheIsReadBackWithTheUsersLogs()
        {
            Paid(() =>
            {
                // A new GUID makes the comment unique, so the lookups below find this run's log
                // and not one left from an earlier run.
                string text = "No luck at the mystery " + Guid.NewGuid().ToString("N");
                App.CurrentWaypointForDetail = new GeocacheWayPoint { Code = "GC1HDB3", Name = "GC1HDB3" };
                host.Open("/Pages/PageDetailGeocache2.xaml");
                try
                {
                    AppBar(AppResources.String_Log);
                    Assert.IsType<MyTrax.Pages.PageGeocacheLog2>(host.Page);
                    // Pivot item 1 with log type entry 1 gives the kind of log stored as LogType 3
                    // and listed as "Didn't find it"; the cleanup and the user-page check rely on
                    // this.
                    host.Execute("select PivotLog 1");
                    host.Execute("select LogType 1");
                    host.Execute("type txtComment " + text);
                    host.Execute("check chkSendImmediately");
                    host.Execute("appbar 0");
                    // Time for the upload, after which the log page has returned to the details.
                    host.Run(1.5);
                    Assert.IsType<MyTrax.Pages.PageDetailGeocache2>(host.Page);
                    // The log is matched by the start of its comment; IsUploaded shows the send
                    // succeeded.
                    Assert.True(App.Logs.Cast<GCLog>().First(l => l.Comment.StartsWith(text)).IsUploaded);

                    // The user page lists the logs of App.GCUsername, here the signed-in account
                    // itself.
                    App.GCUsername = "anna";
                    host.Open("/Pages/PageGCUser.xaml");
                    host.Run(1);
                    // The page's logs are read from the list box's DataContext.
                    var logs = (System.Collections.Generic.IEnumerable<GeocacheLog>)((System.Windows.FrameworkElement)host.Find("CacheListBoxLogs")).DataContext;
                    Assert.Contains(logs, l => l.CacheCode == "GC1HDB3" && l.Text.Contains(text) && l.Type == "Didn't find it");
                    // Leaves the user page; the finally block then leaves the detail page.
                    host.Execute("back");
                }
                finally
                {
                    host.Execute("back");
                    // The sent log is also kept in the app's local list, so it is removed and the
                    // list saved for later tests.
                    App.Logs.Remove(App.Logs.Cast<GCLog>().FirstOrDefault(l => l.GCCode == "GC1HDB3" && l.LogType == 3));
                    App.Logs.Save();
                }
            });
        }

        // From the profile tile through the login page, the user filling in and sending the sign-in form.
        void SignIn(string user, string password)
        {
            // The chained assignment empties all three settings, so the profile tile leads to the
            // login page instead of the profile.
            App.GCLiveSettings.AccessToken = App.GCLiveSettings.UserName = App.GCLiveSettings.ConnectionString = "";
            host.Open("/MainPanorama.xaml");
            host.Execute("tap Profil");
            var browser = (WebBrowser)host.Find("webBrowser");
            // The login page's browser must show the sign-in address before the form is sent.
            Assert.Equal("http://belteto.example/gc_oauth.php", browser.Source.ToString());
            // The host fills the browser's form with these fields and submits it, and the app then
            // goes back to the panorama.
            host.Execute("submit webBrowser user=" + user + " password=" + password);
            Assert.IsType<MainPanorama>(host.Page);
            // Closes the panorama opened at the start.
            host.Execute("back");
        }

        [Fact]
        public void SigningInOnTheLoginPageStoresTheTokenAndTheProfile()
        {
            Paid(() =>
            {
                SignIn("anna", "anna-pw");
                // Sign-in writes the endpoint back after SignIn emptied it.
                Assert.Equal(Live.Endpoint, App.GCLiveSettings.ConnectionString);
                // Loaded from the file, so the values must have been saved and not only set in
                // memory.
                GCLiveSettings saved = GCLiveSettings.Load("gc_live_settings.xml");
                Assert.Equal("anna-0f3c9e", saved.AccessToken);
                Assert.Equal("anna", saved.UserName);
            });
        }

        [Fact]
        public void SigningInRevokesAGeocachingVoucherOfAnotherAccount()
        {
            Paid(() =>
            {
                // A voucher for the add-on is stored in the map options before a different account
                // signs in.
                App.MapOptions.CouponAdd("ADD_GEOCACHING");
                try
                {
                    SignIn("bert", "bert-pw");
                    Assert.False(App.MapOptions.CouponContains("ADD_GEOCACHING"));
                    Assert.False(App.IsGeocachingVersion);
                    // MessageBox.Shown records each shown message as caption, ": " and text.
                    Assert.Contains(AppResources.String_Voucher + ": " + AppResources.String_Voucher_revoke, System.Windows.MessageBox.Shown);
                }
                finally
                {
                    // Removed and saved again, so the voucher does not outlive the test even if
                    // the sign-in left it in place.
                    App.MapOptions.CouponRemove("ADD_GEOCACHING");
                    App.MapOptions.Save();
                }
            });
        }

        [Fact]
        public void TheNearbyPanelListsTheCachesAroundThePosition()
        {
            Paid(() =>
            {
                host.Open("/MainPanorama.xaml");
                try
                {
                    // The position is set before the panel is shown, so the nearby search runs
                    // around it.
                    host.Execute("gps 49.4135 8.7100");
                    // Panorama item 3 holds the nearby list; Run gives its search time to return.
                    host.Execute("select Panorama 3");
                    host.Run(1.5);
                    var list = App.GeocachingManagerNearby.Cast<GeocacheWayPoint>().Select(c => c.Code).ToList();
                    // Order matters only for the first entry; the other two codes are checked just
                    // for presence and absence.
                    Assert.Equal("GC1HDB1", list[0]);
                    Assert.Contains("GC1HDB5", list);
                    Assert.DoesNotContain("GC1STG1", list);
                }
                finally
                {
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void TheGeocacheFilterPageNarrowsTheNearbyListAndIsSavedWithTheViewState()
        {
            Paid(() =>
            {
                host.Open("/MainPanorama.xaml");
                try
                {
                    host.Execute("gps 49.4135 8.7100");
                    host.Execute("select Panorama 3");
                    host.Run(1);
                    // Opens the filter page from the nearby panel.
                    host.Execute("tap Filter");
                    Assert.IsType<MyTrax.Pages.PageFilter>(host.Page);
                    host.Execute("type txtOwner carl");
                    // This check box sets HideInactiveCaches, as the checks after reloading show.
                    host.Execute("check chkInactiveCaches");
                    // Applies the filter and returns to the panorama; Run gives the filtered
                    // search time.
                    host.Execute("appbar 0");
                    host.Run(1.5);
                    // Exactly these two codes, in this order, remain once caches are filtered by
                    // owner and inactive ones hidden.
                    Assert.Equal(new[] { "GC1HDB1", "GC1HDB2" }, App.GeocachingManagerNearby.Cast<GeocacheWayPoint>().Select(c => c.Code));
                    // Deactivating saves the view state. The filter is then emptied in memory and
                    // the state reloaded, so the values checked must come from the saved state.
                    host.Execute("deactivate");
                    App.GeocacheFilter.Owner = "";
                    App.GeocacheFilter.HideInactiveCaches = false;
                    App.LoadViewState();
                    Assert.Equal("carl", App.GeocacheFilter.Owner);
                    Assert.True(App.GeocacheFilter.HideInactiveCaches);
                }
                finally
                {
                    App.GeocacheFilter.Owner = "";
                    App.GeocacheFilter.HideInactiveCaches = false;
                    // Deactivated once more after emptying the filter, so the saved view state no
                    // longer holds it for later tests.
                    host.Execute("deactivate");
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void SavingTheNearbyListWritesTheFullCachesAsAGpxFile()
        {
            Paid(() =>
            {
                // The saved list is named after today's date in yyyyMMdd form, and the file gets a
                // .gpx extension.
                string name = string.Format("Nearby {0:yyyyMMdd}", DateTime.Now);
                host.Open("/MainPanorama.xaml");
                try
                {
                    host.Execute("gps 49.4135 8.7100");
                    host.Execute("select Panorama 3");
                    host.Run(1);
                    // Saving fetches the caches and writes the file; Run(3) gives it time.
                    host.Execute("tap SaveList");
                    host.Run(3);
                    Assert.IsType<MainPanorama>(host.Page);
                    // The new file is registered in DropboxLocalFiles under its file name.
                    Assert.NotNull(App.DropboxLocalFiles[name + ".gpx"]);
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var reader = new StreamReader(store.OpenFile("gpx\\" + name + ".gpx", FileMode.Open)))
                    {
                        // The file lies in the gpx folder of isolated storage and holds cache text
                        // beyond the codes.
                        string gpx = reader.ReadToEnd();
                        Assert.Contains("GC1HDB5", gpx);
                        Assert.Contains("magnetic micro", gpx);
                    }
                }
                finally
                {
                    // The list entry and the file are both removed and the list saved, so a later
                    // run finds neither.
                    App.DropboxLocalFiles.Remove(App.DropboxLocalFiles[name + ".gpx"]);
                    App.DropboxLocalFiles.Save("gpx_local_files.xml");
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                        store.DeleteFile("gpx\\" + name + ".gpx");
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void APocketQueryIsListedAndImportedAsAGpxFile()
        {
            Paid(() =>
            {
                const string name = "Heidelberg traditionals and multis.gpx";
                host.Open("/Pages/PageSelectImport2.xaml");
                try
                {
                    // Opens the pocket query panel; Run lets its list load.
                    host.Execute("tap PanelPQ");
                    host.Run(1);
                    // The list box's DataContext is the GCPQList from the service, in the order it
                    // was given.
                    var list = (GCPQList)((System.Windows.FrameworkElement)host.Find("PQListBox")).DataContext;
                    Assert.Equal(new[] { "Heidelberg traditionals and multis", "Not found yet" }, list.Select(pq => pq.Name));
                    // The first query is selected and downloaded; the import ends on the pocket
                    // query page.
                    host.Execute("select PQListBox 0");
                    host.Execute("appbar 0");
                    host.Run(3);
                    Assert.IsType<MyTrax.Pages.PagePocketQuery>(host.Page);
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var reader = new StreamReader(store.OpenFile("gpx\\" + name, FileMode.Open)))
                    {
                        string gpx = reader.ReadToEnd();
                        // The file holds only the query's caches: GC1HDB2 is in it and GC1HDB5 is
                        // not.
                        Assert.Contains("GC1HDB2", gpx);
                        Assert.DoesNotContain("GC1HDB5", gpx);
                    }
                }
                finally
                {
                    App.DropboxLocalFiles.Remove(App.DropboxLocalFiles[name]);
                    App.DropboxLocalFiles.Save("gpx_local_files.xml");
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                        store.DeleteFile("gpx\\" + name);
                    // Up to three backs return to the import page from wherever the test stopped,
                    // and one more closes it; the bound ends the loop if that page is never
                    // reached.
                    for (int i = 0; i < 3 && !(host.Page is MyTrax.Pages.PageSelectImport2); i++)
                        host.Execute("back");
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void ATrackableLogIsKeptUntilTheNotesTileSendsIt()
        {
            Paid(() =>
            {
                App.CurrentWaypointForDetail = new GeocacheWayPoint { Code = "GC1HDB1", Name = "GC1HDB1" };
                host.Open("/Pages/PageGeocacheLog2.xaml");
                GCTrackable log = null;
                try
                {
                    // Pivot item 2 is the trackable log form.
                    host.Execute("select PivotLog 2");
                    // The tracking number is typed in lower case; the lookup below finds it stored
                    // upper-cased.
                    host.Execute("type txtID bert11");
                    // Entry 5 of the trackable log types is stored as LogTypeID 48.
                    host.Execute("select TrType 5");
                    host.Execute("type trComment Seen it travel");
                    // Stores the trackable log without sending it, so IsUploaded is still false.
                    host.Execute("appbar 0");
                    log = App.TrackableLogs.Cast<GCTrackable>().First(t => t.TrackingNumber == "BERT11" && t.GCCode == "GC1HDB1");
                    Assert.Equal(48, log.LogTypeID);
                    Assert.False(log.IsUploaded);

                    host.Open("/MainPanorama.xaml");
                    // The notes tile opens the page that sends stored logs, and its first app bar
                    // button sends them.
                    host.Execute("tap NotesButton");
                    Assert.IsType<MyTrax.Pages.PageSyncNotesLogs>(host.Page);
                    host.Execute("appbar 0");
                    // Time for the upload, after which the page returns to the panorama.
                    host.Run(4);
                    Assert.True(log.IsUploaded);
                    Assert.IsType<MainPanorama>(host.Page);
                    host.Execute("back");
                }
                finally
                {
                    // The log found above is the object the app holds in TrackableLogs; it is
                    // removed and the list saved.
                    App.TrackableLogs.Remove(log);
                    App.TrackableLogs.Save();
                }
            });
        }

        [Fact]
        public void TheSearchPageFindsCachesByNameAroundThePosition()
        {
            Paid(() =>
            {
                // The position comes before the page opens, so the search runs around it.
                host.Execute("gps 49.4135 8.7100");
                host.Open("/Pages/PageSearch2.xaml?GeocachesFirstPage=true");
                try
                {
                    host.Execute("type txtName mystery");
                    // The search button is the last app bar button, found from the button count.
                    host.Execute("appbar " + (((Microsoft.Phone.Shell.ApplicationBar)host.Page.ApplicationBar).Buttons.Count - 1));
                    host.Run(1.5);
                    // Only the cache with "mystery" in its name is found.
                    Assert.Equal(new[] { "GC1HDB3" }, App.GeocachingManager.Cast<GeocacheWayPoint>().Select(c => c.Code));
                    // The name typed on the search page is not left behind in the shared geocache
                    // filter.
                    Assert.Equal("", App.GeocacheFilter.Name);
                }
                finally
                {
                    // Back first leaves the results for the search options.
                    for (int i = 0; i < 3 && host.Page is MyTrax.Pages.PageSearch2; i++)
                        host.Execute("back");
                }
            });
        }

        [Fact]
        public void AnUnknownCodeLookedUpAfterAFoundOneListsNothing()
        {
            Paid(() =>
            {
                host.Open("/Pages/PageSearch2.xaml?GeocachesFirstPage=true");
                try
                {
                    // The known code is looked up first, so the second lookup shows that a miss
                    // empties the results and does not keep the previous cache.
                    foreach (string code in new[] { "GC1HDB1", "GC0NONE" })
                    {
                        host.Execute("type txtCode " + code);
                        host.Execute("appbar " + (((Microsoft.Phone.Shell.ApplicationBar)host.Page.ApplicationBar).Buttons.Count - 1));
                        host.Run(1.5);
                        Assert.Equal(code == "GC1HDB1" ? new[] { code } : new string[0], App.GeocachingManager.Cast<GeocacheWayPoint>().Select(c => c.Code));
                        // Returns to the code field for the next lookup.
                        host.Execute("back");
                    }
                }
                finally
                {
                    for (int i = 0; i < 3 && host.Page is MyTrax.Pages.PageSearch2; i++)
                        host.Execute("back");
                }
            });
        }

        [Fact]
        public void ABasicMemberLoadsTheFullCacheOfTheNearbyListOnRequest()
        {
            Paid(() =>
            {
                // As a basic member, the nearby list gives lite caches whose full details load
                // only on request.
                App.GCLiveSettings.IsBasic = true;
                host.Open("/MainPanorama.xaml");
                try
                {
                    host.Execute("gps 49.4135 8.7100");
                    host.Execute("select Panorama 3");
                    host.Run(1.5);
                    var cache = App.GeocachingManagerNearby.Cast<GeocacheWayPoint>().First(c => c.Code == "GC1HDB2");
                    Assert.True(cache.IsLite);
                    // The host selects by index, so the cache's position in the nearby list is
                    // used; this opens its detail page.
                    host.Execute("select GeocacheListBox " + App.GeocachingManagerNearby.IndexOf(cache));
                    Assert.IsType<MyTrax.Pages.PageDetailGeocache2>(host.Page);
                    // Loading the details hides the button, fills the hint and writes the long
                    // description into the very cache object the nearby list holds.
                    host.Execute("tap btnDetails");
                    host.Run(1.5);
                    Assert.Equal(System.Windows.Visibility.Collapsed, ((System.Windows.UIElement)host.Find("btnDetails")).Visibility);
                    Assert.NotEqual("", ((System.Windows.Controls.TextBlock)host.Find("GCHint")).Text);
                    Assert.False(string.IsNullOrEmpty(cache.LongDescription));
                    // Leaves the details; the finally block then closes the panorama.
                    host.Execute("back");
                }
                finally
                {
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void ARefusedTokenShowsTheServicesMessageAndListsNoCache()
        {
            Paid(() =>
            {
                // A token the service refuses.
                App.GCLiveSettings.AccessToken = "no-such-token";
                host.Open("/MainPanorama.xaml");
                try
                {
                    host.Execute("gps 49.4135 8.7100");
                    host.Execute("select Panorama 3");
                    host.Run(1.5);
                    // The nearby list stays empty, and the service's refusal is the last message
                    // shown.
                    Assert.Empty(App.GeocachingManagerNearby);
                    Assert.StartsWith("Geocaching.com: Not Authorized", System.Windows.MessageBox.Shown.Last());
                }
                finally
                {
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void TheLogTextDefaultsAreSavedAndFillTheLogPage()
        {
            Paid(() =>
            {
                GCLogSettings s = App.LogSettings;
                // Both defaults are captured so that finally can restore and save them.
                string[] before = { s.DefaultLogText, s.AppendLogText };
                App.CurrentWaypointForDetail = new GeocacheWayPoint { Code = "GC1HDB1", Name = "GC1HDB1" };
                host.Open("/Pages/PageGeocacheLog2.xaml");
                try
                {
                    // The first menu item opens the log text settings.
                    host.Execute("menu 0");
                    // [COUNT] is typed literally, and the log page then shows the stored default
                    // text with the placeholder unchanged.
                    host.Execute("type txtComment TFTC, find number [COUNT]");
                    host.Execute("type txtAppend Logged on the phone");
                    // Saving returns to the log page.
                    host.Execute("appbar 0");
                    Assert.IsType<MyTrax.Pages.PageGeocacheLog2>(host.Page);
                    Assert.Equal("TFTC, find number [COUNT]", ((System.Windows.Controls.TextBox)host.Find("txtComment")).Text);
                    // A fresh settings object loaded from storage shows that the append text was
                    // saved.
                    GCLogSettings saved = new GCLogSettings();
                    saved.Load();
                    Assert.Equal("Logged on the phone", saved.AppendLogText);
                }
                finally
                {
                    s.DefaultLogText = before[0];
                    s.AppendLogText = before[1];
                    s.Save();
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void ACachersRecentLogsAreListedAndHeBecomesAFriend()
        {
            Paid(() =>
            {
                // The user page lists the recent logs of App.GCUsername, here a second account.
                App.GCUsername = "bert";
                host.Open("/Pages/PageGCUser.xaml");
                try
                {
                    host.Run(1);
                    var logs = (System.Collections.Generic.IEnumerable<GeocacheLog>)((System.Windows.FrameworkElement)host.Find("CacheListBoxLogs")).DataContext;
                    Assert.Contains(logs, l => l.CacheCode == "GC1HDB1" && l.Type == "Found it");
                    // The first app bar button adds the cacher both to App.Friends and to the
                    // stored friend list.
                    host.Execute("appbar 0");
                    Assert.NotNull(App.Friends["bert"]);
                    Assert.NotNull(GCFriends.Load()["bert"]);
                }
                finally
                {
                    host.Execute("appbar 1");
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void APremiumMemberLearnsWhichFriendsFoundTheCache()
        {
            Paid(() =>
            {
                // The friend is added only in memory and removed again in finally.
                GCFriend bert = new GCFriend { Username = "bert" };
                App.Friends.Add(bert);
                App.GCLiveSettings.IsBasic = false;
                App.CurrentWaypointForDetail = new GeocacheWayPoint { Code = "GC1HDB1", Name = "GC1HDB1" };
                host.Open("/Pages/PageDetailGeocache2.xaml");
                try
                {
                    // Pivot item 3 carries the Friends button; Run gives the query time.
                    host.Execute("select Pivot 3");
                    AppBar(AppResources.String_Friends);
                    host.Run(1);
                    // The info message names the friend who found the cache.
                    Assert.Contains(AppResources.String_Info + ": " + string.Format(AppResources.String_Cache_was_found_by, "bert"), System.Windows.MessageBox.Shown);
                }
                finally
                {
                    App.Friends.Remove(bert);
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void TheGalleryListsTheCachesPicturesAndShowsOne()
        {
            Paid(() =>
            {
                App.CurrentWaypointForDetail = new GeocacheWayPoint { Code = "GC1HDB1", Name = "GC1HDB1" };
                host.Open("/Pages/PageDetailGeocache2.xaml");
                try
                {
                    // Pivot item 2 carries the Gallery button.
                    host.Execute("select Pivot 2");
                    AppBar(AppResources.String_Gallery);
                    host.Run(1);
                    Assert.IsType<MyTrax.Pages.PageDetailGeocacheGallery>(host.Page);
                    // Selecting the first picture sets CurrentImageData, and the browser shows its
                    // URL.
                    host.Execute("select PictureListBox 0");
                    Assert.Equal("Bridge gate", App.CurrentImageData.Name);
                    Assert.Equal(App.CurrentImageData.Url, ((WebBrowser)host.Find("WebBrowser")).Source.ToString());
                    host.Execute("back");
                    host.Execute("back");
                }
                finally
                {
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void TheDatabasePageCountsAndDeletesTheStoredCachePictures()
        {
            Paid(() =>
            {
                // Local function that reads the text of a named text block on the current page.
                string text(string name) => ((System.Windows.Controls.TextBlock)host.Find(name)).Text;
                // A lite cache as the lists give it: its details load with its picture, which the page stores.
                App.CurrentWaypointForDetail = new GeocacheWayPoint { Code = "GC1HDB1", Name = "GC1HDB1", IsLite = true };
                host.Open("/Pages/PageDetailGeocache2.xaml");
                // Loading the lite cache's details also stores its picture, the one the database
                // page then counts.
                host.Execute("tap btnDetails");
                host.Run(1.5);
                // The panorama opens on top of the detail page, and its database tile opens the
                // counts.
                host.Open("/MainPanorama.xaml");
                host.Execute("tap GCDB");
                try
                {
                    // One picture, small enough to show as 0.0MB; none is older than 30 days, as
                    // it was just stored.
                    Assert.Equal("1 (0.0MB)", text("txtPicturesCountOverall"));
                    Assert.Equal("0 (0.0MB)", text("txtPicturesCountOlder30"));
                    // The answer is queued before the tap, for the confirmation that the delete
                    // asks for.
                    host.Execute("answer ok");
                    host.Execute("tap btnDelOverall");
                    Assert.Equal("0 (0.0MB)", text("txtPicturesCountOverall"));
                    // The delete also empties the cache's picture folder in isolated storage.
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                        Assert.Empty(store.GetFileNames("gc_images\\GC1HDB1\\*"));
                }
                finally
                {
                    // The three backs close the database page, the panorama and the detail page.
                    host.Execute("back");
                    host.Execute("back");
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void TheHelpersPageListsTheOnlineLinksAndDownloadsTheOfflineTables()
        {
            Paid(() =>
            {
                host.Open("/Pages/PageHelpers.xaml");
                try
                {
                    // Time for both helper lists to load.
                    host.Run(2);
                    Assert.NotEmpty((System.Collections.IEnumerable)((System.Windows.FrameworkElement)host.Find("OnlineListBox")).DataContext);
                    // The offline helpers come in this order and are also saved to
                    // offline_helpers.xml.
                    Assert.Equal(new[] { "maps", "tracks", "geocaching" }, App.OfflineHelpers.Select(h => h.ID));
                    Assert.Equal(3, MyTrax.Model.Helpers.LoadLocal("offline_helpers.xml").Count);

                    // Stored as <tree>\<file>, opened as <tree>/<file>.
                    host.Execute("select Pivot 1");
                    host.Execute("select OfflineListBox 0");
                    // After the first offline entry is selected a second time, its helper page is
                    // shown under that entry's title.
                    host.Execute("select OfflineListBox 0");
                    Assert.IsType<MyTrax.Pages.PageHelperOffline>(host.Page);
                    Assert.Equal(App.OfflineHelpers[0].Title, ((System.Windows.Controls.TextBlock)host.Find("Title")).Text);
                    host.Execute("back");
                    host.Execute("back");
                }
                finally
                {
                    // The helper list is emptied and saved, so offline_helpers.xml holds none for
                    // later runs.
                    App.OfflineHelpers.Clear();
                    App.OfflineHelpers.SaveLocal("offline_helpers.xml");
                    host.Execute("back");
                }
            });
        }

        [Fact]
        public void AStageAddedToAMultiIsKeptWithTheFavouriteCache()
        {
            Paid(() =>
            {
                App.CurrentWaypointForDetail = new GeocacheWayPoint { Code = "GC1HDB2", Name = "GC1HDB2" };
                host.Open("/Pages/PageDetailGeocache2.xaml");
                try
                {
                    // Pivot item 4 carries the stage buttons.
                    host.Execute("select Pivot 4");
                    AppBar(AppResources.String_Add_Stage);
                    Assert.IsType<MyTrax.Pages.PageAddFavorite>(host.Page);
                    host.Execute("type txtName Stage 1");
                    // Saving the stage returns to the detail page and writes the cache, stage
                    // included, into favorites.xml.
                    host.Execute("appbar 0");
                    Assert.IsType<MyTrax.Pages.PageDetailGeocache2>(host.Page);
                    // Loaded from the file, not from memory, so the stage must have been saved.
                    var saved = (GeocacheWayPoint)MapWaypoints.Load("favorites.xml", 3)["GC1HDB2"];
                    Assert.NotNull(saved.AdditionalWaypoints["Stage 1"]);

                    // A stage selected in the list is deleted with the app bar's button.
                    host.Execute("select CacheListBoxStations 0");
                    // The confirmation is answered before the delete button asks for it.
                    host.Execute("answer ok");
                    AppBar(AppResources.String_Delete);
                    saved = (GeocacheWayPoint)MapWaypoints.Load("favorites.xml", 3)["GC1HDB2"];
                    // AdditionalWaypoints gives null for a name it no longer holds, so the stage
                    // is gone from the saved cache.
                    Assert.Null(saved.AdditionalWaypoints["Stage 1"]);
                }
                finally
                {
                    // The cache that the stage was saved with is taken off the favourites and the
                    // list saved.
                    App.MapWaypointFavorites.Remove(App.MapWaypointFavorites["GC1HDB2"]);
                    App.MapWaypointFavorites.Save();
                    host.Execute("back");
                }
            });
        }
    }
}
