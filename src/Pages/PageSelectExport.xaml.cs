/*
 * Shows export targets as tappable panels, and each tap sends the user to an upload page. A tap
 * shows the panel's active color, sets App.IsSelectImportPageNavigated, clears
 * App.UploadSuccessful and navigates to the Dropbox or SkyDrive page with UploadMode=true. On load
 * the flag is cleared and both panels get their normal color again, so returning here undoes the
 * highlight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Threading;
using Microsoft.Phone.Tasks;

namespace MyTrax.Pages
{
    public partial class PageSelectExport : PhoneApplicationPage
    {
        // Konstruktor
        public PageSelectExport()
        {
            InitializeComponent();
        }

        #region Events

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears the shared flag that the tap handlers set just before they navigate away.
            if (App.IsSelectImportPageNavigated)
            {
                App.IsSelectImportPageNavigated = false;
            }

            PanelDropbox.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundColor);
            PanelSkydrive.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundColor);
        }

        private void PanelDropbox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            PanelDropbox.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundActiveColor);
            Thread.Sleep(100);
            App.IsSelectImportPageNavigated = true;

            // Resets the shared success flag before each upload page opens, so an earlier upload's
            // result does not carry over.
            App.UploadSuccessful = false;
            NavigationService.Navigate(new Uri("/Pages/PageDropbox2.xaml?UploadMode=true", UriKind.Relative));
        }

        private void PanelSkydrive_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            PanelSkydrive.Background = new SolidColorBrush(ColorSettings.ListItemBackgroundActiveColor);
            Thread.Sleep(100);
            App.IsSelectImportPageNavigated = true;

            App.UploadSuccessful = false;
            NavigationService.Navigate(new Uri("/Pages/PageSkyDrive.xaml?UploadMode=true", UriKind.Relative));
        }
        #endregion
    }
}
