/*
 * Downloads the vector style files listed by a remote index and shows progress in txtUpdate.
 * Loaded subscribes to FileDone and starts the downloader with StepMode set. Each FileDone updates
 * the text and calls Step, and the last one writes the system file signature and reports success.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using Microsoft.Phone.Controls;

namespace MyTrax.Pages
{
    public partial class PageFileDownloader : PhoneApplicationPage
    {
        protected string PreviousText = string.Empty;

        public PageFileDownloader()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.VFileDownloader.FileDone += VFileDownloader_FileDone;
            UpdateVectorFiles();
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.VFileDownloader.FileDone -= VFileDownloader_FileDone;
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        protected void UpdateVectorFiles()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                PreviousText = "Updating vector style files...";
                txtUpdate.Text = PreviousText;
                // The handler below calls Step after every finished file.
                App.VFileDownloader.StepMode = true;
                App.VFileDownloader.Start("http://www.trackstats.example/vfiles/vfiles.xml", "vfiles.xml", string.Empty, "vfiles");
            }
            else
            {
                // Offline, nothing is started and FileDone never fires.
                txtUpdate.Text = "No internet. Stop.";
            }
        }

        private void VFileDownloader_FileDone(object sender, Model.FileDownloaderEventArgs e)
        {
            // Remaining files are NumberOfFiles minus DoneIndex: with 5 files and a DoneIndex of
            // 3, the text reads files 2 of 5.
            txtUpdate.Text = string.Format("{0}\nfiles {1} of {2}", PreviousText, e.NumberOfFiles - e.DoneIndex, e.NumberOfFiles);
            // A DoneIndex of 1 or less counts as finished: the text ends in ready., the signature
            // is written and a success box is shown. Step is still called afterwards.
            if (e.DoneIndex <= 1)
            {
                txtUpdate.Text = PreviousText + "\nready.";
                App.WriteSystemFilesSignature();
                MessageBox.Show(AppResources.String_Success);
            }
            App.VFileDownloader.Step();
        }
    }
}
