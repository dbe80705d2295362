// Stand-in for Microsoft.Devices.VibrateController: records each vibration asked for.
using System;
using System.Collections.Generic;

namespace Microsoft.Devices
{
	public sealed class VibrateController
	{
		public static VibrateController Default { get; } = new VibrateController();

		/// <summary>The durations asked for, in order, for the host and tests to read.</summary>
		public List<TimeSpan> Started { get; } = new List<TimeSpan>();

		public void Start(TimeSpan duration) { Started.Add(duration); }
	}
}
