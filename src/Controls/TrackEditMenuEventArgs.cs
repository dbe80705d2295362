/*
 * Event data for the track edit menu, holding the chosen menu item.
 */
using System;

namespace MyTrax.Controls
{
    public class TrackEditMenuEventArgs : EventArgs
    {
        public TrackEditMenuEventArgs(TrackEditMenuItem menu_item)
        {
            MenuItem = menu_item;
        }

        public TrackEditMenuItem MenuItem { get; protected set; }
    }
}
