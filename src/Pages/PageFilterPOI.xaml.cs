/*
 * Lets the user choose which point-of-interest categories are enabled. Loaded subscribes to
 * AmenitiesLoaded and, if the amenity index is not loaded yet, asks App.POIManager to load it.
 * SetList builds the checkbox list once the index exists, either right away or when the event
 * arrives. OK replaces EnabledCategories with the checked categories and navigates back, while
 * Back leaves them unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace MyTrax.Pages
{
    public partial class PageFilterPOI : PhoneApplicationPage
    {
        /// <summary>
        /// Built once per page instance, and null until the amenity index is available.
        /// </summary>
        protected ViewModel.CheckboxNotifyList POICategoryChecks;

        public PageFilterPOI()
        {
            InitializeComponent();
            App.AppBarRenameLabels(this.ApplicationBar);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.POIManager.AmenitiesLoaded += POIManager_AmenitiesLoaded;
            if (App.POIManager.AmenityIndex == null)
            {
                App.POIManager.LoadAmenities();
            }
            SetList();
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.POIManager.AmenitiesLoaded -= POIManager_AmenitiesLoaded;
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        protected void SetList()
        {
            // The null check on POICategoryChecks stops a later call, such as one from
            // AmenitiesLoaded after Loaded, from rebuilding the list and losing the user's ticks.
            if (App.POIManager.AmenityIndex != null && POICategoryChecks == null)
            {
                Dictionary<string, string> dictAmenetiyCategories = new Dictionary<string, string>();
                foreach (KeyValuePair<int, Model.WayPoint.POI.AmenityCategory> item in App.POIManager.AmenityIndex.Categories)
                {
                    // Keys are category IDs as strings; Add throws if two categories share an ID.
                    dictAmenetiyCategories.Add(item.Value.CategoryID.ToString(), item.Value.Name);
                }
                Dictionary<string, bool> dictAmenetiyCategoryChecks = new Dictionary<string, bool>();
                // Every entry of EnabledCategories, true or false, is passed as a check state
                // keyed by its ID as a string.
                foreach (KeyValuePair<int, bool> item in App.POIManager.EnabledCategories)
                {
                    dictAmenetiyCategoryChecks.Add(item.Key.ToString(), item.Value);
                }
                POICategoryChecks = new ViewModel.CheckboxNotifyList(dictAmenetiyCategories, dictAmenetiyCategoryChecks);
            }
            if (POICategoryChecks != null)
            {
                POICategories.DataContext = POICategoryChecks;
            }
        }

        private void appbar_ok_Click(object sender, EventArgs e)
        {
            // If the list was never built, EnabledCategories is left as it was.
            if (POICategoryChecks != null)
            {
                // Unchecked categories are dropped rather than stored as false, so every remaining
                // entry is true; ticking 3 and 7 leaves {3: true, 7: true}.
                App.POIManager.EnabledCategories.Clear();
                foreach (ViewModel.CheckboxNotifyItem item in POICategoryChecks)
                {
                    if (item.Checked)
                    {
                        App.POIManager.EnabledCategories.Add(System.Convert.ToInt32(item.Key), true);
                    }
                }
            }
            NavigationService.GoBack();
        }

        private void POIManager_AmenitiesLoaded(object sender, EventArgs e)
        {
            SetList();
        }

        private void POICategoryCheck_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
