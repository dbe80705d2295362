using System.IO;
using MyTrax.Model.Binary;

namespace MyTrax.Model.MapVector.Util
{
    /// <summary>
    /// Variable-byte encoded unsigned number of the map file: 7 data bits per byte, low bits first,
    /// the high bit set while another byte follows.
    /// </summary>
    public static class VbeUInt
    {
        public static long GetAsUInt32(Stream stream)
        {
            return new BinaryReaderIO(stream).Read7BitLong();
        }
    }
}
