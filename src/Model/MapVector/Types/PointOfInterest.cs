/*
 * A vector-map point of interest: its position, its tag strings and the parallel list of their tag
 * ids.
 */
using System.Collections.Generic;

namespace MyTrax.Model.MapVector.Types
{
    public class PointOfInterest
    {
        public List<string> Tags { get; set; }
        public List<int> TagIds { get; set; }
        public PointD Position { get; set; }

        public PointOfInterest(byte layer, List<string> tags, List<int> tagIds, PointD position)
        {
            Tags = tags;
            TagIds = tagIds;
            Position = position;
        }
    }
}
