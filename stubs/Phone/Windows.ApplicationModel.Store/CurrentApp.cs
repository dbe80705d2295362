// Stand-in for Windows.ApplicationModel.Store.CurrentApp: no product licence is active and a purchase fails; only a test's own calls (AddProduct, PurchasesSucceed) may change that.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.ApplicationModel.Store
{
	public static class CurrentApp
	{
		static readonly Dictionary<string, ProductListing> listings = new Dictionary<string, ProductListing>();

		public static LicenseInformation LicenseInformation { get; } = new LicenseInformation();

		/// <summary>Tests only: a purchase activates the product's licence instead of failing.</summary>
		internal static bool PurchasesSucceed { get; set; }

		/// <summary>Tests only: the store lists a product of the app, its licence not active.</summary>
		internal static void AddProduct(string key, string productId)
		{
			listings[key] = new ProductListing { ProductId = productId };
			LicenseInformation.Licenses[key] = new ProductLicense();
		}

		public static Task<ListingInformation> LoadListingInformationAsync()
		{
			return Task.FromResult(new ListingInformation { ProductListings = new Dictionary<string, ProductListing>(listings) });
		}

		public static Task<string> RequestProductPurchaseAsync(string productId, bool includeReceipt)
		{
			if (!PurchasesSucceed) return Task.FromException<string>(new InvalidOperationException("The purchase could not be completed."));
			foreach (var listing in listings)
				if (listing.Value.ProductId == productId) LicenseInformation.Licenses[listing.Key].IsActive = true;
			return Task.FromResult(string.Empty);
		}
	}

	public sealed class LicenseInformation
	{
		internal readonly Dictionary<string, ProductLicense> Licenses = new Dictionary<string, ProductLicense>();

		public IReadOnlyDictionary<string, ProductLicense> ProductLicenses => Licenses;
	}

	public sealed class ProductLicense
	{
		public bool IsActive { get; internal set; }
	}

	public sealed class ListingInformation
	{
		public IReadOnlyDictionary<string, ProductListing> ProductListings { get; internal set; }
	}

	public sealed class ProductListing
	{
		public string ProductId { get; internal set; }
	}
}
