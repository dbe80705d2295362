// Stands in for Silverlight's input events (gestures, keys, mouse, manipulation) and the TextBox input scope.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows.Input
{
	public class GestureEventArgs : RoutedEventArgs
	{
		public Point Position { get; set; }
		public bool Handled { get; set; }
		/// <summary>
		/// The relativeTo argument is ignored and the stored Position is returned as it is; the
		/// phone gives the point relative to that element.
		/// </summary>
		public Point GetPosition(UIElement relativeTo) => Position;
	}

	public enum Key { None = 0, Enter = 3, Unknown = 255 }

	public class KeyEventArgs : RoutedEventArgs
	{
		public Key Key { get; set; }
		public bool Handled { get; set; }
	}

	public delegate void KeyEventHandler(object sender, KeyEventArgs e);

	public class MouseEventArgs : RoutedEventArgs
	{
		public Point Position { get; set; }
		/// <summary>
		/// The relativeTo argument is ignored here too, unlike Silverlight, which measures the
		/// position from that element.
		/// </summary>
		public Point GetPosition(UIElement relativeTo) => Position;
	}

	public class MouseButtonEventArgs : MouseEventArgs
	{
		public bool Handled { get; set; }
	}

	public delegate void MouseEventHandler(object sender, MouseEventArgs e);

	public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

	public sealed class ManipulationDelta
	{
		public Point Translation { get; set; }
		public Point Scale { get; set; }
	}

	public class ManipulationStartedEventArgs : RoutedEventArgs
	{
		public bool Handled { get; set; }
	}

	public class ManipulationDeltaEventArgs : RoutedEventArgs
	{
		public ManipulationDelta DeltaManipulation { get; set; } = new ManipulationDelta();
		public bool Handled { get; set; }
	}

	public class ManipulationCompletedEventArgs : RoutedEventArgs
	{
		public bool Handled { get; set; }
	}

	public enum InputScopeNameValue { Default = 0, Url = 1, FileName = 4, Number = 29, Text = 49, TelephoneLocalNumber = 34, NumberSpecial = 1004 }

	public class InputScopeName : DependencyObject
	{
		public InputScopeNameValue NameValue { get; set; }
	}

	public class InputScope : DependencyObject
	{
		public IList Names { get; set; } = new List<InputScopeName>();
	}
}
