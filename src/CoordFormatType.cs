/*
 * Numbers four coordinate notations, from DMM as zero to UTM as three.
 */
namespace MyTrax
{
    public enum CoordFormatType
    {
        DMM = 0,
        DMS = 1,
        Degree = 2,
        UTM = 3
    }
}
