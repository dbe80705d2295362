// Stands in for the phone shell: the application bar (its buttons and menu items are real lists), the system tray,
// the idle detection settings and PhoneApplicationService, whose lifecycle events the host raises.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Phone.Shell
{
	public enum ApplicationBarMode { Default, Minimized }

	public interface IApplicationBarMenuItem
	{
		bool IsEnabled { get; set; }
		string Text { get; set; }
		event EventHandler Click;
	}

	public interface IApplicationBarIconButton : IApplicationBarMenuItem
	{
		Uri IconUri { get; set; }
	}

	public interface IApplicationBar
	{
		bool IsVisible { get; set; }
		bool IsMenuEnabled { get; set; }
		double Opacity { get; set; }
		ApplicationBarMode Mode { get; set; }
		ApplicationBarItems<ApplicationBarIconButton> Buttons { get; }
		ApplicationBarItems<ApplicationBarMenuItem> MenuItems { get; }
	}

	// Buttons and MenuItems: an IList (as on the phone) whose indexer gives the item's own type.
	public sealed class ApplicationBarItems<T> : List<T>, IList where T : class
	{
		int IList.Add(object value) { Add((T)value); return Count - 1; }
	}

	public class ApplicationBar : IApplicationBar
	{
		public bool IsVisible { get; set; } = true;
		public bool IsMenuEnabled { get; set; } = true;
		public double Opacity { get; set; } = 1;
		public ApplicationBarMode Mode { get; set; }
		public ApplicationBarItems<ApplicationBarIconButton> Buttons { get; } = new ApplicationBarItems<ApplicationBarIconButton>();
		public ApplicationBarItems<ApplicationBarMenuItem> MenuItems { get; } = new ApplicationBarItems<ApplicationBarMenuItem>();
	}

	public class ApplicationBarMenuItem : IApplicationBarMenuItem
	{
		public ApplicationBarMenuItem() { }
		string text;

		public bool IsEnabled { get; set; } = true;

		// As the phone's, a label can't be null or empty.
		public string Text
		{
			get { return text; }
			set { text = string.IsNullOrEmpty(value) ? throw new ArgumentException("Text can't be empty") : value; }
		}

		public event EventHandler Click;

		// The host's part: a tap on the item or button.
		public void PerformClick()
		{
			if (IsEnabled)
				Click?.Invoke(this, EventArgs.Empty);
		}
	}

	public class ApplicationBarIconButton : ApplicationBarMenuItem, IApplicationBarIconButton
	{
		public ApplicationBarIconButton() { }
		public ApplicationBarIconButton(Uri iconUri) { IconUri = iconUri; }
		public Uri IconUri { get; set; }
	}

	public static class SystemTray
	{
		public static bool IsVisible { get; set; } = true;
	}

	public enum IdleDetectionMode { Enabled, Disabled }

	public class LaunchingEventArgs : EventArgs { }
	public class ClosingEventArgs : EventArgs { }
	public class DeactivatedEventArgs : EventArgs { }
	public class RunningInBackgroundEventArgs : EventArgs { }

	public class ActivatedEventArgs : EventArgs
	{
		public ActivatedEventArgs(bool preserved) { IsApplicationInstancePreserved = preserved; }
		public bool IsApplicationInstancePreserved { get; }
	}

	public class PhoneApplicationService
	{
		public PhoneApplicationService() { Current = this; }

		public static PhoneApplicationService Current { get; private set; }
		public IdleDetectionMode UserIdleDetectionMode { get; set; }
		public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }

		public event EventHandler<LaunchingEventArgs> Launching;
		public event EventHandler<ClosingEventArgs> Closing;
		public event EventHandler<ActivatedEventArgs> Activated;
		public event EventHandler<DeactivatedEventArgs> Deactivated;
		public event EventHandler<RunningInBackgroundEventArgs> RunningInBackground;

		// The host's part: the phone's lifecycle.
		public void RaiseLaunching() => Launching?.Invoke(this, new LaunchingEventArgs());
		public void RaiseClosing() => Closing?.Invoke(this, new ClosingEventArgs());
		public void RaiseDeactivated() => Deactivated?.Invoke(this, new DeactivatedEventArgs());
		public void RaiseActivated(bool preserved) => Activated?.Invoke(this, new ActivatedEventArgs(preserved));
	}
}
