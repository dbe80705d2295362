// Stands in for Silverlight's Application and Deployment: the running app, its resources (seeded with the phone's
// theme keys) and LoadComponent, which builds an element tree from the app's embedded .xaml.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Interop;

namespace System.Windows
{
	public class Application
	{
		public static Application Current { get; private set; }

		public Application()
		{
			Current = this;
			System.Windows.Threading.Dispatcher.UI.BindToCurrentThread();
		}

		public ResourceDictionary Resources { get; set; } = ThemeResources.Create();
		public UIElement RootVisual { get; set; }
		public SilverlightHost Host { get; } = new SilverlightHost();
		public IList ApplicationLifetimeObjects { get; } = new List<object>();

		public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

		public static void LoadComponent(object component, Uri resourceLocator) => XamlLoader.Load(component, resourceLocator);

		// An exception escaping a dispatched call goes to UnhandledException first; true when a handler took it.
		internal bool OnUnhandledException(Exception e)
		{
			var args = new ApplicationUnhandledExceptionEventArgs(e);
			UnhandledException?.Invoke(this, args);
			return args.Handled;
		}
	}

	public class ApplicationUnhandledExceptionEventArgs : EventArgs
	{
		public ApplicationUnhandledExceptionEventArgs(Exception e) { ExceptionObject = e; }
		public Exception ExceptionObject { get; set; }
		public bool Handled { get; set; }
	}

	public class Deployment : DependencyObject
	{
		public static Deployment Current { get; } = new Deployment();
	}

	public class ResourceDictionary : DependencyObject
	{
		readonly Dictionary<object, object> items = new Dictionary<object, object>();

		public object this[object key]
		{
			get { return items.TryGetValue(key, out object value) ? value : null; }
			set { items[key] = value; }
		}

		public void Add(object key, object value) => items.Add(key, value);
		public bool Contains(object key) => items.ContainsKey(key);
		public void Remove(object key) => items.Remove(key);
	}
}
