/*
 * Five size values; NotChoosen is last, value 4, not the zero default.
 */
namespace MyTrax.Model.WayPoint
{
    public enum GeocacheSize
    { 
        Micro, Small, Regular, Big, NotChoosen
    }
}
