/*
 * Names three forms that file content can take; Bitmap is zero, the default.
 */
using System.Xml.Serialization;


namespace MyTrax.Model
{
    public enum FileContentType
    {
        Bitmap = 0,
        LocalUrl = 1,
        ByteArray = 2
    }
}
