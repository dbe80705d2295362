/*
 * Request bodies for the Live service, written by the data contract serializer under the
 * DataNamespaces.Live namespace. Each request with members carries the caller's AccessToken next
 * to its operation's parameters, and each [DataMember] without an explicit Name takes its property
 * name as the element name, so renaming a property changes what goes over the wire.
 */
using System;
using System.Runtime.Serialization;

namespace MyTrax.GCLiveV6 {
    
    /// <summary>
    /// Declares no members, so an instance serializes as an empty element under the Live namespace.
    /// </summary>
    [DataContract(Namespace=DataNamespaces.Live)]
    public class AddGeocachesToBookmarkListRequest { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class CreateTrackableLogRequest {
        /// <summary>
        /// The access token goes with every populated request here; the service sees no other
        /// credential in these bodies.
        /// </summary>
        [DataMember] public string AccessToken { get; set; }
        [DataMember] public string CacheCode { get; set; }
        [DataMember] public string TrackingNumber { get; set; }
        /// <summary>
        /// Sent as a 64-bit number, so the log type must be given as its numeric code rather than a
        /// name.
        /// </summary>
        [DataMember] public long LogType { get; set; }
        /// <summary>
        /// Expected in UTC, as the name says; a local DateTime is still serialized as it stands,
        /// with nothing here converting it.
        /// </summary>
        [DataMember] public DateTime UTCDateLogged { get; set; }
        [DataMember] public string Note { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetBookmarkListByGuidRequest { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetGeocacheStatusRequest { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetTrackablesByOwnerRequest { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetTrackablesByUserRequest {
        [DataMember] public string AccessToken { get; set; }
        /// <summary>
        /// StartIndex and MaxPerPage page through the results, for example 0 and 30 for the first
        /// page and 30 and 30 for the second.
        /// </summary>
        [DataMember] public int StartIndex { get; set; }
        [DataMember] public int MaxPerPage { get; set; }
        /// <summary>
        /// TrackableLogsCount sets how many logs come back with each trackable.
        /// </summary>
        [DataMember] public int TrackableLogsCount { get; set; }
        [DataMember] public bool CollectionOnly { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetUserGalleryRequest { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetUsersCacheCountsRequest { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class GetYourUserProfileRequest {
        [DataMember] public string AccessToken { get; set; }
        /// <summary>
        /// ProfileOptions and DeviceInfo are complex data members, serialized as nested elements
        /// inside the request.
        /// </summary>
        [DataMember] public UserProfileOptions ProfileOptions { get; set; }
        [DataMember] public DeviceData DeviceInfo { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class RegisterWP7DeviceTileRequest { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class SaveUserWaypointRequest { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class SearchForSouvenirsByPublicGuidRequest { }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class UpdateCacheNoteRequest {
        [DataMember] public string AccessToken { get; set; }
        [DataMember] public string CacheCode { get; set; }
        [DataMember] public string Note { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class UploadImageToGeocacheLogRequest {
        [DataMember] public string AccessToken { get; set; }
        /// <summary>
        /// LogGuid names the existing geocache log that the image is attached to.
        /// </summary>
        [DataMember] public Guid LogGuid { get; set; }
        [DataMember] public UploadImageData ImageData { get; set; }
    }
}
