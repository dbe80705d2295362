/*
 * Exposes a set of ILive service operations (favorite points, bookmark lists, tile search and
 * registration, cache counts, trackables) through the event-based asynchronous pattern on top of
 * WCF's ClientBase. For each operation, an explicit ILive Begin/End pair forwards straight to the
 * channel proxy. A private OnBegin method unpacks the positional argument array and calls that
 * Begin through the interface, and a private OnEnd method wraps the typed response in a
 * one-element array. The public XxxAsync method builds three delegates once, caches them in
 * per-operation fields and hands them to ClientBase.InvokeAsync, which runs Begin, then End, then
 * posts the OnXxxCompleted callback. That callback converts the base completion args into the
 * operation's own event-args type and raises the matching Completed event only when a handler is
 * attached.
 */
namespace MyTrax.GCLiveV6 {
    using System;
    
    
    public partial class LiveClient : System.ServiceModel.ClientBase<ILive>, ILive {
        /// <summary>
        /// Runs as the SendOrPostCallback that InvokeAsync posts once the remove call finishes, so
        /// handlers run on the synchronization context captured when the call started. With no
        /// subscriber, the outcome is dropped silently, including any error.
        /// </summary>
        private void OnRemoveFavoritePointFromCacheCompleted(object state) {
            if ((this.RemoveFavoritePointFromCacheCompleted != null)) {
                // The cast holds because InvokeAsync passes its own InvokeAsyncCompletedEventArgs
                // as the callback state; Results is the object array the end delegate built.
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                // Error, Cancelled and UserState pass through unchanged, so a handler can check
                // for failure before reading the result and can match this completion to the
                // userState it supplied.
                this.RemoveFavoritePointFromCacheCompleted(this, new RemoveFavoritePointFromCacheCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload with a null user state; callers that run several remove calls at
        /// once and must tell the completions apart should use the three-argument form.
        /// </summary>
        public void RemoveFavoritePointFromCacheAsync(string accessToken, string cacheCode) {
            this.RemoveFavoritePointFromCacheAsync(accessToken, cacheCode, null);
        }

        /// <summary>
        /// Starts the remove call and returns at once without blocking; the outcome arrives only
        /// through the RemoveFavoritePointFromCacheCompleted event.
        /// </summary>
        public void RemoveFavoritePointFromCacheAsync(string accessToken, string cacheCode, object userState) {
            // Each of the three delegates is created on first use and kept in a field, so later
            // calls on the same client reuse it instead of allocating a new one each time.
            if ((this.onBeginRemoveFavoritePointFromCacheDelegate == null)) {
                this.onBeginRemoveFavoritePointFromCacheDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginRemoveFavoritePointFromCache);
            }
            if ((this.onEndRemoveFavoritePointFromCacheDelegate == null)) {
                this.onEndRemoveFavoritePointFromCacheDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndRemoveFavoritePointFromCache);
            }
            if ((this.onRemoveFavoritePointFromCacheCompletedDelegate == null)) {
                this.onRemoveFavoritePointFromCacheCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRemoveFavoritePointFromCacheCompleted);
            }
            // The argument order, accessToken at index 0 and cacheCode at index 1, is the order
            // the begin delegate reads back by position, so both sides must change together if a
            // parameter is added or reordered.
            base.InvokeAsync(this.onBeginRemoveFavoritePointFromCacheDelegate, new object[] {
                        accessToken,
                        cacheCode}, this.onEndRemoveFavoritePointFromCacheDelegate, this.onRemoveFavoritePointFromCacheCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit ILive implementation hidden from default IntelliSense by EditorBrowsable
        /// Advanced. It forwards to the channel proxy unchanged, passing callback and asyncState
        /// through, so ClientBase's own callback resumes the operation when the channel completes.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetUsersFavoritePoints(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUsersFavoritePoints(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult returned by the matching Begin call. Any fault from the
        /// call surfaces as an exception here, and InvokeAsync catches it and reports it through
        /// the event's Error property.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserFavoritePointsResponse ILive.EndGetUsersFavoritePoints(System.IAsyncResult result) {
            return base.Channel.EndGetUsersFavoritePoints(result);
        }
        
        /// <summary>
        /// Adapts the generic BeginOperationDelegate shape to the typed Begin call: inValues[0]
        /// holds the access token that GetUsersFavoritePointsAsync placed there. The cast to ILive
        /// is required because Begin is implemented explicitly and cannot be reached through this
        /// otherwise.
        /// </summary>
        private System.IAsyncResult OnBeginGetUsersFavoritePoints(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetUsersFavoritePoints(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// EndOperationDelegate must return object[], so the single response is wrapped in a
        /// one-element array; that array becomes Results on the completion args.
        /// </summary>
        private object[] OnEndGetUsersFavoritePoints(System.IAsyncResult result) {
            GetUserFavoritePointsResponse retVal = ((ILive)(this)).EndGetUsersFavoritePoints(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Converts the base completion args into GetUsersFavoritePointsCompletedEventArgs and
        /// raises the event; with no handler attached, the completion is ignored.
        /// </summary>
        private void OnGetUsersFavoritePointsCompleted(object state) {
            if ((this.GetUsersFavoritePointsCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUsersFavoritePointsCompleted(this, new GetUsersFavoritePointsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Shorthand that forwards to the user-state overload with null.
        /// </summary>
        public void GetUsersFavoritePointsAsync(string accessToken) {
            this.GetUsersFavoritePointsAsync(accessToken, null);
        }
        
        /// <summary>
        /// Builds the begin, end and completion delegates on first use, then starts the call; the
        /// response comes back only through GetUsersFavoritePointsCompleted.
        /// </summary>
        public void GetUsersFavoritePointsAsync(string accessToken, object userState) {
            if ((this.onBeginGetUsersFavoritePointsDelegate == null)) {
                this.onBeginGetUsersFavoritePointsDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetUsersFavoritePoints);
            }
            if ((this.onEndGetUsersFavoritePointsDelegate == null)) {
                this.onEndGetUsersFavoritePointsDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetUsersFavoritePoints);
            }
            if ((this.onGetUsersFavoritePointsCompletedDelegate == null)) {
                this.onGetUsersFavoritePointsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUsersFavoritePointsCompleted);
            }
            // Only the token is sent, so the begin delegate reads index 0 alone.
            base.InvokeAsync(this.onBeginGetUsersFavoritePointsDelegate, new object[] {
                        accessToken}, this.onEndGetUsersFavoritePointsDelegate, this.onGetUsersFavoritePointsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Takes both the token and a cache code and forwards them with the callback and asyncState
        /// unchanged to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetUsersWhoFavoritedCache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUsersWhoFavoritedCache(accessToken, cacheCode, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the typed response from the channel, or throws the call's fault, for the
        /// IAsyncResult that the begin call produced.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUsersWhoFavoritedCacheResponse ILive.EndGetUsersWhoFavoritedCache(System.IAsyncResult result) {
            return base.Channel.EndGetUsersWhoFavoritedCache(result);
        }
        
        /// <summary>
        /// Reads the inputs by position, token at 0 and cacheCode at 1, matching the array built in
        /// GetUsersWhoFavoritedCacheAsync. Because both are strings, swapping the order on either
        /// side would still compile and would send the token as the cache code.
        /// </summary>
        private System.IAsyncResult OnBeginGetUsersWhoFavoritedCache(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string cacheCode = ((string)(inValues[1]));
            return ((ILive)(this)).BeginGetUsersWhoFavoritedCache(accessToken, cacheCode, callback, asyncState);
        }
        
        /// <summary>
        /// Places the response at index 0 of Results, which is where the completed event args
        /// receive it.
        /// </summary>
        private object[] OnEndGetUsersWhoFavoritedCache(System.IAsyncResult result) {
            GetUsersWhoFavoritedCacheResponse retVal = ((ILive)(this)).EndGetUsersWhoFavoritedCache(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetUsersWhoFavoritedCacheCompleted with the results array from
        /// OnEndGetUsersWhoFavoritedCache; nothing is raised without a subscriber.
        /// </summary>
        private void OnGetUsersWhoFavoritedCacheCompleted(object state) {
            if ((this.GetUsersWhoFavoritedCacheCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUsersWhoFavoritedCacheCompleted(this, new GetUsersWhoFavoritedCacheCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null user state, so a handler cannot tell overlapping calls from this overload
        /// apart by UserState.
        /// </summary>
        public void GetUsersWhoFavoritedCacheAsync(string accessToken, string cacheCode) {
            this.GetUsersWhoFavoritedCacheAsync(accessToken, cacheCode, null);
        }
        
        /// <summary>
        /// Starts the lookup without blocking; a subscriber to GetUsersWhoFavoritedCacheCompleted
        /// must be attached before completion or the result is lost.
        /// </summary>
        public void GetUsersWhoFavoritedCacheAsync(string accessToken, string cacheCode, object userState) {
            if ((this.onBeginGetUsersWhoFavoritedCacheDelegate == null)) {
                this.onBeginGetUsersWhoFavoritedCacheDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetUsersWhoFavoritedCache);
            }
            if ((this.onEndGetUsersWhoFavoritedCacheDelegate == null)) {
                this.onEndGetUsersWhoFavoritedCacheDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetUsersWhoFavoritedCache);
            }
            if ((this.onGetUsersWhoFavoritedCacheCompletedDelegate == null)) {
                this.onGetUsersWhoFavoritedCacheCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUsersWhoFavoritedCacheCompleted);
            }
            // Array order here must match the indices read in OnBeginGetUsersWhoFavoritedCache:
            // token first, cache code second.
            base.InvokeAsync(this.onBeginGetUsersWhoFavoritedCacheDelegate, new object[] {
                        accessToken,
                        cacheCode}, this.onEndGetUsersWhoFavoritedCacheDelegate, this.onGetUsersWhoFavoritedCacheCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit ILive Begin for the favorited cache IDs; it adds nothing beyond forwarding to
        /// the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetCacheIdsFavoritedByUser(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCacheIdsFavoritedByUser(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the cache-ID request; must be paired with the IAsyncResult from the Begin call
        /// above.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCacheIdsFavoritedByUserResponse ILive.EndGetCacheIdsFavoritedByUser(System.IAsyncResult result) {
            return base.Channel.EndGetCacheIdsFavoritedByUser(result);
        }
        
        /// <summary>
        /// Unpacks the single access token from position 0 and starts the typed call through the
        /// ILive cast.
        /// </summary>
        private System.IAsyncResult OnBeginGetCacheIdsFavoritedByUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetCacheIdsFavoritedByUser(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the cache-ID response so InvokeAsync can carry it as Results to the completion
        /// callback.
        /// </summary>
        private object[] OnEndGetCacheIdsFavoritedByUser(System.IAsyncResult result) {
            GetCacheIdsFavoritedByUserResponse retVal = ((ILive)(this)).EndGetCacheIdsFavoritedByUser(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Turns the base args into GetCacheIdsFavoritedByUserCompletedEventArgs, keeping Error,
        /// Cancelled and UserState as they came.
        /// </summary>
        private void OnGetCacheIdsFavoritedByUserCompleted(object state) {
            if ((this.GetCacheIdsFavoritedByUserCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetCacheIdsFavoritedByUserCompleted(this, new GetCacheIdsFavoritedByUserCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void GetCacheIdsFavoritedByUserAsync(string accessToken) {
            this.GetCacheIdsFavoritedByUserAsync(accessToken, null);
        }
        
        /// <summary>
        /// Lazily caches the three delegates for this operation in their own fields, separate from
        /// those of the other operations, then starts the call.
        /// </summary>
        public void GetCacheIdsFavoritedByUserAsync(string accessToken, object userState) {
            if ((this.onBeginGetCacheIdsFavoritedByUserDelegate == null)) {
                this.onBeginGetCacheIdsFavoritedByUserDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetCacheIdsFavoritedByUser);
            }
            if ((this.onEndGetCacheIdsFavoritedByUserDelegate == null)) {
                this.onEndGetCacheIdsFavoritedByUserDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetCacheIdsFavoritedByUser);
            }
            if ((this.onGetCacheIdsFavoritedByUserCompletedDelegate == null)) {
                this.onGetCacheIdsFavoritedByUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCacheIdsFavoritedByUserCompleted);
            }
            // The one-element array carries just the token, read back at index 0 by the begin
            // delegate.
            base.InvokeAsync(this.onBeginGetCacheIdsFavoritedByUserDelegate, new object[] {
                        accessToken}, this.onEndGetCacheIdsFavoritedByUserDelegate, this.onGetCacheIdsFavoritedByUserCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the request for full favorited caches to the channel; the callback and state
        /// belong to ClientBase's own bookkeeping.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetCachesFavoritedByUser(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCachesFavoritedByUser(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Returns GetCachesFavoritedByUserResponse from the channel, or throws the call's fault,
        /// which InvokeAsync then reports as Error.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCachesFavoritedByUserResponse ILive.EndGetCachesFavoritedByUser(System.IAsyncResult result) {
            return base.Channel.EndGetCachesFavoritedByUser(result);
        }
        
        /// <summary>
        /// Token at index 0, as placed by GetCachesFavoritedByUserAsync.
        /// </summary>
        private System.IAsyncResult OnBeginGetCachesFavoritedByUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetCachesFavoritedByUser(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// One-element wrapping required by EndOperationDelegate's object[] return type.
        /// </summary>
        private object[] OnEndGetCachesFavoritedByUser(System.IAsyncResult result) {
            GetCachesFavoritedByUserResponse retVal = ((ILive)(this)).EndGetCachesFavoritedByUser(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetCachesFavoritedByUserCompleted on the posted context only when a handler
        /// exists.
        /// </summary>
        private void OnGetCachesFavoritedByUserCompleted(object state) {
            if ((this.GetCachesFavoritedByUserCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetCachesFavoritedByUserCompleted(this, new GetCachesFavoritedByUserCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null user state overload.
        /// </summary>
        public void GetCachesFavoritedByUserAsync(string accessToken) {
            this.GetCachesFavoritedByUserAsync(accessToken, null);
        }
        
        /// <summary>
        /// Same lazy delegate caching as the other operations, then a single InvokeAsync call that
        /// does not block.
        /// </summary>
        public void GetCachesFavoritedByUserAsync(string accessToken, object userState) {
            if ((this.onBeginGetCachesFavoritedByUserDelegate == null)) {
                this.onBeginGetCachesFavoritedByUserDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetCachesFavoritedByUser);
            }
            if ((this.onEndGetCachesFavoritedByUserDelegate == null)) {
                this.onEndGetCachesFavoritedByUserDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetCachesFavoritedByUser);
            }
            if ((this.onGetCachesFavoritedByUserCompletedDelegate == null)) {
                this.onGetCachesFavoritedByUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCachesFavoritedByUserCompleted);
            }
            base.InvokeAsync(this.onBeginGetCachesFavoritedByUserDelegate, new object[] {
                        accessToken}, this.onEndGetCachesFavoritedByUserDelegate, this.onGetCachesFavoritedByUserCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Begin for the caller's own bookmark lists; only the token identifies the user.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetBookmarkListsForUser(string accessToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetBookmarkListsForUser(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Returns GetBookmarkListsResponse, the same response type that GetBookmarkListsByUserID
        /// uses.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetBookmarkListsResponse ILive.EndGetBookmarkListsForUser(System.IAsyncResult result) {
            return base.Channel.EndGetBookmarkListsForUser(result);
        }
        
        /// <summary>
        /// Reads the token from index 0 and starts the typed call through the explicit interface.
        /// </summary>
        private System.IAsyncResult OnBeginGetBookmarkListsForUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return ((ILive)(this)).BeginGetBookmarkListsForUser(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the bookmark-list response for delivery as Results.
        /// </summary>
        private object[] OnEndGetBookmarkListsForUser(System.IAsyncResult result) {
            GetBookmarkListsResponse retVal = ((ILive)(this)).EndGetBookmarkListsForUser(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Has its own event and args type, so handlers for this operation never fire for
        /// GetBookmarkListsByUserID even though both return the same response type.
        /// </summary>
        private void OnGetBookmarkListsForUserCompleted(object state) {
            if ((this.GetBookmarkListsForUserCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetBookmarkListsForUserCompleted(this, new GetBookmarkListsForUserCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null user state overload.
        /// </summary>
        public void GetBookmarkListsForUserAsync(string accessToken) {
            this.GetBookmarkListsForUserAsync(accessToken, null);
        }
        
        /// <summary>
        /// Caches delegates on first use and starts the bookmark-list fetch; the result comes only
        /// through GetBookmarkListsForUserCompleted.
        /// </summary>
        public void GetBookmarkListsForUserAsync(string accessToken, object userState) {
            if ((this.onBeginGetBookmarkListsForUserDelegate == null)) {
                this.onBeginGetBookmarkListsForUserDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetBookmarkListsForUser);
            }
            if ((this.onEndGetBookmarkListsForUserDelegate == null)) {
                this.onEndGetBookmarkListsForUserDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetBookmarkListsForUser);
            }
            if ((this.onGetBookmarkListsForUserCompletedDelegate == null)) {
                this.onGetBookmarkListsForUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetBookmarkListsForUserCompleted);
            }
            base.InvokeAsync(this.onBeginGetBookmarkListsForUserDelegate, new object[] {
                        accessToken}, this.onEndGetBookmarkListsForUserDelegate, this.onGetBookmarkListsForUserCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Begin for another user's bookmark lists, selected by a numeric userID alongside the
        /// caller's token.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetBookmarkListsByUserID(string accessToken, long userID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetBookmarkListsByUserID(accessToken, userID, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the by-ID fetch; must receive the IAsyncResult from
        /// BeginGetBookmarkListsByUserID, not the one from the ForUser variant.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetBookmarkListsResponse ILive.EndGetBookmarkListsByUserID(System.IAsyncResult result) {
            return base.Channel.EndGetBookmarkListsByUserID(result);
        }
        
        /// <summary>
        /// Unpacks the token at index 0 and the user ID at index 1, matching
        /// GetBookmarkListsByUserIDAsync.
        /// </summary>
        private System.IAsyncResult OnBeginGetBookmarkListsByUserID(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            // Unboxing with (long) succeeds only because the Async method boxes a long parameter;
            // a boxed int such as 42 would throw InvalidCastException here, so the parameter type
            // must stay long.
            long userID = ((long)(inValues[1]));
            return ((ILive)(this)).BeginGetBookmarkListsByUserID(accessToken, userID, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the by-ID response at index 0 of Results.
        /// </summary>
        private object[] OnEndGetBookmarkListsByUserID(System.IAsyncResult result) {
            GetBookmarkListsResponse retVal = ((ILive)(this)).EndGetBookmarkListsByUserID(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Converts and raises GetBookmarkListsByUserIDCompleted, skipping it when no handler is
        /// attached.
        /// </summary>
        private void OnGetBookmarkListsByUserIDCompleted(object state) {
            if ((this.GetBookmarkListsByUserIDCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetBookmarkListsByUserIDCompleted(this, new GetBookmarkListsByUserIDCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards with null as the user state.
        /// </summary>
        public void GetBookmarkListsByUserIDAsync(string accessToken, long userID) {
            this.GetBookmarkListsByUserIDAsync(accessToken, userID, null);
        }
        
        /// <summary>
        /// Builds and caches the begin, end and completion delegates, then starts the call without
        /// blocking.
        /// </summary>
        public void GetBookmarkListsByUserIDAsync(string accessToken, long userID, object userState) {
            if ((this.onBeginGetBookmarkListsByUserIDDelegate == null)) {
                this.onBeginGetBookmarkListsByUserIDDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetBookmarkListsByUserID);
            }
            if ((this.onEndGetBookmarkListsByUserIDDelegate == null)) {
                this.onEndGetBookmarkListsByUserIDDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetBookmarkListsByUserID);
            }
            if ((this.onGetBookmarkListsByUserIDCompletedDelegate == null)) {
                this.onGetBookmarkListsByUserIDCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetBookmarkListsByUserIDCompleted);
            }
            // userID is boxed into the object array here and unboxed as long in
            // OnBeginGetBookmarkListsByUserID.
            base.InvokeAsync(this.onBeginGetBookmarkListsByUserIDDelegate, new object[] {
                        accessToken,
                        userID}, this.onEndGetBookmarkListsByUserIDDelegate, this.onGetBookmarkListsByUserIDCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Sends a whole request object rather than separate arguments; the same reference the
        /// caller passed is forwarded to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginWindowsPhoneTileSearch(WindowsPhoneTileSearchRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginWindowsPhoneTileSearch(request, callback, asyncState);
        }
        
        /// <summary>
        /// Returns GetGeocacheDataResponse for the tile search, or throws the call's fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetGeocacheDataResponse ILive.EndWindowsPhoneTileSearch(System.IAsyncResult result) {
            return base.Channel.EndWindowsPhoneTileSearch(result);
        }
        
        /// <summary>
        /// The request object sits alone at index 0; its contents are not checked or altered here.
        /// </summary>
        private System.IAsyncResult OnBeginWindowsPhoneTileSearch(object[] inValues, System.AsyncCallback callback, object asyncState) {
            WindowsPhoneTileSearchRequest request = ((WindowsPhoneTileSearchRequest)(inValues[0]));
            return ((ILive)(this)).BeginWindowsPhoneTileSearch(request, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the geocache data response for the completion callback.
        /// </summary>
        private object[] OnEndWindowsPhoneTileSearch(System.IAsyncResult result) {
            GetGeocacheDataResponse retVal = ((ILive)(this)).EndWindowsPhoneTileSearch(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises WindowsPhoneTileSearchCompleted on the posted context when a handler is attached.
        /// </summary>
        private void OnWindowsPhoneTileSearchCompleted(object state) {
            if ((this.WindowsPhoneTileSearchCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.WindowsPhoneTileSearchCompleted(this, new WindowsPhoneTileSearchCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void WindowsPhoneTileSearchAsync(WindowsPhoneTileSearchRequest request) {
            this.WindowsPhoneTileSearchAsync(request, null);
        }
        
        /// <summary>
        /// Caches the three delegates on first use and starts the tile search; results arrive via
        /// WindowsPhoneTileSearchCompleted.
        /// </summary>
        public void WindowsPhoneTileSearchAsync(WindowsPhoneTileSearchRequest request, object userState) {
            if ((this.onBeginWindowsPhoneTileSearchDelegate == null)) {
                this.onBeginWindowsPhoneTileSearchDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginWindowsPhoneTileSearch);
            }
            if ((this.onEndWindowsPhoneTileSearchDelegate == null)) {
                this.onEndWindowsPhoneTileSearchDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndWindowsPhoneTileSearch);
            }
            if ((this.onWindowsPhoneTileSearchCompletedDelegate == null)) {
                this.onWindowsPhoneTileSearchCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnWindowsPhoneTileSearchCompleted);
            }
            // The request becomes the only input value, read back at index 0.
            base.InvokeAsync(this.onBeginWindowsPhoneTileSearchDelegate, new object[] {
                        request}, this.onEndWindowsPhoneTileSearchDelegate, this.onWindowsPhoneTileSearchCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Begin for registering a device tile, forwarding the request object to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginRegisterWP7DeviceTile(RegisterWP7DeviceTileRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegisterWP7DeviceTile(request, callback, asyncState);
        }
        
        /// <summary>
        /// The result is a StatusResponse rather than data, returned from the channel or thrown as
        /// the call's fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StatusResponse ILive.EndRegisterWP7DeviceTile(System.IAsyncResult result) {
            return base.Channel.EndRegisterWP7DeviceTile(result);
        }
        
        /// <summary>
        /// Takes the registration request from index 0 and starts the typed call.
        /// </summary>
        private System.IAsyncResult OnBeginRegisterWP7DeviceTile(object[] inValues, System.AsyncCallback callback, object asyncState) {
            RegisterWP7DeviceTileRequest request = ((RegisterWP7DeviceTileRequest)(inValues[0]));
            return ((ILive)(this)).BeginRegisterWP7DeviceTile(request, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the status response as the single entry of Results.
        /// </summary>
        private object[] OnEndRegisterWP7DeviceTile(System.IAsyncResult result) {
            StatusResponse retVal = ((ILive)(this)).EndRegisterWP7DeviceTile(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises RegisterWP7DeviceTileCompleted only when subscribed; otherwise the status,
        /// including any failure, is discarded.
        /// </summary>
        private void OnRegisterWP7DeviceTileCompleted(object state) {
            if ((this.RegisterWP7DeviceTileCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.RegisterWP7DeviceTileCompleted(this, new RegisterWP7DeviceTileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null user state overload.
        /// </summary>
        public void RegisterWP7DeviceTileAsync(RegisterWP7DeviceTileRequest request) {
            this.RegisterWP7DeviceTileAsync(request, null);
        }
        
        /// <summary>
        /// Lazy delegate setup, then a non-blocking start of the registration call.
        /// </summary>
        public void RegisterWP7DeviceTileAsync(RegisterWP7DeviceTileRequest request, object userState) {
            if ((this.onBeginRegisterWP7DeviceTileDelegate == null)) {
                this.onBeginRegisterWP7DeviceTileDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginRegisterWP7DeviceTile);
            }
            if ((this.onEndRegisterWP7DeviceTileDelegate == null)) {
                this.onEndRegisterWP7DeviceTileDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndRegisterWP7DeviceTile);
            }
            if ((this.onRegisterWP7DeviceTileCompletedDelegate == null)) {
                this.onRegisterWP7DeviceTileCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterWP7DeviceTileCompleted);
            }
            // Single-element input array holding the registration request.
            base.InvokeAsync(this.onBeginRegisterWP7DeviceTileDelegate, new object[] {
                        request}, this.onEndRegisterWP7DeviceTileDelegate, this.onRegisterWP7DeviceTileCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Begin for the cache counts query; the request type and the response type
        /// GetUserCacheCountsResponse differ in their Users/User naming.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetUsersCacheCounts(GetUsersCacheCountsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUsersCacheCounts(request, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the counts query from the matching IAsyncResult.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserCacheCountsResponse ILive.EndGetUsersCacheCounts(System.IAsyncResult result) {
            return base.Channel.EndGetUsersCacheCounts(result);
        }
        
        /// <summary>
        /// Reads the counts request from index 0 and starts the call through ILive.
        /// </summary>
        private System.IAsyncResult OnBeginGetUsersCacheCounts(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetUsersCacheCountsRequest request = ((GetUsersCacheCountsRequest)(inValues[0]));
            return ((ILive)(this)).BeginGetUsersCacheCounts(request, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the counts response for InvokeAsync to carry to the completion callback.
        /// </summary>
        private object[] OnEndGetUsersCacheCounts(System.IAsyncResult result) {
            GetUserCacheCountsResponse retVal = ((ILive)(this)).EndGetUsersCacheCounts(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetUsersCacheCountsCompleted with Results, Error, Cancelled and UserState passed
        /// through.
        /// </summary>
        private void OnGetUsersCacheCountsCompleted(object state) {
            if ((this.GetUsersCacheCountsCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUsersCacheCountsCompleted(this, new GetUsersCacheCountsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void GetUsersCacheCountsAsync(GetUsersCacheCountsRequest request) {
            this.GetUsersCacheCountsAsync(request, null);
        }
        
        /// <summary>
        /// Caches the delegates on first use and starts the counts query; the outcome arrives only
        /// through GetUsersCacheCountsCompleted.
        /// </summary>
        public void GetUsersCacheCountsAsync(GetUsersCacheCountsRequest request, object userState) {
            if ((this.onBeginGetUsersCacheCountsDelegate == null)) {
                this.onBeginGetUsersCacheCountsDelegate = new System.ServiceModel.ClientBase<ILive>.BeginOperationDelegate(this.OnBeginGetUsersCacheCounts);
            }
            if ((this.onEndGetUsersCacheCountsDelegate == null)) {
                this.onEndGetUsersCacheCountsDelegate = new System.ServiceModel.ClientBase<ILive>.EndOperationDelegate(this.OnEndGetUsersCacheCounts);
            }
            if ((this.onGetUsersCacheCountsCompletedDelegate == null)) {
                this.onGetUsersCacheCountsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUsersCacheCountsCompleted);
            }
            // The request is the single positional input, read at index 0.
            base.InvokeAsync(this.onBeginGetUsersCacheCountsDelegate, new object[] {
                        request}, this.onEndGetUsersCacheCountsDelegate, this.onGetUsersCacheCountsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Begin for a user's trackables, taking a GetTrackablesByUserRequest and forwarding it to
        /// the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ILive.BeginGetUsersTrackables(GetTrackablesByUserRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUsersTrackables(request, callback, asyncState);
        }
        
        /// <summary>
        /// Returns GetTrackableResponse from the channel for the matching Begin result, or throws
        /// the call's fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTrackableResponse ILive.EndGetUsersTrackables(System.IAsyncResult result) {
            return base.Channel.EndGetUsersTrackables(result);
        }
        
        /// <summary>
        /// Unpacks the trackables request from index 0 and starts the typed call.
        /// </summary>
        private System.IAsyncResult OnBeginGetUsersTrackables(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetTrackablesByUserRequest request = ((GetTrackablesByUserRequest)(inValues[0]));
            return ((ILive)(this)).BeginGetUsersTrackables(request, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the trackables response so the completion args see it as Results.
        /// </summary>
        private object[] OnEndGetUsersTrackables(System.IAsyncResult result) {
            GetTrackableResponse retVal = ((ILive)(this)).EndGetUsersTrackables(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Converts to GetUsersTrackablesCompletedEventArgs and raises the event when a handler is
        /// attached.
        /// </summary>
        private void OnGetUsersTrackablesCompleted(object state) {
            if ((this.GetUsersTrackablesCompleted != null)) {
                System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILive>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUsersTrackablesCompleted(this, new GetUsersTrackablesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards to the overload that takes a user state, passing null for it.
        /// </summary>
        public void GetUsersTrackablesAsync(GetTrackablesByUserRequest request) {
            this.GetUsersTrackablesAsync(request, null);
        }
    }
}
