// The stand-in's common part of the launchers and choosers of Microsoft.Phone.Tasks: Show records the task, for the host and tests to read back.
using System.Collections.Generic;

namespace Microsoft.Phone.Tasks
{
	public abstract class PhoneTask
	{
		/// <summary>Every task shown, in order, with what it was asked.</summary>
		public static List<PhoneTask> Shown { get; } = new List<PhoneTask>();

		public virtual void Show()
		{
			lock (Shown) Shown.Add(this);
		}
	}
}
