/*
 * Follows the user's GPS position along the active track and raises maneuver alarms. Each accepted
 * fix runs three steps. DistanceFlat finds the nearest track piece. CalculateStatistics turns that
 * match into distances from the start, to the end and to the next maneuver point. AlertForManeuver
 * compares those distances with the previous fix and fires Alarm when a preset distance is crossed
 * or the user leaves the route. The steps share state through LastDistance, LastPosition,
 * Statistics and the Last* properties, so they must run in this order, and Initialize must build
 * the track vectors first.
 */
using System;
using System.Device.Location;
using MyTrax.Model.Route;
using System.Collections.Generic;

namespace MyTrax.Model.Track
{
    /// <summary>
    /// Result of DistanceFlat: which track piece lies nearest to a position, and where along that
    /// piece it falls.
    /// </summary>
    public class TrackSegmentDistance
    {
        public int SegmentIndex;
        public int PointIndex;
        /// <summary>
        /// Always set to the same value as PointIndex, because Directions[i] runs from Points[i] to
        /// Points[i+1].
        /// </summary>
        public int VectorIndex;
        /// <summary>
        /// Signed offset along the piece from its start point, in position units; a negative value
        /// means the position lies slightly before the start.
        /// </summary>
        public double DistanceOnLine;
        /// <summary>
        /// Large start value, so the first candidate DistanceFlat finds counts as better; if
        /// nothing matches, the value stays here.
        /// </summary>
        public double DistanceFromLine = 1000000;
    }

    public class TrackNavigationStatistics
    {
        // Tracking statistics
        public double DistanceFromStart;
        public double DistanceToEnd;
        public double DistanceFromTrack;
        // Distance to maneuver
        public double DistanceToNextManeuver;
        /// <summary>
        /// Index within its own segment of the point carrying the next maneuver; stays -1 when no
        /// maneuver lies ahead.
        /// </summary>
        public int ManeuverPointIndex = -1;
        public TrackPoint NextPointWithManeuver;
    }

    public class TrackNavigationAlarmEvent : EventArgs
    {
        /// <summary>
        /// dist_index is the position of the crossed distance in AlarmDistances and
        /// turn_instruction_index is the maneuver's TurnType; when the user leaves the route,
        /// AlertForManeuver passes -1 for both and 0 as the limit.
        /// </summary>
        public TrackNavigationAlarmEvent(double distance, double limit_distance, int dist_index, int turn_instruction_index, TrackNavigationState state)
        {
            Distance = distance;
            LimitDistance = limit_distance;
            DistanceIndex = dist_index;
            TurnInstructionIndex = turn_instruction_index;
            State = state;
        }
        public double Distance { get; protected set; }
        public double LimitDistance { get; protected set; }
        public int DistanceIndex { get; protected set; }
        public int TurnInstructionIndex { get; protected set; }
        public TrackNavigationState State { get; set; }
    }

    public class TrackNavigation
    {
        // Going through these distances (descending) to alert for maneuvres (in meters)
        public List<double> AlarmDistances { get; set; }

        // Event handlers for maneuver alarms
        public event EventHandler<TrackNavigationAlarmEvent> Alarm;

        // Currently active track
        public Track ActiveTrack { get; set; }

        // Current position
        public PointD LastPosition { get; set; }

        // Distance from track
        public TrackSegmentDistance LastDistance { get; set; }

        // Last calculated statistics
        public TrackNavigationStatistics Statistics { get; set; }

        // For maneuver alerts
        public double LastManeuverDistance { get; set; }
        /// <summary>
        /// Maneuver data of the previous fix, copied from Statistics before it is rebuilt, so
        /// AlertForManeuver can detect a distance being crossed between two fixes.
        /// </summary>
        public int LastManeuverPointIndex { get; set; }
        /// <summary>
        /// Position in AlarmDistances of the alarm fired last, or -1 once it is cleared; it stops
        /// the same alarm from firing again on the next fix.
        /// </summary>
        public int LastAlarmIndex { get; set; }
        public double LastAlarmDistance { get; set; }

