/*
 * Numbers the tracking menu choices; zero, the default, means Canceled.
 */
namespace MyTrax.Controls
{
    public enum TrackingStartStopMenuItem
    {
        Canceled = 0,
        Play = 1,
        Pause = 2,
        Stop = 3
    }
}
