/*
 * Implements, for the ILive service client, the event-based asynchronous wrappers and the nested
 * channel that carries calls to the service. Each public XxxAsync method creates three delegates
 * on first use, caches them, and hands them to ClientBase.InvokeAsync. InvokeAsync calls the
 * OnBegin delegate with the packed request, then the OnEnd delegate to collect the result as a
 * one-element object array, and finally posts the OnCompleted callback, which raises the matching
 * Completed event with typed event args. The OnBegin and OnEnd helpers go through the explicit
 * ILive Begin/End members, which forward to base.Channel. That channel is the LiveClientChannel
 * built by CreateChannel, and it sends each call by operation name through
 * ChannelBase.BeginInvoke/EndInvoke. OpenAsync and CloseAsync run the client's own open and close
 * through the same pipeline.
 */
namespace MyTrax.GCLiveV6 {
    public partial class LiveClient : System.ServiceModel.ClientBase<ILive>, ILive {
        
        /// <summary>
        /// Begin step handed to InvokeAsync. The request is at index 0 because
        /// GetYourUserProfileAsync packs exactly one element. The cast to ILive is needed to reach
        /// the explicit interface implementation, which cannot be called through a LiveClient
        /// reference.
        /// </summary>
        private System.IAsyncResult OnBeginGetYourUserProfile(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetYourUserProfileRequest inValue = ((GetYourUserProfileRequest)(inValues[0]));
            return ((ILive)(this)).BeginGetYourUserProfile(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// End step. The single response is wrapped in an array because InvokeAsync stores whatever
        /// this returns as InvokeAsyncCompletedEventArgs.Results, so Results[0] becomes this
        /// GetUserProfileResponse. If the End call throws, subscribers receive the exception
        /// through Error instead of a result.
        /// </summary>
        private object[] OnEndGetYourUserProfile(System.IAsyncResult result) {
            MyTrax.GCLiveV6.GetUserProfileResponse retVal = ((ILive)(this)).EndGetYourUserProfile(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs as the SendOrPostCallback that InvokeAsync posts to the synchronization context
        /// captured when the call started, such as a UI thread if one was current. When nothing is
        /// subscribed, the outcome is dropped, including any error.
        /// </summary>
        private void OnGetYourUserProfileCompleted(object state) {
            if ((this.GetYourUserProfileCompleted != null)) {
                // state is the InvokeAsyncCompletedEventArgs that ClientBase builds for this
                // operation, which is why the cast holds.
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                // Results, Error, Cancelled and UserState are passed into the operation-specific
                // args, so handlers get a typed result instead of a raw object array.
                this.GetYourUserProfileCompleted(this, new GetYourUserProfileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload that passes a null userState. Completions of overlapping calls then
        /// cannot be told apart by UserState.
        /// </summary>
        public void GetYourUserProfileAsync(GetYourUserProfileRequest request) {
            this.GetYourUserProfileAsync(request, null);
        }
        
        /// <summary>
        /// Returns as soon as the call is started. The outcome arrives only through
        /// GetYourUserProfileCompleted, so a handler must be attached before the call or the result
        /// is lost.
        /// </summary>
        public void GetYourUserProfileAsync(GetYourUserProfileRequest request, object userState) {
            // Each of the three delegates is created once and reused by every later call on this
            // client instead of being allocated per call.
            if ((this.onBeginGetYourUserProfileDelegate == null)) {
                this.onBeginGetYourUserProfileDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetYourUserProfile);
            }
            if ((this.onEndGetYourUserProfileDelegate == null)) {
                this.onEndGetYourUserProfileDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetYourUserProfile);
            }
            if ((this.onGetYourUserProfileCompletedDelegate == null)) {
                this.onGetYourUserProfileCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetYourUserProfileCompleted);
            }
            // The request travels as the only element of inValues, matching the inValues[0] read
            // in OnBeginGetYourUserProfile. userState comes back unchanged in the completed args.
            base.InvokeAsync(this.onBeginGetYourUserProfileDelegate, new object[] {
                        request}, this.onEndGetYourUserProfileDelegate, this.onGetYourUserProfileCompletedDelegate, userState);
        }

        /// <summary>
        /// Explicit ILive member marked Advanced, so editors keep it out of ordinary completion
        /// lists. It adds nothing to the request and forwards it to the channel object supplied by
        /// CreateChannel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginUploadImageToGeocacheLog(MyTrax.GCLiveV6.UploadImageToGeocacheLogRequest request, System.AsyncCallback callback, object asyncState) {
            // base.Channel is the LiveClientChannel returned by CreateChannel, so the call leaves
            // through ChannelBase dispatch.
            return base.Channel.BeginUploadImageToGeocacheLog(request, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult that the matching BeginUploadImageToGeocacheLog returned.
        /// The UploadImageResponse it yields is what OnEndUploadImageToGeocacheLog wraps.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.UploadImageResponse ILive.EndUploadImageToGeocacheLog(System.IAsyncResult result) {
            return base.Channel.EndUploadImageToGeocacheLog(result);
        }
        
        /// <summary>
        /// Index 0 holds the UploadImageToGeocacheLogRequest placed there by
        /// UploadImageToGeocacheLogAsync. Any other element type would fail this cast.
        /// </summary>
        private System.IAsyncResult OnBeginUploadImageToGeocacheLog(object[] inValues, System.AsyncCallback callback, object asyncState) {
            UploadImageToGeocacheLogRequest inValue = ((UploadImageToGeocacheLogRequest)(inValues[0]));
            return ((ILive)(this)).BeginUploadImageToGeocacheLog(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Puts the UploadImageResponse at Results[0] for the completion step, which turns it into
        /// UploadImageToGeocacheLogCompletedEventArgs.
        /// </summary>
        private object[] OnEndUploadImageToGeocacheLog(System.IAsyncResult result) {
            UploadImageResponse retVal = ((ILive)(this)).EndUploadImageToGeocacheLog(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Without a subscriber to UploadImageToGeocacheLogCompleted, the upload's response and any
        /// fault go unobserved.
        /// </summary>
        private void OnUploadImageToGeocacheLogCompleted(object state) {
            if ((this.UploadImageToGeocacheLogCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.UploadImageToGeocacheLogCompleted(this, new UploadImageToGeocacheLogCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Same as the two-argument overload with userState null.
        /// </summary>
        public void UploadImageToGeocacheLogAsync(UploadImageToGeocacheLogRequest request) {
            this.UploadImageToGeocacheLogAsync(request, null);
        }
        
        /// <summary>
        /// Uses the same lazy delegate setup as the other operations. Each operation keeps its own
        /// three delegate fields, because reusing another operation's completion delegate would
        /// raise the wrong event.
        /// </summary>
        public void UploadImageToGeocacheLogAsync(UploadImageToGeocacheLogRequest request, object userState) {
            if ((this.onBeginUploadImageToGeocacheLogDelegate == null)) {
                this.onBeginUploadImageToGeocacheLogDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginUploadImageToGeocacheLog);
            }
            if ((this.onEndUploadImageToGeocacheLogDelegate == null)) {
                this.onEndUploadImageToGeocacheLogDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndUploadImageToGeocacheLog);
            }
            if ((this.onUploadImageToGeocacheLogCompletedDelegate == null)) {
                this.onUploadImageToGeocacheLogCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUploadImageToGeocacheLogCompleted);
            }
            // Example: UploadImageToGeocacheLogAsync(req, 7) gives inValues = { req }, and the
            // completed args later carry UserState 7 alongside the response.
            base.InvokeAsync(this.onBeginUploadImageToGeocacheLogDelegate, new object[] {
                        request}, this.onEndUploadImageToGeocacheLogDelegate, this.onUploadImageToGeocacheLogCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Passes the trackable log request to the channel unchanged. Callbacks and asyncState pass
        /// through to ChannelBase as given.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginCreateTrackableLog(MyTrax.GCLiveV6.CreateTrackableLogRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCreateTrackableLog(request, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the call started by BeginCreateTrackableLog and returns the
        /// CreateTrackableLogResponse from the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.CreateTrackableLogResponse ILive.EndCreateTrackableLog(System.IAsyncResult result) {
            return base.Channel.EndCreateTrackableLog(result);
        }
        
        /// <summary>
        /// Unpacks the CreateTrackableLogRequest that CreateTrackableLogAsync placed at index 0.
        /// </summary>
        private System.IAsyncResult OnBeginCreateTrackableLog(object[] inValues, System.AsyncCallback callback, object asyncState) {
            CreateTrackableLogRequest inValue = ((CreateTrackableLogRequest)(inValues[0]));
            return ((ILive)(this)).BeginCreateTrackableLog(inValue, callback, asyncState);
        }
        
        private object[] OnEndCreateTrackableLog(System.IAsyncResult result) {
            // The response becomes Results[0] for OnCreateTrackableLogCompleted.
            CreateTrackableLogResponse retVal = ((ILive)(this)).EndCreateTrackableLog(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raised on the captured context. Handlers of CreateTrackableLogCompleted should check
        /// Error and Cancelled before reading the result, because a failed call carries no
        /// response.
        /// </summary>
        private void OnCreateTrackableLogCompleted(object state) {
            if ((this.CreateTrackableLogCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.CreateTrackableLogCompleted(this, new CreateTrackableLogCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CreateTrackableLogAsync(CreateTrackableLogRequest request) {
            this.CreateTrackableLogAsync(request, null);
        }
        
        /// <summary>
        /// A caller that starts several CreateTrackableLogAsync calls can pass a distinct userState
        /// to each, so every CreateTrackableLogCompleted event can be matched to its request.
        /// </summary>
        public void CreateTrackableLogAsync(CreateTrackableLogRequest request, object userState) {
            if ((this.onBeginCreateTrackableLogDelegate == null)) {
                this.onBeginCreateTrackableLogDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginCreateTrackableLog);
            }
            if ((this.onEndCreateTrackableLogDelegate == null)) {
                this.onEndCreateTrackableLogDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndCreateTrackableLog);
            }
            if ((this.onCreateTrackableLogCompletedDelegate == null)) {
                this.onCreateTrackableLogCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreateTrackableLogCompleted);
            }
            // The begin, end and completion delegates must belong to the same operation, because
            // InvokeAsync links them only by this call.
            base.InvokeAsync(this.onBeginCreateTrackableLogDelegate, new object[] {
                        request}, this.onEndCreateTrackableLogDelegate, this.onCreateTrackableLogCompletedDelegate, userState);
        }
        
        /// <summary>
        /// The request object already carries all its parameters, so it is forwarded as one
        /// argument.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetBookmarkListByGuid(MyTrax.GCLiveV6.GetBookmarkListByGuidRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetBookmarkListByGuid(request, callback, asyncState);
        }
        
        /// <summary>
        /// The result type GetBookmarkListResponse is named differently from the operation.
        /// OnEndGetBookmarkListByGuid and the completed args work with this type.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetBookmarkListResponse ILive.EndGetBookmarkListByGuid(System.IAsyncResult result) {
            return base.Channel.EndGetBookmarkListByGuid(result);
        }
        
        /// <summary>
        /// Index 0 holds the GetBookmarkListByGuidRequest packed by GetBookmarkListByGuidAsync.
        /// </summary>
        private System.IAsyncResult OnBeginGetBookmarkListByGuid(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetBookmarkListByGuidRequest inValue = ((GetBookmarkListByGuidRequest)(inValues[0]));
            return ((ILive)(this)).BeginGetBookmarkListByGuid(inValue, callback, asyncState);
        }
        
        private object[] OnEndGetBookmarkListByGuid(System.IAsyncResult result) {
            // Wrapped as the single Results element that GetBookmarkListByGuidCompletedEventArgs
            // receives.
            MyTrax.GCLiveV6.GetBookmarkListResponse retVal = ((ILive)(this)).EndGetBookmarkListByGuid(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetBookmarkListByGuidCompleted only when a handler is attached. Otherwise the
        /// fetched list is discarded.
        /// </summary>
        private void OnGetBookmarkListByGuidCompleted(object state) {
            if ((this.GetBookmarkListByGuidCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetBookmarkListByGuidCompleted(this, new GetBookmarkListByGuidCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetBookmarkListByGuidAsync(GetBookmarkListByGuidRequest request) {
            this.GetBookmarkListByGuidAsync(request, null);
        }
        
        /// <summary>
        /// Follows the same three-delegate pattern. The cached fields are per client instance, so
        /// two LiveClient objects never share them.
        /// </summary>
        public void GetBookmarkListByGuidAsync(GetBookmarkListByGuidRequest request, object userState) {
            if ((this.onBeginGetBookmarkListByGuidDelegate == null)) {
                this.onBeginGetBookmarkListByGuidDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetBookmarkListByGuid);
            }
            if ((this.onEndGetBookmarkListByGuidDelegate == null)) {
                this.onEndGetBookmarkListByGuidDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetBookmarkListByGuid);
            }
            if ((this.onGetBookmarkListByGuidCompletedDelegate == null)) {
                this.onGetBookmarkListByGuidCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetBookmarkListByGuidCompleted);
            }
            // The array always has one element here, which keeps OnBeginGetBookmarkListByGuid's
            // inValues[0] read in range.
            base.InvokeAsync(this.onBeginGetBookmarkListByGuidDelegate, new object[] {
                        request}, this.onEndGetBookmarkListByGuidDelegate, this.onGetBookmarkListByGuidCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the add-to-list request unchanged to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginAddGeocachesToBookmarkList(MyTrax.GCLiveV6.AddGeocachesToBookmarkListRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddGeocachesToBookmarkList(request, callback, asyncState);
        }
        
        /// <summary>
        /// This operation answers with a StatusResponse, the type OnEndAddGeocachesToBookmarkList
        /// expects back.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.StatusResponse ILive.EndAddGeocachesToBookmarkList(System.IAsyncResult result) {
            return base.Channel.EndAddGeocachesToBookmarkList(result);
        }
        
        /// <summary>
        /// Casts index 0 to AddGeocachesToBookmarkListRequest, the element packed by
        /// AddGeocachesToBookmarkListAsync.
        /// </summary>
        private System.IAsyncResult OnBeginAddGeocachesToBookmarkList(object[] inValues, System.AsyncCallback callback, object asyncState) {
            AddGeocachesToBookmarkListRequest inValue = ((AddGeocachesToBookmarkListRequest)(inValues[0]));
            return ((ILive)(this)).BeginAddGeocachesToBookmarkList(inValue, callback, asyncState);
        }
        
        private object[] OnEndAddGeocachesToBookmarkList(System.IAsyncResult result) {
            // The StatusResponse becomes Results[0] for the completed event.
            StatusResponse retVal = ((ILive)(this)).EndAddGeocachesToBookmarkList(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Handlers see the StatusResponse through AddGeocachesToBookmarkListCompletedEventArgs, or
        /// an Error if the call failed.
        /// </summary>
        private void OnAddGeocachesToBookmarkListCompleted(object state) {
            if ((this.AddGeocachesToBookmarkListCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.AddGeocachesToBookmarkListCompleted(this, new AddGeocachesToBookmarkListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AddGeocachesToBookmarkListAsync(AddGeocachesToBookmarkListRequest request) {
            this.AddGeocachesToBookmarkListAsync(request, null);
        }
        
        /// <summary>
        /// Lazily builds and caches the begin, end and completed delegates for this operation, then
        /// starts the call.
        /// </summary>
        public void AddGeocachesToBookmarkListAsync(AddGeocachesToBookmarkListRequest request, object userState) {
            if ((this.onBeginAddGeocachesToBookmarkListDelegate == null)) {
                this.onBeginAddGeocachesToBookmarkListDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginAddGeocachesToBookmarkList);
            }
            if ((this.onEndAddGeocachesToBookmarkListDelegate == null)) {
                this.onEndAddGeocachesToBookmarkListDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndAddGeocachesToBookmarkList);
            }
            if ((this.onAddGeocachesToBookmarkListCompletedDelegate == null)) {
                this.onAddGeocachesToBookmarkListCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddGeocachesToBookmarkListCompleted);
            }
            // Passes the request and userState to InvokeAsync. userState is not inspected here.
            base.InvokeAsync(this.onBeginAddGeocachesToBookmarkListDelegate, new object[] {
                        request}, this.onEndAddGeocachesToBookmarkListDelegate, this.onAddGeocachesToBookmarkListCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the status request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetGeocacheStatus(MyTrax.GCLiveV6.GetGeocacheStatusRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetGeocacheStatus(request, callback, asyncState);
        }
        
        /// <summary>
        /// Yields the GetGeocacheStatusResponse that OnEndGetGeocacheStatus wraps.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MyTrax.GCLiveV6.GetGeocacheStatusResponse ILive.EndGetGeocacheStatus(System.IAsyncResult result) {
            return base.Channel.EndGetGeocacheStatus(result);
        }
        
        /// <summary>
        /// Index 0 holds the GetGeocacheStatusRequest packed by GetGeocacheStatusAsync.
        /// </summary>
        private System.IAsyncResult OnBeginGetGeocacheStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetGeocacheStatusRequest inValue = ((GetGeocacheStatusRequest)(inValues[0]));
            return ((ILive)(this)).BeginGetGeocacheStatus(inValue, callback, asyncState);
        }
        
        private object[] OnEndGetGeocacheStatus(System.IAsyncResult result) {
            // The response is placed at Results[0] for GetGeocacheStatusCompletedEventArgs.
            GetGeocacheStatusResponse retVal = ((ILive)(this)).EndGetGeocacheStatus(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Delivered on the context captured at GetGeocacheStatusAsync, so handlers there can
        /// update that context's objects directly.
        /// </summary>
        private void OnGetGeocacheStatusCompleted(object state) {
            if ((this.GetGeocacheStatusCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetGeocacheStatusCompleted(this, new GetGeocacheStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetGeocacheStatusAsync(GetGeocacheStatusRequest request) {
            this.GetGeocacheStatusAsync(request, null);
        }
        
        /// <summary>
        /// Same pattern as the other operations: cache the delegates on first use, then start the
        /// call through InvokeAsync.
        /// </summary>
        public void GetGeocacheStatusAsync(GetGeocacheStatusRequest request, object userState) {
            if ((this.onBeginGetGeocacheStatusDelegate == null)) {
                this.onBeginGetGeocacheStatusDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetGeocacheStatus);
            }
            if ((this.onEndGetGeocacheStatusDelegate == null)) {
                this.onEndGetGeocacheStatusDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetGeocacheStatus);
            }
            if ((this.onGetGeocacheStatusCompletedDelegate == null)) {
                this.onGetGeocacheStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGeocacheStatusCompleted);
            }
            // One-element inValues, read back by OnBeginGetGeocacheStatus.
            base.InvokeAsync(this.onBeginGetGeocacheStatusDelegate, new object[] {
                        request}, this.onEndGetGeocacheStatusDelegate, this.onGetGeocacheStatusCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Begin step for opening. It ignores inValues, which OpenAsync passes as null, and starts
        /// this client's own ICommunicationObject open.
        /// </summary>
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        /// <summary>
        /// Opening produces no value, so null is returned and OpenCompleted handlers get no
        /// Results.
        /// </summary>
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        /// <summary>
        /// Uses plain AsyncCompletedEventArgs because there is no result to carry, only Error,
        /// Cancelled and UserState.
        /// </summary>
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        /// <summary>
        /// Opens the client through the same InvokeAsync pipeline as the service operations, so
        /// completion is reported on the captured context like any other call.
        /// </summary>
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            // inValues is null because OnBeginOpen takes no arguments.
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Begin step for closing, run through the ICommunicationObject interface of this client.
        /// </summary>
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        /// <summary>
        /// Closing returns no value, so no Results are produced.
        /// </summary>
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        /// <summary>
        /// Raises CloseCompleted with only Error, Cancelled and UserState.
        /// </summary>
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        /// <summary>
        /// A closed communication object cannot be opened again, so calls after CloseCompleted need
        /// a new LiveClient.
        /// </summary>
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            // inValues is null because OnBeginClose needs no arguments.
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Supplies the channel that base.Channel gives the explicit ILive members. If no endpoint
        /// address is set, it falls back to one built from App.GCLiveSettings.ConnectionString. An
        /// address that is already set is kept.
        /// </summary>
        protected override ILive CreateChannel() {
            // The ?? writes an existing address back to itself, so only a null address is
            // replaced. A null or malformed ConnectionString makes the EndpointAddress constructor
            // throw, and then no channel is created.
            this.Endpoint.Address = this.Endpoint.Address ?? new System.ServiceModel.EndpointAddress(App.GCLiveSettings.ConnectionString);
            // This client is passed to ChannelBase, which sends calls through the client's
            // endpoint and binding.
            return new LiveClientChannel(this);
        }        
        
        private partial class LiveClientChannel : System.ServiceModel.ClientBase<ILive>.ChannelBase<ILive>, ILive {
            
            /// <summary>
            /// Adds no state of its own. All dispatch goes through ChannelBase using the client
            /// passed here.
            /// </summary>
            public LiveClientChannel(System.ServiceModel.ClientBase<ILive> client) : 
                    base(client) {
            }
            
            /// <summary>
            /// Each Begin method packs its parameters into an object array in the contract's
            /// parameter order and calls ChannelBase.BeginInvoke with the operation name. The
            /// string selects which ILive operation's message is sent, so it must match the
            /// contract exactly.
            /// </summary>
            public System.IAsyncResult BeginGetMembershipTypes(string accessToken, System.AsyncCallback callback, object asyncState) {
                // The array length equals the operation's parameter count, not counting callback
                // and asyncState. Here that is one, for accessToken.
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetMembershipTypes", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// EndInvoke gets an empty array because this operation has no out or ref parameters to
            /// fill. Its return value is cast to GetMembershipTypesResponse, and the name must
            /// match the one used in BeginGetMembershipTypes.
            /// </summary>
            public GetMembershipTypesResponse EndGetMembershipTypes(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetMembershipTypesResponse _result = ((GetMembershipTypesResponse)(base.EndInvoke("GetMembershipTypes", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// One argument, accessToken at index 0, sent as the GetAPILimits operation.
            /// </summary>
            public System.IAsyncResult BeginGetAPILimits(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetAPILimits", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The cast to GetAPILimitsResponse throws InvalidCastException if EndInvoke returns a
            /// different type.
            /// </summary>
            public GetAPILimitsResponse EndGetAPILimits(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetAPILimitsResponse _result = ((GetAPILimitsResponse)(base.EndInvoke("GetAPILimits", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// The same single-token shape as GetMembershipTypes, sent under the GetSiteStats name.
            /// </summary>
            public System.IAsyncResult BeginGetSiteStats(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetSiteStats", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// No out parameters, so the args array is empty.
            /// </summary>
            public GetSiteStatsResponse EndGetSiteStats(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetSiteStatsResponse _result = ((GetSiteStatsResponse)(base.EndInvoke("GetSiteStats", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Packs accessToken as the only argument of GetServerDetails.
            /// </summary>
            public System.IAsyncResult BeginGetServerDetails(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetServerDetails", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Returns the typed GetServerDetailsResponse.
            /// </summary>
            public GetServerDetailsResponse EndGetServerDetails(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetServerDetailsResponse _result = ((GetServerDetailsResponse)(base.EndInvoke("GetServerDetails", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// The operation name GetStatusMessages is plural, but the response type used in the
            /// End method is GetStatusMessageResponse.
            /// </summary>
            public System.IAsyncResult BeginGetStatusMessages(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetStatusMessages", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The cast targets GetStatusMessageResponse, the singular type name.
            /// </summary>
            public GetStatusMessageResponse EndGetStatusMessages(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetStatusMessageResponse _result = ((GetStatusMessageResponse)(base.EndInvoke("GetStatusMessages", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Two arguments, with accessToken at index 0 and cacheCode at index 1. Swapping the
            /// indices would send each value in the other's message part.
            /// </summary>
            public System.IAsyncResult BeginGetImagesForGeocache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = cacheCode;
                System.IAsyncResult _result = base.BeginInvoke("GetImagesForGeocache", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Completes GetImagesForGeocache and casts its result to GetImagesForGeocacheResponse.
            /// </summary>
            public GetImagesForGeocacheResponse EndGetImagesForGeocache(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetImagesForGeocacheResponse _result = ((GetImagesForGeocacheResponse)(base.EndInvoke("GetImagesForGeocache", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// The single accessToken argument is sent under the GetWptLogTypes name.
            /// </summary>
            public System.IAsyncResult BeginGetWptLogTypes(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetWptLogTypes", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Returns GetWptLogTypesResponse.
            /// </summary>
            public GetWptLogTypesResponse EndGetWptLogTypes(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetWptLogTypesResponse _result = ((GetWptLogTypesResponse)(base.EndInvoke("GetWptLogTypes", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// One accessToken argument for GetGeocacheTypes.
            /// </summary>
            public System.IAsyncResult BeginGetGeocacheTypes(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetGeocacheTypes", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Returns GetGeocacheTypesResponse.
            /// </summary>
            public GetGeocacheTypesResponse EndGetGeocacheTypes(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetGeocacheTypesResponse _result = ((GetGeocacheTypesResponse)(base.EndInvoke("GetGeocacheTypes", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Four arguments: accessToken, then the flags geocacheTypes, logTypes and
            /// attributeTypes at indices 1 to 3. Each bool is boxed into the array. For example,
            /// (token, true, false, true) produces { token, true, false, true }.
            /// </summary>
            public System.IAsyncResult BeginGetGeocacheDataTypes(string accessToken, bool geocacheTypes, bool logTypes, bool attributeTypes, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[4];
                _args[0] = accessToken;
                _args[1] = geocacheTypes;
                _args[2] = logTypes;
                _args[3] = attributeTypes;
                System.IAsyncResult _result = base.BeginInvoke("GetGeocacheDataTypes", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// A single GetGeocacheDataTypesResponse comes back for whatever combination of flags
            /// was sent.
            /// </summary>
            public GetGeocacheDataTypesResponse EndGetGeocacheDataTypes(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetGeocacheDataTypesResponse _result = ((GetGeocacheDataTypesResponse)(base.EndInvoke("GetGeocacheDataTypes", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// One accessToken argument for GetPocketQueryList.
            /// </summary>
            public System.IAsyncResult BeginGetPocketQueryList(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetPocketQueryList", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Returns GetPocketQueryListResponse.
            /// </summary>
            public GetPocketQueryListResponse EndGetPocketQueryList(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetPocketQueryListResponse _result = ((GetPocketQueryListResponse)(base.EndInvoke("GetPocketQueryList", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Five arguments, in order accessToken, pocketQueryGuid, startItem, maxItems and
            /// gcListOnly at indices 0 to 4. The Guid, ints and bool are boxed. For example,
            /// startItem 0 with maxItems 50 puts 0 at index 2 and 50 at index 3.
            /// </summary>
            public System.IAsyncResult BeginGetPocketQueryData(string accessToken, System.Guid pocketQueryGuid, int startItem, int maxItems, bool gcListOnly, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[5];
                _args[0] = accessToken;
                _args[1] = pocketQueryGuid;
                _args[2] = startItem;
                _args[3] = maxItems;
                _args[4] = gcListOnly;
                System.IAsyncResult _result = base.BeginInvoke("GetPocketQueryData", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The response type GetGeocacheDataResponse is named differently from the
            /// GetPocketQueryData operation, and the cast must use this type.
            /// </summary>
            public GetGeocacheDataResponse EndGetPocketQueryData(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetGeocacheDataResponse _result = ((GetGeocacheDataResponse)(base.EndInvoke("GetPocketQueryData", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Two arguments: accessToken, then pocketQueryGuid boxed at index 1.
            /// </summary>
            public System.IAsyncResult BeginGetPocketQueryUrls(string accessToken, System.Guid pocketQueryGuid, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = pocketQueryGuid;
                System.IAsyncResult _result = base.BeginInvoke("GetPocketQueryUrls", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Returns GetPocketQueryUrlsResponse.
            /// </summary>
            public GetPocketQueryUrlsResponse EndGetPocketQueryUrls(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetPocketQueryUrlsResponse _result = ((GetPocketQueryUrlsResponse)(base.EndInvoke("GetPocketQueryUrls", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Same argument layout as GetPocketQueryUrls, but sent under the
            /// GetPocketQueryZippedFile name.
            /// </summary>
            public System.IAsyncResult BeginGetPocketQueryZippedFile(string accessToken, System.Guid pocketQueryGuid, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = pocketQueryGuid;
                System.IAsyncResult _result = base.BeginInvoke("GetPocketQueryZippedFile", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Returns GetPocketQueryZippedFileResponse.
            /// </summary>
            public GetPocketQueryZippedFileResponse EndGetPocketQueryZippedFile(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetPocketQueryZippedFileResponse _result = ((GetPocketQueryZippedFileResponse)(base.EndInvoke("GetPocketQueryZippedFile", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Three arguments: accessToken, trackingNumber, and trackableLogCount boxed at index
            /// 2.
            /// </summary>
            public System.IAsyncResult BeginGetTrackablesByTrackingNumber(string accessToken, string trackingNumber, int trackableLogCount, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = accessToken;
                _args[1] = trackingNumber;
                _args[2] = trackableLogCount;
                System.IAsyncResult _result = base.BeginInvoke("GetTrackablesByTrackingNumber", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// GetTrackableResponse is also the result type of GetTrackablesByTBCode and
            /// GetTrackablesInCache, so one handler type can process all three.
            /// </summary>
            public GetTrackableResponse EndGetTrackablesByTrackingNumber(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetTrackableResponse _result = ((GetTrackableResponse)(base.EndInvoke("GetTrackablesByTrackingNumber", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Same layout as the tracking-number lookup, but with tbCode at index 1 and the
            /// GetTrackablesByTBCode operation name.
            /// </summary>
            public System.IAsyncResult BeginGetTrackablesByTBCode(string accessToken, string tbCode, int trackableLogCount, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = accessToken;
                _args[1] = tbCode;
                _args[2] = trackableLogCount;
                System.IAsyncResult _result = base.BeginInvoke("GetTrackablesByTBCode", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The cast uses the shared GetTrackableResponse type.
            /// </summary>
            public GetTrackableResponse EndGetTrackablesByTBCode(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetTrackableResponse _result = ((GetTrackableResponse)(base.EndInvoke("GetTrackablesByTBCode", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Five arguments: accessToken, cacheCode, startIndex, maxPerPage and trackableLogCount
            /// at indices 0 to 4. For example, startIndex 20 with maxPerPage 10 places 20 at index
            /// 2 and 10 at index 3.
            /// </summary>
            public System.IAsyncResult BeginGetTrackablesInCache(string accessToken, string cacheCode, int startIndex, int maxPerPage, int trackableLogCount, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[5];
                _args[0] = accessToken;
                _args[1] = cacheCode;
                _args[2] = startIndex;
                _args[3] = maxPerPage;
                _args[4] = trackableLogCount;
                System.IAsyncResult _result = base.BeginInvoke("GetTrackablesInCache", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Ends GetTrackablesInCache, using the same operation name as the Begin call.
            /// </summary>
            public GetTrackableResponse EndGetTrackablesInCache(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetTrackableResponse _result = ((GetTrackableResponse)(base.EndInvoke("GetTrackablesInCache", _args, result)));
                return _result;
            }
        }
    }
}
