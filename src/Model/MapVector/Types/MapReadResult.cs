using System.Collections.Generic;

namespace MyTrax.Model.MapVector.Types
{
    /// <summary>
    /// The POIs and ways of all blocks read for one tile; IsWater when every block is sea.
    /// </summary>
    public class MapReadResult
    {
        public List<PointOfInterest> PointOfInterests { get; set; }
        public List<Way> Ways { get; set; }
        public bool IsWater { get; set; }

        public MapReadResult()
        {
            PointOfInterests = new List<PointOfInterest>();
            Ways = new List<Way>();
        }

        /// <summary>
        /// A block that could not be read comes as null and adds nothing.
        /// </summary>
        public void Add(PoiWayBundle bundle)
        {
            if (bundle == null) return;
            PointOfInterests.AddRange(bundle.PointOfInterests);
            Ways.AddRange(bundle.Ways);
        }
    }
}
