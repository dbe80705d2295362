// Stand-in for the launchers of Microsoft.Phone.Tasks (e-mail, SMS, web browser, marketplace, maps directions): each holds what it was asked and records its Show.
using System;

namespace Microsoft.Phone.Tasks
{
	public class EmailComposeTask : PhoneTask
	{
		public string To { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }
	}

	public class SmsComposeTask : PhoneTask
	{
		public string To { get; set; }
		public string Body { get; set; }
	}

	public class WebBrowserTask : PhoneTask
	{
		public Uri Uri { get; set; }
	}

	public enum MarketplaceContentType { Applications }

	public class MarketplaceDetailTask : PhoneTask
	{
		public MarketplaceContentType ContentType { get; set; }
		public string ContentIdentifier { get; set; }
	}

	public class MarketplaceSearchTask : PhoneTask
	{
		public MarketplaceContentType ContentType { get; set; }
		public string SearchTerms { get; set; }
	}

	public class MapsDirectionsTask : PhoneTask
	{
		public Microsoft.Phone.Maps.Services.LabeledMapLocation End { get; set; }
	}
}
