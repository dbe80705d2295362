/*
 * A settings page that copies the app-wide options (App.MapOptions and other App properties) into
 * its controls. When the OK app-bar button is pressed, it writes the edited values back, saves
 * them and passes the record settings on to the tracking manager. The constructor and the first
 * Loaded call fill the controls through SetFromSource; that first Loaded call also fills the
 * choice boxes and selects their current entries, and later Loaded calls do nothing. ApplyChanges
 * keeps the stored value wherever a text box holds an unparsable number, and shows a restart
 * message if the theme or language differs from the one captured at construction. Smaller handlers
 * preview alarm sounds and speech texts, warn about a small record distance and reset the record
 * fields to defaults.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using MyTrax.Model;

namespace MyTrax.Pages
{
    public partial class PageSettings
    {
        /// <summary>
        /// The field initializer captures this when the page is built, before any edit;
        /// ApplyChanges compares it with the newly chosen theme to decide whether to show the theme
        /// restart message.
        /// </summary>
        protected ThemesEnumeration mLastTheme = Themes.CurrentTheme;
        /// <summary>
        /// The language key captured at construction for the same comparison; it is compared as a
        /// string, so only a different short key shows the language restart message.
        /// </summary>
        protected string mLastLanguage = App.MapOptions.LanguageShortKey;

        /// <summary>
        /// Loaded can run again when the user comes back to this page, for example from the
        /// downloader page that btnUpdate_Click opens; this flag lets only the first call fill and
        /// select the controls, so unsaved edits survive later returns.
        /// </summary>
        protected bool mFirstLoad = true;
        /// <summary>
        /// Shared by all three speech boxes: GotFocus clears it, TextChanged sets it, and LostFocus
        /// speaks the text only when it is set, so tabbing through a box without typing plays
        /// nothing.
        /// </summary>
        protected bool text_changed = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public PageSettings()
        {
            // The controls exist only after InitializeComponent, so SetFromSource must come after
            // it.
            this.InitializeComponent();

            // Beim Aufruf. Einstellungen in die Controls übernehmen
            SetFromSource();
        }
        
        // Beim Laden der Seite/Initialisieren
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!mFirstLoad)
                return;
                  
            // Pages are removed by reference, so the caller can hide them through the query string.
            if (NavigationContext.QueryString.ContainsKey("WithoutLiveTile"))
                Pivot.Items.Remove(LiveTilePage);

            if (NavigationContext.QueryString.ContainsKey("WithoutRecord"))
                Pivot.Items.Remove(RecordPage);

            // Einstellungen in die Controls übernehmen
            SetFromSource();

            #region Fill boxes

            // The choice lists are filled only while they are empty, so repeated setup adds no
            // duplicates. The entry order must match the index checks in ApplyChanges,
            // GetSearchIndex and GetNumberIndex.
            if (SearchRadius.Items.Count == 0)
            {
                SearchRadius.Items.Add("2");
                SearchRadius.Items.Add("5");
                SearchRadius.Items.Add("10");
                SearchRadius.Items.Add("20");
            }
            // GetSearchIndex maps the stored radius to a list position; for example, a radius of
            // 0.04 gives index 1, the "5" entry.
            SearchRadius.SelectedIndex = GetSearchIndex();

            if (SearchNumber.Items.Count == 0)
            {
                SearchNumber.Items.Add("10");
                SearchNumber.Items.Add("20");
                SearchNumber.Items.Add("30");
                SearchNumber.Items.Add("50");
            }
            // GetNumberIndex maps the stored count to a position; for example, 30 results gives
            // index 2, the "30" entry.
            SearchNumber.SelectedIndex = GetNumberIndex();

            // Only Sound1 is checked, because the three sound boxes are filled together in one
            // loop and so hold the same names in the same order.
            if (Sound1.Items.Count == 0)
            {
                foreach (string soundname in Sound.GetSoundNames())
                {
                    Sound1.Items.Add(soundname);
                    Sound2.Items.Add(soundname);
                    Sound3.Items.Add(soundname);
                }
            }
           
            // Each of the three alarm slots selects its sound by the name's position. If the name
            // is not in the list, IndexOf gives -1 and nothing is selected; ApplyChanges then
            // keeps the stored sound for that slot.
            Sound1.SelectedIndex = Sound.GetSoundNames().IndexOf(Sound.GetSoundName(App.MapOptions.ProximitySounds[0]));
            Sound2.SelectedIndex = Sound.GetSoundNames().IndexOf(Sound.GetSoundName(App.MapOptions.ProximitySounds[1]));
            Sound3.SelectedIndex = Sound.GetSoundNames().IndexOf(Sound.GetSoundName(App.MapOptions.ProximitySounds[2]));
            
            if ( ThemeBox.Items.Count == 0)
            {
                foreach (string themename in Themes.GetThemeNames() )
                    ThemeBox.Items.Add(themename);
            }

            // ThemeBox lists theme names, so the current theme is turned into its name and looked
            // up by position; ApplyChanges turns the selected name back into a theme with
            // GetThemeFromName.
            ThemeBox.SelectedIndex = Themes.GetThemeNames().IndexOf(Themes.GetThemeName(Themes.CurrentTheme));

              
            if (LanguageChooser.Items.Count == 0)
            {
                foreach (string langname in App.LocalizationManager.GetLanguageNames())
                    LanguageChooser.Items.Add(langname);
            }

            // The box shows language names, but the options store short keys, so the position is
            // looked up in ShortKeys. This needs GetLanguageNames and ShortKeys to list the
            // languages in the same order, and ApplyChanges relies on that too.
            LanguageChooser.SelectedIndex = App.LocalizationManager.ShortKeys.IndexOf(App.MapOptions.LanguageShortKey);
            
            #endregion
            #region Sprachkonfigurationen

            // The speech texts are set here rather than in SetFromSource, so they load only on the
            // first Loaded call. Setting them fires TextChanged, but the flag is cleared again
            // when a box gets focus.
            txtSpeech1.Text = App.MapOptions.ProximitySpeechText[0];
            txtSpeech2.Text = App.MapOptions.ProximitySpeechText[1];
            txtSpeech3.Text = App.MapOptions.ProximitySpeechText[2];
           
            #endregion

            // The live tile page shows geocaching figures; removed by reference, as index 3 is the
            // search page once WithoutLiveTile has removed it.
            if (mFirstLoad && !App.IsGeocachingVersion)
                Pivot.Items.Remove(LiveTilePage);

            mFirstLoad = false;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
        }
     
        /// <summary>
        /// Einstellungen in die Controls übernehmen
        /// </summary>
        protected void SetFromSource()
        {

            #region Unit 

            // Two radio buttons mirror one bool; ApplyChanges reads back only the imperial button.
            radUnitMetrical.IsChecked = !App.MapOptions.MeasurementsEnglish;
            radUnitImperial.IsChecked = App.MapOptions.MeasurementsEnglish;

            #endregion
            #region Koordinaten

            // If the stored format is neither DMM nor UTM, neither button is checked, and
            // ApplyChanges then leaves the stored format as it is.
            radCoordDMM.IsChecked = (App.MapOptions.CoordinatesFormat == CoordFormatType.DMM);
            radCoordUTM.IsChecked = (App.MapOptions.CoordinatesFormat == CoordFormatType.UTM);

            #endregion
            #region Lock Screen

            // Checking chkWithTarget also checks chkRunUnder through chkWithTarget_Checked.
            chkLockScreen.IsChecked = App.MapOptions.DisableIdleMode;
            chkRunUnder.IsChecked = App.MapOptions.RunUnderLockScreen;
            chkWithTarget.IsChecked = App.MapOptions.RunUnderLockScreenWithTargetOnly;
            
            #endregion
            #region LiveTile

            // The live-tile flags live directly on App, not in MapOptions.
            chkUserName.IsChecked = App.LiveTileUseProfileName;
            chkCachesFound.IsChecked = App.LiveTileShowCachesFound;
            chkWPIcon.IsChecked = App.LiveTileWPIcon;
            
            #endregion
            #region Dinstanz alarm

            chkTargetMessage.IsChecked = App.MapOptions.ShowTargetReachedMessage;
            // Boxes 1 to 3 show slots 0 to 2 of ProximityDistances, which pair by index with
            // ProximitySounds and ProximitySpeechText.
            txtDistance1.Text = App.MapOptions.ProximityDistances[0].ToString();
            txtDistance2.Text = App.MapOptions.ProximityDistances[1].ToString();
            txtDistance3.Text = App.MapOptions.ProximityDistances[2].ToString();

            #endregion
            #region Record

            // The record values are shown with ToString and parsed back with double.TryParse in
            // ApplyChanges; btnDefaults_Click overwrites these same boxes.
            MinDistance.Text = App.MapOptions.RecordMinDistance.ToString();
            MinAccuracy.Text = App.MapOptions.RecordMinGPSAccuracy.ToString();
            MinVertAccuracy.Text = App.MapOptions.RecordMinGPSVertAccuracy.ToString();
            AutoPause.Text = App.MapOptions.RecordAutoSegmentPauseDuration.ToString();
            AutoRerecording.Text = App.MapOptions.RecordAutoSegmentRadius.ToString();
            AutoSaveRecording.Text = App.MapOptions.RecordAutoSaveIntervalSeconds.ToString();
            
            chkSoundRecord.IsChecked = App.MapOptions.RecordStateChangeSound;
            
            chkDynamic.IsChecked = App.MapOptions.RecordDynamicMinDistance;
            chkRecordAutoReduce.IsChecked = App.MapOptions.RecordAutoReduce;

            #endregion
            #region Sonstiges
            
            chkQuestionExit.IsChecked = App.MapOptions.QuestionOnExitApp;
            
            #endregion
        }

        /// <summary>
        /// Änderungen anwenden
        /// </summary>
        protected void ApplyChanges()
        {
            #region Unit 

            // The unit choice goes to the global UnitFormat at once; English maps to the English
            // format, otherwise the German format is used.
            App.MapOptions.MeasurementsEnglish = radUnitImperial.IsChecked.Value;
            UnitFormat.Format = App.MapOptions.MeasurementsEnglish ? UnitFormatEnum.English : UnitFormatEnum.German;

            #endregion
            #region Koordinatenformat

            // Only a checked radio button changes the format; with neither checked, the previous
            // format stays, and App.CoordFormat is re-synced with it either way.
            if (radCoordDMM.IsChecked == true)
                App.MapOptions.CoordinatesFormat = CoordFormatType.DMM;
            else if (radCoordUTM.IsChecked == true)
                App.MapOptions.CoordinatesFormat = CoordFormatType.UTM;

            App.CoordFormat.Type = App.MapOptions.CoordinatesFormat;

            #endregion
            #region Lock Screen

            App.MapOptions.DisableIdleMode = (bool)chkLockScreen.IsChecked;
            App.MapOptions.RunUnderLockScreen = (bool)chkRunUnder.IsChecked;
            App.MapOptions.RunUnderLockScreenWithTargetOnly = (bool)chkWithTarget.IsChecked;

            #endregion
            #region Suchradius

            // Maps the list position back to a radius; any other index, including -1 for no
            // selection, falls through to 0.2. Each stored value (0.015, 0.04, 0.1, 0.2) falls
            // into the matching band of GetSearchIndex, so saving and reopening keeps the same
            // entry.
            if (SearchRadius.SelectedIndex == 0)
                App.NearbySearchRadius = 0.015;
            else if (SearchRadius.SelectedIndex == 1)
                App.NearbySearchRadius = 0.04;
            else if (SearchRadius.SelectedIndex == 2)
                App.NearbySearchRadius = 0.1;
            else
                App.NearbySearchRadius = 0.2;

            #endregion
            #region Suchanzahl

            // The same index mapping for the result count; for example, index 2 stores 30, which
            // GetNumberIndex maps back to 2.
            if (SearchNumber.SelectedIndex == 0)
                App.NearbySearchResults = 10;
            else if (SearchNumber.SelectedIndex == 1)
                App.NearbySearchResults = 20;
            else if (SearchNumber.SelectedIndex == 2)
                App.NearbySearchResults = 30;
            else
                App.NearbySearchResults = 50;

            // This is set on every apply, even when neither search value changed.
            App.IsSearchOptionChanged = true;

            #endregion
            #region LiveTile

            // No control on this page sets the avatar option, so every apply switches it off.
            App.LiveTileShowAvatar = false;
            App.LiveTileUseProfileName = (bool)chkUserName.IsChecked;
            App.LiveTileShowCachesFound = (bool)chkCachesFound.IsChecked;
            App.LiveTileWPIcon = (bool)chkWPIcon.IsChecked;
            
            #endregion
            #region Distanz - Alarm

            App.MapOptions.ShowTargetReachedMessage = (bool)chkTargetMessage.IsChecked;
            // Each TryParse below either stores the parsed number or, for empty or unparsable text
            // such as "abc", keeps the stored value; every call reuses and overwrites value.
            double value = 0.0;
            App.MapOptions.ProximityDistances[0] = double.TryParse(txtDistance1.Text, out value) ? value : App.MapOptions.ProximityDistances[0];
            App.MapOptions.ProximityDistances[1] = double.TryParse(txtDistance2.Text, out value) ? value : App.MapOptions.ProximityDistances[1];
            App.MapOptions.ProximityDistances[2] = double.TryParse(txtDistance3.Text, out value) ? value : App.MapOptions.ProximityDistances[2];
            // A null SelectedItem (no selection) keeps the slot's current sound; otherwise the
            // shown name is turned back into a sound.
            App.MapOptions.ProximitySounds[0] = Sound1.SelectedItem != null ? Sound.GetSoundFromName(Sound1.SelectedItem.ToString()) : App.MapOptions.ProximitySounds[0];
            App.MapOptions.ProximitySounds[1] = Sound2.SelectedItem != null ? Sound.GetSoundFromName(Sound2.SelectedItem.ToString()) : App.MapOptions.ProximitySounds[1];
            App.MapOptions.ProximitySounds[2] = Sound3.SelectedItem != null ? Sound.GetSoundFromName(Sound3.SelectedItem.ToString()) : App.MapOptions.ProximitySounds[2];

            #endregion
            #region Record
            // The record values follow the same parse-or-keep rule and are copied to the tracking
            // manager further down, once all of them are parsed.
            App.MapOptions.RecordMinDistance = double.TryParse(MinDistance.Text, out value) ? value : App.MapOptions.RecordMinDistance;
            App.MapOptions.RecordMinGPSAccuracy = double.TryParse(MinAccuracy.Text, out value) ? value : App.MapOptions.RecordMinGPSAccuracy;
            App.MapOptions.RecordMinGPSVertAccuracy = double.TryParse(MinVertAccuracy.Text, out value) ? value : App.MapOptions.RecordMinGPSVertAccuracy;
            App.MapOptions.RecordAutoSegmentPauseDuration = double.TryParse(AutoPause.Text, out value) ? value : App.MapOptions.RecordAutoSegmentPauseDuration;
            App.MapOptions.RecordAutoSegmentRadius = double.TryParse(AutoRerecording.Text, out value) ? value : App.MapOptions.RecordAutoSegmentRadius;

            App.MapOptions.RecordStateChangeSound = (bool)chkSoundRecord.IsChecked;
            
            App.MapOptions.RecordDynamicMinDistance = (bool)chkDynamic.IsChecked;
            // The interval is parsed as a double and then cast to long, which drops the fraction,
            // so "90.7" stores 90; on a failed parse, the stored long passes through double and
            // back unchanged.
            App.MapOptions.RecordAutoSaveIntervalSeconds = (long)(double.TryParse(AutoSaveRecording.Text, out value) ? value : App.MapOptions.RecordAutoSaveIntervalSeconds);
            App.MapOptions.RecordAutoReduce = (bool)chkRecordAutoReduce.IsChecked;

            // The speech texts are stored exactly as typed, empty text included.
            App.MapOptions.ProximitySpeechText[0] = txtSpeech1.Text;
            App.MapOptions.ProximitySpeechText[1] = txtSpeech2.Text;
            App.MapOptions.ProximitySpeechText[2] = txtSpeech3.Text;

            // The theme name and the language name are read through SelectedItem; the language
            // name's position in GetLanguageNames picks the short key at the same position in
            // ShortKeys.
            Themes.CurrentTheme = Themes.GetThemeFromName(ThemeBox.SelectedItem.ToString());
            App.MapOptions.LanguageShortKey = App.LocalizationManager.ShortKeys[App.LocalizationManager.GetLanguageNames().IndexOf(LanguageChooser.SelectedItem.ToString())];

            // The running tracking manager gets the new record values copied from MapOptions, so
            // they take effect without a restart.
            App.TrackingManager.RecordMinDistance = App.MapOptions.RecordMinDistance;
            App.TrackingManager.RecordMinGPSAccuracy = App.MapOptions.RecordMinGPSAccuracy;
            App.TrackingManager.RecordMinGPSVertAccuracy = App.MapOptions.RecordMinGPSVertAccuracy;
            App.TrackingManager.RecordAutoSegmentPauseDuration = App.MapOptions.RecordAutoSegmentPauseDuration;
            App.TrackingManager.RecordAutoSegmentRadius = App.MapOptions.RecordAutoSegmentRadius;
            App.TrackingManager.RecordWithSounds = App.MapOptions.RecordStateChangeSound;
            App.TrackingManager.RecordAutoSaveIntervalSeconds = App.MapOptions.RecordAutoSaveIntervalSeconds;

            #endregion
            #region Sonstiges

            App.MapOptions.QuestionOnExitApp = (bool)chkQuestionExit.IsChecked;

            // The options are saved before the restart messages appear and before the alarm
            // distances and the language are set up again.
            App.MapOptions.Save();

            #endregion

            #region Änderungen - Thema / Sprache

            // The comparison is with the values captured at construction, so picking another theme
            // or language and then returning to the first one before OK shows no message.
            if (mLastTheme != Themes.CurrentTheme)
                MessageBox.Show(AppResources.String_Theme_restart, AppResources.String_Theme, MessageBoxButton.OK);

            if (!mLastLanguage.Equals(App.MapOptions.LanguageShortKey))
                MessageBox.Show(AppResources.String_Language_restart, AppResources.String_Language, MessageBoxButton.OK);

            // The alarm list is cleared and refilled from the three saved distances in slot order,
            // so the proximity alarm uses only the new values.
            App.Proximity.AlarmDistances.Clear();

            foreach (double alarm in App.MapOptions.ProximityDistances)
            {
                double distance = alarm;
                App.Proximity.AlarmDistances.Add(distance);
            }

            // This runs after LanguageShortKey has been stored, so it picks up the newly chosen
            // language.
            App.InitializeLanguage();
            
            #endregion
        }
        
        #region Button

        /// <summary>
        /// OK Button
        /// </summary>
        private void AppBarButton_OK(object sender, EventArgs e)
        {
            // Einstellungen anwenden und Änderungen speichern
            ApplyChanges();

            // Seite verlassen
            NavigationService.GoBack();
        }

        /// <summary>
        /// Rückgabe des Indexes für die Listbox des Suchradiuses
        /// </summary>
        /// <returns>int</returns>
        protected int GetSearchIndex()
        {
            // The bands are: up to 0.02 gives 0, up to 0.05 gives 1, up to 0.1 gives 2, and
            // anything above gives 3. For example, 0.03 selects index 1 and is saved as 0.04 after
            // OK.
            if (App.NearbySearchRadius <= 0.02)
                return 0;
            else if (App.NearbySearchRadius <= 0.05)
                return 1;
            else if (App.NearbySearchRadius <= 0.1)
                return 2;
            else
                return 3;
        }

        /// <summary>
        /// Rückgabe des Indexes für die Listbox der Cacheanzahl
        /// </summary>
        /// <returns>int</returns>
        protected int GetNumberIndex()
        {
            // For example, 15 results fall in the second band, giving index 1, and are saved back
            // as 20 after OK.
            if (App.NearbySearchResults <= 10)
                return 0;
            else if (App.NearbySearchResults <= 20)
                return 1;
            else if (App.NearbySearchResults <= 30)
                return 2;
            else
                return 3;
        }
        #endregion

        #region Test Alarm sound and speech

        private void Sound1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A preview plays only while the pivot's item at index 1 is selected; selection
            // changes made while another item is shown play nothing. Sound2 and Sound3 follow the
            // same rule.
            if (Pivot.SelectedIndex == 1)
            {
                Sound.Play(Sound.GetSoundFromName(Sound1.SelectedItem.ToString()), true);
            }
        }

        private void Sound2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Pivot.SelectedIndex == 1)
                Sound.Play(Sound.GetSoundFromName(Sound2.SelectedItem.ToString()), true);
        }

        private void Sound3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Pivot.SelectedIndex == 1)
            {
                Sound.Play(Sound.GetSoundFromName(Sound3.SelectedItem.ToString()), true);
            }
        }

        private void txtSpeech1_TextChanged(object sender, TextChangedEventArgs e)
        {
            text_changed = true;
        }

        private void txtSpeech1_GotFocus(object sender, RoutedEventArgs e)
        {
            text_changed = false;
        }

        /// <summary>
        /// Speaks the text only if it was edited since the box got focus; the flag is cleared
        /// either way, so the next box starts fresh. The other two boxes work the same way.
        /// </summary>
        private void txtSpeech1_LostFocus(object sender, RoutedEventArgs e)
        {
            if (text_changed)
            {
                App.Speech(txtSpeech1.Text, false);
            }
            text_changed = false;
        }

        private void txtSpeech2_GotFocus(object sender, RoutedEventArgs e)
        {
            text_changed = false;
        }

        private void txtSpeech2_LostFocus(object sender, RoutedEventArgs e)
        {
            if (text_changed)
            {
                App.Speech(txtSpeech2.Text, false);
            }

            text_changed = false;
        }

        private void txtSpeech2_TextChanged(object sender, TextChangedEventArgs e)
        {
            text_changed = true;
        }

        private void txtSpeech3_GotFocus(object sender, RoutedEventArgs e)
        {
            text_changed = false;
        }

        private void txtSpeech3_LostFocus(object sender, RoutedEventArgs e)
        {
            if (text_changed)
            {
                App.Speech(txtSpeech3.Text, false);
            }

            text_changed = false;
        }

        private void txtSpeech3_TextChanged(object sender, TextChangedEventArgs e)
        {
            text_changed = true;
        }
        #endregion
        
        /// <summary>
        /// Choosing run-with-target-only also turns on running under the lock screen; unchecking
        /// chkWithTarget leaves chkRunUnder as it is.
        /// </summary>
        private void chkWithTarget_Checked(object sender, RoutedEventArgs e)
        {
            chkRunUnder.IsChecked = true;
        }
                
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Coming back from this page fires Loaded again, which mFirstLoad turns into a no-op.
            NavigationService.Navigate(new System.Uri("/Pages/PageFileDownloader.xaml", UriKind.Relative));
        }
        
        private void MinDistance_LostFocus(object sender, RoutedEventArgs e)
        {
            double result = 0;
            // This only warns: "5" shows the warning, while "10" or unparsable text shows nothing,
            // and the text stays as typed.
            if (double.TryParse(MinDistance.Text, out result))
                if (result < 10)
                    MessageBox.Show(AppResources.String_MinDistanceWarning, AppResources.String_Warning, MessageBoxButton.OK);
        }
        
        private void btnDefaults_Click(object sender, RoutedEventArgs e)
        {
            // Resets only the record boxes and chkDynamic; chkSoundRecord and chkRecordAutoReduce
            // keep their state, and nothing is stored until OK runs ApplyChanges. 10 is exactly
            // the limit below which MinDistance_LostFocus warns.
            MinDistance.Text = "10";
            chkDynamic.IsChecked = true;

            MinAccuracy.Text = "30";
            MinVertAccuracy.Text = "30";
            AutoPause.Text = "30";
            AutoRerecording.Text = "30";
            AutoSaveRecording.Text = "300";
        }
    }
}
