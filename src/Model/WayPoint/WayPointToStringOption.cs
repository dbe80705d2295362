/*
 * Five text formatting modes numbered 0 to 4; Normal is the default.
 */
namespace MyTrax.Model.WayPoint
{
    public enum WayPointToStringOption
    { 
        Normal, EmailDescription, SmsDescription, InformativeName, GPXExport
    }
}
