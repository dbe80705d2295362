/*
 * Exposes service operations of the ILive contract, each taking an access token, both as Begin/End
 * pairs and as event-based Async calls on a WCF ClientBase proxy. An XxxAsync method packs its
 * arguments into an object array and hands ClientBase.InvokeAsync three cached delegates. OnBegin
 * unpacks the array and calls the explicit ILive Begin method, which forwards to the channel.
 * OnEnd wraps the response in an object array, and OnXxxCompleted builds typed event arguments and
 * raises the matching event. Delegate fields are created lazily on first use and reused afterward,
 * and the array positions each Async method writes must match those its OnBegin reads.
 */
namespace MyTrax.GCLiveV6 {
    using System.ServiceModel;
    
    public partial class LiveClient : System.ServiceModel.ClientBase<ILive>, ILive {
        
        /// <summary>
        /// Each completion event carries its own typed argument class, so handlers can read the
        /// response together with Error, Cancelled and UserState. A handler must be attached before
        /// the call finishes, or that completion goes unobserved.
        /// </summary>
        public event System.EventHandler<GetYourUserProfileCompletedEventArgs> GetYourUserProfileCompleted;
        
        public event System.EventHandler<UploadImageToGeocacheLogCompletedEventArgs> UploadImageToGeocacheLogCompleted;
        
        public event System.EventHandler<CreateTrackableLogCompletedEventArgs> CreateTrackableLogCompleted;
        
        public event System.EventHandler<GetBookmarkListByGuidCompletedEventArgs> GetBookmarkListByGuidCompleted;

        public event System.EventHandler<AddGeocachesToBookmarkListCompletedEventArgs> AddGeocachesToBookmarkListCompleted;
        
        public event System.EventHandler<GetGeocacheStatusCompletedEventArgs> GetGeocacheStatusCompleted;
        
        /// <summary>
        /// Opening or closing the channel produces no payload, so these events use the plain
        /// AsyncCompletedEventArgs, which holds only error, cancellation and user state.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        /// <summary>
        /// Explicit interface implementation: the method is reachable only through an ILive
        /// reference, which is why the adapters below cast this to ILive. It forwards straight to
        /// ClientBase.Channel, the proxy that sends the request, and the returned IAsyncResult must
        /// later be passed to EndGetMembershipTypes. The Advanced attribute keeps it out of default
        /// IntelliSense listings.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetMembershipTypes(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetMembershipTypes(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the call started by BeginGetMembershipTypes. Any fault or communication error
        /// from the request is rethrown here by the channel, and on the event-based path
        /// InvokeAsync catches it and reports it through the completed event's Error.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMembershipTypesResponse ILive.EndGetMembershipTypes(System.IAsyncResult result) {
            return base.Channel.EndGetMembershipTypes(result);
        }
        
