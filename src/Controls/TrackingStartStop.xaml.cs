/*
 * Turns clicks on the play, pause and stop buttons into MenuSelected events. All three handlers go
 * through SendEvent, which tags the event with the chosen item.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MyTrax.Controls
{
    public partial class TrackingStartStop : UserControl
    {
        public event EventHandler<TrackingStartStopEventArgs> MenuSelected;

        public TrackingStartStop()
        {
            InitializeComponent();
        }

        private void ButtonPlay_Click(Object sender, RoutedEventArgs e)
        {
            SendEvent(TrackingStartStopMenuItem.Play);
        }

        private void ButtonPause_Click(Object sender, RoutedEventArgs e)
        {
            SendEvent(TrackingStartStopMenuItem.Pause);
        }

        private void ButtonStop_Click(Object sender, RoutedEventArgs e)
        {
            SendEvent(TrackingStartStopMenuItem.Stop);
        }

        protected void SendEvent(TrackingStartStopMenuItem item)
        {
            // The event is queued rather than raised inside the click handler, and the subscriber
            // check runs when the queued work executes.
            Deployment.Current.Dispatcher.BeginInvoke(()=>
            {
                if (MenuSelected != null)
                    MenuSelected(this, new TrackingStartStopEventArgs(item));
            });
        }

    }
}
