using System.Linq;
using System.Threading.Tasks;
using MyTrax.GCLiveV6;
using MyTrax.Services;
using Xunit;

namespace MyTrax.Tests
{
    [Collection("Phone")]
    public class LiveServiceTests
    {
        public LiveServiceTests(PhoneFixture phone)
        {
        }

        [Fact]
        public async Task LiveClientFindsNearbyGeocachesAndAWrongTokenIsRefused()
        {
            {
                LiveClient client = new LiveClient("CustomBinding_ILive", Live.Endpoint);
                async Task<GetGeocacheDataResponse> Search(string token)
                {
                    var done = new TaskCompletionSource<SearchForGeocachesCompletedEventArgs>();
                    client.SearchForGeocachesCompleted += (s, e) => done.TrySetResult(e);
                    client.SearchForGeocachesAsync(new SearchForGeocachesRequest { AccessToken = token, MaxPerPage = 20, IsLite = true,
                        PointRadius = new PointRadiusFilter { DistanceInMeters = 1000, Point = new LatLngPoint { Latitude = 49.4135, Longitude = 8.7100 } } });
                    SearchForGeocachesCompletedEventArgs args = await done.Task;
                    Assert.Null(args.Error);
                    return args.Result;
                }
                GetGeocacheDataResponse found = await Search("anna-0f3c9e");
                Assert.Equal(0, found.Status.StatusCode);
                Assert.Equal(new[] { "GC1HDB1", "GC1HDB2" }, found.Geocaches.Select(c => c.Code));
                Assert.True(found.Geocaches[1].HasbeenFoundbyUser);

                GetGeocacheDataResponse refused = await Search("no-such-token");
                Assert.Equal(Live.NotAuthorized, refused.Status.StatusCode);
                Assert.Null(refused.Geocaches);
            }
        }
    }
}
