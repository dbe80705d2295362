/*
 * Holds a waypoint list's sort key and direction, and converts them to and from a text attribute
 * of the form method;direction.
 */
using System;
using System.Windows;
using System.Collections.Generic;

namespace MyTrax.Model.WayPoint
{
    public class WayPointSort
    {
        public WayPointSortMethod SortMethod { get; set; }
        public bool IsDescend { get; set; }

        public WayPointSort()
        {
            SortMethod = WayPointSortMethod.Distance;
            IsDescend = false;
        }

        #region XML_MAPPING
        public string GetXmlAttribute()
        {
            string res = string.Empty;
            switch (SortMethod)
            {
                case WayPointSortMethod.Distance:
                    res = "Distance";
                    break;
                case WayPointSortMethod.Name:
                    res = "Name";
                    break;
                case WayPointSortMethod.Difficulty:
                    res = "Difficulty";
                    break;
                case WayPointSortMethod.Terrain:
                    res = "Terrain";
                    break;
            }
            // Example: sorting by Name, descending, gives Name;descend. The direction part is
            // always written.
            if (IsDescend)
            {
                res = string.Concat(res, ";descend");
            }
            else
            {
                res = string.Concat(res, ";ascend");
            }
            return res;
        }

        public void SetFromXmlAttribute(string attr)
        {
            // Matching is case-sensitive, and a null attr throws. Unrecognised method text keeps
            // the current SortMethod.
            List<string> columns = new List<string>(attr.Split(';'));
            if (columns[0].Equals("Distance"))
            {
                SortMethod = WayPointSortMethod.Distance;
            }
            else if (columns[0].Equals("Name"))
            {
                SortMethod = WayPointSortMethod.Name;
            }
            else if (columns[0].Equals("Difficulty"))
            {
                SortMethod = WayPointSortMethod.Difficulty;
            }
            else if (columns[0].Equals("Terrain"))
            {
                SortMethod = WayPointSortMethod.Terrain;
            }
            
            // A missing or unknown direction keeps IsDescend, so the text Terrain on its own
            // changes only the method.
            if(columns.Count > 1)
            {
                if (columns[1].Equals("ascend"))
                {
                    IsDescend = false;
                }
                else if (columns[1].Equals("descend"))
                {
                    IsDescend = true;
                }
            }
        }
        #endregion
    }
}
