/*
 * Numbers the track edit menu choices; Canceled is zero, the unset default.
 */
namespace MyTrax.Controls
{
    public enum TrackEditMenuItem
    {
        Canceled = 0,
        Reverse = 1,
        Reduce = 2,
        Duplicate = 3
    }
}
