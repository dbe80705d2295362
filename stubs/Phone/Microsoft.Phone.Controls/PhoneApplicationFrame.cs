// Stands in for the phone's PhoneApplicationFrame: navigation as the phone does it, one step per dispatcher turn.
// The Uri goes through UriMapper; the page class is the x:Class of the app's embedded .xaml at that path; the query
// string fills NavigationContext.QueryString; pages left with New stay on the back stack and are shown again by
// GoBack; the back key goes to the page's BackKeyPress first.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
	public class PhoneApplicationFrame : ContentControl
	{
		readonly List<JournalEntry> backStack = new List<JournalEntry>();
		readonly NavigationService service;
		Uri currentSource;

		public PhoneApplicationFrame() { service = new NavigationService(this); }

		public UriMapperBase UriMapper { get; set; }

		public event NavigatingCancelEventHandler Navigating;
		public event NavigatedEventHandler Navigated;
		public event NavigationFailedEventHandler NavigationFailed;

		public bool Navigate(Uri source)
		{
			Dispatcher.BeginInvoke(() => Go(source, NavigationMode.New, null));
			return true;
		}

		public bool CanGoBack => backStack.Count > 0;

		public void GoBack()
		{
			if (backStack.Count == 0)
				throw new InvalidOperationException("No entry in the back stack");
			// To the entry on top when asked, once: a GoBack asked for while the back key is handled makes one step with it.
			JournalEntry entry = backStack[backStack.Count - 1];
			Dispatcher.BeginInvoke(() => { if (backStack.Count > 0 && backStack[backStack.Count - 1] == entry) Go(entry.Source, NavigationMode.Back, entry.Content); });
		}

		public JournalEntry RemoveBackEntry()
		{
			if (backStack.Count == 0)
				return null;
			JournalEntry last = backStack[backStack.Count - 1];
			backStack.RemoveAt(backStack.Count - 1);
			return last;
		}

		// The host's part: the hardware back key. False when nothing handled it and the app would close.
		public bool PressBack()
		{
			var e = new CancelEventArgs();
			(Content as PhoneApplicationPage)?.RaiseBackKeyPress(e);
			if (e.Cancel)
				return true;
			if (backStack.Count == 0)
				return false;
			GoBack();
			return true;
		}

		void Go(Uri uri, NavigationMode mode, object existing)
		{
			var navigating = new NavigatingCancelEventArgs(uri, mode);
			Navigating?.Invoke(this, navigating);
			(Content as Page)?.OnNavigatingFrom(navigating);
			if (navigating.Cancel)
				return;
			Uri mapped = UriMapper?.MapUri(uri) ?? uri;
			string[] parts = mapped.OriginalString.Split(new[] { '?' }, 2);
			Page page;
			try
			{
				page = existing as Page ?? CreatePage(parts[0]);
			}
			catch (Exception ex)
			{
				var failed = new NavigationFailedEventArgs(uri, ex is TargetInvocationException ? ex.InnerException : ex);
				NavigationFailed?.Invoke(this, failed);
				if (!failed.Handled)
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed.Exception).Throw();
				return;
			}
			if (mode == NavigationMode.Back)
				backStack.RemoveAt(backStack.Count - 1);
			else if (Content != null)
				backStack.Add(new JournalEntry(currentSource, Content));
			var args = new NavigationEventArgs(page, uri, mode);
			(Content as Page)?.OnNavigatedFrom(args);
			var query = new Dictionary<string, string>();
			if (parts.Length > 1)
				foreach (string pair in parts[1].Split('&'))
				{
					string[] kv = pair.Split(new[] { '=' }, 2);
					if (kv[0] != "")
						query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
				}
			page.NavigationService = service;
			page.NavigationContext = new NavigationContext(query);
			currentSource = uri;
			Content = page;
			Navigated?.Invoke(this, args);
			page.OnNavigatedTo(args);
			page.SetLoaded(true);
		}

		static Page CreatePage(string path)
		{
			Assembly app = Application.Current.GetType().Assembly;
			var xaml = XamlLoader.Read(app, path) ?? throw new InvalidOperationException("No XAML at " + path);
			Type type = app.GetType(XamlLoader.ClassOf(xaml)) ?? throw new InvalidOperationException("No class for " + path);
			return (Page)Activator.CreateInstance(type);
		}
	}
}
