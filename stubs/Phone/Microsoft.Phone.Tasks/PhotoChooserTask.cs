// Stand-in for Microsoft.Phone.Tasks.PhotoChooserTask, PhotoResult and TaskResult: Show completes with the file the host named (ChosenFile), or is cancelled.
using System;
using System.IO;

namespace Microsoft.Phone.Tasks
{
	public class PhotoChooserTask : PhoneTask
	{
		/// <summary>Host: the photo the user picks next; null cancels the chooser.</summary>
		public static string ChosenFile { get; set; }

		public bool ShowCamera { get; set; }

		public event EventHandler<PhotoResult> Completed;

		public override void Show()
		{
			base.Show();
			Completed?.Invoke(this, ChosenFile == null ? new PhotoResult { TaskResult = TaskResult.Cancel }
				: new PhotoResult { TaskResult = TaskResult.OK, ChosenPhoto = File.OpenRead(ChosenFile), OriginalFileName = ChosenFile });
		}
	}

	public class PhotoResult : EventArgs
	{
		public TaskResult TaskResult { get; internal set; }
		public Stream ChosenPhoto { get; internal set; }
		public string OriginalFileName { get; internal set; }
	}

	public enum TaskResult { OK, Cancel }
}
