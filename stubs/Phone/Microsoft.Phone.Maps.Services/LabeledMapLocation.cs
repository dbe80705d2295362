// Stands in for the phone's Microsoft.Phone.Maps.Services namespace: a labelled place, the target of a maps directions task.
using System.Device.Location;

namespace Microsoft.Phone.Maps.Services
{
	public class LabeledMapLocation
	{
		public LabeledMapLocation(string label, GeoCoordinate location)
		{
			Label = label;
			Location = location;
		}

		public string Label { get; }
		public GeoCoordinate Location { get; }
	}
}
