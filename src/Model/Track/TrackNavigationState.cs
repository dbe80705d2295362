/*
 * Three navigation states numbered 0 to 2; Active aliases OnRoute, value 0.
 */
namespace MyTrax.Model.Track
{
    public enum TrackNavigationState
    { 
        OnRoute, Offroad, Unknown, Active = OnRoute
    }
}
