// Stands in for Silverlight's DependencyObject, UIElement and FrameworkElement: properties store their values,
// the tree keeps parents and children, Loaded/Unloaded fire when the tree is shown, bindings follow the DataContext.
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
	public class DependencyObject
	{
		internal Dictionary<string, object> Attached = new Dictionary<string, object>();

		public System.Windows.Threading.Dispatcher Dispatcher => System.Windows.Threading.Dispatcher.UI;

		// The host's part: raises an event of this object as the phone would (Tap, Hold and DoubleTap bubble up).
		public void RaiseEvent(string name, EventArgs e)
		{
			for (object target = this; target != null; target = (target as FrameworkElement)?.Parent)
			{
				for (Type t = target.GetType(); t != null; t = t.BaseType)
				{
					FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
					if (f != null && typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						try
						{
							(f.GetValue(target) as Delegate)?.DynamicInvoke(target, e);
						}
						catch (TargetInvocationException x)
						{
							System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(x.InnerException).Throw();
						}
						break;
					}
				}
				if (!(e is GestureEventArgs g) || g.Handled)
					return;
			}
		}
	}

	public class UIElement : DependencyObject
	{
		Visibility visibility;

		public Visibility Visibility
		{
			get { return visibility; }
			set { visibility = value; VisibilityChanged(); }
		}

		internal virtual void VisibilityChanged() { }

		public double Opacity { get; set; } = 1;
		public Transform RenderTransform { get; set; }
		public Point RenderTransformOrigin { get; set; }
		public bool IsHitTestVisible { get; set; } = true;
		public Geometry Clip { get; set; }
		public CacheMode CacheMode { get; set; }
		public bool UseLayoutRounding { get; set; }
		public Size DesiredSize { get; private set; }

		public event EventHandler<GestureEventArgs> Tap;
		public event EventHandler<GestureEventArgs> DoubleTap;
		public event EventHandler<GestureEventArgs> Hold;
		public event MouseButtonEventHandler MouseLeftButtonDown;
		public event MouseButtonEventHandler MouseLeftButtonUp;
		public event MouseEventHandler MouseMove;
		public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;
		public event EventHandler<ManipulationDeltaEventArgs> ManipulationDelta;
		public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;
		public event RoutedEventHandler GotFocus;
		public event RoutedEventHandler LostFocus;
		public event KeyEventHandler KeyUp;

		// No layout is computed.
		public void Measure(Size availableSize) { }
		public void Arrange(Rect finalRect) { }
		public void InvalidateArrange() { }
	}

	public class FrameworkElement : UIElement
	{
		ResourceDictionary resources;
		object dataContext;
		bool hasDataContext;
		internal readonly List<FrameworkElement> LogicalChildren = new List<FrameworkElement>();
		internal Dictionary<string, object> NameScope;
		internal List<KeyValuePair<PropertyInfo, Binding>> Bindings;
		internal bool IsLoaded;

		public string Name { get; set; }
		public Thickness Margin { get; set; }
		public double Width { get; set; } = double.NaN;
		public double Height { get; set; } = double.NaN;
		public double MinHeight { get; set; }
		public double MaxHeight { get; set; } = double.PositiveInfinity;
		// No layout: an element is as large as it was told to be.
		public double ActualWidth => double.IsNaN(Width) ? 0 : Width;
		public double ActualHeight => double.IsNaN(Height) ? 0 : Height;
		public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
		public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
		public object Tag { get; set; }
		public Style Style { get; set; }
		public FrameworkElement Parent { get; private set; }

		public ResourceDictionary Resources
		{
			get { return resources ?? (resources = new ResourceDictionary()); }
			set { resources = value; }
		}

		public object DataContext
		{
			get { return hasDataContext ? dataContext : Parent?.DataContext; }
			set { dataContext = value; hasDataContext = true; RefreshBindings(); }
		}

		public event RoutedEventHandler Loaded;
		public event RoutedEventHandler Unloaded;

		public object FindName(string name)
		{
			for (FrameworkElement fe = this; fe != null; fe = fe.Parent)
				if (fe.NameScope != null)
					return fe.NameScope.TryGetValue(name, out object found) ? found : null;
			return null;
		}

		internal bool HasResource(object key) => resources != null && resources.Contains(key);

		internal void AddLogicalChild(object child)
		{
			if (child is FrameworkElement fe)
			{
				// An element that already has a parent is silently moved here; Silverlight throws
				// instead when it is added to a second parent.
				fe.Parent?.RemoveLogicalChild(fe);
				fe.Parent = this;
				LogicalChildren.Add(fe);
				fe.RefreshBindings();
				if (IsLoaded)
					fe.SetLoaded(true);
			}
		}

		internal void RemoveLogicalChild(object child)
		{
			if (child is FrameworkElement fe && LogicalChildren.Remove(fe))
			{
				fe.Parent = null;
				if (fe.IsLoaded)
					fe.SetLoaded(false);
			}
		}

		// Loaded goes from the parent down, Unloaded likewise.
		internal void SetLoaded(bool loaded)
		{
			IsLoaded = loaded;
			if (loaded)
				RaiseLoaded();
			else
				Unloaded?.Invoke(this, new RoutedEventArgs());
			foreach (FrameworkElement child in LogicalChildren.ToArray())
				if (child.IsLoaded != loaded)
					child.SetLoaded(loaded);
		}

		internal virtual void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());

		internal void SetBinding(PropertyInfo property, Binding binding)
		{
			(Bindings ?? (Bindings = new List<KeyValuePair<PropertyInfo, Binding>>())).Add(new KeyValuePair<PropertyInfo, Binding>(property, binding));
			RefreshBindings();
		}

		// A binding reads its path from the DataContext (one way) whenever the DataContext changes.
		internal void RefreshBindings()
		{
			if (Bindings != null)
			{
				// The source's PropertyChanged is not followed here, so a property change on the
				// DataContext object is not seen; Silverlight updates the target in that case.
				object source = DataContext;
				foreach (KeyValuePair<PropertyInfo, Binding> b in Bindings)
				{
					object value = source;
					if (!string.IsNullOrEmpty(b.Value.Path) && b.Value.Path != ".")
						foreach (string part in b.Value.Path.Split('.'))
							value = value?.GetType().GetProperty(part)?.GetValue(value);
					Type type = b.Key.PropertyType;
					if (value != null && type == typeof(string))
						value = value.ToString();
					else if (value is string s && type != typeof(object))
						value = XamlLoader.ConvertTo(s, type);
					if (value == null ? !type.IsValueType : type.IsInstanceOfType(value))
						b.Key.SetValue(this, value);
				}
			}
			foreach (FrameworkElement child in LogicalChildren)
				if (!child.hasDataContext)
					child.RefreshBindings();
		}
	}
}
