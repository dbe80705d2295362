/*
 * Two unit systems, Metrical as zero and Imperial as one, with English, Metric and German as
 * aliases.
 */
namespace MyTrax
{
    public enum UnitFormatEnum
    {
        Metrical=0,
        Imperial=1,
        English = Imperial, Metric = Metrical, German = Metrical,
    }
}
