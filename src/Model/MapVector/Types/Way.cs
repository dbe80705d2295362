using System.Collections.Generic;

namespace MyTrax.Model.MapVector.Types
{
    /// <summary>
    /// A way of a map tile: its tags ("key=value"), the ids of those from the file's tag table, and
    /// its node sequences (the first one the outline, further ones inner rings).
    /// </summary>
    public class Way
    {
        public byte Layer { get; set; }
        public List<string> Tags { get; set; }
        public List<int> TagIds { get; set; }
        public PointD[][] GeoPoints { get; set; }

        public Way(byte layer, List<string> tags, List<int> tagIds, PointD[][] geoPoints, PointD labelPosition)
        {
            Layer = layer;
            Tags = tags;
            TagIds = tagIds;
            GeoPoints = geoPoints;
        }
    }
}
