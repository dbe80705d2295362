// Stands in for the phone SDK's page, Pivot, Panorama and WebBrowser: they hold what the code and XAML set;
// the WebBrowser loads nothing (its events fire only when the host raises them).
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
	public enum SupportedPageOrientation { Portrait = 1, Landscape = 2, PortraitOrLandscape = 3 }

	public enum PageOrientation { None = 0, Portrait = 1, Landscape = 2 }

	public class PhoneApplicationPage : Page
	{
		public IApplicationBar ApplicationBar { get; set; }
		public SupportedPageOrientation SupportedOrientations { get; set; }
		public PageOrientation Orientation { get; set; }
		public event EventHandler<CancelEventArgs> BackKeyPress;

		protected virtual void OnBackKeyPress(CancelEventArgs e) => BackKeyPress?.Invoke(this, e);
		internal void RaiseBackKeyPress(CancelEventArgs e) => OnBackKeyPress(e);
	}

	public class Pivot : Selector
	{
		public Pivot() { SelectsFirst = true; }
		public object Title { get; set; }
	}

	public class PivotItem : ContentControl
	{
		public object Header { get; set; }
	}

	public class Panorama : Selector
	{
		public Panorama() { SelectsFirst = true; }
		public object Title { get; set; }
	}

	public class PanoramaItem : ContentControl
	{
		public object Header { get; set; }
	}

	public class NotifyEventArgs : EventArgs
	{
		public NotifyEventArgs(string value) { Value = value; }
		public string Value { get; }
	}

	public class WebBrowser : Control
	{
		public Uri Source { get; set; }
		public bool IsScriptEnabled { get; set; }

		public event LoadCompletedEventHandler LoadCompleted;
		public event EventHandler<NotifyEventArgs> ScriptNotify;
		public event NavigationFailedEventHandler NavigationFailed;

		public void Navigate(Uri uri) => Source = uri;
		public void NavigateToString(string html) => Source = null;
		public Task ClearCookiesAsync() => Task.CompletedTask;
		public Task ClearInternetCacheAsync() => Task.CompletedTask;
	}
}
