namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// One piece (at most 2000 characters) of a cache description, for the description list.
    /// </summary>
    public class GeocacheDescriptionItem
    {
        public string Text { get; set; }
    }
}
