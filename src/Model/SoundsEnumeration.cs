/*
 * Four sound choices; NoSound is last, value 3, not the default.
 */
namespace MyTrax.Model
{
    public enum SoundsEnumeration
    {
        Bing, Beep, Alarm, NoSound
    }
}
