/*
 * Declares the data contracts that the service's XML is read into and written from. Each class
 * maps by property name to elements in one of two XML namespaces from DataNamespaces.
 * StatusResponse uses the Live namespace, and every other contract uses the Types namespace. No
 * member is marked IsRequired, so an element missing from a message leaves the default: null,
 * zero, false or an empty Guid. Classes nest by reference; for example, Geocache holds a Member
 * owner and collections of logs, attributes and waypoints.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace MyTrax.GCLiveV6 {
    
    /// <summary>
    /// Both values must match the service's XML namespaces character for character, otherwise the
    /// serializer finds none of a class's elements.
    /// </summary>
    internal static class DataNamespaces {
        public const string Live = "http://www.geocaching.com/Geocaching.Live/data";
        public const string Types = "http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.Types";
    }
    
    [DataContract(Namespace=DataNamespaces.Live)]
    public class StatusResponse {
        /// <summary>
        /// StatusCode and StatusMessage are what the StatusResponse-typed completion events expose.
        /// </summary>
        [DataMember] public int StatusCode { get; set; }
        [DataMember] public string StatusMessage { get; set; }
    }
    
    /// <summary>
    /// Members absent from a message stay null, zero or false, so check nullable ones before use.
    /// </summary>
    [DataContract(Namespace=DataNamespaces.Types)]
    public class Geocache {
        [DataMember] public string Code { get; set; }
        [DataMember] public string Name { get; set; }
        /// <summary>
        /// Nullable, so a nil value arrives as null rather than false.
        /// </summary>
        [DataMember] public bool? Available { get; set; }
        [DataMember] public DateTime DateCreated { get; set; }
        [DataMember] public string ShortDescription { get; set; }
        [DataMember] public string LongDescription { get; set; }
        [DataMember] public bool LongDescriptionIsHtml { get; set; }
        [DataMember] public double Difficulty { get; set; }
        [DataMember] public double Terrain { get; set; }
        [DataMember] public string EncodedHints { get; set; }
        /// <summary>
        /// Latitude and Longitude are nullable, so a geocache may arrive without coordinates; check
        /// HasValue before building a position.
        /// </summary>
        [DataMember] public double? Latitude { get; set; }
        [DataMember] public double? Longitude { get; set; }
        [DataMember] public Member Owner { get; set; }
        [DataMember] public int? FavoritePoints { get; set; }
        [DataMember] public bool? HasbeenFoundbyUser { get; set; }
        /// <summary>
        /// A collection is only created when its element is present; otherwise the property stays
        /// null.
        /// </summary>
        [DataMember] public ObservableCollection<GeocacheLog> GeocacheLogs { get; set; }
        [DataMember] public ObservableCollection<Attribute> Attributes { get; set; }
        [DataMember] public ObservableCollection<UserWaypoint> UserWaypoints { get; set; }
        [DataMember] public ObservableCollection<AdditionalWaypoint> AdditionalWaypoints { get; set; }
        [DataMember] public int ImageCount { get; set; }
        [DataMember] public ObservableCollection<ImageData> Images { get; set; }
        [DataMember] public string GeocacheNote { get; set; }
        /// <summary>
        /// CacheType and ContainerType are objects holding only a numeric id.
        /// </summary>
        [DataMember] public GeocacheType CacheType { get; set; }
        [DataMember] public ContainerType ContainerType { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class GeocacheLog {
        /// <summary>
        /// Guid is Guid.Empty when the element is missing.
        /// </summary>
        [DataMember] public Guid Guid { get; set; }
        [DataMember] public string CacheCode { get; set; }
        [DataMember] public DateTime VisitDate { get; set; }
        [DataMember] public Member Finder { get; set; }
        [DataMember] public string LogText { get; set; }
        [DataMember] public WptLogType LogType { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class Member {
        /// <summary>
        /// Id, FindCount and HideCount are nullable; PublicGuid is not.
        /// </summary>
        [DataMember] public long? Id { get; set; }
        [DataMember] public Guid PublicGuid { get; set; }
        [DataMember] public string UserName { get; set; }
        [DataMember] public string AvatarUrl { get; set; }
        [DataMember] public int? FindCount { get; set; }
        [DataMember] public int? HideCount { get; set; }
        /// <summary>
        /// MemberType wraps just its name string.
        /// </summary>
        [DataMember] public MemberType MemberType { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class MemberType {
        [DataMember] public string MemberTypeName { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class WptLogType {
        /// <summary>
        /// WptLogType carries both the numeric id and a display name, unlike GeocacheType and
        /// ContainerType.
        /// </summary>
        [DataMember] public long WptLogTypeId { get; set; }
        [DataMember] public string WptLogTypeName { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class GeocacheType {
        [DataMember] public long GeocacheTypeId { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class ContainerType {
        [DataMember] public long ContainerTypeId { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class Attribute {
        /// <summary>
        /// Holds a type id and its IsOn flag; names for the ids are not part of these contracts.
        /// </summary>
        [DataMember] public int AttributeTypeID { get; set; }
        [DataMember] public bool IsOn { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class UserWaypoint {
        [DataMember] public string Description { get; set; }
        /// <summary>
        /// UserWaypoint coordinates are plain doubles, so a missing value reads as 0, unlike the
        /// nullable pair on AdditionalWaypoint.
        /// </summary>
        [DataMember] public double Latitude { get; set; }
        [DataMember] public double Longitude { get; set; }
        [DataMember] public DateTime UTCDate { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class AdditionalWaypoint {
        [DataMember] public string Code { get; set; }
        [DataMember] public string Comment { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string Type { get; set; }
        [DataMember] public DateTime UTCEnteredDate { get; set; }
        /// <summary>
        /// Nullable, so an additional waypoint may have no coordinates.
        /// </summary>
        [DataMember] public double? Latitude { get; set; }
        [DataMember] public double? Longitude { get; set; }
        [DataMember] public long WptTypeID { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class ImageData {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string Url { get; set; }
        [DataMember] public string MobileUrl { get; set; }
        [DataMember] public string ThumbUrl { get; set; }
    }
    
    /// <summary>
    /// Trackable nests the owner as a Member and its images and logs as collections.
    /// </summary>
    [DataContract(Namespace=DataNamespaces.Types)]
    public class Trackable {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Code { get; set; }
        [DataMember] public string TrackingCode { get; set; }
        [DataMember] public string CurrentGeocacheCode { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string CurrentGoal { get; set; }
        [DataMember] public Member OriginalOwner { get; set; }
        [DataMember] public DateTime DateCreated { get; set; }
        [DataMember] public ObservableCollection<ImageData> Images { get; set; }
        [DataMember] public ObservableCollection<TrackableLog> TrackableLogs { get; set; }
    }
    
    /// <summary>
    /// Has no members, so the serializer skips the contents of each log element and only empty
    /// objects reach the collection.
    /// </summary>
    [DataContract(Namespace=DataNamespaces.Types)]
    public class TrackableLog { }
    
    /// <summary>
    /// PQData describes one saved query: its GUID, name, count and last generation time.
    /// </summary>
    [DataContract(Namespace=DataNamespaces.Types)]
    public class PQData {
        [DataMember] public Guid GUID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int PQCount { get; set; }
        [DataMember] public DateTime DateLastGenerated { get; set; }
    }
    
    /// <summary>
    /// Holds only plain values; the memory figures are ints, and total memory is a double in MB.
    /// </summary>
    [DataContract(Namespace=DataNamespaces.Types)]
    public class DeviceData {
        [DataMember] public string DeviceUniqueId { get; set; }
        [DataMember] public string ApplicationSoftwareVersion { get; set; }
        [DataMember] public int ApplicationCurrentMemoryUsage { get; set; }
        [DataMember] public int ApplicationPeakMemoryUsage { get; set; }
        [DataMember] public string DeviceManufacturer { get; set; }
        [DataMember] public string DeviceName { get; set; }
        [DataMember] public string DeviceOperatingSystem { get; set; }
        [DataMember] public double DeviceTotalMemoryInMB { get; set; }
        [DataMember] public string MobileHardwareVersion { get; set; }
    }
    
    /// <summary>
    /// A bare coordinate pair with non-nullable doubles.
    /// </summary>
    [DataContract(Namespace=DataNamespaces.Types)]
    public class LatLngPoint {
        [DataMember] public double Latitude { get; set; }
        [DataMember] public double Longitude { get; set; }
    }
    
    /// <summary>
    /// UserProfile joins the Member record with FavoritePointsData, which here holds only
    /// PointsAvailable.
    /// </summary>
    [DataContract(Namespace=DataNamespaces.Types)]
    public class UserProfile {
        [DataMember] public Member User { get; set; }
        [DataMember] public FavoritePointsData FavoritePoints { get; set; }
    }
    
    [DataContract(Namespace=DataNamespaces.Types)]
    public class FavoritePointsData {
        [DataMember] public int PointsAvailable { get; set; }
    }
}
