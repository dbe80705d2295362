/*
 * Numbers the Go menu's actions and its route types as two separate enums.
 */
namespace MyTrax.Controls
{
    public enum GoMenuItem
    {
        /// <summary>
        /// Canceled is zero, the default value of an unset GoMenuItem.
        /// </summary>
        Canceled = 0,
        GoLinear = 1,
        CenterMap = 2,
        NavigationExtern = 3, 
        Compass = 4,
        RouteA = 5,
        RouteB = 6,
        RouteAB = 7,
        RouteNavigation = 8
    }

    public enum GoMenuRouteType
    {
        Walk = 0,
        Bike = 1,
        Car = 2
    }
}
