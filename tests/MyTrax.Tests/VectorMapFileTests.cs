/*
 * Builds a complete mapsforge-style binary map file in memory, byte by byte. It contains one data
 * block with a POI and a way, a header with POI and way tag tables and one sub-file, and a
 * four-entry tile index. It then loads the file with MapVectorFileReader and checks that tags and
 * coordinates decode back to the expected values. The private writers produce the file's building
 * blocks: fixed-width big-endian integers, variable-length unsigned and signed numbers, and
 * length-prefixed UTF-8 strings. The block has to be finished before the header is written,
 * because the header stores a sub-file size derived from block.Length.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MyTrax.Model.MapVector;
using MyTrax.Model.MapVector.Types;
using Xunit;

namespace MyTrax.Tests
{
    public class VectorMapFileTests
    {
        [Fact]
        public void MapFileReadsBackATilesPoisAndWays()
        {
            // One sub-file (zoom 0-14, base 14) over tiles 8718-8719 x 5685-5686; only the first block holds data.
            var block = new MemoryStream();
            // Zoom table: a POI count and a way count for each zoom level 0 to 14, both 1 only at
            // the base zoom 14.
            for (int zoom = 0; zoom <= 14; zoom++) { VbeU(block, zoom == 14 ? 1 : 0); VbeU(block, zoom == 14 ? 1 : 0); }
            var poi = new MemoryStream();
            // Coordinates are microdegree offsets from the tile's top-left corner, latitude first.
            // So 48.151428 - 0.014028 = 48.1374 and 11.557617 + 0.018483 = 11.5761, as asserted
            // below. VbeU(poi, 0) is tag id 0 in the POI tag table, and the name string follows.
            VbeS(poi, -14028); VbeS(poi, 18483); poi.WriteByte(0x51); VbeU(poi, 0); poi.WriteByte(0x80); Str(poi, "Anchor");
            var way = new MemoryStream();
            // The way opens with a sub-tile bitmap of all ones, then tag id 0 in the way tag table
            // and its name.
            way.Write(new byte[] { 0xFF, 0xFF, 0x21 }); VbeU(way, 0); way.WriteByte(0x80); Str(way, "Main Street");
            // One coordinate block of two nodes. The first node is an offset from the tile corner
            // (48.138, 11.574), the second a delta from it: 48.138 - 0.0014 = 48.1366 and 11.574 +
            // 0.005 = 11.579.
            VbeU(way, 1); VbeU(way, 2); VbeS(way, -13428); VbeS(way, 16383); VbeS(way, -1400); VbeS(way, 5000);
            // Each record goes into the block after its own byte length.
            VbeU(block, poi.Length); poi.WriteTo(block); VbeU(block, way.Length); way.WriteTo(block);

            var header = new MemoryStream();
            // File version 3, then two 8-byte fields left at zero.
            Int(header, 3, 4); Int(header, 0, 8); Int(header, 0, 8);
            // Bounding box in microdegrees, 48.13 to 48.14 north and 11.57 to 11.58 east; at zoom
            // 14 this covers the 2 x 2 tiles named above.
            foreach (int microDegrees in new[] { 48130000, 11570000, 48140000, 11580000 }) Int(header, microDegrees, 4);
            Int(header, 256, 2); Str(header, "Mercator"); header.WriteByte(0);
            Int(header, 1, 2); Str(header, "amenity=pub"); Int(header, 1, 2); Str(header, "highway=residential");
            // One sub-file with base zoom 14 and zoom range 0 to 14.
            header.Write(new byte[] { 1, 14, 0, 14 });
            // The sub-file begins after the 20-byte magic and the 4-byte header length (24), the
            // header written so far, and the 16 bytes of the two fields written next. Its size is
            // the 20-byte index plus the block.
            long subFileStart = 24 + header.Length + 16;
            Int(header, subFileStart, 8); Int(header, 20 + block.Length, 8);

            var file = new MemoryStream();
            file.Write(Encoding.ASCII.GetBytes("mapsforge binary OSM")); Int(file, header.Length, 4); header.WriteTo(file);
            // Tile index: four 5-byte offsets relative to the sub-file start. The first block
            // starts right after the index at 20. The other three all start where the data ends,
            // so they are empty.
            foreach (long offset in new[] { 20, 20 + block.Length, 20 + block.Length, 20 + block.Length }) Int(file, offset, 5);
            block.WriteTo(file);
            file.Position = 0;

            var reader = new MapVectorFileReader();
            var mvf = new MapVectorFile();
            Assert.True(reader.Load(file, mvf));
            // Tile 8718/5685 is the top-left tile, whose index entry points at the only non-empty
            // block.
            MapReadResult result = reader.ReadMapData(new Tile(8718, 5685, 14));

            PointOfInterest pub = result.PointOfInterests.Single();
            Assert.Equal(new[] { "amenity=pub", "name=Anchor" }, pub.Tags);
            Assert.Equal(48.1374, pub.Position.Latitude, 1e-6);
            Assert.Equal(11.5761, pub.Position.Longitude, 1e-6);
            Way street = result.Ways.Single();
            Assert.Equal(new[] { "highway=residential", "name=Main Street" }, street.Tags);
            // TagIds keeps the index into the way tag table, while Tags also carries the name=
            // entry built from the name string.
            Assert.Equal(new List<int> { 0 }, street.TagIds);
            Assert.Equal(new[] { 48.1380, 48.1366 }, street.GeoPoints[0].Select(p => Math.Round(p.Latitude, 6)));
            Assert.Equal(new[] { 11.5740, 11.5790 }, street.GeoPoints[0].Select(p => Math.Round(p.Longitude, 6)));
            // Tile 8719/5686 is the last index entry; its offset equals the end of the data, so it
            // yields no ways.
            Assert.Empty(reader.ReadMapData(new Tile(8719, 5686, 14)).Ways);
        }

        /// <summary>
        /// Writes the low `bytes` bytes of value in big-endian order. For example, Int(s, 256, 2)
        /// writes 0x01 0x00; any higher bytes are dropped without notice.
        /// </summary>
        private static void Int(Stream s, long value, int bytes)
        {
            var b = new byte[8];
            BinaryPrimitives.WriteInt64BigEndian(b, value);
            s.Write(b, 8 - bytes, bytes);
        }

        private static void VbeU(Stream s, long value)
        {
            // Seven bits per byte, lowest group first, with 0x80 set on every byte but the last,
            // so 300 becomes 0xAC 0x02. Negative values skip the loop and write only their
            // truncated low byte.
            for (; value >= 0x80; value >>= 7) s.WriteByte((byte)(value & 0x7F | 0x80));
            s.WriteByte((byte)value);
        }

        private static void VbeS(Stream s, int value)
        {
            // The magnitude goes out in 7-bit groups; the last byte holds 6 bits plus the sign bit
            // 0x40, so -14028 becomes 0xCC 0xED 0x40. Math.Abs throws for int.MinValue.
            int rest = Math.Abs(value);
            for (; rest >= 0x40; rest >>= 7) s.WriteByte((byte)(rest & 0x7F | 0x80));
            s.WriteByte((byte)(rest | (value < 0 ? 0x40 : 0)));
        }

        private static void Str(Stream s, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            // The length prefix counts UTF-8 bytes, not characters.
            VbeU(s, bytes.Length);
            s.Write(bytes);
        }
    }
}
