
namespace MyTrax.Model
{
    /// <summary>A container for trace point coordinates in UTM and castesian coordinates</summary>
    public class UTMxy
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Zone { get; set; }

        public UTMxy()
        {
            // All coordinates start at zero until set by the caller.
            X = Y = Zone = 0;
        }
    }

    /// <summary>A container for trace point coordinates in UTM and castesian coordinates</summary>
    public class UTMLatLon
    {
        public double Lat { get; set; }
        public double Lon { get; set; }

        public UTMLatLon()
        {
            Lat = Lon = 0;
        }
    }
}
