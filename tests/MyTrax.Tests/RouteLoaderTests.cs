using MyTrax.Model.Route;
using Xunit;

namespace MyTrax.Tests
{
    public class RouteLoaderTests
    {
        [Fact]
        public void MapQuestAnswerBecomesTrackWithManeuvers()
        {
            string answer = @"{""route"":{""legs"":[{""maneuvers"":[
                {""narrative"":""Start out going north on Hauptstrasse."",""turnType"":0,""direction"":1},
                {""narrative"":""Turn right onto Bahnhofstrasse."",""turnType"":2,""direction"":8},
                {""narrative"":""Welcome to Bahnhofstrasse."",""turnType"":-1,""direction"":0}]}],
                ""shape"":{""shapePoints"":[48.1,11.5,48.1009,11.5,48.1018,11.5,48.1018,11.5017,48.1018,11.5034],""maneuverIndexes"":[0,2,4]}},
                ""info"":{""statuscode"":0,""messages"":[]}}";
            var route = new RouteLoaderMapQuest().Parse(answer, new RouteParameters());
            Assert.Equal(5, route.GetPointsCount());
            Assert.Equal(2, route.GetNumberOfManeuvers());
            Assert.Equal("Turn right onto Bahnhofstrasse.", route.GetPoint(2).Maneuver.Narrative);
            Assert.True(route.Statistics.IsRoute);
        }

        [Fact]
        public void YoursAnswerGetsManeuversAtItsBends()
        {
            string answer = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<kml xmlns=""http://earth.google.com/kml/2.0""><Document><distance>0.58</distance><traveltime>420</traveltime>
<Folder><Placemark><LineString><coordinates>
11.5,48.1 11.5,48.1009 11.5,48.1018 11.5017,48.1018 11.5034,48.1018 11.5034,48.103
</coordinates></LineString></Placemark></Folder></Document></kml>";
            var route = new RouteLoaderYOURS().Parse(answer, new RouteParameters());
            Assert.Equal(6, route.GetPointsCount());
            Assert.Equal(2, route.GetPoint(2).Maneuver.TurnType);
            Assert.Equal(6, route.GetPoint(4).Maneuver.TurnType);
            Assert.Equal(2, route.GetNumberOfManeuvers());
        }
    }
}
