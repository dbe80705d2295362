namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// A picture of a cache; Path is where it is shown from, OriginalPath where it came from.
    /// </summary>
    public class GeocachePicture
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Path { get; set; }
        public string OriginalPath { get; set; }

        public GeocachePicture()
        {
            Name = Description = Path = OriginalPath = string.Empty;
        }
    }
}
