/*
 * Names map file kinds; Unknown is zero, so it is the default value.
 */
namespace MyTrax.Model.MapFile
{
    public enum MapFileType
    { 
        Unknown, GEMF, Mapsforge, LocalTilesDownload
    }
}
