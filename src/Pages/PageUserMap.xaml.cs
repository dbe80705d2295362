/*
 * Adds or edits a user map source, made of a name and a tile URL pattern, kept in
 * App.MapSourcesUser and saved to user_maps.xml. Loaded fills the fields from the map named by
 * MapCode only while mSource is unset, so later loads keep any edits. AppBar_OK creates a new
 * MapSourceOSM when no map was loaded, copies the fields in, saves and goes back.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using MyTrax.Model.MapPresentation;

namespace MyTrax.Pages
{
    public partial class PageUserMap : PhoneApplicationPage
    {
        protected MapSource mSource = null;

        public PageUserMap()
        {
            InitializeComponent();
            App.AppBarRenameLabels(ApplicationBar);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // MapCode names the user map to edit; without it a new one is added.
            if (mSource == null && NavigationContext.QueryString.ContainsKey("MapCode"))
            {
                mSource = App.MapSourcesUser[NavigationContext.QueryString["MapCode"]];
                txtName.Text = mSource.Name;
                txtUrl.Text = mSource.UrlPattern;
            }
        }

        private void AppBar_OK(object sender, EventArgs e)
        {
            if (mSource == null)
            {
                // User map codes start with "USER", which is how ApplyMapSource finds them here.
                mSource = new MapSourceOSM();
                // The key is built from "USER" and is unique within the list. It also serves as
                // the map's folder name.
                mSource.Key = App.MapSourcesUser.GetUniqueKey("USER");
                mSource.Folder = mSource.Key;
                mSource.Copyright = string.Empty;
                App.MapSourcesUser.Add(mSource);
            }
            mSource.Name = txtName.Text;
            mSource.SpecialName = txtName.Text;
            mSource.UrlPattern = txtUrl.Text;
            App.MapSourcesUser.Save("user_maps.xml");
            NavigationService.GoBack();
        }
    }
}
