// Stands in for the phone's theme resources (dark theme, blue accent): the keys the app's .xaml and code read.
using System.Windows.Controls;
using System.Windows.Media;

namespace System.Windows
{
	internal static class ThemeResources
	{
		internal static ResourceDictionary Create()
		{
			var r = new ResourceDictionary();
			void Brush(string key, uint argb) => r.Add(key, new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb)));
			Brush("PhoneForegroundBrush", 0xFFFFFFFF);
			Brush("PhoneBackgroundBrush", 0xFF000000);
			Brush("PhoneContrastForegroundBrush", 0xFF000000);
			Brush("PhoneContrastBackgroundBrush", 0xFFFFFFFF);
			Brush("PhoneDisabledBrush", 0x66FFFFFF);
			Brush("PhoneProgressBarBackgroundBrush", 0x19FFFFFF);
			Brush("PhoneTextCaretBrush", 0xFF000000);
			Brush("PhoneTextBoxBrush", 0xBFFFFFFF);
			Brush("PhoneTextBoxForegroundBrush", 0xFF000000);
			Brush("PhoneTextBoxEditBackgroundBrush", 0xFFFFFFFF);
			Brush("PhoneTextBoxReadOnlyBrush", 0x77000000);
			Brush("PhoneSubtleBrush", 0x99FFFFFF);
			Brush("PhoneTextBoxSelectionForegroundBrush", 0xFFFFFFFF);
			Brush("PhoneButtonBasePressedForegroundBrush", 0xFF000000);
			Brush("PhoneTextHighContrastBrush", 0xFFFFFFFF);
			Brush("PhoneTextMidContrastBrush", 0x99FFFFFF);
			Brush("PhoneTextLowContrastBrush", 0x73FFFFFF);
			Brush("PhoneSemitransparentBrush", 0xAA000000);
			Brush("PhoneChromeBrush", 0xFF1F1F1F);
			Brush("PhoneInactiveBrush", 0x33FFFFFF);
			Brush("PhoneInverseInactiveBrush", 0xFFCCCCCC);
			Brush("PhoneInverseBackgroundBrush", 0xFFFFFFFF);
			Brush("PhoneBorderBrush", 0xBFFFFFFF);
			Brush("PhoneRadioCheckBoxBrush", 0xBFFFFFFF);
			Brush("PhoneRadioCheckBoxCheckBrush", 0xFF000000);
			Brush("PhoneRadioCheckBoxBorderBrush", 0xFFFFFFFF);
			Brush("PhoneRadioButtonUncheckedBackgroundBrush", 0xBFFFFFFF);
			Brush("PhoneAccentBrush", 0xFF1BA1E2);
			r.Add("PhoneLightThemeVisibility", Visibility.Collapsed);
			r.Add("PhoneFontFamilyNormal", new FontFamily("Segoe WP"));
			r.Add("PhoneFontSizeSmall", 18.667);
			r.Add("PhoneFontSizeNormal", 20.0);
			r.Add("PhoneFontSizeMedium", 22.667);
			r.Add("PhoneFontSizeMediumLarge", 25.333);
			r.Add("PhoneFontSizeLarge", 32.0);
			// These are empty styles here; on the phone they set the font family, font size and
			// foreground of the text.
			foreach (string key in new[] { "PhoneTextNormalStyle", "PhoneTextSubtleStyle", "PhoneTextLargeStyle", "PhoneTextExtraLargeStyle",
				"PhoneTextTitle1Style", "PhoneTextTitle2Style", "PhoneTextTitle3Style", "PhoneTextAccentStyle" })
				r.Add(key, new Style { TargetType = typeof(TextBlock) });
			r.Add("PhoneTextBoxBase", new Style { TargetType = typeof(TextBox) });
			return r;
		}
	}
}
