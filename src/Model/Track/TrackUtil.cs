/*
 * Maps a TrackType to its localized display name from the app resources, falling back to the
 * unknown string for any other value.
 */
namespace MyTrax.Model.Track
{
    public static class TrackUtil
    {
        public static string GetTrackTypeName(TrackType tt)
        {
            switch (tt)
            {
                case TrackType.Bike: return AppResources.String_Bike;
                case TrackType.Hike: return AppResources.String_Hiking;
                case TrackType.Jogging: return AppResources.String_Jogging;
                default: return AppResources.String_Unknown;
            }
        }
    }
}
