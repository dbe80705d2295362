namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// One attribute of a cache (its id from the geocaching service), set or negated, with its icon.
    /// </summary>
    public class GeocacheAttribute
    {
        public int ID { get; set; }
        public bool IsOn { get; set; }
        public string IconFile { get; set; }
    }
}
