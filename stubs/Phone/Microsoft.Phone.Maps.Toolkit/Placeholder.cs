// Stands in for the phone's Microsoft.Phone.Maps.Toolkit namespace: the code imports it but uses none of its types.
namespace Microsoft.Phone.Maps.Toolkit
{
	internal static class Placeholder { }
}
