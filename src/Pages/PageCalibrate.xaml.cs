/*
 * Shows the compass heading accuracy while the user calibrates, reading App.Compass on a
 * DispatcherTimer. The timer runs only between Loaded and Unloaded, and only when a compass object
 * exists and the sensor is supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Devices.Sensors;
using System.Windows.Threading;

namespace MyTrax.Pages
{
    public partial class PageCalibrate : PhoneApplicationPage
    {
        protected DispatcherTimer mCompassTimer = new DispatcherTimer();
        public PageCalibrate()
        {
            InitializeComponent();
            // Ticks every 50 ms, about 20 times a second, on the UI thread, so the handler can
            // update TextAccuracyValue directly.
            mCompassTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            mCompassTimer.Tick += new EventHandler(mCompassTimer_Tick);
            mCompassTimer.Stop();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.Compass != null && Compass.IsSupported)
            {
                mCompassTimer.Start();
            }
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            mCompassTimer.Stop();
        }

        private void mCompassTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Accuracy is shown rounded to whole degrees; any exception while reading is
                // ignored, so a failed read only skips that tick.
                TextAccuracyValue.Text = String.Format("{0:0}°", App.Compass.CurrentValue.HeadingAccuracy);
            }
            catch
            {
            }
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }
    }
}
