/*
 * Lets the user choose the map source in two pivot items: offline maps (HERE, imported files, SD
 * card files) and online maps (worldwide, regional, user-defined). The constructor sorts
 * App.MapSources into three groups. The Loaded handler binds the lists, reopens the section that
 * matches App.MapOptions, and starts a 10 ms timer. Tapping a section header records the old and
 * new section and resets mShrinkAnimationProgress to 0, and each timer tick resizes the lists
 * until the new one is open and the old one closed. Picking a list item sets that group's current
 * item, and EnableAppBar reads it to enable the buttons that use, download, describe or delete a
 * map.
 */
namespace MyTrax.Pages
{
  using System.Collections.Generic;
  using System.Device.Location;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using MyTrax.Model.MapPresentation;
  using MyTrax.Model.SDCard;
  using System;
  using Microsoft.Phone.Tasks;
  using Microsoft.Phone.Controls;
  using System.Windows.Threading;
  using System.Windows.Resources;
  using Microsoft.Phone.Shell;
  using Microsoft.Phone.BackgroundTransfer;
  using System.Windows.Shapes;
  using System.IO.IsolatedStorage;
  using System.IO;
  using Coding4Fun.Phone.Controls;
  using Coding4Fun.Phone.Controls.Data;
  using Polenter.Serialization;
  using System.ServiceModel;
  using Microsoft.Devices.Sensors;
  using System.Net.NetworkInformation;
  using MyTrax.Model.Dropbox;
  using DropNet;
  using DropNet.Models;
  using MyTrax.Model.MapFile;
  using MyTrax.Model;
  using Microsoft.Phone.Maps.Toolkit;
  using System.ComponentModel;

  public partial class PageMapManager2: PhoneApplicationPage
  {
    /// <summary>
    /// Open offline section. EnableAppBar, appbar_activate_Click and the Shrink methods all branch
    /// on it, so it must stay in 0..2.
    /// </summary>
    private int mSelectedOffline = 0; // 0=HERE, 1=Import, 2=SDCard
    /// <summary>
    /// Open online section. It feeds the same branches for the online pivot and must stay in 0..2.
    /// </summary>
    private int mSelectedOnline = 0; // 0=World, 1=Regional, 2=User
    
    /// <summary>
    /// Height cap in pixels for an open online list. SDCardListUpdate overwrites it with 440 or 390
    /// depending on the screen resolution.
    /// </summary>
    private int mMaxListBoxHeight = 440 - 50;
    /// <summary>
    /// Height cap for an open offline list. With no SD card it becomes 510 or 460, which is 70 more
    /// than the online cap, while the SD section is hidden.
    /// </summary>
    private int mMaxListBoxHeightOffline = 440 - 50;
    /// <summary>
    /// Pixel height per list row. A list is count × 121 high until that passes the cap, e.g. 3
    /// items give 363 (under 390) but 4 items give 484, so 390 is used.
    /// </summary>
    private int mListBoxItemHeight = 121;

    /// <summary>
    /// Replaced as a whole by SDCardListUpdate with the lister's files. Its Current is the SD file
    /// that appbar_activate_Click applies.
    /// </summary>
    private SDCardList mSDCardList = new SDCardList();
    /// <summary>
    /// Offline section that was open before the last tap, whose list is closing. -1 means none; the
    /// timer tick resets it to -1 when the animation ends.
    /// </summary>
    private int mSelectedOfflinePre = -1; 
    private int mSelectedOnlinePre = -1; 

    // Sorted MapSources
    private MapSources mWorldMaps = new MapSources(); 
    /// <summary>
    /// Sources whose Regional value is not "WORLD" and whose key does not start with "HERE".
    /// </summary>
    private MapSources mRegionalMaps = new MapSources();
    /// <summary>
    /// Sources whose key starts with "HERE", matched case-insensitively.
    /// </summary>
    private MapSources mHEREMaps = new MapSources();

    /// <summary>
    /// Runs while the page is shown. Its Tick handler does work only while mShrinkAnimationProgress
    /// is below 1.
    /// </summary>
    protected DispatcherTimer mUpdateTimer = new DispatcherTimer();
    /// <summary>
    /// Animation fraction from 0 to 1. At 1 no animation runs and the Shrink methods draw the final
    /// layout.
    /// </summary>
    protected double mShrinkAnimationProgress = 1;
    /// <summary>
    /// Pivot whose sections the timer animates: 0 redraws the offline sections, any other value the
    /// online ones.
    /// </summary>
    protected int mShrinkAnimationPivot;

    /// <summary>
    /// Loaded runs again after returning from pages opened here. The selection restore in Loaded
    /// must happen only on the first run so the user's choice is kept.
    /// </summary>
    protected bool mFirstStart = true;
    /// <summary>
    /// Makes the RemovePage back-entry removal run once. appbar_activate_Click also reads it to
    /// remove a further back entry before opening the map page.
    /// </summary>
    protected bool mRemovePageDone;

