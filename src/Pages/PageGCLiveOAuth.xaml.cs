/*
 * Connects the app to the geocaching live service. It downloads an XML settings file, stores the
 * service connection string from it, and opens the OAuth link in the embedded browser after
 * clearing cookies and cache. The login page reports the token through a script notification; the
 * token is saved with a generated device ID, and the user profile is then requested. The profile
 * reply stores the user name and membership level and checks the geocaching voucher against the
 * account before the page navigates back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Device.Location;
using MyTrax.Model;
using System.Net;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;

namespace MyTrax.Pages
{
    public partial class PageGCLiveOAuth : PhoneApplicationPage
    {
        protected WebClient mWebClient;
        /// <summary>
        /// Login address read from the settings file; empty until the download completes.
        /// </summary>
        protected string OAuth_URL = String.Empty;

        public PageGCLiveOAuth()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                mWebClient = new WebClient();
                mWebClient.OpenReadCompleted += mWebClient_OpenReadCompleted;
                // This catch only covers starting the request; download errors reach the
                // completion handler, where reading e.Result throws and the silent catch ends the
                // flow.
                mWebClient.OpenReadAsync(new Uri("http://belteto.example/gc_live1_6.xml"));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error retrieving parameters from belteto.example. " + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        private void mWebClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            try
            {
                // Read XML uri and OAuth_URL from the settings server
                System.Xml.Linq.XDocument xml = System.Xml.Linq.XDocument.Load(e.Result);
                // Expected layout: a gc_live root with gc_server and oauth_link children; a
                // missing element throws, and then no login page opens.
                App.GCLiveSettings.ConnectionString = xml.Element("gc_live").Element("gc_server").Value;
                OAuth_URL = xml.Element("gc_live").Element("oauth_link").Value; ;
                // Not awaited: the handler returns while cookies and cache are cleared, and
                // startLoginToGC reports its own errors.
                startLoginToGC(new Uri(OAuth_URL));
            }
            catch (Exception)
            {
            }
        }

        private async Task startLoginToGC(Uri u)
        {
            try
            {
                // Cookies and cache are cleared before navigating, so the login starts without a
                // stored browser session.
                await webBrowser.ClearCookiesAsync();
                await webBrowser.ClearInternetCacheAsync();
                webBrowser.Navigate(u);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        private void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
        }

        private void webBrowser_ScriptNotify(object sender, NotifyEventArgs e)
        {
            try
            {
                // Only notifications containing the "access token: " marker are handled; the
                // second piece of the text split at that marker becomes the token.
                if (e.Value.Contains("access token: "))
                {
                    string at = e.Value.Split(new string[] { "access token: " }, StringSplitOptions.RemoveEmptyEntries)[1];
                    App.GCLiveSettings.AccessToken = at;
                    // A new device ID is generated at each login and saved with the token before
                    // the profile request sends both.
                    App.GCLiveSettings.UniqueID = BuildUniqueID();
                    App.GCLiveSettings.Save("gc_live_settings.xml");
                    webBrowser.Visibility = System.Windows.Visibility.Collapsed;

                    // Subscribed here and unsubscribed in LiveClient_GetYourUserProfileCompleted
                    // once the reply has been handled.
                    App.LiveClient.GetYourUserProfileCompleted += LiveClient_GetYourUserProfileCompleted;
                
                    MyTrax.GCLiveV6.GetYourUserProfileRequest @params = new MyTrax.GCLiveV6.GetYourUserProfileRequest();
                    @params.AccessToken = App.GCLiveSettings.AccessToken;
                    @params.DeviceInfo = new MyTrax.GCLiveV6.DeviceData();
                    @params.DeviceInfo.DeviceUniqueId = App.GCLiveSettings.UniqueID;
                    @params.DeviceInfo.ApplicationSoftwareVersion = App.GCLiveSettings.AppVersion;
                    @params.DeviceInfo.ApplicationCurrentMemoryUsage = (Int32)(Microsoft.Phone.Info.DeviceStatus.ApplicationCurrentMemoryUsage);
                    @params.DeviceInfo.ApplicationPeakMemoryUsage = (Int32)(Microsoft.Phone.Info.DeviceStatus.ApplicationPeakMemoryUsage);
                    @params.DeviceInfo.DeviceManufacturer = Microsoft.Phone.Info.DeviceStatus.DeviceManufacturer;
                    @params.DeviceInfo.DeviceName = Microsoft.Phone.Info.DeviceStatus.DeviceName;
                    @params.DeviceInfo.DeviceOperatingSystem = "WP7.1";
                    // Total memory in bytes converted to megabytes, e.g. 536870912 / 1024 / 1024 =
                    // 512.
                    @params.DeviceInfo.DeviceTotalMemoryInMB = (Double)(Microsoft.Phone.Info.DeviceStatus.DeviceTotalMemory) / 1024.0 / 1024.0;
                    @params.DeviceInfo.MobileHardwareVersion = Microsoft.Phone.Info.DeviceStatus.DeviceHardwareVersion;
                    App.LiveClient.GetYourUserProfileAsync(@params);
                }
            }
            catch (Exception)
            {
            }
        }

        private void LiveClient_GetYourUserProfileCompleted(object sender, GCLiveV6.GetYourUserProfileCompletedEventArgs e)
        {
            try
            {
                App.GCLiveSettings.UserName = e.Result.Profile.User.UserName;
                // Any member type name other than exactly Premium counts as basic.
                App.GCLiveSettings.IsBasic = !e.Result.Profile.User.MemberType.MemberTypeName.Equals("Premium");
                App.GCLiveSettings.Save("gc_live_settings.xml");
                // revoke Geocaching Voucher if Credentials for Geocaching.com account changed
                if (App.MapOptions.CouponContains("ADD_GEOCACHING"))
                {
                    // When the stored coupons lack the voucher code tied to this account, the
                    // ADD_GEOCACHING coupon is removed, options are saved and
                    // App.IsGeocachingVersion is cleared; otherwise the voucher is confirmed.
                    string gccode = App.GetGeocachingVoucherCode();
                    if (!App.MapOptions.CouponContains(gccode))
                    {
                        // revoke all Geocaching vouchers and deactivate Geocaching version features
                        for (int i = 0; i < 10; i++) // remove 10 times to be sure
                        {
                            App.MapOptions.CouponRemove("ADD_GEOCACHING");
                        }
                        App.MapOptions.Save();
                        App.IsGeocachingVersion = false; // deactivate Geocaching version features
                        MessageBox.Show(AppResources.String_Voucher_revoke, AppResources.String_Voucher, MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageBox.Show(AppResources.String_Voucher_correct, AppResources.String_Voucher, MessageBoxButton.OK);
                    }

                }

                MessageBox.Show(AppResources.String_Success_gc_connect, AppResources.String_Success, MessageBoxButton.OK);
            }
            catch (Exception ex)
            {
                // If the reply carries a service error, reading e.Result throws, and that service
                // error is shown rather than the local exception.
                MessageBox.Show((e.Error ?? ex).Message, "Error", MessageBoxButton.OK);
            }
            // Unsubscribing and navigating back happen whether or not the profile could be read.
            App.LiveClient.GetYourUserProfileCompleted -= LiveClient_GetYourUserProfileCompleted;
            NavigationService.GoBack();
        }

        protected string BuildUniqueID()
        {
            // A fixed prefix plus the current local time as an OLE Automation date, so each login
            // yields a different ID.
            return String.Format("belteto_wp7_{0}", DateTime.Now.ToOADate());
        }

        private void webBrowser_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {


        }



    }
}
