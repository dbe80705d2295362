/*
 * Shows the details and logs of App.TrackableCurrent by binding its properties to the page's
 * controls when the page loads.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyTrax.GCLiveV6;
using MyTrax.Model.GCLiveAPI;
using System.Device.Location;
using System.IO.IsolatedStorage;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace MyTrax.Pages
{
    /// <summary>
    /// Zeigt die Trackable Details, und leitet zum UpdateTBLog-Page weiter um evtl. neue zu erstellen
    /// </summary>
    public partial class PageTrackable : PhoneApplicationPage
    {
        public PageTrackable()
        {
            InitializeComponent();
        }

        #region Page Events

        /// <summary>
        /// wahrend des Ladens werden die Daten des aktuellen Trackables angezeigt.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // With no current trackable nothing is bound, and the controls stay empty.
            if (App.TrackableCurrent != null)
            {
                // Each detail control gets the trackable as its DataContext, so their bindings
                // read its properties.
                TrIcon.DataContext = App.TrackableCurrent;
                TrName.DataContext = App.TrackableCurrent;
                TrOwner.DataContext = App.TrackableCurrent;
                TrDate.DataContext = App.TrackableCurrent;
                TrDescr.DataContext = App.TrackableCurrent;
                TrGoal.DataContext = App.TrackableCurrent;
                TrTBCode.DataContext = App.TrackableCurrent;

                // The log list binds to the trackable's Logs collection rather than to the
                // trackable itself.
                ListBoxTrackableLogs.DataContext = App.TrackableCurrent.Logs;
            }
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        // ApplicationBar Events ############################################################################################################
        #region AppBar Events

        private void button1_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

    }
}
