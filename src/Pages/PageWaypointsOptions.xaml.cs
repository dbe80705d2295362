/*
 * Options page where the user picks which local Dropbox file supplies waypoints and sets the
 * nearby search radius. Each load binds the file list, preselects the active GPX file unless the
 * list was just touched, and selects the radius entry matching App.NearbySearchRadius. OK writes
 * both choices back to App and navigates back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.Generic;
using MyTrax.Model;
using MyTrax.Model.Dropbox;
using System.Device;

namespace MyTrax.Pages
{
    public partial class PageWaypointsOptions : PhoneApplicationPage
    {
        /// <summary>
        /// Set by a touch on the import list and cleared on the next load, so that load keeps the
        /// user's selection instead of resetting it.
        /// </summary>
        protected bool IsReturnFromFileChooser = false;
        public PageWaypointsOptions()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            ImportList.DataContext = App.DropboxLocalFiles;

            if (!IsReturnFromFileChooser)
            {
                // preselect wayPoint List
                int i = 0;
                // There is no break, so if several items match the GPX path the last one stays
                // selected; if none match, the selection is left as it was.
                foreach (DropboxItem item in App.DropboxLocalFiles)
                {
                    if (item.FileName.Equals(App.LocalFileWayPointManager.GPXFilePath))
                    {
                        ImportList.SelectedIndex = i;
                    }
                    i++;
                }
            }
            IsReturnFromFileChooser = false;

            // Loaded can run again when the page is returned to, so the choices are added only
            // while the list is empty.
            if(SearchRadius.Items.Count == 0)
            {
                SearchRadius.Items.Add("2");
                SearchRadius.Items.Add("5");
                SearchRadius.Items.Add("10");
                SearchRadius.Items.Add("20");
            }

            // preselect SearchRadius
            SearchRadius.SelectedIndex = GetSearchIndex();
        }

        /// <summary>
        /// Each value stored on OK maps back to its own index; for example, 0.04 is above 0.02 and
        /// at most 0.05, giving 1.
        /// </summary>
        protected int GetSearchIndex()
        {
            if (App.NearbySearchRadius <= 0.02)
            {
                return 0;
            }
            else if (App.NearbySearchRadius <= 0.05)
            {
                return 1;
            }
            else if (App.NearbySearchRadius <= 0.1)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        private void AppBarOK_Click(object sender, EventArgs e)
        {
            // OK button is clicked
            // save parameters and go back to map

            // set SearchRadius
            if (SearchRadius.SelectedIndex == 0)
            {
                App.NearbySearchRadius = 0.015;
            }
            else if (SearchRadius.SelectedIndex == 1)
            {
                App.NearbySearchRadius = 0.04;
            }
            else if (SearchRadius.SelectedIndex == 2)
            {
                App.NearbySearchRadius = 0.1;
            }
            else
            {
                App.NearbySearchRadius = 0.2;
            }

            // Set WayPointList
            if (ImportList.SelectedIndex >= 0 && !App.LocalFileWayPointManager.GPXFilePath.Equals(((DropboxItem)ImportList.SelectedItem).FileName))
            {
                // Runs only when a file is selected and differs from the current path, so
                // confirming the same file leaves the waypoints untouched.
                App.LocalFileWayPointManager.IsEnabled = true;      // force update of waypoints
                App.LocalFileWayPointManager.GPXFilePath = ((DropboxItem)ImportList.SelectedItem).FileName;
            }

            // return
            NavigationService.GoBack();
        }

        private void ImportList_ManipulationStarted(object sender, System.Windows.Input.ManipulationStartedEventArgs e)
        {
            // set flag that we want to open the file chooser
            IsReturnFromFileChooser = true;
        }

        private void StackPanel_ManipulationStarted(object sender, System.Windows.Input.ManipulationStartedEventArgs e)
        {

        }
    }
}
