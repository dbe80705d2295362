/*
 * Opens the track details page in recording mode from the play button, and sets that button's look
 * and place. It is red while recording and black otherwise, with its opacity taken from
 * GetButtonOpacity.
 */
using System;
using System.Windows;
using System.Windows.Media;
using MyTrax.Model.Track;

namespace MyTrax.Pages
{
    public partial class PageMap : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        private void ButtonPlay_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?ShowRecord=true", UriKind.Relative));
        }

        private void ShowRecordButton(bool show, double offset)
        {
            PlayCircle.Opacity = GetButtonOpacity();

            PlayCircle.Fill = new SolidColorBrush(App.TrackingManager.TrackingState == TrackingState.Recording ? Colors.Red : Colors.Black);

            CanvasButtonPlay.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            // The top margin is 620 plus the offset, so an offset of 40 puts the button at 660;
            // the left margin is kept.
            CanvasButtonPlay.Margin = new Thickness(CanvasButtonPlay.Margin.Left, 620 + offset, 0, 0);
        }
    }
}
