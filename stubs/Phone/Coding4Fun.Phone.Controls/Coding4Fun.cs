// Stands in for the Coding4Fun toolkit controls the app uses: InputPrompt (shown until the host answers it) and
// ColorSlider (holds its colour; ColorChanged fires when it is set).
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Coding4Fun.Phone.Controls
{
	public enum PopUpResult { Cancelled, Ok }

	public class PopUpEventArgs<T, TPopUpResult> : EventArgs
	{
		public T Result { get; set; }
		public TPopUpResult PopUpResult { get; set; }
	}

	public class InputPrompt
	{
		// The prompt on screen, until the host answers it.
		public static InputPrompt Showing { get; private set; }

		public string Title { get; set; }
		public string Message { get; set; }
		public string Value { get; set; }
		public InputScope InputScope { get; set; }
		public event EventHandler<PopUpEventArgs<string, PopUpResult>> Completed;

		public void Show() => Showing = this;

		// The host's part: the user types a value and taps OK, or dismisses the prompt.
		public void Answer(string value, PopUpResult result)
		{
			Showing = null;
			Value = value;
			Completed?.Invoke(this, new PopUpEventArgs<string, PopUpResult> { Result = value, PopUpResult = result });
		}
	}

	public delegate void ColorChangedEventHandler(object sender, Color color);

	public class ColorSlider : Control
	{
		Color color;

		public Color Color
		{
			get { return color; }
			set { color = value; ColorChanged?.Invoke(this, value); }
		}

		public event ColorChangedEventHandler ColorChanged;
	}
}
