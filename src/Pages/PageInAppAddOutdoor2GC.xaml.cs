/*
 * Offers the in-app purchase that adds the outdoor features. The buy button checks for a network
 * and for trial mode, asks for confirmation, then hands the product key to App.StoreManager. The
 * result comes back later through the PurchaseDone event, which the page handles only while it is
 * loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Device.Location;
using System.Runtime.Serialization.Json;
using Microsoft.Phone.Net.NetworkInformation;

namespace MyTrax.Pages
{
	public partial class PageInAppAddOutdoor2GC : PhoneApplicationPage
	{
		public PageInAppAddOutdoor2GC()
		{
			InitializeComponent();
		}

		// ---------------------------------------------------------------------
		// Event management
		// ---------------------------------------------------------------------
		#region event
		private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
		{
			App.StoreManager.PurchaseDone += StoreManager_PurchaseDone;
		}

		private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
		{
			App.StoreManager.PurchaseDone -= StoreManager_PurchaseDone;
		}
		#endregion event

		// ---------------------------------------------------------------------
		// User interface events methods
		// ---------------------------------------------------------------------
		#region user interface

		private void btnBuy_Click(object sender, RoutedEventArgs e)
		{
			// Checked first, so an offline user gets the connection message instead of the trial
			// message.
			if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
			{
				MessageBox.Show(AppResources.String_No_Internet);
				return;
			}

			if (App.IsTrialMode) {
				MessageBox.Show(AppResources.String_No_InApp_for_Trial, AppResources.String_Info, MessageBoxButton.OK);
				return;
			}

            if (MessageBox.Show(
                    AppResources.String_Feature_Outdoor,
                    AppResources.String_Outdoor_feature, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
			{
				// Nothing is returned here; StoreManager_PurchaseDone reacts to the outcome if the
				// page is still loaded.
				App.StoreManager.Purchase("ADD_OUTDOOR_TO_GC");
			}
		}
		
		void StoreManager_PurchaseDone(object sender, PurchaseEvent e)
		{
			// PurchaseDone can report other keys; only this product is acted on, and the key must
			// match the string passed to Purchase exactly.
			if (e.Key.Equals("ADD_OUTDOOR_TO_GC"))
			{
				MessageBox.Show(AppResources.String_ThankYou_InApp_Outdoor, AppResources.String_Outdoor_activated, MessageBoxButton.OK);
				// Set only after the user closes the modal message.
				App.IsOutdoorVersion = true;
			}
		}
		#endregion user interface

		// ---------------------------------------------------------------------
		// Private methods
		// ---------------------------------------------------------------------
		#region private method
		#endregion
	}
}
