// Stand-in for Microsoft.Devices.Sensors.Compass: the host feeds readings (Report) and asks for calibration (NeedsCalibration).
using System;

namespace Microsoft.Devices.Sensors
{
	public sealed class Compass
	{
		bool started;

		public Compass()
		{
			StandIn.Instances<Compass>.Add(this);
		}

		/// <summary>Whether the device has a compass; the host may set it.</summary>
		public static bool IsSupported { get; set; } = true;

		public TimeSpan TimeBetweenUpdates { get; set; }
		public bool IsDataValid { get; private set; }
		public CompassReading CurrentValue { get; private set; }

		public event EventHandler<SensorReadingEventArgs<CompassReading>> CurrentValueChanged;
		public event EventHandler<CalibrationEventArgs> Calibrate;

		public void Start() { started = true; }

		public void Stop() { started = false; }

		/// <summary>Host: a reading arrives; each compass holds it, and the started ones raise CurrentValueChanged.</summary>
		public static void Report(double trueHeading, double headingAccuracy)
		{
			var reading = new CompassReading { TrueHeading = trueHeading, HeadingAccuracy = headingAccuracy };
			foreach (var c in StandIn.Instances<Compass>.Live())
			{
				c.CurrentValue = reading;
				c.IsDataValid = true;
				if (c.started) c.CurrentValueChanged?.Invoke(c, new SensorReadingEventArgs<CompassReading> { SensorReading = reading });
			}
		}

		/// <summary>Host: the compass needs calibrating; the started ones raise Calibrate.</summary>
		public static void NeedsCalibration()
		{
			foreach (var c in StandIn.Instances<Compass>.Live())
				if (c.started) c.Calibrate?.Invoke(c, new CalibrationEventArgs());
		}
	}

	public struct CompassReading
	{
		public double TrueHeading { get; set; }
		public double HeadingAccuracy { get; set; }
	}

	public class SensorReadingEventArgs<T> : EventArgs
	{
		public T SensorReading { get; set; }
	}

	public class CalibrationEventArgs : EventArgs
	{
	}
}
