/*
 * Numbers the two themes; White is zero and so is the default.
 */
namespace MyTrax
{
	public enum ThemesEnumeration
	{
		White=0,
		Black=1
	}
}
