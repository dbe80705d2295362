// Stand-in for Microsoft.Phone.BackgroundTransfer: the code only names the namespace, so it holds no type of the phone.
namespace Microsoft.Phone.BackgroundTransfer
{
	internal static class Placeholder
	{
	}
}
