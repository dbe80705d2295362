/*
 * Exposes one parameterless event per button of the map position panel and raises each from that
 * button's click handler. Every handler queues the raise on the UI dispatcher with BeginInvoke, so
 * subscribers run after the click handler has returned, not inside it. A press with no subscriber
 * does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Device.Location;

namespace MyTrax.Controls
{
    public partial class MapPositionInfoButtons : UserControl
    {
        public MapPositionInfoButtons()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each of these is raised with this control as sender and a fresh EventArgs, so it carries
        /// no data and subscribers must get any position they need some other way.
        /// </summary>
        public event EventHandler<EventArgs> InfoButtonPressed;
        public event EventHandler<EventArgs> AddWaypointButtonPressed;
        public event EventHandler<EventArgs> AddTrackButtonPressed;
        public event EventHandler<EventArgs> GoButtonPressed;

        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            // The subscriber check runs only when the queued delegate executes, so whatever
            // handlers are attached at that moment are the ones called, not those attached at the
            // click.
            Deployment.Current.Dispatcher.BeginInvoke(delegate()
            {
                if (this.InfoButtonPressed != null)
                {
                    this.InfoButtonPressed(this, new EventArgs());
                }
            });
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(delegate()
            {
                if (this.AddWaypointButtonPressed != null)
                {
                    this.AddWaypointButtonPressed(this, new EventArgs());
                }
            });
        }

        private void ButtonTrack_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(delegate()
            {
                if (this.AddTrackButtonPressed != null)
                {
                    this.AddTrackButtonPressed(this, new EventArgs());
                }
            });
        }

        private void ButtonGo_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(delegate()
            {
                if (this.GoButtonPressed != null)
                {
                    this.GoButtonPressed(this, new EventArgs());
                }
            });
        }
    }
}
