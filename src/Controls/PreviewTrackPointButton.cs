/*
 * Lists the track point preview's buttons, numbered implicitly from zero in order.
 */
namespace MyTrax.Controls
{
    public enum PreviewTrackPointButton
    {
        Info,
        Edit,
        Go
    }
}
