namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// Builds the attribute items of a cache from the service's attribute ids.
    /// </summary>
    public static class GeocacheAttributeTypes
    {
        public static GeocacheAttribute GetAttribute(int id, bool is_on)
        {
            GeocacheAttribute attr = new GeocacheAttribute();
            attr.ID = id;
            attr.IsOn = is_on;
            attr.IconFile = string.Format("/MyTrax;component/Images/Attributes/{0}-{1}.png", id, is_on ? "yes" : "no");
            return attr;
        }
    }
}
