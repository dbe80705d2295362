/*
 * Three stroke styles numbered 0 to 2, plus one alias name.
 */
namespace MyTrax.Model.Track
{
    public enum TrackingStrokeType
    { 
        SingleLine, WhiteBorderline, DirectionVisible,
        /// <summary>
        /// Default aliases SingleLine, value 0, matching the type's zero default.
        /// </summary>
        Default = SingleLine
    }
}
