/*
 * Configures a road source identified by key, with zoom up to 20 and one display name under both
 * language keys; no URL pattern is set here.
 */
using System;

namespace MyTrax.Model.MapPresentation
{
    public class MapSourceHere : MapSource
    {
        public MapSourceHere()
        {   
            this.Key = "here_road";

            this.MaxZoom = 20;

            this.Type = MapSourceType.Road;
            this.Copyright = "© Nokia";

            this.Name = "Here Map";

            this.Names.Add("en", this.Name);
            this.Names.Add("de", this.Name);
        }        
    }    
}
