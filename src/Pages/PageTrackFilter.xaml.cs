/*
 * Edits the app-wide track filter. Loaded copies App.TrackFilter into the text boxes and check
 * boxes. The OK button writes them back, sets App.IsTrackFilterChanged to true and goes back.
 * Leaving with the back key sets that flag to false, so the flag records whether this visit saved
 * a change.
 */
using MyTrax.Model.GPX;
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MyTrax.Pages
{
    public partial class PageTrackFilter : PhoneApplicationPage
    {
        public PageTrackFilter()
        {
            InitializeComponent();

            App.AppBarRenameLabels(ApplicationBar);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            LengthFrom.Text = App.TrackFilter.MinLength.ToString();
            LengthTo.Text = App.TrackFilter.MaxLength.ToString();
            AscentFrom.Text = App.TrackFilter.MinClimb.ToString();
            AscentTo.Text = App.TrackFilter.MaxClimb.ToString();
            chkBike.IsChecked = App.TrackFilter.Bike;
            chkHiking.IsChecked = App.TrackFilter.Hiking;
            chkRunning.IsChecked = App.TrackFilter.Jogging;
            chkRoundtrip.IsChecked = App.TrackFilter.RoundTrips;
            chkOneWay.IsChecked = App.TrackFilter.OneWays;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            App.IsTrackFilterChanged = false;
            // The default back navigation is cancelled and replaced by an explicit GoBack, which
            // runs after the flag is cleared.
            e.Cancel = true;
            NavigationService.GoBack();
        }

        private void appbar_ok_Click(object sender, EventArgs e)
        {
            double minLength, maxLength, minClimb, maxClimb;
            // If any of the four fields fails to parse, nothing is saved and the page stays open.
            // For example, "abc" in LengthTo also discards check box changes that would otherwise
            // be valid.
            if (!double.TryParse(LengthFrom.Text, out minLength) || !double.TryParse(LengthTo.Text, out maxLength) ||
                !double.TryParse(AscentFrom.Text, out minClimb) || !double.TryParse(AscentTo.Text, out maxClimb))
                return;

            App.TrackFilter.Bike = chkBike.IsChecked.Value;
            App.TrackFilter.Hiking = chkHiking.IsChecked.Value;
            App.TrackFilter.Jogging = chkRunning.IsChecked.Value;

            App.TrackFilter.RoundTrips = chkRoundtrip.IsChecked.Value;
            App.TrackFilter.OneWays = chkOneWay.IsChecked.Value;

            // Each value is stored as typed, with no check that the minimum is below the maximum.
            App.TrackFilter.MinLength = minLength;
            App.TrackFilter.MaxLength = maxLength;
            App.TrackFilter.MinClimb = minClimb;
            App.TrackFilter.MaxClimb = maxClimb;

            App.IsTrackFilterChanged = true;

            NavigationService.GoBack();
        }

        /// <summary>
        /// Checking one of the three activity boxes clears the other two, so they act like radio
        /// buttons. All three can still be unchecked, though.
        /// </summary>
        private void chkHiking_Checked(object sender, RoutedEventArgs e)
        {
            chkBike.IsChecked = false;
            chkRunning.IsChecked = false;
        }

        private void chkRunning_Checked(object sender, RoutedEventArgs e)
        {
            chkHiking.IsChecked = false;
            chkBike.IsChecked = false;
        }

        private void chkBike_Checked(object sender, RoutedEventArgs e)
        {
            chkRunning.IsChecked = false;
            chkHiking.IsChecked = false;
        }

        /// <summary>
        /// Unchecking one trip type checks the other, so at least one of round trip and one way
        /// stays checked.
        /// </summary>
        private void chkRoundtrip_Unchecked(object sender, RoutedEventArgs e)
        {
            chkOneWay.IsChecked = true;
        }

        private void chkOneWay_Unchecked(object sender, RoutedEventArgs e)
        {
            chkRoundtrip.IsChecked = true;
        }
    }
}
