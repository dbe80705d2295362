// Stands in for Silverlight's System.Windows.Ink namespace: the code imports it but uses none of its types.
namespace System.Windows.Ink
{
	internal static class Placeholder { }
}
