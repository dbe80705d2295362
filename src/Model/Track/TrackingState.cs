/*
 * Four tracking states numbered 0 to 3, plus one alias name.
 */
namespace MyTrax.Model.Track
{
    public enum TrackingState
    { 
        None, Stopped, Paused, Recording,
        /// <summary>
        /// Unknown equals None, value 0, the default, so both compare equal.
        /// </summary>
        Unknown = None
    }
}
