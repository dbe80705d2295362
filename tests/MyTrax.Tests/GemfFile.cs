/*
 * Serializes tile ranges into one byte array: header and range entries, then a table of tile
 * offsets and lengths, then the tile bodies, with every number big-endian. Write works out where
 * the table and tile sections will start before writing them, so each range entry and table entry
 * holds its final absolute offset.
 */
using System.Buffers.Binary;
using System.IO;
using System.Linq;

namespace MyTrax.Tests
{
    // Writes a small .gemf archive; each range is {zoom, xmin, xmax, ymin, ymax}, each tile a PNG header sized x by y.
    static class GemfFile
    {
        public static byte[] Write(params int[][] ranges)
        {
            var head = new MemoryStream();
            var table = new MemoryStream();
            var tiles = new MemoryStream();
            // Fixed header integers; with the marker byte and the range count that follow, the
            // header is 5*4 + 1 + 4 = 25 bytes before the range entries.
            foreach (int v in new[] { 4, 256, 1, 0, 1 })
                Int(head, v);
            head.WriteByte((byte)'t');
            Int(head, ranges.Length);
            // Each range entry is six ints (the five range values plus a zero) and one long
            // offset, 6*4 + 8 = 32 bytes. With two ranges the table starts at 25 + 64 = 89.
            long tableStart = head.Length + ranges.Length * 32;
            // Each tile's table entry is a long offset plus an int length, 12 bytes. The reader
            // test's ranges give 2*2 + 3*2 = 10 tiles, so the tiles start at 89 + 120 = 209.
            long tilesStart = tableStart + ranges.Sum(r => (r[2] - r[1] + 1) * (r[4] - r[3] + 1)) * 12;
            foreach (int[] r in ranges)
            {
                foreach (int v in r.Append(0))
                    Int(head, v);
                // Offset of this range's first table entry, found from the table bytes written for
                // the earlier ranges.
                Long(head, tableStart + table.Length);
                // x outer and y inner sets the order of table entries, and the tile offsets follow
                // that same order.
                for (int x = r[1]; x <= r[2]; x++)
                    for (int y = r[3]; y <= r[4]; y++)
                    {
                        Long(table, tilesStart + tiles.Length);
                        // Every tile body is 24 bytes: the 16 fixed bytes Png writes plus its two
                        // ints.
                        Int(table, 24);
                        tiles.Write(Png(x, y));
                    }
            }
            return head.ToArray().Concat(table.ToArray()).Concat(tiles.ToArray()).ToArray();
        }

        public static byte[] Png(int width, int height)
        {
            var s = new MemoryStream();
            s.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' });
            Int(s, width);
            Int(s, height);
            return s.ToArray();
        }

        static void Int(Stream s, int v) { byte[] b = new byte[4]; BinaryPrimitives.WriteInt32BigEndian(b, v); s.Write(b); }
        static void Long(Stream s, long v) { byte[] b = new byte[8]; BinaryPrimitives.WriteInt64BigEndian(b, v); s.Write(b); }
    }
}
