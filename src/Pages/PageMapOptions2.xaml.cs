/*
 * Lets the user view and change the map display options held in App.MapOptions. The constructor
 * copies the stored values into the page controls through SetFromSource. The OK button copies them
 * back through ApplyChanges, saves them and navigates back. Loaded and Unloaded add and remove the
 * DeleteFilesDone handler and switch App.MapManager off and on again. When a changed speed option
 * for the VMAP source leads to a started cache deletion, the return to the previous page waits
 * until that handler runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using MyTrax.Model.MapPresentation;
using MyTrax.ViewModel;

namespace MyTrax.Pages
{
    public partial class PageMapOptions2 : PhoneApplicationPage
    {
        /// <summary>
        /// Pivot index that Loaded selects when the query string holds ShowInfoFields; it overrides
        /// the page restored from LastOptionPage.
        /// </summary>
        protected int mIndexInfo = 2;

        public PageMapOptions2()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it writes to the named controls, and before
            // Loaded, which may change the pivot page again.
            SetFromSource();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the presence of these query keys is tested; their values are ignored.
            if (!NavigationContext.QueryString.ContainsKey("ForHereMap"))
                HereOptions.Visibility = Visibility.Collapsed;
            if (NavigationContext.QueryString.ContainsKey("ShowInfoFields"))
                Pivot.SelectedIndex = mIndexInfo;

            // The record check box is hidden but still loaded and written back, so its stored
            // value is kept unchanged.
            if (!App.IsOutdoorVersion)
                chkRecordButton.Visibility = Visibility.Collapsed;

            // loaded progress handler
            App.DownloadedMaps.DeleteFilesDone += DownloadedMaps_DeleteFilesDone;
            // stop updating location to prevent LayoutProcessingException
            App.MapManager.IsActive = false;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // unloaded progress handler
            App.DownloadedMaps.DeleteFilesDone -= DownloadedMaps_DeleteFilesDone;
            // Reverses both steps of Loaded; removing the handler stops a later deletion from
            // reporting to, or navigating from, a page that has been left.
            App.MapManager.IsActive = true;
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {

        }

        /// <summary>
        /// Runs when the deletion started by ApplyChanges finishes; it stops the progress bar,
        /// reports how many tiles were removed and performs the GoBack that ApplyChanges held back.
        /// </summary>
        void DownloadedMaps_DeleteFilesDone(object sender, MyTrax.Model.MapPresentation.DeleteDoneEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            MessageBox.Show(String.Format(AppResources.String_Tiles_Deleted, e.DeletedTilesCount), AppResources.String_Info, MessageBoxButton.OK);
            NavigationService.GoBack();
        }

        private void AppBarButton_OK(object sender, EventArgs e)
        {
            // ApplyChanges returns false only after it has started a tile deletion; the page then
            // stays open until DeleteFilesDone.
            if (ApplyChanges() == true)
                NavigationService.GoBack();
        }

        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the current tab so SetFromSource reopens the same pivot page next time.
            App.MapOptions.LastOptionPage = Pivot.SelectedIndex;
        }

        #region "Info panels"

        private void InfoNumberOfPanels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Calls SetInfo without filling the lists again, so the four boxes are only set back
            // to the stored info types.
            SetInfo();
        }

        #endregion

        protected void SetFromSource()
        {
            Pivot.SelectedIndex = App.MapOptions.LastOptionPage;
            chkNightMode.IsChecked = App.MapOptions.MapNightMode;
            chkLandmarks.IsChecked = App.MapOptions.MapShowLandmarks;
            chkPedestrian.IsChecked = App.MapOptions.MapShowPedestrian;
            PitchSlider.Value = App.MapOptions.MapPitch;
            lblPitch.Text = App.MapOptions.MapPitch.ToString();
            chkShowCompass.IsChecked = App.MapOptions.CenterCompass;
            chkShowViewAngle.IsChecked = App.MapOptions.ShowViewAngle;
            chkShowNorthArrow.IsChecked = App.MapOptions.NorthArrow;
            // At most one rotation button ends up checked; an alignment other than these three
            // leaves all of them clear.
            radMapRotationObserver.IsChecked = (App.MapOptions.MapAlignment == MapAlignment.ObserverDirection);
            radMapRotationCompass.IsChecked = (App.MapOptions.MapAlignment == MapAlignment.Compass);
            radMapRotationNorth.IsChecked = (App.MapOptions.MapAlignment == MapAlignment.AlwaysNorth);
            chkZoomManual.IsChecked = App.MapOptions.ZoomButtons;
            chkShowLegend.IsChecked = App.MapOptions.ShowLegend;
            chkShowCrosshairs.IsChecked = App.MapOptions.ShowCrossHairs;
            chkShowSystemTray.IsChecked = App.MapOptions.ShowSystemTray;
            chkShowQuickInfo.IsChecked = App.MapOptions.ShowQuickInfo;
            chkAutoHideButtons.IsChecked = App.MapOptions.AutoHideButtons;
            chkRecordButton.IsChecked = App.MapOptions.RecordButtonInMapAlways;
            chkKeepOffline.IsChecked = App.MapOptions.MapOfflineOnly;
            radGestureAdd.IsChecked = App.MapOptions.AddWaypointOnTap;
            radGestureRefresh.IsChecked = App.MapOptions.RefreshOnlineServicesOnTap;
            radGestureNone.IsChecked = !(radGestureAdd.IsChecked == true || radGestureRefresh.IsChecked == true);

            // Info options
            chkInfopanelInfo1.IsChecked = App.MapOptions.ShowInfopanel1;
            // The check box holds the inverse of AutoHideInfoPanel, and ApplyChanges inverts it
            // back.
            chkInfopanelInfo1always.IsChecked = !(App.MapOptions.AutoHideInfoPanel);
            chkInfopanelInfo2.IsChecked = App.MapOptions.ShowInfopanel2;
            chkInfopanelCoords.IsChecked = App.MapOptions.EnableInfoCoord;
            chkInfopanelEmpty.IsChecked = App.MapOptions.EnableInfoEmpty;

            // Vector options
            if (App.MapOptions.ReductionStyleFile.Equals("rule_reduction1.xml"))
                SpeedOptimization.SelectedIndex = 1;
            else if (App.MapOptions.ReductionStyleFile.Equals("rule_reduction2.xml"))
                SpeedOptimization.SelectedIndex = 2;
            else if (App.MapOptions.ReductionStyleFile.Equals("rule_reduction3.xml"))
                SpeedOptimization.SelectedIndex = 3;
            else
                SpeedOptimization.SelectedIndex = 0;
            // The speed options above map the three reduction file names to indexes 1 to 3 and any
            // other name to 0, matching the styles array in ApplyChanges. Tile sizes above 256
            // check the box; ApplyChanges writes back only 512 or 256.
            chk512.IsChecked = (App.MapOptions.VectorTileSize > 256);

            SetInfo(true);
        }

        /// <summary>
        /// With init_lists, the four boxes are cleared and filled with the keys of MapInfoTypeList
        /// in enumeration order. Each box then selects the position i whose value equals its stored
        /// InfoType. Because i is positional, the dictionary must enumerate in the same order on
        /// every call. If no value matches, the box keeps its previous selection. If several values
        /// match, the last match wins.
        /// </summary>
        protected void SetInfo(bool init_lists = false)
        {
            Dictionary<string, MapInfoType> l;

            l = App.MapOptions.MapInfoTypeList();

            if (init_lists)
            { // first call.
                Info1.Items.Clear();
                Info2.Items.Clear();
                Info3.Items.Clear();
                Info4.Items.Clear();
                foreach (KeyValuePair<string, MapInfoType> entry in l)
                {
                    Info1.Items.Add(entry.Key);
                    Info2.Items.Add(entry.Key);
                    Info3.Items.Add(entry.Key);
                    Info4.Items.Add(entry.Key);
                }
            }

            // When the list is empty, nothing is selected and the boxes stay empty.
            if (Info1.Items.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, MapInfoType> entry in l)
                {
                    if (entry.Value == App.MapOptions.InfoType1)
                        Info1.SelectedIndex = i;
                    if (entry.Value == App.MapOptions.InfoType2)
                        Info2.SelectedIndex = i;
                    if (entry.Value == App.MapOptions.InfoType3)
                        Info3.SelectedIndex = i;
                    if (entry.Value == App.MapOptions.InfoType4)
                        Info4.SelectedIndex = i;
                    i++;
                }
            }
        }
        /// <summary>
        /// Writes every control back to App.MapOptions, saves the options and returns false only
        /// when a cache deletion was started, so the caller must wait before leaving.
        /// </summary>
        protected bool ApplyChanges()
        {
            bool result = true;
            Dictionary<string, MapInfoType> l;

            // Every check box must hold true or false here; reading .Value on a null IsChecked
            // throws.
            App.MapOptions.CenterCompass = chkShowCompass.IsChecked.Value;
            App.MapOptions.ShowViewAngle = chkShowViewAngle.IsChecked.Value;
            App.MapOptions.NorthArrow = chkShowNorthArrow.IsChecked.Value;
            App.MapOptions.ZoomButtons = chkZoomManual.IsChecked.Value;
            App.MapOptions.ShowLegend = chkShowLegend.IsChecked.Value;
            App.MapOptions.ShowCrossHairs = chkShowCrosshairs.IsChecked.Value;
            App.MapOptions.AddWaypointOnTap = radGestureAdd.IsChecked.Value;
            App.MapOptions.RefreshOnlineServicesOnTap = radGestureRefresh.IsChecked.Value;
            App.MapOptions.ShowSystemTray = chkShowSystemTray.IsChecked.Value;
            App.MapOptions.ShowQuickInfo = chkShowQuickInfo.IsChecked.Value;

            App.MapOptions.MapNightMode = chkNightMode.IsChecked.Value;

            App.MapOptions.MapShowLandmarks = chkLandmarks.IsChecked.Value;
            App.MapOptions.MapShowPedestrian = chkPedestrian.IsChecked.Value;
            // The cast truncates the slider value, e.g. 37.8 becomes 37, which matches the label
            // shown by PitchSlider_ValueChanged.
            App.MapOptions.MapPitch = (int)PitchSlider.Value;

            App.MapOptions.AutoHideButtons = chkAutoHideButtons.IsChecked.Value;
            App.MapOptions.RecordButtonInMapAlways = chkRecordButton.IsChecked.Value;

            App.MapOptions.ShowInfopanel1 = chkInfopanelInfo1.IsChecked.Value;
            App.MapOptions.ShowInfopanel2 = chkInfopanelInfo2.IsChecked.Value;
            App.MapOptions.EnableInfoCoord = chkInfopanelCoords.IsChecked.Value;
            App.MapOptions.EnableInfoEmpty = chkInfopanelEmpty.IsChecked.Value;
            App.MapOptions.AutoHideInfoPanel = !(chkInfopanelInfo1always.IsChecked.Value);

            App.MapOptions.MapOfflineOnly = chkKeepOffline.IsChecked.Value;

            // Only the North choice also resets the current map rotation, so the map is north-up
            // without waiting for the next update.
            if (radMapRotationObserver.IsChecked == true)
                App.MapOptions.MapAlignment = MapAlignment.ObserverDirection;
            if (radMapRotationCompass.IsChecked == true)
                App.MapOptions.MapAlignment = MapAlignment.Compass;
            if (radMapRotationNorth.IsChecked == true)
            {
                App.MapOptions.MapAlignment = MapAlignment.AlwaysNorth;
                App.MapProjection.View.MapRotation = 0; // do it immediately
            }

            // Info options
            l = App.MapOptions.MapInfoTypeList();
            // Each box needs a selected item. A null item used as a dictionary key throws, and so
            // does a key missing from the new list.
            App.MapOptions.InfoType1 = l[(string)Info1.SelectedItem];
            App.MapOptions.InfoType2 = l[(string)Info2.SelectedItem];
            App.MapOptions.InfoType3 = l[(string)Info3.SelectedItem];
            App.MapOptions.InfoType4 = l[(string)Info4.SelectedItem];

            // Vector options
            string[] styles = { "", "rule_reduction1.xml", "rule_reduction2.xml", "rule_reduction3.xml" };
            // Indexes in styles match the mapping in SetFromSource. Only a real change re-applies
            // the VMAP source and offers to delete its cached tiles.
            if (!App.MapOptions.ReductionStyleFile.Equals(styles[SpeedOptimization.SelectedIndex]))
            {
                App.MapOptions.ReductionStyleFile = styles[SpeedOptimization.SelectedIndex];
                if (App.MapOptions.MapCode.Equals("VMAP"))
                {
                    App.ApplyMapSource(App.MapOptions.MapCode, App.MapOptions.MapFile, true, false);
                    if (MessageBox.Show(AppResources.String_Delete_Map_Cache_Changes, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        // When the deletion starts, the progress bar spins and result becomes
                        // false. Cancelling the prompt, or a deletion that does not start, leaves
                        // result true so the page closes at once.
                        if (App.DownloadedMaps.DeleteFilesAsync(App.MapSources, "VMAP", "std", true) == true)
                        {
                            PerformanceProgressBar.IsIndeterminate = true;
                            result = false;
                        }
                    }
                }
            }
            // Set after the style block so that Save also stores the tile size when a deletion is
            // pending.
            App.MapOptions.VectorTileSize = (chk512.IsChecked.Value ? 512 : 256);
            App.MapOptions.Save();

            // The two values are equal only when they disagree in meaning. For example,
            // offline-only true while online access is still allowed turns access off and runs
            // CleanUpAll; unchanged settings skip this block.
            if (App.MapManager.OnlineAccessAllowed == App.MapOptions.MapOfflineOnly)
            {
                App.MapManager.OnlineAccessAllowed = !App.MapOptions.MapOfflineOnly;
                App.MapManager.CleanUpAll();
            }

            return result;
        }

        private void TrackLineType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void PitchSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Shows the same truncated integer that ApplyChanges will store as MapPitch.
            lblPitch.Text = ((int)PitchSlider.Value).ToString();
        }

    }
}
