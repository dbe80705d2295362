/*
 * Searches the geocaching live service for caches in a map area, or for one cache's full details,
 * and turns the results into GeocacheWayPoint entries. Load builds a lite area search from Filter
 * and the bounding box. Update(GeocacheWayPoint) either fills a waypoint from a disk-backed store
 * of full results or asks the service for full details. CheckForFound asks whether a user has
 * found a cache. All three share the client's SearchForGeocachesCompleted event and the mIsBusy
 * flag, so only one request is in flight at a time. Each service result passes through
 * SetCacheProperties, which maps types, logs, attributes, waypoints, images and notes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using MyTrax.Model.GPX;
using System.Collections.ObjectModel;
using MyTrax.GCLiveV6;
using System.ServiceModel.Channels;
using DropNet;
using MyTrax.Model.GCLiveAPI;

using RestSharp;
using System.Security.Cryptography;

namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// The base MapWayPointManager holds the displayed waypoints. It provides the name indexer,
    /// Count, RemoveAt, BoundingBox and CenterPosition used below.
    /// </summary>
    public class GeocachingManager : MapWayPointManager
    {
        #region Protected Field

        /// <summary>
        /// The waypoint waiting for a full-detail update, or null. The completion handler uses it
        /// to tell a single-cache update (non-null) from an area load (null), so it has to be
        /// cleared once the update ends.
        /// </summary>
        protected GeocacheWayPoint mGeocacheForUpdate;

        /// <summary>
        /// Full-detail results looked up by cache code. They are stored in gc_mng_cache.bin, saved
        /// after each successful full update and pruned by age in LoadCache.
        /// </summary>
        protected MapWaypoints mSavedFullGeocaches = new MapWaypoints();

        /// <summary>
        /// Set when a search is started and cleared first thing in each completion handler. While
        /// it is true, Load, Update and CheckForFound do nothing, so they never stack handlers on
        /// the shared completion event.
        /// </summary>
        protected bool mIsBusy;

        protected LiveClient mLiveClient;

        #endregion Protected Field

        #region Constructor
        /// <summary>
        /// Defaults: 20 results per page, 10 logs per cache, and saved full results kept for 1
        /// hour. Filter is not assigned here, but Load and the area-result handler read it, so it
        /// must be set before them.
        /// </summary>
        public GeocachingManager(LiveClient client, GCLiveSettings settings)
        {
            MaxResults = 20;
            MaxLogsResults = 10;
            CacheThresholdHours = 1;
            
            GCSettings = settings;
            mGeocacheForUpdate = null;
            mLiveClient = client;
        }
        #endregion Constructor

        #region Public

        /// <summary>
        /// Restores the saved full results and drops every entry at least CacheThresholdHours old.
        /// Any exception, including one from the cast below, is swallowed and leaves the collection
        /// as far as it got.
        /// </summary>
        public void LoadCache()
        {
            try
            {
                if (!IsEnabled) return;
                // A null return means the file could not be loaded; the next line replaces it with
                // an empty collection.
                mSavedFullGeocaches = MapWaypoints.Load(@"gc_mng_cache.bin", 3);
                if (mSavedFullGeocaches == null) mSavedFullGeocaches = new MapWaypoints();
                MapWaypoint wp;

                // Each pass finds the first expired entry, leaves the foreach, and removes it
                // there, because removing while enumerating would break the enumerator. The loop
                // repeats until a pass finds nothing. Example: with a 1-hour threshold, an entry
                // downloaded 90 minutes ago gives 1.5 ≥ 1 and is removed.
                do
                {
                    wp = null;
                    foreach (MapWaypoint mwp in mSavedFullGeocaches)
                    {
                        GeocacheWayPoint gwp = (GeocacheWayPoint)mwp;
                        if (DateTime.Now.Subtract(gwp.DownloadDate).TotalHours >= CacheThresholdHours)
                        {
                            wp = mwp;
                            break;
                        }
                    }
                    if (wp != null)
                    {
                        mSavedFullGeocaches.Remove(wp);
                    }
                } while (wp != null);
            }
            catch { }

        }

        /// <summary>
        /// Writes the saved full results to the same file LoadCache reads. Failures are ignored, so
        /// a failed save only means a refetch later.
        /// </summary>
        public void SaveCache()
        {
            try
            {
                mSavedFullGeocaches.Save(@"gc_mng_cache.bin");
            }
            catch { }
        }

        public MyTrax.Model.GCLiveAPI.GCLiveSettings GCSettings { get; set; }
        public WayPointFilterGeocache Filter { get; set; }

        /// <summary>
        /// Page size for every search, and the number of logs asked for on single-cache searches.
        /// </summary>
        public int MaxResults { get; set; }
        public int MaxLogsResults { get; set; }
        public int CacheThresholdHours { get; set; }

        /// <summary>
        /// Inputs of the pending CheckForFound call. They are kept until its completion handler
        /// reports them in FoundByUserDone.
        /// </summary>
        protected string FoundByGCCode { get; set; }
        protected string FoundByUser { get; set; }
      
        public bool IsBusy
        {
            get
            {
                return mIsBusy;
            }
        }


        /// <summary>
        /// GeocacheUpdateDone is raised with the cache code whenever a single-cache update ends: on
        /// a saved-result hit, after a successful fetch, and after a failed one. FoundByUserDone is
        /// raised for every CheckForFound that reaches its handler.
        /// </summary>
        public event EventHandler<GeocacheUpdateDoneEventArgs> GeocacheUpdateDone;
        public event EventHandler<GeocacheFoundByUserEventArgs> FoundByUserDone;

        /// <summary>
        /// Reloads only when the new box differs from the stored one by more than the 0.001
        /// tolerance, or when forced. Small map moves therefore reuse the current list. Load stores
        /// the box, and that is what the next call compares against.
        /// </summary>
        public override void Update(BoundingBox bb, bool force_update = false)
        {
            if (IsEnabled)
            {
                if (!BoundingBox.IsEqual(bb, 0.001) || force_update)
                {
                    Load(bb);
                }
            }
        }

        /// <summary>
        /// Returns true when the update was served from the saved results or a request was started.
        /// Returns false when busy or when setup threw. A saved entry is used unless invalidate is
        /// true.
        /// </summary>
        public bool Update(GeocacheWayPoint wp, bool invalidate = false)
        {
            try
            {
                if (!mIsBusy)
                {

                    if (mSavedFullGeocaches[wp.Code] != null && !invalidate)
                    {
                        // A saved-result hit completes synchronously. The event is raised before
                        // this method returns, and mIsBusy is never set.
                        SetCacheProperties(wp, (GeocacheWayPoint)mSavedFullGeocaches[wp.Code]);
                        if (GeocacheUpdateDone != null)
                        {
                            GeocacheUpdateDone(this, new GeocacheUpdateDoneEventArgs(wp.Code));
                        }
                    }
                    else
                    {
                        mIsBusy = true;
                        SearchForGeocachesRequest request = new SearchForGeocachesRequest();
                        request.AccessToken = GCSettings.AccessToken;
                        request.MaxPerPage = MaxResults;
                        request.GeocacheLogCount = MaxLogsResults;
                        request.CacheCode = new CacheCodeFilter();
                        request.CacheCode.CacheCodes = new ObservableCollection<string>();
                        request.CacheCode.CacheCodes.Add(wp.Code);
                        // A full (non-lite) search for just this code, so the handler can read
                        // Geocaches[0] as this cache.
                        request.IsLite = false;
                        // Must be set before the async call: the shared handler checks it to take
                        // the single-cache path.
                        mGeocacheForUpdate = wp;
                        wp.Pictures.Clear();
                        // The handler removes itself on completion, so exactly one subscription
                        // exists per outstanding request.
                        mLiveClient.SearchForGeocachesCompleted += new EventHandler<SearchForGeocachesCompletedEventArgs>(mLiveClient_SearchForGeocachesCompleted);
                        mLiveClient.SearchForGeocachesAsync(request);
                    }
                    return true;
                }
            }
            catch (System.Exception e)
            {
                mIsBusy = false;
            }
            return false;
        }

        /// <summary>
        /// Asks for this cache while excluding caches found by username. An empty result therefore
        /// means the user has found it. Example: if the user logged the cache, the filter removes
        /// it, the handler sees Count == 0, and it reports found = true.
        /// </summary>
        public bool CheckForFound(GeocacheWayPoint wp, string username)
        {
            try
            {
                if (!mIsBusy)
                {

                    mIsBusy = true;
                    SearchForGeocachesRequest request = new SearchForGeocachesRequest();
                    request.AccessToken = GCSettings.AccessToken;
                    request.MaxPerPage = MaxResults;
                    request.GeocacheLogCount = MaxLogsResults;
                    request.CacheCode = new CacheCodeFilter();
                    request.CacheCode.CacheCodes = new ObservableCollection<string>();
                    request.CacheCode.CacheCodes.Add(wp.Code);
                    // Only whether the cache comes back matters here, so the lite form is enough.
                    request.IsLite = true;

                    request.NotFoundByUsers = new NotFoundByUsersFilter();
                    request.NotFoundByUsers.UserNames = new ObservableCollection<string>();
                    request.NotFoundByUsers.UserNames.Add(username);
                    
                    FoundByGCCode = wp.Code;
                    FoundByUser = username;
                    mLiveClient.SearchForGeocachesCompleted += new EventHandler<SearchForGeocachesCompletedEventArgs>(mLiveClient_CheckForFoundCompleted);
                    mLiveClient.SearchForGeocachesAsync(request);
                    return true;
                }
            }
            catch (System.Exception e)
            {
                mIsBusy = false;
            }
            return false;
        }


        /// <summary>
        /// Starts a lite area search built from the bounding box and Filter. Results are merged
        /// into this list by mLiveClient_SearchForGeocachesCompleted. The box and center are stored
        /// before the request, so a later Update(bb) compares against them even if the search
        /// fails.
        /// </summary>
        public void Load(BoundingBox bb)
        {
            try
            {
                if (!mIsBusy)
                {
                    mIsBusy = true;
                    BoundingBox.Set(bb);
                    CenterPosition.Set(bb.GetCenter());

                    SearchForGeocachesRequest request = new SearchForGeocachesRequest();
                    request.AccessToken = GCSettings.AccessToken;
                    request.MaxPerPage = MaxResults;

                    double lat = bb.GetCenter().Latitude;
                    double lon = bb.GetCenter().Longitude;

                    // A center within 0.0001 degrees of (0,0) on both axes gets no radius filter.
                    // Any other center limits the search to a circle whose radius comes from the
                    // box.
                    if (!(lat > -0.0001 && lat < 0.0001 && lon > -0.0001 && lon < 0.0001))
                    {
                        request.PointRadius = new PointRadiusFilter();
                        request.PointRadius.Point = new LatLngPoint();
                        request.PointRadius.Point.Latitude = lat;
                        request.PointRadius.Point.Longitude = lon;
                        request.PointRadius.DistanceInMeters = (long)bb.GetRadiusOnEarthInMeter();
                    }

                    // A filter is added only when the range is narrower than the full 1 to 5
                    // scale. Example: From 1 and To 5 adds nothing; From 2 and To 5 asks for
                    // difficulty 2 to 5. The terrain check below works the same way.
                    if (Filter.DifficultyFrom > 1 || Filter.DifficultyTo < 5)
                    {
                        request.Difficulty = new DifficultyFilter();
                        request.Difficulty.MinDifficulty = Filter.DifficultyFrom;
                        request.Difficulty.MaxDifficulty = Filter.DifficultyTo;
                    }

                    if (Filter.TerrainFrom > 1 || Filter.TerrainTo < 5)
                    {
                        request.Terrain = new TerrainFilter();
                        request.Terrain.MinTerrain = Filter.TerrainFrom;
                        request.Terrain.MaxTerrain = Filter.TerrainTo;
                    }

                    // Excluding the user's finds or hides needs a user name, so an empty name
                    // skips both filters.
                    if (Filter.HideMyFinds && GCSettings.UserName.Length > 0)
                    {
                        request.NotFoundByUsers = new NotFoundByUsersFilter();
                        request.NotFoundByUsers.UserNames = new ObservableCollection<string>();
                        request.NotFoundByUsers.UserNames.Add(GCSettings.UserName);
                    }

                    if (Filter.HideMyCaches && GCSettings.UserName.Length > 0)
                    {
                        request.NotHiddenByUsers = new NotHiddenByUsersFilter();
                        request.NotHiddenByUsers.UserNames = new ObservableCollection<string>();
                        request.NotHiddenByUsers.UserNames.Add(GCSettings.UserName);
                    }

                    // The type filter is always attached, even when no type is ticked and the id
                    // list stays empty. The ids are the same ones GetCacheType maps back to
                    // GeocacheType values.
                    request.GeocacheType = new GeocacheTypeFilter();
                    request.GeocacheType.GeocacheTypeIds = new ObservableCollection<long>();
                    if (Filter.CacheTypeTraditional)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(2);
                    }
                    if (Filter.CacheTypeMulti)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(3);
                    }
                    if (Filter.CacheTypeUnknown)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(8);
                    }
                    if (Filter.CacheTypeEarth)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(137);
                    }
                    if (Filter.CacheTypeWhereigo)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(1858);
                    }
                    if (Filter.CacheTypeVirtual)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(4);
                    }
                    if (Filter.CacheTypeLetterbox)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(5);
                    }
                    if (Filter.CacheTypeMegaEvent)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(453);
                    }
                    if (Filter.CacheTypeEvent)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(6);
                    }
                    if (Filter.CacheTypeTrashOut)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(13);
                    }
                    if (Filter.CacheTypeWebcam)
                    {
                        request.GeocacheType.GeocacheTypeIds.Add(11);
                    }


                    // Name and owner filters are added only when non-empty, so an empty string
                    // means "any".
                    if (Filter.Name.Length > 0)
                    {
                        request.GeocacheName = new GeocacheNameFilter();
                        request.GeocacheName.GeocacheName = Filter.Name;
                    }

                    if (Filter.Owner.Length > 0)
                    {
                        request.HiddenByUsers = new HiddenByUsersFilter();
                        request.HiddenByUsers.UserNames = new ObservableCollection<string>();
                        request.HiddenByUsers.UserNames.Add(Filter.Owner);
                    }

                    // Area results are lite; the handler passes is_lite = true, so each new
                    // waypoint is marked as needing a full Update later.
                    request.IsLite = true;
                    mLiveClient.SearchForGeocachesCompleted += new EventHandler<SearchForGeocachesCompletedEventArgs>(mLiveClient_SearchForGeocachesCompleted);
                    mLiveClient.SearchForGeocachesAsync(request);
                }
            }
            catch (System.Exception e)
            {
                mIsBusy = false;
            }

        }
        #endregion Public

        #region Events

        /// <summary>
        /// Shared completion handler for Load and Update. It unsubscribes and clears mIsBusy before
        /// doing anything else, so code reacting to the events raised here can start a new request.
        /// Success needs no transport error, a result, and status code 0.
        /// </summary>
        void mLiveClient_SearchForGeocachesCompleted(object sender, SearchForGeocachesCompletedEventArgs e)
        {
            mLiveClient.SearchForGeocachesCompleted -= mLiveClient_SearchForGeocachesCompleted;
            mIsBusy = false;
            if (e.Error == null && e.Result != null && e.Result.Status.StatusCode == 0)
            {
                try
                {
                    if (mGeocacheForUpdate != null)
                    {
                        try
                        {
                            // Fills the pending waypoint from the single returned cache, then
                            // replaces any saved entry with the same code and saves the file. If
                            // any of this throws, the event below is still raised.
                            SetCacheProperties(mGeocacheForUpdate, e.Result.Geocaches[0], false);
                            if (mSavedFullGeocaches[mGeocacheForUpdate.Code] != null)
                            {
                                mSavedFullGeocaches.Remove(mSavedFullGeocaches[mGeocacheForUpdate.Code]);
                            }
                            mSavedFullGeocaches.Add(mGeocacheForUpdate);
                            SaveCache();
                        }
                        catch { }
                        string gccode = mGeocacheForUpdate.Code;
                        // Cleared before the event, so a listener that calls Update again is not
                        // mistaken for this finished update.
                        mGeocacheForUpdate = null;
                        if (GeocacheUpdateDone != null)
                        {
                            GeocacheUpdateDone(this, new GeocacheUpdateDoneEventArgs(gccode));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < e.Result.Geocaches.Count; i++)
                        {
                            try
                            {
                                Geocache gc = e.Result.Geocaches[i];

                                // Unavailable caches are dropped only when the filter asks for it.
                                if (Filter.HideInactiveCaches)
                                    if (!(bool)gc.Available) continue;

                                GeocacheWayPoint gwp = new GeocacheWayPoint();
                                SetCacheProperties(gwp, gc, true);
                                // A code already in the list is left as it is, so an area reload
                                // adds new caches but does not refresh existing entries.
                                if (this[gwp.Name] == null)
                                {
                                    Add(gwp);
                                }

                            }
                            catch { }

                        }
                        // Sorting by distance first makes the trim below drop the farthest
                        // entries. Example: MaxListCount 50 and Count 57 removes the 7 entries at
                        // index 50 and beyond.
                        OrderByDistance();
                        while (Count > MaxListCount)
                        {
                            RemoveAt(MaxListCount);
                        }
                        CalcDistanceText();
                        SendEventUpdateDone();
                    }
                }
                catch (System.Exception exception)
                {
                }
            }
            else
            {
                // A message is shown only when the service answered with a status. A transport
                // error or a missing result fails silently.
                if (e.Error == null && e.Result != null && e.Result.Status != null)
                {
                    // Status 118, or a message containing "exceed", shows the upgrade notice
                    // instead of the service text.
                    if (e.Result.Status.StatusCode == 118 || e.Result.Status.StatusMessage.Contains("exceed"))
                    {
                        MessageBox.Show("Upgrade to Geocaching.com Premium Membership today for only US $30 per year to download the full details for up to 6000 caches per day, view all cache types in your area, and access many more benefits. Visit Geocaching.com to upgrade.", "Premium Membership", MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageBox.Show(e.Result.Status.StatusMessage, "Geocaching.com", MessageBoxButton.OK);
                    }
                }


                // A failed single-cache update still raises GeocacheUpdateDone, so anything
                // waiting on that code is released. A failed area load raises no event.
                if (mGeocacheForUpdate != null)
                {
                    string gccode = mGeocacheForUpdate.Code;
                    mGeocacheForUpdate = null;
                    if (GeocacheUpdateDone != null)
                    {
                        GeocacheUpdateDone(this, new GeocacheUpdateDoneEventArgs(gccode));
                    }
                }
            }
        }

        /// <summary>
        /// Completion handler for CheckForFound, which shares the client event. On success it
        /// reports found when no cache came back; on any failure it reports not found.
        /// </summary>
        void mLiveClient_CheckForFoundCompleted(object sender, SearchForGeocachesCompletedEventArgs e)
        {
            mLiveClient.SearchForGeocachesCompleted -= mLiveClient_CheckForFoundCompleted;
            mIsBusy = false;
            if (e.Error == null && e.Result != null && e.Result.Status.StatusCode == 0)
            {
                try
                {
                    if (FoundByUserDone != null)
                    {
                        FoundByUserDone(this, new GeocacheFoundByUserEventArgs(FoundByGCCode, FoundByUser, e.Result.Geocaches.Count == 0));
                    }
                }
                catch (System.Exception exception)
                {
                }
            }
            else
            {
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
                if (FoundByUserDone != null)
                {
                    FoundByUserDone(this, new GeocacheFoundByUserEventArgs(FoundByGCCode, FoundByUser, false));
                }
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// Copies one service cache into wp. A cache type outside the mapped ids returns at once
        /// and leaves every other field of wp untouched. is_lite marks area results, which carry
        /// less detail.
        /// </summary>
        protected void SetCacheProperties(GeocacheWayPoint wp, Geocache gc, bool is_lite = false)
        {
            wp.CacheType = GetCacheType(gc);
            if (wp.CacheType == GeocacheType.NA) return;
            wp.Available = (bool)gc.Available;
            wp.Code = gc.Code;
            wp.Container = GetContainer(gc);
            wp.DateTime = gc.DateCreated;
            wp.Description = gc.Name;

            // Short and long descriptions are joined with a line break. For non-HTML text every
            // CRLF then gets a <br />. Example: short "A", long "B\r\nC", not HTML becomes
            // "A\r\n<br /><br /> B\r\n<br />C".
            wp.LongDescription = gc.ShortDescription == null ? string.Empty : gc.ShortDescription + "\r\n<br />";
            if (gc.LongDescription != null)
                wp.LongDescription += " " + gc.LongDescription;
            if (!gc.LongDescriptionIsHtml)
                wp.LongDescription = wp.LongDescription.Replace("\r\n", "\r\n<br />");
           
            wp.Difficulty = gc.Difficulty;
            wp.Hint = gc.EncodedHints;
            
            wp.Latitude = (double)gc.Latitude;
            wp.Longitude = (double)gc.Longitude;

            wp.Name = gc.Code;
            wp.Owner = gc.Owner.UserName;
            wp.OwnerID = gc.Owner.Id == null ? 0 : (long)gc.Owner.Id;
            wp.Terrain = gc.Terrain;
            wp.IsLite = is_lite;
            wp.FavoritePoints = gc.FavoritePoints.Value;

            // Found is true if the service says so or, failing that, if the local log book records
            // the code.
            wp.Found = gc.HasbeenFoundbyUser.Value;
            if (!wp.Found)
            {
                // try to check personal logbook if it has ever been found
                wp.Found = App.Logs.IsFound(gc.Code);
            }
            gc.HasbeenFoundbyUser = wp.Found; // Adjust to full var as well, so wptTypeName match
            // Example: type id 2 with Found true selects the "traditional_found" waypoint type.
            wp.WayPointType = GetWayPointType(gc);
            
            wp.Logs.Clear();
            GeocacheLog log;
            foreach (var l in gc.GeocacheLogs)
            {
                log = new GeocacheLog();
                log.Date = l.VisitDate;
                log.Finder = l.Finder.UserName;
                // Log text is turned into plain text, cut to 2000 characters plus "...", and then
                // has smiley codes replaced. Bracketed text left over is stripped last. Replacing
                // smileys before stripping brackets keeps the known codes as emoji.
                log.Text = GPXReader.HtmlToAscii(l.LogText);
                if (log.Text.Length > 2000)
                {
                    log.Text = log.Text.Substring(0, 2000) + "...";
                }
                log.Text = SmileyReplacer(log.Text);
                log.Text = BracketsReplacer(log.Text);
                log.Type = l.LogType.WptLogTypeName;
                log.LogType = (int)l.LogType.WptLogTypeId;
                log.FinderIconUrl = l.Finder.AvatarUrl;

                log.FinderID = l.Finder.Id.Value.ToString();
                log.FinderLogsCount = l.Finder.FindCount.Value;
                wp.Logs.Add(log);
            }
            
            // Attributes
            wp.Attributes.Clear();
            GeocacheAttribute gcAttr;
            foreach (var a in gc.Attributes)
            {

                // Each attribute is looked up by its type id together with its on or off flag.
                gcAttr = GeocacheAttributeTypes.GetAttribute(a.AttributeTypeID, (bool)a.IsOn);

                wp.Attributes.Add(gcAttr);
            }
            
            // Additional User Waypoints
            {
                // User waypoints are named UserWaypoint1, UserWaypoint2 and so on, in service
                // order. The counter restarts on each call, so a refresh replaces the entries with
                // the same names instead of adding copies.
                int num = 1;
                MapWaypoint ut;
                foreach (var uwp in gc.UserWaypoints)
                {
                    ut = new MapWaypoint();

                    // A user waypoint whose description contains "coordinate override", in any
                    // letter case, swaps places with the cache. The cache takes the override
                    // position, and this entry keeps the previous position as "Original
                    // Coordinate".
                    if (uwp.Description.ToLower().Contains("coordinate override"))
                    {
                        ut.Latitude = wp.Latitude;
                        ut.Longitude = wp.Longitude;
                        wp.Latitude = uwp.Latitude;
                        wp.Longitude = uwp.Longitude;
                        ut.Description = "Original Coordinate";

                    }
                    else
                    {
                        ut.Position.Latitude = uwp.Latitude;
                        ut.Position.Longitude = uwp.Longitude;
                        ut.Description = uwp.Description;
                    }
                    ut.Name = string.Format("UserWaypoint{0}", num++);
                    ut.DateTime = uwp.UTCDate;
                    ut.WayPointType = WayPointTypes.GetType("standard", true);

                    if (wp.AdditionalWaypoints[ut.Name] != null)
                    {
                        wp.AdditionalWaypoints.Remove(wp.AdditionalWaypoints[ut.Name]);
                    }
                    wp.AdditionalWaypoints.Add(ut);
                }
            }

            // Service waypoints are collected by code first, so a repeated code keeps only the
            // last one and the entries are added in sorted code order.
            SortedDictionary<string, MapWaypoint> waypoints = new SortedDictionary<string, MapWaypoint>();
            // Additional Waypoints
            MapWaypoint mwp;
            foreach (var awp in gc.AdditionalWaypoints)
            {
                mwp = new MapWaypoint();
                mwp.Name = awp.Code;
                mwp.Comment = awp.Comment;
                mwp.DateTime = awp.UTCEnteredDate;
                mwp.Description = awp.Description;
                mwp.Type = awp.Type; 
                // A missing latitude or longitude becomes 0.
                mwp.Position.Latitude = awp.Latitude == null ? 0 : (double)awp.Latitude;
                mwp.Position.Longitude = awp.Longitude == null ? 0 : (double)awp.Longitude;

                mwp.WayPointType = GetWayPointType(awp);

                if (waypoints.ContainsKey(mwp.Name))
                {
                    waypoints.Remove(mwp.Name);
                }
                waypoints.Add(mwp.Name, mwp);
            }
            foreach (var kvp in waypoints)
            {
                // An existing waypoint with the same name is replaced, so repeated updates do not
                // duplicate waypoints.
                if (wp.AdditionalWaypoints[kvp.Value.Name] != null)
                {
                    wp.AdditionalWaypoints.Remove(wp.AdditionalWaypoints[kvp.Value.Name]);
                }
                wp.AdditionalWaypoints.Add(kvp.Value);
            }

            // Images
            wp.Pictures.Clear();
            GeocachePicture gcp;
            // Service images are used only when ImageCount is positive. Both paths start as the
            // image URL, and more pictures are then pulled from the description text.
            if (gc.ImageCount > 0)
            {
                foreach (var i in gc.Images)
                {
                    gcp = new GeocachePicture();
                    gcp.OriginalPath = i.Url;
                    gcp.Path = i.Url;
                    gcp.Name = i.Name;
                    gcp.Description = i.Description;
                    wp.Pictures.Add(gcp);
                }
            }
            wp.ExtractPicturesFromDescription();
            // A personal note from the service becomes wp.Comment. It is also added to the front
            // of App.Notes and saved, but only when App.Notes has nothing for this code and the
            // note is not empty.
            if (gc.GeocacheNote != null)
            {
                wp.Comment = gc.GeocacheNote;
                // Import as Note if not yet present
                if (App.Notes[wp.Code] == null && wp.Comment.Length > 0)
                {
                    Note note = new Note();
                    note.Key = string.Format("{0} - {1}", wp.Code, wp.Title);
                    note.Text = wp.Comment;
                    App.Notes.Insert(0, note);
                    App.Notes.Save();
                }
            }
        }

        /// <summary>
        /// Fills wp from a saved full result. Logs, AdditionalWaypoints and Pictures are assigned
        /// from other directly rather than rebuilt. FavoritePoints, Attributes and Comment are not
        /// touched and keep wp's values.
        /// </summary>
        protected void SetCacheProperties(GeocacheWayPoint wp, GeocacheWayPoint other)
        {
            wp.CacheType = other.CacheType;
            wp.Available = (bool)other.Available;
            wp.Code = other.Code;
            wp.Container = other.Container;
            wp.DateTime = other.DateTime;
            wp.Description = other.Description;
            wp.LongDescription = other.LongDescription;
            wp.Difficulty = other.Difficulty;
            wp.Found = (bool)other.Found;
            wp.Hint = other.Hint;

            wp.Latitude = other.Latitude;
            wp.Longitude = other.Longitude;

            wp.Name = other.Name;
            wp.Owner = other.Owner;
            wp.OwnerID = other.OwnerID;
            wp.Terrain = other.Terrain;
            wp.WayPointType = other.WayPointType;
            wp.IsLite = other.IsLite;

            wp.Logs = other.Logs;
            wp.AdditionalWaypoints = other.AdditionalWaypoints;
            wp.Pictures = other.Pictures;
        }

        /// <summary>
        /// Maps the service type id to GeocacheType. An unmapped id gives NA, and
        /// SetCacheProperties stops early on NA.
        /// </summary>
        protected GeocacheType GetCacheType(Geocache gc)
        {
            switch (gc.CacheType.GeocacheTypeId)
            {
                case 2: return GeocacheType.Traditional;
                case 3: return GeocacheType.Multi;
                case 4: return GeocacheType.Virtual;
                case 5: return GeocacheType.Letterbox;
                case 6: return GeocacheType.Event;
                case 8: return GeocacheType.Mystery;
                case 11: return GeocacheType.Webcam;
                case 13: return GeocacheType.TrashOut;
                case 137: return GeocacheType.Earthcache;
                case 453: return GeocacheType.MegaEvent;
                case 1858: return GeocacheType.Whereigo;
                default: return GeocacheType.NA;
            }
        }

        /// <summary>
        /// Maps the service container id to a size. Unmapped ids give NotChoosen.
        /// </summary>
        protected GeocacheSize GetContainer(Geocache gc)
        {
            switch (gc.ContainerType.ContainerTypeId)
            {
                case 2: return GeocacheSize.Micro;
                case 3: return GeocacheSize.Regular;
                case 4: return GeocacheSize.Big;
                case 8: return GeocacheSize.Small;
                default: return GeocacheSize.NotChoosen;
            }
        }

        /// <summary>
        /// Builds the waypoint type key from the cache type, with "_found" appended when the cache
        /// is found. Unmapped type ids return null.
        /// </summary>
        public WayPointType GetWayPointType(Geocache gc)
        {

            switch (gc.CacheType.GeocacheTypeId)
            {
                case 2: return WayPointTypes.GetType(string.Format("traditional{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                case 3: return WayPointTypes.GetType(string.Format("multi{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                case 4: return WayPointTypes.GetType(string.Format("virtual{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                case 5: return WayPointTypes.GetType(string.Format("letterbox{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                case 6: return WayPointTypes.GetType(string.Format("event{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                case 8: return WayPointTypes.GetType(string.Format("unknown{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                case 11: return WayPointTypes.GetType(string.Format("webcam{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                case 13: return WayPointTypes.GetType(string.Format("cito{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                case 137: return WayPointTypes.GetType(string.Format("earth{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                case 453: return WayPointTypes.GetType(string.Format("mega{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                case 1858: return WayPointTypes.GetType(string.Format("whereigo{0}", gc.HasbeenFoundbyUser.Value ? "_found" : ""), true);
                default: return null;
            }
        }

        /// <summary>
        /// Three additional-waypoint type ids get their own waypoint types; any other id falls back
        /// to "standard".
        /// </summary>
        protected WayPointType GetWayPointType(AdditionalWaypoint awp)
        {
            switch (awp.WptTypeID)
            {
                case 217: return WayPointTypes.GetType(string.Format("Waypoint|Parking Area"), true);
                case 218: return WayPointTypes.GetType(string.Format("Waypoint|Question to Answer"), true);
                case 220: return WayPointTypes.GetType(string.Format("Waypoint|Final Location"), true);
                default: return WayPointTypes.GetType(string.Format("standard"), true);
            }
        }

  

        /// <summary>
        /// Plain, case-sensitive replacements, so "[:o)]" and "[:O]" are separate codes. Codes not
        /// listed here stay in brackets for BracketsReplacer to remove.
        /// </summary>
        public static string SmileyReplacer(string str)
        {
            string ausgabe = str.Replace("[:D]", "😀");
            ausgabe = ausgabe.Replace("[:|]", "😐");
            ausgabe = ausgabe.Replace("[:)]", "😄");
            ausgabe = ausgabe.Replace("[:~]", "😕");
            ausgabe = ausgabe.Replace("[}:)]", "😈");
            ausgabe = ausgabe.Replace("[^]", "😛");
            ausgabe = ausgabe.Replace("[:o)]", "😎");
            ausgabe = ausgabe.Replace("[:(]", "😞");
            ausgabe = ausgabe.Replace("[;)]", "😉");
            ausgabe = ausgabe.Replace("[:O]", "😯");
            ausgabe = ausgabe.Replace("[8)]", "😎");
            ausgabe = ausgabe.Replace("[8D]", "😤");
            ausgabe = ausgabe.Replace("[:P]", "😜");
            return ausgabe;
        }




        // Entfernt alle [] - Smilies
        public static string BracketsReplacer(string str)
        {
            // Splitting on both '[' and ']' and keeping the even-index pieces keeps only text
            // outside brackets. Example: "ok [x] fine" splits into "ok ", "x", " fine" and returns
            // "ok  fine". Text without '[' is returned unchanged.
            if (str.Contains("["))
            {
                string str2 = string.Empty;
                var split = str.Split(new char[] { '[', ']' });

                for (int i = 0; i < split.Length; i = i + 2)
                {
                    str2 = str2 + split[i];
                }
                return str2;
            }
            else
            {
                return str;
            }
        }

        #endregion Helper

    }
}
