// Stands in for the Microsoft.Phone.Controls.Primitives namespace: the code imports it but uses none of its types.
namespace Microsoft.Phone.Controls.Primitives
{
	internal static class Placeholder { }
}
