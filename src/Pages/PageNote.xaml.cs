/*
 * Lets the user create a note or edit the current one through a title box and a comment box. When
 * the page is opened with an EditCurrent query key and App.Notes has a current note, that note's
 * fields are filled in on load and overwritten on OK. Otherwise OK adds a new note unless its
 * title is already taken. Both paths save the notes and then navigate back.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using MyTrax.Model;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using Microsoft.Devices;
using Coding4Fun.Phone.Controls;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;
using MyTrax.ViewModel;
using Windows.Devices.Geolocation;
using Microsoft.Phone.Maps;
using System.Device.Location;
#pragma warning disable 1591

namespace MyTrax.Pages
{
    public partial class PageNote : PhoneApplicationPage
    {
        public PageNote()
        {
            InitializeComponent();   
        }
        void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Both conditions must hold; if either fails, the boxes stay empty and OK creates a
            // new note instead.
            if (NavigationContext.QueryString.ContainsKey("EditCurrent") && App.Notes.Current != null)
            {
                txtTitle.Text = App.Notes.Current.Key;
                txtComment.Text = App.Notes.Current.Text;
            }
        }



        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
         
        }



        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The default back action is cancelled and replaced by an explicit GoBack, so pressing
            // back leaves without saving.
            e.Cancel = true;
            NavigationService.GoBack();
        }

        private void AppBar_OK(object sender, EventArgs e)
        {
            if (NavigationContext.QueryString.ContainsKey("EditCurrent") && App.Notes.Current != null)
            {
                App.Notes.Current.Key = txtTitle.Text;
                App.Notes.Current.Text = txtComment.Text;
                App.Notes.SortByDate();
                App.Notes.Save();
            }
            else
            {
                

                // A non-null indexer result for this title means a note with that title exists, so
                // the user is warned and the page stays open with nothing saved.
                if (App.Notes[txtTitle.Text] != null)
                {
                    MessageBox.Show(AppResources.String_Title_already_exist, AppResources.String_Hint, MessageBoxButton.OK);
                    return;
                }
                // The new note is inserted at index 0, putting it first without calling
                // SortByDate.
                Note notes = new Note(txtTitle.Text) { Text = txtComment.Text };                
                ((Collection<Note>)App.Notes).Insert(0, notes);
                App.Notes.Save();
            }
            this.NavigationService.GoBack();
        }
    }

}
#pragma warning restore 1591