        // State of tracking
        public TrackNavigationState State { get; set; }
        public TrackNavigationState LastState { get; set; }

        // Best point calculation settings
        public double OnTrackDistance { get; set; }
        /// <summary>
        /// These limits and OnTrackDistance are compared with flat position-unit values in
        /// DistanceFlat, while OffroadTrackDistance is compared with meters.
        /// </summary>
        public double BelowTrackPointLimit { get; set; }
        public double AfterTrackPointLimit { get; set; }
        public double BetterResultThreshold { get; set; } 
        public double MinGPSAccuracy { get; set; } 
        public double MinGPSVertAccuracy { get; set; } 
        public double OffroadTrackDistance { get; set; }

        /// <summary>
        /// Distance the user must move back beyond the point where an alarm fired before that alarm
        /// clears; each fired alarm resets it to half its distance.
        /// </summary>
        public double Hysteresis { get; set; }

        public TrackNavigation()
        {
            ActiveTrack = null;
            LastDistance = null;
            Statistics = null;

            LastPosition = new PointD();
            LastManeuverPointIndex = -1;
            LastManeuverDistance = 0;
            State = TrackNavigationState.Unknown;
            LastState = TrackNavigationState.Unknown;

            OnTrackDistance = 0.0003;
            BelowTrackPointLimit = -0.0001;
            AfterTrackPointLimit = 0.0001;
            BetterResultThreshold = 0.00001;
            MinGPSAccuracy = 100;
            MinGPSVertAccuracy = 100;
            OffroadTrackDistance = 100;   // meters
            Hysteresis = 20;

            // Filled with 10, 30 and 100 meters in that order; the position in this list is the id
            // that AlertForManeuver uses.
            AlarmDistances = new List<double>();
            AlarmDistances.Add(10.0);
            AlarmDistances.Add(30.0);
            AlarmDistances.Add(100.0);

            // Register GPS event
            App.GPSPositionChanged += App_GPSPositionChanged;
        }

        /// <summary>
        /// Removes the handler the constructor added to the static App event.
        /// </summary>
        ~TrackNavigation()
        {
            App.GPSPositionChanged -= App_GPSPositionChanged;
        }

        public void Initialize()
        {
            // Initialize all track segments
            if (ActiveTrack == null)
                return;
            // Vectors must exist before DistanceFlat runs, because it only walks Directions.
            foreach (TrackSegment ts in ActiveTrack.Path)
                ts.CalculateVectors();
        }

        // Calculate the nearest distance from a specific point by considering all track segments
        public TrackSegmentDistance DistanceFlat(PointD other)
        {
            // Creates a fresh result on each call and stores it in LastDistance as well as
            // returning it.
            LastDistance = new TrackSegmentDistance();
            PointD npoint = new PointD();
            int seg_index = 0;
            // Segments without Directions (not initialized, or fewer than two points) contribute
            // nothing.
            foreach (TrackSegment ts in ActiveTrack.Path)
            {
                for (int index = 0; index < ts.Directions.Count; index++)
                {
                    // s and s1 are the Scalar values of the piece start and of the query point
                    // against the unit direction; shifting the query point by their difference
                    // along the direction lines it up with the start, so d is its offset across
                    // the line.
                    double s = ts.Directions[index].Direction.Scalar(ts.Points[index].Position);
                    double s1 = ts.Directions[index].Direction.Scalar(other);
                    double sdif = s - s1;
                    npoint.Set(ts.Directions[index].Direction);
                    npoint.Scale(sdif);
                    npoint.Add(other);
                    double d = npoint.Distance(ts.Points[index].Position);
                    if (d <= OnTrackDistance)
                    {
                        // After the subtraction, npoint is the shift along the direction; flipping
                        // its sign makes dd the offset of the query point past the start, e.g.
                        // 0.0002 ahead gives dd 0.0002.
                        npoint.Sub(other);
                        double sd = npoint.Scalar(ts.Directions[index].Direction);
                        double dd = npoint.Length();
                        if (sd > 0)
                            dd *= -1;
                        // Keeps only positions whose foot falls on the piece, with a small margin
                        // before its start and after its end (LengthFlat).
                        if (dd >= BelowTrackPointLimit && dd <= AfterTrackPointLimit + ts.Directions[index].LengthFlat)
                        {
                            // Better result?
                            double ddist = LastDistance.DistanceFromLine - d;
                            // A candidate must beat the best so far by more than
                            // BetterResultThreshold, so near ties keep the piece found earlier.
                            if ((d < LastDistance.DistanceFromLine) && (ddist > BetterResultThreshold))
                            {
                                LastDistance.DistanceFromLine = d;
                                LastDistance.DistanceOnLine = dd;
                                LastDistance.PointIndex = index;
                                LastDistance.SegmentIndex = seg_index;
                                LastDistance.VectorIndex = index;
                            }
                        }
                    }
                }
                seg_index++;
            }
            return LastDistance;
        }

