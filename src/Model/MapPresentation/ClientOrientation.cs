/*
 * Two orientation values; an unset field defaults to Portrait, value zero.
 */
namespace MyTrax.Model.MapPresentation
{
    public enum ClientOrientation
    { 
        Portrait, Landscape
    }
}
