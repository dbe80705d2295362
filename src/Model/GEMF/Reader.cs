/*
 * Reads a big-endian GEMF tile archive. ReadHeader parses the header from the given stream, skips
 * versions and source names, keeps the zoom ranges and groups them by zoom. GetMapTile then
 * locates a tile's (offset, length) entry inside the first range that covers it and reads the tile
 * bytes from ReadStream into a reused buffer. ReadStream must be assigned before GetMapTile is
 * called; ReadHeader does not set it.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;

namespace MyTrax.Model.GEMF
{
    /// <summary>
    /// Reads a GEMF tile archive (big-endian): version, tile size, sources, ranges; each range points
    /// to a table of (offset, length) entries, x outer and y inner, for the tiles it holds.
    /// </summary>
    public class Reader
    {
        /// <summary>
        /// The stream GetMapTile seeks and reads; it is separate from the stream handed to
        /// ReadHeader.
        /// </summary>
        public Stream ReadStream { get; set; }
        public List<Range> Ranges { get; private set; }
        /// <summary>
        /// Indexed by zoom from 0 to the largest zoom; a zoom with no range has an empty list.
        /// </summary>
        public List<Range>[] RangesByZoomIndex { get; private set; }
        /// <summary>
        /// Reused across calls and only ever grown, so it can be longer than the current tile;
        /// ImageLength gives the valid part.
        /// </summary>
        public byte[] ImageByteArray { get; private set; }
        public int ImageLength { get; private set; }

        public Reader()
        {
            Ranges = new List<Range>();
            RangesByZoomIndex = new List<Range>[0];
            ImageByteArray = new byte[0];
        }

        public void ReadHeader(Stream stream)
        {
            // Always starts at byte 0, whatever the stream's current position.
            stream.Seek(0, SeekOrigin.Begin);
            ReadInt(stream); // version
            ReadInt(stream); // tile size
            int sources = ReadInt(stream);
            for (int i = 0; i < sources; i++)
            {
                ReadInt(stream); // source index
                // Each source name is stored as a length followed by that many bytes, skipped with
                // a relative seek.
                stream.Seek(ReadInt(stream), SeekOrigin.Current); // source name
            }
            int count = ReadInt(stream);
            Ranges = new List<Range>();
            for (int i = 0; i < count; i++)
            {
                Range r = new Range();
                // Values are read as signed ints and cast to uint, so a negative number in the
                // file becomes a large unsigned one.
                r.Zoom = (uint)ReadInt(stream);
                r.XMin = (uint)ReadInt(stream);
                r.XMax = (uint)ReadInt(stream);
                r.YMin = (uint)ReadInt(stream);
                r.YMax = (uint)ReadInt(stream);
                r.SourceIndex = (uint)ReadInt(stream);
                r.Offset = (ulong)ReadLong(stream);
                Ranges.Add(r);
            }
            // Sized by the largest zoom, so a file with ranges at zoom 0 to 18 gives 19 lists.
            RangesByZoomIndex = new List<Range>[GetMaxZoom() + 1];
            for (int z = 0; z < RangesByZoomIndex.Length; z++)
                RangesByZoomIndex[z] = Ranges.FindAll(r => r.Zoom == z);
        }

        public int GetMinZoom()
        {
            // An archive with no ranges reports 0 instead of int.MaxValue.
            int z = Ranges.Count > 0 ? int.MaxValue : 0;
            foreach (Range r in Ranges)
                z = Math.Min(z, (int)r.Zoom);
            return z;
        }

        public int GetMaxZoom()
        {
            // Starting at 0 means an empty archive also reports 0.
            int z = 0;
            foreach (Range r in Ranges)
                z = Math.Max(z, (int)r.Zoom);
            return z;
        }

        /// <summary>
        /// Reads the tile into ImageByteArray (kept and grown between calls) and ImageLength.
        /// </summary>
        public bool GetMapTile(uint zoom, uint x, uint y)
        {
            // The first range that covers the tile wins, so overlapping ranges resolve in file
            // order.
            foreach (Range r in Ranges)
            {
                if (!r.IsInRange(zoom, x, y))
                    continue;
                // Columns run over x and rows over y. Example: XMin 10, YMin 20, YMax 29 gives 10
                // rows per column, so x 12, y 25 is entry 2*10+5 = 25, at Offset + 25*12.
                long index = (long)(x - r.XMin) * (r.YMax - r.YMin + 1) + (y - r.YMin);
                // Each entry is 12 bytes: an 8-byte offset and then a 4-byte length.
                ReadStream.Seek((long)r.Offset + index * 12, SeekOrigin.Begin);
                long offset = ReadLong(ReadStream);
                int length = ReadInt(ReadStream);
                // The buffer is replaced only when a tile is larger than any tile read before.
                if (ImageByteArray.Length < length)
                    ImageByteArray = new byte[length];
                ReadStream.Seek(offset, SeekOrigin.Begin);
                // ReadExactly throws if the stream ends before length bytes are read.
                ReadStream.ReadExactly(ImageByteArray, 0, length);
                ImageLength = length;
                return true;
            }
            // No range covers the tile, so ImageByteArray and ImageLength keep the previous tile's
            // values.
            return false;
        }

        private static int ReadInt(Stream stream)
        {
            byte[] b = new byte[4];
            stream.ReadExactly(b, 0, 4);
            // The file is big-endian, so the bytes are decoded with BinaryPrimitives instead of
            // BitConverter.
            return BinaryPrimitives.ReadInt32BigEndian(b);
        }

        private static long ReadLong(Stream stream)
        {
            byte[] b = new byte[8];
            stream.ReadExactly(b, 0, 8);
            return BinaryPrimitives.ReadInt64BigEndian(b);
        }
    }
}
