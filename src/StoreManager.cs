/*
 * Tracks which in-app products from a fixed list the user owns, using the Windows Phone store
 * license APIs, and keeps a copy of that ownership in an XML file in isolated storage.
 * GetOwnedItems rebuilds PurchasedItems from the store listing and active licenses. Purchase buys
 * a product that is not yet owned, saves the result and raises PurchaseDone on the UI dispatcher.
 * LoadLocal and SaveLocal read and write the offline copy. PurchasedItems is the shared state that
 * every method reads or rewrites in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Windows.ApplicationModel.Store;

namespace MyTrax
{
    public class StoreManager
    {

        /// <summary>
        /// Raised on the UI dispatcher with the product key, both when the key is already owned and
        /// after a successful purchase. It is not raised when a purchase is cancelled or fails.
        /// </summary>
        public event EventHandler<PurchaseEvent> PurchaseDone;

        /// <summary>
        /// These are the product keys the app knows about. They filter GetOwnedItems and decide
        /// which attributes SaveLocal writes and LoadLocal reads.
        /// </summary>
        public List<string> AvailableItems = new List<string>();
        public List<string> PurchasedItems = new List<string>();

        public StoreManager()
        {
            AvailableItems.Add("ADD_OUTDOOR_TO_GC");
            AvailableItems.Add("ADD_GEOCACHING"); 
        }

        /// <summary>
        /// Returns the PurchasedItems instance itself, not a copy. Any exception is swallowed, so
        /// callers get whatever the list held at that point.
        /// </summary>
        public async Task<List<string>> GetOwnedItems()
        {
            try
            {
                var task = CurrentApp.LoadListingInformationAsync();
                var listing = await task;

                // The list is cleared only after the listing has loaded, so a failed load leaves
                // the previous contents in place.
                PurchasedItems.Clear();
                // check for each product available in this app if already purchased:
                foreach (var key in listing.ProductListings.Keys)
                {
                    // Store products whose keys are missing from AvailableItems are ignored even
                    // if licensed.
                    if (CurrentApp.LicenseInformation.ProductLicenses[key].IsActive && AvailableItems.Contains(key))
                    {
                        PurchasedItems.Add(key);
                    }
                }
            }
            catch (Exception ex)
            {
                
            }

            return PurchasedItems;
        }
      
        /// <summary>
        /// Because this is async void, callers cannot await it. Results arrive only through
        /// PurchaseDone, and errors are shown in a message box.
        /// </summary>
        public async void Purchase(string key)
        {
            try
            {
                // For a key that is already owned, the event fires without contacting the store.
                if (PurchasedItems.Contains(key))
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (PurchaseDone != null)
                            PurchaseDone(this, new PurchaseEvent(key));
                    });
                    return;
                }

                if (CurrentApp.LicenseInformation == null)
                {
                    var task1 = CurrentApp.LoadListingInformationAsync();
                    var listing1 = await task1;
                }

                // If the license is already active but the key is not in PurchasedItems, this
                // block is skipped and no event is raised.
                if (!CurrentApp.LicenseInformation.ProductLicenses[key].IsActive)
                {
                   
                    var task = CurrentApp.LoadListingInformationAsync();
                    var listing = await task;

                    var productInfo = listing.ProductListings[key];
                    string itemId = productInfo.ProductId;

                    var receiptXml = await CurrentApp.RequestProductPurchaseAsync(itemId, false);
                    // The license is read again after the purchase dialog. A cancelled or failed
                    // purchase leaves it inactive, so the method returns with no save and no
                    // event.
                    var license = CurrentApp.LicenseInformation.ProductLicenses[key];
                    if (license == null || !license.IsActive)
                        return;

                    if (!PurchasedItems.Contains(key))
                        PurchasedItems.Add(key);
                    // The purchase is saved before listeners are notified.
                    SaveLocal();
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (PurchaseDone != null)
                            PurchaseDone(this, new PurchaseEvent(key));
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns false when the file is missing or any read or parse step throws. If the Store
        /// element is absent, the list has already been cleared when the exception is caught.
        /// </summary>
        public bool LoadLocal()
        {
            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!isoStore.FileExists("store.xml"))
                        return false;

                    using (IsolatedStorageFileStream isoFileStream = isoStore.OpenFile("store.xml", FileMode.Open, FileAccess.Read))
                    {
                        XDocument xdoc = XDocument.Load(isoFileStream);

                        var ci = new System.Globalization.CultureInfo("en-US");

                        PurchasedItems.Clear();
                        XElement store = xdoc.Element("Store");
                        foreach (string item in AvailableItems)
                        {
                            var xatt = store.Attribute(item);
                            if (xatt != null)
                            {
                                // Accepts the "true"/"false" text that SaveLocal writes, in any
                                // letter case. Any other text throws, so the method returns false.
                                if (Convert.ToBoolean(xatt.Value))
                                    PurchasedItems.Add(item);
                            }
                        }
                        
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one boolean attribute for each AvailableItems key and replaces any existing file.
        /// Errors are swallowed.
        /// </summary>
        public void SaveLocal()
        {
            try
            {
                var ci = new System.Globalization.CultureInfo("en-US");

                XDocument document = new XDocument();
                XElement xStore = new XElement("Store");
                foreach (string item in AvailableItems)
                {
                    xStore.Add(new XAttribute(item, PurchasedItems.Contains(item)));
                }
                document.Add(xStore);

                using (IsolatedStorageFile isoStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream stream = isoStorage.CreateFile("store.xml"))
                    {
                        document.Save(stream);
                    }
                }
            }
            catch (Exception ex) { }
        }
    }
}