    /// <summary>
    /// Pivot index of the offline item. appbar_download_Click compares the online index with a
    /// literal 1 instead of this pair.
    /// </summary>
    protected int mPivotIndexOffline;
    protected int mPivotIndexOnline = 1;

    /// <summary>
    /// Builds the three source groups once per page instance from the shared App.MapSources.
    /// </summary>
    public PageMapManager2()
    {
      InitializeComponent();
      App.AppBarRenameLabels(ApplicationBar);

      mWorldMaps.Clear();
      mRegionalMaps.Clear();
      mHEREMaps.Clear();

      // Sort MapSources to three groups
      foreach (MapSource source in App.MapSources)
      {
        // The key prefix is checked first, so a HERE source never lands in the world or regional
        // group. Anything else whose Regional value is not "WORLD" goes to the regional group.
        if (source.Key.ToUpper().StartsWith("HERE"))
        {
          mHEREMaps.Add(source);
        }
        else
          if (source.Regional.ToUpper().Equals("WORLD"))
        {
          mWorldMaps.Add(source);
        }
        else
        {
          mRegionalMaps.Add(source);
        }

        // Ensure that none is selected
        source.IsSelected = false;
      }

      // With no current source in any group, EnableAppBar keeps the online Use buttons disabled
      // until the user picks an item. App.MapSourcesUser is shared with the rest of the app, so
      // its selection is reset as well.
      mHEREMaps.CurrentSource = null;
      mWorldMaps.CurrentSource = null;
      mRegionalMaps.CurrentSource = null;
      App.MapSourcesUser.CurrentSource = null;
    }


    /// <summary>
    /// Runs on every navigation to this page, including returns from the info, user-map and
    /// download pages.
    /// </summary>
    private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
    {
      // Allow this page to be removed from backstack if we come from map page due to online error
      if (NavigationContext.QueryString.ContainsKey("RemovePage") && !mRemovePageDone)
      {
        // Removes the page below this one from the back stack, once per page instance.
        NavigationService.RemoveBackEntry();
        mRemovePageDone = true;
      }

      // These subscriptions are removed in the Unloaded handler. Pairing them keeps one
      // subscription each across repeated Load/Unload cycles.
      App.SDCardLister.ListUpdated += SDCardLister_ListUpdated;
      App.ImportedMaps.DeleteDone += ImportedMaps_DeleteDone;
      mUpdateTimer.Tick += mUpdateTimer_Tick;

      // Update displayed folder names and language depended list items
      App.DownloadedMaps.SetTileSourceInfos(App.MapSources);
      // User-defined sources get their tile source infos refreshed the same way as the built-in
      // ones.
      App.DownloadedMaps.SetTileSourceInfos(App.MapSourcesUser);

      App.ImportedMaps.SetTileSourceInfos(App.MapSources);

      ImportedListBox.DataContext = App.ImportedMaps;

      // Must run before ShrinkOffline below, because it fills mSDCardList and sets the height caps
      // that the Shrink methods use.
      SDCardListUpdate();

      HereListBox.DataContext = mHEREMaps;
      WorldListBox.DataContext = mWorldMaps;
      RegionalListBox.DataContext = mRegionalMaps;
      UserListBox.DataContext = App.MapSourcesUser;

      // Animated shrinking
      mUpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
      // The timer starts here but only animates after a header tap sets the progress below 1.
      mUpdateTimer.Start();

      ShowCounts();

      // Restore status if we come back from overlay pages
      if (mFirstStart)
      {
        // Progress 1 with no previous section makes the Shrink calls below draw the finished
        // layout at once, without animating.
        mShrinkAnimationProgress = 1;
        mSelectedOfflinePre = -1;
        mSelectedOnlinePre = -1;

        // Go first to right pivot item
        int rightPivotIndex = 0;
        // Restores the section from the active map code. For example, MapCode "VMAP" with MapFile
        // "SD:a.vmap" opens pivot 0 at the SD section, while "GEMF" with a plain file name opens
        // the Import section.
        if (App.MapOptions.MapCode.ToUpper().Equals("GEMF") ||
          App.MapOptions.MapCode.ToUpper().Equals("VMAP") ||
          App.MapOptions.MapCode.ToUpper().Equals("MAP"))
        {
          rightPivotIndex = 0;

          if (App.MapOptions.MapFile.StartsWith("SD:"))
          {
            mSelectedOffline = 2;
          }
          else
          {
            mSelectedOffline = 1;
          }
        }
        else
          if (App.MapOptions.MapCode.ToUpper().StartsWith("HERE"))
        {
          rightPivotIndex = 0;
          mSelectedOffline = 0;
        }
        else
        {
          rightPivotIndex = 1;
          if (App.MapOptions.MapCode.ToUpper().StartsWith("USER"))
          {
            mSelectedOnline = 2;
          }
          else
          {
            mSelectedOnline = 0;
            // Only the regional group is searched. A code that is not found there, such as a world
            // source, falls back to the Worldwide section 0.
            foreach (MapSource source in mRegionalMaps)
            {
              if (source.Key.ToUpper().Equals(App.MapOptions.MapCode.ToUpper()))
              {
                mSelectedOnline = 1;
                break;
              }
            }
          }
        }

        // Shows the pivot that holds the active map's section.
        Pivot.SelectedIndex = rightPivotIndex;

        // Both pivots are drawn so that the pivot not shown already has its lists sized when the
        // user swipes to it.
        ShrinkOffline();
        ShrinkOnline();

        // List SD Card Contents
        if (App.SDCardLister.SDCardAvailable)
        {
          // Starts listing from the lister's root path. SDCardLister_ListUpdated reloads
          // mSDCardList when the lister raises ListUpdated.
          App.SDCardLister.List(App.SDCardLister.Path, "");
        }
      }

      // Later Loaded runs skip the restore block and keep the sections the user opened.
      mFirstStart = false;
    }