        public TrackNavigationStatistics CalculateStatistics()
        {
            // Without a match nothing is recomputed, and the previous Statistics (possibly null)
            // is returned.
            if (LastDistance != null)
            {
                // Update old data
                if (Statistics != null)
                {
                    LastManeuverDistance = Statistics.DistanceToNextManeuver;
                    LastManeuverPointIndex = Statistics.ManeuverPointIndex;
                }
                LastState = State;
                // Make current data
                Statistics = new TrackNavigationStatistics();
                // Check for off-track
                Statistics.DistanceFromTrack = GeoMath.DistanceMeters(ActiveTrack.Path[0].Points[0].Position, LastDistance.DistanceFromLine);
                State = TrackNavigationState.Offroad;
                if (Statistics.DistanceFromTrack > OffroadTrackDistance) 
                    return Statistics;
                int s_index = 0;
                bool startflag = true;
                foreach (TrackSegment ts in ActiveTrack.Path)
                {
                    for (int index = 0; index < ts.Points.Count - 1; index++)
                    {
                        double d = GeoMath.DistanceMeters(ts.Points[index].Position, ts.Points[index + 1].Position);
                        // The matched piece splits the walk: pieces before it add to
                        // DistanceFromStart, and pieces after it add to DistanceToEnd.
                        if ((s_index == LastDistance.SegmentIndex) && (index == LastDistance.PointIndex))
                        {
                            // Found the nearest track vector
                            Statistics.DistanceFromStart += GeoMath.DistanceMeters(ts.Points[index].Position, LastPosition);
                            // Assigned rather than added, because pieces before the match never
                            // add to DistanceToEnd.
                            Statistics.DistanceToEnd = GeoMath.DistanceMeters(ts.Points[index + 1].Position, LastPosition);
                            Statistics.DistanceToNextManeuver = Statistics.DistanceToEnd;
                            Statistics.NextPointWithManeuver = null;
                            startflag = false;
                            // On-Track stuff
                            State = TrackNavigationState.OnRoute;
                        }
                        else
                        {
                            if (startflag)
                                Statistics.DistanceFromStart += d;
                            else
                                Statistics.DistanceToEnd += d;
                        }
                        // Maneuvers
                        if (!startflag && (Statistics.NextPointWithManeuver == null))
                        {
                            // Only end points are checked, starting with the matched piece. The
                            // piece ending at the maneuver still adds its length in the same pass,
                            // so the distance runs up to that point.
                            if (ts.Points[index + 1].Maneuver != null)
                            {
                                Statistics.NextPointWithManeuver = ts.Points[index + 1];
                                Statistics.ManeuverPointIndex = index + 1;
                            }
                            // At the position we are ON THE ROUTE already...
                            if ((s_index != LastDistance.SegmentIndex) || (index != LastDistance.PointIndex))
                            {
                                // ... so add the singe pieces
                                Statistics.DistanceToNextManeuver += d;
                            }
                        }
                    }
                    s_index++;
                }
            }
            return Statistics;
        }

