/*
 * Shows the geocaching profile of App.GCUsername: recent finds with counts for the last 24 hours,
 * 7 days and 30 days, profile fields, and the geocaches this user owns. On load the page sends one
 * logs request through App.LiveClient. Its completion handler fills Logs, the counters and the
 * Friend data, and then calls LoadGeocaches, which has the page's own GeocachingManager load the
 * owner's caches; GCManager_UpdateDone binds that result. Tapping a log asks the shared
 * App.GeocachingManager to update GeocacheOfLog, and its GeocacheUpdateDone handler opens the
 * detail page. The live-client and manager handlers are attached in Loaded and detached in
 * Unloaded. The two app bar buttons add or remove the user as a friend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using MyTrax.Model;
using DropNet;
using System.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using MyTrax.GCLiveV6;
using System.Collections.ObjectModel;
using MyTrax.Model.WayPoint;
using Microsoft.Phone.Tasks;
using MyTrax.Model.GCLiveAPI;
using MyTrax.Model.GPX;
using System.Windows.Resources;
using System.Windows.Navigation;
using Microsoft.Phone.Maps.Toolkit;
using System.Device.Location;
using System.Windows.Threading;
using GeocacheLog = MyTrax.Model.WayPoint.GeocacheLog;

namespace MyTrax.Pages
{
    public partial class PageGCUser : PhoneApplicationPage
    {
        #region Properties

        /// <summary>
        /// Page-local manager, separate from the app-wide App.GeocachingManager, used only to list
        /// geocaches owned by the shown user.
        /// </summary>
        protected GeocachingManager GCManager;
        protected bool isFriend;
        /// <summary>
        /// Logs from the last response, in response order; the log list's selection index is used
        /// directly as an index into this collection.
        /// </summary>
        protected ObservableCollection<GeocacheLog> Logs { get; set; }
        protected GeocacheWayPoint Geocache = new GeocacheWayPoint();
        protected bool isFirst = true;
        /// <summary>
        /// Filled from the first returned log. Until logs arrive it holds default values, and both
        /// adding a friend and the online profile link use it as it stands.
        /// </summary>
        protected GCFriend Friend = new GCFriend();
        /// <summary>
        /// One instance reused for every log tap: only its Code is overwritten before it is handed
        /// to the shared manager and then to the detail page.
        /// </summary>
        protected GeocacheWayPoint GeocacheOfLog = new GeocacheWayPoint();

        #endregion



        #region Events

        public PageGCUser()
        {
            InitializeComponent();
            App.AppBarRenameLabels(base.ApplicationBar);

            GCManager = new GeocachingManager(App.LiveClient, App.GCLiveSettings);
            GCManager.WayPointTypes = App.WayPointTypes;
            GCManager.Filter = new WayPointFilterGeocache();
            GCManager.IsEnabled = App.IsGeocachingVersion;

            // Initial owner filter; LoadGeocaches replaces it before loading.
            GCManager.Filter.Owner = App.GCLiveSettings.UserName;

            Logs = new ObservableCollection<GeocacheLog>();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            EmptyFields();
            Pivot.Title = App.GCUsername;
            // The friends indexer yields null for unknown names, which is taken to mean "not a
            // friend". Button 0 adds a friend and button 1 removes one, so only one of them is
            // enabled.
            isFriend = (App.Friends[App.GCUsername] != null);
            ((ApplicationBarIconButton)base.ApplicationBar.Buttons[0]).IsEnabled = !isFriend;
            ((ApplicationBarIconButton)base.ApplicationBar.Buttons[1]).IsEnabled = isFriend;

            // Subscribed on every Loaded and removed in Unloaded, so returning to the page does
            // not attach the handlers twice.
            App.LiveClient.GetUsersGeocacheLogsCompleted += new EventHandler<GetUsersGeocacheLogsCompletedEventArgs>(LiveClient_GetUsersGeocacheLogsCompleted);
            GCManager.UpdateDone += new EventHandler<EventArgs>(GCManager_UpdateDone);

            // The shared manager raises this event for any update it finishes, so any update that
            // completes while this page is loaded navigates to the detail page.
            App.GeocachingManager.GeocacheUpdateDone += new EventHandler<GeocacheUpdateDoneEventArgs>(GeocachingManager_GeocacheUpdateDone);

            // Sicherheitsabfrage 
            if (App.GCLiveSettings.AccessToken.Length == 0)
            {
                // If the user goes off to log in, isFirst stays true, so the request is sent on
                // the Loaded that follows the return.
                if (MessageBox.Show(AppResources.String_Want_login_gc, AppResources.String_Login, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    this.NavigationService.Navigate(new Uri("/Pages/PageGCLiveOAuth.xaml", UriKind.Relative));
                }
            }
            else
            {


                if (isFirst) // Nur einen Request senden, falls vorher noch keiner aktiv ist
                {

                    GetUsersGeocacheLogsRequest req = new GetUsersGeocacheLogsRequest();

                    req.AccessToken = App.GCLiveSettings.AccessToken;
                    req.ExcludeArchived = true;
                    req.LogTypes = new ObservableCollection<Int64>();
                    req.LogTypes.Add(2);
                    req.LogTypes.Add(3);
                    // Only the first page of up to 30 logs is requested, so the period counts can
                    // be incomplete; the "+" suffixes set in the completion handler signal this.
                    req.MaxPerPage = 30;
                    req.Range = new DateRange();
                    // Log window of 360 days back from now, limited to log types 2 and 3 and
                    // excluding archived caches.
                    req.Range.StartDate = DateTime.Now.Subtract(new TimeSpan(360, 0, 0, 0));
                    req.Range.EndDate = DateTime.Now;
                    req.StartIndex = 0;
                    req.Username = App.GCUsername;

                    // Cleared by the error paths of the completion handler or, on success, by
                    // GCManager_UpdateDone once the owned geocaches have loaded.
                    PerformanceProgressBar.IsIndeterminate = true;
                    App.LiveClient.GetUsersGeocacheLogsAsync(req);

                    isFirst = false;
                }
            }
            // Set on every load and cleared when the user presses Back.
            App.IsComeFromGCLive = true;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Event-Handler
            App.LiveClient.GetUsersGeocacheLogsCompleted -= LiveClient_GetUsersGeocacheLogsCompleted;
            GCManager.UpdateDone -= GCManager_UpdateDone;
            App.GeocachingManager.GeocacheUpdateDone -= GeocachingManager_GeocacheUpdateDone;
        }

        #endregion


        #region Buttons

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            App.IsComeFromGCLive = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears the profile fields before the response arrives; the name field shows a wait text
        /// in the meantime.
        /// </summary>
        protected void EmptyFields()
        {
            txtFoundsAll.Text = "";
            txtFounds24h.Text = "";
            txtFoundsWeek.Text = "";
            txtFoundsMonth.Text = "";
            txtName.Text = AppResources.String_please_wait3;
            txtMemberLevel.Text = string.Empty;
            txtHidden.Text = string.Empty;
        }

        private void LoadGeocaches()
        {
            // The box spans latitudes -80 to 80 and all longitudes, so the result is limited in
            // practice only by the owner filter.
            BoundingBox bb = new BoundingBox();
            bb.LatMin = -80;
            bb.LatMax = 80;
            bb.LonMin = -180;
            bb.LonMax = 180;

            // Uses the user name returned in the first log; if no log came back, App.GCUsername
            // is used instead.
            GCManager.Filter.Owner = (Logs.Count > 0) ? txtName.Text : App.GCUsername;
            GCManager.Filter.CacheTypeUnknown = true;

            GCManager.Load(bb);
        }

        #endregion

        #region Event-Handler für GeocachingManager

        // Beim zweiten und weiteren Laden geht es ins Detail
        private void GeocachingManager_GeocacheUpdateDone(object sender, GeocacheUpdateDoneEventArgs e)
        {
            // Sends the cache of the last tapped log to the detail page.
            App.CurrentWaypointForDetail = GeocacheOfLog;
            NavigationService.Navigate(new Uri("/Pages/PageDetailGeocache2.xaml", UriKind.Relative));
        }

        private void GCManager_UpdateDone(object sender, EventArgs e)
        {
            ListBoxGeocaches.DataContext = GCManager;
            // The "no geocaches" text is only ever made visible here and is never hidden again by
            // this page.
            if (GCManager.Count == 0)
            {
                textNoGeocaches.Visibility = System.Windows.Visibility.Visible;
            }
            PerformanceProgressBar.IsIndeterminate = false;
        }

        #endregion

        #region Event-Handler des LiveClient

        // Event-Handler
        private void LiveClient_GetUsersGeocacheLogsCompleted(object sender, GetUsersGeocacheLogsCompletedEventArgs e)
        {

            try
            {
                // Ergebnis-Verarbeitung
                if (e.Result != null && e.Result.Status.StatusCode == 0)
                {
                    // Marks the first log, whose finder data fill the profile fields and the
                    // Friend.
                    bool first = true;

                    // Content (Logs holen)
                    Logs.Clear();

                    // Statistik-Variablen initialisieren
                    DateTime now24 = DateTime.Now.Subtract(new TimeSpan(24, 0, 0));
                    DateTime now7days = DateTime.Now.Subtract(new TimeSpan(7, 0, 0, 0));
                    DateTime now30 = DateTime.Now.Subtract(new TimeSpan(30, 0, 0, 0));
                    DateTime oldest = DateTime.MinValue;
                    int count24h = 0;
                    int count_7days = 0;
                    int count_30 = 0;


                    foreach (MyTrax.GCLiveV6.GeocacheLog al in e.Result.Logs)
                    {

                        GeocacheLog aw = new GeocacheLog();
                        aw.Date = al.VisitDate;
                        aw.Finder = al.Finder.UserName;

                        // The log text is converted from HTML, truncated, and then passed through
                        // the smiley and bracket replacers.
                        aw.Text = GPXReader.HtmlToAscii(al.LogText);

                        // Long texts are cut to 2000 characters plus "...": a 2500-character text
                        // becomes 2003 characters.
                        if (aw.Text.Length > 2000)
                        {
                            aw.Text = aw.Text.Substring(0, 2000) + "...";
                        }

                        // Smiley und Klammern
                        aw.Text = GeocachingManager.SmileyReplacer(aw.Text);
                        aw.Text = GeocachingManager.BracketsReplacer(aw.Text);

                        aw.Type = al.LogType.WptLogTypeName;
                        aw.FinderIconUrl = al.Finder.AvatarUrl;
                        // Reading .Value on a missing Id or FindCount throws; the outer catch then
                        // shows the connection error message.
                        aw.FinderID = al.Finder.Id.Value.ToString();
                        aw.FinderLogsCount = al.Finder.FindCount.Value;
                        aw.CacheCode = al.CacheCode;

                        Logs.Add(aw);

                        // Anzahl Finds innerhalb der letzten 24 Stunden errechnen
                        if (aw.Date > now24)
                        {
                            count24h++;
                        }
                        // 7 Tage
                        if (aw.Date > now7days)
                        {
                            count_7days++;
                        }
                        // 30 Tage
                        if (aw.Date > now30)
                        {
                            count_30++;
                        }

                        // Aeltestes finden
                        oldest = aw.Date;

                        if (first)
                        {
                            first = false;

                            // Find count, name, member level and hide count are all taken from the
                            // finder of the first log.
                            txtFoundsAll.Text = al.Finder.FindCount.Value.ToString();
                            txtName.Text = al.Finder.UserName;
                            txtMemberLevel.Text = al.Finder.MemberType.MemberTypeName;
                            txtHidden.Text = al.Finder.HideCount.Value.ToString();

                            ImageAvatar.Source = new BitmapImage(new Uri(al.Finder.AvatarUrl, UriKind.Absolute));

                            // Icon.Url, Finds und ID zum Freund hinzufuegen

                            Friend.AvatarUrl = al.Finder.AvatarUrl;
                            Friend.FoundCaches = al.Finder.FindCount.Value;
                            Friend.ID = al.Finder.Id.Value.ToString();
                            Friend.Username = al.Finder.UserName;
                            Friend.Guid = al.Finder.PublicGuid.ToString();

                            // Freunde in der Freundesliste aktualisieren
                            GCFriend f = App.Friends[Friend.Username];
                            if (f != null)
                            {
                                f.AvatarUrl = Friend.AvatarUrl;
                                f.FoundCaches = Friend.FoundCaches;
                                App.Friends.Save();
                            }
                        }
                    }


                    CacheListBoxLogs.DataContext = Logs;
                    // A "+" is appended when even the last returned log falls inside the period,
                    // meaning more finds may exist beyond the 30 that were fetched.
                    txtFounds24h.Text = string.Format("{0}{1}", count24h, (oldest > now24) ? "+" : "");
                    txtFoundsWeek.Text = string.Format("{0}{1}", count_7days, (oldest > now7days) ? "+" : "");
                    txtFoundsMonth.Text = string.Format("{0}{1}", count_30, (oldest > now30) ? "+" : "");

                    // With no logs, Friend was never filled, so adding this user as a friend is
                    // blocked.
                    if (Logs.Count == 0)
                    {
                        // add friend is disabled
                        ((ApplicationBarIconButton)base.ApplicationBar.Buttons[0]).IsEnabled = false;
                    }
                    // Runs only after a successful response, so the owner filter can use the name
                    // that was just written to txtName.
                    LoadGeocaches();
                }
                else
                {
                    // Abgebrochen
                    String e42 = AppResources.String_Connection_error_reconnect;

                    // The server's status message is appended only when a result object exists.
                    e42 += (e.Result != null) ? e.Result.Status.StatusMessage : "";

                    MessageBox.Show(e42, AppResources.String_Error, MessageBoxButton.OK);

                    PerformanceProgressBar.IsIndeterminate = false;
                }

            }
            catch
            {
                PerformanceProgressBar.IsIndeterminate = false;
                MessageBox.Show(AppResources.String_Connection_error_reconnect, AppResources.String_Error, MessageBoxButton.OK);
            }
        }

        #endregion

        #region Event-Handler

        private void ListBoxGeocaches_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting SelectedIndex to -1 at the end raises this event again; this check ignores
            // that second call.
            if (ListBoxGeocaches.SelectedIndex != -1)
            {
                GeocacheWayPoint _geocache = (GeocacheWayPoint)ListBoxGeocaches.SelectedItem;

                // Geocache zu georeferenzierten Bildern hinzufuegen
                GCManager.Current = _geocache;

                // Detailseite des Geocaches anzeigen
                App.CurrentWaypointForDetail = _geocache;
                this.NavigationService.Navigate(new Uri("/Pages/PageDetailGeocache2.xaml", UriKind.Relative));

                // deselect item
                ListBoxGeocaches.SelectedIndex = -1;
            }
        }

        // Details zu einem Log anzeigen
        private void CacheListBoxLogs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CacheListBoxLogs.SelectedIndex >= 0)
            {
                // Relies on the log list showing Logs in the same order.
                GeocacheLog _geocacheLog = Logs[CacheListBoxLogs.SelectedIndex];

                // Geocache
                GeocacheOfLog.Code = _geocacheLog.CacheCode;
                // The result comes back through GeocachingManager_GeocacheUpdateDone, which
                // performs the navigation.
                App.GeocachingManager.Update(GeocacheOfLog, false);
                CacheListBoxLogs.SelectedIndex = -1;
            }
        }

        private void Image_Tap_1(object sender, System.Windows.Input.GestureEventArgs e)
        {

        }

        private void LogOwner_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {

        }

        private void MoreLogs_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {


        }

        private void AppBar_AddFriend_Click(object sender, EventArgs e)
        {
            // Adds the Friend object filled from the response and saves the list at once.
            App.Friends.Add(Friend);

            App.Friends.Save();

            // update buttons
            ((ApplicationBarIconButton)base.ApplicationBar.Buttons[0]).IsEnabled = false;
            ((ApplicationBarIconButton)base.ApplicationBar.Buttons[1]).IsEnabled = true;
        }

        private void AppBar_DelFriend_Click(object sender, EventArgs e)
        {
            try
            {
                // try to remove it from friends
                App.Friends.Remove(App.Friends[App.GCUsername]);

                App.Friends.Save();

                // update buttons
                ((ApplicationBarIconButton)base.ApplicationBar.Buttons[0]).IsEnabled = true;
                ((ApplicationBarIconButton)base.ApplicationBar.Buttons[1]).IsEnabled = false;

            }
            catch
            { }
        }

        private void menuViewOnline_Click(object sender, EventArgs e)
        {
            // Auf Verbindung pruefen
            if (NetworkInterface.GetIsNetworkAvailable())
            {

                // Without a network connection, the menu item does nothing and shows no message.
                if (App.IsGeocachingVersion)
                {


                    // Geocache im Browser anzeigen
                    WebBrowserTask webBrowserTask = new WebBrowserTask();

                    // The profile URL is built from Friend.Guid, which is set only after logs have
                    // arrived.
                    webBrowserTask.Uri = new Uri("http://www.geocaching.com/profile/?guid=" + Friend.Guid, UriKind.Absolute);
                    webBrowserTask.Show();

                }
                else
                {
                    MessageBox.Show(AppResources.String_Feature_Geocaching_Version, AppResources.String_Info, MessageBoxButton.OK);

                }
            }
        }
        #endregion

    }
}
