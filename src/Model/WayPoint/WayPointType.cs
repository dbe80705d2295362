namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// One marker kind: its key, shown name, icon and the anchor offset of the icon.
    /// </summary>
    public class WayPointType
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
        public string Type { get; set; }
        public string Class { get; set; }
        public string IconFile { get; set; }
        public WayPointTypeEnum TypeEnum { get; set; }
        public int OffsetX { get; set; }
        public int OffsetY { get; set; }

        public WayPointType()
        {
            Key = Name = Symbol = Type = Class = IconFile = string.Empty;
            TypeEnum = WayPointTypeEnum.Undefined;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