    /// <summary>
    /// Detaches the handlers added in Loaded. The timer itself keeps running but does nothing
    /// without its Tick handler.
    /// </summary>
    private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
    {
      App.ImportedMaps.DeleteDone -= ImportedMaps_DeleteDone;
      mUpdateTimer.Tick -= mUpdateTimer_Tick;
      App.SDCardLister.ListUpdated -= SDCardLister_ListUpdated;
    }

    /// <summary>
    /// Cancels the default back handling and calls GoBack through the NavigationService instead.
    /// </summary>
    private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
    {
      e.Cancel = true;
      NavigationService.GoBack();
    }

    /// <summary>
    /// Map Use Button
    /// </summary>
    private void appbar_activate_Click(object sender, EventArgs e)
    {
      // Picks the source from the open pivot and section. If that section has no current item,
      // nothing is applied, but the page still navigates to the map page below.
      if (Pivot.SelectedIndex == mPivotIndexOffline)  // Offline
      {
        if (mSelectedOffline == 0)  // HERE
        {
          if (mHEREMaps.CurrentSource != null)
          {
            App.ApplyMapSource(mHEREMaps.CurrentSource.Key, string.Empty, false, true);
          }
        }
        else
          if (mSelectedOffline == 1)  // Import
        {
          if (App.ImportedMaps.Current != null)
          {
            // Imported VMAP maps need up-to-date system files. OK opens the downloader and Cancel
            // stays here; in both cases the map is not applied. This comparison is case-sensitive,
            // unlike the other map code checks.
            if (App.ImportedMaps.Current.MapCode.Equals("VMAP") &&
              App.SystemFilesNeedUpdate())
            {
              if (MessageBox.Show(AppResources.String_SystemFilesUpdateNeeded,
                AppResources.String_Info, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
              {
                NavigationService.Navigate(new Uri("/Pages/PageFileDownloader.xaml", UriKind.Relative));
                return;
              }
              else
              {
                return;
              }
            }
            else
            {
              // The imported map is applied by its map code and collector name.
              App.ApplyMapSource(App.ImportedMaps.Current.MapCode, App.ImportedMaps.Current.Name, true, true);
            }
          }
        }
        else
          if (mSelectedOffline == 2)  // SD Card
        {
          if (mSDCardList.Current != null)
          {
            // The file type comes from the extension, ignoring case, and ".MAP" files are applied
            // with the "VMAP" code. The "SD:" prefix is what Loaded later uses to reopen the SD
            // section. Other extensions apply nothing.
            if (mSDCardList.Current.FileName.ToUpper().EndsWith(".GEMF"))
            {
              App.ApplyMapSource("GEMF", "SD:" + mSDCardList.Current.FileName, true, true);
            }
            else
              if (mSDCardList.Current.FileName.ToUpper().EndsWith(".VMAP"))
            {
              App.ApplyMapSource("VMAP", "SD:" + mSDCardList.Current.FileName, true, true);
            }
            else
              if (mSDCardList.Current.FileName.ToUpper().EndsWith(".MAP"))
            {
              App.ApplyMapSource("VMAP", "SD:" + mSDCardList.Current.FileName, true, true);
            }
          }
        }
      }
      else  // Online
      {
        // Online sections pass only the source key, with an empty file name.
        if (mSelectedOnline == 0)  // Worldwide
        {
          if (mWorldMaps.CurrentSource != null)
          {
            App.ApplyMapSource(mWorldMaps.CurrentSource.Key, string.Empty, false, true);
          }
        }
        else
          if (mSelectedOnline == 1)   //  Regional
        {
          if (mRegionalMaps.CurrentSource != null)
          {
            App.ApplyMapSource(mRegionalMaps.CurrentSource.Key, string.Empty, false, true);
          }
        }
        else
          if (mSelectedOnline == 2)   // User
        {
          if (App.MapSourcesUser.CurrentSource != null)
          {
            App.ApplyMapSource(App.MapSourcesUser.CurrentSource.Key, string.Empty, false, true);
          }
        }
      }

      // Remove page from stack
      if (mRemovePageDone)
      {
        // Only when the page was opened with RemovePage is one more back entry removed here and
        // App.IsComeFromMap cleared.
        NavigationService.RemoveBackEntry();
        App.IsComeFromMap = false;
      }

      // Remove this page afterwards
      App.RemoveBackStackEntry = true;

      // App.RemoveBackStackEntry is set just before this navigation.
      App.NavigateToMapPage(NavigationService);
    }

    /// <summary>
    /// Download and Import Map
    /// </summary>
    private void appbar_download_Click(object sender, EventArgs e)
    {
      // Returns silently when there is no network; EnableAppBar normally disables the online
      // button in that case already.
      if (!NetworkInterface.GetIsNetworkAvailable())
      {
        return;
      }

      // Show page to select import map file to download
      if (Pivot.SelectedIndex == mPivotIndexOffline)
      {
        // On the offline pivot this button opens the page for choosing a map file to import,
        // regardless of the open section.
        NavigationService.Navigate(new Uri("/Pages/PageSelectImportMap.xaml", UriKind.Relative));
        return;
      }

      // The literal 1 matches the initial value of mPivotIndexOnline.
      if (Pivot.SelectedIndex == 1)   // Start download of map files
      {
        // If mSelectedOnline is outside 0..2, source stays null.
        MapSource source = null;
        if (mSelectedOnline == 0)
        {
          source = mWorldMaps.CurrentSource;
        }
        else
          if (mSelectedOnline == 1)
        {
          source = mRegionalMaps.CurrentSource;
        }
        else
          if (mSelectedOnline == 2)
        {
          source = App.MapSourcesUser.CurrentSource;
        }

        // EnableAppBar enables this button on the online pivot only when the section's
        // CurrentSource is non-null, and this dereference relies on that.
        if (!source.IsDownloadable)
        {
          MessageBox.Show(AppResources.String_Map_No_Download, AppResources.String_Info, MessageBoxButton.OK);
          return;
        }

        // Check for trial version restrictions
        if (App.IsTrialMode && App.DownloadedMaps.Count >= 1)
        {
          // In trial mode, at most one downloaded map is allowed before further downloads are
          // refused.
          MessageBox.Show(AppResources.String_Trial_Download_Limit, AppResources.String_Trial_Mode, MessageBoxButton.OK);
          return;
        }

        // Unlike appbar_activate_Click, the last argument is false here. The map page is then
        // opened with both download flags set.
        App.ApplyMapSource(source.Key, string.Empty, false, false);
        App.IsMapDownloadMode = true;
        App.IsReturnAfterDownloadCancel = true;
        App.NavigateToMapPage(NavigationService);
      }
    }

    /// <summary>
    /// Map Information
    /// </summary>
    private void appbar_info_Click(object sender, EventArgs e)
    {
      // Info Import maps
      if (Pivot.SelectedIndex == mPivotIndexOffline && mSelectedOffline == 1 && App.ImportedMaps.Current != null)
      {
        // A new MapFileInfo is stored in App.MapFileInfo, filled by Analyse, and then shown. The
        // HERE and SD sections have no info action.
        App.MapFileInfo = new MapFileInfo();
        App.MapFileInfo.Analyse(App.ImportedMaps.Current.MapCode, App.ImportedMaps.Current.Name, false);
        App.MapFileInfo.ShowInfoPage(NavigationService);
      }

      // Info Online maps
      if (Pivot.SelectedIndex == mPivotIndexOnline)
      {
        // Online info reads the list's SelectedItem rather than the group's CurrentSource.
        if (mSelectedOnline == 0)
        {
          NavigationService.Navigate(new Uri("/Pages/PageMapInfo2.xaml?MapCode=" +
            (WorldListBox.SelectedItem as MapSource).Key, UriKind.Relative));
          return;
        }
        else
          if (mSelectedOnline == 1)
        {
          NavigationService.Navigate(new Uri("/Pages/PageMapInfo2.xaml?MapCode=" +
            (RegionalListBox.SelectedItem as MapSource).Key, UriKind.Relative));
          return;
        }
        else
          if (mSelectedOnline == 2)
        {
          // User maps open the edit page with their key. ButtonAddUser_Click opens the same page
          // without a MapCode.
          NavigationService.Navigate(new Uri("/Pages/PageUserMap.xaml?MapCode=" +
            (UserListBox.SelectedItem as MapSource).Key, UriKind.Relative));
        }
      }
    }

    /// <summary>
    /// Import Map Delete
    /// </summary>
    private void appbar_delete_Click(object sender, EventArgs e)
    {
      // Only imported maps can be deleted; in other sections only the counts are refreshed.
      if (Pivot.SelectedIndex == mPivotIndexOffline && mSelectedOffline == 1 && App.ImportedMaps.Current != null)
      {
        if (MessageBox.Show(AppResources.String_Delete_Map_File,
          AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
        {
          return;
        }

        // Delete of map process runs in a task
        MapTileCollector mapToDelete = App.ImportedMaps.Current;
        // Current is cleared before the deletion starts, so EnableAppBar disables the Use button
        // and the item cannot be applied while it is being removed.
        App.ImportedMaps.Current = null;
        // When DeleteAsync returns true, the progress bar stays indeterminate until
        // ImportedMaps_DeleteDone stops it.
        if (App.ImportedMaps.DeleteAsync(App.MapSources, mapToDelete))
        {
          PerformanceProgressBar.IsIndeterminate = true;
          EnableAppBar();
        }
      }

      // Runs whether or not anything was deleted; it shows the count at this point, before the
      // asynchronous delete has finished.
      ShowCounts();
    }

    /// <summary>
    /// Sets the enabled state of the first three app bar buttons for the open pivot and section. In
    /// the HERE section the first button is enabled even with no current source, and in the Import
    /// section the second and third buttons are always enabled.
    /// </summary>
    private void EnableAppBar()
    {
      if (Pivot.SelectedIndex == mPivotIndexOffline)  // Offline
      {
        if (mSelectedOffline == 0)  // HERE
        {
          ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = true;
          ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = false;
          ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = false;
        }
        else if (mSelectedOffline == 1) // Import
        {
          ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = App.ImportedMaps.Current != null;
          ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = true;
          ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = true;
        }
        else if (mSelectedOffline == 2) // SD Card
        {
          ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = mSDCardList.Current != null;
          ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = false;
          ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = false;
        }
      }
      else  
      {
        // In every online section all three buttons need a current source, and the second one also
        // needs a network connection.
        if (mSelectedOnline == 0)  // Worldwide
        {
          ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = mWorldMaps.CurrentSource != null;
          ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = mWorldMaps.CurrentSource != null && NetworkInterface.GetIsNetworkAvailable();
          ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = mWorldMaps.CurrentSource != null;
        }
        else if (mSelectedOnline == 1)  // Regional
        {
          ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = mRegionalMaps.CurrentSource != null;
          ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = mRegionalMaps.CurrentSource != null && NetworkInterface.GetIsNetworkAvailable();
          ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = mRegionalMaps.CurrentSource != null;
        }
        else if (mSelectedOnline == 2)   // User
        {
          ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = App.MapSourcesUser.CurrentSource != null;
          ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = App.MapSourcesUser.CurrentSource != null && NetworkInterface.GetIsNetworkAvailable();
          ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = App.MapSourcesUser.CurrentSource != null;
        }
      }
    }

    /// <summary>
    /// Selection changed
    /// </summary>
    private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Swiping between pivots changes which section's state the buttons reflect.
      EnableAppBar();
    }

    /// <summary>
    /// Tapping the open section does nothing. Otherwise the old section is saved as the previous
    /// one, the animation targets pivot 0, and progress 0 lets the next timer ticks close the old
    /// list and open this one.
    /// </summary>
    private void CanvasHERE_Tap(object sender, System.Windows.Input.GestureEventArgs e)
    {
      if (mSelectedOffline == 0)
      {
        return;
      }

      mSelectedOfflinePre = mSelectedOffline;
      mSelectedOffline = 0;
      mShrinkAnimationPivot = 0;
      mShrinkAnimationProgress = 0;
    }

    /// <summary>
    /// Same pattern as CanvasHERE_Tap, opening the Import section.
    /// </summary>
    private void CanvasImport_Tap(object sender, System.Windows.Input.GestureEventArgs e)
    {
      if (mSelectedOffline == 1)
      {
        return;
      }

      mSelectedOfflinePre = mSelectedOffline;
      mSelectedOffline = 1;
      mShrinkAnimationPivot = 0;
      mShrinkAnimationProgress = 0;
    }

    /// <summary>
    /// Same pattern, opening the SD section. It is reachable only when the SD canvas is visible,
    /// which needs a card.
    /// </summary>
    private void CanvasSD_Tap(object sender, System.Windows.Input.GestureEventArgs e)
    {
      if (mSelectedOffline == 2)
      {
        return;
      }

      mSelectedOfflinePre = mSelectedOffline;
      mSelectedOffline = 2;
      mShrinkAnimationPivot = 0;
      mShrinkAnimationProgress = 0;
    }

    /// <summary>
    /// Same pattern for the online pivot, opening the Worldwide section and animating pivot 1.
    /// </summary>
    private void CanvasWorldwide_Tap(object sender, System.Windows.Input.GestureEventArgs e)
    {
      if (mSelectedOnline == 0)
      {
        return;
      }

      mSelectedOnlinePre = mSelectedOnline;
      mSelectedOnline = 0;
      mShrinkAnimationPivot = 1;
      mShrinkAnimationProgress = 0;
    }

    /// <summary>
    /// Opens the Regional section with the same pattern.
    /// </summary>
    private void CanvasRegional_Tap(object sender, System.Windows.Input.GestureEventArgs e)
    {
      if (mSelectedOnline == 1)
      {
        return;
      }

      mSelectedOnlinePre = mSelectedOnline;
      mSelectedOnline = 1;
      mShrinkAnimationPivot = 1;
      mShrinkAnimationProgress = 0;
    }

    /// <summary>
    /// Opens the User section with the same pattern.
    /// </summary>
    private void CanvasUser_Tap(object sender, System.Windows.Input.GestureEventArgs e)
    {
      if (mSelectedOnline == 2)
      {
        return;
      }

      mSelectedOnlinePre = mSelectedOnline;
      mSelectedOnline = 2;
      mShrinkAnimationPivot = 1;
      mShrinkAnimationProgress = 0;
    }

    /// <summary>
    /// An index of -1 (selection cleared) is ignored, so CurrentSource keeps the last picked item.
    /// </summary>
    private void HereListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (HereListBox.SelectedIndex != -1)
      {
        MapSource current = HereListBox.SelectedItem as MapSource;
        mHEREMaps.CurrentSource = current;

        EnableAppBar();
      }
    }

    /// <summary>
    /// Sets the shared App.ImportedMaps.Current, which the use, info and delete actions all read.
    /// </summary>
    private void ImportedListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (ImportedListBox.SelectedIndex != -1)
      {
        MapTileCollector current = ImportedListBox.SelectedItem as MapTileCollector;
        App.ImportedMaps.Current = current;

        EnableAppBar();
      }
    }

    /// <summary>
    /// The chosen SD file becomes mSDCardList.Current. A later SDCardListUpdate replaces the list
    /// and drops this choice.
    /// </summary>
    private void SDListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (SDListBox.SelectedIndex != -1)
      {
        SDCardItem current = SDListBox.SelectedItem as SDCardItem;
        mSDCardList.Current = current;

        EnableAppBar();
      }
    }

