/*
 * Four track types; Unknown is zero and thus the default value.
 */
namespace MyTrax.Model.Track
{
    public enum TrackType
    { 
        Unknown, Hike, Bike, Jogging
    }
}
