/*
 * Edits the log text settings. Loaded copies the default, append and visited texts and the
 * trackables flag from the app's shared log settings into the controls, and OK writes all four
 * back, saves them and goes back; leaving the page any other way writes nothing.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;

namespace MyTrax.Pages
{
    public partial class PageLogSettings : PhoneApplicationPage
    {
        public PageLogSettings()
        {
            InitializeComponent();

            App.AppBarRenameLabels(this.ApplicationBar);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtComment.Text = App.LogSettings.DefaultLogText;
            this.txtAppend.Text = App.LogSettings.AppendLogText;
            this.txtVisited.Text = App.LogSettings.VisitedLogText;
            this.chkFieldNote.IsChecked = App.LogSettings.AutoLogTrackablesAsVisited;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {

        }


        private void AppBarOK_Click(object sender, EventArgs e)
        {
            App.LogSettings.DefaultLogText = this.txtComment.Text;
            App.LogSettings.AppendLogText = this.txtAppend.Text;
            App.LogSettings.VisitedLogText = this.txtVisited.Text;
            App.LogSettings.AutoLogTrackablesAsVisited = this.chkFieldNote.IsChecked.Value;
            App.LogSettings.Save();
            NavigationService.GoBack();
        }
        
    }
}
