namespace MyTrax.Model.Route
{
    /// <summary>
    /// A turn instruction at a track point, coded as the routing services do: TurnType 0 straight,
    /// 1 to 3 slight, normal and sharp right, 4 reverse, 5 to 7 sharp, normal and slight left
    /// (8 to 17 are u-turns, merges, ramps and forks as right/left pairs); Direction 0 none,
    /// 1 north, 2 north-west, 3 north-east, 4 south, 5 south-east, 6 south-west, 7 west, 8 east.
    /// </summary>
    public class Maneuver
    {
        public string Narrative { get; set; }
        public int TurnType { get; set; }
        public int Direction { get; set; }

        public Maneuver()
        {
            Narrative = string.Empty;
        }

        /// <summary>
        /// For a reversed track: right and left swap, the direction turns round and the narrative
        /// is the app's text for the new turn.
        /// </summary>
        public void InvertDirection()
        {
            if (TurnType > 0 && TurnType < 8)
                TurnType = 8 - TurnType;
            else if (TurnType >= 8 && TurnType < 18)
                TurnType = TurnType ^ 1;
            if (Direction > 0 && Direction < 9)
                Direction = new int[] { 0, 4, 5, 6, 1, 2, 3, 8, 7 }[Direction];
            Narrative = MyTrax.Model.Track.TrackNavigation.GetManeuverText(this);
        }
    }
}
