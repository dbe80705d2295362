/*
 * Edits the shared App.GeocacheFilter through this page's controls. On load, the filter's values
 * are copied into the controls and App.IsGeocacheFilterChanged is cleared. The OK button copies
 * the controls back into the filter, sets the flag and navigates back. The hardware back key
 * clears the flag and navigates back without copying, so any edits stay only in the controls.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GestureEventArgs = System.Windows.Input.GestureEventArgs;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace MyTrax.Pages
{
    public partial class PageFilter : PhoneApplicationPage
    {
        public PageFilter()
        {
            InitializeComponent();

            // ApplicationBar is passed after InitializeComponent, which loads the page markup.
            App.AppBarRenameLabels(ApplicationBar);
        }

        /// <summary>
        /// Converts each list's zero-based SelectedIndex into the filter's one-based value, so
        /// index 0 stores 1 and index 4 stores 5. IsChecked is a bool?, and .Value throws
        /// InvalidOperationException if it is null, so every checkbox must hold true or false here.
        /// </summary>
        private void appbar_ok_Click(object sender, EventArgs e)
        {
            App.GeocacheFilter.DifficultyFrom = DifficultyFrom.SelectedIndex + 1;
            App.GeocacheFilter.DifficultyTo = DifficultyTo.SelectedIndex + 1;
            App.GeocacheFilter.TerrainFrom = TerrainFrom.SelectedIndex + 1;
            App.GeocacheFilter.TerrainTo = TerrainTo.SelectedIndex + 1;

            App.GeocacheFilter.CacheTypeTraditional = chkTraditional.IsChecked.Value;
            App.GeocacheFilter.CacheTypeMulti = chkMulti.IsChecked.Value;
            App.GeocacheFilter.CacheTypeUnknown = chkUnknown.IsChecked.Value;
            App.GeocacheFilter.CacheTypeEarth = chkEarth.IsChecked.Value;
            App.GeocacheFilter.CacheTypeEvent = chkEvent.IsChecked.Value;
            App.GeocacheFilter.CacheTypeWhereigo = chkWhereigo.IsChecked.Value;
            App.GeocacheFilter.CacheTypeLetterbox = chkLetterbox.IsChecked.Value;
            App.GeocacheFilter.CacheTypeMegaEvent = chkMegaEvent.IsChecked.Value;
            App.GeocacheFilter.CacheTypeTrashOut = chkThrashOut.IsChecked.Value;
            App.GeocacheFilter.CacheTypeVirtual = chkVirtual.IsChecked.Value;
            App.GeocacheFilter.CacheTypeWebcam = chkWebcam.IsChecked.Value;

            App.GeocacheFilter.HideMyFinds = chkMyFinds.IsChecked.Value;
            App.GeocacheFilter.HideMyCaches = chkMyHidden.IsChecked.Value;
            App.GeocacheFilter.HideInactiveCaches = chkInactiveCaches.IsChecked.Value;

            App.GeocacheFilter.Name = txtName.Text;
            App.GeocacheFilter.Owner = txtOwner.Text;

            // The flag is set only after every filter field has been written, just before
            // returning to the previous page.
            App.IsGeocacheFilterChanged = true;
            NavigationService.GoBack();
        }

        /// <summary>
        /// Reverses the OK mapping, so a stored difficulty of 1 selects index 0. Each stored range
        /// value must fall within its list's item count for the assignment to succeed.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            DifficultyFrom.SelectedIndex = App.GeocacheFilter.DifficultyFrom - 1;
            DifficultyTo.SelectedIndex = App.GeocacheFilter.DifficultyTo - 1;
            TerrainFrom.SelectedIndex = App.GeocacheFilter.TerrainFrom - 1;
            TerrainTo.SelectedIndex = App.GeocacheFilter.TerrainTo - 1;

            chkTraditional.IsChecked = App.GeocacheFilter.CacheTypeTraditional;
            chkMulti.IsChecked = App.GeocacheFilter.CacheTypeMulti;
            chkUnknown.IsChecked = App.GeocacheFilter.CacheTypeUnknown;
            chkEarth.IsChecked = App.GeocacheFilter.CacheTypeEarth;
            chkEvent.IsChecked = App.GeocacheFilter.CacheTypeEvent;
            chkWhereigo.IsChecked = App.GeocacheFilter.CacheTypeWhereigo;
            chkLetterbox.IsChecked = App.GeocacheFilter.CacheTypeLetterbox;
            chkMegaEvent.IsChecked = App.GeocacheFilter.CacheTypeMegaEvent;
            chkThrashOut.IsChecked = App.GeocacheFilter.CacheTypeTrashOut;
            chkVirtual.IsChecked = App.GeocacheFilter.CacheTypeVirtual;
            chkWebcam.IsChecked = App.GeocacheFilter.CacheTypeWebcam;

            chkMyFinds.IsChecked = App.GeocacheFilter.HideMyFinds;
            chkMyHidden.IsChecked = App.GeocacheFilter.HideMyCaches;
            chkInactiveCaches.IsChecked = App.GeocacheFilter.HideInactiveCaches;

            txtName.Text = App.GeocacheFilter.Name;
            txtOwner.Text = App.GeocacheFilter.Owner;

            // The other types are shown when any of them is selected
            if (App.GeocacheFilter.CacheTypeLetterbox || App.GeocacheFilter.CacheTypeMegaEvent 
                || App.GeocacheFilter.CacheTypeWhereigo || App.GeocacheFilter.CacheTypeVirtual 
                || App.GeocacheFilter.CacheTypeWebcam || App.GeocacheFilter.CacheTypeTrashOut)
            {
                // If none of these six types is set, the panels keep their visibility from the
                // page markup until CvMore_Tap reveals them.
                SPMoreTypes1.Visibility = Visibility.Visible;
                SPMoreTypes2.Visibility = Visibility.Visible;
            }

            // The flag is cleared last, so loading the page alone never marks the filter as
            // changed.
            App.IsGeocacheFilterChanged = false;
        }

        /// <summary>
        /// Cancels the default back handling and navigates back directly, after clearing the flag,
        /// without copying anything into the filter.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            App.IsGeocacheFilterChanged = false;
            e.Cancel = true;
            NavigationService.GoBack();
        }

        /// <summary>
        /// Shows the same two panels that Loaded shows; nothing on this page hides them again.
        /// </summary>
        private void CvMore_Tap(object sender, GestureEventArgs e)
        {
            SPMoreTypes1.Visibility = Visibility.Visible;
            SPMoreTypes2.Visibility = Visibility.Visible;
        }
    }
}
