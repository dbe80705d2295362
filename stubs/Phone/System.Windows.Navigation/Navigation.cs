// Stands in for Silverlight's page navigation types: a page's NavigationService (its frame's journal), the query
// string of its Uri, the event arguments and the UriMapperBase the frame maps through.
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Phone.Controls;

namespace System.Windows.Navigation
{
	public sealed class NavigationService
	{
		readonly PhoneApplicationFrame frame;

		internal NavigationService(PhoneApplicationFrame frame) { this.frame = frame; }

		public bool Navigate(Uri source) => frame.Navigate(source);
		public void GoBack() => frame.GoBack();
		public bool CanGoBack => frame.CanGoBack;
		public JournalEntry RemoveBackEntry() => frame.RemoveBackEntry();
	}

	public sealed class JournalEntry
	{
		internal JournalEntry(Uri source, object content) { Source = source; Content = content; }
		public Uri Source { get; }
		internal object Content;
	}

	public sealed class NavigationContext
	{
		internal NavigationContext(IDictionary<string, string> query) { QueryString = query; }
		public IDictionary<string, string> QueryString { get; }
	}

	/// <summary>
	/// Only New and Back exist here; the phone's enum also has Forward and Refresh.
	/// </summary>
	public enum NavigationMode { New, Back }

	public class NavigationEventArgs : EventArgs
	{
		public NavigationEventArgs(object content, Uri uri, NavigationMode mode) { Content = content; Uri = uri; NavigationMode = mode; }
		public object Content { get; }
		public Uri Uri { get; }
		public NavigationMode NavigationMode { get; }
	}

	public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
	public delegate void LoadCompletedEventHandler(object sender, NavigationEventArgs e);

	public class NavigatingCancelEventArgs : CancelEventArgs
	{
		public NavigatingCancelEventArgs(Uri uri, NavigationMode mode) { Uri = uri; NavigationMode = mode; }
		public Uri Uri { get; }
		public NavigationMode NavigationMode { get; }
	}

	public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

	public class NavigationFailedEventArgs : EventArgs
	{
		public NavigationFailedEventArgs(Uri uri, Exception exception) { Uri = uri; Exception = exception; }
		public Uri Uri { get; }
		public Exception Exception { get; }
		public bool Handled { get; set; }
	}

	public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

	public abstract class UriMapperBase : DependencyObject
	{
		public abstract Uri MapUri(Uri uri);
	}
}
