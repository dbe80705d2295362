// Stands in for Silverlight's MessageBox: never blocks; an OK/Cancel box takes the next answer the host (or a test)
// queued in advance, OK when none is queued. Every text shown is kept in Shown.
using System.Collections.Generic;

namespace System.Windows
{
	public enum MessageBoxButton { OK, OKCancel }
	public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

	public static class MessageBox
	{
		public static readonly Queue<MessageBoxResult> Answers = new Queue<MessageBoxResult>();
		public static readonly List<string> Shown = new List<string>();

		public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK);

		public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
		{
			Shown.Add(string.IsNullOrEmpty(caption) ? messageBoxText : caption + ": " + messageBoxText);
			if (button == MessageBoxButton.OK)
				return MessageBoxResult.OK;
			return Answers.Count > 0 ? Answers.Dequeue() : MessageBoxResult.OK;
		}
	}
}
