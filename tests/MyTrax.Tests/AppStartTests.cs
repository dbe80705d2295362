/*
 * Checks through the shared phone host that a launched app has built its static state and shows
 * the main panorama. It also checks that positions typed into the host as "gps" commands reach the
 * app's position event and map view. Both tests read and change static App members, so the "Phone"
 * collection keeps them from running alongside the other classes that share this host.
 */
using System;
using MyTrax.Host;
using Xunit;

namespace MyTrax.Tests
{
    [Collection("Phone")]
    public class AppStartTests
    {
        /// <summary>
        /// Host of the collection fixture; every command string goes to the one app instance that
        /// all tests in the collection share.
        /// </summary>
        readonly PhoneHost host;

        public AppStartTests(PhoneFixture phone)
        {
            host = phone.Host;
        }

        [Fact]
        public void LaunchingBuildsTheAppStateAndShowsMainPanorama()
        {
            // Without a store purchase the app must already expose these objects statically and
            // report trial mode.
            Assert.NotNull(App.MapOptions);
            Assert.NotNull(App.TrackingManager);
            Assert.NotNull(App.MapWaypointFavorites);
            Assert.NotNull(App.LocalFileWayPointManager);
            Assert.True(App.IsTrialMode);
            // The host's "screen" command answers with text that starts with the current page.
            Assert.StartsWith("page MainPanorama", host.Execute("screen"));
        }

        [Fact]
        public void AGpsFixFromTheHostReachesTheApp()
        {
            int raised = 0;
            EventHandler<EventArgs> count = (s, e) => raised++;
            // The event is static, so the finally block must unhook this handler or it would keep
            // counting during later tests.
            App.GPSPositionChanged += count;
            try
            {
                // The first fix is a jump from the home position, which the app only stores.
                host.Execute("gps 49.41 8.69 120");
                Assert.Equal(0, raised);
                host.Execute("gps 49.4101 8.6901 121");
                Assert.True(raised > 0);
                // Compared to six decimal places, which is enough to tell 49.4101 from the first
                // position's 49.41.
                Assert.Equal(49.4101, App.MapProjection.View.ObserverPosition.Latitude, 6);
                Assert.Equal(8.6901, App.MapProjection.View.ObserverPosition.Longitude, 6);
                // A fix without height or speed, as network-based location gives, is taken as well.
                int withHeight = raised;
                host.Execute("gps 49.4102 8.6902");
                // The count must grow past its value after the second position, so the
                // two-coordinate command raised a further event.
                Assert.True(raised > withHeight);
            }
            finally
            {
                App.GPSPositionChanged -= count;
            }
        }
    }
}