    /// <summary>
    /// Stores the worldwide pick for the use and download actions.
    /// </summary>
    private void WorldListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (WorldListBox.SelectedIndex != -1)
      {
        MapSource current = WorldListBox.SelectedItem as MapSource;
        mWorldMaps.CurrentSource = current;

        EnableAppBar();
      }
    }

    /// <summary>
    /// Stores the regional pick for the use and download actions.
    /// </summary>
    private void RegionalListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (RegionalListBox.SelectedIndex != -1)
      {
        MapSource current = RegionalListBox.SelectedItem as MapSource;
        mRegionalMaps.CurrentSource = current;

        EnableAppBar();
      }
    }

    /// <summary>
    /// The user pick is stored on the shared App.MapSourcesUser collection.
    /// </summary>
    private void UserListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (UserListBox.SelectedIndex != -1)
      {
        MapSource current = UserListBox.SelectedItem as MapSource;
        App.MapSourcesUser.CurrentSource = current;

        EnableAppBar();
      }
    }

    /// <summary>
    /// Opens the user map page without a MapCode, unlike the info action.
    /// </summary>
    private void ButtonAddUser_Click(object sender, RoutedEventArgs e)
    {
      NavigationService.Navigate(new Uri("/Pages/PageUserMap.xaml", UriKind.Relative));
    }

    /// <summary>
    /// Titles read "name [count]", e.g. "Worldwide [12]". The SD title is set in SDCardListUpdate
    /// instead.
    /// </summary>
    private void ShowCounts()
    {
      HERETitle.Text = string.Format("{0} [{1}]", AppResources.String_HERE, mHEREMaps.Count);
      ImportTitle.Text = string.Format("{0} [{1}]", AppResources.String_Import, App.ImportedMaps.Count);
      WorldTitle.Text = string.Format("{0} [{1}]", AppResources.String_Worldwide, mWorldMaps.Count);
      RegionalTitle.Text = string.Format("{0} [{1}]", AppResources.String_Regional, mRegionalMaps.Count);
      UserTitle.Text = string.Format("{0} [{1}]", AppResources.String_User, App.MapSourcesUser.Count);
    }

    // SD Card List Handling
    private void SDCardLister_ListUpdated(object sender, EventArgs e)
    {
      SDCardListUpdate();
    }

    protected void SDCardListUpdate()
    {
      if (App.SDCardLister.SDCardAvailable)
      {
        // Replaces the list with files only, so the bound SD list shows no folders.
        mSDCardList = App.SDCardLister.GetFilesOnly();
        foreach (SDCardItem file in mSDCardList)
        {
          // Clears any selection mark left on the items from an earlier visit.
          file.IsSelected = false;
        }

        // Rebinding is needed because mSDCardList is a new object after each update.
        SDListBox.DataContext = mSDCardList;

        SDNoFiles.Visibility = mSDCardList.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
        SDCardTitle.Text = string.Format("{0} [{1}]", AppResources.String_SD_Card, mSDCardList.Count);

        // Screens 720 wide or 853 high get 440-pixel caps, all others 390.
        if (App.DisplayResolution.Width == 720 || App.DisplayResolution.Height == 853)
        {
          mMaxListBoxHeightOffline = 440;
          mMaxListBoxHeight = 440;
        }
        else
        {
          mMaxListBoxHeightOffline = 390;
          mMaxListBoxHeight = 390;
        }
      }
      else
      {
        // With no card, the whole SD section is hidden, including its header canvas, so the
        // offline lists get a 70-pixel larger cap below.
        SDNoFiles.Visibility = Visibility.Collapsed;
        SDListBox.Visibility = Visibility.Collapsed;
        CanvasSD.Visibility = Visibility.Collapsed;

        if (App.DisplayResolution.Width == 720 || App.DisplayResolution.Height == 853)
        {
          mMaxListBoxHeightOffline = 510;
          mMaxListBoxHeight = 440;
        }
        else
        {
          mMaxListBoxHeightOffline = 460;
          mMaxListBoxHeight = 390;
        }
      }
    }

    // Animated shrinking
    private void ShrinkOffline()
    {
      // For each section, the list stays collapsed only if it is neither the new nor the previous
      // section. The previous section closes with 1 − p, the new one opens with p, and the rest
      // get 0. For example, going from HERE to Import at p 0.4 draws HERE at 0.6, Import at 0.4,
      // and SD collapsed.
      ShrinkHERE(mSelectedOffline != 0 && mSelectedOfflinePre != 0, (mSelectedOfflinePre == 0) ? (1 - mShrinkAnimationProgress) :
        (mSelectedOffline == 0 ? mShrinkAnimationProgress : 0));
      ShrinkImports(mSelectedOffline != 1 && !(mSelectedOfflinePre == 1), (mSelectedOfflinePre == 1) ? (1 - mShrinkAnimationProgress) : 
        (mSelectedOffline == 1 ? mShrinkAnimationProgress : 0));
      ShrinkSD(mSelectedOffline != 2 && !(mSelectedOfflinePre == 2), (mSelectedOfflinePre == 2) ? (1 - mShrinkAnimationProgress) : 
        (mSelectedOffline == 2 ? mShrinkAnimationProgress : 0));

      // Enable and disable Applicationbar buttons
      EnableAppBar();
    }

    /// <summary>
    /// The open height is min(count × 121, cap) × progress. With 5 items and a 390 cap, 605 exceeds
    /// the cap, so at progress 0.6 the height is 234. An empty group stays hidden.
    /// </summary>
    private void ShrinkHERE(bool shrink, double progress)
    {
      if (shrink)
      {
        HereListBox.Visibility = Visibility.Collapsed;
      }
      else
      {
        HereListBox.Height = mHEREMaps.Count * mListBoxItemHeight > mMaxListBoxHeightOffline ? mMaxListBoxHeightOffline * progress : mHEREMaps.Count * mListBoxItemHeight * progress;
        HereListBox.Visibility = mHEREMaps.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    private void ShrinkImports(bool shrink, double progress)
    {
      if (shrink)
      {
        // A collapsed Import section still shows its "no files" text when there are no imports and
        // no SD card.
        ImportNoFiles.Visibility = App.ImportedMaps.Count > 0 || App.SDCardLister.SDCardAvailable ? Visibility.Collapsed : Visibility.Visible;
        ImportedListBox.Visibility = Visibility.Collapsed;
      }
      else
      {
        ImportedListBox.Height = App.ImportedMaps.Count * mListBoxItemHeight > mMaxListBoxHeightOffline ? mMaxListBoxHeightOffline * progress : App.ImportedMaps.Count * mListBoxItemHeight * progress;
        // An open Import section with no maps shows the "no files" text instead of an empty list.
        ImportNoFiles.Visibility = App.ImportedMaps.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
        ImportedListBox.Visibility = App.ImportedMaps.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    private void ShrinkSD(bool shrink, double progress)
    {
      if (shrink)
      {
        SDListBox.Visibility = Visibility.Collapsed;
        // The SD "no files" text appears only when a card is present and holds no files, whether
        // the section is open or collapsed.
        SDNoFiles.Visibility = mSDCardList.Count > 0 || !App.SDCardLister.SDCardAvailable ? Visibility.Collapsed : Visibility.Visible;
      }
      else
      {
        // Uses the same height formula as ShrinkHERE, based on the SD file count.
        SDListBox.Height = mSDCardList.Count * mListBoxItemHeight > mMaxListBoxHeightOffline ? mMaxListBoxHeightOffline * progress : mSDCardList.Count * mListBoxItemHeight * progress;
        SDNoFiles.Visibility = mSDCardList.Count > 0 || !App.SDCardLister.SDCardAvailable ? Visibility.Collapsed : Visibility.Visible;
        SDListBox.Visibility = mSDCardList.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Moves the animation forward by one step of 0.2.
    /// </summary>
    void mUpdateTimer_Tick(object sender, EventArgs e)
    {
      if (mShrinkAnimationProgress < 1)
      {
        // From 0 it takes five ticks to reach 1. The 0.99 threshold absorbs floating-point
        // rounding of the repeated 0.2 steps.
        mShrinkAnimationProgress += 0.2;
        if (mShrinkAnimationProgress >= 0.99)
        {
          // Snapping to 1 and clearing both previous sections makes the following Shrink call draw
          // the final state: only the new section open.
          mShrinkAnimationProgress = 1;
          mSelectedOfflinePre = -1;
          mSelectedOnlinePre = -1;
        }

        // Only the pivot whose header was tapped is redrawn.
        if (mShrinkAnimationPivot == 0)
        {
          ShrinkOffline();
        }
        else
        {
          ShrinkOnline();
        }
      }
    }

    // Animated shrinking
    private void ShrinkOnline()
    {
      // Mirrors ShrinkOffline for the online sections, using the online height cap.
      ShrinkWorld(mSelectedOnline != 0 && mSelectedOnlinePre != 0, (mSelectedOnlinePre == 0) ? (1 - mShrinkAnimationProgress) :
        (mSelectedOnline == 0 ? mShrinkAnimationProgress : 0));
      ShrinkRegional(mSelectedOnline != 1 && !(mSelectedOnlinePre == 1), (mSelectedOnlinePre == 1) ? (1 - mShrinkAnimationProgress) :
        (mSelectedOnline == 1 ? mShrinkAnimationProgress : 0));
      ShrinkUser(mSelectedOnline != 2 && !(mSelectedOnlinePre == 2), (mSelectedOnlinePre == 2) ? (1 - mShrinkAnimationProgress) :
        (mSelectedOnline == 2 ? mShrinkAnimationProgress : 0));

      // Enable and disable Applicationbar buttons
      EnableAppBar();
    }

    /// <summary>
    /// The height is min(count × 121, mMaxListBoxHeight) × progress, and an empty group stays
    /// hidden.
    /// </summary>
    private void ShrinkWorld(bool shrink, double progress)
    {
      if (shrink)
      {
        WorldListBox.Visibility = Visibility.Collapsed;
      }
      else
      {
        WorldListBox.Height = mWorldMaps.Count * mListBoxItemHeight > mMaxListBoxHeight ? mMaxListBoxHeight * progress : mWorldMaps.Count * mListBoxItemHeight * progress;
        WorldListBox.Visibility = mWorldMaps.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Same formula for the regional group.
    /// </summary>
    private void ShrinkRegional(bool shrink, double progress)
    {
      if (shrink)
      {
        RegionalListBox.Visibility = Visibility.Collapsed;
      }
      else
      {
        // Regional lists are capped by the online height, not the offline one.
        RegionalListBox.Height = mRegionalMaps.Count * mListBoxItemHeight > mMaxListBoxHeight ? mMaxListBoxHeight * progress : mRegionalMaps.Count * mListBoxItemHeight * progress;
        RegionalListBox.Visibility = mRegionalMaps.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Like the other online sections, but with a "no maps" text for an empty user list.
    /// </summary>
    private void ShrinkUser(bool shrink, double progress)
    {
      if (shrink)
      {
        UserListBox.Visibility = Visibility.Collapsed;
        // A collapsed User section hides its "no maps" text; an open, empty one shows it.
        UserNoMaps.Visibility = Visibility.Collapsed;
      }
      else
      {
        UserListBox.Height = App.MapSourcesUser.Count * mListBoxItemHeight > mMaxListBoxHeight ? mMaxListBoxHeight * progress : App.MapSourcesUser.Count * mListBoxItemHeight * progress;
        UserNoMaps.Visibility = App.MapSourcesUser.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
        UserListBox.Visibility = App.MapSourcesUser.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Callback function to say, that a map file was deleted
    /// </summary>
    private void ImportedMaps_DeleteDone(object sender, DeleteDoneEventArgs e)
    {
      // Stops the progress bar started in appbar_delete_Click and redraws the offline sections, so
      // the Import list height matches the reduced count.
      PerformanceProgressBar.IsIndeterminate = false;
      MessageBox.Show(AppResources.String_Map_Deleted, AppResources.String_Info, MessageBoxButton.OK);
      ShrinkOffline();
    }
  }
}