        // Check for upcoming maneuvre and send event if appropriate
        public void AlertForManeuver()
        {
            // Both the previous and the current fix must have been processed, so alarms start with
            // the second accepted fix.
            if ((LastState == TrackNavigationState.Unknown) || (State == TrackNavigationState.Unknown))
                return;
            if (State == TrackNavigationState.Offroad)
            {
                // Fires once, on the change from OnRoute to Offroad.
                if (LastState == TrackNavigationState.OnRoute)
                    if (Alarm != null)
                        Alarm(this, new TrackNavigationAlarmEvent(Statistics.DistanceToNextManeuver, 0, -1, -1, TrackNavigationState.Offroad));
                return;
            }
            // Still the point
            if ((State != TrackNavigationState.OnRoute) ||
                (LastManeuverPointIndex != Statistics.ManeuverPointIndex) || 
                (Statistics.NextPointWithManeuver == null))
                return;
            // Reached only when the maneuver point matches the previous fix, so the two distances
            // are comparable. A fix that passes several distances fires each of them, e.g. 120 m
            // then 25 m fires for 100 and then for 30.
            int id = 0;
            foreach (double alarm_distance in AlarmDistances)
            {
                double dist = (double)alarm_distance; 
                // Fires when the distance was crossed inward since the last fix and was not the
                // alarm fired last; e.g. 120 m then 95 m fires for 100 and sets Hysteresis to 50.
                if ((LastManeuverDistance > dist) & 
                    (Statistics.DistanceToNextManeuver <= dist) &
                    (id != LastAlarmIndex))
                {
                    LastAlarmIndex = id;
                    LastAlarmDistance = Statistics.DistanceToNextManeuver;
                    Hysteresis = dist * 0.5;
                    if (Alarm != null)
                        Alarm(this, new TrackNavigationAlarmEvent(Statistics.DistanceToNextManeuver, 
                                                                  dist, id,
                                                                  Statistics.NextPointWithManeuver.Maneuver.TurnType,
                                                                  State));
                }
                // Delete alarm
                if ((LastManeuverDistance < dist) & 
                    (Statistics.DistanceToNextManeuver > dist) &
                    (id == LastAlarmIndex) &
                    ((Statistics.DistanceToNextManeuver - LastAlarmDistance) > Hysteresis))
                {
                    // Cleared when the user moved back out past the same distance by more than
                    // Hysteresis from where it fired, e.g. fired at 95 m, now at 150 m, 55 > 50,
                    // so it can fire again.
                    LastAlarmIndex = -1;
                }
                id++;
            }
        }

        /// <summary>
        /// Maps TurnType 0 to 7 to resource strings and any other value to an empty string;
        /// maneuver must not be null.
        /// </summary>
        public static string GetManeuverText(Maneuver maneuver)
        {
            switch (maneuver.TurnType)
            {
                case 0 : return AppResources.String_Navi_Turn_0;
                case 1 : return AppResources.String_Navi_Turn_1;
                case 2 : return AppResources.String_Navi_Turn_2;
                case 3 : return AppResources.String_Navi_Turn_3;
                case 4 : return AppResources.String_Navi_Turn_4;
                case 5 : return AppResources.String_Navi_Turn_5;
                case 6 : return AppResources.String_Navi_Turn_6;
                case 7 : return AppResources.String_Navi_Turn_7;
                default : return String.Empty;
            }
        }

        // Update our position and track position stuff
        private void App_GPSPositionChanged(object sender, EventArgs e)
        {
            // Fixes are ignored until a track is active.
            if (ActiveTrack == null)
                return;
            // Respect accuracy
            if ((App.MapProjection.View.GPSAccuracy <= MinGPSAccuracy) &&
                (App.MapProjection.View.GPSAccuracyVertical <= MinGPSVertAccuracy))
            {
                // Both accuracy values must be at most their limits; the three steps then run in
                // order, each reading what the previous one stored.
                LastPosition.Set(App.MapProjection.View.ObserverPosition);
                LastDistance = DistanceFlat(LastPosition);
                CalculateStatistics();
                AlertForManeuver();
       }
        }
    }
}
