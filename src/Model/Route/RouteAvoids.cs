/*
 * Six avoid options with plain values 0 to 5, so bitwise combining collides: TollRoad|Ferry equals
 * CountryBorderCrossing.
 */
namespace MyTrax.Model.Route
{
    public enum RouteAvoids
    { 
        LimitedAccess, TollRoad, SeasonalClosure, Unpaved, Ferry, CountryBorderCrossing
    }
}
