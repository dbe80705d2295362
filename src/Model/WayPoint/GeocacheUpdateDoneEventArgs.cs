/*
 * Event data naming, by code, the geocache whose update has finished.
 */
using System;

namespace MyTrax.Model.WayPoint
{
    public class GeocacheUpdateDoneEventArgs : EventArgs
    {
        public string Code { get; protected set; }

        public GeocacheUpdateDoneEventArgs(string code)
        {
            Code = code;
        }
    }
}
