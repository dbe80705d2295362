// Stands in for Silverlight's System.Windows.Documents namespace: the code imports it but uses none of its types.
namespace System.Windows.Documents
{
	internal static class Placeholder { }
}
