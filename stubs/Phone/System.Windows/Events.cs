// Stands in for Silverlight's routed event arguments and handlers of System.Windows.
namespace System.Windows
{
	public class RoutedEventArgs : EventArgs { }

	public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

	public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs { }

	public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);
}
