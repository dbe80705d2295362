/*
 * Two signal values, each also reachable under a second alias name.
 */
namespace MyTrax.Model.Track
{
    public enum SignalType
    { 
        NoComment, VoiceGuide,
        /// <summary>
        /// None equals NoComment (0) and Display equals VoiceGuide (1).
        /// </summary>
        None = NoComment, Display = VoiceGuide
    }
}
