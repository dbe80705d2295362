/*
 * Wraps remote service operations for attribute types, user credentials, cache notes, geocache and
 * trackable logs, user waypoints, tile lookups and favorite points, offered in two calling styles
 * on one client. The explicit ILive Begin/End members forward straight to the WCF channel. The
 * public ...Async methods pack their arguments into an object array and pass it to
 * ClientBase.InvokeAsync along with three lazily cached delegates. InvokeAsync calls the
 * OnBegin... helper, which unpacks the array by position and re-enters the explicit Begin member.
 * When the call finishes, InvokeAsync calls OnEnd... to wrap the typed response in a one-element
 * array, then posts On...Completed, which raises the matching public event.
 */
namespace MyTrax.GCLiveV6 {
    public partial class LiveClient : System.ServiceModel.ClientBase<ILive>, ILive {
        /// <summary>
        /// InvokeAsync calls this end step with the finished IAsyncResult. Any fault or
        /// communication exception thrown by the End call escapes from here, and InvokeAsync
        /// records it as the Error of the completed event instead of producing Results.
        /// </summary>
        private object[] OnEndGetAttributeTypesData(System.IAsyncResult result) {
            GetAttributeTypesDataResponse retVal = ((ILive)(this)).EndGetAttributeTypesData(result);
            // The shared InvokeAsync machinery only carries object arrays, so the typed response
            // goes into index 0 of this one-element array and reaches the completed event args as
            // Results.
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// InvokeAsync posts this through the AsyncOperation it created when
        /// GetAttributeTypesDataAsync was called. Handlers therefore run on the synchronization
        /// context captured at that moment, such as a UI thread, and not on the I/O thread that
        /// finished the call.
        /// </summary>
        private void OnGetAttributeTypesDataCompleted(object state) {
            // With no subscriber attached, the response and any error from this call are
            // discarded, and the state is never unpacked.
            if ((this.GetAttributeTypesDataCompleted != null)) {
                // state is the InvokeAsyncCompletedEventArgs that ClientBase built from the end
                // delegate's result or caught exception. The cast holds because this method is
                // only wired up as the completion callback in GetAttributeTypesDataAsync.
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                // Copies results, error, cancellation flag and the caller's userState into the
                // operation-specific args type, so subscribers get a typed result object.
                this.GetAttributeTypesDataCompleted(this, new GetAttributeTypesDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetAttributeTypesDataAsync(string accessToken) {
            // Passing a null userState means the completed event carries no token for telling
            // overlapping calls apart.
            this.GetAttributeTypesDataAsync(accessToken, null);
        }
        
        /// <remarks/>
        public void GetAttributeTypesDataAsync(string accessToken, object userState) {
            // The three delegates are built on the first call and kept in fields. Later calls of
            // this operation on the same client reuse them instead of allocating new ones.
            if ((this.onBeginGetAttributeTypesDataDelegate == null)) {
                this.onBeginGetAttributeTypesDataDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetAttributeTypesData);
            }
            if ((this.onEndGetAttributeTypesDataDelegate == null)) {
                this.onEndGetAttributeTypesDataDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetAttributeTypesData);
            }
            if ((this.onGetAttributeTypesDataCompletedDelegate == null)) {
                this.onGetAttributeTypesDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAttributeTypesDataCompleted);
            }
            // The array goes unchanged to the begin delegate as inValues, so the access token sits
            // at index 0. The method returns at once, and the response arrives only through
            // GetAttributeTypesDataCompleted.
            base.InvokeAsync(this.onBeginGetAttributeTypesDataDelegate, new object[] {
                        accessToken}, this.onEndGetAttributeTypesDataDelegate, this.onGetAttributeTypesDataCompletedDelegate, userState);
        }
        
        /// <summary>
        /// This explicit ILive member is hidden from IntelliSense by the attribute and can only be
        /// reached through an ILive reference, which is why OnBeginGetUserCredentials casts this to
        /// ILive. It forwards the four inputs, the callback and the state to the channel without
        /// checking them.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetUserCredentials(string consumerKey, System.Guid licenseGuid, string username, string password, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUserCredentials(consumerKey, licenseGuid, username, password, callback, asyncState);
        }
        
