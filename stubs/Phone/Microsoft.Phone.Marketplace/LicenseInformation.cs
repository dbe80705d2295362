// Stand-in for Microsoft.Phone.Marketplace.LicenseInformation: the app runs as a trial; only a test's own call (Trial) may change that.
namespace Microsoft.Phone.Marketplace
{
	public sealed class LicenseInformation
	{
		/// <summary>Tests only: whether the app is a trial.</summary>
		internal static bool Trial { get; set; } = true;

		public bool IsTrial() => Trial;
	}
}
