/*
 * Keeps the app's two colour themes, White and Black, as static lookup tables and pushes the
 * chosen one into a ResourceDictionary. Setting CurrentTheme throws away and rebuilds both tables:
 * one maps ThemeColorEnumeration to colours, the other maps ThemeStringPropertyEnumeration to
 * image paths and other text values. The colour step also switches the list item colours in
 * ColorSettings. ApplyTheme(resource) then recolours the phone brushes in that dictionary from the
 * colour table, replaces three plain entries and keeps the dictionary, so the parameterless
 * ApplyTheme can repeat the work after a later theme change. The working order is to set
 * CurrentTheme first and then call ApplyTheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows;
using Coding4Fun.Phone.Controls;
using DropNet;
using System.IO.IsolatedStorage;

namespace MyTrax
{
	/// <summary>
	/// Holds only static state, so one theme is active for the whole process and every caller reads
	/// the same tables.
	/// </summary>
	public class Themes
  {
		/// <summary>
		/// The selected theme. The setter and both Setup methods read it to choose which tables to
		/// build.
		/// </summary>
		protected static ThemesEnumeration mCurrentTheme;
		/// <summary>
		/// The dictionary that the last ApplyTheme(resource) call themed without error. It stays
		/// null until such a call finishes.
		/// </summary>
		protected static ResourceDictionary mResources;
		/// <summary>
		/// Colour table for the current theme. It is null until SetupColors builds it, and the
		/// CurrentTheme setter sets it back to null.
		/// </summary>
		protected static Dictionary<ThemeColorEnumeration, Color> CurrentThemeColors;
		/// <summary>
		/// String table for the current theme, built and reset the same way as the colour table.
		/// </summary>
		protected static Dictionary<ThemeStringPropertyEnumeration, string> CurrentThemeStringProperties;

		/// <summary>
		/// Setting this rebuilds both tables at once, but it does not touch any ResourceDictionary.
		/// Call ApplyTheme afterwards so existing brushes pick up the new colours.
		/// </summary>
		public static ThemesEnumeration CurrentTheme
		{
			get { return mCurrentTheme; }
			set
			{
				mCurrentTheme = value;
				// The tables are cleared before they are rebuilt, so a theme value that neither
				// Setup method handles leaves them null rather than keeping the previous theme's
				// entries.
				CurrentThemeColors = null;
				CurrentThemeStringProperties = null;
				SetupColors();
				SetupStringProperties();
			}
		}

		/// <summary>
		/// Builds the colour table on first use if no theme has been set yet, then looks up the
		/// key. A key that the active setup method did not add throws KeyNotFoundException.
		/// </summary>
		public static Color GetColor(ThemeColorEnumeration col)
		{
			if (CurrentThemeColors == null)
				SetupColors();

			// This works only when the current theme is White or Black. For any other value
			// SetupColors builds nothing and the table is still null here.
			return CurrentThemeColors[col];
		}

		/// <summary>
		/// Lazy lookup like GetColor, but on the string table, with the same conditions on the key
		/// and the theme.
		/// </summary>
		public static string GetStringProperty(ThemeStringPropertyEnumeration sp)
		{
			if (CurrentThemeStringProperties == null)
				SetupStringProperties();

			return CurrentThemeStringProperties[sp];
		}

		/// <summary>
		/// Gives the localised display name of a theme. A value other than White or Black gives an
		/// empty string, and GetThemeFromName turns that back into Black.
		/// </summary>
		public static string GetThemeName(ThemesEnumeration theme)
		{

			switch (theme)
			{
				case ThemesEnumeration.White:
					return AppResources.String_White;

				case ThemesEnumeration.Black:
					return AppResources.String_Black;

				default:
					return String.Empty;
			}
		}

		/// <summary>
		/// The reverse of GetThemeName. It compares the name with the localised strings using
		/// ordinal, case-sensitive Equals. A null name throws, because Equals is called on it.
		/// </summary>
		public static ThemesEnumeration GetThemeFromName(string name)
		{
			if(name.Equals(AppResources.String_White))
				return ThemesEnumeration.White;

			if(name.Equals(AppResources.String_Black))
        return ThemesEnumeration.Black;

			// Any name that matches neither theme, including an empty string, falls back to Black,
			// the same result as the explicit Black match above.
			return ThemesEnumeration.Black;
		}

		/// <summary>
		/// Builds a new list on each call, White first and then Black, using the same strings
		/// GetThemeFromName checks. A name chosen from this list therefore maps back to its theme.
		/// </summary>
		public static List<string> GetThemeNames()
		{
			List<string> retList = new List<string>();

			retList.Add(AppResources.String_White);
			retList.Add(AppResources.String_Black);

			return retList;
		}

    /// <summary>
    /// Sets the Color of the existing SolidColorBrush objects instead of replacing them, so
    /// elements already using those brushes redraw in the new colours. Foreground always takes
    /// White2 and Background always takes Black2. The contrast, caret, text box and inverse brushes
    /// take Black or White, which swap between the two themes. For example,
    /// PhoneContrastForegroundBrush becomes (255,0,0,0) under White and (255,255,255,255) under
    /// Black.
    /// </summary>
    public static void ApplyTheme(ResourceDictionary resource)
    {
      // A missing key, or an entry that is not a SolidColorBrush, makes the cast throw. The
      // brushes already recoloured keep their new colours, and the rest of the method is skipped.
      try
      {
        ((SolidColorBrush)resource["PhoneRadioCheckBoxBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.White2);
        ((SolidColorBrush)resource["PhoneRadioCheckBoxCheckBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.Black2);
        ((SolidColorBrush)resource["PhoneRadioCheckBoxBorderBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.White2);

        ((SolidColorBrush)resource["PhoneForegroundBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.White2);
        ((SolidColorBrush)resource["PhoneBackgroundBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.Black2);
        ((SolidColorBrush)resource["PhoneContrastForegroundBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.Black);
        ((SolidColorBrush)resource["PhoneContrastBackgroundBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.White);
        ((SolidColorBrush)resource["PhoneDisabledBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.DisabledBrush);
        ((SolidColorBrush)resource["PhoneProgressBarBackgroundBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.ProgressBarBackgroundBrush);
        ((SolidColorBrush)resource["PhoneTextCaretBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.Black);
        ((SolidColorBrush)resource["PhoneTextBoxBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.TextBoxBrush);
        ((SolidColorBrush)resource["PhoneTextBoxForegroundBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.Black);
        ((SolidColorBrush)resource["PhoneTextBoxEditBackgroundBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.White);
        ((SolidColorBrush)resource["PhoneTextBoxReadOnlyBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.TextBoxReadOnlyBrush);
        ((SolidColorBrush)resource["PhoneSubtleBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.SubtleBrush);
        ((SolidColorBrush)resource["PhoneTextBoxSelectionForegroundBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.White);
        ((SolidColorBrush)resource["PhoneButtonBasePressedForegroundBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.White);
        ((SolidColorBrush)resource["PhoneTextHighContrastBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.White);
        ((SolidColorBrush)resource["PhoneTextMidContrastBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.TextMidContrastBrush);
        ((SolidColorBrush)resource["PhoneTextLowContrastBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.TextLowContrastBrush);
        ((SolidColorBrush)resource["PhoneSemitransparentBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.SemitransparentBrush);
        ((SolidColorBrush)resource["PhoneChromeBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.ChromeBrush);
        ((SolidColorBrush)resource["PhoneInactiveBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.InactiveBrush);
        ((SolidColorBrush)resource["PhoneInverseInactiveBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.InverseInactiveBrush);
        ((SolidColorBrush)resource["PhoneInverseBackgroundBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.White);
        ((SolidColorBrush)resource["PhoneBorderBrush"]).Color = Themes.GetColor(ThemeColorEnumeration.BorderBrush);

        // ResourceDictionary.Add throws on a key that already exists, so any old entry is removed
        // first. This keeps the method safe to call again on the same dictionary.
        if (resource.Contains("MyBackgroundUrl"))
          resource.Remove("MyBackgroundUrl");
        resource.Add("MyBackgroundUrl", Themes.GetStringProperty(ThemeStringPropertyEnumeration.BackgroundUrl));

        if (resource.Contains("MyButtonBackgroundColor"))
          resource.Remove("MyButtonBackgroundColor");
        // Stores the hex ARGB string from the ButtonBackgroundUrl property, for example
        // "#FFAD9E86" under White, not a Color or a brush.
        resource.Add("MyButtonBackgroundColor", Themes.GetStringProperty(ThemeStringPropertyEnumeration.ButtonBackgroundUrl));

        if (resource.Contains("PhoneTextCaretColor"))
          resource.Remove("PhoneTextCaretColor");
        // The caret colour entry is red under every theme, whatever the colour table holds.
        resource.Add("PhoneTextCaretColor", Colors.Red);

        // Reached only when every step above succeeded, so a dictionary that failed is never kept
        // for the parameterless overload.
        mResources = resource;
      }
      catch (Exception e)
      {
        // The exception is shown to the user and not rethrown, so callers cannot tell that theming
        // failed.
        MessageBox.Show("ApplyTheme " + e.Message);
      }
    }

		/// <summary>
		/// Reapplies the current tables to the dictionary kept by the last successful
		/// ApplyTheme(resource) call. It does nothing until such a call has happened.
		/// </summary>
		public static void ApplyTheme()
		{
			if (mResources != null)
				ApplyTheme(mResources);
		}

    #region Protected Functions

		/// <summary>
		/// Builds the colour table only for White or Black. Any other theme value leaves the table
		/// as it was.
		/// </summary>
		protected static void SetupColors()
		{
      if (mCurrentTheme == ThemesEnumeration.White)
					SetColorsForWhiteClassic();
				else if (mCurrentTheme == ThemesEnumeration.Black)
					SetColorsForBlackClassic();
		}

		/// <summary>
		/// Counterpart of SetupColors for the string table, with the same two handled themes.
		/// </summary>
		protected static void SetupStringProperties()
		{
      if (mCurrentTheme == ThemesEnumeration.White)
					SetStringPropertiesForWhiteClassic();
				else if (mCurrentTheme == ThemesEnumeration.Black)
					SetStringPropertiesForBlackClassic();
		}

		#region Colors Setup

		/// <summary>
		/// The light theme table. Here Black and Black2 are both opaque black, and White and White2
		/// are both opaque white.
		/// </summary>
		protected static void SetColorsForWhiteClassic()
		{
			// ALPHA RED GREEN BLUE
			CurrentThemeColors = new Dictionary<ThemeColorEnumeration, Color>();
			CurrentThemeColors.Add(ThemeColorEnumeration.Black, Color.FromArgb(255, 0, 0, 0));
			CurrentThemeColors.Add(ThemeColorEnumeration.Black2, Color.FromArgb(255, 0, 0, 0));
			CurrentThemeColors.Add(ThemeColorEnumeration.White, Color.FromArgb(255, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.White2, Color.FromArgb(255, 255, 255, 255));
			// The alpha value scales opacity from 0 to 255, so 102 draws white at 102/255, or 40
			// percent.
			CurrentThemeColors.Add(ThemeColorEnumeration.DisabledBrush, Color.FromArgb(102, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.ProgressBarBackgroundBrush, Color.FromArgb(25, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextBoxBrush, Color.FromArgb(191, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextBoxReadOnlyBrush, Color.FromArgb(204, 102, 102, 102));
			CurrentThemeColors.Add(ThemeColorEnumeration.SubtleBrush, Color.FromArgb(153, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextMidContrastBrush, Color.FromArgb(255, 128, 128, 128));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextLowContrastBrush, Color.FromArgb(255, 103, 103, 103));
			CurrentThemeColors.Add(ThemeColorEnumeration.SemitransparentBrush, Color.FromArgb(170, 0, 0, 0));
			CurrentThemeColors.Add(ThemeColorEnumeration.ChromeBrush, Color.FromArgb(255, 31, 31, 31));
			CurrentThemeColors.Add(ThemeColorEnumeration.InactiveBrush, Color.FromArgb(51, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.InverseInactiveBrush, Color.FromArgb(255, 204, 204, 204));
			CurrentThemeColors.Add(ThemeColorEnumeration.BorderBrush, Color.FromArgb(191, 255, 255, 255));
			// This is the same colour that ColorSettings uses as the light theme's list item
			// background.
			CurrentThemeColors.Add(ThemeColorEnumeration.ButtonBackgound, Color.FromArgb(255, 211, 205, 201));

			// Keeps the list item colours in step with this table whenever the white colours are
			// built.
			ColorSettings.ActivateLightThemeColors();
		}

		/// <summary>
		/// The dark theme table. Black and White swap their values here, while Black2 and White2
		/// keep the same values as in the light theme.
		/// </summary>
		protected static void SetColorsForBlackClassic()
		{
			// ALPHA RED GREEN BLUE
			CurrentThemeColors = new Dictionary<ThemeColorEnumeration, Color>();
			// Under this theme, anything that asks for Black gets opaque white.
			CurrentThemeColors.Add(ThemeColorEnumeration.Black, Color.FromArgb(255, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.Black2, Color.FromArgb(255, 0, 0, 0));
			CurrentThemeColors.Add(ThemeColorEnumeration.White, Color.FromArgb(255, 0, 0, 0));
			CurrentThemeColors.Add(ThemeColorEnumeration.White2, Color.FromArgb(255, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.DisabledBrush, Color.FromArgb(102, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.ProgressBarBackgroundBrush, Color.FromArgb(25, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextBoxBrush, Color.FromArgb(143, 187, 187, 187));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextBoxReadOnlyBrush, Color.FromArgb(204, 136, 136, 136));
			CurrentThemeColors.Add(ThemeColorEnumeration.SubtleBrush, Color.FromArgb(102, 187, 187, 187));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextMidContrastBrush, Color.FromArgb(153, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextLowContrastBrush, Color.FromArgb(115, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.SemitransparentBrush, Color.FromArgb(170, 0, 0, 0));
			CurrentThemeColors.Add(ThemeColorEnumeration.ChromeBrush, Color.FromArgb(255, 175, 175, 175));
			CurrentThemeColors.Add(ThemeColorEnumeration.InactiveBrush, Color.FromArgb(51, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.InverseInactiveBrush, Color.FromArgb(255, 204, 204, 204));
			CurrentThemeColors.Add(ThemeColorEnumeration.BorderBrush, Color.FromArgb(191, 255, 255, 255));
			// Matches the dark list item background set by ActivateDarkThemeColors.
			CurrentThemeColors.Add(ThemeColorEnumeration.ButtonBackgound, Color.FromArgb(255, 55, 55, 55));

			ColorSettings.ActivateDarkThemeColors();
		}

		protected static void SetColorsForGreenClassic()
		{
			// ALPHA RED GREEN BLUE
			CurrentThemeColors = new Dictionary<ThemeColorEnumeration, Color>();
			CurrentThemeColors.Add(ThemeColorEnumeration.Black, Color.FromArgb(255, 238, 255, 238));
			CurrentThemeColors.Add(ThemeColorEnumeration.Black2, Color.FromArgb(255, 0, 0, 0));
			CurrentThemeColors.Add(ThemeColorEnumeration.White, Color.FromArgb(255, 0, 0, 0));
			CurrentThemeColors.Add(ThemeColorEnumeration.White2, Color.FromArgb(255, 255, 255, 255));
			CurrentThemeColors.Add(ThemeColorEnumeration.DisabledBrush, Color.FromArgb(102, 221, 255, 221));
			CurrentThemeColors.Add(ThemeColorEnumeration.ProgressBarBackgroundBrush, Color.FromArgb(25, 221, 255, 221));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextBoxBrush, Color.FromArgb(143, 187, 187, 153));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextBoxReadOnlyBrush, Color.FromArgb(119, 51, 51, 34));
			CurrentThemeColors.Add(ThemeColorEnumeration.SubtleBrush, Color.FromArgb(102, 187, 187, 153));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextMidContrastBrush, Color.FromArgb(153, 239, 255, 239));
			CurrentThemeColors.Add(ThemeColorEnumeration.TextLowContrastBrush, Color.FromArgb(115, 239, 255, 239));
			CurrentThemeColors.Add(ThemeColorEnumeration.SemitransparentBrush, Color.FromArgb(170, 0, 0, 0));
			CurrentThemeColors.Add(ThemeColorEnumeration.ChromeBrush, Color.FromArgb(255, 175, 175, 159));
			CurrentThemeColors.Add(ThemeColorEnumeration.InactiveBrush, Color.FromArgb(51, 239, 255, 239));
			CurrentThemeColors.Add(ThemeColorEnumeration.InverseInactiveBrush, Color.FromArgb(255, 156, 204, 156));
			CurrentThemeColors.Add(ThemeColorEnumeration.BorderBrush, Color.FromArgb(191, 255, 255, 223));
			CurrentThemeColors.Add(ThemeColorEnumeration.ButtonBackgound, Color.FromArgb(255, 85, 74, 68));

			ColorSettings.ActivateDarkThemeColors();
		}

		#endregion

		#region StringProperties Setup

		/// <summary>
		/// Image paths and values for the light theme. The entries starting with
		/// "/MyTrax;component/" use the component resource path form, and the others are relative
		/// paths. No value is parsed here, so each consumer has to convert its own.
		/// </summary>
		protected static void SetStringPropertiesForWhiteClassic()
		{
			CurrentThemeStringProperties = new Dictionary<ThemeStringPropertyEnumeration, string>();

			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.BackgroundUrl, @"/MyTrax;component/Images/PivotBackground4.png");
			// Hex ARGB text. FF, AD, 9E and 86 give (255,173,158,134), which is the light theme's
			// active list item colour in ColorSettings.
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.ButtonBackgroundUrl, "#FFAD9E86");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.MapButtonImage, "Images/kachel_karte_606_300_2.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.CompassButtonImage, "Images/kachel_kompass_5b.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.NotesButtonImage, "Images/kachel_notiz_300_3b.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.WaypointsButtonImage, "Images/kachel_waypoints4b.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.FavoritesButtonImage, "Images/kachel_favorites4b.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.HelpersButtonImage, "Images/kachel_schloss2b.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.SearchButtonImage, "Images/kachel_schloss3b.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.ProfileButtonImage, "Images/icon_profile_200b.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.SettingsButtonImage, "Images/icon_settingsb.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.InfoButtonImage, "Images/ManageInfob.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.DownloadButtonImage, "Images/appbar.down.black.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.RecordButtonImage, "Images/icon_record_blk.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.PauseButtonImage, "Images/icon_pause_blk.png");
			// The number is kept as text, so whatever reads it must parse it.
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.ButtonImageOpacity, "70");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.WaypointsImage, "/MyTrax;component/Images/icon_near_by_black.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.TracksButtonImage, "/MyTrax;component/Images/icon_tracks.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.DatabaseButtonImage, "/MyTrax;component/Images/icon_database100b.png");
		}

		/// <summary>
		/// Same keys as the light theme table, so a key that works under one theme also works under
		/// the other.
		/// </summary>
		protected static void SetStringPropertiesForBlackClassic()
		{
			CurrentThemeStringProperties = new Dictionary<ThemeStringPropertyEnumeration, string>();

			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.BackgroundUrl, @"/MyTrax;component/Images/PivotBackground5.png");
			// Hex 55, 4A and 44 give (85,74,68), the dark theme's active list item colour.
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.ButtonBackgroundUrl, "#FF554A44");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.MapButtonImage, "Images/kachel_karte_606_300_2w.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.CompassButtonImage, "Images/kachel_kompass_5w2.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.NotesButtonImage, "Images/kachel_notiz_300_3w.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.WaypointsButtonImage, "Images/kachel_waypoints4.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.FavoritesButtonImage, "Images/kachel_favorites4w.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.HelpersButtonImage, "Images/kachel_schloss2w.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.SearchButtonImage, "Images/kachel_schloss3w.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.ProfileButtonImage, "Images/icon_profile_200.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.SettingsButtonImage, "Images/icon_settings.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.InfoButtonImage, "Images/ManageInfo.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.DownloadButtonImage, "Images/appbar.down.rest.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.RecordButtonImage, "Images/icon_record.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.PauseButtonImage, "Images/icon_pause.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.ButtonImageOpacity, "90");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.WaypointsImage, "/MyTrax;component/Images/icon_near_by.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.TracksButtonImage, "/MyTrax;component/Images/icon_tracks_wht.png");
			CurrentThemeStringProperties.Add(ThemeStringPropertyEnumeration.DatabaseButtonImage, "/MyTrax;component/Images/icon_database100.png");
		}
		#endregion

		#endregion
	}

	/// <summary>
	/// Backgrounds of list items, plain and selected, in the colours of the light or dark theme's
	/// buttons. The string forms are for bindings.
	/// </summary>
	public static class ColorSettings
	{
		/// <summary>
		/// Set only by the two Activate methods, which the theme colour setup calls.
		/// </summary>
		public static Color ListItemBackgroundColor { get; private set; }
		public static Color ListItemBackgroundActiveColor { get; private set; }

		public static string ListItemBackground
		{
			// Color.ToString gives the "#AARRGGBB" text form, so under the light theme this reads
			// "#FFD3CDC9".
			get { return ListItemBackgroundColor.ToString(); }
		}

		public static string ListItemBackgroundActive
		{
			get { return ListItemBackgroundActiveColor.ToString(); }
		}

		/// <summary>
		/// Called while the white colour table is being built. It uses the light theme's button
		/// background and the ButtonBackgroundUrl colour.
		/// </summary>
		public static void ActivateLightThemeColors()
		{
			ListItemBackgroundColor = Color.FromArgb(255, 211, 205, 201);
			ListItemBackgroundActiveColor = Color.FromArgb(255, 173, 158, 134);
		}

		public static void ActivateDarkThemeColors()
		{
			// Called while the black colour table is being built. It uses the dark theme's button
			// background and the ButtonBackgroundUrl colour.
			ListItemBackgroundColor = Color.FromArgb(255, 55, 55, 55);
			ListItemBackgroundActiveColor = Color.FromArgb(255, 85, 74, 68);
		}
	}
}
