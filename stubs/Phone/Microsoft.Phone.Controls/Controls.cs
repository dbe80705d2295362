// Stands in for the phone SDK's page, Pivot, Panorama and WebBrowser: they hold what the code and XAML set;
// the WebBrowser loads a page through the default proxy and raises ScriptNotify for each window.external.notify('…') in it;
// a collapsed one gets Loaded when it is first shown.
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Text.RegularExpressions;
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

		bool loadPending;

		// As on the phone, a collapsed browser gets Loaded once it is shown in a loaded page, not before.
		internal override void RaiseLoaded()
		{
			loadPending = Visibility == System.Windows.Visibility.Collapsed;
			if (!loadPending)
				base.RaiseLoaded();
		}

		internal override void VisibilityChanged()
		{
			if (loadPending && IsLoaded)
				RaiseLoaded();
		}

		public async void Navigate(Uri uri)
		{
			Source = uri;
			Html = null;
			string html;
			try { html = await new HttpClient().GetStringAsync(uri); }
			catch (Exception ex) { NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(uri, ex)); return; }
			LoadCompleted?.Invoke(this, new NavigationEventArgs(null, uri, NavigationMode.New));
			if (IsScriptEnabled)
				foreach (Match m in Regex.Matches(html, @"window\.external\.notify\('([^']*)'\)"))
					ScriptNotify?.Invoke(this, new NotifyEventArgs(m.Groups[1].Value));
		}
		public void NavigateToString(string html)
		{
			Source = null;
			Html = html;
		}

		// The host's part: the HTML last given to NavigateToString, which the screen shows.
		internal string Html { get; private set; }
		public Task ClearCookiesAsync() => Task.CompletedTask;
		public Task ClearInternetCacheAsync() => Task.CompletedTask;
	}
}
