/*
 * Five track sort keys numbered 0 to 4; Name is the default.
 */
namespace MyTrax.Model.Track
{
    public enum TracksSortBy
    {
        Name, Length, Duration, Date, HeightDifference
    }
}
