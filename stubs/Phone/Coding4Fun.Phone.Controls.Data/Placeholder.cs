// Stands in for the Coding4Fun.Phone.Controls.Data namespace: the code imports it but uses none of its types.
namespace Coding4Fun.Phone.Controls.Data
{
	internal static class Placeholder { }
}
