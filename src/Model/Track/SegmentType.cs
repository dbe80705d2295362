/*
 * Five segment kinds numbered 0 to 4, plus one alias name.
 */
namespace MyTrax.Model.Track
{
    public enum SegmentType
    { 
        StartPoint, EndPoint, StartSegment, EndSegment, TrackPoint,
        /// <summary>
        /// Straight aliases StartPoint, value 0, so both names compare equal.
        /// </summary>
        Straight = StartPoint
    }
}
