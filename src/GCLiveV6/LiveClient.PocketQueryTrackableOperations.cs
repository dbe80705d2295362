/*
 * Gives the geocache-type, data-type, pocket-query, trackable and attribute-type operations of the
 * ILive service client an event-based asynchronous form. Each operation has three layers. Explicit
 * ILive Begin/End methods forward straight to the WCF channel. Private OnBegin/OnEnd adapters
 * unpack and repack the untyped object arrays that ClientBase.InvokeAsync works with. A public
 * Async method wires the adapters together and starts the call. When the reply arrives,
 * InvokeAsync posts a completion callback to the synchronization context captured at the start,
 * and that callback raises the matching Completed event. Each operation's delegates are created on
 * first use and kept in fields. The order of values in each Async array must match the positions
 * its OnBegin adapter reads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace MyTrax.GCLiveV6 {
    public partial class LiveClient : System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>, MyTrax.GCLiveV6.ILive {
        
        /// <summary>
        /// InvokeAsync posts this method as the SendOrPostCallback after the end step has run, so
        /// it executes on the context that started the call, such as a UI thread. If no handler is
        /// attached, the result or error is dropped silently. Otherwise the raw args are rewrapped
        /// into the operation's typed args, and the caller's userState is kept so handlers can
        /// match responses to requests.
        /// </summary>
        private void OnGetGeocacheTypesCompleted(object state) {
            if ((this.GetGeocacheTypesCompleted != null)) {
                // The cast always succeeds for callbacks posted by InvokeAsync, because that is
                // the type it passes. Calling this method directly with any other state object
                // would throw InvalidCastException.
                System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetGeocacheTypesCompleted(this, new GetGeocacheTypesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null user state. With it, several overlapping GetGeocacheTypes calls
        /// cannot be told apart in the handler except by their results.
        /// </summary>
        public void GetGeocacheTypesAsync(string accessToken) {
            this.GetGeocacheTypesAsync(accessToken, null);
        }
        
        /// <summary>
        /// Starts the call without blocking the caller. Each of the three delegates is built only
        /// while its field is still null, so the first call allocates them and later calls reuse
        /// the same instances. InvokeAsync then calls the begin delegate with the one-element array
        /// holding accessToken. It calls the end delegate when the channel completes, and finally
        /// posts the completion delegate along with userState.
        /// </summary>
        public void GetGeocacheTypesAsync(string accessToken, object userState) {
            if ((this.onBeginGetGeocacheTypesDelegate == null)) {
                this.onBeginGetGeocacheTypesDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.BeginOperationDelegate(this.OnBeginGetGeocacheTypes);
            }
            if ((this.onEndGetGeocacheTypesDelegate == null)) {
                this.onEndGetGeocacheTypesDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.EndOperationDelegate(this.OnEndGetGeocacheTypes);
            }
            if ((this.onGetGeocacheTypesCompletedDelegate == null)) {
                this.onGetGeocacheTypesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGeocacheTypesCompleted);
            }
            base.InvokeAsync(this.onBeginGetGeocacheTypesDelegate, new object[] {
                        accessToken}, this.onEndGetGeocacheTypesDelegate, this.onGetGeocacheTypesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// This is an explicit ILive implementation, and the EditorBrowsable Advanced attribute
        /// hides it from IntelliSense. It hands the request straight to the WCF channel proxy,
        /// which sends the message and invokes callback when the reply arrives. Because the
        /// implementation is explicit, the OnBegin adapters must cast this to ILive to reach it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MyTrax.GCLiveV6.ILive.BeginGetGeocacheDataTypes(string accessToken, bool geocacheTypes, bool logTypes, bool attributeTypes, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetGeocacheDataTypes(accessToken, geocacheTypes, logTypes, attributeTypes, callback, asyncState);
        }
        
        /// <summary>
        /// The result argument must be the IAsyncResult returned by the matching Begin call. Faults
        /// and communication exceptions from the service are rethrown from this call. Under
        /// InvokeAsync they end up in the completion args' Error instead of reaching the caller
        /// directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetGeocacheDataTypesResponse MyTrax.GCLiveV6.ILive.EndGetGeocacheDataTypes(System.IAsyncResult result) {
            return base.Channel.EndGetGeocacheDataTypes(result);
        }
        
        /// <summary>
        /// Reads back, by position, the values that GetGeocacheDataTypesAsync packed: index 0 is
        /// the token and indexes 1 to 3 are the three flags. The bool casts are unboxing
        /// conversions, so a reordered or mistyped array fails here at run time with
        /// InvalidCastException, not at compile time. Example: GetGeocacheDataTypesAsync(token,
        /// true, false, true) packs {token, true, false, true}, so logTypes reads inValues[2] as
        /// false.
        /// </summary>
        private System.IAsyncResult OnBeginGetGeocacheDataTypes(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            bool geocacheTypes = ((bool)(inValues[1]));
            bool logTypes = ((bool)(inValues[2]));
            bool attributeTypes = ((bool)(inValues[3]));
            return ((MyTrax.GCLiveV6.ILive)(this)).BeginGetGeocacheDataTypes(accessToken, geocacheTypes, logTypes, attributeTypes, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the typed response in a one-element array, because InvokeAsync carries results as
        /// object[]. This array becomes the Results of the completion args that the completed
        /// handler receives.
        /// </summary>
        private object[] OnEndGetGeocacheDataTypes(System.IAsyncResult result) {
            MyTrax.GCLiveV6.GetGeocacheDataTypesResponse retVal = ((MyTrax.GCLiveV6.ILive)(this)).EndGetGeocacheDataTypes(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Same shape as the other completion handlers. Nothing is raised without a subscriber.
        /// Otherwise Results, Error, Cancelled and UserState are passed into the typed args for
        /// this operation.
        /// </summary>
        private void OnGetGeocacheDataTypesCompleted(object state) {
            if ((this.GetGeocacheDataTypesCompleted != null)) {
                System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetGeocacheDataTypesCompleted(this, new GetGeocacheDataTypesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null user state that forwards to the five-argument version.
        /// </summary>
        public void GetGeocacheDataTypesAsync(string accessToken, bool geocacheTypes, bool logTypes, bool attributeTypes) {
            this.GetGeocacheDataTypesAsync(accessToken, geocacheTypes, logTypes, attributeTypes, null);
        }
        
        /// <summary>
        /// Caches this operation's begin, end and completion delegates, then starts the call. The
        /// four values go into the array in the order that OnBeginGetGeocacheDataTypes reads them,
        /// so adding or moving a parameter means changing both methods together.
        /// </summary>
        public void GetGeocacheDataTypesAsync(string accessToken, bool geocacheTypes, bool logTypes, bool attributeTypes, object userState) {
            if ((this.onBeginGetGeocacheDataTypesDelegate == null)) {
                this.onBeginGetGeocacheDataTypesDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.BeginOperationDelegate(this.OnBeginGetGeocacheDataTypes);
            }
            if ((this.onEndGetGeocacheDataTypesDelegate == null)) {
                this.onEndGetGeocacheDataTypesDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.EndOperationDelegate(this.OnEndGetGeocacheDataTypes);
            }
            if ((this.onGetGeocacheDataTypesCompletedDelegate == null)) {
                this.onGetGeocacheDataTypesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGeocacheDataTypesCompleted);
            }
            base.InvokeAsync(this.onBeginGetGeocacheDataTypesDelegate, new object[] {
                        accessToken,
                        geocacheTypes,
                        logTypes,
                        attributeTypes}, this.onEndGetGeocacheDataTypesDelegate, this.onGetGeocacheDataTypesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Returns the channel's IAsyncResult at once. The reply is collected later by
        /// EndGetPocketQueryList, which InvokeAsync calls through OnEndGetPocketQueryList.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MyTrax.GCLiveV6.ILive.BeginGetPocketQueryList(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPocketQueryList(accessToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetPocketQueryListResponse MyTrax.GCLiveV6.ILive.EndGetPocketQueryList(System.IAsyncResult result) {
            return base.Channel.EndGetPocketQueryList(result);
        }
        
        /// <summary>
        /// The array from GetPocketQueryListAsync holds only the token, at index 0.
        /// </summary>
        private System.IAsyncResult OnBeginGetPocketQueryList(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((MyTrax.GCLiveV6.ILive)(this)).BeginGetPocketQueryList(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Any exception raised by the End call passes through this adapter unchanged, and
        /// InvokeAsync records it as the completion Error with no result.
        /// </summary>
        private object[] OnEndGetPocketQueryList(System.IAsyncResult result) {
            MyTrax.GCLiveV6.GetPocketQueryListResponse retVal = ((MyTrax.GCLiveV6.ILive)(this)).EndGetPocketQueryList(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetPocketQueryListCompleted only when a handler is attached, on the context
        /// captured by GetPocketQueryListAsync.
        /// </summary>
        private void OnGetPocketQueryListCompleted(object state) {
            if ((this.GetPocketQueryListCompleted != null)) {
                System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetPocketQueryListCompleted(this, new GetPocketQueryListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetPocketQueryListAsync(string accessToken) {
            this.GetPocketQueryListAsync(accessToken, null);
        }
        
        /// <summary>
        /// Same lazy setup as the other Async methods. Each operation keeps its own three delegate
        /// fields, and pointing one operation's field at another's adapter would send its
        /// completion to the wrong event.
        /// </summary>
        public void GetPocketQueryListAsync(string accessToken, object userState) {
            if ((this.onBeginGetPocketQueryListDelegate == null)) {
                this.onBeginGetPocketQueryListDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.BeginOperationDelegate(this.OnBeginGetPocketQueryList);
            }
            if ((this.onEndGetPocketQueryListDelegate == null)) {
                this.onEndGetPocketQueryListDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.EndOperationDelegate(this.OnEndGetPocketQueryList);
            }
            if ((this.onGetPocketQueryListCompletedDelegate == null)) {
                this.onGetPocketQueryListCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPocketQueryListCompleted);
            }
            base.InvokeAsync(this.onBeginGetPocketQueryListDelegate, new object[] {
                        accessToken}, this.onEndGetPocketQueryListDelegate, this.onGetPocketQueryListCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Passes the paging arguments through unchanged. The client does not check or adjust
        /// startItem, maxItems or gcListOnly, so any range limits are enforced only by the service.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MyTrax.GCLiveV6.ILive.BeginGetPocketQueryData(string accessToken, System.Guid pocketQueryGuid, int startItem, int maxItems, bool gcListOnly, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPocketQueryData(accessToken, pocketQueryGuid, startItem, maxItems, gcListOnly, callback, asyncState);
        }
        
        /// <summary>
        /// The response for pocket-query data is typed as GetGeocacheDataResponse, not as a type
        /// named after pocket queries.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetGeocacheDataResponse MyTrax.GCLiveV6.ILive.EndGetPocketQueryData(System.IAsyncResult result) {
            return base.Channel.EndGetPocketQueryData(result);
        }
        
        /// <summary>
        /// Example: GetPocketQueryDataAsync(token, id, 0, 50, false) packs {token, id, 0, 50,
        /// false}. Here index 1 unboxes to the Guid, index 2 to startItem 0, index 3 to maxItems 50
        /// and index 4 to gcListOnly false. Swapping startItem and maxItems in either method would
        /// still run, since both are int, but would silently send each value to the other
        /// parameter.
        /// </summary>
        private System.IAsyncResult OnBeginGetPocketQueryData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            System.Guid pocketQueryGuid = ((System.Guid)(inValues[1]));
            int startItem = ((int)(inValues[2]));
            int maxItems = ((int)(inValues[3]));
            bool gcListOnly = ((bool)(inValues[4]));
            return ((MyTrax.GCLiveV6.ILive)(this)).BeginGetPocketQueryData(accessToken, pocketQueryGuid, startItem, maxItems, gcListOnly, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the single GetGeocacheDataResponse so it reaches GetPocketQueryDataCompleted as
        /// the only element of Results.
        /// </summary>
        private object[] OnEndGetPocketQueryData(System.IAsyncResult result) {
            MyTrax.GCLiveV6.GetGeocacheDataResponse retVal = ((MyTrax.GCLiveV6.ILive)(this)).EndGetPocketQueryData(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Rewraps the raw completion args into GetPocketQueryDataCompletedEventArgs, but only when
        /// a subscriber exists at the moment the callback runs.
        /// </summary>
        private void OnGetPocketQueryDataCompleted(object state) {
            if ((this.GetPocketQueryDataCompleted != null)) {
                System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetPocketQueryDataCompleted(this, new GetPocketQueryDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null user state. Callers paging through results with several overlapping
        /// requests should use the userState overload so each handler call can be matched to its
        /// page.
        /// </summary>
        public void GetPocketQueryDataAsync(string accessToken, System.Guid pocketQueryGuid, int startItem, int maxItems, bool gcListOnly) {
            this.GetPocketQueryDataAsync(accessToken, pocketQueryGuid, startItem, maxItems, gcListOnly, null);
        }
        
        /// <summary>
        /// Packs five values, boxing the Guid, the ints and the bool into the object array. The
        /// order here is the contract that OnBeginGetPocketQueryData reads back.
        /// </summary>
        public void GetPocketQueryDataAsync(string accessToken, System.Guid pocketQueryGuid, int startItem, int maxItems, bool gcListOnly, object userState) {
            if ((this.onBeginGetPocketQueryDataDelegate == null)) {
                this.onBeginGetPocketQueryDataDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.BeginOperationDelegate(this.OnBeginGetPocketQueryData);
            }
            if ((this.onEndGetPocketQueryDataDelegate == null)) {
                this.onEndGetPocketQueryDataDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.EndOperationDelegate(this.OnEndGetPocketQueryData);
            }
            if ((this.onGetPocketQueryDataCompletedDelegate == null)) {
                this.onGetPocketQueryDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPocketQueryDataCompleted);
            }
            base.InvokeAsync(this.onBeginGetPocketQueryDataDelegate, new object[] {
                        accessToken,
                        pocketQueryGuid,
                        startItem,
                        maxItems,
                        gcListOnly}, this.onEndGetPocketQueryDataDelegate, this.onGetPocketQueryDataCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Takes the pocket query's Guid. The client does not treat Guid.Empty specially, so that
        /// value is sent to the service unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MyTrax.GCLiveV6.ILive.BeginGetPocketQueryUrls(string accessToken, System.Guid pocketQueryGuid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPocketQueryUrls(accessToken, pocketQueryGuid, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetPocketQueryUrlsResponse MyTrax.GCLiveV6.ILive.EndGetPocketQueryUrls(System.IAsyncResult result) {
            return base.Channel.EndGetPocketQueryUrls(result);
        }
        
        /// <summary>
        /// Unboxes index 1 as Guid. Any other value at that position, such as the Guid's string
        /// form, throws InvalidCastException before the request is sent.
        /// </summary>
        private System.IAsyncResult OnBeginGetPocketQueryUrls(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            System.Guid pocketQueryGuid = ((System.Guid)(inValues[1]));
            return ((MyTrax.GCLiveV6.ILive)(this)).BeginGetPocketQueryUrls(accessToken, pocketQueryGuid, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the GetPocketQueryUrlsResponse as the only element of the result array.
        /// </summary>
        private object[] OnEndGetPocketQueryUrls(System.IAsyncResult result) {
            MyTrax.GCLiveV6.GetPocketQueryUrlsResponse retVal = ((MyTrax.GCLiveV6.ILive)(this)).EndGetPocketQueryUrls(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetPocketQueryUrlsCompleted only when a handler is attached, passing the caller's
        /// userState back unchanged.
        /// </summary>
        private void OnGetPocketQueryUrlsCompleted(object state) {
            if ((this.GetPocketQueryUrlsCompleted != null)) {
                System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetPocketQueryUrlsCompleted(this, new GetPocketQueryUrlsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetPocketQueryUrlsAsync(string accessToken, System.Guid pocketQueryGuid) {
            this.GetPocketQueryUrlsAsync(accessToken, pocketQueryGuid, null);
        }
        
        /// <summary>
        /// The array holds exactly two values, the token and then the Guid, matching
        /// OnBeginGetPocketQueryUrls.
        /// </summary>
        public void GetPocketQueryUrlsAsync(string accessToken, System.Guid pocketQueryGuid, object userState) {
            if ((this.onBeginGetPocketQueryUrlsDelegate == null)) {
                this.onBeginGetPocketQueryUrlsDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.BeginOperationDelegate(this.OnBeginGetPocketQueryUrls);
            }
            if ((this.onEndGetPocketQueryUrlsDelegate == null)) {
                this.onEndGetPocketQueryUrlsDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.EndOperationDelegate(this.OnEndGetPocketQueryUrls);
            }
            if ((this.onGetPocketQueryUrlsCompletedDelegate == null)) {
                this.onGetPocketQueryUrlsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPocketQueryUrlsCompleted);
            }
            base.InvokeAsync(this.onBeginGetPocketQueryUrlsDelegate, new object[] {
                        accessToken,
                        pocketQueryGuid}, this.onEndGetPocketQueryUrlsDelegate, this.onGetPocketQueryUrlsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Takes the same arguments as BeginGetPocketQueryUrls but returns a
        /// GetPocketQueryZippedFileResponse through the matching End call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MyTrax.GCLiveV6.ILive.BeginGetPocketQueryZippedFile(string accessToken, System.Guid pocketQueryGuid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPocketQueryZippedFile(accessToken, pocketQueryGuid, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetPocketQueryZippedFileResponse MyTrax.GCLiveV6.ILive.EndGetPocketQueryZippedFile(System.IAsyncResult result) {
            return base.Channel.EndGetPocketQueryZippedFile(result);
        }
        
        /// <summary>
        /// Mirrors the Urls adapter: the token is at index 0 and the Guid at index 1.
        /// </summary>
        private System.IAsyncResult OnBeginGetPocketQueryZippedFile(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            System.Guid pocketQueryGuid = ((System.Guid)(inValues[1]));
            return ((MyTrax.GCLiveV6.ILive)(this)).BeginGetPocketQueryZippedFile(accessToken, pocketQueryGuid, callback, asyncState);
        }
        
        private object[] OnEndGetPocketQueryZippedFile(System.IAsyncResult result) {
            MyTrax.GCLiveV6.GetPocketQueryZippedFileResponse retVal = ((MyTrax.GCLiveV6.ILive)(this)).EndGetPocketQueryZippedFile(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// If no handler is attached when the callback runs, the response is discarded and nothing
        /// is raised.
        /// </summary>
        private void OnGetPocketQueryZippedFileCompleted(object state) {
            if ((this.GetPocketQueryZippedFileCompleted != null)) {
                System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetPocketQueryZippedFileCompleted(this, new GetPocketQueryZippedFileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetPocketQueryZippedFileAsync(string accessToken, System.Guid pocketQueryGuid) {
            this.GetPocketQueryZippedFileAsync(accessToken, pocketQueryGuid, null);
        }
        
        /// <summary>
        /// Reuses the cached delegates after the first call. The array order must stay token, then
        /// Guid.
        /// </summary>
        public void GetPocketQueryZippedFileAsync(string accessToken, System.Guid pocketQueryGuid, object userState) {
            if ((this.onBeginGetPocketQueryZippedFileDelegate == null)) {
                this.onBeginGetPocketQueryZippedFileDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.BeginOperationDelegate(this.OnBeginGetPocketQueryZippedFile);
            }
            if ((this.onEndGetPocketQueryZippedFileDelegate == null)) {
                this.onEndGetPocketQueryZippedFileDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.EndOperationDelegate(this.OnEndGetPocketQueryZippedFile);
            }
            if ((this.onGetPocketQueryZippedFileCompletedDelegate == null)) {
                this.onGetPocketQueryZippedFileCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPocketQueryZippedFileCompleted);
            }
            base.InvokeAsync(this.onBeginGetPocketQueryZippedFileDelegate, new object[] {
                        accessToken,
                        pocketQueryGuid}, this.onEndGetPocketQueryZippedFileDelegate, this.onGetPocketQueryZippedFileCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Looks up trackables by trackingNumber. The lookup by tbCode below has the same shape:
        /// both take trackableLogCount and both return GetTrackableResponse, so one result-handling
        /// routine can serve either event.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MyTrax.GCLiveV6.ILive.BeginGetTrackablesByTrackingNumber(string accessToken, string trackingNumber, int trackableLogCount, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetTrackablesByTrackingNumber(accessToken, trackingNumber, trackableLogCount, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetTrackableResponse MyTrax.GCLiveV6.ILive.EndGetTrackablesByTrackingNumber(System.IAsyncResult result) {
            return base.Channel.EndGetTrackablesByTrackingNumber(result);
        }
        
        /// <summary>
        /// Index 2 is unboxed as int. This always matches, because
        /// GetTrackablesByTrackingNumberAsync takes trackableLogCount as int and boxes it as such.
        /// </summary>
        private System.IAsyncResult OnBeginGetTrackablesByTrackingNumber(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string trackingNumber = ((string)(inValues[1]));
            int trackableLogCount = ((int)(inValues[2]));
            return ((MyTrax.GCLiveV6.ILive)(this)).BeginGetTrackablesByTrackingNumber(accessToken, trackingNumber, trackableLogCount, callback, asyncState);
        }
        
        private object[] OnEndGetTrackablesByTrackingNumber(System.IAsyncResult result) {
            MyTrax.GCLiveV6.GetTrackableResponse retVal = ((MyTrax.GCLiveV6.ILive)(this)).EndGetTrackablesByTrackingNumber(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetTrackablesByTrackingNumberCompleted with the GetTrackableResponse when a
        /// handler is attached. Otherwise it does nothing.
        /// </summary>
        private void OnGetTrackablesByTrackingNumberCompleted(object state) {
            if ((this.GetTrackablesByTrackingNumberCompleted != null)) {
                System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetTrackablesByTrackingNumberCompleted(this, new GetTrackablesByTrackingNumberCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetTrackablesByTrackingNumberAsync(string accessToken, string trackingNumber, int trackableLogCount) {
            this.GetTrackablesByTrackingNumberAsync(accessToken, trackingNumber, trackableLogCount, null);
        }
        
        /// <summary>
        /// Packs the token, the tracking number and the log count in that order for
        /// OnBeginGetTrackablesByTrackingNumber.
        /// </summary>
        public void GetTrackablesByTrackingNumberAsync(string accessToken, string trackingNumber, int trackableLogCount, object userState) {
            if ((this.onBeginGetTrackablesByTrackingNumberDelegate == null)) {
                this.onBeginGetTrackablesByTrackingNumberDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.BeginOperationDelegate(this.OnBeginGetTrackablesByTrackingNumber);
            }
            if ((this.onEndGetTrackablesByTrackingNumberDelegate == null)) {
                this.onEndGetTrackablesByTrackingNumberDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.EndOperationDelegate(this.OnEndGetTrackablesByTrackingNumber);
            }
            if ((this.onGetTrackablesByTrackingNumberCompletedDelegate == null)) {
                this.onGetTrackablesByTrackingNumberCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTrackablesByTrackingNumberCompleted);
            }
            base.InvokeAsync(this.onBeginGetTrackablesByTrackingNumberDelegate, new object[] {
                        accessToken,
                        trackingNumber,
                        trackableLogCount}, this.onEndGetTrackablesByTrackingNumberDelegate, this.onGetTrackablesByTrackingNumberCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Same request as the tracking-number lookup, except that the code travels as tbCode.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MyTrax.GCLiveV6.ILive.BeginGetTrackablesByTBCode(string accessToken, string tbCode, int trackableLogCount, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetTrackablesByTBCode(accessToken, tbCode, trackableLogCount, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetTrackableResponse MyTrax.GCLiveV6.ILive.EndGetTrackablesByTBCode(System.IAsyncResult result) {
            return base.Channel.EndGetTrackablesByTBCode(result);
        }
        
        /// <summary>
        /// Same positions as the tracking-number adapter, with tbCode at index 1. Both are strings,
        /// so swapping the token and the code in the array would go unnoticed until the service
        /// rejects or misreads them.
        /// </summary>
        private System.IAsyncResult OnBeginGetTrackablesByTBCode(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string tbCode = ((string)(inValues[1]));
            int trackableLogCount = ((int)(inValues[2]));
            return ((MyTrax.GCLiveV6.ILive)(this)).BeginGetTrackablesByTBCode(accessToken, tbCode, trackableLogCount, callback, asyncState);
        }
        
        private object[] OnEndGetTrackablesByTBCode(System.IAsyncResult result) {
            MyTrax.GCLiveV6.GetTrackableResponse retVal = ((MyTrax.GCLiveV6.ILive)(this)).EndGetTrackablesByTBCode(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Uses its own event, so handlers attached to the tracking-number event are not called for
        /// TB-code lookups.
        /// </summary>
        private void OnGetTrackablesByTBCodeCompleted(object state) {
            if ((this.GetTrackablesByTBCodeCompleted != null)) {
                System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetTrackablesByTBCodeCompleted(this, new GetTrackablesByTBCodeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetTrackablesByTBCodeAsync(string accessToken, string tbCode, int trackableLogCount) {
            this.GetTrackablesByTBCodeAsync(accessToken, tbCode, trackableLogCount, null);
        }
        
        /// <summary>
        /// Builds the same three-element layout as GetTrackablesByTrackingNumberAsync, but with its
        /// own cached delegates.
        /// </summary>
        public void GetTrackablesByTBCodeAsync(string accessToken, string tbCode, int trackableLogCount, object userState) {
            if ((this.onBeginGetTrackablesByTBCodeDelegate == null)) {
                this.onBeginGetTrackablesByTBCodeDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.BeginOperationDelegate(this.OnBeginGetTrackablesByTBCode);
            }
            if ((this.onEndGetTrackablesByTBCodeDelegate == null)) {
                this.onEndGetTrackablesByTBCodeDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.EndOperationDelegate(this.OnEndGetTrackablesByTBCode);
            }
            if ((this.onGetTrackablesByTBCodeCompletedDelegate == null)) {
                this.onGetTrackablesByTBCodeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTrackablesByTBCodeCompleted);
            }
            base.InvokeAsync(this.onBeginGetTrackablesByTBCodeDelegate, new object[] {
                        accessToken,
                        tbCode,
                        trackableLogCount}, this.onEndGetTrackablesByTBCodeDelegate, this.onGetTrackablesByTBCodeCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Paged request. startIndex, maxPerPage and trackableLogCount are all int and are passed
        /// through unchanged, so they are told apart only by position.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MyTrax.GCLiveV6.ILive.BeginGetTrackablesInCache(string accessToken, string cacheCode, int startIndex, int maxPerPage, int trackableLogCount, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetTrackablesInCache(accessToken, cacheCode, startIndex, maxPerPage, trackableLogCount, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetTrackableResponse MyTrax.GCLiveV6.ILive.EndGetTrackablesInCache(System.IAsyncResult result) {
            return base.Channel.EndGetTrackablesInCache(result);
        }
        
        /// <summary>
        /// Example: GetTrackablesInCacheAsync(token, code, 20, 10, 5) packs {token, code, 20, 10,
        /// 5}, so here startIndex is 20, maxPerPage 10 and trackableLogCount 5. A mis-ordered array
        /// still compiles and runs, because all three are int, but each value would go to the wrong
        /// parameter.
        /// </summary>
        private System.IAsyncResult OnBeginGetTrackablesInCache(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string cacheCode = ((string)(inValues[1]));
            int startIndex = ((int)(inValues[2]));
            int maxPerPage = ((int)(inValues[3]));
            int trackableLogCount = ((int)(inValues[4]));
            return ((MyTrax.GCLiveV6.ILive)(this)).BeginGetTrackablesInCache(accessToken, cacheCode, startIndex, maxPerPage, trackableLogCount, callback, asyncState);
        }
        
        /// <summary>
        /// Like the other trackable operations, this returns a GetTrackableResponse as the single
        /// result element.
        /// </summary>
        private object[] OnEndGetTrackablesInCache(System.IAsyncResult result) {
            MyTrax.GCLiveV6.GetTrackableResponse retVal = ((MyTrax.GCLiveV6.ILive)(this)).EndGetTrackablesInCache(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetTrackablesInCacheCompleted with the caller's userState. This lets a handler
        /// tell which requested page a result belongs to.
        /// </summary>
        private void OnGetTrackablesInCacheCompleted(object state) {
            if ((this.GetTrackablesInCacheCompleted != null)) {
                System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetTrackablesInCacheCompleted(this, new GetTrackablesInCacheCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetTrackablesInCacheAsync(string accessToken, string cacheCode, int startIndex, int maxPerPage, int trackableLogCount) {
            this.GetTrackablesInCacheAsync(accessToken, cacheCode, startIndex, maxPerPage, trackableLogCount, null);
        }
        
        /// <summary>
        /// Packs five values in the exact order OnBeginGetTrackablesInCache reads them: token,
        /// cacheCode, startIndex, maxPerPage, trackableLogCount.
        /// </summary>
        public void GetTrackablesInCacheAsync(string accessToken, string cacheCode, int startIndex, int maxPerPage, int trackableLogCount, object userState) {
            if ((this.onBeginGetTrackablesInCacheDelegate == null)) {
                this.onBeginGetTrackablesInCacheDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.BeginOperationDelegate(this.OnBeginGetTrackablesInCache);
            }
            if ((this.onEndGetTrackablesInCacheDelegate == null)) {
                this.onEndGetTrackablesInCacheDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.EndOperationDelegate(this.OnEndGetTrackablesInCache);
            }
            if ((this.onGetTrackablesInCacheCompletedDelegate == null)) {
                this.onGetTrackablesInCacheCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTrackablesInCacheCompleted);
            }
            base.InvokeAsync(this.onBeginGetTrackablesInCacheDelegate, new object[] {
                        accessToken,
                        cacheCode,
                        startIndex,
                        maxPerPage,
                        trackableLogCount}, this.onEndGetTrackablesInCacheDelegate, this.onGetTrackablesInCacheCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Takes only the token and a tbCode, with no paging or log-count arguments, and returns a
        /// GetTrackableTravelResponse.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MyTrax.GCLiveV6.ILive.BeginGetTrackableTravelList(string accessToken, string tbCode, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetTrackableTravelList(accessToken, tbCode, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetTrackableTravelResponse MyTrax.GCLiveV6.ILive.EndGetTrackableTravelList(System.IAsyncResult result) {
            return base.Channel.EndGetTrackableTravelList(result);
        }
        
        /// <summary>
        /// Reads the token from index 0 and tbCode from index 1.
        /// </summary>
        private System.IAsyncResult OnBeginGetTrackableTravelList(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string tbCode = ((string)(inValues[1]));
            return ((MyTrax.GCLiveV6.ILive)(this)).BeginGetTrackableTravelList(accessToken, tbCode, callback, asyncState);
        }
        
        private object[] OnEndGetTrackableTravelList(System.IAsyncResult result) {
            MyTrax.GCLiveV6.GetTrackableTravelResponse retVal = ((MyTrax.GCLiveV6.ILive)(this)).EndGetTrackableTravelList(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetTrackableTravelListCompleted only when a handler is attached.
        /// </summary>
        private void OnGetTrackableTravelListCompleted(object state) {
            if ((this.GetTrackableTravelListCompleted != null)) {
                System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetTrackableTravelListCompleted(this, new GetTrackableTravelListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetTrackableTravelListAsync(string accessToken, string tbCode) {
            this.GetTrackableTravelListAsync(accessToken, tbCode, null);
        }
        
        /// <summary>
        /// Same lazy delegate setup as the other operations, followed by a two-element array:
        /// token, then tbCode.
        /// </summary>
        public void GetTrackableTravelListAsync(string accessToken, string tbCode, object userState) {
            if ((this.onBeginGetTrackableTravelListDelegate == null)) {
                this.onBeginGetTrackableTravelListDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.BeginOperationDelegate(this.OnBeginGetTrackableTravelList);
            }
            if ((this.onEndGetTrackableTravelListDelegate == null)) {
                this.onEndGetTrackableTravelListDelegate = new System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.EndOperationDelegate(this.OnEndGetTrackableTravelList);
            }
            if ((this.onGetTrackableTravelListCompletedDelegate == null)) {
                this.onGetTrackableTravelListCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTrackableTravelListCompleted);
            }
            base.InvokeAsync(this.onBeginGetTrackableTravelListDelegate, new object[] {
                        accessToken,
                        tbCode}, this.onEndGetTrackableTravelListDelegate, this.onGetTrackableTravelListCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Requests attribute types with only the token. Its response type is
        /// GetAttributeTypesDataResponse, which differs from the one that GetGeocacheDataTypes
        /// returns when its attributeTypes flag is set.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult MyTrax.GCLiveV6.ILive.BeginGetAttributeTypesData(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAttributeTypesData(accessToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetAttributeTypesDataResponse MyTrax.GCLiveV6.ILive.EndGetAttributeTypesData(System.IAsyncResult result) {
            return base.Channel.EndGetAttributeTypesData(result);
        }
        
        /// <summary>
        /// Reads only index 0 of the array. Like every OnBegin adapter, it calls through the ILive
        /// cast so that the explicit BeginGetAttributeTypesData implementation above handles the
        /// request.
        /// </summary>
        private System.IAsyncResult OnBeginGetAttributeTypesData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((MyTrax.GCLiveV6.ILive)(this)).BeginGetAttributeTypesData(accessToken, callback, asyncState);
        }
    }
}
