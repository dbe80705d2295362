/*
 * Event data carrying the TrackEditorButton that raised an event, settable only by the constructor
 * or a subclass.
 */
using System;
using System.Windows.Controls;
using System.Device.Location;

namespace MyTrax.Controls
{

    public class TrackEditorButtonEventArgs : EventArgs
    {
        public TrackEditorButtonEventArgs(TrackEditorButton button_item)
        {
            Button = button_item;
        }

        public TrackEditorButton Button { get; protected set; }
    }

}
