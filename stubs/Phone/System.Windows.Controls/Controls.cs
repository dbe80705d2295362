// Stands in for Silverlight's controls: each property stores its value; children, content and items join the
// element tree; setting Text, IsChecked, SelectedIndex or Value raises the change event as Silverlight does.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
	public class Control : FrameworkElement
	{
		public bool IsEnabled { get; set; } = true;
		public Brush Foreground { get; set; }
		public Brush Background { get; set; }
		public Brush BorderBrush { get; set; }
		public Thickness BorderThickness { get; set; }
		public Thickness Padding { get; set; }
		public double FontSize { get; set; }
		public FontFamily FontFamily { get; set; }
		public FontWeight FontWeight { get; set; }
		public ControlTemplate Template { get; set; }
	}

	public class ContentControl : Control
	{
		object content;

		public object Content
		{
			get { return content; }
			set { RemoveLogicalChild(content); content = value; AddLogicalChild(value); }
		}
	}

	public class UserControl : Control
	{
		UIElement content;

		public UIElement Content
		{
			get { return content; }
			set { RemoveLogicalChild(content); content = value; AddLogicalChild(value); }
		}
	}

	public class Page : UserControl
	{
		public string Title { get; set; }
		public System.Windows.Navigation.NavigationService NavigationService { get; internal set; }
		public System.Windows.Navigation.NavigationContext NavigationContext { get; internal set; }

		protected internal virtual void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e) { }
		protected internal virtual void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e) { }
		protected internal virtual void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e) { }
	}

	public class Panel : FrameworkElement
	{
		public Panel() { Children = new UIElementCollection(this); }
		public Brush Background { get; set; }
		public UIElementCollection Children { get; }
	}

	public class Canvas : Panel { }

	public enum Orientation { Vertical, Horizontal }

	public class StackPanel : Panel
	{
		public Orientation Orientation { get; set; }
	}

	public class Grid : Panel
	{
		public Collection<RowDefinition> RowDefinitions { get; } = new Collection<RowDefinition>();
		public Collection<ColumnDefinition> ColumnDefinitions { get; } = new Collection<ColumnDefinition>();
	}

	public sealed class RowDefinition : DependencyObject
	{
		public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star);
	}

	public sealed class ColumnDefinition : DependencyObject
	{
		public GridLength Width { get; set; } = new GridLength(1, GridUnitType.Star);
	}

	public class Border : FrameworkElement
	{
		UIElement child;

		public UIElement Child
		{
			get { return child; }
			set { RemoveLogicalChild(child); child = value; AddLogicalChild(value); }
		}

		public Brush Background { get; set; }
		public Brush BorderBrush { get; set; }
		public Thickness BorderThickness { get; set; }
		public CornerRadius CornerRadius { get; set; }
		public Thickness Padding { get; set; }
	}

	public class TextBlock : FrameworkElement
	{
		string text = "";

		// Null text is shown as empty text, as in Silverlight.
		public string Text { get { return text; } set { text = value ?? ""; } }
		public Brush Foreground { get; set; }
		public double FontSize { get; set; }
		public FontFamily FontFamily { get; set; }
		public FontWeight FontWeight { get; set; }
		public TextWrapping TextWrapping { get; set; }
		public TextTrimming TextTrimming { get; set; }
		public TextAlignment TextAlignment { get; set; }
	}

	public class TextChangedEventArgs : RoutedEventArgs { }

	public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

	public class TextBox : Control
	{
		string text = "";

		public string Text
		{
			get { return text; }
			set
			{
				value = value ?? "";
				if (value == text)
					return;
				text = value;
				TextChanged?.Invoke(this, new TextChangedEventArgs());
			}
		}

		public bool IsReadOnly { get; set; }
		public bool AcceptsReturn { get; set; }
		public TextWrapping TextWrapping { get; set; }
		public InputScope InputScope { get; set; }
		public event TextChangedEventHandler TextChanged;
		/// <summary>
		/// Does nothing here; in Silverlight it selects the whole text of the box.
		/// </summary>
		public void SelectAll() { }
	}


	public class Image : FrameworkElement
	{
		public ImageSource Source { get; set; }
		public Stretch Stretch { get; set; } = Stretch.Uniform;
	}

	public class Button : ButtonBase { }
	public class HyperlinkButton : ButtonBase { }

	public class CheckBox : ToggleButton { }

	public class RadioButton : ToggleButton
	{
		public string GroupName { get; set; }

		// Checking one radio button unchecks the others of its group (or, without a group, of its parent).
		protected override void OnChecked()
		{
			FrameworkElement scope = this;
			if (GroupName == null)
				scope = Parent;
			else
				while (scope.Parent != null)
					scope = scope.Parent;
			Uncheck(scope);
			base.OnChecked();
		}

		void Uncheck(FrameworkElement e)
		{
			if (e is RadioButton r && r != this && r.GroupName == GroupName && r.IsChecked == true)
				r.IsChecked = false;
			if (e != null && (GroupName != null || e == Parent))
				foreach (FrameworkElement child in e.LogicalChildren.ToArray())
					Uncheck(child);
		}
	}

	public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }

	public class ScrollViewer : ContentControl
	{
		public ScrollBarVisibility VerticalScrollBarVisibility { get; set; } = ScrollBarVisibility.Visible;
	}

	public class Slider : RangeBase
	{
		public Orientation Orientation { get; set; } = Orientation.Horizontal;
	}

	public class ListBox : Selector { }

	public class ItemsControl : Control
	{
		IEnumerable itemsSource;

		public ItemsControl() { Items = new ItemCollection(this); }

		/// <summary>
		/// Items may be changed here even while ItemsSource is set; Silverlight throws
		/// InvalidOperationException in that case.
		/// </summary>
		public ItemCollection Items { get; }
		public DataTemplate ItemTemplate { get; set; }
		public ItemsPanelTemplate ItemsPanel { get; set; }

		// Items then show the source's items, and follow it while it raises CollectionChanged.
		public IEnumerable ItemsSource
		{
			get { return itemsSource; }
			set
			{
				if (itemsSource is INotifyCollectionChanged old)
					old.CollectionChanged -= SourceChanged;
				itemsSource = value;
				if (value is INotifyCollectionChanged now)
					now.CollectionChanged += SourceChanged;
				SourceChanged(null, null);
			}
		}

		void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Items.Clear();
			if (itemsSource != null)
				foreach (object item in itemsSource)
					Items.Add(item);
		}

		internal virtual void OnItemsChanged() { }
	}

	public sealed class ItemCollection : Collection<object>
	{
		readonly ItemsControl owner;

		internal ItemCollection(ItemsControl owner) { this.owner = owner; }

		protected override void InsertItem(int index, object item)
		{
			base.InsertItem(index, item);
			owner.AddLogicalChild(item);
			owner.OnItemsChanged();
		}

		protected override void RemoveItem(int index)
		{
			owner.RemoveLogicalChild(this[index]);
			base.RemoveItem(index);
			owner.OnItemsChanged();
		}

		protected override void SetItem(int index, object item)
		{
			owner.RemoveLogicalChild(this[index]);
			base.SetItem(index, item);
			owner.AddLogicalChild(item);
			owner.OnItemsChanged();
		}

		protected override void ClearItems()
		{
			foreach (object item in this)
				owner.RemoveLogicalChild(item);
			base.ClearItems();
			owner.OnItemsChanged();
		}
	}

	public sealed class UIElementCollection : Collection<UIElement>
	{
		readonly FrameworkElement owner;

		internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

		protected override void InsertItem(int index, UIElement item)
		{
			base.InsertItem(index, item);
			owner.AddLogicalChild(item);
		}

		protected override void RemoveItem(int index)
		{
			owner.RemoveLogicalChild(this[index]);
			base.RemoveItem(index);
		}

		protected override void SetItem(int index, UIElement item)
		{
			owner.RemoveLogicalChild(this[index]);
			base.SetItem(index, item);
			owner.AddLogicalChild(item);
		}

		protected override void ClearItems()
		{
			foreach (UIElement item in this)
				owner.RemoveLogicalChild(item);
			base.ClearItems();
		}
	}

	public class SelectionChangedEventArgs : RoutedEventArgs { }

	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

	public sealed class ControlTemplate : FrameworkTemplate
	{
		public Type TargetType { get; set; }
	}

	public sealed class ItemsPanelTemplate : FrameworkTemplate { }
}
