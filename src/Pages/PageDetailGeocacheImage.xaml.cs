/*
 * Shows the image chosen in the gallery: on load it binds the title to App.CurrentImageData and
 * opens that image's Url in a web browser control.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;

namespace MyTrax.Pages
{
    public partial class PageDetailGeocacheImage : PhoneApplicationPage
    {
        public PageDetailGeocacheImage()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            PageTitle.DataContext = App.CurrentImageData;
            WebBrowser.Navigate(new Uri(App.CurrentImageData.Url));
        }
    }
}
