using System.IO;
using MyTrax.Model.Binary;

namespace MyTrax.Model.MapVector.Util
{
    /// <summary>
    /// Variable-byte encoded signed number of the map file: as VbeUInt, but bit 6 of the last byte
    /// is the sign. For example, 0x45 gives -5 and 0x81 0x01 gives 129.
    /// </summary>
    public static class VbeSInt
    {
        public static int GetAsInt32(Stream stream)
        {
            long start = stream.Position;
            long value = VbeUInt.GetAsUInt32(stream);
            long sign = 1L << (int)(7 * (stream.Position - start) - 1);
            return (int)((value & sign) != 0 ? -(value ^ sign) : value);
        }
    }
}
