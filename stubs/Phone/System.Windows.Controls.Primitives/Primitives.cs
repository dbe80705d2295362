// Stands in for Silverlight's control bases: ButtonBase (Click), ToggleButton (IsChecked and its events),
// RangeBase (Value and ValueChanged) and Selector (SelectedIndex/SelectedItem and SelectionChanged).
namespace System.Windows.Controls.Primitives
{
	public class ButtonBase : ContentControl
	{
		public event RoutedEventHandler Click;

		// The host's part: a tap on the button.
		public void PerformClick()
		{
			if (IsEnabled)
				OnClick();
		}

		protected virtual void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
	}

	public class ToggleButton : ButtonBase
	{
		bool? isChecked = false;

		public bool? IsChecked
		{
			get { return isChecked; }
			set
			{
				if (value == isChecked)
					return;
				isChecked = value;
				if (value == true)
					OnChecked();
				else if (value == false)
					Unchecked?.Invoke(this, new RoutedEventArgs());
			}
		}

		public event RoutedEventHandler Checked;

		public event RoutedEventHandler Unchecked;

		protected virtual void OnChecked() => Checked?.Invoke(this, new RoutedEventArgs());

		protected override void OnClick()
		{
			IsChecked = this is RadioButton ? true : IsChecked != true;
			base.OnClick();
		}
	}

	public class RangeBase : Control
	{
		double value;

		public double Minimum { get; set; }
		public double Maximum { get; set; } = 1;

		public double Value
		{
			get { return value; }
			set
			{
				double old = this.value;
				if (old == value)
					return;
				this.value = value;
				ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>());
			}
		}

		public event RoutedPropertyChangedEventHandler<double> ValueChanged;
	}

	public class Selector : ItemsControl
	{
		int selectedIndex = -1;
		internal bool SelectsFirst;

		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if (value == selectedIndex)
					return;
				selectedIndex = value;
				SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
			}
		}

		public object SelectedItem
		{
			get { return selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex] : null; }
			set { SelectedIndex = Items.IndexOf(value); }
		}

		public event SelectionChangedEventHandler SelectionChanged;

		// Pivot, Panorama and ListPicker always show an item: the first one once there is any (taken without
		// SelectionChanged, so that no handler runs while InitializeComponent is still filling the fields).
		internal override void OnItemsChanged()
		{
			if (selectedIndex >= Items.Count)
				SelectedIndex = Items.Count - 1;
			if (SelectsFirst && selectedIndex < 0 && Items.Count > 0)
				selectedIndex = 0;
		}
	}
}
