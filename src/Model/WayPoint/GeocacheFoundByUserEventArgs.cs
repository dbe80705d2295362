/*
 * Event data carrying a geocache code, a user name and whether that user has found the cache.
 */
using System;

namespace MyTrax.Model.WayPoint
{
    public class GeocacheFoundByUserEventArgs : EventArgs
    {
        public string Code { get; protected set; }
        public string User { get; protected set; }
        public bool Found { get; protected set; }

        public GeocacheFoundByUserEventArgs(string code, string user, bool found)
        {
            Code = code;
            User = user;
            Found = found;
        }
    }
}
