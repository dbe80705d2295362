/*
 * Twelve geocache types numbered 0 to 11; NA is last, not the default.
 */
namespace MyTrax.Model.WayPoint
{
    public enum GeocacheType
    { 
        Traditional, Multi, Earthcache, Mystery, Event,  Whereigo, Letterbox, Virtual, Webcam, MegaEvent, TrashOut, NA
    }
}
