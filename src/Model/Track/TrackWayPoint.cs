/*
 * Represents one point of a recorded track as a map waypoint. It adds the point's segment role, a
 * signal kind, labelled statistics text, a link back to its Track with its index there, and an
 * optional Maneuver. SetIcon turns the segment role and signal into a waypoint type looked up in
 * the supplied WayPointTypes, so it has to be called again after either of those changes.
 */
using System.Windows;
using System.Collections.Generic;
using System.Device.Location;
using System.IO.IsolatedStorage;
using System.Net;
using MyTrax.Model.WayPoint;
using MyTrax.Model.Route;

namespace MyTrax.Model.Track
{
    public class TrackWayPoint : MapWaypoint
    {
        public SegmentType SegmentType { get; set; }
        public SignalType SignalType { get; set; }
        public Dictionary<string, string> StatisticsText { get; set; }
        public Track Track { get; set; }
        public int PointIndex { get; set; }
        public Maneuver Maneuver { get; set; }

        public TrackWayPoint() : base()
        {
            SegmentType = SegmentType.TrackPoint;
            SignalType = SignalType.NoComment;
            StatisticsText = new Dictionary<string, string>();
            Track = null;
            Maneuver = null;
            // Stays -1 until a caller assigns the point's index.
            PointIndex = -1;
        }

        public TrackWayPoint(TrackWayPoint other) : base(other)
        {
            SegmentType = other.SegmentType;
            SignalType = other.SignalType;
            // References are copied, not contents: the copy shares the source's StatisticsText
            // dictionary, Track and Maneuver, so edits to the statistics show on both.
            StatisticsText = other.StatisticsText;
            Track = other.Track;
            PointIndex = other.PointIndex;
            Maneuver = other.Maneuver;
        }

        public override MapWaypoint Clone()
        {
            // The copy starts without an Image, so it does not reuse the source's UI element.
            return new TrackWayPoint(this){Image = null };
        }

        public void SetIcon(WayPointTypes types)
        {
            // Segment role is checked before signal: a start or end point gets its flag or target
            // icon even when it is a voice-guide point. Other points are red only for VoiceGuide.
            switch (SegmentType)
            {
                case SegmentType.StartPoint:
                    WayPointType = types.GetType(@"flag_green", true);
                    break;
                case SegmentType.EndPoint:
                    WayPointType = types.GetType(@"target", true);
                    break;
                default:
                    switch(SignalType)
                    {
                        case SignalType.VoiceGuide:
                            WayPointType = types.GetType(@"point_small_red", true);
                            break;
                        default:
                            WayPointType = types.GetType(@"point_small", true);
                            break;

                    }
                    break;

            }
        }        

    }
}
