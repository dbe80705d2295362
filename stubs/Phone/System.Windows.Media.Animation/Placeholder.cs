// Stands in for Silverlight's System.Windows.Media.Animation namespace: the code imports it but uses none of its
// types (no renderer: nothing would be animated).
namespace System.Windows.Media.Animation
{
	internal static class Placeholder { }
}
