// Stands in for Silverlight's Binding, as {Binding} in XAML makes it: a path read from the DataContext.
namespace System.Windows.Data
{
	public enum BindingMode { TwoWay }

	public class Binding
	{
		public string Path { get; set; }
		public BindingMode Mode { get; set; }
	}
}
