/*
 * Tells subscribers which InfoNavigationPanelButton was pressed; the value is fixed at
 * construction.
 */
using System;

namespace MyTrax.Controls
{
    public class InfoNavigationPanelEventArgs : EventArgs
    {
        public InfoNavigationPanelEventArgs(InfoNavigationPanelButton button)
        {
            Button = button;
        }

        public InfoNavigationPanelButton Button { get; protected set; }
    }
}
