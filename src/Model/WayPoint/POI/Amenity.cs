/*
 * Plain records for a point-of-interest kind and its category, as AmenityIndex fills them.
 */
using System;

namespace MyTrax.Model.WayPoint.POI
{
    public class Amenity
    {
        public Int64 ID;
        public int CategoryID;
        public string Name;
        public string Icon;

        public Amenity()
        {
            ID = 0;
            CategoryID = 0;
            Name = string.Empty;
            Icon = string.Empty;
        }
        /// <summary>
        /// Copies all four fields; the strings are shared, which is harmless because strings are
        /// immutable.
        /// </summary>
        public Amenity(Amenity other)
        {
            ID = other.ID;
            CategoryID = other.CategoryID;
            Name = other.Name;
            Icon = other.Icon;
        }
    }

    public class AmenityCategory
    {
        public int CategoryID;
        public string Name;

        /// <summary>
        /// Leaves Name null until it is set.
        /// </summary>
        public AmenityCategory()
        {
        }
    }
}
