/*
 * Parses one of two XML documents into lookup tables: an amenitys root fills Amenities keyed by id
 * and Categories keyed by category id, and a tags root fills TagNames. Each call replaces only the
 * tables of the kind it reads, so loading both kinds takes two calls. LoadXml returns true on
 * success, and false for any other root or any parse error.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace MyTrax.Model.WayPoint.POI
{
    public class AmenityIndex
    {
        public Dictionary<Int64, Amenity> Amenities = new Dictionary<Int64, Amenity>();
        /// <summary>
        /// Sorted, so enumeration runs in ascending category id.
        /// </summary>
        public SortedDictionary<int, AmenityCategory> Categories = new SortedDictionary<int, AmenityCategory>();

        public Dictionary<Int64, string> TagNames = new Dictionary<long, string>();
        public AmenityIndex()
        {
        }

        public bool LoadXml(string xml)
        {
            try
            {

                // Only space characters are trimmed from the ends.
                XDocument file = XDocument.Parse(xml.Trim(' '));
                XElement ele = file.Root;
                XNamespace ns = ele.GetDefaultNamespace();
                XElement amenitys = ele.Name.LocalName.Equals("amenitys") ? ele : null;
                if (amenitys != null)
                {

                    // first: reset
                    Amenities.Clear();
                    // The tables are cleared before parsing, so a failure part-way leaves them
                    // partly filled while LoadXml returns false.
                    Categories.Clear();

                    Amenity poi;
                    AmenityCategory poi_cat;


                    foreach (XElement amenity in amenitys.Elements(ns + "amenity"))
                    {
                        poi = new Amenity();
                        // Every amenity needs id, catg_id, name and icon; a missing one, or a
                        // duplicate id, throws and ends the load with false.
                        poi.ID = Convert.ToInt64(amenity.Attribute("id").Value);
                        poi.CategoryID = Convert.ToInt32(amenity.Attribute("catg_id").Value);
                        poi.Name = amenity.Attribute("name").Value;
                        poi.Icon = amenity.Attribute("icon").Value;
                        Amenities.Add(poi.ID, poi);
                        // The category name comes from the first amenity seen with that id; the
                        // category attribute of later ones is not read.
                        if (!Categories.ContainsKey(poi.CategoryID))
                        {
                            poi_cat = new AmenityCategory();
                            poi_cat.CategoryID = poi.CategoryID;
                            poi_cat.Name = amenity.Attribute("category").Value;

                            Categories.Add(poi_cat.CategoryID, poi_cat);
                        }


                    }
                    return true;
                }

                XElement tags = ele.Name.LocalName.Equals("tags") ? ele : null;
                if (tags != null)
                {
                    TagNames.Clear();
                    // A duplicate tag id also throws, and the call returns false.
                    foreach (XElement tag in tags.Elements(ns + "tag"))
                    {
                        Int64 id = Convert.ToInt64(tag.Attribute("id").Value);
                        string name = tag.Attribute("name").Value;
                        TagNames.Add(id, name);
                    }
                    return true;
                }

            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
