using System;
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
        readonly PhoneHost host;

        public GeocachingJobTests(PhoneFixture phone)
        {
            host = phone.Host;
        }

        // The geocaching add-on bought in the store stand-in and found by the app's restore of purchases, signed in as anna; all undone after.
        void Paid(Action job)
        {
            GCLiveSettings s = App.GCLiveSettings;
            string[] before = { s.AccessToken, s.UserName, s.ConnectionString };
            CurrentApp.AddProduct("ADD_GEOCACHING", "geocaching");
            CurrentApp.PurchasesSucceed = true;
            try
            {
                CurrentApp.RequestProductPurchaseAsync("geocaching", false).Wait();
                App.RecheckInApps();
                host.Run(0.2);
                Assert.True(App.IsGeocachingVersion);
                s.AccessToken = "anna-0f3c9e";
                s.UserName = "anna";
                s.ConnectionString = Live.Endpoint;
                job();
            }
            finally
            {
                CurrentApp.PurchasesSucceed = false;
                CurrentApp.AddProduct("ADD_GEOCACHING", "geocaching");
                App.StoreManager.PurchasedItems.Remove("ADD_GEOCACHING");
                App.StoreManager.SaveLocal();
                App.IsGeocachingVersion = false;
                s.AccessToken = before[0];
                s.UserName = before[1];
                s.ConnectionString = before[2];
                s.Save("gc_live_settings.xml");
            }
        }

        [Fact]
        public void SigningInOnTheLoginPageStoresTheTokenAndTheProfile()
        {
            Paid(() =>
            {
                App.GCLiveSettings.AccessToken = App.GCLiveSettings.UserName = App.GCLiveSettings.ConnectionString = "";
                host.Open("/Pages/PageGCLiveOAuth.xaml");
                var browser = (WebBrowser)host.Find("webBrowser");
                Assert.Equal("http://belteto.example/gc_oauth.php", browser.Source.ToString());
                // The user fills in the sign-in form; its GET submit is what the browser loads.
                browser.Navigate(new Uri(browser.Source + "?user=anna&password=anna-pw"));
                host.Run(1.5);
                Assert.Equal(Live.Endpoint, App.GCLiveSettings.ConnectionString);
                GCLiveSettings saved = GCLiveSettings.Load("gc_live_settings.xml");
                Assert.Equal("anna-0f3c9e", saved.AccessToken);
                Assert.Equal("anna", saved.UserName);
                Assert.IsNotType<MyTrax.Pages.PageGCLiveOAuth>(host.Page);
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
                    host.Execute("gps 49.4135 8.7100");
                    host.Execute("select Panorama 3");
                    host.Run(1.5);
                    var list = App.GeocachingManagerNearby.Cast<GeocacheWayPoint>().Select(c => c.Code).ToList();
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
    }
}
