/*
 * Parses a KML route answer into a track and checks where its maneuvers are placed.
 */
using MyTrax.Model.Route;
using Xunit;

namespace MyTrax.Tests
{
    public class RouteLoaderTests
    {
        [Fact]
        public void YoursAnswerGetsManeuversAtItsBends()
        {
            string answer = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<kml xmlns=""http://earth.google.com/kml/2.0""><Document><distance>0.58</distance><traveltime>420</traveltime>
<Folder><Placemark><LineString><coordinates>
11.5,48.1 11.5,48.1009 11.5,48.1018 11.5017,48.1018 11.5034,48.1018 11.5034,48.103
</coordinates></LineString></Placemark></Folder></Document></kml>";
            // The line runs north, turns east at point 2 and back north at point 4. The first bend
            // gets turn type 2, the one the other way type 6, and no other point gets a maneuver.
            var route = new RouteLoaderYOURS().Parse(answer, new RouteParameters());
            Assert.Equal(6, route.GetPointsCount());
            Assert.Equal(2, route.GetPoint(2).Maneuver.TurnType);
            Assert.Equal(6, route.GetPoint(4).Maneuver.TurnType);
            Assert.Equal(2, route.GetNumberOfManeuvers());
        }
    }
}
