// Stand-in for Windows.System.UserProfile (and so Windows.System): the code only names the namespaces, so they hold no type of the phone.
namespace Windows.System.UserProfile
{
	internal static class Placeholder
	{
	}
}
