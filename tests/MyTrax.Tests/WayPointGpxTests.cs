/*
 * Feeds an in-memory GPX 1.0 document through GPXReader and checks the waypoint class and type
 * each entry gets. The first entry carries a cache extension and becomes a GeocacheWayPoint, with
 * cache type, title and difficulty taken from it. The second stays a plain MapWaypoint typed as a
 * parking area. The third has no type element, so its sym decides its type.
 */
using System.IO;
using System.Text;
using MyTrax.Model.GPX;
using MyTrax.Model.WayPoint;
using Xunit;

namespace MyTrax.Tests
{
    public class WayPointGpxTests
    {
        [Fact]
        public void GpxWaypointsAndGeocachesAreReadIntoTheirTypes()
        {
            const string gpx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<gpx version=""1.0"" creator=""test"" xmlns=""http://www.topografix.com/GPX/1/0"">
 <wpt lat=""50.1"" lon=""9.4""><name>GC1ABCD</name><sym>Geocache</sym><type>Geocache|Multi-cache</type>
  <groundspeak:cache available=""True"" archived=""False"" xmlns:groundspeak=""http://www.groundspeak.com/cache/1/0/1"">
   <groundspeak:name>Old mill</groundspeak:name><groundspeak:type>Multi-cache</groundspeak:type>
   <groundspeak:difficulty>2.5</groundspeak:difficulty><groundspeak:terrain>3</groundspeak:terrain>
  </groundspeak:cache></wpt>
 <wpt lat=""50.2"" lon=""9.5""><name>PK1ABCD</name><sym>Parking Area</sym><type>Waypoint|Parking Area</type></wpt>
 <wpt lat=""50.3"" lon=""9.6""><name>Home</name><sym>flag_green</sym></wpt>
</gpx>";
            var types = new WayPointTypes();
            // The type table must be filled before the reader is built on it, so the sym and type
            // texts can resolve.
            types.Fill();
            var reader = new GPXReader(types);
            reader.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(gpx)));

            // WayPoints is keyed by each entry's name element.
            var cache = Assert.IsType<GeocacheWayPoint>(reader.WayPoints["GC1ABCD"]);
            Assert.Equal(GeocacheType.Multi, cache.CacheType);
            Assert.Equal(WayPointTypeEnum.GeocacheMulti, cache.WayPointType.TypeEnum);
            Assert.Equal("Old mill", cache.Title);
            Assert.Equal(2.5, cache.Difficulty);
            Assert.IsType<MapWaypoint>(reader.WayPoints["PK1ABCD"]);
            Assert.Equal(WayPointTypeEnum.ParkingArea, reader.WayPoints["PK1ABCD"].WayPointType.TypeEnum);
            Assert.Equal(WayPointTypeEnum.FlagGreen, reader.WayPoints["Home"].WayPointType.TypeEnum);
        }
    }
}