        /// <summary>
        /// Following the Begin/End pattern, this waits for the call started by the Begin member if
        /// it is still running. It rethrows any failure raised during the call instead of returning
        /// a response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserCredentialsResponse ILive.EndGetUserCredentials(System.IAsyncResult result) {
            return base.Channel.EndGetUserCredentials(result);
        }
        
        /// <summary>
        /// Unpacks the array built in GetUserCredentialsAsync by position. Index 1 is unboxed as
        /// Guid, which matches because the Async overload takes a Guid parameter. Reordering the
        /// array without changing these indexes breaks the casts with InvalidCastException at run
        /// time.
        /// </summary>
        private System.IAsyncResult OnBeginGetUserCredentials(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string consumerKey = ((string)(inValues[0]));
            System.Guid licenseGuid = ((System.Guid)(inValues[1]));
            string username = ((string)(inValues[2]));
            string password = ((string)(inValues[3]));
            // The callback and asyncState come from InvokeAsync and must be passed through
            // unchanged, or InvokeAsync would never learn that the call has completed.
            return ((ILive)(this)).BeginGetUserCredentials(consumerKey, licenseGuid, username, password, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the GetUserCredentialsResponse as the single element of Results, in the same way
        /// as the attribute types path.
        /// </summary>
        private object[] OnEndGetUserCredentials(System.IAsyncResult result) {
            GetUserCredentialsResponse retVal = ((ILive)(this)).EndGetUserCredentials(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Marshalled back through the captured synchronization context like the other completion
        /// handlers. If nothing subscribes to GetUserCredentialsCompleted, the credentials response
        /// is seen by no one.
        /// </summary>
        private void OnGetUserCredentialsCompleted(object state) {
            if ((this.GetUserCredentialsCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                // The args object carries the caller's userState back, so a handler can match this
                // response to the request that produced it.
                this.GetUserCredentialsCompleted(this, new GetUserCredentialsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetUserCredentialsAsync(string consumerKey, System.Guid licenseGuid, string username, string password) {
            // Convenience overload that forwards a null userState.
            this.GetUserCredentialsAsync(consumerKey, licenseGuid, username, password, null);
        }
        
        /// <remarks/>
        public void GetUserCredentialsAsync(string consumerKey, System.Guid licenseGuid, string username, string password, object userState) {
            // Lazy delegate setup as in the other Async methods. The delegates are stored per
            // client instance and shared by every GetUserCredentialsAsync call on it.
            if ((this.onBeginGetUserCredentialsDelegate == null)) {
                this.onBeginGetUserCredentialsDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetUserCredentials);
            }
            if ((this.onEndGetUserCredentialsDelegate == null)) {
                this.onEndGetUserCredentialsDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetUserCredentials);
            }
            if ((this.onGetUserCredentialsCompletedDelegate == null)) {
                this.onGetUserCredentialsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserCredentialsCompleted);
            }
            // The order consumerKey, licenseGuid, username, password must match the indexes
            // OnBeginGetUserCredentials reads. The Guid is boxed here and unboxed there.
            base.InvokeAsync(this.onBeginGetUserCredentialsDelegate, new object[] {
                        consumerKey,
                        licenseGuid,
                        username,
                        password}, this.onEndGetUserCredentialsDelegate, this.onGetUserCredentialsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the delete request for the note on cacheCode to the channel. The outcome comes
        /// back as a StatusResponse from the matching End member.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginDeleteCacheNote(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteCacheNote(accessToken, cacheCode, callback, asyncState);
        }
        
        /// <summary>
        /// Any service fault or transport error for the delete surfaces here as an exception, not
        /// as a field of the StatusResponse.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StatusResponse ILive.EndDeleteCacheNote(System.IAsyncResult result) {
            return base.Channel.EndDeleteCacheNote(result);
        }
        
        /// <summary>
        /// Index 0 is the access token and index 1 is the cache code, matching the two-element
        /// array built in DeleteCacheNoteAsync.
        /// </summary>
        private System.IAsyncResult OnBeginDeleteCacheNote(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string cacheCode = ((string)(inValues[1]));
            return ((ILive)(this)).BeginDeleteCacheNote(accessToken, cacheCode, callback, asyncState);
        }
        
        /// <summary>
        /// The StatusResponse becomes element 0 of Results for DeleteCacheNoteCompletedEventArgs.
        /// </summary>
        private object[] OnEndDeleteCacheNote(System.IAsyncResult result) {
            StatusResponse retVal = ((ILive)(this)).EndDeleteCacheNote(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raised on the captured context once the delete has finished or failed. The Error
        /// property of the args tells the two cases apart.
        /// </summary>
        private void OnDeleteCacheNoteCompleted(object state) {
            if ((this.DeleteCacheNoteCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.DeleteCacheNoteCompleted(this, new DeleteCacheNoteCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void DeleteCacheNoteAsync(string accessToken, string cacheCode) {
            // Same as the three-argument overload with no userState.
            this.DeleteCacheNoteAsync(accessToken, cacheCode, null);
        }
        
        /// <remarks/>
        public void DeleteCacheNoteAsync(string accessToken, string cacheCode, object userState) {
            // Creates the begin, end and completion delegates once per client, then reuses them
            // for every later delete call.
            if ((this.onBeginDeleteCacheNoteDelegate == null)) {
                this.onBeginDeleteCacheNoteDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginDeleteCacheNote);
            }
            if ((this.onEndDeleteCacheNoteDelegate == null)) {
                this.onEndDeleteCacheNoteDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndDeleteCacheNote);
            }
            if ((this.onDeleteCacheNoteCompletedDelegate == null)) {
                this.onDeleteCacheNoteCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDeleteCacheNoteCompleted);
            }
            // Two-element array: the access token, then the cache code. InvokeAsync hands it to
            // OnBeginDeleteCacheNote unchanged.
            base.InvokeAsync(this.onBeginDeleteCacheNoteDelegate, new object[] {
                        accessToken,
                        cacheCode}, this.onEndDeleteCacheNoteDelegate, this.onDeleteCacheNoteCompletedDelegate, userState);
        }

        /// <summary>
        /// Paged log query. startIndex and maxPerPage are passed to the channel untouched, and no
        /// range check happens on the client side.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetGeocacheLogsByCacheCode(string accessToken, string cacheCode, int startIndex, int maxPerPage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetGeocacheLogsByCacheCode(accessToken, cacheCode, startIndex, maxPerPage, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the GetGeocacheLogResponse for the page requested in the Begin call, or throws
        /// if that call failed.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetGeocacheLogResponse ILive.EndGetGeocacheLogsByCacheCode(System.IAsyncResult result) {
            return base.Channel.EndGetGeocacheLogsByCacheCode(result);
        }
        
        /// <summary>
        /// Indexes 2 and 3 are unboxed as int. Because GetGeocacheLogsByCacheCodeAsync takes int
        /// parameters, the boxed values are ints and the unboxing succeeds. For example, calling it
        /// with (token, code, 0, 30) gives inValues {token, code, 0, 30}.
        /// </summary>
        private System.IAsyncResult OnBeginGetGeocacheLogsByCacheCode(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string cacheCode = ((string)(inValues[1]));
            int startIndex = ((int)(inValues[2]));
            int maxPerPage = ((int)(inValues[3]));
            return ((ILive)(this)).BeginGetGeocacheLogsByCacheCode(accessToken, cacheCode, startIndex, maxPerPage, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the log page as the single entry of Results.
        /// </summary>
        private object[] OnEndGetGeocacheLogsByCacheCode(System.IAsyncResult result) {
            GetGeocacheLogResponse retVal = ((ILive)(this)).EndGetGeocacheLogsByCacheCode(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Delivers the log page, or the error, to GetGeocacheLogsByCacheCodeCompleted subscribers
        /// on the captured context.
        /// </summary>
        private void OnGetGeocacheLogsByCacheCodeCompleted(object state) {
            if ((this.GetGeocacheLogsByCacheCodeCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetGeocacheLogsByCacheCodeCompleted(this, new GetGeocacheLogsByCacheCodeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetGeocacheLogsByCacheCodeAsync(string accessToken, string cacheCode, int startIndex, int maxPerPage) {
            // Forwards with a null userState. Overlapping page requests made this way cannot be
            // told apart in the handler through UserState.
            this.GetGeocacheLogsByCacheCodeAsync(accessToken, cacheCode, startIndex, maxPerPage, null);
        }
        
        /// <remarks/>
        public void GetGeocacheLogsByCacheCodeAsync(string accessToken, string cacheCode, int startIndex, int maxPerPage, object userState) {
            // Lazy creation of the three delegates, which are reused for every later log query on
            // this client.
            if ((this.onBeginGetGeocacheLogsByCacheCodeDelegate == null)) {
                this.onBeginGetGeocacheLogsByCacheCodeDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetGeocacheLogsByCacheCode);
            }
            if ((this.onEndGetGeocacheLogsByCacheCodeDelegate == null)) {
                this.onEndGetGeocacheLogsByCacheCodeDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetGeocacheLogsByCacheCode);
            }
            if ((this.onGetGeocacheLogsByCacheCodeCompletedDelegate == null)) {
                this.onGetGeocacheLogsByCacheCodeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGeocacheLogsByCacheCodeCompleted);
            }
            // The four values keep the order token, cache code, start index, page size.
            // OnBeginGetGeocacheLogsByCacheCode depends on that order.
            base.InvokeAsync(this.onBeginGetGeocacheLogsByCacheCodeDelegate, new object[] {
                        accessToken,
                        cacheCode,
                        startIndex,
                        maxPerPage}, this.onEndGetGeocacheLogsByCacheCodeDelegate, this.onGetGeocacheLogsByCacheCodeCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Trackable log query with the same shape as the geocache log query, keyed by tbCode
        /// instead of a cache code. Paging values pass through unchecked.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetTrackableLogsByTBCode(string accessToken, string tbCode, int startIndex, int maxPerPage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetTrackableLogsByTBCode(accessToken, tbCode, startIndex, maxPerPage, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for and returns the trackable log page, and rethrows any failure from the call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTrackableLogsResponse ILive.EndGetTrackableLogsByTBCode(System.IAsyncResult result) {
            return base.Channel.EndGetTrackableLogsByTBCode(result);
        }
        
        /// <summary>
        /// Same index layout as the geocache log unpacker. tbCode sits at index 1, and the two
        /// paging ints sit at 2 and 3.
        /// </summary>
        private System.IAsyncResult OnBeginGetTrackableLogsByTBCode(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string tbCode = ((string)(inValues[1]));
            int startIndex = ((int)(inValues[2]));
            int maxPerPage = ((int)(inValues[3]));
            return ((ILive)(this)).BeginGetTrackableLogsByTBCode(accessToken, tbCode, startIndex, maxPerPage, callback, asyncState);
        }
        
        /// <summary>
        /// The GetTrackableLogsResponse becomes element 0 of Results.
        /// </summary>
        private object[] OnEndGetTrackableLogsByTBCode(System.IAsyncResult result) {
            GetTrackableLogsResponse retVal = ((ILive)(this)).EndGetTrackableLogsByTBCode(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Only raises GetTrackableLogsByTBCodeCompleted if a handler is attached. Otherwise the
        /// page and any error are dropped.
        /// </summary>
        private void OnGetTrackableLogsByTBCodeCompleted(object state) {
            if ((this.GetTrackableLogsByTBCodeCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetTrackableLogsByTBCodeCompleted(this, new GetTrackableLogsByTBCodeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void GetTrackableLogsByTBCodeAsync(string accessToken, string tbCode, int startIndex, int maxPerPage) {
            // Null userState overload.
            this.GetTrackableLogsByTBCodeAsync(accessToken, tbCode, startIndex, maxPerPage, null);
        }

        /// <remarks/>
        public void GetTrackableLogsByTBCodeAsync(string accessToken, string tbCode, int startIndex, int maxPerPage, object userState) {
            // Builds the three delegates on first use and keeps them in per-instance fields.
            if ((this.onBeginGetTrackableLogsByTBCodeDelegate == null)) {
                this.onBeginGetTrackableLogsByTBCodeDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetTrackableLogsByTBCode);
            }
            if ((this.onEndGetTrackableLogsByTBCodeDelegate == null)) {
                this.onEndGetTrackableLogsByTBCodeDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetTrackableLogsByTBCode);
            }
            if ((this.onGetTrackableLogsByTBCodeCompletedDelegate == null)) {
                this.onGetTrackableLogsByTBCodeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTrackableLogsByTBCodeCompleted);
            }
            // Array order is token, tbCode, startIndex, maxPerPage, which are the positions
            // OnBeginGetTrackableLogsByTBCode unboxes.
            base.InvokeAsync(this.onBeginGetTrackableLogsByTBCodeDelegate, new object[] {
                        accessToken,
                        tbCode,
                        startIndex,
                        maxPerPage}, this.onEndGetTrackableLogsByTBCodeDelegate, this.onGetTrackableLogsByTBCodeCompletedDelegate, userState);
        }

        /// <summary>
        /// User-wide notes query with no cache code, so only the paging values follow the token.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetUsersCacheNotes(string accessToken, int startIndex, int maxPerPage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUsersCacheNotes(accessToken, startIndex, maxPerPage, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the notes page for the Begin call, or throws the failure that ended it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUsersCacheNotesResponse ILive.EndGetUsersCacheNotes(System.IAsyncResult result) {
            return base.Channel.EndGetUsersCacheNotes(result);
        }
        
        /// <summary>
        /// This array has three elements, so maxPerPage is at index 2 here rather than index 3 as
        /// in the two log queries. Copying an unpacker between operations without adjusting the
        /// indexes would read the wrong slot or run past the end of the array.
        /// </summary>
        private System.IAsyncResult OnBeginGetUsersCacheNotes(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            int startIndex = ((int)(inValues[1]));
            int maxPerPage = ((int)(inValues[2]));
            return ((ILive)(this)).BeginGetUsersCacheNotes(accessToken, startIndex, maxPerPage, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the notes page as Results[0].
        /// </summary>
        private object[] OnEndGetUsersCacheNotes(System.IAsyncResult result) {
            GetUsersCacheNotesResponse retVal = ((ILive)(this)).EndGetUsersCacheNotes(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion handler for the notes page, run on the synchronization context captured by
        /// GetUsersCacheNotesAsync.
        /// </summary>
        private void OnGetUsersCacheNotesCompleted(object state) {
            if ((this.GetUsersCacheNotesCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUsersCacheNotesCompleted(this, new GetUsersCacheNotesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetUsersCacheNotesAsync(string accessToken, int startIndex, int maxPerPage) {
            // Forwards with no userState.
            this.GetUsersCacheNotesAsync(accessToken, startIndex, maxPerPage, null);
        }
        
        /// <remarks/>
        public void GetUsersCacheNotesAsync(string accessToken, int startIndex, int maxPerPage, object userState) {
            // Same lazy delegate caching as the other operations. These three fields serve only
            // the notes query.
            if ((this.onBeginGetUsersCacheNotesDelegate == null)) {
                this.onBeginGetUsersCacheNotesDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetUsersCacheNotes);
            }
            if ((this.onEndGetUsersCacheNotesDelegate == null)) {
                this.onEndGetUsersCacheNotesDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetUsersCacheNotes);
            }
            if ((this.onGetUsersCacheNotesCompletedDelegate == null)) {
                this.onGetUsersCacheNotesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUsersCacheNotesCompleted);
            }
            // Three values in the order token, startIndex, maxPerPage.
            base.InvokeAsync(this.onBeginGetUsersCacheNotesDelegate, new object[] {
                        accessToken,
                        startIndex,
                        maxPerPage}, this.onEndGetUsersCacheNotesDelegate, this.onGetUsersCacheNotesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Asks the channel for the user's waypoints on the given cache.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetUserWaypoints(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUserWaypoints(accessToken, cacheCode, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the GetUserWaypointsResponse, or rethrows any failure from the call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserWaypointsResponse ILive.EndGetUserWaypoints(System.IAsyncResult result) {
            return base.Channel.EndGetUserWaypoints(result);
        }
        
        /// <summary>
        /// Index 0 is the token and index 1 is the cache code, matching GetUserWaypointsAsync.
        /// </summary>
        private System.IAsyncResult OnBeginGetUserWaypoints(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string cacheCode = ((string)(inValues[1]));
            return ((ILive)(this)).BeginGetUserWaypoints(accessToken, cacheCode, callback, asyncState);
        }
        
        /// <summary>
        /// The waypoints response is carried as the single element of Results.
        /// </summary>
        private object[] OnEndGetUserWaypoints(System.IAsyncResult result) {
            GetUserWaypointsResponse retVal = ((ILive)(this)).EndGetUserWaypoints(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetUserWaypointsCompleted with typed args once InvokeAsync posts the completion.
        /// </summary>
        private void OnGetUserWaypointsCompleted(object state) {
            if ((this.GetUserWaypointsCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUserWaypointsCompleted(this, new GetUserWaypointsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetUserWaypointsAsync(string accessToken, string cacheCode) {
            // Null userState overload.
            this.GetUserWaypointsAsync(accessToken, cacheCode, null);
        }
        
        /// <remarks/>
        public void GetUserWaypointsAsync(string accessToken, string cacheCode, object userState) {
            // Delegates are created once and then reused for each waypoint lookup on this client.
            if ((this.onBeginGetUserWaypointsDelegate == null)) {
                this.onBeginGetUserWaypointsDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetUserWaypoints);
            }
            if ((this.onEndGetUserWaypointsDelegate == null)) {
                this.onEndGetUserWaypointsDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetUserWaypoints);
            }
            if ((this.onGetUserWaypointsCompletedDelegate == null)) {
                this.onGetUserWaypointsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserWaypointsCompleted);
            }
            // Two-element array consumed by OnBeginGetUserWaypoints.
            base.InvokeAsync(this.onBeginGetUserWaypointsDelegate, new object[] {
                        accessToken,
                        cacheCode}, this.onEndGetUserWaypointsDelegate, this.onGetUserWaypointsCompletedDelegate, userState);
        }

        /// <summary>
        /// The waypoint is identified by a long ID rather than a code string, and the ID is passed
        /// to the channel as is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginDeleteUserWaypoint(string accessToken, long waypointID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteUserWaypoint(accessToken, waypointID, callback, asyncState);
        }
        
        /// <summary>
        /// The delete result comes back as a StatusResponse, the same type the cache note delete
        /// uses.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StatusResponse ILive.EndDeleteUserWaypoint(System.IAsyncResult result) {
            return base.Channel.EndDeleteUserWaypoint(result);
        }
        
        /// <summary>
        /// Unboxing index 1 as long works only because DeleteUserWaypointAsync boxes a long. A
        /// boxed int in that slot would throw InvalidCastException, since unboxing needs the exact
        /// value type.
        /// </summary>
        private System.IAsyncResult OnBeginDeleteUserWaypoint(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            long waypointID = ((long)(inValues[1]));
            return ((ILive)(this)).BeginDeleteUserWaypoint(accessToken, waypointID, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the StatusResponse as Results[0].
        /// </summary>
        private object[] OnEndDeleteUserWaypoint(System.IAsyncResult result) {
            StatusResponse retVal = ((ILive)(this)).EndDeleteUserWaypoint(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Reports the delete outcome or its error to DeleteUserWaypointCompleted subscribers.
        /// </summary>
        private void OnDeleteUserWaypointCompleted(object state) {
            if ((this.DeleteUserWaypointCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.DeleteUserWaypointCompleted(this, new DeleteUserWaypointCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void DeleteUserWaypointAsync(string accessToken, long waypointID) {
            // Forwards with a null userState.
            this.DeleteUserWaypointAsync(accessToken, waypointID, null);
        }
        
        /// <remarks/>
        public void DeleteUserWaypointAsync(string accessToken, long waypointID, object userState) {
            // Lazy delegate creation, reused across waypoint deletes on this client.
            if ((this.onBeginDeleteUserWaypointDelegate == null)) {
                this.onBeginDeleteUserWaypointDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginDeleteUserWaypoint);
            }
            if ((this.onEndDeleteUserWaypointDelegate == null)) {
                this.onEndDeleteUserWaypointDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndDeleteUserWaypoint);
            }
            if ((this.onDeleteUserWaypointCompletedDelegate == null)) {
                this.onDeleteUserWaypointCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDeleteUserWaypointCompleted);
            }
            // waypointID is boxed here as a long, which is the type OnBeginDeleteUserWaypoint
            // unboxes it as.
            base.InvokeAsync(this.onBeginDeleteUserWaypointDelegate, new object[] {
                        accessToken,
                        waypointID}, this.onEndDeleteUserWaypointDelegate, this.onDeleteUserWaypointCompletedDelegate, userState);
        }

        /// <summary>
        /// tileGuid is a string here, unlike the Guid-typed licenseGuid in the credentials call, so
        /// the client does not parse or check its format.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetCacheByTileGuid(string accessToken, string tileGuid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCacheByTileGuid(accessToken, tileGuid, callback, asyncState);
        }
        
        /// <summary>
        /// Returns a GetGeocacheDataResponse for the tile, or throws if the call failed.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetGeocacheDataResponse ILive.EndGetCacheByTileGuid(System.IAsyncResult result) {
            return base.Channel.EndGetCacheByTileGuid(result);
        }
        
        /// <summary>
        /// Reads the token and the tile string from indexes 0 and 1. Both are strings, so only the
        /// order matters.
        /// </summary>
        private System.IAsyncResult OnBeginGetCacheByTileGuid(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string tileGuid = ((string)(inValues[1]));
            return ((ILive)(this)).BeginGetCacheByTileGuid(accessToken, tileGuid, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the geocache data as the only element of Results.
        /// </summary>
        private object[] OnEndGetCacheByTileGuid(System.IAsyncResult result) {
            GetGeocacheDataResponse retVal = ((ILive)(this)).EndGetCacheByTileGuid(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetCacheByTileGuidCompleted on the captured context if anyone is listening.
        /// </summary>
        private void OnGetCacheByTileGuidCompleted(object state) {
            if ((this.GetCacheByTileGuidCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetCacheByTileGuidCompleted(this, new GetCacheByTileGuidCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetCacheByTileGuidAsync(string accessToken, string tileGuid) {
            // Null userState overload.
            this.GetCacheByTileGuidAsync(accessToken, tileGuid, null);
        }
        
        /// <remarks/>
        public void GetCacheByTileGuidAsync(string accessToken, string tileGuid, object userState) {
            // Builds the three tile lookup delegates on the first call only.
            if ((this.onBeginGetCacheByTileGuidDelegate == null)) {
                this.onBeginGetCacheByTileGuidDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetCacheByTileGuid);
            }
            if ((this.onEndGetCacheByTileGuidDelegate == null)) {
                this.onEndGetCacheByTileGuidDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetCacheByTileGuid);
            }
            if ((this.onGetCacheByTileGuidCompletedDelegate == null)) {
                this.onGetCacheByTileGuidCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCacheByTileGuidCompleted);
            }
            // The order token, tileGuid is read back by OnBeginGetCacheByTileGuid.
            base.InvokeAsync(this.onBeginGetCacheByTileGuidDelegate, new object[] {
                        accessToken,
                        tileGuid}, this.onEndGetCacheByTileGuidDelegate, this.onGetCacheByTileGuidCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Adds a favorite point to the cache on cacheCode. The reply is a
        /// FavoritePointsSummaryResponse rather than a plain status.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginAddFavoritePointToCache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddFavoritePointToCache(accessToken, cacheCode, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the favorite points summary, or rethrows any failure from the add call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FavoritePointsSummaryResponse ILive.EndAddFavoritePointToCache(System.IAsyncResult result) {
            return base.Channel.EndAddFavoritePointToCache(result);
        }
        
        /// <summary>
        /// Index 0 is the token and index 1 is the cache code, matching
        /// AddFavoritePointToCacheAsync.
        /// </summary>
        private System.IAsyncResult OnBeginAddFavoritePointToCache(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string cacheCode = ((string)(inValues[1]));
            return ((ILive)(this)).BeginAddFavoritePointToCache(accessToken, cacheCode, callback, asyncState);
        }
        
        /// <summary>
        /// The summary response becomes Results[0] for AddFavoritePointToCacheCompletedEventArgs.
        /// </summary>
        private object[] OnEndAddFavoritePointToCache(System.IAsyncResult result) {
            FavoritePointsSummaryResponse retVal = ((ILive)(this)).EndAddFavoritePointToCache(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Delivers the summary, or the error, to AddFavoritePointToCacheCompleted subscribers.
        /// </summary>
        private void OnAddFavoritePointToCacheCompleted(object state) {
            if ((this.AddFavoritePointToCacheCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.AddFavoritePointToCacheCompleted(this, new AddFavoritePointToCacheCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void AddFavoritePointToCacheAsync(string accessToken, string cacheCode) {
            // Forwards with no userState.
            this.AddFavoritePointToCacheAsync(accessToken, cacheCode, null);
        }
        
        /// <remarks/>
        public void AddFavoritePointToCacheAsync(string accessToken, string cacheCode, object userState) {
            // Lazy delegate caching for the add-favorite path, shared by every later call on this
            // client.
            if ((this.onBeginAddFavoritePointToCacheDelegate == null)) {
                this.onBeginAddFavoritePointToCacheDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginAddFavoritePointToCache);
            }
            if ((this.onEndAddFavoritePointToCacheDelegate == null)) {
                this.onEndAddFavoritePointToCacheDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndAddFavoritePointToCache);
            }
            if ((this.onAddFavoritePointToCacheCompletedDelegate == null)) {
                this.onAddFavoritePointToCacheCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddFavoritePointToCacheCompleted);
            }
            // Two-element array, token then cache code.
            base.InvokeAsync(this.onBeginAddFavoritePointToCacheDelegate, new object[] {
                        accessToken,
                        cacheCode}, this.onEndAddFavoritePointToCacheDelegate, this.onAddFavoritePointToCacheCompletedDelegate, userState);
        }
        
        /// <summary>
        /// The reverse of the add operation. It takes the same inputs and forwards them to the
        /// channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginRemoveFavoritePointFromCache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRemoveFavoritePointFromCache(accessToken, cacheCode, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the same summary type as the add path, or throws the call's failure.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FavoritePointsSummaryResponse ILive.EndRemoveFavoritePointFromCache(System.IAsyncResult result) {
            return base.Channel.EndRemoveFavoritePointFromCache(result);
        }
        
        /// <summary>
        /// Same two-slot layout as the add unpacker: token at index 0, cache code at index 1.
        /// </summary>
        private System.IAsyncResult OnBeginRemoveFavoritePointFromCache(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string cacheCode = ((string)(inValues[1]));
            return ((ILive)(this)).BeginRemoveFavoritePointFromCache(accessToken, cacheCode, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the summary as the single element of Results, in the same way as the add path.
        /// </summary>
        private object[] OnEndRemoveFavoritePointFromCache(System.IAsyncResult result) {
            FavoritePointsSummaryResponse retVal = ((ILive)(this)).EndRemoveFavoritePointFromCache(result);
            return new object[] {
                    retVal};
        }
    }
}
