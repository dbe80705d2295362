using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Microsoft.Phone.Shell;
#if WINDOWS_PHONE
using Microsoft.Phone.Net.NetworkInformation;
#else
#endif
using Microsoft.Xna.Framework.Media;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using DropNet;
using DropNet.Exceptions;
using System.Security.Cryptography;


namespace MyTrax.Pages
{
    public partial class PageSearchOptions : PhoneApplicationPage
    {
        public PageSearchOptions()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (SearchRadius.Items.Count == 0) { SearchRadius.Items.Add("2"); SearchRadius.Items.Add("5"); SearchRadius.Items.Add("10"); SearchRadius.Items.Add("20"); };
            SearchRadius.SelectedIndex = GetSearchIndex();
            if (SearchNumber.Items.Count == 0) { SearchNumber.Items.Add("10"); SearchNumber.Items.Add("20"); SearchNumber.Items.Add("30"); SearchNumber.Items.Add("50"); };
            SearchNumber.SelectedIndex = GetNumberIndex();

        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
        }


        private void AppBarOK_Click(object sender, EventArgs e)
        {

            if (SearchRadius.SelectedIndex == 0) { App.NearbySearchRadius = 0.015; }
            else if (SearchRadius.SelectedIndex == 1) { App.NearbySearchRadius = 0.04; }
            else if (SearchRadius.SelectedIndex == 2) { App.NearbySearchRadius = 0.1; }
            else { App.NearbySearchRadius = 0.2; };

            if (SearchNumber.SelectedIndex == 0) { App.NearbySearchResults = 10; }
            else if (SearchNumber.SelectedIndex == 1) { App.NearbySearchResults = 20; }
            else if (SearchNumber.SelectedIndex == 2) { App.NearbySearchResults = 30; }
            else { App.NearbySearchResults = 50; };

            App.IsSearchOptionChanged = true;

            this.NavigationService.GoBack();
        }

        protected int GetSearchIndex()
        {
            if (App.NearbySearchRadius <= 0.02) { return 0; }
            else if (App.NearbySearchRadius <= 0.05) { return 1; }
            else if (App.NearbySearchRadius <= 0.1) { return 2; }
            else { return 3; };

        }

        protected int GetNumberIndex()
        {
            if (App.NearbySearchResults <= 10) { return 0; }
            else if (App.NearbySearchResults <= 20) { return 1; }
            else if (App.NearbySearchResults <= 30) { return 2; }
            else { return 3; };
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            App.IsSearchOptionChanged = false;
            e.Cancel = true;

            this.NavigationService.GoBack();
        }

    }
}
