/*
 * Manages a help page with two pivot lists: online entries open in the phone browser, and offline
 * entries come from a catalog of images kept in isolated storage. An update loads the offline
 * index and then downloads its entries one at a time through a single WebClient. DownloadImage
 * starts the read for mDownloadIndex, and the completion handler stores the stream, records the
 * entry, advances the index and calls DownloadImage again. Once every entry is done, or on an
 * error, the catalog is saved and the offline menu rebuilt. The offline menu has two levels, trees
 * and then a tree's entries, tracked in mTree.
 */
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using MyTrax.Model;

namespace MyTrax.Pages
{
    public partial class PageHelpers : PhoneApplicationPage
    {

        #region Variablen

        /// <summary>
        /// Loaded in the constructor whatever the network state, but bound to the list only when a
        /// network is available.
        /// </summary>
        protected Helpers helpers_online = new Helpers();
        /// <summary>
        /// Replaced on each update; during the download chain its entries are read by
        /// mDownloadIndex.
        /// </summary>
        protected Helpers helpers_offline;
        protected WebBrowserTask mBrowserTask;

        /// <summary>
        /// Index in helpers_offline of the download in flight; reset to 0 when the index has loaded
        /// and advanced only after a file is written.
        /// </summary>
        protected int mDownloadIndex;
        /// <summary>
        /// One client for all downloads, so each read starts only after the previous one has
        /// completed.
        /// </summary>
        protected WebClient mWC = new WebClient();

        // Menü für die Offlineseiten
        protected string mTree = string.Empty;
        /// <summary>
        /// mTree empty means the offline list shows tree names; otherwise it holds the tree whose
        /// entries mOfflineMenu lists.
        /// </summary>
        protected Helpers mOfflineMenu = new Helpers();

        #endregion

        #region Event Handler

        public PageHelpers()
        {
            InitializeComponent();
            App.AppBarRenameLabels(ApplicationBar);

            // Hilfeseiten online
            helpers_online.IndexFile = AppResources.String_Online_Helpers_xml;
            helpers_online.Load();
        }

        /// <summary>
        /// The completion handler is added here and removed on Unloaded; without that pairing, each
        /// new Loaded would add another subscription and a single finished read would advance the
        /// index more than once.
        /// </summary>
        private void PhoneApplicationPage_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Subscribe to ReadComplete events
            mWC.OpenReadCompleted +=new OpenReadCompletedEventHandler(mWC_OpenReadCompleted);

            // Noch keine Hilferdaten im Offline-Verzeichnis
            if (NetworkInterface.GetIsNetworkAvailable() && App.OfflineHelpers.Count == 0)
            {
                // Offered only when online and the catalog is empty; an existing catalog is shown
                // at its current level instead.
                if (MessageBox.Show(AppResources.String_Want_Offline_Content, AppResources.String_Download, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Offline-Menü laden
                    UpdateAll();
                }
            }
            // Einträge im Offlinecache, Menü anzeigen
            else if (App.OfflineHelpers.Count > 0)
            {
                ShowOffline(mTree);
            }

            // Eintraege im Pivot "offline" binden
            this.OfflineListBox.DataContext = mOfflineMenu;

            // Eintraege im Pivot "online" binden
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                this.OnlineListBox.DataContext = helpers_online;
            }
            else
            {
                OnlineNoInternet.Visibility = Visibility.Visible;
            }

            // Website nicht erreichbar
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                // Without a network the page opens on pivot 1, the pivot that the back key and
                // update item logic check for the offline menu.
                Pivot.SelectedIndex = 1;
            }

