// Stands in for Silverlight's System.Windows.Resources namespace: the code imports it but uses none of its types.
namespace System.Windows.Resources
{
	internal static class Placeholder { }
}
