using System;

namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// One log entry of a cache as the app lists it.
    /// </summary>
    public class GeocacheLog
    {
        public DateTime Date { get; set; }
        public string Finder { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
        public int LogType { get; set; }
        public string FinderIconUrl { get; set; }
        public string FinderID { get; set; }
        public int FinderLogsCount { get; set; }
        public string CacheCode { get; set; }

        public GeocacheLog()
        {
            Finder = Text = Type = FinderIconUrl = FinderID = CacheCode = string.Empty;
        }
    }
}
