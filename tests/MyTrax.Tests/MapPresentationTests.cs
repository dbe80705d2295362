/*
 * Tests the map model directly, without pages: reading an imported GEMF file, the projection from
 * coordinates to pixels and back, the tile URL of each online source, tile counting for an area,
 * and the parsing of online settings into a source list. The class is outside the "Phone"
 * collection, but PhoneFixture's assembly attribute turns off test parallelization, so it never
 * runs at the same time as the host tests.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using MyTrax.Model;
using MyTrax.Model.MapPresentation;
using Xunit;

namespace MyTrax.Tests
{
    public class MapPresentationTests
    {
        [Fact]
        public void ImportedGemfFileServesItsTiles()
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The importer is given the map folder and file name, so the GEMF file is written
                // there in the isolated store.
                isf.CreateDirectory("map");
                using (Stream s = isf.CreateFile("map\\test.gemf"))
                    s.Write(GemfFile.Write(new[] { 2, 0, 3, 0, 3 }, new[] { 3, 2, 4, 5, 6 }));
            }
            // ImportedMaps is replaced with a collection that saves to its own file, and
            // MapSources with an empty list, before the import.
            App.ImportedMaps = new MapTileCollection { SaveFile = "imported_maps_test.xml" };
            App.MapSources = new MapSources();

            Assert.True(new MapFileImporter().ImportFile("map", "test.gemf"));
            MapTileCollector imported = App.ImportedMaps.GetByName("test.gemf");
            Assert.Equal(2, imported.Zoom);
            Assert.Equal(3, imported.ZoomTo);
            // Read as zoom, first and last x, first and last y, the ranges give 4 × 4 = 16 tiles
            // at zoom 2 and 3 × 2 = 6 at zoom 3.
            Assert.Equal(16 + 6, imported.TilesCount);

            var manager = new MapManagerGEMF { Source = new MapSourceGEMF { UrlPattern = "test.gemf" } };
            manager.Load(3, 4, 6);
            // The tile at zoom 3, x 4, y 6 is expected to be a 4 × 6 bitmap, so its size shows
            // which tile was read.
            Assert.Equal(4, manager.Get(3, 4, 6).Bitmap.PixelWidth);
            Assert.Equal(6, manager.Get(3, 4, 6).Bitmap.PixelHeight);
            manager.Close();
        }

        [Theory]
        [InlineData(3)]
        [InlineData(10)]
        [InlineData(17)]
        public void ProjectionTurnsACoordinateIntoAPixelAndBack(int zoom)
        {
            var proj = new MapProjection();
            proj.View.Zoom = zoom;
            proj.SetCenterPosition(new PointD(8.5, 47.4));
            // At zoom 10, the offset is 0.1 / 360 × 1024 ≈ 0.284 tiles, or about 72.8 pixels. The
            // centre longitude sits at x 240, so 8.6° is expected at x ≈ 312.8.
            double tiles = (8.6 - 8.5) / 360 * (1 << zoom);
            PointD pixel = proj.WorldToClientPosD(8.6, 47.3);
            Assert.Equal(240 + tiles * 256, pixel.X, 6);
            // 47.3° is south of the centre, and screen y grows downward, so the point lies below
            // the centre.
            Assert.True(pixel.Y > 400);

            PointD back = proj.ClientToWorldPos((int)Math.Round(pixel.X), (int)Math.Round(pixel.Y));
            // One pixel spans 360 / 256 / 2^zoom degrees of longitude, about 0.00137° at zoom 10.
            // Rounding to whole pixels may move the result back by up to that much.
            double onePixel = 360.0 / 256 / (1 << zoom);
            Assert.InRange(back.Longitude, 8.6 - onePixel, 8.6 + onePixel);
            Assert.InRange(back.Latitude, 47.3 - onePixel, 47.3 + onePixel);
        }

        [Fact]
        public void EachOnlineSourceBuildsTheUrlOfATile()
        {
            // The URLs show the arguments as x 3, y 1 and zoom 2. For example, the quadkey source
            // gives "13": 1 from x bit 1 plus twice y bit 1 (0), then 3 from x bit 0 plus twice y
            // bit 0 (1).
            var tile = new Map(3, 1, 2);
            Assert.Equal("http://otile2.mqcdn.com/tiles/1.0.0/map/2/3/1.jpg", new MapSourceOSM().GetUrl(tile, 1));
            Assert.Equal("http://ecn.t1.tiles.virtualearth.net/tiles/h13.jpeg?g=470&mkt=en", new MapSourceBing().GetUrl(tile, 1));
            Assert.Equal("http://mt1.google.com/vt/lyrs=m&x=3&y=1&z=2", new MapSourceGoogle().GetUrl(tile, 1));
            Assert.Equal("http://maps3.yimg.com/ae/ximg?v=1.9&t=a&s=256&.intl=en&x=3&y=0&z=3&r=1", new MapSourceYahoo().GetUrl(tile, 1));
            Assert.Equal("http://mapserver.mapy.cz/turist_trail/15_c000000_8000000", new MapSourceMapy().GetUrl(tile, 1));
        }

        [Fact]
        public void CollectorCountsTheTilesOfAnAreaOverAZoomRange()
        {
            var collector = new MapTileCollector { Zoom = 10, ZoomTo = 12 };
            // The bounding box is set as latitude min, latitude max, longitude min and longitude
            // max.
            collector.BoundingBox.Set(47.0, 47.5, 8.0, 8.5);
            // zoom 10: 3x3, zoom 11: 4x5, zoom 12: 6x9
            Assert.Equal(9 + 20 + 54, collector.CalculateTilesCount());
            // GetTiles holds one entry for each counted tile.
            Assert.Equal(83, collector.GetTiles().Count);
        }

        [Fact]
        public void MapSourcesLoadsItsListFromTheOnlineSettings()
        {
            // In the template, "{{z}}" survives string.Format as "{z}", and "@@" stands for "&",
            // which cannot appear bare in an XML attribute. The parsed pattern must turn it back
            // into "&".
            string map = "<map paratype='{0}' key='{1}' name='{1}' name_de='{1}' owner='o' copyright='c' path='{1}' url='http://{1}/{{z}}/{{x}}/{{y}}.png?a=1@@b=2' max_zoom='17' server_count='1' ext='png' icon_file='i.png' short_description='s' {2}/>";
            var settings = new OnlineSettings
            {
                Settings = XDocument.Parse("<belteto><maps>" + string.Format(map, "osm", "topo", "is_download='true'")
                    + string.Format(map, "bing", "aerial", "") + string.Format(map, "osm", "hills", "is_overlay_only='true'")
                    + string.Format(map, "unknown", "other", "") + "</maps></belteto>")
            };
            var sources = new MapSources();

            Assert.True(sources.Load(settings));
            // Of the four entries, only topo and aerial are expected in the list. The overlay-only
            // entry and the entry with an unknown paratype are left out.
            Assert.Equal(2, sources.Count);
            Assert.IsType<MapSourceOSM>(sources["topo"]);
            Assert.Equal("http://topo/{z}/{x}/{y}.png?a=1&b=2", sources["topo"].UrlPattern);
            Assert.True(sources["topo"].IsDownloadable);
            Assert.IsType<MapSourceBing>(sources["aerial"]);
        }
    }
}
