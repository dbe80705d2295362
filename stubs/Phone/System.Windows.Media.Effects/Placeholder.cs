// Stands in for Silverlight's System.Windows.Media.Effects namespace: the code imports it but uses none of its types.
namespace System.Windows.Media.Effects
{
	internal static class Placeholder { }
}