        /// <summary>
        /// Has the BeginOperationDelegate shape that InvokeAsync expects. It reads accessToken from
        /// index 0 of the array built in GetMembershipTypesAsync and starts the call through the
        /// interface, passing InvokeAsync's own callback and state through untouched.
        /// </summary>
        private System.IAsyncResult OnBeginGetMembershipTypes(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetMembershipTypes(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Has the EndOperationDelegate shape. The single response comes back as a one-element
        /// array, so it reaches the completed callback as e.Results with the response at index 0.
        /// </summary>
        private object[] OnEndGetMembershipTypes(System.IAsyncResult result) {
            GetMembershipTypesResponse retVal = ((ILive)(this)).EndGetMembershipTypes(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs as the SendOrPostCallback that InvokeAsync posts through the operation context
        /// captured when the call began, so a call started on a UI thread raises its event on that
        /// thread. With no subscriber, the result and any error are dropped silently. The state is
        /// the InvokeAsyncCompletedEventArgs built by InvokeAsync, whose four fields are copied
        /// into the typed arguments.
        /// </summary>
        private void OnGetMembershipTypesCompleted(object state) {
            if ((this.GetMembershipTypesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetMembershipTypesCompleted(this, new GetMembershipTypesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload that passes a null userState, so the completed event reports
        /// UserState as null and overlapping calls cannot be told apart by it.
        /// </summary>
        public void GetMembershipTypesAsync(string accessToken) {
            this.GetMembershipTypesAsync(accessToken, null);
        }
        
        /// <summary>
        /// Starts the call without blocking, and the outcome arrives only through
        /// GetMembershipTypesCompleted. userState is carried unchanged to the event's UserState,
        /// which lets a caller match overlapping requests to their completions.
        /// </summary>
        public void GetMembershipTypesAsync(string accessToken, object userState) {
            // Each delegate is built on the first call and kept in its field, so later calls
            // create no new delegates. The three null checks are independent of one another.
            if ((this.onBeginGetMembershipTypesDelegate == null)) {
                this.onBeginGetMembershipTypesDelegate = new BeginOperationDelegate(this.OnBeginGetMembershipTypes);
            }
            if ((this.onEndGetMembershipTypesDelegate == null)) {
                this.onEndGetMembershipTypesDelegate = new EndOperationDelegate(this.OnEndGetMembershipTypes);
            }
            if ((this.onGetMembershipTypesCompletedDelegate == null)) {
                this.onGetMembershipTypesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetMembershipTypesCompleted);
            }
            // The one-element array puts accessToken at index 0, the position
            // OnBeginGetMembershipTypes reads. Changing the order or count here requires the same
            // change there.
            base.InvokeAsync(this.onBeginGetMembershipTypesDelegate, new object[] {
                        accessToken}, this.onEndGetMembershipTypesDelegate, this.onGetMembershipTypesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Same forwarding pattern as the membership-type pair: the request goes straight to the
        /// channel, and its IAsyncResult must be handed to EndGetAPILimits.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetAPILimits(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAPILimits(accessToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAPILimitsResponse ILive.EndGetAPILimits(System.IAsyncResult result) {
            return base.Channel.EndGetAPILimits(result);
        }
        
        /// <summary>
        /// Takes accessToken from index 0, the only slot GetAPILimitsAsync fills.
        /// </summary>
        private System.IAsyncResult OnBeginGetAPILimits(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetAPILimits(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Returns GetAPILimitsResponse as the sole element of the result array that
        /// OnGetAPILimitsCompleted later receives through InvokeAsync.
        /// </summary>
        private object[] OnEndGetAPILimits(System.IAsyncResult result) {
            GetAPILimitsResponse retVal = ((ILive)(this)).EndGetAPILimits(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetAPILimitsCompleted only when a handler is attached. A failed call shows up in
        /// the arguments' Error rather than as an exception at this point.
        /// </summary>
        private void OnGetAPILimitsCompleted(object state) {
            if ((this.GetAPILimitsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetAPILimitsCompleted(this, new GetAPILimitsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAPILimitsAsync(string accessToken) {
            this.GetAPILimitsAsync(accessToken, null);
        }
        
        /// <summary>
        /// Reuses the lazily cached GetAPILimits delegates. The array passed to InvokeAsync holds
        /// accessToken at index 0 for OnBeginGetAPILimits.
        /// </summary>
        public void GetAPILimitsAsync(string accessToken, object userState) {
            if ((this.onBeginGetAPILimitsDelegate == null)) {
                this.onBeginGetAPILimitsDelegate = new BeginOperationDelegate(this.OnBeginGetAPILimits);
            }
            if ((this.onEndGetAPILimitsDelegate == null)) {
                this.onEndGetAPILimitsDelegate = new EndOperationDelegate(this.OnEndGetAPILimits);
            }
            if ((this.onGetAPILimitsCompletedDelegate == null)) {
                this.onGetAPILimitsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAPILimitsCompleted);
            }
            base.InvokeAsync(this.onBeginGetAPILimitsDelegate, new object[] {
                        accessToken}, this.onEndGetAPILimitsDelegate, this.onGetAPILimitsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the site-statistics request to the channel, in the same way as the other
        /// explicit Begin methods.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetSiteStats(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSiteStats(accessToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSiteStatsResponse ILive.EndGetSiteStats(System.IAsyncResult result) {
            return base.Channel.EndGetSiteStats(result);
        }
        
        /// <summary>
        /// Reads accessToken from index 0 of the array built in GetSiteStatsAsync. An empty array
        /// would throw IndexOutOfRangeException here, and a non-string entry would throw
        /// InvalidCastException.
        /// </summary>
        private System.IAsyncResult OnBeginGetSiteStats(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetSiteStats(accessToken, callback, asyncState);
        }
        
        private object[] OnEndGetSiteStats(System.IAsyncResult result) {
            GetSiteStatsResponse retVal = ((ILive)(this)).EndGetSiteStats(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Copies the four outcome fields from the posted state into
        /// GetSiteStatsCompletedEventArgs, then invokes subscribers with this client as sender.
        /// </summary>
        private void OnGetSiteStatsCompleted(object state) {
            if ((this.GetSiteStatsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetSiteStatsCompleted(this, new GetSiteStatsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetSiteStatsAsync(string accessToken) {
            this.GetSiteStatsAsync(accessToken, null);
        }
        
        /// <summary>
        /// userState travels unchanged to GetSiteStatsCompleted. The delegates are built once and
        /// then reused for every later site-statistics call.
        /// </summary>
        public void GetSiteStatsAsync(string accessToken, object userState) {
            if ((this.onBeginGetSiteStatsDelegate == null)) {
                this.onBeginGetSiteStatsDelegate = new BeginOperationDelegate(this.OnBeginGetSiteStats);
            }
            if ((this.onEndGetSiteStatsDelegate == null)) {
                this.onEndGetSiteStatsDelegate = new EndOperationDelegate(this.OnEndGetSiteStats);
            }
            if ((this.onGetSiteStatsCompletedDelegate == null)) {
                this.onGetSiteStatsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSiteStatsCompleted);
            }
            base.InvokeAsync(this.onBeginGetSiteStatsDelegate, new object[] {
                        accessToken}, this.onEndGetSiteStatsDelegate, this.onGetSiteStatsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the server-details request directly to the channel proxy.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetServerDetails(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetServerDetails(accessToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetServerDetailsResponse ILive.EndGetServerDetails(System.IAsyncResult result) {
            return base.Channel.EndGetServerDetails(result);
        }
        
        /// <summary>
        /// Extracts accessToken from index 0 and restarts the call through the ILive view of this
        /// client.
        /// </summary>
        private System.IAsyncResult OnBeginGetServerDetails(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetServerDetails(accessToken, callback, asyncState);
        }
        
        private object[] OnEndGetServerDetails(System.IAsyncResult result) {
            GetServerDetailsResponse retVal = ((ILive)(this)).EndGetServerDetails(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Builds GetServerDetailsCompletedEventArgs from the posted state only when someone has
        /// subscribed.
        /// </summary>
        private void OnGetServerDetailsCompleted(object state) {
            if ((this.GetServerDetailsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetServerDetailsCompleted(this, new GetServerDetailsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetServerDetailsAsync(string accessToken) {
            this.GetServerDetailsAsync(accessToken, null);
        }
        
        /// <summary>
        /// Lazily caches its three delegates, then queues the call with accessToken at index 0 of
        /// the argument array.
        /// </summary>
        public void GetServerDetailsAsync(string accessToken, object userState) {
            if ((this.onBeginGetServerDetailsDelegate == null)) {
                this.onBeginGetServerDetailsDelegate = new BeginOperationDelegate(this.OnBeginGetServerDetails);
            }
            if ((this.onEndGetServerDetailsDelegate == null)) {
                this.onEndGetServerDetailsDelegate = new EndOperationDelegate(this.OnEndGetServerDetails);
            }
            if ((this.onGetServerDetailsCompletedDelegate == null)) {
                this.onGetServerDetailsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetServerDetailsCompleted);
            }
            base.InvokeAsync(this.onBeginGetServerDetailsDelegate, new object[] {
                        accessToken}, this.onEndGetServerDetailsDelegate, this.onGetServerDetailsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetStatusMessages(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetStatusMessages(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Ends the status-message call and yields a GetStatusMessageResponse, which
        /// OnEndGetStatusMessages packs for the completed event.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetStatusMessageResponse ILive.EndGetStatusMessages(System.IAsyncResult result) {
            return base.Channel.EndGetStatusMessages(result);
        }
        
        private System.IAsyncResult OnBeginGetStatusMessages(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetStatusMessages(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Places the GetStatusMessageResponse at index 0 of the result array.
        /// </summary>
        private object[] OnEndGetStatusMessages(System.IAsyncResult result) {
            GetStatusMessageResponse retVal = ((ILive)(this)).EndGetStatusMessages(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetStatusMessagesCompleted(object state) {
            if ((this.GetStatusMessagesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetStatusMessagesCompleted(this, new GetStatusMessagesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetStatusMessagesAsync(string accessToken) {
            this.GetStatusMessagesAsync(accessToken, null);
        }
        
        /// <summary>
        /// Same lazy delegate caching as the other operations. The array layout here must stay
        /// aligned with OnBeginGetStatusMessages.
        /// </summary>
        public void GetStatusMessagesAsync(string accessToken, object userState) {
            if ((this.onBeginGetStatusMessagesDelegate == null)) {
                this.onBeginGetStatusMessagesDelegate = new BeginOperationDelegate(this.OnBeginGetStatusMessages);
            }
            if ((this.onEndGetStatusMessagesDelegate == null)) {
                this.onEndGetStatusMessagesDelegate = new EndOperationDelegate(this.OnEndGetStatusMessages);
            }
            if ((this.onGetStatusMessagesCompletedDelegate == null)) {
                this.onGetStatusMessagesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetStatusMessagesCompleted);
            }
            base.InvokeAsync(this.onBeginGetStatusMessagesDelegate, new object[] {
                        accessToken}, this.onEndGetStatusMessagesDelegate, this.onGetStatusMessagesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Unlike the single-argument operations in this class, this call sends cacheCode to the
        /// channel alongside the access token.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetImagesForGeocache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetImagesForGeocache(accessToken, cacheCode, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetImagesForGeocacheResponse ILive.EndGetImagesForGeocache(System.IAsyncResult result) {
            return base.Channel.EndGetImagesForGeocache(result);
        }
        
        /// <summary>
        /// Reads two positions, accessToken from index 0 and cacheCode from index 1, in the order
        /// GetImagesForGeocacheAsync writes them. For example, an array {token, code} yields
        /// BeginGetImagesForGeocache(token, code, ...), while swapping the two entries would send
        /// the token as the cache code.
        /// </summary>
        private System.IAsyncResult OnBeginGetImagesForGeocache(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string cacheCode = ((string)(inValues[1]));
            return ((ILive)(this)).BeginGetImagesForGeocache(accessToken, cacheCode, callback, asyncState);
        }
        
        private object[] OnEndGetImagesForGeocache(System.IAsyncResult result) {
            // Wraps GetImagesForGeocacheResponse as the single element of the result array.
            GetImagesForGeocacheResponse retVal = ((ILive)(this)).EndGetImagesForGeocache(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetImagesForGeocacheCompleted with the copied outcome fields when a handler is
        /// attached.
        /// </summary>
        private void OnGetImagesForGeocacheCompleted(object state) {
            if ((this.GetImagesForGeocacheCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetImagesForGeocacheCompleted(this, new GetImagesForGeocacheCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null userState, as the other short overloads do.
        /// </summary>
        public void GetImagesForGeocacheAsync(string accessToken, string cacheCode) {
            this.GetImagesForGeocacheAsync(accessToken, cacheCode, null);
        }
        
        public void GetImagesForGeocacheAsync(string accessToken, string cacheCode, object userState) {
            if ((this.onBeginGetImagesForGeocacheDelegate == null)) {
                this.onBeginGetImagesForGeocacheDelegate = new BeginOperationDelegate(this.OnBeginGetImagesForGeocache);
            }
            if ((this.onEndGetImagesForGeocacheDelegate == null)) {
                this.onEndGetImagesForGeocacheDelegate = new EndOperationDelegate(this.OnEndGetImagesForGeocache);
            }
            if ((this.onGetImagesForGeocacheCompletedDelegate == null)) {
                this.onGetImagesForGeocacheCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetImagesForGeocacheCompleted);
            }
            // The order accessToken then cacheCode is the contract with
            // OnBeginGetImagesForGeocache, and both must change together.
            base.InvokeAsync(this.onBeginGetImagesForGeocacheDelegate, new object[] {
                        accessToken,
                        cacheCode}, this.onEndGetImagesForGeocacheDelegate, this.onGetImagesForGeocacheCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the waypoint-log-type request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetWptLogTypes(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetWptLogTypes(accessToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetWptLogTypesResponse ILive.EndGetWptLogTypes(System.IAsyncResult result) {
            return base.Channel.EndGetWptLogTypes(result);
        }
        
        /// <summary>
        /// Takes the access token from index 0 and begins the call through the interface.
        /// </summary>
        private System.IAsyncResult OnBeginGetWptLogTypes(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetWptLogTypes(accessToken, callback, asyncState);
        }
        
        private object[] OnEndGetWptLogTypes(System.IAsyncResult result) {
            GetWptLogTypesResponse retVal = ((ILive)(this)).EndGetWptLogTypes(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Delivers the typed result through GetWptLogTypesCompleted only if a subscriber exists.
        /// </summary>
        private void OnGetWptLogTypesCompleted(object state) {
            if ((this.GetWptLogTypesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetWptLogTypesCompleted(this, new GetWptLogTypesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetWptLogTypesAsync(string accessToken) {
            this.GetWptLogTypesAsync(accessToken, null);
        }
        
        /// <summary>
        /// Builds and caches the three GetWptLogTypes delegates on first use, then queues the call.
        /// </summary>
        public void GetWptLogTypesAsync(string accessToken, object userState) {
            if ((this.onBeginGetWptLogTypesDelegate == null)) {
                this.onBeginGetWptLogTypesDelegate = new BeginOperationDelegate(this.OnBeginGetWptLogTypes);
            }
            if ((this.onEndGetWptLogTypesDelegate == null)) {
                this.onEndGetWptLogTypesDelegate = new EndOperationDelegate(this.OnEndGetWptLogTypes);
            }
            if ((this.onGetWptLogTypesCompletedDelegate == null)) {
                this.onGetWptLogTypesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetWptLogTypesCompleted);
            }
            base.InvokeAsync(this.onBeginGetWptLogTypesDelegate, new object[] {
                        accessToken}, this.onEndGetWptLogTypesDelegate, this.onGetWptLogTypesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the geocache-type request to the channel, in the same way as the other explicit
        /// Begin methods.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetGeocacheTypes(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetGeocacheTypes(accessToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetGeocacheTypesResponse ILive.EndGetGeocacheTypes(System.IAsyncResult result) {
            return base.Channel.EndGetGeocacheTypes(result);
        }
        
        /// <summary>
        /// Reads accessToken from index 0 and begins BeginGetGeocacheTypes through the ILive
        /// interface.
        /// </summary>
        private System.IAsyncResult OnBeginGetGeocacheTypes(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetGeocacheTypes(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps GetGeocacheTypesResponse in a one-element array for InvokeAsync's completion path,
        /// matching the other OnEnd adapters.
        /// </summary>
        private object[] OnEndGetGeocacheTypes(System.IAsyncResult result) {
            GetGeocacheTypesResponse retVal = ((ILive)(this)).EndGetGeocacheTypes(result);
            return new object[] {
                    retVal};
        }
    }
}
