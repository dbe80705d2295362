// Stands in for the Windows Phone Toolkit controls the app uses: ListPicker, DatePicker, PerformanceProgressBar and
// the GestureService/GestureListener with its gesture arguments. They hold values; gestures come from the host.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
	public class ListPicker : Selector
	{
		public ListPicker() { SelectsFirst = true; }
		public object Header { get; set; }
		public DataTemplate FullModeItemTemplate { get; set; }
		public string DisplayMemberPath { get; set; }
	}

	public class ListPickerItem : ContentControl { }

	public class DatePicker : Control
	{
		public DateTime? Value { get; set; } = DateTime.Now.Date;
		public object Header { get; set; }
	}

	public class PerformanceProgressBar : Control
	{
		public bool IsIndeterminate { get; set; }
	}

	public static class GestureService
	{
		public static void SetGestureListener(DependencyObject obj, GestureListener value)
		{
			obj.Attached["GestureService.GestureListener"] = value;
			if (obj is UIElement element)
				value.Listen(element);
		}
	}

	public class GestureListener : DependencyObject
	{
		public event EventHandler<GestureEventArgs> Tap;
		public event EventHandler<GestureEventArgs> DoubleTap;
		public event EventHandler<GestureEventArgs> Hold;
		public event EventHandler<GestureEventArgs> GestureBegin;
		public event EventHandler<GestureEventArgs> GestureCompleted;
		public event EventHandler<DragStartedGestureEventArgs> DragStarted;
		public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
		public event EventHandler<DragCompletedGestureEventArgs> DragCompleted;
		public event EventHandler<FlickGestureEventArgs> Flick;
		public event EventHandler<PinchStartedGestureEventArgs> PinchStarted;
		public event EventHandler<PinchGestureEventArgs> PinchDelta;
		public event EventHandler<PinchGestureEventArgs> PinchCompleted;

		// The host's touches on the element reach the listener as the toolkit's gestures: a finger down begins one,
		// a tap, double tap or hold completes it.
		internal void Listen(UIElement element)
		{
			// Only begin, tap, double tap and hold are raised in this stub; the drag, flick and
			// pinch events never fire, unlike the toolkit, which raises them from touch input.
			element.MouseLeftButtonDown += (sender, e) => GestureBegin?.Invoke(element, new GestureEventArgs { Position = e.Position });
			element.Tap += (sender, e) => Complete(Tap, element, e.Position);
			element.DoubleTap += (sender, e) => Complete(DoubleTap, element, e.Position);
			element.Hold += (sender, e) => Complete(Hold, element, e.Position);
		}

		void Complete(EventHandler<GestureEventArgs> gesture, UIElement element, Point at)
		{
			gesture?.Invoke(element, new GestureEventArgs { Position = at });
			GestureCompleted?.Invoke(element, new GestureEventArgs { Position = at });
		}
	}

	public class GestureEventArgs : EventArgs
	{
		public Point Position { get; set; }
		public bool Handled { get; set; }
		/// <summary>
		/// The argument is ignored in this stub and the stored position is returned as is, unlike
		/// the toolkit, which gives the point relative to that element.
		/// </summary>
		public Point GetPosition(UIElement relativeTo) => Position;
	}

	public class DragStartedGestureEventArgs : GestureEventArgs { }

	public class DragDeltaGestureEventArgs : GestureEventArgs
	{
		public double HorizontalChange { get; set; }
		public double VerticalChange { get; set; }
	}

	public class DragCompletedGestureEventArgs : GestureEventArgs
	{
		public double HorizontalChange { get; set; }
		public double VerticalChange { get; set; }
	}

	public class FlickGestureEventArgs : GestureEventArgs { }

	public class MultiTouchGestureEventArgs : GestureEventArgs { }

	public class PinchStartedGestureEventArgs : MultiTouchGestureEventArgs { }

	public class PinchGestureEventArgs : MultiTouchGestureEventArgs
	{
		public double DistanceRatio { get; set; } = 1;
		public double TotalAngleDelta { get; set; }
	}
}
