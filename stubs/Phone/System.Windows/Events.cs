// Stands in for Silverlight's routed event arguments and handlers of System.Windows.
namespace System.Windows
{
	public class RoutedEventArgs : EventArgs
	{
		public object OriginalSource { get; set; }
	}

	public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

	public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
	{
		public RoutedPropertyChangedEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
		public T OldValue { get; }
		public T NewValue { get; }
	}

	public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);
}
