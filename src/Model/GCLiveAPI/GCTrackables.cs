/*
 * Holds trackables as an observable list, filled either from isolated storage or from asynchronous
 * service calls. Static loaders read trackables.bin or trackables_user.bin with the same
 * retry-then-empty pattern, and instance savers write back to those files. An instance built with
 * a live client and settings subscribes to the chosen completion events. Each load method clears
 * the list and starts a request. The matching handler converts HTML text, appends the results,
 * shows status problems in message boxes and raises LoadDone. mCurrentCache lets a repeated
 * request for the same cache code skip the network.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.IO;
using System.IO.IsolatedStorage;
using Polenter.Serialization;
using MyTrax.GCLiveV6;
using System.Threading;

namespace MyTrax.Model.GCLiveAPI
{
    public class GCTrackables:System.Collections.ObjectModel.ObservableCollection<GCTrackable>
    {
        protected GCTrackable mCurrent;
        protected GCLiveSettings mGCSettings;
        protected MyTrax.GCLiveV6.LiveClient mLiveClient;

        /// <summary>
        /// Holds the code of the cache whose trackables were last requested. It starts empty, so
        /// the first request for any real code goes to the server.
        /// </summary>
        protected string mCurrentCache = string.Empty;
        /// <summary>
        /// Raised when results arrive, when an error occurs, and when the existing list is reused.
        /// Listeners cannot assume any items were added.
        /// </summary>
        public event EventHandler<EventArgs> LoadDone;

        /// <summary>
        /// Leaves the client and settings null, so such an instance can only load and save files.
        /// The service load methods need the other constructor.
        /// </summary>
        public GCTrackables() : base()
        {
        }

        /// <summary>
        /// Each flag decides whether this instance handles one kind of completion. Because the
        /// handler is attached to the client's event, a subscribed instance receives every such
        /// completion from that client, including replies to requests started elsewhere.
        /// </summary>
        public GCTrackables(MyTrax.GCLiveV6.LiveClient client, GCLiveSettings settings, bool in_cache_event, bool user_event) :base()
        {
            mLiveClient = client;
            mGCSettings = settings;

            if(in_cache_event)
                mLiveClient.GetTrackablesInCacheCompleted += new EventHandler<MyTrax.GCLiveV6.GetTrackablesInCacheCompletedEventArgs>(mLiveClient_GetTrackablesInCacheCompleted);
            if(user_event)
                mLiveClient.GetUsersTrackablesCompleted += new EventHandler<MyTrax.GCLiveV6.GetUsersTrackablesCompletedEventArgs>(mLiveClient_GetUsersTrackablesCompleted);
        }
       
        /// <summary>
        /// Scans the list and returns the first trackable whose TrackingNumber equals the argument
        /// exactly, or null.
        /// </summary>
        public GCTrackable this[string tracking]
        {
            get
            {                
                foreach (GCTrackable i in this)
                {
                    if (i.TrackingNumber.Equals(tracking))
                    {
                        return i;
                    }
                }
                return null;
            }
        }

        public GCTrackable Current
        {
            get
            {
                return mCurrent;
            }
            // Selecting a new item deselects the previous one first. Reassigning the same item
            // clears and then resets its flag, leaving it selected.
            set
            {
                if (mCurrent != null)
                {
                    mCurrent.IsSelected = false;
                }
                mCurrent = value;
                if (mCurrent != null)
                    mCurrent.IsSelected = true;
            }
        }

        /// <summary>
        /// Any failure or missing file sleeps 100 ms and retries. The default of 3 gives three
        /// attempts before an empty list is returned, so the result is never null.
        /// </summary>
        public static GCTrackables Load(int retry_counter=3)
        {
            GCTrackables c = null;
            try
            {
                SharpSerializer serializer = new SharpSerializer(true);
                using (IsolatedStorageFile IsoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (IsoStore.FileExists("trackables.bin"))
                    {
                        using (IsolatedStorageFileStream IsoStream = new IsolatedStorageFileStream("trackables.bin", FileMode.Open, IsoStore))
                        {
                            c = (GCTrackables)serializer.Deserialize(IsoStream);
                            if(c.Count>0)
                                c.Current = c[0];
                        }
                    }
                }
            }
            catch (Exception)
            {                
            }
            if (c == null)
            {
                Thread.Sleep(100);
                if(retry_counter>1)
                    return Load(retry_counter-1);
                else
                    c = new GCTrackables();
            }
            return c;
        }

        /// <summary>
        /// Overwrites trackables.bin with the current contents. If writing fails, it shows a
        /// message box and returns false.
        /// </summary>
        public bool Save()
        {
            try
            {
                SharpSerializer serializer=new SharpSerializer(true);
                using (IsolatedStorageFile IsoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream IsoStream = new IsolatedStorageFileStream("trackables.bin", FileMode.Create, IsoStore))
                    {
                        serializer.Serialize(this, IsoStream);
                        IsoStream.Close();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Error while writing trackables to local storage.");
            }
            return false;
        }


        /// <summary>
        /// This static loader shares its name with the instance method that requests the same list
        /// from the service. The user's own trackables live in their own file.
        /// </summary>
        public static GCTrackables LoadTrackablesOfUser(int retry_counter = 3)
        {
            GCTrackables c = null;
            try
            {
                SharpSerializer serializer = new SharpSerializer(true);
                using (IsolatedStorageFile IsoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (IsoStore.FileExists("trackables_user.bin"))
                    {
                        using (IsolatedStorageFileStream IsoStream = new IsolatedStorageFileStream("trackables_user.bin", FileMode.Open, IsoStore))
                        {
                            c = (GCTrackables)serializer.Deserialize(IsoStream);
                            if (c.Count > 0)
                                c.Current = c[0];
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            if (c == null)
            {
                Thread.Sleep(100);
                if (retry_counter > 1)
                    return LoadTrackablesOfUser(retry_counter - 1);
                else
                    c = new GCTrackables();
            }
            return c;
        }

        /// <summary>
        /// The user-trackables handler calls this after a successful reply, so the stored file
        /// follows the latest server result.
        /// </summary>
        public bool SaveTrackablesOfUser()
        {
            try
            {                
                SharpSerializer serializer = new SharpSerializer(true);
                using (IsolatedStorageFile IsoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream IsoStream = new IsolatedStorageFileStream("trackables_user.bin", FileMode.Create, IsoStore))
                    {
                        serializer.Serialize(this, IsoStream);
                        IsoStream.Close();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Error while writing trackables to local storage.");
            }
            return false;
        }

        /// <summary>
        /// When force is false and the code matches the last request, no call is made and LoadDone
        /// fires synchronously with the existing items. mCurrentCache is set before the reply
        /// arrives, so a repeat call for the same code skips the request even after a failed one.
        /// Pass force to fetch again.
        /// </summary>
        public void LoadTrackablesOfCache(string cache_code, bool force=false)
        {
            if (!force && mCurrentCache.Equals(cache_code))
            {
                if(LoadDone!=null)
                    LoadDone(this, new EventArgs());
                return;
            }
            // Clearing first means the handler's appends build the list from empty.
            Clear();
            mCurrentCache = cache_code;
            mLiveClient.GetTrackablesInCacheAsync(mGCSettings.AccessToken, cache_code, 0, 30, 5);
        }

        public void LoadTrackablesOfUser()
        {
            MyTrax.GCLiveV6.GetTrackablesByUserRequest request=new GetTrackablesByUserRequest();
            // The token is read from the shared settings object when this method is called, not at
            // construction.
            request.AccessToken=mGCSettings.AccessToken;
            request.CollectionOnly=false;
            request.MaxPerPage=30;
            request.StartIndex=0;
            request.TrackableLogsCount=5;
            Clear();
            mLiveClient.GetUsersTrackablesAsync(request);
        }

        /// <summary>
        /// Success needs no transport error, a result, a status, and status code 0. Each
        /// trackable's Description and CurrentGoal are then converted from HTML before wrapping. If
        /// an exception occurs partway through the loop, the items already added stay in the list.
        /// </summary>
        private void mLiveClient_GetTrackablesInCacheCompleted(object sender, MyTrax.GCLiveV6.GetTrackablesInCacheCompletedEventArgs e)
        {
            if (e.Error == null && e.Result != null && e.Result.Status != null && e.Result.Status.StatusCode == 0)
            {
                try
                {
                    foreach (MyTrax.GCLiveV6.Trackable trackable in e.Result.Trackables)
                    {
                        trackable.Description = HtmlToAscii(trackable.Description);
                        trackable.CurrentGoal = HtmlToAscii(trackable.CurrentGoal);
                        GCTrackable t = new GCTrackable(trackable);
                        this.Add(t);
                    }
                }
                catch (Exception ex)
                {
                }
            }
            else
                if (e.Error == null && e.Result != null && e.Result.Status != null)
                {
                    // Status 118, or a message containing "exceed", gets the fixed upgrade prompt,
                    // and any other non-zero status shows the service's own message. A transport
                    // error or a missing result or status shows nothing.
                    if (e.Result.Status.StatusCode == 118 || e.Result.Status.StatusMessage.Contains("exceed"))
                    {
                        MessageBox.Show("Upgrade to Geocaching.com Premium Membership today for only US $30 per year to download the full details for up to 6000 caches per day, view all cache types in your area, and access many more benefits. Visit Geocaching.com to upgrade.", "Premium Membership", MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageBox.Show(e.Result.Status.StatusMessage, "Geocaching.com", MessageBoxButton.OK);
                    }
                }
            // Raised on every path, whether or not items were added.
            if (LoadDone != null)
                LoadDone(this, new EventArgs());
        }

        /// <summary>
        /// Follows the same flow as the cache handler, except that a successful reply is also saved
        /// to trackables_user.bin.
        /// </summary>
        private void mLiveClient_GetUsersTrackablesCompleted(object sender, MyTrax.GCLiveV6.GetUsersTrackablesCompletedEventArgs e)
        {
            if (e.Error == null && e.Result != null && e.Result.Status != null && e.Result.Status.StatusCode == 0)
            {
                try
                {
                    foreach (MyTrax.GCLiveV6.Trackable trackable in e.Result.Trackables)
                    {
                        trackable.Description = HtmlToAscii(trackable.Description);
                        trackable.CurrentGoal = HtmlToAscii(trackable.CurrentGoal);
                        GCTrackable t = new GCTrackable(trackable);
                        this.Add(t);
                    };
                    SaveTrackablesOfUser();
                }
                catch (Exception ex)
                {

                }
            }
            else
                if (e.Error == null && e.Result != null && e.Result.Status != null)
                {
                    if (e.Result.Status.StatusCode == 118 || e.Result.Status.StatusMessage.Contains("exceed"))
                    {
                        MessageBox.Show("Upgrade to Geocaching.com Premium Membership today for only US $30 per year to download the full details for up to 6000 caches per day, view all cache types in your area, and access many more benefits. Visit Geocaching.com to upgrade.", "Premium Membership", MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageBox.Show(e.Result.Status.StatusMessage, "Geocaching.com", MessageBoxButton.OK);
                    }
                }
            if (LoadDone != null)
                LoadDone(this, new EventArgs());
        }
        /// <summary>
        /// Null or empty input returns string.Empty without calling the GPX reader's converter;
        /// other text is passed through to it.
        /// </summary>
        public string HtmlToAscii(string html)
        {
            if (html == null || html.Length == 0)
            {
                return string.Empty;
            }

            return MyTrax.Model.GPX.GPXReader.HtmlToAscii(html);
        }
    }
}
