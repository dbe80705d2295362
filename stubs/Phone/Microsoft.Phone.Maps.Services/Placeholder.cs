// Stands in for the phone's Microsoft.Phone.Maps.Services namespace: the code imports it but uses none of its types.
namespace Microsoft.Phone.Maps.Services
{
	internal static class Placeholder { }
}
