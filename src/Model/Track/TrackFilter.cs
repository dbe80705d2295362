/*
 * Holds track search criteria (activity types, trip shape, and length and climb ranges), sets
 * their defaults in the constructor and renders them as a one-line localized summary. As a
 * waypoint filter it keeps every waypoint.
 */
using System;
using MyTrax.Model.WayPoint;

namespace MyTrax.Model.Track
{
    public class TrackFilter : IWayPointFilter
    {
        public bool Hiking { get; set; }
        public bool Bike { get; set; }
        public bool Jogging { get; set; }
        public bool RoundTrips { get; set; }
        public bool OneWays { get; set; }
        /// <summary>
        /// ToString shows the length bounds in km and the climb bounds in m.
        /// </summary>
        public double MinLength { get; set; }
        public double MaxLength { get; set; }
        public double MinClimb { get; set; }
        public double MaxClimb { get; set; }

        public TrackFilter()
        {
            Hiking = true;
            Bike = false;
            Jogging = false;
            RoundTrips = true;
            OneWays = true;
            MinLength = 0;
            MaxLength = 50;
            MinClimb = 0;
            MaxClimb = 4000;
        }
        
        public bool IsFilterOut(MapWaypoint waypoint)
        {
            return false;
        }

        public override string ToString()
        {
            string activityString=String.Empty;
            
            // When several activity flags are set, the last match wins: Jogging beats Bike, which
            // beats Hiking. With none set, the text stays empty.
            if(Hiking)
                activityString = AppResources.String_Hiking;
            if(Bike)
                activityString = AppResources.String_Bike;
            if (Jogging)
                activityString = AppResources.String_Jogging;

            // Placeholders 7 and 8 insert the length and climb labels. Ranges round to whole
            // numbers, so a MinLength of 2.6 prints as 3. The round-trip and one-way labels
            // appear, each after a comma, only when their flags are true.
            return String.Format("{0}, {7} {1:0} - {2:0} km, {8} {3:0} - {4:0} m{5}{6}",
                activityString,
                MinLength, MaxLength,
                MinClimb, MaxClimb,
                RoundTrips ? ", "+AppResources.String_Roundtrip : String.Empty,
                OneWays ? ", "+AppResources.String_Oneway_trip : String.Empty,
                AppResources.String_Length,
                AppResources.String_Climb);

        }
    }
}
