/*
 * Implements each asynchronous operation pair of the ILive service contract on the private channel
 * class nested in LiveClient. Each Begin method packs its arguments into an object array in the
 * contract's parameter order and hands that array, the operation name, the callback and the state
 * object to the channel base's BeginInvoke. The matching End method passes the same operation name
 * and the IAsyncResult from Begin to EndInvoke, then casts the returned object to that operation's
 * response type. Callers start an operation with Begin and finish it with the End of the same
 * operation, passing in the result that Begin returned.
 */
namespace MyTrax.GCLiveV6 {
    
    
    public partial class LiveClient : System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>, MyTrax.GCLiveV6.ILive {
        private partial class LiveClientChannel : System.ServiceModel.ClientBase<MyTrax.GCLiveV6.ILive>.ChannelBase<MyTrax.GCLiveV6.ILive>, MyTrax.GCLiveV6.ILive {

            /// <summary>
            /// accessToken and tbCode go into slots 0 and 1. The base matches the array to the
            /// operation's inputs by position, so reordering these assignments would send each
            /// value as the other parameter.
            /// </summary>
            public System.IAsyncResult BeginGetTrackableTravelList(string accessToken, string tbCode, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = tbCode;
                // The operation name must match the string that EndGetTrackableTravelList passes
                // to EndInvoke, because both calls look up the same operation by that name. The
                // callback and asyncState pass through unchanged.
                System.IAsyncResult _result = base.BeginInvoke("GetTrackableTravelList", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Finishes the call started by BeginGetTrackableTravelList, and result must be the
            /// object that Begin returned. The array is empty because the operation has no out or
            /// ref values to copy back.
            /// </summary>
            public MyTrax.GCLiveV6.GetTrackableTravelResponse EndGetTrackableTravelList(System.IAsyncResult result) {
                object[] _args = new object[0];
                // EndInvoke returns the reply typed as object. The cast throws
                // InvalidCastException if the reply is some other type, and a null reply comes
                // through as null. Errors from the call itself surface here rather than in Begin.
                MyTrax.GCLiveV6.GetTrackableTravelResponse _result = ((MyTrax.GCLiveV6.GetTrackableTravelResponse)(base.EndInvoke("GetTrackableTravelList", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Only the access token is sent, so the array has a single slot.
            /// </summary>
            public System.IAsyncResult BeginGetAttributeTypesData(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetAttributeTypesData", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Pass only the IAsyncResult from BeginGetAttributeTypesData. A result from another
            /// operation's Begin does not belong to this operation name.
            /// </summary>
            public MyTrax.GCLiveV6.GetAttributeTypesDataResponse EndGetAttributeTypesData(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetAttributeTypesDataResponse _result = ((MyTrax.GCLiveV6.GetAttributeTypesDataResponse)(base.EndInvoke("GetAttributeTypesData", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends four inputs in order: consumerKey, licenseGuid, username, password. Unlike
            /// most operations here it takes no accessToken. licenseGuid is a struct, so storing it
            /// in the object array boxes a copy of its value.
            /// </summary>
            public System.IAsyncResult BeginGetUserCredentials(string consumerKey, System.Guid licenseGuid, string username, string password, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[4];
                _args[0] = consumerKey;
                _args[1] = licenseGuid;
                _args[2] = username;
                _args[3] = password;
                System.IAsyncResult _result = base.BeginInvoke("GetUserCredentials", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// GetUserCredentialsResponse is returned by no other operation in this class.
            /// </summary>
            public MyTrax.GCLiveV6.GetUserCredentialsResponse EndGetUserCredentials(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetUserCredentialsResponse _result = ((MyTrax.GCLiveV6.GetUserCredentialsResponse)(base.EndInvoke("GetUserCredentials", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// A delete goes out the same way as a read: accessToken in slot 0 and cacheCode in
            /// slot 1.
            /// </summary>
            public System.IAsyncResult BeginDeleteCacheNote(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = cacheCode;
                System.IAsyncResult _result = base.BeginInvoke("DeleteCacheNote", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// StatusResponse is the reply type shared by DeleteCacheNote, DeleteUserWaypoint,
            /// RegisterWP7DeviceTile, UpdateCacheNote and AddGeocachesToBookmarkList. Code reading
            /// it must know which operation produced it.
            /// </summary>
            public MyTrax.GCLiveV6.StatusResponse EndDeleteCacheNote(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.StatusResponse _result = ((MyTrax.GCLiveV6.StatusResponse)(base.EndInvoke("DeleteCacheNote", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Paged query in which startIndex and maxPerPage are boxed ints placed after the token
            /// and the code. For example, startIndex 20 with maxPerPage 10 sends 20 and 10
            /// unchanged, because no range check is done here.
            /// </summary>
            public System.IAsyncResult BeginGetGeocacheLogsByCacheCode(string accessToken, string cacheCode, int startIndex, int maxPerPage, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[4];
                _args[0] = accessToken;
                _args[1] = cacheCode;
                _args[2] = startIndex;
                _args[3] = maxPerPage;
                System.IAsyncResult _result = base.BeginInvoke("GetGeocacheLogsByCacheCode", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// GetGeocacheLogResponse is also the reply type of GetUsersGeocacheLogs, so the same
            /// handling code can serve both.
            /// </summary>
            public MyTrax.GCLiveV6.GetGeocacheLogResponse EndGetGeocacheLogsByCacheCode(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetGeocacheLogResponse _result = ((MyTrax.GCLiveV6.GetGeocacheLogResponse)(base.EndInvoke("GetGeocacheLogsByCacheCode", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Uses the same four-slot layout as BeginGetGeocacheLogsByCacheCode, with tbCode in
            /// slot 1. Zero or negative paging values are forwarded as given.
            /// </summary>
            public System.IAsyncResult BeginGetTrackableLogsByTBCode(string accessToken, string tbCode, int startIndex, int maxPerPage, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[4];
                _args[0] = accessToken;
                _args[1] = tbCode;
                _args[2] = startIndex;
                _args[3] = maxPerPage;
                System.IAsyncResult _result = base.BeginInvoke("GetTrackableLogsByTBCode", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Casts to GetTrackableLogsResponse, which only this operation returns.
            /// </summary>
            public MyTrax.GCLiveV6.GetTrackableLogsResponse EndGetTrackableLogsByTBCode(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetTrackableLogsResponse _result = ((MyTrax.GCLiveV6.GetTrackableLogsResponse)(base.EndInvoke("GetTrackableLogsByTBCode", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Three slots: the token, then the two paging ints. Unlike the other paged operations
            /// it sends no code argument.
            /// </summary>
            public System.IAsyncResult BeginGetUsersCacheNotes(string accessToken, int startIndex, int maxPerPage, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = accessToken;
                _args[1] = startIndex;
                _args[2] = maxPerPage;
                System.IAsyncResult _result = base.BeginInvoke("GetUsersCacheNotes", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The cast target must match the reply type that the contract declares for
            /// GetUsersCacheNotes.
            /// </summary>
            public MyTrax.GCLiveV6.GetUsersCacheNotesResponse EndGetUsersCacheNotes(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetUsersCacheNotesResponse _result = ((MyTrax.GCLiveV6.GetUsersCacheNotesResponse)(base.EndInvoke("GetUsersCacheNotes", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// A null cacheCode is stored as null in the array and is not rejected before dispatch.
            /// </summary>
            public System.IAsyncResult BeginGetUserWaypoints(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = cacheCode;
                System.IAsyncResult _result = base.BeginInvoke("GetUserWaypoints", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Finishes a GetUserWaypoints call and casts the reply to GetUserWaypointsResponse.
            /// </summary>
            public MyTrax.GCLiveV6.GetUserWaypointsResponse EndGetUserWaypoints(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetUserWaypointsResponse _result = ((MyTrax.GCLiveV6.GetUserWaypointsResponse)(base.EndInvoke("GetUserWaypoints", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// waypointID is a long boxed into slot 1, and it is not range-checked before the call.
            /// </summary>
            public System.IAsyncResult BeginDeleteUserWaypoint(string accessToken, long waypointID, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = waypointID;
                System.IAsyncResult _result = base.BeginInvoke("DeleteUserWaypoint", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The reply is cast to the shared StatusResponse type.
            /// </summary>
            public MyTrax.GCLiveV6.StatusResponse EndDeleteUserWaypoint(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.StatusResponse _result = ((MyTrax.GCLiveV6.StatusResponse)(base.EndInvoke("DeleteUserWaypoint", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// tileGuid is passed as a string rather than a Guid, so no parsing or format check
            /// happens before the call.
            /// </summary>
            public System.IAsyncResult BeginGetCacheByTileGuid(string accessToken, string tileGuid, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = tileGuid;
                System.IAsyncResult _result = base.BeginInvoke("GetCacheByTileGuid", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// GetGeocacheDataResponse is the reply type of four operations here:
            /// GetCacheByTileGuid, WindowsPhoneTileSearch, GetMoreGeocaches and SearchForGeocaches.
            /// </summary>
            public MyTrax.GCLiveV6.GetGeocacheDataResponse EndGetCacheByTileGuid(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetGeocacheDataResponse _result = ((MyTrax.GCLiveV6.GetGeocacheDataResponse)(base.EndInvoke("GetCacheByTileGuid", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Add and remove share the same argument layout and reply type, and only the operation
            /// name differs. Swapping the name strings would invoke the opposite operation.
            /// </summary>
            public System.IAsyncResult BeginAddFavoritePointToCache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = cacheCode;
                System.IAsyncResult _result = base.BeginInvoke("AddFavoritePointToCache", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// FavoritePointsSummaryResponse is shared with EndRemoveFavoritePointFromCache.
            /// </summary>
            public MyTrax.GCLiveV6.FavoritePointsSummaryResponse EndAddFavoritePointToCache(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.FavoritePointsSummaryResponse _result = ((MyTrax.GCLiveV6.FavoritePointsSummaryResponse)(base.EndInvoke("AddFavoritePointToCache", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Same body as BeginAddFavoritePointToCache, with only the operation name changed.
            /// </summary>
            public System.IAsyncResult BeginRemoveFavoritePointFromCache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = cacheCode;
                System.IAsyncResult _result = base.BeginInvoke("RemoveFavoritePointFromCache", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Pass the IAsyncResult from BeginRemoveFavoritePointFromCache, not the one from the
            /// add call.
            /// </summary>
            public MyTrax.GCLiveV6.FavoritePointsSummaryResponse EndRemoveFavoritePointFromCache(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.FavoritePointsSummaryResponse _result = ((MyTrax.GCLiveV6.FavoritePointsSummaryResponse)(base.EndInvoke("RemoveFavoritePointFromCache", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Token-only call with a one-slot array.
            /// </summary>
            public System.IAsyncResult BeginGetUsersFavoritePoints(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetUsersFavoritePoints", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Casts the reply to GetUserFavoritePointsResponse.
            /// </summary>
            public MyTrax.GCLiveV6.GetUserFavoritePointsResponse EndGetUsersFavoritePoints(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetUserFavoritePointsResponse _result = ((MyTrax.GCLiveV6.GetUserFavoritePointsResponse)(base.EndInvoke("GetUsersFavoritePoints", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends the token and cacheCode and does nothing else to them before dispatch.
            /// </summary>
            public System.IAsyncResult BeginGetUsersWhoFavoritedCache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = cacheCode;
                System.IAsyncResult _result = base.BeginInvoke("GetUsersWhoFavoritedCache", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Finishes GetUsersWhoFavoritedCache with the result from its own Begin call.
            /// </summary>
            public MyTrax.GCLiveV6.GetUsersWhoFavoritedCacheResponse EndGetUsersWhoFavoritedCache(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetUsersWhoFavoritedCacheResponse _result = ((MyTrax.GCLiveV6.GetUsersWhoFavoritedCacheResponse)(base.EndInvoke("GetUsersWhoFavoritedCache", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Takes the same single token as BeginGetCachesFavoritedByUser. The two differ only in
            /// operation name and reply type.
            /// </summary>
            public System.IAsyncResult BeginGetCacheIdsFavoritedByUser(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetCacheIdsFavoritedByUser", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Casts to GetCacheIdsFavoritedByUserResponse, not to the reply type of
            /// GetCachesFavoritedByUser.
            /// </summary>
            public MyTrax.GCLiveV6.GetCacheIdsFavoritedByUserResponse EndGetCacheIdsFavoritedByUser(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetCacheIdsFavoritedByUserResponse _result = ((MyTrax.GCLiveV6.GetCacheIdsFavoritedByUserResponse)(base.EndInvoke("GetCacheIdsFavoritedByUser", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Token-only counterpart of BeginGetCacheIdsFavoritedByUser.
            /// </summary>
            public System.IAsyncResult BeginGetCachesFavoritedByUser(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetCachesFavoritedByUser", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Casts to GetCachesFavoritedByUserResponse.
            /// </summary>
            public MyTrax.GCLiveV6.GetCachesFavoritedByUserResponse EndGetCachesFavoritedByUser(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetCachesFavoritedByUserResponse _result = ((MyTrax.GCLiveV6.GetCachesFavoritedByUserResponse)(base.EndInvoke("GetCachesFavoritedByUser", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends only the token, whereas BeginGetBookmarkListsByUserID also sends a userID.
            /// </summary>
            public System.IAsyncResult BeginGetBookmarkListsForUser(string accessToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = accessToken;
                System.IAsyncResult _result = base.BeginInvoke("GetBookmarkListsForUser", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// GetBookmarkListsResponse is shared with EndGetBookmarkListsByUserID.
            /// </summary>
            public MyTrax.GCLiveV6.GetBookmarkListsResponse EndGetBookmarkListsForUser(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetBookmarkListsResponse _result = ((MyTrax.GCLiveV6.GetBookmarkListsResponse)(base.EndInvoke("GetBookmarkListsForUser", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// userID is a long boxed into slot 1 after the token.
            /// </summary>
            public System.IAsyncResult BeginGetBookmarkListsByUserID(string accessToken, long userID, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = accessToken;
                _args[1] = userID;
                System.IAsyncResult _result = base.BeginInvoke("GetBookmarkListsByUserID", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The same reply type as EndGetBookmarkListsForUser.
            /// </summary>
            public MyTrax.GCLiveV6.GetBookmarkListsResponse EndGetBookmarkListsByUserID(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetBookmarkListsResponse _result = ((MyTrax.GCLiveV6.GetBookmarkListsResponse)(base.EndInvoke("GetBookmarkListsByUserID", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// From here on, each operation takes a single request object, so the array has one
            /// slot holding that object. Its contents are not inspected before dispatch.
            /// </summary>
            public System.IAsyncResult BeginWindowsPhoneTileSearch(MyTrax.GCLiveV6.WindowsPhoneTileSearchRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("WindowsPhoneTileSearch", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Another of the four operations whose reply is cast to GetGeocacheDataResponse.
            /// </summary>
            public MyTrax.GCLiveV6.GetGeocacheDataResponse EndWindowsPhoneTileSearch(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetGeocacheDataResponse _result = ((MyTrax.GCLiveV6.GetGeocacheDataResponse)(base.EndInvoke("WindowsPhoneTileSearch", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// request is placed into the array without a null check.
            /// </summary>
            public System.IAsyncResult BeginRegisterWP7DeviceTile(MyTrax.GCLiveV6.RegisterWP7DeviceTileRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("RegisterWP7DeviceTile", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Returns the shared StatusResponse type.
            /// </summary>
            public MyTrax.GCLiveV6.StatusResponse EndRegisterWP7DeviceTile(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.StatusResponse _result = ((MyTrax.GCLiveV6.StatusResponse)(base.EndInvoke("RegisterWP7DeviceTile", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Wraps its inputs in a GetUsersCacheCountsRequest instead of separate parameters.
            /// </summary>
            public System.IAsyncResult BeginGetUsersCacheCounts(MyTrax.GCLiveV6.GetUsersCacheCountsRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetUsersCacheCounts", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The cast target is GetUserCacheCountsResponse, and it must match what the contract
            /// returns for GetUsersCacheCounts.
            /// </summary>
            public MyTrax.GCLiveV6.GetUserCacheCountsResponse EndGetUsersCacheCounts(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetUserCacheCountsResponse _result = ((MyTrax.GCLiveV6.GetUserCacheCountsResponse)(base.EndInvoke("GetUsersCacheCounts", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a GetTrackablesByUserRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginGetUsersTrackables(MyTrax.GCLiveV6.GetTrackablesByUserRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetUsersTrackables", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// GetTrackableResponse is shared with EndGetOwnedTrackables.
            /// </summary>
            public MyTrax.GCLiveV6.GetTrackableResponse EndGetUsersTrackables(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetTrackableResponse _result = ((MyTrax.GCLiveV6.GetTrackableResponse)(base.EndInvoke("GetUsersTrackables", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a GetTrackablesByOwnerRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginGetOwnedTrackables(MyTrax.GCLiveV6.GetTrackablesByOwnerRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetOwnedTrackables", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Same reply type as EndGetUsersTrackables.
            /// </summary>
            public MyTrax.GCLiveV6.GetTrackableResponse EndGetOwnedTrackables(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetTrackableResponse _result = ((MyTrax.GCLiveV6.GetTrackableResponse)(base.EndInvoke("GetOwnedTrackables", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a GetUserGalleryRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginGetUserGallery(MyTrax.GCLiveV6.GetUserGalleryRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetUserGallery", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Casts the reply to GetUserGalleryResponse.
            /// </summary>
            public MyTrax.GCLiveV6.GetUserGalleryResponse EndGetUserGallery(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetUserGalleryResponse _result = ((MyTrax.GCLiveV6.GetUserGalleryResponse)(base.EndInvoke("GetUserGallery", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a SaveUserWaypointRequest, a request-object counterpart to the parameter-based
            /// waypoint calls above.
            /// </summary>
            public System.IAsyncResult BeginSaveUserWaypoint(MyTrax.GCLiveV6.SaveUserWaypointRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("SaveUserWaypoint", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Returns SaveUserWaypointResponse rather than the StatusResponse used by
            /// DeleteUserWaypoint.
            /// </summary>
            public MyTrax.GCLiveV6.SaveUserWaypointResponse EndSaveUserWaypoint(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.SaveUserWaypointResponse _result = ((MyTrax.GCLiveV6.SaveUserWaypointResponse)(base.EndInvoke("SaveUserWaypoint", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a GetUsersGeocacheLogsRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginGetUsersGeocacheLogs(MyTrax.GCLiveV6.GetUsersGeocacheLogsRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetUsersGeocacheLogs", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Shares GetGeocacheLogResponse with EndGetGeocacheLogsByCacheCode.
            /// </summary>
            public MyTrax.GCLiveV6.GetGeocacheLogResponse EndGetUsersGeocacheLogs(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetGeocacheLogResponse _result = ((MyTrax.GCLiveV6.GetGeocacheLogResponse)(base.EndInvoke("GetUsersGeocacheLogs", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a GetMoreGeocachesRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginGetMoreGeocaches(MyTrax.GCLiveV6.GetMoreGeocachesRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetMoreGeocaches", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The reply is cast to the shared GetGeocacheDataResponse.
            /// </summary>
            public MyTrax.GCLiveV6.GetGeocacheDataResponse EndGetMoreGeocaches(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetGeocacheDataResponse _result = ((MyTrax.GCLiveV6.GetGeocacheDataResponse)(base.EndInvoke("GetMoreGeocaches", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a SearchForGeocachesRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginSearchForGeocaches(MyTrax.GCLiveV6.SearchForGeocachesRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("SearchForGeocaches", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The reply is cast to the shared GetGeocacheDataResponse.
            /// </summary>
            public MyTrax.GCLiveV6.GetGeocacheDataResponse EndSearchForGeocaches(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetGeocacheDataResponse _result = ((MyTrax.GCLiveV6.GetGeocacheDataResponse)(base.EndInvoke("SearchForGeocaches", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a GetAnotherUsersProfileRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginGetAnotherUsersProfile(MyTrax.GCLiveV6.GetAnotherUsersProfileRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetAnotherUsersProfile", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// GetUserProfileResponse is shared with EndGetYourUserProfile.
            /// </summary>
            public MyTrax.GCLiveV6.GetUserProfileResponse EndGetAnotherUsersProfile(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetUserProfileResponse _result = ((MyTrax.GCLiveV6.GetUserProfileResponse)(base.EndInvoke("GetAnotherUsersProfile", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a CreateFieldNoteAndPublishRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginCreateFieldNoteAndPublish(MyTrax.GCLiveV6.CreateFieldNoteAndPublishRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("CreateFieldNoteAndPublish", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Casts to CreateFieldNoteAndPublishResponse.
            /// </summary>
            public MyTrax.GCLiveV6.CreateFieldNoteAndPublishResponse EndCreateFieldNoteAndPublish(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.CreateFieldNoteAndPublishResponse _result = ((MyTrax.GCLiveV6.CreateFieldNoteAndPublishResponse)(base.EndInvoke("CreateFieldNoteAndPublish", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a SearchForSouvenirsByPublicGuidRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginSearchForSouvenirsByPublicGuid(MyTrax.GCLiveV6.SearchForSouvenirsByPublicGuidRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("SearchForSouvenirsByPublicGuid", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Casts to SouvenirResponse.
            /// </summary>
            public MyTrax.GCLiveV6.SouvenirResponse EndSearchForSouvenirsByPublicGuid(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.SouvenirResponse _result = ((MyTrax.GCLiveV6.SouvenirResponse)(base.EndInvoke("SearchForSouvenirsByPublicGuid", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends an UpdateCacheNoteRequest, whereas DeleteCacheNote takes a separate token and
            /// code.
            /// </summary>
            public System.IAsyncResult BeginUpdateCacheNote(MyTrax.GCLiveV6.UpdateCacheNoteRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("UpdateCacheNote", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Returns StatusResponse, the same type as EndDeleteCacheNote.
            /// </summary>
            public MyTrax.GCLiveV6.StatusResponse EndUpdateCacheNote(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.StatusResponse _result = ((MyTrax.GCLiveV6.StatusResponse)(base.EndInvoke("UpdateCacheNote", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a GetYourUserProfileRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginGetYourUserProfile(MyTrax.GCLiveV6.GetYourUserProfileRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetYourUserProfile", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Same reply type as EndGetAnotherUsersProfile.
            /// </summary>
            public MyTrax.GCLiveV6.GetUserProfileResponse EndGetYourUserProfile(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetUserProfileResponse _result = ((MyTrax.GCLiveV6.GetUserProfileResponse)(base.EndInvoke("GetYourUserProfile", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends an UploadImageToGeocacheLogRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginUploadImageToGeocacheLog(MyTrax.GCLiveV6.UploadImageToGeocacheLogRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("UploadImageToGeocacheLog", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Casts to UploadImageResponse.
            /// </summary>
            public MyTrax.GCLiveV6.UploadImageResponse EndUploadImageToGeocacheLog(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.UploadImageResponse _result = ((MyTrax.GCLiveV6.UploadImageResponse)(base.EndInvoke("UploadImageToGeocacheLog", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a CreateTrackableLogRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginCreateTrackableLog(MyTrax.GCLiveV6.CreateTrackableLogRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("CreateTrackableLog", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Casts to CreateTrackableLogResponse.
            /// </summary>
            public MyTrax.GCLiveV6.CreateTrackableLogResponse EndCreateTrackableLog(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.CreateTrackableLogResponse _result = ((MyTrax.GCLiveV6.CreateTrackableLogResponse)(base.EndInvoke("CreateTrackableLog", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a GetBookmarkListByGuidRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginGetBookmarkListByGuid(MyTrax.GCLiveV6.GetBookmarkListByGuidRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetBookmarkListByGuid", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// GetBookmarkListResponse is a different type from the GetBookmarkListsResponse
            /// returned by the two bookmark operations above, so the two casts are not
            /// interchangeable.
            /// </summary>
            public MyTrax.GCLiveV6.GetBookmarkListResponse EndGetBookmarkListByGuid(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetBookmarkListResponse _result = ((MyTrax.GCLiveV6.GetBookmarkListResponse)(base.EndInvoke("GetBookmarkListByGuid", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends an AddGeocachesToBookmarkListRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginAddGeocachesToBookmarkList(MyTrax.GCLiveV6.AddGeocachesToBookmarkListRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("AddGeocachesToBookmarkList", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Returns the shared StatusResponse type.
            /// </summary>
            public MyTrax.GCLiveV6.StatusResponse EndAddGeocachesToBookmarkList(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.StatusResponse _result = ((MyTrax.GCLiveV6.StatusResponse)(base.EndInvoke("AddGeocachesToBookmarkList", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Sends a GetGeocacheStatusRequest as the sole argument.
            /// </summary>
            public System.IAsyncResult BeginGetGeocacheStatus(MyTrax.GCLiveV6.GetGeocacheStatusRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetGeocacheStatus", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Casts to GetGeocacheStatusResponse. Like every End method here, it must receive the
            /// result from its own Begin call.
            /// </summary>
            public MyTrax.GCLiveV6.GetGeocacheStatusResponse EndGetGeocacheStatus(System.IAsyncResult result) {
                object[] _args = new object[0];
                MyTrax.GCLiveV6.GetGeocacheStatusResponse _result = ((MyTrax.GCLiveV6.GetGeocacheStatusResponse)(base.EndInvoke("GetGeocacheStatus", _args, result)));
                return _result;
            }
        }
    }
}
