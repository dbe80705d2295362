/*
 * Displays a track's length and point count, and a turn icon for one point, and relays its Add,
 * Speak, Cancel and Accept button clicks as ButtonPressed events. The click handlers queue the
 * event on the dispatcher instead of raising it inside the click. Callers refresh the display by
 * calling ShowInfo and ShowSpeak, which do not depend on each other.
 */
using System;
using System.Windows.Controls;
using MyTrax.Model.Track;
using System.Windows;

namespace MyTrax.Controls
{
    public partial class TrackEditor : UserControl
    {
        public event EventHandler<TrackEditorButtonEventArgs> ButtonPressed;

        public TrackEditor()
        {
            InitializeComponent();
        }

        public void ShowInfo(Track tr)
        {
            // A null track or missing statistics returns early and leaves the previous texts on
            // screen.
            if (tr == null || tr.Statistics == null)
                return;
            TrackLengthText.Text = tr.Statistics.LengthString;
            TrackPointsText.Text = tr.Statistics.PointsString;
            // Any earlier message is cleared once fresh statistics are shown.
            Message.Text = string.Empty;
        }

        public void ShowSpeak(Track tr, int segment, int point_index)
        {
            // The icon is reset to dimmed, crossed out and unrotated first, so a point without a
            // maneuver never shows the previous point's state.
            ImageTurnType.Opacity = 0.5;
            LineSpeakDisable.Visibility = Visibility.Visible;

            ImageTurnTypeTransform.Rotation = 0;

            // The point is looked up by index alone.
            var p = tr.GetPoint(point_index);

            if (p.Maneuver != null)
            {
                ImageTurnType.Opacity = 1;
                LineSpeakDisable.Visibility = Visibility.Collapsed;
                // The remainder picks one of eight 45-degree steps: TurnType 10 gives 2, a
                // 90-degree rotation. A negative TurnType keeps its sign, so -1 gives -45.
                var ti = p.Maneuver.TurnType % 8;
                ImageTurnTypeTransform.Rotation = ti * 45;
            }
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the raise, so subscribers run after this click handler has
            // returned.
            Deployment.Current.Dispatcher.BeginInvoke(()=>
            {
                if (ButtonPressed != null)
                    ButtonPressed(this, new TrackEditorButtonEventArgs(TrackEditorButton.Add));
            });
        }

        private void ButtonSpeak_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(()=>
            {
                if (ButtonPressed != null)
                    ButtonPressed(this, new TrackEditorButtonEventArgs(TrackEditorButton.Speak));
            });
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(()=>
            {
                if (ButtonPressed != null)
                    ButtonPressed(this, new TrackEditorButtonEventArgs(TrackEditorButton.Cancel));
            });
        }

        private void ButtonAccept_Click(object sender, RoutedEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(()=>
            {
                if (ButtonPressed != null)
                    ButtonPressed(this, new TrackEditorButtonEventArgs(TrackEditorButton.Accept));
            });
        }
    }
}