            // ggf. Update-Button setzen
            ShowAppBar();
        }

        private void PhoneApplicationPage_Unloaded_1(object sender, RoutedEventArgs e)
        {
            mWC.OpenReadCompleted -= mWC_OpenReadCompleted;
        }

        /// <summary>
        /// Inside a tree on pivot 1, Back returns to the tree list and cancels leaving the page.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress_1(object sender, CancelEventArgs e)
        {
            if (Pivot.SelectedIndex == 1 && mTree.Length > 0)
            {
                ShowOffline(string.Empty);
                e.Cancel = true;
            }
        }

        #endregion

        #region Methods

        #region Online
        /// <summary>
        /// Setting SelectedIndex back to -1 lets the same entry be tapped again; that change raises
        /// this handler once more, which the -1 check ignores. The entry URL must be absolute, or
        /// the Uri constructor throws.
        /// </summary>
        private void OnlineListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(OnlineListBox.SelectedIndex != -1)
            {
                helpers_online.Current = helpers_online[OnlineListBox.SelectedIndex];
                // Selektion aufheben
                OnlineListBox.SelectedIndex = -1;

                // Im Browser anzeigen
                mBrowserTask = new Microsoft.Phone.Tasks.WebBrowserTask();
                mBrowserTask.Uri = new Uri(helpers_online.Current.URL, UriKind.Absolute);
                mBrowserTask.Show();
            }
        }
        #endregion

        #region Offline
        /// <summary>
        /// Rebuilds mOfflineMenu in place so the bound list keeps its data context. At the top
        /// level it adds one placeholder per distinct tree, titled with the tree name, in
        /// first-seen order. For example, entries in trees A, B, A give the menu A, B.
        /// </summary>
        private void ShowOffline(string tree)
        {
            mTree = tree;
            mOfflineMenu.Clear();

            // Trees anzeigen
            if (tree == string.Empty)
            {
                Helper tmp;
                foreach (Helper h in App.OfflineHelpers)
                {
                    if (!mOfflineMenu.ContainsTree(h.Tree))
                    {
                        tmp = new Helper();
                        tmp.Tree = h.Tree;
                        tmp.Title = h.Tree;
                        mOfflineMenu.Add(tmp);
                    }
                }
            }
            // Titel des Trees anzeigen
            else
            {
                // Below the top level, only the catalog entries of the chosen tree are listed, in
                // catalog order.
                foreach (Helper h in App.OfflineHelpers)
                {
                    if (h.Tree.Equals(tree))
                    {
                        mOfflineMenu.Add(h);
                    }
                }
            }
        }

        private void OfflineListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (OfflineListBox.SelectedIndex != -1)
            {
                // At the tree level the tapped item is a placeholder carrying only Tree and Title,
                // so it opens that tree; at the entry level the item's ID opens the detail page.
                mOfflineMenu.Current = mOfflineMenu[OfflineListBox.SelectedIndex];
                // Selektion aufheben
                OfflineListBox.SelectedIndex = -1;

                // nur einen Tree: auf
                if (mTree == string.Empty)
                {
                    ShowOffline(mOfflineMenu.Current.Tree);
                }
                else
                {
                    NavigationService.Navigate(new System.Uri("/Pages/PageHelperOffline.xaml?Helper=" + mOfflineMenu.Current.ID, UriKind.Relative));
                }
            }
        }

        // Menüpunkt Update
        private void AppBarMenu_UpdateAll(object sender, EventArgs e)
        {
            UpdateAll();
        }

        #region Haupt-Update

        /// <summary>
        /// Each call that starts an update builds a new list and subscribes its UpdateDone handler,
        /// so the download state starts again from index 0. A call while an update runs does nothing.
        /// </summary>
        protected void UpdateAll()
        {
            if (PerformanceProgressBar.IsIndeterminate)
                return;
            helpers_offline = new Helpers();
            helpers_offline.IndexFile = AppResources.String_Helpers_offline;
            helpers_offline.UpdateDone += new EventHandler<EventArgs>(helpers_offline_UpdateDone);
            helpers_offline.Load();
            PerformanceProgressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// The old catalog is cleared only once the new index has loaded, so it stays intact until
        /// then.
        /// </summary>
        private void helpers_offline_UpdateDone(object sender, EventArgs e)
        {
            // Lokalen Cache löschen
            App.OfflineHelpers.Clear();
            mDownloadIndex = 0;
            DownloadImage();
        }

        /// <summary>
        /// With three entries, reads run for indexes 0, 1 and 2; at index 3 the catalog is saved.
        /// An empty index saves an empty catalog and reports success at once.
        /// </summary>
        protected void DownloadImage()
        {
            // Download/Speichern des nächsten Bildes
            if (mDownloadIndex < helpers_offline.Count)
            {
                //Start the download and read operation     
                mWC.OpenReadAsync(new Uri(helpers_offline[mDownloadIndex].URL));
            }
            else
            {
                // Lokalen Cache sichern
                App.OfflineHelpers.SaveLocal("offline_helpers.xml");

                // Textmeldung und Infobox auf Erfolg setzen
                PerformanceProgressBar.IsIndeterminate = false;
                MessageBox.Show(AppResources.String_Success_Offline, AppResources.String_Success, MessageBoxButton.OK);

                // Menü neu aufbauen
                ShowOffline(string.Empty);
            }
        }

        /// <summary>
        /// A cancelled read does nothing, so neither the index nor the progress bar changes.
        /// </summary>
        private void mWC_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            //If the read operation wasnt cancelled
            try
            {
                if (!e.Cancelled)
                {
                    // The tree folder is created if missing, so the file stream below can create
                    // its file.
                    using (IsolatedStorageFile MyIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // ggf. Pfad für den Baum anlegen
                        string sIsoDir = helpers_offline[mDownloadIndex].Tree;
                        if (!MyIsolatedStorage.DirectoryExists(sIsoDir))
                        {
                            MyIsolatedStorage.CreateDirectory(sIsoDir);
                        }

                        // Pfadname
                        string sIsoPath; int iPathIndex;
                        iPathIndex = helpers_offline[mDownloadIndex].URL.LastIndexOf('/');
                        // The path is the tree folder plus the part of the URL after its last '/',
                        // e.g. "x/y/pic.jpg" in tree T is stored as T\pic.jpg.
                        sIsoPath = sIsoDir + "\\" + helpers_offline[mDownloadIndex].URL.Substring(iPathIndex + 1, helpers_offline[mDownloadIndex].URL.Length - iPathIndex - 1);
                        // IS-Stream
                        using (var fs = new IsolatedStorageFileStream(sIsoPath, System.IO.FileMode.Create, MyIsolatedStorage))
                        {
                            int byteRead = 0;
                            byte[] buffer = new byte[4096];
                            do
                            {
                                // The loop copies 4096-byte blocks until Read returns 0. If the
                                // download failed, reading e.Result throws, and the catch below
                                // handles it.
                                byteRead = e.Result.Read(buffer, 0, buffer.Length);
                                if (byteRead > 0)
                                    fs.Write(buffer, 0, byteRead);
                            } while (byteRead > 0);
                            fs.Flush(); fs.Close();
                        }

                        // Eintrag in lokalem Offlinekatalog
                        App.OfflineHelpers.Add(helpers_offline[mDownloadIndex]);
                        // naechstes Bild
                        mDownloadIndex++;
                        // Advances only after a successful write; an exception anywhere above is
                        // handled by the catch, which ends the chain, saves the catalog and
                        // reports the error.
                        DownloadImage();
                    }
                }
            }
            catch (Exception ex)
            {
                // Kette beendet: bisherigen Stand sichern und melden
                PerformanceProgressBar.IsIndeterminate = false;
                // Entries written before the failure stay in the catalog and are saved, so the
                // menu shows a partial set.
                App.OfflineHelpers.SaveLocal("offline_helpers.xml");
                ShowOffline(string.Empty);
                // The download's own error is preferred over the exception raised by reading its
                // result.
                MessageBox.Show((e.Error ?? ex).Message, AppResources.String_Download, MessageBoxButton.OK);
            }
        }

        #endregion

        #endregion
        
        // Pivotauswahl geändert
        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The update menu item is enabled only on pivot 1 while a network is available.
            ShowAppBar();
        }

        // Appbar-Button Update je nach Verfuegbarkeit der Website
        protected void ShowAppBar()
        {
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[0]).IsEnabled = NetworkInterface.GetIsNetworkAvailable() && Pivot.SelectedIndex == 1;
        }
        #endregion
    }
}
