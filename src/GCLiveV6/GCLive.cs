namespace MyTrax.GCLiveV6
{
    using System.Runtime.Serialization;
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="MembershipLevel", Namespace="http://schemas.datacontract.org/2004/07/Groundspeak.API.AuthorizationLib")]
    public enum MembershipLevel : int
    {
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = 0,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Basic = 10,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Premium = 30,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Charter = 20,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="PQSearchTypes", Namespace="http://schemas.datacontract.org/2004/07/Groundspeak.Web.PocketQueries")]
    public enum PQSearchTypes : int
    {
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        All = 0,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 1,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Bookmark = 2,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LogEntries = 3,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        MyFinds = 4,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        UserRoute = 5,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Backlog = 6,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Priority = 7,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Offline = 8,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="SharedUtilities.ApprovalStatus", Namespace="http://schemas.datacontract.org/2004/07/Souvenirs.Common")]
    public enum SharedUtilitiesApprovalStatus : int
    {
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Pending = 0,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Approved = 1,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Denied = 2,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        NotSubmitted = 3,
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="GCLiveV6.ILive")]
    public interface ILive
    {
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetMembershipTypes", ReplyAction="http://tempuri.org/ILive/GetMembershipTypesResponse")]
        System.IAsyncResult BeginGetMembershipTypes(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetMembershipTypesResponse EndGetMembershipTypes(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetAPILimits", ReplyAction="http://tempuri.org/ILive/GetAPILimitsResponse")]
        System.IAsyncResult BeginGetAPILimits(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetAPILimitsResponse EndGetAPILimits(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetSiteStats", ReplyAction="http://tempuri.org/ILive/GetSiteStatsResponse")]
        System.IAsyncResult BeginGetSiteStats(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetSiteStatsResponse EndGetSiteStats(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetServerDetails", ReplyAction="http://tempuri.org/ILive/GetServerDetailsResponse")]
        System.IAsyncResult BeginGetServerDetails(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetServerDetailsResponse EndGetServerDetails(System.IAsyncResult result);
                
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetStatusMessages", ReplyAction="http://tempuri.org/ILive/GetStatusMessagesResponse")]
        System.IAsyncResult BeginGetStatusMessages(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetStatusMessageResponse EndGetStatusMessages(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetImagesForGeocache", ReplyAction="http://tempuri.org/ILive/GetImagesForGeocacheResponse")]
        System.IAsyncResult BeginGetImagesForGeocache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState);
        
        GetImagesForGeocacheResponse EndGetImagesForGeocache(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetWptLogTypes", ReplyAction="http://tempuri.org/ILive/GetWptLogTypesResponse")]
        System.IAsyncResult BeginGetWptLogTypes(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetWptLogTypesResponse EndGetWptLogTypes(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetGeocacheTypes", ReplyAction="http://tempuri.org/ILive/GetGeocacheTypesResponse")]
        System.IAsyncResult BeginGetGeocacheTypes(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetGeocacheTypesResponse EndGetGeocacheTypes(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetGeocacheDataTypes", ReplyAction="http://tempuri.org/ILive/GetGeocacheDataTypesResponse")]
        System.IAsyncResult BeginGetGeocacheDataTypes(string accessToken, bool geocacheTypes, bool logTypes, bool attributeTypes, System.AsyncCallback callback, object asyncState);
        
        GetGeocacheDataTypesResponse EndGetGeocacheDataTypes(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetPocketQueryList", ReplyAction="http://tempuri.org/ILive/GetPocketQueryListResponse")]
        System.IAsyncResult BeginGetPocketQueryList(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetPocketQueryListResponse EndGetPocketQueryList(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetPocketQueryData", ReplyAction="http://tempuri.org/ILive/GetPocketQueryDataResponse")]
        System.IAsyncResult BeginGetPocketQueryData(string accessToken, System.Guid pocketQueryGuid, int startItem, int maxItems, bool gcListOnly, System.AsyncCallback callback, object asyncState);
        
        GetGeocacheDataResponse EndGetPocketQueryData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetPocketQueryUrls", ReplyAction="http://tempuri.org/ILive/GetPocketQueryUrlsResponse")]
        System.IAsyncResult BeginGetPocketQueryUrls(string accessToken, System.Guid pocketQueryGuid, System.AsyncCallback callback, object asyncState);
        
        GetPocketQueryUrlsResponse EndGetPocketQueryUrls(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetPocketQueryZippedFile", ReplyAction="http://tempuri.org/ILive/GetPocketQueryZippedFileResponse")]
        System.IAsyncResult BeginGetPocketQueryZippedFile(string accessToken, System.Guid pocketQueryGuid, System.AsyncCallback callback, object asyncState);
        
        GetPocketQueryZippedFileResponse EndGetPocketQueryZippedFile(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetTrackablesByTrackingNumber", ReplyAction="http://tempuri.org/ILive/GetTrackablesByTrackingNumberResponse")]
        System.IAsyncResult BeginGetTrackablesByTrackingNumber(string accessToken, string trackingNumber, int trackableLogCount, System.AsyncCallback callback, object asyncState);
        
        GetTrackableResponse EndGetTrackablesByTrackingNumber(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetTrackablesByTBCode", ReplyAction="http://tempuri.org/ILive/GetTrackablesByTBCodeResponse")]
        System.IAsyncResult BeginGetTrackablesByTBCode(string accessToken, string tbCode, int trackableLogCount, System.AsyncCallback callback, object asyncState);
        
        GetTrackableResponse EndGetTrackablesByTBCode(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetTrackablesInCache", ReplyAction="http://tempuri.org/ILive/GetTrackablesInCacheResponse")]
        System.IAsyncResult BeginGetTrackablesInCache(string accessToken, string cacheCode, int startIndex, int maxPerPage, int trackableLogCount, System.AsyncCallback callback, object asyncState);
        
        GetTrackableResponse EndGetTrackablesInCache(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetTrackableTravelList", ReplyAction="http://tempuri.org/ILive/GetTrackableTravelListResponse")]
        System.IAsyncResult BeginGetTrackableTravelList(string accessToken, string tbCode, System.AsyncCallback callback, object asyncState);
        
        GetTrackableTravelResponse EndGetTrackableTravelList(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetAttributeTypesData", ReplyAction="http://tempuri.org/ILive/GetAttributeTypesDataResponse")]
        System.IAsyncResult BeginGetAttributeTypesData(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetAttributeTypesDataResponse EndGetAttributeTypesData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetUserCredentials", ReplyAction="http://tempuri.org/ILive/GetUserCredentialsResponse")]
        System.IAsyncResult BeginGetUserCredentials(string consumerKey, System.Guid licenseGuid, string username, string password, System.AsyncCallback callback, object asyncState);
        
        GetUserCredentialsResponse EndGetUserCredentials(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/DeleteCacheNote", ReplyAction="http://tempuri.org/ILive/DeleteCacheNoteResponse")]
        System.IAsyncResult BeginDeleteCacheNote(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState);
        
        StatusResponse EndDeleteCacheNote(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetGeocacheLogsByCacheCode", ReplyAction="http://tempuri.org/ILive/GetGeocacheLogsByCacheCodeResponse")]
        System.IAsyncResult BeginGetGeocacheLogsByCacheCode(string accessToken, string cacheCode, int startIndex, int maxPerPage, System.AsyncCallback callback, object asyncState);
        
        GetGeocacheLogResponse EndGetGeocacheLogsByCacheCode(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetTrackableLogsByTBCode", ReplyAction="http://tempuri.org/ILive/GetTrackableLogsByTBCodeResponse")]
        System.IAsyncResult BeginGetTrackableLogsByTBCode(string accessToken, string tbCode, int startIndex, int maxPerPage, System.AsyncCallback callback, object asyncState);
        
        GetTrackableLogsResponse EndGetTrackableLogsByTBCode(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetUsersCacheNotes", ReplyAction="http://tempuri.org/ILive/GetUsersCacheNotesResponse")]
        System.IAsyncResult BeginGetUsersCacheNotes(string accessToken, int startIndex, int maxPerPage, System.AsyncCallback callback, object asyncState);
        
        GetUsersCacheNotesResponse EndGetUsersCacheNotes(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetUserWaypoints", ReplyAction="http://tempuri.org/ILive/GetUserWaypointsResponse")]
        System.IAsyncResult BeginGetUserWaypoints(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState);
        
        GetUserWaypointsResponse EndGetUserWaypoints(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/DeleteUserWaypoint", ReplyAction="http://tempuri.org/ILive/DeleteUserWaypointResponse")]
        System.IAsyncResult BeginDeleteUserWaypoint(string accessToken, long waypointID, System.AsyncCallback callback, object asyncState);
        
        StatusResponse EndDeleteUserWaypoint(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetCacheByTileGuid", ReplyAction="http://tempuri.org/ILive/GetCacheByTileGuidResponse")]
        System.IAsyncResult BeginGetCacheByTileGuid(string accessToken, string tileGuid, System.AsyncCallback callback, object asyncState);
        
        GetGeocacheDataResponse EndGetCacheByTileGuid(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/AddFavoritePointToCache", ReplyAction="http://tempuri.org/ILive/AddFavoritePointToCacheResponse")]
        System.IAsyncResult BeginAddFavoritePointToCache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState);
        
        FavoritePointsSummaryResponse EndAddFavoritePointToCache(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/RemoveFavoritePointFromCache", ReplyAction="http://tempuri.org/ILive/RemoveFavoritePointFromCacheResponse")]
        System.IAsyncResult BeginRemoveFavoritePointFromCache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState);
        
        FavoritePointsSummaryResponse EndRemoveFavoritePointFromCache(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetUsersFavoritePoints", ReplyAction="http://tempuri.org/ILive/GetUsersFavoritePointsResponse")]
        System.IAsyncResult BeginGetUsersFavoritePoints(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetUserFavoritePointsResponse EndGetUsersFavoritePoints(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetUsersWhoFavoritedCache", ReplyAction="http://tempuri.org/ILive/GetUsersWhoFavoritedCacheResponse")]
        System.IAsyncResult BeginGetUsersWhoFavoritedCache(string accessToken, string cacheCode, System.AsyncCallback callback, object asyncState);
        
        GetUsersWhoFavoritedCacheResponse EndGetUsersWhoFavoritedCache(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetCacheIdsFavoritedByUser", ReplyAction="http://tempuri.org/ILive/GetCacheIdsFavoritedByUserResponse")]
        System.IAsyncResult BeginGetCacheIdsFavoritedByUser(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetCacheIdsFavoritedByUserResponse EndGetCacheIdsFavoritedByUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetCachesFavoritedByUser", ReplyAction="http://tempuri.org/ILive/GetCachesFavoritedByUserResponse")]
        System.IAsyncResult BeginGetCachesFavoritedByUser(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetCachesFavoritedByUserResponse EndGetCachesFavoritedByUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetBookmarkListsForUser", ReplyAction="http://tempuri.org/ILive/GetBookmarkListsForUserResponse")]
        System.IAsyncResult BeginGetBookmarkListsForUser(string accessToken, System.AsyncCallback callback, object asyncState);
        
        GetBookmarkListsResponse EndGetBookmarkListsForUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetBookmarkListsByUserID", ReplyAction="http://tempuri.org/ILive/GetBookmarkListsByUserIDResponse")]
        System.IAsyncResult BeginGetBookmarkListsByUserID(string accessToken, long userID, System.AsyncCallback callback, object asyncState);
        
        GetBookmarkListsResponse EndGetBookmarkListsByUserID(System.IAsyncResult result);
       
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/WindowsPhoneTileSearch", ReplyAction="http://tempuri.org/ILive/WindowsPhoneTileSearchResponse")]
        System.IAsyncResult BeginWindowsPhoneTileSearch(WindowsPhoneTileSearchRequest request, System.AsyncCallback callback, object asyncState);
        
        GetGeocacheDataResponse EndWindowsPhoneTileSearch(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/RegisterWP7DeviceTile", ReplyAction="http://tempuri.org/ILive/RegisterWP7DeviceTileResponse")]
        System.IAsyncResult BeginRegisterWP7DeviceTile(RegisterWP7DeviceTileRequest request, System.AsyncCallback callback, object asyncState);
        
        StatusResponse EndRegisterWP7DeviceTile(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetUsersCacheCounts", ReplyAction="http://tempuri.org/ILive/GetUsersCacheCountsResponse")]
        System.IAsyncResult BeginGetUsersCacheCounts(GetUsersCacheCountsRequest request, System.AsyncCallback callback, object asyncState);
        
        GetUserCacheCountsResponse EndGetUsersCacheCounts(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetUsersTrackables", ReplyAction="http://tempuri.org/ILive/GetUsersTrackablesResponse")]
        System.IAsyncResult BeginGetUsersTrackables(GetTrackablesByUserRequest request, System.AsyncCallback callback, object asyncState);
        
        GetTrackableResponse EndGetUsersTrackables(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetOwnedTrackables", ReplyAction="http://tempuri.org/ILive/GetOwnedTrackablesResponse")]
        System.IAsyncResult BeginGetOwnedTrackables(GetTrackablesByOwnerRequest request, System.AsyncCallback callback, object asyncState);
        
        GetTrackableResponse EndGetOwnedTrackables(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetUserGallery", ReplyAction="http://tempuri.org/ILive/GetUserGalleryResponse")]
        System.IAsyncResult BeginGetUserGallery(GetUserGalleryRequest request, System.AsyncCallback callback, object asyncState);
        
        GetUserGalleryResponse EndGetUserGallery(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/SaveUserWaypoint", ReplyAction="http://tempuri.org/ILive/SaveUserWaypointResponse")]
        System.IAsyncResult BeginSaveUserWaypoint(SaveUserWaypointRequest request, System.AsyncCallback callback, object asyncState);
        
        SaveUserWaypointResponse EndSaveUserWaypoint(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetUsersGeocacheLogs", ReplyAction="http://tempuri.org/ILive/GetUsersGeocacheLogsResponse")]
        System.IAsyncResult BeginGetUsersGeocacheLogs(GetUsersGeocacheLogsRequest request, System.AsyncCallback callback, object asyncState);
        
        GetGeocacheLogResponse EndGetUsersGeocacheLogs(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetMoreGeocaches", ReplyAction="http://tempuri.org/ILive/GetMoreGeocachesResponse")]
        System.IAsyncResult BeginGetMoreGeocaches(GetMoreGeocachesRequest request, System.AsyncCallback callback, object asyncState);
        
        GetGeocacheDataResponse EndGetMoreGeocaches(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/SearchForGeocaches", ReplyAction="http://tempuri.org/ILive/SearchForGeocachesResponse")]
        System.IAsyncResult BeginSearchForGeocaches(SearchForGeocachesRequest request, System.AsyncCallback callback, object asyncState);
        
        GetGeocacheDataResponse EndSearchForGeocaches(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetAnotherUsersProfile", ReplyAction="http://tempuri.org/ILive/GetAnotherUsersProfileResponse")]
        System.IAsyncResult BeginGetAnotherUsersProfile(GetAnotherUsersProfileRequest request, System.AsyncCallback callback, object asyncState);
        
        GetUserProfileResponse EndGetAnotherUsersProfile(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/CreateFieldNoteAndPublish", ReplyAction="http://tempuri.org/ILive/CreateFieldNoteAndPublishResponse")]
        System.IAsyncResult BeginCreateFieldNoteAndPublish(CreateFieldNoteAndPublishRequest request, System.AsyncCallback callback, object asyncState);
        
        CreateFieldNoteAndPublishResponse EndCreateFieldNoteAndPublish(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/SearchForSouvenirsByPublicGuid", ReplyAction="http://tempuri.org/ILive/SearchForSouvenirsByPublicGuidResponse")]
        System.IAsyncResult BeginSearchForSouvenirsByPublicGuid(SearchForSouvenirsByPublicGuidRequest request, System.AsyncCallback callback, object asyncState);
        
        SouvenirResponse EndSearchForSouvenirsByPublicGuid(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/UpdateCacheNote", ReplyAction="http://tempuri.org/ILive/UpdateCacheNoteResponse")]
        System.IAsyncResult BeginUpdateCacheNote(UpdateCacheNoteRequest request, System.AsyncCallback callback, object asyncState);
        
        StatusResponse EndUpdateCacheNote(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetYourUserProfile", ReplyAction="http://tempuri.org/ILive/GetYourUserProfileResponse")]
        System.IAsyncResult BeginGetYourUserProfile(GetYourUserProfileRequest request, System.AsyncCallback callback, object asyncState);
        
        GetUserProfileResponse EndGetYourUserProfile(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/UploadImageToGeocacheLog", ReplyAction="http://tempuri.org/ILive/UploadImageToGeocacheLogResponse")]
        System.IAsyncResult BeginUploadImageToGeocacheLog(UploadImageToGeocacheLogRequest request, System.AsyncCallback callback, object asyncState);
        
        UploadImageResponse EndUploadImageToGeocacheLog(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/CreateTrackableLog", ReplyAction="http://tempuri.org/ILive/CreateTrackableLogResponse")]
        System.IAsyncResult BeginCreateTrackableLog(CreateTrackableLogRequest request, System.AsyncCallback callback, object asyncState);
        
        CreateTrackableLogResponse EndCreateTrackableLog(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetBookmarkListByGuid", ReplyAction="http://tempuri.org/ILive/GetBookmarkListByGuidResponse")]
        System.IAsyncResult BeginGetBookmarkListByGuid(GetBookmarkListByGuidRequest request, System.AsyncCallback callback, object asyncState);
        
        GetBookmarkListResponse EndGetBookmarkListByGuid(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/AddGeocachesToBookmarkList", ReplyAction="http://tempuri.org/ILive/AddGeocachesToBookmarkListResponse")]
        System.IAsyncResult BeginAddGeocachesToBookmarkList(AddGeocachesToBookmarkListRequest request, System.AsyncCallback callback, object asyncState);
        
        StatusResponse EndAddGeocachesToBookmarkList(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILive/GetGeocacheStatus", ReplyAction="http://tempuri.org/ILive/GetGeocacheStatusResponse")]
        System.IAsyncResult BeginGetGeocacheStatus(GetGeocacheStatusRequest request, System.AsyncCallback callback, object asyncState);
        
        GetGeocacheStatusResponse EndGetGeocacheStatus(System.IAsyncResult result);
    }
}
