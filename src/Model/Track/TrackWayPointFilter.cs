using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using MyTrax.Model.WayPoint;

namespace MyTrax.Model.Track
{
    public class TrackWayPointFilter : IWayPointFilter
    {
        /// <summary>
        /// Zoom level of the map
        /// </summary>
        public int ZoomLevel { get; set; }

        /// <summary>
        /// Minimal required zoom level for showing unfiltered waypoints
        /// </summary>
        public int ZoomLevelVisibleFrom { get; set; }

        /// <summary>
        /// If false, then this filter is disabled and so no waypoints are filtered out
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// If true, then used as an edit mode
        /// </summary>
        public bool IsEditMode { get; set; }

        /// <summary>
        /// If true, then used when routing
        /// </summary>
        public bool IsRoutingMode { get; set; }

        /// <summary>
        /// Set to false when you want to filter out all waypoints (used only in non-editing mode).
        /// </summary>
        public bool ShowWaypoints { get; set; }

        /// <summary>
        /// Constructor. Used default settings.
        /// </summary>
        public TrackWayPointFilter()
        {
            // Defaults leave the filter disabled and waypoints hidden, so only the first check's
            // shortcut is off until a caller sets IsEnabled and ShowWaypoints.
            ZoomLevel = 10;
            ZoomLevelVisibleFrom = 16;
            IsEnabled = false;
            IsEditMode = true;
            IsRoutingMode = false;
            ShowWaypoints = false;
        }

        /// <summary>
        /// Determines if the given waypoint matches this filter. 
        /// </summary>
        /// <param name="waypoint">The waypoint to filter.</param>
        /// <returns>True when the waypoint does not match the filter, false when waypoint is filtered in.</returns>
        public bool IsFilterOut(MapWaypoint waypoint)
        {
            // When zoomed in enough and enabled in edit mode with waypoints shown, every waypoint
            // passes, whatever its type.
            if ((ZoomLevel >= ZoomLevelVisibleFrom) && IsEnabled && IsEditMode && ShowWaypoints)
            {
                return false;
            }

            // Exact type match, so subclasses of TrackWayPoint skip the checks below and are
            // filtered out; non-track waypoints always end up filtered out.
            if (waypoint.GetType() == typeof(TrackWayPoint))
            {
                TrackWayPoint wpt = (TrackWayPoint)waypoint;
                // straight points not filtered out
                if ((wpt.SegmentType == SegmentType.Straight) || (wpt.SegmentType == SegmentType.EndPoint))
                {
                    return false;
                }

                // waypoints are filtered out (based on the zoom level and editing mode flags)
                if (((ZoomLevel >= ZoomLevelVisibleFrom) && ShowWaypoints))
                {
                    return false;
                }
                else
                {
                    // Voice guide points pass when at or above the visible-from zoom in routing
                    // mode, or at zoom 10 and above regardless of mode.
                    if ((wpt.SignalType == SignalType.VoiceGuide))
                    {
                        if ((ZoomLevel >= ZoomLevelVisibleFrom) && IsRoutingMode)
                        {
                            return false;
                        }

                        if (ZoomLevel >= 10)
                        {
                            return false;
                        }
                    }
                }
            }
            // Anything not explicitly let through is filtered out.
            return true;
        }
    }
}
