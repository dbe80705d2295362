/*
 * Offers three map import sources as tappable panels: the Dropbox and SkyDrive pages opened with
 * MapMode=true, or a web page in the phone's browser. Each tap highlights its panel, sets the
 * app-wide IsSelectImportPageNavigated flag and leaves the page. Loaded clears the flag and resets
 * every panel to the normal background, so a highlight does not persist after coming back.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System;
using System.Windows.Media;
using System.Windows.Controls;

namespace MyTrax.Pages
{
    public partial class PageSelectImportMap : PhoneApplicationPage
    {
        public PageSelectImportMap()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.IsSelectImportPageNavigated)
            {
                App.IsSelectImportPageNavigated = false;
            
            }

            this.PanelURL.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundColor);
            this.PanelDropbox.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundColor);
            this.PanelSkydrive.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundColor);
        }

        private void PanelDropbox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this.PanelDropbox.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundActiveColor);
            System.Threading.Thread.Sleep(100);
            App.IsSelectImportPageNavigated = true;
            this.NavigationService.Navigate(new Uri("/Pages/PageDropbox2.xaml?MapMode=true", UriKind.Relative));            
        }

        private void PanelSkydrive_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this.PanelSkydrive.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundActiveColor);
            System.Threading.Thread.Sleep(100);
            App.IsSelectImportPageNavigated = true;
            this.NavigationService.Navigate(new Uri("/Pages/PageSkyDrive.xaml?MapMode=true", UriKind.Relative));     
        }             

        private void PanelURL_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this.PanelURL.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundActiveColor);
            System.Threading.Thread.Sleep(100);

            App.IsSelectImportPageNavigated = true;

            // Unlike the other two panels, this one launches the external browser instead of an
            // app page, so the app moves to the background.
            Microsoft.Phone.Tasks.WebBrowserTask web = new Microsoft.Phone.Tasks.WebBrowserTask();
            // The query carries the current time as an OLE Automation date, so each tap requests a
            // different address.
            web.Uri = new Uri("http://maps.example/maps.htm?random=" + DateTime.Now.ToOADate().ToString(), UriKind.Absolute);
            web.Show();                              
        }
    }
}
