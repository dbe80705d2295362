/*
 * Four map alignment modes numbered 0 to 3; AlwaysNorth is the default.
 */
namespace MyTrax.Model.MapPresentation
{
    public enum MapAlignment
    { 
        AlwaysNorth, ObserverDirection, Compass, Free 
    }
}
