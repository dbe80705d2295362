/*
 * Numbers theme string property keys from zero to eighteen: two URLs first, then mostly button
 * images.
 */
namespace MyTrax
{
	public enum ThemeStringPropertyEnumeration
	{
		BackgroundUrl=0,
		ButtonBackgroundUrl=1,
		MapButtonImage=2,
		CompassButtonImage=3,
		NotesButtonImage=4,
		WaypointsButtonImage=5,
		FavoritesButtonImage=6,
		HelpersButtonImage=7,
		SearchButtonImage=8,
		ProfileButtonImage=9,
		SettingsButtonImage=10,
		InfoButtonImage=11,
		DownloadButtonImage=12,
		/// <summary>
		/// The opacity key sits between image keys, so the order does not group keys by kind.
		/// </summary>
		ButtonImageOpacity=13,
		WaypointsImage=14,
		RecordButtonImage=15,
		PauseButtonImage=16,
		TracksButtonImage=17,
		DatabaseButtonImage=18
	}
}
