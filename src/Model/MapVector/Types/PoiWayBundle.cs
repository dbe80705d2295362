using System.Collections.Generic;

namespace MyTrax.Model.MapVector.Types
{
    /// <summary>
    /// What one block of a map file holds.
    /// </summary>
    public class PoiWayBundle
    {
        public List<PointOfInterest> PointOfInterests { get; set; }
        public List<Way> Ways { get; set; }

        public PoiWayBundle(List<PointOfInterest> pointOfInterests, List<Way> ways)
        {
            PointOfInterests = pointOfInterests;
            Ways = ways;
        }
    }
}
