/*
 * Numbers the track editor's eight buttons explicitly from zero to seven.
 */
namespace MyTrax.Controls
{
    public enum TrackEditorButton
    {
        Edit = 0,
        Move = 1,
        Delete = 2,
        Add = 3,
        Speak = 4,
        Cancel = 5,
        Accept = 6,
        Info = 7
    }
}
