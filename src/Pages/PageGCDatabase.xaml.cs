/*
 * Shows how many cached geocache pictures exist and how much space they take, and lets the user
 * delete either all of them or only those older than a fixed number of days. CalcStatistics
 * reloads the file statistics from App.GCImageFileManager, totals their sizes, and collects the
 * old files into dic_older30. Both delete buttons ask for confirmation, delete through the
 * manager, and then call CalcStatistics again so the figures and the old-file set match what is
 * left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Net.NetworkInformation;
using MyTrax.Model.WayPoint;
using MyTrax.Model.GCLiveAPI;
using MyTrax;
using MyTrax.GCLiveV6;
using MyTrax.Model;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;
using MyTrax.Model.GPX;
using System.Device.Location;
using Microsoft.Phone.Shell;

namespace MyTrax.Pages
{
    public partial class PageGCDatabase : PhoneApplicationPage
    {
        private bool isFirst = true;
        /// <summary>
        /// Rebuilt by each CalcStatistics run; the 30-day delete button deletes exactly this set.
        /// </summary>
        private Dictionary<string, FileStatistic> dic_older30 = new Dictionary<string, FileStatistic>();
        /// <summary>
        /// Age threshold in days, compared against OLE Automation date differences, which count in
        /// days.
        /// </summary>
        private int older_limit = 30;

        public PageGCDatabase()
        {
            InitializeComponent();
            App.AppBarRenameLabels(base.ApplicationBar);
        }

        #region Event und Buttons

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires again whenever the user comes back to the page, so the statistics are
            // only computed on the first load; the delete handlers recompute them on their own.
            if (isFirst)
            {
                CalcStatistics();
                isFirst = false;
            }

        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void PhoneApplicationPage_BackKeyPress_1(object sender, System.ComponentModel.CancelEventArgs e)
        {


        }
        #endregion


        private void CalcStatistics()
        {

            PerformanceProgressBar.IsIndeterminate = true;
            App.GCImageFileManager.LoadFileStatistics();
            PerformanceProgressBar.IsIndeterminate = false;

            long sum = 0;
            long sum30 = 0;
            // Cleared before refilling so that a second run does not add keys left over from the
            // previous run.
            dic_older30.Clear();
            foreach (FileStatistic fs in App.GCImageFileManager.FileStatistics.Values)
            {
                sum += fs.FileSizeBytes;

                // älter als 30 Tage
                DateTime now = DateTime.Now;
                // The difference of OA dates is in days, including fractions: a file created 30.5
                // days ago gives 30.5 > 30 and counts as old, while one created exactly 30 days
                // ago does not.
                if (now.ToOADate() - fs.CreationTimestamp.ToOADate() > older_limit)
                {
                    sum30 += fs.FileSizeBytes;
                    dic_older30.Add(fs.Key, fs);
                }
            }
            // Bytes are converted to megabytes with one decimal, e.g. 5,242,880 bytes shows as
            // "5.0MB".
            txtPicturesCountOlder30.Text = String.Format("{0} ({1:0.0}MB)", dic_older30.Count, sum30 / 1024.0 / 1024.0);
            txtPicturesCountOverall.Text = String.Format("{0} ({1:0.0}MB)", App.GCImageFileManager.FileStatistics.Count, sum / 1024.0 / 1024.0);


        }

        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }



        private void btnDelOverall_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(AppResources.String_Question_Delete_all_pictures, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                PerformanceProgressBar.IsIndeterminate = true;
                App.GCImageFileManager.DeleteFiles(App.GCImageFileManager.FileStatistics);
                PerformanceProgressBar.IsIndeterminate = false;

                CalcStatistics();
            }
        }

        private void btnDel30_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(String.Format(AppResources.String_Question_Delete_pictures_of_last_days, older_limit), AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                PerformanceProgressBar.IsIndeterminate = true;
                // Deletes the set collected by the last CalcStatistics call, not a fresh scan.
                App.GCImageFileManager.DeleteFiles(dic_older30);
                PerformanceProgressBar.IsIndeterminate = false;

                CalcStatistics();
            }
        }
    }
}
