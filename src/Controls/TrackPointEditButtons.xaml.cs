/*
 * Turns clicks on the Edit, Delete, Add and Move buttons into ButtonPressed events, each carrying
 * the matching TrackEditorButton value. The event type is the same one TrackEditor uses, so one
 * handler can serve both controls. Every handler defers the raise with Dispatcher.BeginInvoke, so
 * listeners run after the click has finished.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MyTrax.Controls
{
    public partial class TrackPointEditButtons : UserControl
    {
        public event EventHandler<TrackEditorButtonEventArgs> ButtonPressed;

        public TrackPointEditButtons()
        {
            InitializeComponent();
        }

        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            // The null check sits inside the queued lambda, so it tests the subscribers present
            // when the event actually fires, not those present at click time.
            Deployment.Current.Dispatcher.BeginInvoke(()=>
            {
                if (ButtonPressed != null)
                    ButtonPressed(this, new TrackEditorButtonEventArgs(TrackEditorButton.Edit));
            });
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(()=>
            {
                if (ButtonPressed != null)
                    ButtonPressed(this, new TrackEditorButtonEventArgs(TrackEditorButton.Delete));
            });
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(()=>
            {
                if (ButtonPressed != null)
                    ButtonPressed(this, new TrackEditorButtonEventArgs(TrackEditorButton.Add));
            });
        }

        private void ButtonMove_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(()=>
            {
                if (ButtonPressed != null)
                    ButtonPressed(this, new TrackEditorButtonEventArgs(TrackEditorButton.Move));
            });
        }
    }
}
