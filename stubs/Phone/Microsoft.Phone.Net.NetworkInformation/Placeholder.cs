// Stand-in for Microsoft.Phone.Net.NetworkInformation: the code only names the namespace (it asks System.Net.NetworkInformation), so it holds no type of the phone.
namespace Microsoft.Phone.Net.NetworkInformation
{
	internal static class Placeholder
	{
	}
}
