/*
 * Returns a block's index entry in a map sub-file. It reads the index in parts of 128 five-byte
 * entries and caches each part by sub-file and part number, so later lookups in nearby blocks need
 * no read. RandomAccessFile must be set before the first uncached lookup, and each read moves its
 * position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MyTrax.Model.MapVector.Types;

namespace MyTrax.Model.MapVector.Util
{
    /// <summary>
    /// Reads the block index of a sub-file (5 bytes per block, big-endian) in parts of 128 entries
    /// and keeps the parts read.
    /// </summary>
    public class IndexCache
    {
        private const int ENTRIES_PER_PART = 128;
        private const int BYTES_PER_ENTRY = 5;
        private Dictionary<Tuple<SubFile, long>, byte[]> parts = new Dictionary<Tuple<SubFile, long>, byte[]>();

        public Stream RandomAccessFile { get; set; }

        public long getIndexEntry(SubFile subFile, long blockNumber)
        {
            if (blockNumber >= subFile.BlocksCount)
            {
                throw new IOException("invalid block number: " + blockNumber);
            }
            long partNumber = blockNumber / ENTRIES_PER_PART;
            Tuple<SubFile, long> key = Tuple.Create(subFile, partNumber);
            byte[] part;
            if (!parts.TryGetValue(key, out part))
            {
                // For block 300, part 2 starts 2 * 128 * 5 = 1280 bytes after IndexStartAddress.
                // The final part is cut at IndexEndAddress, so it may hold fewer than 128 entries.
                long position = subFile.IndexStartAddress + partNumber * ENTRIES_PER_PART * BYTES_PER_ENTRY;
                part = new byte[Math.Min(ENTRIES_PER_PART * BYTES_PER_ENTRY, subFile.IndexEndAddress - position)];
                RandomAccessFile.Seek(position, SeekOrigin.Begin);
                RandomAccessFile.ReadExactly(part, 0, part.Length);
                parts.Add(key, part);
            }
            // Block 300 is entry 44 of its part, bytes 220 to 224, read most significant first
            // into a 40-bit value.
            int offset = (int)(blockNumber % ENTRIES_PER_PART) * BYTES_PER_ENTRY;
            long entry = 0;
            for (int i = 0; i < BYTES_PER_ENTRY; i++)
            {
                entry = (entry << 8) | part[offset + i];
            }
            return entry;
        }
    }
}
