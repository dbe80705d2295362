/*
 * Event data telling listeners whether loading a route succeeded.
 */
using System;

namespace MyTrax.Model.Route
{
    public class RouteLoadedEventArgs : EventArgs
    {
        public RouteLoadedEventArgs(bool success)
        {
            Success = success;
        }

        public bool Success { get; protected set; }
    }
}
