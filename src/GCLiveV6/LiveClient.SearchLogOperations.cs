#pragma warning disable 1591

namespace MyTrax.GCLiveV6 {
    
    public partial class LiveClient : System.ServiceModel.ClientBase<ILive>, ILive {
        /// <summary>
        /// Starts the call for the user's trackables and returns at once. The outcome arrives later
        /// through OnGetUsersTrackablesCompleted, not as a return value. InvokeAsync reports
        /// failures in the begin or end step through that completion path instead of throwing them
        /// here.
        /// </summary>
        public void GetUsersTrackablesAsync(GetTrackablesByUserRequest request, object userState) {
            // Each of the three delegates is created on the first call and kept in a field. Later
            // calls on this client reuse the same instances instead of allocating new ones.
            if ((this.onBeginGetUsersTrackablesDelegate == null)) {
                this.onBeginGetUsersTrackablesDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetUsersTrackables);
            }
            // InvokeAsync runs the end delegate when the channel signals completion. It turns the
            // typed response into the object array the base class carries to the completed
            // handler.
            if ((this.onEndGetUsersTrackablesDelegate == null)) {
                this.onEndGetUsersTrackablesDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetUsersTrackables);
            }
            // The completion callback has the SendOrPostCallback shape because InvokeAsync posts
            // it through the synchronization context captured when the call started. On a UI
            // thread, for example, that means the handler runs back on that thread.
            if ((this.onGetUsersTrackablesCompletedDelegate == null)) {
                this.onGetUsersTrackablesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUsersTrackablesCompleted);
            }
            // The request travels as the only element of a new object array. The OnBegin adapter
            // reads index 0 back out, so this array layout and the cast there must stay in step.
            // userState passes through unchanged to the completed event args.
            base.InvokeAsync(this.onBeginGetUsersTrackablesDelegate, new object[] {
                        request}, this.onEndGetUsersTrackablesDelegate, this.onGetUsersTrackablesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// This is an explicit interface implementation, so the method is reachable only through an
        /// ILive reference. The EditorBrowsable Advanced setting hides it from default IntelliSense
        /// listings, which leaves the event-based XxxAsync methods as the visible surface.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetOwnedTrackables(GetTrackablesByOwnerRequest request, System.AsyncCallback callback, object asyncState) {
            // base.Channel is the proxy that ClientBase builds for ILive. The callback and
            // asyncState pass straight through, so whoever supplied them must later call
            // EndGetOwnedTrackables with the returned IAsyncResult.
            return base.Channel.BeginGetOwnedTrackables(request, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult produced by BeginGetOwnedTrackables. This End call is
        /// where a failed or faulted service call surfaces as an exception.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTrackableResponse ILive.EndGetOwnedTrackables(System.IAsyncResult result) {
            return base.Channel.EndGetOwnedTrackables(result);
        }
        
        /// <summary>
        /// Adapter with the BeginOperationDelegate shape that InvokeAsync expects. It unpacks the
        /// object array built in GetOwnedTrackablesAsync and calls the explicit interface method.
        /// </summary>
        private System.IAsyncResult OnBeginGetOwnedTrackables(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Only index 0 is read. If a different type sits at that position, the cast throws
            // InvalidCastException, which surfaces through the completion rather than at the
            // caller.
            GetTrackablesByOwnerRequest inValue0 = ((GetTrackablesByOwnerRequest)(inValues[0]));
            // The cast to ILive is required because the Begin and End methods are explicit
            // implementations and cannot be called by name on this.
            return ((ILive)(this)).BeginGetOwnedTrackables(inValue0, callback, asyncState);
        }
        
        /// <summary>
        /// Has the EndOperationDelegate shape. InvokeAsync calls it with the channel's IAsyncResult
        /// and stores the returned array as the Results of the completion args.
        /// </summary>
        private object[] OnEndGetOwnedTrackables(System.IAsyncResult result) {
            GetTrackableResponse retVal = ((ILive)(this)).EndGetOwnedTrackables(result);
            // Wrapping the single response in a one-element array places it at index 0 of
            // e.Results in OnGetOwnedTrackablesCompleted. If EndGetOwnedTrackables throws, no
            // array is built and the exception becomes the Error instead.
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Receives the InvokeAsyncCompletedEventArgs that InvokeAsync posted and rebuilds them as
        /// GetOwnedTrackablesCompletedEventArgs for subscribers.
        /// </summary>
        private void OnGetOwnedTrackablesCompleted(object state) {
            // With no subscriber, the outcome is dropped, including any error, and nothing reports
            // it. Attach a handler before calling GetOwnedTrackablesAsync to observe the result.
            if ((this.GetOwnedTrackablesCompleted != null)) {
                // The cast assumes state is the args object that InvokeAsync supplies. That holds
                // because this method is registered only as the completion callback for this
                // operation.
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                // Results, Error, Cancelled and UserState are copied across in that order. When
                // the call failed, Error holds the exception and no response array was produced.
                this.GetOwnedTrackablesCompleted(this, new GetOwnedTrackablesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// This overload passes a null user state, so handlers cannot tell several concurrent
        /// GetOwnedTrackables calls apart by UserState.
        /// </summary>
        public void GetOwnedTrackablesAsync(GetTrackablesByOwnerRequest request) {
            this.GetOwnedTrackablesAsync(request, null);
        }

        /// <summary>
        /// Trace for a request r and token t: the delegates are cached on first use, and
        /// InvokeAsync receives {r}. OnBeginGetOwnedTrackables casts element 0 back to r. When the
        /// channel completes, OnEndGetOwnedTrackables returns {response}, and
        /// GetOwnedTrackablesCompleted fires with Results of length 1 and UserState t.
        /// </summary>
        public void GetOwnedTrackablesAsync(GetTrackablesByOwnerRequest request, object userState) {
            if ((this.onBeginGetOwnedTrackablesDelegate == null)) {
                this.onBeginGetOwnedTrackablesDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetOwnedTrackables);
            }
            if ((this.onEndGetOwnedTrackablesDelegate == null)) {
                this.onEndGetOwnedTrackablesDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetOwnedTrackables);
            }
            if ((this.onGetOwnedTrackablesCompletedDelegate == null)) {
                this.onGetOwnedTrackablesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetOwnedTrackablesCompleted);
            }
            base.InvokeAsync(this.onBeginGetOwnedTrackablesDelegate, new object[] {
                        request}, this.onEndGetOwnedTrackablesDelegate, this.onGetOwnedTrackablesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// The user gallery follows the same pattern. The channel call returns an IAsyncResult
        /// immediately, and the response is collected later by EndGetUserGallery.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetUserGallery(GetUserGalleryRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUserGallery(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserGalleryResponse ILive.EndGetUserGallery(System.IAsyncResult result) {
            return base.Channel.EndGetUserGallery(result);
        }
        
        /// <summary>
        /// inValues comes from the array literal in GetUserGalleryAsync, so it always has exactly
        /// one element here.
        /// </summary>
        private System.IAsyncResult OnBeginGetUserGallery(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetUserGalleryRequest inValue0 = ((GetUserGalleryRequest)(inValues[0]));
            return ((ILive)(this)).BeginGetUserGallery(inValue0, callback, asyncState);
        }
        
        /// <summary>
        /// The typed GetUserGalleryResponse goes into an object array because InvokeAsync handles
        /// every operation through one untyped signature.
        /// </summary>
        private object[] OnEndGetUserGallery(System.IAsyncResult result) {
            GetUserGalleryResponse retVal = ((ILive)(this)).EndGetUserGallery(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs on the context captured when GetUserGalleryAsync was called, not necessarily on the
        /// thread where the channel finished.
        /// </summary>
        private void OnGetUserGalleryCompleted(object state) {
            if ((this.GetUserGalleryCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUserGalleryCompleted(this, new GetUserGalleryCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetUserGalleryAsync(GetUserGalleryRequest request) {
            this.GetUserGalleryAsync(request, null);
        }

        /// <summary>
        /// Calling this again before an earlier call finishes starts a second, independent request.
        /// Both share the cached delegates, and each completion carries its own userState.
        /// </summary>
        public void GetUserGalleryAsync(GetUserGalleryRequest request, object userState) {
            if ((this.onBeginGetUserGalleryDelegate == null)) {
                this.onBeginGetUserGalleryDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetUserGallery);
            }
            if ((this.onEndGetUserGalleryDelegate == null)) {
                this.onEndGetUserGalleryDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetUserGallery);
            }
            if ((this.onGetUserGalleryCompletedDelegate == null)) {
                this.onGetUserGalleryCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserGalleryCompleted);
            }
            base.InvokeAsync(this.onBeginGetUserGalleryDelegate, new object[] {
                        request}, this.onEndGetUserGalleryDelegate, this.onGetUserGalleryCompletedDelegate, userState);
        }
        
        /// <summary>
        /// The request is forwarded as given. Nothing on this side inspects or checks
        /// SaveUserWaypointRequest before it reaches the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginSaveUserWaypoint(SaveUserWaypointRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSaveUserWaypoint(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SaveUserWaypointResponse ILive.EndSaveUserWaypoint(System.IAsyncResult result) {
            return base.Channel.EndSaveUserWaypoint(result);
        }
        
        private System.IAsyncResult OnBeginSaveUserWaypoint(object[] inValues, System.AsyncCallback callback, object asyncState) {
            SaveUserWaypointRequest inValue0 = ((SaveUserWaypointRequest)(inValues[0]));
            return ((ILive)(this)).BeginSaveUserWaypoint(inValue0, callback, asyncState);
        }
        
        /// <summary>
        /// The response is the only element of the array. The completed handler passes that array
        /// on unchanged as Results.
        /// </summary>
        private object[] OnEndSaveUserWaypoint(System.IAsyncResult result) {
            SaveUserWaypointResponse retVal = ((ILive)(this)).EndSaveUserWaypoint(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Each completed handler builds its own args type, so each operation's subscribers get a
        /// distinct type instead of the shared InvokeAsyncCompletedEventArgs.
        /// </summary>
        private void OnSaveUserWaypointCompleted(object state) {
            if ((this.SaveUserWaypointCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.SaveUserWaypointCompleted(this, new SaveUserWaypointCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Same null-userState shortcut as the other single-argument overloads.
        /// </summary>
        public void SaveUserWaypointAsync(SaveUserWaypointRequest request) {
            this.SaveUserWaypointAsync(request, null);
        }

        /// <summary>
        /// The pieces of one operation are linked only by name: three delegate fields, the explicit
        /// Begin/End pair, both adapters, the completed handler and the event. Adding an operation
        /// means adding all of them consistently.
        /// </summary>
        public void SaveUserWaypointAsync(SaveUserWaypointRequest request, object userState) {
            if ((this.onBeginSaveUserWaypointDelegate == null)) {
                this.onBeginSaveUserWaypointDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginSaveUserWaypoint);
            }
            if ((this.onEndSaveUserWaypointDelegate == null)) {
                this.onEndSaveUserWaypointDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndSaveUserWaypoint);
            }
            if ((this.onSaveUserWaypointCompletedDelegate == null)) {
                this.onSaveUserWaypointCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSaveUserWaypointCompleted);
            }
            base.InvokeAsync(this.onBeginSaveUserWaypointDelegate, new object[] {
                        request}, this.onEndSaveUserWaypointDelegate, this.onSaveUserWaypointCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the logs request to the channel. The response type, GetGeocacheLogResponse,
        /// does not follow the request's name.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetUsersGeocacheLogs(GetUsersGeocacheLogsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUsersGeocacheLogs(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetGeocacheLogResponse ILive.EndGetUsersGeocacheLogs(System.IAsyncResult result) {
            // Because the response name differs from the request's, the local in
            // OnEndGetUsersGeocacheLogs names the type explicitly. Keep the two in agreement if
            // the contract changes.
            return base.Channel.EndGetUsersGeocacheLogs(result);
        }
        
        private System.IAsyncResult OnBeginGetUsersGeocacheLogs(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Casting back to GetUsersGeocacheLogsRequest relies on GetUsersGeocacheLogsAsync
            // being the only place that builds this array.
            GetUsersGeocacheLogsRequest inValue0 = ((GetUsersGeocacheLogsRequest)(inValues[0]));
            return ((ILive)(this)).BeginGetUsersGeocacheLogs(inValue0, callback, asyncState);
        }
        
        private object[] OnEndGetUsersGeocacheLogs(System.IAsyncResult result) {
            GetGeocacheLogResponse retVal = ((ILive)(this)).EndGetUsersGeocacheLogs(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetUsersGeocacheLogsCompleted only when a handler is attached. Otherwise the
        /// posted args are discarded.
        /// </summary>
        private void OnGetUsersGeocacheLogsCompleted(object state) {
            if ((this.GetUsersGeocacheLogsCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUsersGeocacheLogsCompleted(this, new GetUsersGeocacheLogsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetUsersGeocacheLogsAsync(GetUsersGeocacheLogsRequest request) {
            this.GetUsersGeocacheLogsAsync(request, null);
        }

        /// <summary>
        /// These delegate fields belong to this operation alone, so the first call of each
        /// operation pays a one-time delegate allocation.
        /// </summary>
        public void GetUsersGeocacheLogsAsync(GetUsersGeocacheLogsRequest request, object userState) {
            if ((this.onBeginGetUsersGeocacheLogsDelegate == null)) {
                this.onBeginGetUsersGeocacheLogsDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetUsersGeocacheLogs);
            }
            if ((this.onEndGetUsersGeocacheLogsDelegate == null)) {
                this.onEndGetUsersGeocacheLogsDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetUsersGeocacheLogs);
            }
            if ((this.onGetUsersGeocacheLogsCompletedDelegate == null)) {
                this.onGetUsersGeocacheLogsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUsersGeocacheLogsCompleted);
            }
            base.InvokeAsync(this.onBeginGetUsersGeocacheLogsDelegate, new object[] {
                        request}, this.onEndGetUsersGeocacheLogsDelegate, this.onGetUsersGeocacheLogsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// GetMoreGeocaches and SearchForGeocaches both end in GetGeocacheDataResponse, but they go
        /// through separate contract operations on the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetMoreGeocaches(GetMoreGeocachesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetMoreGeocaches(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetGeocacheDataResponse ILive.EndGetMoreGeocaches(System.IAsyncResult result) {
            return base.Channel.EndGetMoreGeocaches(result);
        }
        
        private System.IAsyncResult OnBeginGetMoreGeocaches(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetMoreGeocachesRequest inValue0 = ((GetMoreGeocachesRequest)(inValues[0]));
            return ((ILive)(this)).BeginGetMoreGeocaches(inValue0, callback, asyncState);
        }
        
        private object[] OnEndGetMoreGeocaches(System.IAsyncResult result) {
            // A response that came back empty still travels as a one-element array. Whether the
            // response object itself can be null depends on what EndGetMoreGeocaches returns.
            GetGeocacheDataResponse retVal = ((ILive)(this)).EndGetMoreGeocaches(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Fires GetMoreGeocachesCompleted with the copied Results, Error, Cancelled flag and
        /// UserState.
        /// </summary>
        private void OnGetMoreGeocachesCompleted(object state) {
            if ((this.GetMoreGeocachesCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetMoreGeocachesCompleted(this, new GetMoreGeocachesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetMoreGeocachesAsync(GetMoreGeocachesRequest request) {
            this.GetMoreGeocachesAsync(request, null);
        }

        /// <summary>
        /// Repeated calls do not cancel or replace earlier ones. Each produces its own
        /// GetMoreGeocachesCompleted event.
        /// </summary>
        public void GetMoreGeocachesAsync(GetMoreGeocachesRequest request, object userState) {
            if ((this.onBeginGetMoreGeocachesDelegate == null)) {
                this.onBeginGetMoreGeocachesDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetMoreGeocaches);
            }
            if ((this.onEndGetMoreGeocachesDelegate == null)) {
                this.onEndGetMoreGeocachesDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetMoreGeocaches);
            }
            if ((this.onGetMoreGeocachesCompletedDelegate == null)) {
                this.onGetMoreGeocachesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetMoreGeocachesCompleted);
            }
            base.InvokeAsync(this.onBeginGetMoreGeocachesDelegate, new object[] {
                        request}, this.onEndGetMoreGeocachesDelegate, this.onGetMoreGeocachesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the search request unchanged, with the caller's callback and state.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginSearchForGeocaches(SearchForGeocachesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchForGeocaches(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetGeocacheDataResponse ILive.EndSearchForGeocaches(System.IAsyncResult result) {
            return base.Channel.EndSearchForGeocaches(result);
        }
        
        /// <summary>
        /// Any exception from the explicit Begin call propagates out of this adapter into
        /// InvokeAsync, which turns it into the completion's Error.
        /// </summary>
        private System.IAsyncResult OnBeginSearchForGeocaches(object[] inValues, System.AsyncCallback callback, object asyncState) {
            SearchForGeocachesRequest inValue0 = ((SearchForGeocachesRequest)(inValues[0]));
            return ((ILive)(this)).BeginSearchForGeocaches(inValue0, callback, asyncState);
        }
        
        /// <summary>
        /// Produces the same array shape as OnEndGetMoreGeocaches, with the GetGeocacheDataResponse
        /// at index 0.
        /// </summary>
        private object[] OnEndSearchForGeocaches(System.IAsyncResult result) {
            GetGeocacheDataResponse retVal = ((ILive)(this)).EndSearchForGeocaches(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Handlers attached to SearchForGeocachesCompleted receive every search started through
        /// SearchForGeocachesAsync on this client.
        /// </summary>
        private void OnSearchForGeocachesCompleted(object state) {
            if ((this.SearchForGeocachesCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.SearchForGeocachesCompleted(this, new SearchForGeocachesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void SearchForGeocachesAsync(SearchForGeocachesRequest request) {
            this.SearchForGeocachesAsync(request, null);
        }

        /// <summary>
        /// userState is the only per-call marker in SearchForGeocachesCompleted. Pass a distinct
        /// object for each search when several are in flight, because they all raise the same
        /// event.
        /// </summary>
        public void SearchForGeocachesAsync(SearchForGeocachesRequest request, object userState) {
            if ((this.onBeginSearchForGeocachesDelegate == null)) {
                this.onBeginSearchForGeocachesDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginSearchForGeocaches);
            }
            if ((this.onEndSearchForGeocachesDelegate == null)) {
                this.onEndSearchForGeocachesDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndSearchForGeocaches);
            }
            if ((this.onSearchForGeocachesCompletedDelegate == null)) {
                this.onSearchForGeocachesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSearchForGeocachesCompleted);
            }
            base.InvokeAsync(this.onBeginSearchForGeocachesDelegate, new object[] {
                        request}, this.onEndSearchForGeocachesDelegate, this.onSearchForGeocachesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Fetches a profile other than the caller's own, using the GetAnotherUsersProfileRequest
        /// as given.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetAnotherUsersProfile(GetAnotherUsersProfileRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAnotherUsersProfile(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserProfileResponse ILive.EndGetAnotherUsersProfile(System.IAsyncResult result) {
            return base.Channel.EndGetAnotherUsersProfile(result);
        }
        
        private System.IAsyncResult OnBeginGetAnotherUsersProfile(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // The request must be element 0 of inValues, matching the array built in
            // GetAnotherUsersProfileAsync.
            GetAnotherUsersProfileRequest inValue0 = ((GetAnotherUsersProfileRequest)(inValues[0]));
            return ((ILive)(this)).BeginGetAnotherUsersProfile(inValue0, callback, asyncState);
        }
        
        private object[] OnEndGetAnotherUsersProfile(System.IAsyncResult result) {
            GetUserProfileResponse retVal = ((ILive)(this)).EndGetAnotherUsersProfile(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Copies the base completion args into GetAnotherUsersProfileCompletedEventArgs before
        /// raising the event.
        /// </summary>
        private void OnGetAnotherUsersProfileCompleted(object state) {
            if ((this.GetAnotherUsersProfileCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetAnotherUsersProfileCompleted(this, new GetAnotherUsersProfileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAnotherUsersProfileAsync(GetAnotherUsersProfileRequest request) {
            this.GetAnotherUsersProfileAsync(request, null);
        }

        /// <summary>
        /// Follows the same lazy delegate caching and InvokeAsync hand-off as every other XxxAsync
        /// method here.
        /// </summary>
        public void GetAnotherUsersProfileAsync(GetAnotherUsersProfileRequest request, object userState) {
            if ((this.onBeginGetAnotherUsersProfileDelegate == null)) {
                this.onBeginGetAnotherUsersProfileDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetAnotherUsersProfile);
            }
            if ((this.onEndGetAnotherUsersProfileDelegate == null)) {
                this.onEndGetAnotherUsersProfileDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetAnotherUsersProfile);
            }
            if ((this.onGetAnotherUsersProfileCompletedDelegate == null)) {
                this.onGetAnotherUsersProfileCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAnotherUsersProfileCompleted);
            }
            base.InvokeAsync(this.onBeginGetAnotherUsersProfileDelegate, new object[] {
                        request}, this.onEndGetAnotherUsersProfileDelegate, this.onGetAnotherUsersProfileCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Sends the field note request to the channel without touching it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginCreateFieldNoteAndPublish(CreateFieldNoteAndPublishRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCreateFieldNoteAndPublish(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateFieldNoteAndPublishResponse ILive.EndCreateFieldNoteAndPublish(System.IAsyncResult result) {
            return base.Channel.EndCreateFieldNoteAndPublish(result);
        }
        
        private System.IAsyncResult OnBeginCreateFieldNoteAndPublish(object[] inValues, System.AsyncCallback callback, object asyncState) {
            CreateFieldNoteAndPublishRequest inValue0 = ((CreateFieldNoteAndPublishRequest)(inValues[0]));
            return ((ILive)(this)).BeginCreateFieldNoteAndPublish(inValue0, callback, asyncState);
        }
        
        private object[] OnEndCreateFieldNoteAndPublish(System.IAsyncResult result) {
            // The CreateFieldNoteAndPublishResponse is the sole element passed on as Results.
            CreateFieldNoteAndPublishResponse retVal = ((ILive)(this)).EndCreateFieldNoteAndPublish(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// If no handler is attached, a failed create-and-publish call leaves no trace on this
        /// side.
        /// </summary>
        private void OnCreateFieldNoteAndPublishCompleted(object state) {
            if ((this.CreateFieldNoteAndPublishCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.CreateFieldNoteAndPublishCompleted(this, new CreateFieldNoteAndPublishCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CreateFieldNoteAndPublishAsync(CreateFieldNoteAndPublishRequest request) {
            this.CreateFieldNoteAndPublishAsync(request, null);
        }

        /// <summary>
        /// Returns before the service responds, so code that depends on the outcome belongs in a
        /// CreateFieldNoteAndPublishCompleted handler.
        /// </summary>
        public void CreateFieldNoteAndPublishAsync(CreateFieldNoteAndPublishRequest request, object userState) {
            if ((this.onBeginCreateFieldNoteAndPublishDelegate == null)) {
                this.onBeginCreateFieldNoteAndPublishDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginCreateFieldNoteAndPublish);
            }
            if ((this.onEndCreateFieldNoteAndPublishDelegate == null)) {
                this.onEndCreateFieldNoteAndPublishDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndCreateFieldNoteAndPublish);
            }
            if ((this.onCreateFieldNoteAndPublishCompletedDelegate == null)) {
                this.onCreateFieldNoteAndPublishCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreateFieldNoteAndPublishCompleted);
            }
            base.InvokeAsync(this.onBeginCreateFieldNoteAndPublishDelegate, new object[] {
                        request}, this.onEndCreateFieldNoteAndPublishDelegate, this.onCreateFieldNoteAndPublishCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the souvenir search by public GUID to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginSearchForSouvenirsByPublicGuid(SearchForSouvenirsByPublicGuidRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchForSouvenirsByPublicGuid(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SouvenirResponse ILive.EndSearchForSouvenirsByPublicGuid(System.IAsyncResult result) {
            return base.Channel.EndSearchForSouvenirsByPublicGuid(result);
        }
        
        private System.IAsyncResult OnBeginSearchForSouvenirsByPublicGuid(object[] inValues, System.AsyncCallback callback, object asyncState) {
            SearchForSouvenirsByPublicGuidRequest inValue0 = ((SearchForSouvenirsByPublicGuidRequest)(inValues[0]));
            return ((ILive)(this)).BeginSearchForSouvenirsByPublicGuid(inValue0, callback, asyncState);
        }
        
        private object[] OnEndSearchForSouvenirsByPublicGuid(System.IAsyncResult result) {
            // The one-element array again carries the typed response through InvokeAsync.
            SouvenirResponse retVal = ((ILive)(this)).EndSearchForSouvenirsByPublicGuid(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises SearchForSouvenirsByPublicGuidCompleted with the outcome copied from the base
        /// args.
        /// </summary>
        private void OnSearchForSouvenirsByPublicGuidCompleted(object state) {
            if ((this.SearchForSouvenirsByPublicGuidCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.SearchForSouvenirsByPublicGuidCompleted(this, new SearchForSouvenirsByPublicGuidCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void SearchForSouvenirsByPublicGuidAsync(SearchForSouvenirsByPublicGuidRequest request) {
            this.SearchForSouvenirsByPublicGuidAsync(request, null);
        }

        /// <summary>
        /// Each call's userState identifies its own completion among concurrent souvenir searches.
        /// </summary>
        public void SearchForSouvenirsByPublicGuidAsync(SearchForSouvenirsByPublicGuidRequest request, object userState) {
            if ((this.onBeginSearchForSouvenirsByPublicGuidDelegate == null)) {
                this.onBeginSearchForSouvenirsByPublicGuidDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginSearchForSouvenirsByPublicGuid);
            }
            if ((this.onEndSearchForSouvenirsByPublicGuidDelegate == null)) {
                this.onEndSearchForSouvenirsByPublicGuidDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndSearchForSouvenirsByPublicGuid);
            }
            if ((this.onSearchForSouvenirsByPublicGuidCompletedDelegate == null)) {
                this.onSearchForSouvenirsByPublicGuidCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSearchForSouvenirsByPublicGuidCompleted);
            }
            base.InvokeAsync(this.onBeginSearchForSouvenirsByPublicGuidDelegate, new object[] {
                        request}, this.onEndSearchForSouvenirsByPublicGuidDelegate, this.onSearchForSouvenirsByPublicGuidCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the cache note update. The reply is a StatusResponse rather than an
        /// operation-specific response type.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginUpdateCacheNote(UpdateCacheNoteRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateCacheNote(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StatusResponse ILive.EndUpdateCacheNote(System.IAsyncResult result) {
            return base.Channel.EndUpdateCacheNote(result);
        }
        
        private System.IAsyncResult OnBeginUpdateCacheNote(object[] inValues, System.AsyncCallback callback, object asyncState) {
            UpdateCacheNoteRequest inValue0 = ((UpdateCacheNoteRequest)(inValues[0]));
            return ((ILive)(this)).BeginUpdateCacheNote(inValue0, callback, asyncState);
        }
        
        private object[] OnEndUpdateCacheNote(System.IAsyncResult result) {
            // Wraps the StatusResponse as element 0 for the completed handler.
            StatusResponse retVal = ((ILive)(this)).EndUpdateCacheNote(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises UpdateCacheNoteCompleted with Results, Error, Cancelled and UserState copied
        /// across.
        /// </summary>
        private void OnUpdateCacheNoteCompleted(object state) {
            if ((this.UpdateCacheNoteCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.UpdateCacheNoteCompleted(this, new UpdateCacheNoteCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void UpdateCacheNoteAsync(UpdateCacheNoteRequest request) {
            this.UpdateCacheNoteAsync(request, null);
        }

        /// <summary>
        /// Like the other XxxAsync methods, this runs without blocking and reports through its
        /// completed event.
        /// </summary>
        public void UpdateCacheNoteAsync(UpdateCacheNoteRequest request, object userState) {
            if ((this.onBeginUpdateCacheNoteDelegate == null)) {
                this.onBeginUpdateCacheNoteDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginUpdateCacheNote);
            }
            if ((this.onEndUpdateCacheNoteDelegate == null)) {
                this.onEndUpdateCacheNoteDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndUpdateCacheNote);
            }
            if ((this.onUpdateCacheNoteCompletedDelegate == null)) {
                this.onUpdateCacheNoteCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateCacheNoteCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateCacheNoteDelegate, new object[] {
                        request}, this.onEndUpdateCacheNoteDelegate, this.onUpdateCacheNoteCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Reached only through an ILive reference. The caller supplies its own callback and must
        /// pass the returned IAsyncResult to EndGetYourUserProfile.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetYourUserProfile(GetYourUserProfileRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetYourUserProfile(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserProfileResponse ILive.EndGetYourUserProfile(System.IAsyncResult result) {
            return base.Channel.EndGetYourUserProfile(result);
        }
    }
}

#pragma warning restore 1591
