/*
 * Numbers seventeen theme colour and brush keys consecutively from zero, so an unset value reads
 * as White.
 */
namespace MyTrax
{

	public enum ThemeColorEnumeration
	{
		White=0,
		White2=1,
		Black=2,
		Black2=3,
		DisabledBrush=4,
		ProgressBarBackgroundBrush=5,
		TextBoxBrush=6,
		TextBoxReadOnlyBrush=7,
		SubtleBrush=8,
		TextMidContrastBrush=9,
		TextLowContrastBrush=10,
		SemitransparentBrush=11,
		ChromeBrush=12,
		InactiveBrush=13,
		InverseInactiveBrush=14,
		BorderBrush=15,
		ButtonBackgound=16
	}
}
