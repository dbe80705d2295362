// Stands in for Silverlight's SilverlightHost: the phone screen's size (480x800) and the host settings.
namespace System.Windows.Interop
{
	public class SilverlightHost
	{
		public Content Content { get; } = new Content();
		public Settings Settings { get; } = new Settings();
	}

	public class Content
	{
		public double ActualWidth => 480;
		public double ActualHeight => 800;
	}

	public sealed class Settings
	{
		public bool EnableFrameRateCounter { get; set; }
	}
}
