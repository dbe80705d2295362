// Stands in for the phone's MapsSettings: holds the map service credentials the app sets.
namespace Microsoft.Phone.Maps
{
	public static class MapsSettings
	{
		public static MapsApplicationContext ApplicationContext { get; } = new MapsApplicationContext();
	}

	public sealed class MapsApplicationContext
	{
		public string ApplicationId { get; set; }
		public string AuthenticationToken { get; set; }
	}
}
