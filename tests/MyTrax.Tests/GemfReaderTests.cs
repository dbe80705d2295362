/*
 * Feeds a two-range archive from GemfFile to the GEMF Reader. It checks the zoom bounds, the range
 * index for zoom 3, a tile lookup that returns the exact tile bytes, and a lookup that misses.
 */
using System.IO;
using System.Linq;
using MyTrax.Model.GEMF;
using Xunit;

namespace MyTrax.Tests
{
    public class GemfReaderTests
    {
        [Fact]
        public void ReaderFindsATileOfAGemfFile()
        {
            var reader = new Reader();
            reader.ReadStream = new MemoryStream(GemfFile.Write(new[] { 1, 0, 1, 0, 1 }, new[] { 3, 2, 4, 5, 6 }));
            // ReadStream is set and its header read before any tile lookup.
            reader.ReadHeader(reader.ReadStream);

            Assert.Equal(1, reader.GetMinZoom());
            Assert.Equal(3, reader.GetMaxZoom());
            Assert.Single(reader.RangesByZoomIndex[3]);
            Assert.True(reader.GetMapTile(3, 4, 6));
            // Tile (4, 6) was written as Png(4, 6); only the first ImageLength bytes of
            // ImageByteArray are compared.
            Assert.Equal(GemfFile.Png(4, 6), reader.ImageByteArray.Take(reader.ImageLength));
            // x = 1 lies outside the zoom-3 range's x span of 2 to 4, so no tile is found.
            Assert.False(reader.GetMapTile(3, 1, 6));
        }
    }
}
