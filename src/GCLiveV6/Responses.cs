/*
 * Response bodies from the Live service, read by the data contract serializer under the
 * DataNamespaces.Live namespace. Each populated response pairs a StatusResponse with its payload,
 * so callers check Status before using the payload, which may be missing when the call failed.
 * Collections are ObservableCollection so they can be bound straight to UI lists after
 * deserialization. Members are matched by element name, so a property renamed here no longer picks
 * up the service's value and stays at its default.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace MyTrax.GCLiveV6 {
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class CreateFieldNoteAndPublishResponse {
        /// <summary>
        /// Status comes first in every populated response and is the field to test before touching
        /// the payload.
        /// </summary>
        [DataMember] public StatusResponse Status { get; set; }
        /// <summary>
        /// The log produced by the published field note, in the same GeocacheLog type that
        /// GetGeocacheLogResponse returns.
        /// </summary>
        [DataMember] public GeocacheLog Log { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class CreateTrackableLogResponse {
        /// <summary>
        /// Only a status comes back for a trackable log, so success has to be read from Status
        /// alone.
        /// </summary>
        [DataMember] public StatusResponse Status { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class FavoritePointsSummaryResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetAPILimitsResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetAttributeTypesDataResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetBookmarkListResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetBookmarkListsResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetCacheIdsFavoritedByUserResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetCachesFavoritedByUserResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetGeocacheDataResponse {
        [DataMember] public StatusResponse Status { get; set; }
        /// <summary>
        /// The geocaches found by the request, or null when the element is absent from the reply.
        /// </summary>
        [DataMember] public ObservableCollection<Geocache> Geocaches { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetGeocacheDataTypesResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetGeocacheLogResponse {
        [DataMember] public StatusResponse Status { get; set; }
        /// <summary>
        /// The logs of a geocache; an empty collection and a missing element mean different things,
        /// since only the first is deserialized to a non-null value.
        /// </summary>
        [DataMember] public ObservableCollection<GeocacheLog> Logs { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetGeocacheStatusResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetGeocacheTypesResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetImagesForGeocacheResponse {
        [DataMember] public StatusResponse Status { get; set; }
        /// <summary>
        /// Image entries for a geocache as ImageData items.
        /// </summary>
        [DataMember] public ObservableCollection<ImageData> Images { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetMembershipTypesResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetPocketQueryListResponse {
        [DataMember] public StatusResponse Status { get; set; }
        /// <summary>
        /// One PQData entry for each pocket query of the user.
        /// </summary>
        [DataMember] public ObservableCollection<PQData> PocketQueryList { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetPocketQueryUrlsResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetPocketQueryZippedFileResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetServerDetailsResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetSiteStatsResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetStatusMessageResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetTrackableLogsResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetTrackableResponse {
        [DataMember] public StatusResponse Status { get; set; }
        /// <summary>
        /// Trackables come back as a collection even for a single lookup, so callers index into it.
        /// </summary>
        [DataMember] public ObservableCollection<Trackable> Trackables { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetTrackableTravelResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetUserCacheCountsResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetUserCredentialsResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetUserFavoritePointsResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetUserGalleryResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetUserProfileResponse {
        [DataMember] public StatusResponse Status { get; set; }
        /// <summary>
        /// A single profile, not a collection, read next to the status.
        /// </summary>
        [DataMember] public UserProfile Profile { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetUserWaypointsResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetUsersCacheNotesResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetUsersWhoFavoritedCacheResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetWptLogTypesResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class SouvenirResponse { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class UploadImageResponse {
        /// <summary>
        /// An image upload returns only a status, so no identifier of the stored image reaches the
        /// caller.
        /// </summary>
        [DataMember] public StatusResponse Status { get; set; }
    }
}
