/*
 * Wraps the results of asynchronous service calls in event arguments. The generic base keeps the
 * raw results array and exposes its first element, typed, through Result. Each derived class only
 * fixes that type and passes its four arguments unchanged to the base, so Error, Cancelled and
 * UserState come from AsyncCompletedEventArgs. Several calls share one response type, which lets
 * handlers for them read the same data.
 */
namespace MyTrax.GCLiveV6 {
    
    /// <summary>
    /// T is the type a caller expects in results[0]; a wrong T only shows up as an
    /// InvalidCastException when Result is read.
    /// </summary>
    public class LiveCompletedEventArgs<T> : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Kept as handed over; only index 0 is ever read.
        /// </summary>
        private object[] results;
        
        public LiveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public T Result {
            get {
                // Throws when the call failed or was cancelled, so check Error or Cancelled first
                // to avoid the exception.
                base.RaiseExceptionIfNecessary();
                // A null results array, or one without elements, throws here.
                return ((T)(this.results[0]));
            }
        }
    }
    
    public partial class AddFavoritePointToCacheCompletedEventArgs : LiveCompletedEventArgs<FavoritePointsSummaryResponse> {
        /// <summary>
        /// Result yields a FavoritePointsSummaryResponse, the type RemoveFavoritePointFromCache
        /// also returns.
        /// </summary>
        public AddFavoritePointToCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class AddGeocachesToBookmarkListCompletedEventArgs : LiveCompletedEventArgs<StatusResponse> {
        /// <summary>
        /// Result yields a StatusResponse, whose StatusCode and StatusMessage are all this call
        /// reports.
        /// </summary>
        public AddGeocachesToBookmarkListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class CreateFieldNoteAndPublishCompletedEventArgs : LiveCompletedEventArgs<CreateFieldNoteAndPublishResponse> {
        /// <summary>
        /// Result yields a CreateFieldNoteAndPublishResponse, used by no other call here.
        /// </summary>
        public CreateFieldNoteAndPublishCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class CreateTrackableLogCompletedEventArgs : LiveCompletedEventArgs<CreateTrackableLogResponse> {
        /// <summary>
        /// Result yields a CreateTrackableLogResponse, used by no other call here.
        /// </summary>
        public CreateTrackableLogCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class DeleteCacheNoteCompletedEventArgs : LiveCompletedEventArgs<StatusResponse> {
        /// <summary>
        /// Result yields a StatusResponse, the same as for UpdateCacheNote.
        /// </summary>
        public DeleteCacheNoteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class DeleteUserWaypointCompletedEventArgs : LiveCompletedEventArgs<StatusResponse> {
        /// <summary>
        /// Result yields a StatusResponse, while SaveUserWaypoint returns its own
        /// SaveUserWaypointResponse instead.
        /// </summary>
        public DeleteUserWaypointCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetAPILimitsCompletedEventArgs : LiveCompletedEventArgs<GetAPILimitsResponse> {
        /// <summary>
        /// Result yields a GetAPILimitsResponse, used by no other call here.
        /// </summary>
        public GetAPILimitsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetAnotherUsersProfileCompletedEventArgs : LiveCompletedEventArgs<GetUserProfileResponse> {
        /// <summary>
        /// Result yields a GetUserProfileResponse, shared with GetYourUserProfile.
        /// </summary>
        public GetAnotherUsersProfileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetAttributeTypesDataCompletedEventArgs : LiveCompletedEventArgs<GetAttributeTypesDataResponse> {
        /// <summary>
        /// Result yields a GetAttributeTypesDataResponse, used by no other call here.
        /// </summary>
        public GetAttributeTypesDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetBookmarkListByGuidCompletedEventArgs : LiveCompletedEventArgs<GetBookmarkListResponse> {
        /// <summary>
        /// Result yields the single-list GetBookmarkListResponse, unlike the plural type of the two
        /// list-of-lists calls.
        /// </summary>
        public GetBookmarkListByGuidCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetBookmarkListsByUserIDCompletedEventArgs : LiveCompletedEventArgs<GetBookmarkListsResponse> {
        /// <summary>
        /// Result yields a GetBookmarkListsResponse, the same type GetBookmarkListsForUser returns.
        /// </summary>
        public GetBookmarkListsByUserIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetBookmarkListsForUserCompletedEventArgs : LiveCompletedEventArgs<GetBookmarkListsResponse> {
        /// <summary>
        /// Result yields a GetBookmarkListsResponse, matching GetBookmarkListsByUserID.
        /// </summary>
        public GetBookmarkListsForUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetCacheByTileGuidCompletedEventArgs : LiveCompletedEventArgs<GetGeocacheDataResponse> {
        /// <summary>
        /// Result yields a GetGeocacheDataResponse, the type shared by every call here that returns
        /// geocaches.
        /// </summary>
        public GetCacheByTileGuidCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetCacheIdsFavoritedByUserCompletedEventArgs : LiveCompletedEventArgs<GetCacheIdsFavoritedByUserResponse> {
        /// <summary>
        /// Result yields a GetCacheIdsFavoritedByUserResponse, separate from the type
        /// GetCachesFavoritedByUser gives.
        /// </summary>
        public GetCacheIdsFavoritedByUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetCachesFavoritedByUserCompletedEventArgs : LiveCompletedEventArgs<GetCachesFavoritedByUserResponse> {
        /// <summary>
        /// Result yields a GetCachesFavoritedByUserResponse, separate from the ids-only variant.
        /// </summary>
        public GetCachesFavoritedByUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetGeocacheDataTypesCompletedEventArgs : LiveCompletedEventArgs<GetGeocacheDataTypesResponse> {
        /// <summary>
        /// Result yields a GetGeocacheDataTypesResponse, distinct from the GetGeocacheTypesResponse
        /// of GetGeocacheTypes.
        /// </summary>
        public GetGeocacheDataTypesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetGeocacheLogsByCacheCodeCompletedEventArgs : LiveCompletedEventArgs<GetGeocacheLogResponse> {
        /// <summary>
        /// Result yields a GetGeocacheLogResponse, also used by GetUsersGeocacheLogs.
        /// </summary>
        public GetGeocacheLogsByCacheCodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetGeocacheStatusCompletedEventArgs : LiveCompletedEventArgs<GetGeocacheStatusResponse> {
        /// <summary>
        /// Result yields a GetGeocacheStatusResponse, not the full GetGeocacheDataResponse.
        /// </summary>
        public GetGeocacheStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetGeocacheTypesCompletedEventArgs : LiveCompletedEventArgs<GetGeocacheTypesResponse> {
        /// <summary>
        /// Result yields a GetGeocacheTypesResponse, used by no other call here.
        /// </summary>
        public GetGeocacheTypesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetImagesForGeocacheCompletedEventArgs : LiveCompletedEventArgs<GetImagesForGeocacheResponse> {
        /// <summary>
        /// Result yields a GetImagesForGeocacheResponse, used by no other call here.
        /// </summary>
        public GetImagesForGeocacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetMembershipTypesCompletedEventArgs : LiveCompletedEventArgs<GetMembershipTypesResponse> {
        /// <summary>
        /// Result yields a GetMembershipTypesResponse, used by no other call here.
        /// </summary>
        public GetMembershipTypesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetMoreGeocachesCompletedEventArgs : LiveCompletedEventArgs<GetGeocacheDataResponse> {
        /// <summary>
        /// Result yields a GetGeocacheDataResponse, so handlers can treat it like a
        /// SearchForGeocaches result.
        /// </summary>
        public GetMoreGeocachesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetOwnedTrackablesCompletedEventArgs : LiveCompletedEventArgs<GetTrackableResponse> {
        /// <summary>
        /// Result yields a GetTrackableResponse, the type of all five trackable lookups here.
        /// </summary>
        public GetOwnedTrackablesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetPocketQueryDataCompletedEventArgs : LiveCompletedEventArgs<GetGeocacheDataResponse> {
        /// <summary>
        /// Result yields a GetGeocacheDataResponse rather than a type specific to pocket queries.
        /// </summary>
        public GetPocketQueryDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetPocketQueryListCompletedEventArgs : LiveCompletedEventArgs<GetPocketQueryListResponse> {
        /// <summary>
        /// Result yields a GetPocketQueryListResponse, used by no other call here.
        /// </summary>
        public GetPocketQueryListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetPocketQueryUrlsCompletedEventArgs : LiveCompletedEventArgs<GetPocketQueryUrlsResponse> {
        /// <summary>
        /// Result yields a GetPocketQueryUrlsResponse, used by no other call here.
        /// </summary>
        public GetPocketQueryUrlsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetPocketQueryZippedFileCompletedEventArgs : LiveCompletedEventArgs<GetPocketQueryZippedFileResponse> {
        /// <summary>
        /// Result yields a GetPocketQueryZippedFileResponse, used by no other call here.
        /// </summary>
        public GetPocketQueryZippedFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetServerDetailsCompletedEventArgs : LiveCompletedEventArgs<GetServerDetailsResponse> {
        /// <summary>
        /// Result yields a GetServerDetailsResponse, used by no other call here.
        /// </summary>
        public GetServerDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetSiteStatsCompletedEventArgs : LiveCompletedEventArgs<GetSiteStatsResponse> {
        /// <summary>
        /// Result yields a GetSiteStatsResponse, used by no other call here.
        /// </summary>
        public GetSiteStatsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetStatusMessagesCompletedEventArgs : LiveCompletedEventArgs<GetStatusMessageResponse> {
        /// <summary>
        /// Result yields a GetStatusMessageResponse, singular in its name although the call name is
        /// plural.
        /// </summary>
        public GetStatusMessagesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetTrackableLogsByTBCodeCompletedEventArgs : LiveCompletedEventArgs<GetTrackableLogsResponse> {
        /// <summary>
        /// Result yields a GetTrackableLogsResponse, not the GetTrackableResponse of the trackable
        /// lookups.
        /// </summary>
        public GetTrackableLogsByTBCodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetTrackableTravelListCompletedEventArgs : LiveCompletedEventArgs<GetTrackableTravelResponse> {
        /// <summary>
        /// Result yields a GetTrackableTravelResponse, used by no other call here.
        /// </summary>
        public GetTrackableTravelListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetTrackablesByTBCodeCompletedEventArgs : LiveCompletedEventArgs<GetTrackableResponse> {
        /// <summary>
        /// Result yields a GetTrackableResponse, shared with the other trackable lookups.
        /// </summary>
        public GetTrackablesByTBCodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetTrackablesByTrackingNumberCompletedEventArgs : LiveCompletedEventArgs<GetTrackableResponse> {
        /// <summary>
        /// Result yields a GetTrackableResponse, the same as the lookup by TB code.
        /// </summary>
        public GetTrackablesByTrackingNumberCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetTrackablesInCacheCompletedEventArgs : LiveCompletedEventArgs<GetTrackableResponse> {
        /// <summary>
        /// Result yields a GetTrackableResponse as well, so cache contents read like any trackable
        /// lookup.
        /// </summary>
        public GetTrackablesInCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetUserCredentialsCompletedEventArgs : LiveCompletedEventArgs<GetUserCredentialsResponse> {
        /// <summary>
        /// Result yields a GetUserCredentialsResponse, used by no other call here.
        /// </summary>
        public GetUserCredentialsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetUserGalleryCompletedEventArgs : LiveCompletedEventArgs<GetUserGalleryResponse> {
        /// <summary>
        /// Result yields a GetUserGalleryResponse, used by no other call here.
        /// </summary>
        public GetUserGalleryCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetUserWaypointsCompletedEventArgs : LiveCompletedEventArgs<GetUserWaypointsResponse> {
        /// <summary>
        /// Result yields a GetUserWaypointsResponse, used by no other call here.
        /// </summary>
        public GetUserWaypointsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetUsersCacheCountsCompletedEventArgs : LiveCompletedEventArgs<GetUserCacheCountsResponse> {
        /// <summary>
        /// Result yields a GetUserCacheCountsResponse; the type name drops the s of Users.
        /// </summary>
        public GetUsersCacheCountsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetUsersCacheNotesCompletedEventArgs : LiveCompletedEventArgs<GetUsersCacheNotesResponse> {
        /// <summary>
        /// Result yields a GetUsersCacheNotesResponse, used by no other call here.
        /// </summary>
        public GetUsersCacheNotesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetUsersFavoritePointsCompletedEventArgs : LiveCompletedEventArgs<GetUserFavoritePointsResponse> {
        /// <summary>
        /// Result yields a GetUserFavoritePointsResponse, used by no other call here.
        /// </summary>
        public GetUsersFavoritePointsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetUsersGeocacheLogsCompletedEventArgs : LiveCompletedEventArgs<GetGeocacheLogResponse> {
        /// <summary>
        /// Result yields a GetGeocacheLogResponse, the same as for logs by cache code.
        /// </summary>
        public GetUsersGeocacheLogsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetUsersTrackablesCompletedEventArgs : LiveCompletedEventArgs<GetTrackableResponse> {
        /// <summary>
        /// Result yields a GetTrackableResponse, shared with the other trackable lookups.
        /// </summary>
        public GetUsersTrackablesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetUsersWhoFavoritedCacheCompletedEventArgs : LiveCompletedEventArgs<GetUsersWhoFavoritedCacheResponse> {
        /// <summary>
        /// Result yields a GetUsersWhoFavoritedCacheResponse, used by no other call here.
        /// </summary>
        public GetUsersWhoFavoritedCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetWptLogTypesCompletedEventArgs : LiveCompletedEventArgs<GetWptLogTypesResponse> {
        /// <summary>
        /// Result yields a GetWptLogTypesResponse, used by no other call here.
        /// </summary>
        public GetWptLogTypesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class GetYourUserProfileCompletedEventArgs : LiveCompletedEventArgs<GetUserProfileResponse> {
        /// <summary>
        /// Result yields a GetUserProfileResponse, the same as for another user's profile.
        /// </summary>
        public GetYourUserProfileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class RegisterWP7DeviceTileCompletedEventArgs : LiveCompletedEventArgs<StatusResponse> {
        /// <summary>
        /// Result yields a StatusResponse, carrying only a status code and message.
        /// </summary>
        public RegisterWP7DeviceTileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class RemoveFavoritePointFromCacheCompletedEventArgs : LiveCompletedEventArgs<FavoritePointsSummaryResponse> {
        /// <summary>
        /// Result yields a FavoritePointsSummaryResponse, the same as after adding a point.
        /// </summary>
        public RemoveFavoritePointFromCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class SaveUserWaypointCompletedEventArgs : LiveCompletedEventArgs<SaveUserWaypointResponse> {
        /// <summary>
        /// Result yields a SaveUserWaypointResponse, used by no other call here.
        /// </summary>
        public SaveUserWaypointCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class SearchForGeocachesCompletedEventArgs : LiveCompletedEventArgs<GetGeocacheDataResponse> {
        /// <summary>
        /// Result yields a GetGeocacheDataResponse, the shared geocache result type.
        /// </summary>
        public SearchForGeocachesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class SearchForSouvenirsByPublicGuidCompletedEventArgs : LiveCompletedEventArgs<SouvenirResponse> {
        /// <summary>
        /// Result yields a SouvenirResponse, used by no other call here.
        /// </summary>
        public SearchForSouvenirsByPublicGuidCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class UpdateCacheNoteCompletedEventArgs : LiveCompletedEventArgs<StatusResponse> {
        /// <summary>
        /// Result yields a StatusResponse, the same as for DeleteCacheNote.
        /// </summary>
        public UpdateCacheNoteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class UploadImageToGeocacheLogCompletedEventArgs : LiveCompletedEventArgs<UploadImageResponse> {
        /// <summary>
        /// Result yields an UploadImageResponse, used by no other call here.
        /// </summary>
        public UploadImageToGeocacheLogCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
    
    public partial class WindowsPhoneTileSearchCompletedEventArgs : LiveCompletedEventArgs<GetGeocacheDataResponse> {
        /// <summary>
        /// Result yields a GetGeocacheDataResponse, like the other geocache searches.
        /// </summary>
        public WindowsPhoneTileSearchCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
