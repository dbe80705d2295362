/*
 * Three driving styles numbered 0 to 2; Normal is the default.
 */
namespace MyTrax.Model.Route
{
    public enum RouteDrivingStyle
    { 
        Normal, Cautios, Agressive
    }
}
