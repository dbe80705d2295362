/*
 * Describes a rectangle of tiles at one zoom level, with a source index and offset, and tests
 * whether a tile falls inside it.
 */
namespace MyTrax.Model.GEMF
{
    public class Range
    {
        public uint Zoom;
        public uint XMin;
        public uint XMax;
        public uint YMin;
        public uint YMax;
        public uint SourceIndex;
        public ulong Offset;
        /// <summary>
        /// Bounds are inclusive: XMin 2 and XMax 4 accept x values 2 through 4.
        /// </summary>
        public bool IsInRange(uint zoom, uint x, uint y)
        {
            if (Zoom != zoom)
                return false;
            if (XMin <= x && XMax >= x)
                if (YMin <= y && YMax >= y)
                    return true;
            return false;
        }
    }
}
