/*
 * Event data wrapping the TrackingStartStopMenuItem selected, settable only by the constructor or
 * a subclass.
 */
using System;
using System.Windows.Controls;

namespace MyTrax.Controls
{
    public class TrackingStartStopEventArgs : EventArgs
    {
        public TrackingStartStopEventArgs(TrackingStartStopMenuItem menu_item)
        {
            MenuItem = menu_item;
        }

        public TrackingStartStopMenuItem MenuItem { get; protected set; }
    }
}
