/*
 * Event data carrying which preview button was pressed, set once when the event is raised.
 */
using System;

namespace MyTrax.Controls
{
    public class PreviewButtonEventArgs : EventArgs
    {
        public PreviewButtonEventArgs(PreviewButton button_item)
        {
            Button = button_item;
        }

        public PreviewButton Button { get; protected set; }
    }
}
