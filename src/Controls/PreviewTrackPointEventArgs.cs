/*
 * Event data for a track-point preview, holding which of its buttons was pressed.
 */
using System;

namespace MyTrax.Controls
{
    public class PreviewTrackPointEventArgs : EventArgs
    {
        public PreviewTrackPointEventArgs(PreviewTrackPointButton button_item)
        {
            Button = button_item;
        }

        public PreviewTrackPointButton Button { get; protected set; }
    }

}
