/*
 * Runs the app's info page: version text, news and help lists, links into the app store, support
 * email, and unlocking extra features by in-app purchase or by voucher. The Loaded handler shows
 * or hides each section from the App flags for trial, geocaching and outdoor, and subscribes to
 * the store's purchase event and the shared WebClient's completion event. Unloaded removes both
 * subscriptions. A voucher follows one of two paths. Codes starting with "0" are stored locally at
 * once. Any other code is sent to a server, and the reply is parsed by the download handler, which
 * sets App flags and saves MapOptions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;

using MyTrax.Model;

using Coding4Fun.Phone.Controls;

namespace MyTrax.Pages
{
    public partial class PageInfo : PhoneApplicationPage
    {
        /// <summary>
        /// Its ContentType is set once in the constructor, and VoteOrBuy sets ContentIdentifier
        /// just before each Show.
        /// </summary>
        protected MarketplaceDetailTask _marketPlaceDetailTask;
        protected WebBrowserTask mBrowserTask;
        /// <summary>
        /// Loaded from the constructor but only bound to HelperListBox in the Loaded handler, and
        /// only when a network is available.
        /// </summary>
        protected HowTos howtos = new HowTos();

        /// <summary>
        /// A single WebClient serves every voucher lookup; its completion handler is attached in
        /// Loaded and detached in Unloaded.
        /// </summary>
        protected WebClient mWebClient = new WebClient();

        public PageInfo()
        {
            InitializeComponent();

            App.AppBarRenameLabels(ApplicationBar);

            _marketPlaceDetailTask = new MarketplaceDetailTask();
            _marketPlaceDetailTask.ContentType = MarketplaceContentType.Applications;         

            // The news list binds directly to the shared App.Infos, so its Current and version
            // fields are the same state that the back-key and double-tap handlers read.
            InfoListBox.DataContext = App.Infos;

            howtos.Load();
        }
 
        /// <summary>
        /// All visibility here is recomputed from the App flags each time the page loads. Flags
        /// changed later by a purchase or voucher only show on the next load.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            imageGeocaching.Visibility = Visibility.Collapsed;
            imageOutdoor.Visibility = Visibility.Visible;

            // The buy panel is for trial users only. The feature buttons further down are driven
            // by the geocaching and outdoor flags instead.
            BuyStack.Visibility = App.IsTrialMode ? Visibility.Visible : Visibility.Collapsed;

            InfoName2.Visibility = App.IsGeocachingVersion ? Visibility.Visible : Visibility.Collapsed;
            InfoGC1.Visibility = App.IsGeocachingVersion ? Visibility.Visible : Visibility.Collapsed;
            InfoGeotools.Visibility = App.IsGeocachingVersion ? Visibility.Visible : Visibility.Collapsed;

            InfoGCPrivacyPolicy.Visibility = App.IsGeocachingVersion ? Visibility.Visible : Visibility.Collapsed;

            InfoGCLimitTitle.Visibility = App.IsGeocachingVersion ? Visibility.Visible : Visibility.Collapsed;
            InfoGCLimitInformation.Visibility = App.IsGeocachingVersion ? Visibility.Visible : Visibility.Collapsed;

            InfoGPSies.Visibility = App.IsOutdoorVersion ? Visibility.Visible : Visibility.Collapsed;

            OutdoorOk.Visibility = App.IsOutdoorVersion ? Visibility.Visible : Visibility.Collapsed;
            GeocachingOk.Visibility = App.IsGeocachingVersion ? Visibility.Visible : Visibility.Collapsed;

            // Each feature's buy button is the inverse of its "ok" marker, so exactly one of
            // OutdoorOk/BuyOutdoor and one of GeocachingOk/BuyGeocaching is visible.
            BuyOutdoor.Visibility  = !App.IsOutdoorVersion  ? Visibility.Visible: Visibility.Collapsed;
            BuyGeocaching.Visibility = !App.IsGeocachingVersion ? Visibility.Visible : Visibility.Collapsed;

            // The network is checked only once, at load time. If there is no connection, the help
            // list stays unbound and a notice is shown instead.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                HelperListBox.DataContext = howtos;
            }
            else
            {
                HelperNoInternet.Visibility = Visibility.Visible;              
            }

            // These two conditions are complements, so either the in-app offer or the "all done"
            // note is shown, never both.
            InAppAvailable.Visibility = (!App.IsGeocachingVersion || !App.IsOutdoorVersion) ? Visibility.Visible : Visibility.Collapsed;
            InAppAllDone.Visibility = (App.IsGeocachingVersion && App.IsOutdoorVersion) ? Visibility.Visible : Visibility.Collapsed;

            InfoVersion.Text = String.Format("Version {0}", App.GetVersion());

            // Subscribing here and unsubscribing in Unloaded keeps one handler per visit. If this
            // page loads again after going back, the handler is not attached twice.
            App.StoreManager.PurchaseDone += new EventHandler<PurchaseEvent>(StoreManager_PurchaseDone);

            mWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(mWebClient_DownloadStringCompleted);

            // The "{0:0}" format rounds each figure to whole megabytes, for example 23.6 becomes
            // "24".
            FreeMemory.Text = String.Format("{0:0} MB used memory (GC {1:0} MB)", App.GetTotalMemoryMB(true), App.GetTotalMemoryMBbyGC(true));
      }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a newly created delegate works because delegates for the same method on the
            // same instance compare equal.
            App.StoreManager.PurchaseDone -= new EventHandler<PurchaseEvent>(StoreManager_PurchaseDone);

            mWebClient.DownloadStringCompleted -= new DownloadStringCompletedEventHandler(mWebClient_DownloadStringCompleted);
        }

        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            VoteOrBuy();
        }

        private void btnVote_Click(object sender, RoutedEventArgs e)
        {
            VoteOrBuy();
        }

        /// <summary>
        /// Shared by the buy and vote buttons. With ContentIdentifier set to null, the detail task
        /// opens the store page of the running app itself. Any exception from Show is shown to the
        /// user as a message rather than thrown.
        /// </summary>
        protected void VoteOrBuy()
        {
            try
            {
                _marketPlaceDetailTask.ContentIdentifier = null;
                _marketPlaceDetailTask.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnClearNote_Click(object sender, RoutedEventArgs e)
        {
            ViewClearNoteOnline();
        }

        private void image2_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ViewClearNoteOnline();
        }

        /// <summary>
        /// Opens a store search for the publisher's applications. ViewOutdoorOnline below runs the
        /// same search.
        /// </summary>
        protected void ViewClearNoteOnline()
        {
            try
            {
                MarketplaceSearchTask searchTask = new MarketplaceSearchTask();
                searchTask.ContentType = MarketplaceContentType.Applications;
                searchTask.SearchTerms = "Sample Publisher";
                searchTask.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        protected void ViewOutdoorOnline()
        {
            try
            {
                MarketplaceSearchTask searchTask = new MarketplaceSearchTask();
                searchTask.ContentType = MarketplaceContentType.Applications;
                searchTask.SearchTerms = "Sample Publisher";
                searchTask.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// When App.Infos reports differences, leaving the page marks the loaded version as seen
        /// and persists it. Navigation is never cancelled here.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress_1(object sender, CancelEventArgs e)
        {
            if (App.Infos.Differences != 0)
            {
                App.Infos.VersionSeen = App.Infos.VersionLoaded;
                App.Infos.Save();
            }
        }

        /// <summary>
        /// Resetting SelectedIndex to -1 raises SelectionChanged again, and the -1 guard stops that
        /// from looping. Current is cleared on every change, so DoubleTap only acts when Current
        /// has been given a value some other way.
        /// </summary>
        private void InfoListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (InfoListBox.SelectedIndex != -1)
            {
                InfoListBox.SelectedIndex = -1;
            }
            App.Infos.Current = null;
        }

        private void InfoListBox_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The URL has to be absolute, or the Uri constructor throws. Entries with an empty URL
            // are ignored.
            if ((App.Infos.Current != null) && (App.Infos.Current.URL.Length > 0))
            {
                mBrowserTask = new WebBrowserTask();
                mBrowserTask.Uri = new Uri(App.Infos.Current.URL, UriKind.Absolute);
                mBrowserTask.Show();
            }
        }

        private void image1_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ViewOutdoorOnline();
        }
        private void image3_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ViewOutdoorOnline();
        }

        /// <summary>
        /// The checks run in a fixed order: first the network, then trial mode, which blocks in-app
        /// purchases entirely, and finally a confirmation. Only after all three does it request the
        /// product key. StoreManager_PurchaseDone must compare against the exact same key string.
        /// </summary>
        private void BuyGeocaching_Click(object sender, RoutedEventArgs e)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show(AppResources.String_No_Internet);
                return;
            }

            if (App.IsTrialMode)
            {
                MessageBox.Show(AppResources.String_No_InApp_for_Trial, AppResources.String_Info, MessageBoxButton.OK);
                return;
            }
            else
            {
                if (MessageBox.Show(AppResources.String_Feature_Geocaching,
                                      AppResources.String_Geocaching_feature, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    App.StoreManager.Purchase("ADD_GEOCACHING");
                }
            }
        }

        /// <summary>
        /// Opens a plain-text input prompt for a voucher code. input_Completed handles the answer,
        /// and Voucher_InApps sets up the same prompt.
        /// </summary>
        private void VoucherGeocaching_Click(object sender, RoutedEventArgs e)
        {
            InputPrompt input = new InputPrompt();
            input.Completed += input_Completed;

            input.Title = AppResources.String_Voucher;
            input.Message = AppResources.String_Voucher;
            input.Value = string.Empty;
            input.InputScope = new System.Windows.Input.InputScope()
            {
                Names = { new System.Windows.Input.InputScopeName() 
                {NameValue = System.Windows.Input.InputScopeNameValue.Text}}
            };

            input.Show();
        }

        void input_Completed(object sender, PopUpEventArgs<string, PopUpResult> e)
        {
            // Cancelled or dismissed prompts do nothing.
            if (e.PopUpResult == PopUpResult.Ok)
            {
                // Voucher is in Result
                string vCode = e.Result;

                // Codes with a leading "0" are handled offline. The rest of the code and the
                // geocaching product key are both added as coupons, so "0ABC" adds "ABC" and then
                // "ADD_GEOCACHING". No App flag is set here; the user is shown instructions
                // instead.
                if (vCode.StartsWith("0"))
                {
                    App.MapOptions.CouponAdd(vCode.Substring(1));
                    App.MapOptions.CouponAdd("ADD_GEOCACHING");

                    MessageBox.Show(AppResources.String_Instruction_GC_Voucher, AppResources.String_Voucher, MessageBoxButton.OK);
                }
                else
                {
                    // All other codes go to the server, together with the device id and a key from
                    // OnlineState. The reply arrives asynchronously in
                    // mWebClient_DownloadStringCompleted.
                    if (NetworkInterface.GetIsNetworkAvailable())
                    {
                        OnlineState onlineState = new OnlineState();
                        var myUrl = string.Format("http://trailapp.example/voucher2.php?vc={0}&dev={1}&key={2}&appkey=YOUR_APP_KEY", vCode, OnlineState.GetDeviceId(), onlineState.GetKey());
                        mWebClient.DownloadStringAsync(new Uri(myUrl));
                    }
                    else
                    {
                        MessageBox.Show(AppResources.String_No_Internet, AppResources.String_Info, MessageBoxButton.OK);
                    }
                }
            }
        }

        void mWebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // Network errors and cancellations are dropped silently, so the user sees no message
            // in those cases.
            if (e.Error != null || e.Cancelled)
            {
                return;
            }
            // Expiry is checked first and ignores case, because of ToUpper. The prefix checks
            // below are case-sensitive.
            if (e.Result.ToUpper().Contains("EXPIRED"))
            {
                MessageBox.Show(AppResources.String_Voucher_Expired, AppResources.String_Info, MessageBoxButton.OK);
                return;
            }
            // The reply has the form "PREFIX#value". The prefixes are tried in order, MOUT, MGEO,
            // FULL, PRO, and a reply that matches none of them changes nothing.
            var vouchers = e.Result.Split('#');
            if (e.Result.StartsWith("MOUT"))
            {
                // The trimmed second field is stored and the flag is set before saving. A value
                // longer than one character is shown in the success text. For example, "MOUT#30"
                // stores "30" and formats it into the message, while "MOUT#" or "MOUT# 5" leaves
                // "" or "5" and shows the unlimited message instead.
                App.MapOptions.VoucherOutdoor = vouchers[1].Trim();
                App.IsOutdoorVersion = true;
                App.MapOptions.Save();
                if (App.MapOptions.VoucherOutdoor.Length > 1)
                    MessageBox.Show(String.Format(AppResources.String_Voucher_Outdoor_success, App.MapOptions.VoucherOutdoor), AppResources.String_Info, MessageBoxButton.OK);
                else
                    MessageBox.Show(AppResources.String_Voucher_Outdoor_success_unlimited, AppResources.String_Info, MessageBoxButton.OK);
                return;
            }
            if (e.Result.StartsWith("MGEO"))
            {
                App.MapOptions.VoucherGeocaching = vouchers[1].Trim();
                App.IsGeocachingVersion = true;
                App.MapOptions.Save();
                if (App.MapOptions.VoucherGeocaching.Length > 1)
                    MessageBox.Show(String.Format(AppResources.String_Voucher_Geocaching_success, App.MapOptions.VoucherGeocaching), AppResources.String_Info, MessageBoxButton.OK);
                else
                    MessageBox.Show(AppResources.String_Voucher_Geocaching_success_unlimited, AppResources.String_Info, MessageBoxButton.OK);
                return;
            }
            if (e.Result.StartsWith("FULL"))
            {
                App.MapOptions.VoucherFull = vouchers[1].Trim();
                // A FULL voucher unlocks by clearing trial mode, not by setting a feature flag.
                App.IsTrialMode = false;
                App.MapOptions.Save();
                if (App.MapOptions.VoucherFull.Length > 1)
                    MessageBox.Show(String.Format(AppResources.String_Voucher_Full_success, App.MapOptions.VoucherFull), AppResources.String_Info, MessageBoxButton.OK);
                else
                    MessageBox.Show(AppResources.String_Voucher_Full_success_unlimited, AppResources.String_Info, MessageBoxButton.OK);
                return;
            }
            if (e.Result.StartsWith("PRO"))
            {
                App.MapOptions.VoucherPro = vouchers[1].Trim();
                App.IsProVersion = true;
                App.MapOptions.Save();
                if (App.MapOptions.VoucherPro.Length > 1)
                    MessageBox.Show(String.Format(AppResources.String_Voucher_Pro, App.MapOptions.VoucherPro), AppResources.String_Info, MessageBoxButton.OK);
                else
                    MessageBox.Show(AppResources.String_Voucher_Pro_unlimited, AppResources.String_Info, MessageBoxButton.OK);
                return;
            }
        }

        /// <summary>
        /// Mirrors BuyGeocaching_Click, with the outdoor product key that StoreManager_PurchaseDone
        /// matches.
        /// </summary>
        private void BuyOutdoor_Click(object sender, RoutedEventArgs e)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show(AppResources.String_No_Internet);
                return;
            }

            if (App.IsTrialMode)
            {
                MessageBox.Show(AppResources.String_No_InApp_for_Trial, AppResources.String_Info, MessageBoxButton.OK);
                return;
            }
            else
            {
                if (MessageBox.Show(AppResources.String_Feature_Outdoor,
                                      AppResources.String_Outdoor_feature, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    App.StoreManager.Purchase("ADD_OUTDOOR_TO_GC");
                }
            }
        }

        /// <summary>
        /// Keys are matched exactly. Each successful key thanks the user and sets its App flag, and
        /// any other key is ignored. Button visibility updates on the next page load.
        /// </summary>
        void StoreManager_PurchaseDone(object sender, PurchaseEvent e)
        {
            if (e.Key.Equals("ADD_OUTDOOR_TO_GC"))
            {
                MessageBox.Show(AppResources.String_ThankYou_InApp_Outdoor, AppResources.String_Outdoor_activated, MessageBoxButton.OK); ;
                App.IsOutdoorVersion = true;
            }

            if (e.Key.Equals("ADD_GEOCACHING"))
            {
                MessageBox.Show(AppResources.String_ThankYou_InApp_Geocaching, AppResources.String_Geocaching_activated, MessageBoxButton.OK);
                App.IsGeocachingVersion = true;
            }
        }

        private void HelperListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting a help entry opens its URL in the browser. Resetting the index to -1
            // re-raises this event, which the guard turns into a no-op, and it also allows the
            // same entry to be tapped again.
            if (HelperListBox.SelectedIndex != -1)
            {
                // The item is read by index from howtos, which matches the list because the list
                // is bound to howtos.
                howtos.Current = howtos[HelperListBox.SelectedIndex];

                HelperListBox.SelectedIndex = -1;

                mBrowserTask = new WebBrowserTask();
                // As with the news list, a URL that is not absolute makes the Uri constructor
                // throw.
                mBrowserTask.Uri = new Uri(howtos.Current.URL, UriKind.Absolute);
                mBrowserTask.Show();
            }
        }

        private void btnQuestion_Click(object sender, RoutedEventArgs e)
        {
            // Pre-fills a support mail with localized subject and body. The user still has to send
            // it from the mail app.
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = "support@trailapp.example";
            emailComposeTask.Subject = AppResources.String_I_have_a_question;
            emailComposeTask.Body = AppResources.String_Mail_body_question;
            emailComposeTask.Show();
        }

        private void btnInvite_Click(object sender, RoutedEventArgs e)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            // The recipient is left empty so the user picks who to invite.
            emailComposeTask.To = "";
            emailComposeTask.Subject = AppResources.String_invite_subject;
            emailComposeTask.Body = AppResources.String_invite_body;
            emailComposeTask.Show();
        }
        /// <summary>
        /// Delegates the in-app purchase recheck to App.RecheckInApps.
        /// </summary>
        private void Recheck_InApps(object sender, EventArgs e)
        {
            App.RecheckInApps();    
        }

        /// <summary>
        /// Same prompt as VoucherGeocaching_Click, and it shares the input_Completed handler, so
        /// both entry points accept every kind of voucher.
        /// </summary>
        private void Voucher_InApps(object sender, EventArgs e)
        {
            InputPrompt input = new InputPrompt();
            input.Completed += input_Completed;

            input.Title = AppResources.String_Voucher;
            input.Message = AppResources.String_Voucher;
            input.Value = string.Empty;
            input.InputScope = new System.Windows.Input.InputScope()
            {
                Names = { new System.Windows.Input.InputScopeName() 
                {NameValue = System.Windows.Input.InputScopeNameValue.Text}}
            };

            input.Show();            
        }
    }
}
