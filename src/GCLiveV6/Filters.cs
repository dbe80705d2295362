namespace MyTrax.GCLiveV6 {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PointRadiusFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.Ty" +
        "pes")]
    public class PointRadiusFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private long DistanceInMetersField;
        
        private MyTrax.GCLiveV6.LatLngPoint PointField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long DistanceInMeters {
            get {
                return this.DistanceInMetersField;
            }
            set {
                if ((this.DistanceInMetersField.Equals(value) != true)) {
                    this.DistanceInMetersField = value;
                    this.RaisePropertyChanged("DistanceInMeters");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MyTrax.GCLiveV6.LatLngPoint Point {
            get {
                return this.PointField;
            }
            set {
                if ((object.ReferenceEquals(this.PointField, value) != true)) {
                    this.PointField = value;
                    this.RaisePropertyChanged("Point");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NotFoundByUsersFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.Ty" +
        "pes")]
    public class NotFoundByUsersFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Collections.ObjectModel.ObservableCollection<string> UserNamesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> UserNames {
            get {
                return this.UserNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.UserNamesField, value) != true)) {
                    this.UserNamesField = value;
                    this.RaisePropertyChanged("UserNames");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TerrainFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.Typ" +
        "es")]
    public class TerrainFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Nullable<double> MinTerrainField;
        
        private System.Nullable<double> MaxTerrainField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> MinTerrain {
            get {
                return this.MinTerrainField;
            }
            set {
                if ((this.MinTerrainField.Equals(value) != true)) {
                    this.MinTerrainField = value;
                    this.RaisePropertyChanged("MinTerrain");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Nullable<double> MaxTerrain {
            get {
                return this.MaxTerrainField;
            }
            set {
                if ((this.MaxTerrainField.Equals(value) != true)) {
                    this.MaxTerrainField = value;
                    this.RaisePropertyChanged("MaxTerrain");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GeocacheNameFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.Ty" +
        "pes")]
    public class GeocacheNameFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private string GeocacheNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GeocacheName {
            get {
                return this.GeocacheNameField;
            }
            set {
                if ((object.ReferenceEquals(this.GeocacheNameField, value) != true)) {
                    this.GeocacheNameField = value;
                    this.RaisePropertyChanged("GeocacheName");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DifficultyFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.T" +
        "ypes")]
    public class DifficultyFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Nullable<double> MinDifficultyField;
        
        private System.Nullable<double> MaxDifficultyField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> MinDifficulty {
            get {
                return this.MinDifficultyField;
            }
            set {
                if ((this.MinDifficultyField.Equals(value) != true)) {
                    this.MinDifficultyField = value;
                    this.RaisePropertyChanged("MinDifficulty");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Nullable<double> MaxDifficulty {
            get {
                return this.MaxDifficultyField;
            }
            set {
                if ((this.MaxDifficultyField.Equals(value) != true)) {
                    this.MaxDifficultyField = value;
                    this.RaisePropertyChanged("MaxDifficulty");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CacheCodeFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.Ty" +
        "pes")]
    public class CacheCodeFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Collections.ObjectModel.ObservableCollection<string> CacheCodesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> CacheCodes {
            get {
                return this.CacheCodesField;
            }
            set {
                if ((object.ReferenceEquals(this.CacheCodesField, value) != true)) {
                    this.CacheCodesField = value;
                    this.RaisePropertyChanged("CacheCodes");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GeocacheTypeFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.Ty" +
        "pes")]
    public class GeocacheTypeFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Collections.ObjectModel.ObservableCollection<long> GeocacheTypeIdsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<long> GeocacheTypeIds {
            get {
                return this.GeocacheTypeIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.GeocacheTypeIdsField, value) != true)) {
                    this.GeocacheTypeIdsField = value;
                    this.RaisePropertyChanged("GeocacheTypeIds");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GeocacheContainerSizeFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocach" +
        "ing.Types")]
    public class GeocacheContainerSizeFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Collections.ObjectModel.ObservableCollection<long> GeocacheContainerSizeIdsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<long> GeocacheContainerSizeIds {
            get {
                return this.GeocacheContainerSizeIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.GeocacheContainerSizeIdsField, value) != true)) {
                    this.GeocacheContainerSizeIdsField = value;
                    this.RaisePropertyChanged("GeocacheContainerSizeIds");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GeocacheExclusionsFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching" +
        ".Types")]
    public class GeocacheExclusionsFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Nullable<bool> ArchivedField;
        
        private System.Nullable<bool> AvailableField;
        
        private System.Nullable<bool> PremiumField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> Archived {
            get {
                return this.ArchivedField;
            }
            set {
                if ((this.ArchivedField.Equals(value) != true)) {
                    this.ArchivedField = value;
                    this.RaisePropertyChanged("Archived");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> Available {
            get {
                return this.AvailableField;
            }
            set {
                if ((this.AvailableField.Equals(value) != true)) {
                    this.AvailableField = value;
                    this.RaisePropertyChanged("Available");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> Premium {
            get {
                return this.PremiumField;
            }
            set {
                if ((this.PremiumField.Equals(value) != true)) {
                    this.PremiumField = value;
                    this.RaisePropertyChanged("Premium");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FavoritePointsFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocachin" +
        "g.Types")]
    public class FavoritePointsFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Nullable<int> MinFavoritePointsField;
        
        private System.Nullable<int> MaxFavoritePointsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MinFavoritePoints {
            get {
                return this.MinFavoritePointsField;
            }
            set {
                if ((this.MinFavoritePointsField.Equals(value) != true)) {
                    this.MinFavoritePointsField = value;
                    this.RaisePropertyChanged("MinFavoritePoints");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Nullable<int> MaxFavoritePoints {
            get {
                return this.MaxFavoritePointsField;
            }
            set {
                if ((this.MaxFavoritePointsField.Equals(value) != true)) {
                    this.MaxFavoritePointsField = value;
                    this.RaisePropertyChanged("MaxFavoritePoints");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HiddenByUsersFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.Ty" +
        "pes")]
    public class HiddenByUsersFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Collections.ObjectModel.ObservableCollection<string> UserNamesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> UserNames {
            get {
                return this.UserNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.UserNamesField, value) != true)) {
                    this.UserNamesField = value;
                    this.RaisePropertyChanged("UserNames");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NotHiddenByUsersFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching" +
        ".Types")]
    public class NotHiddenByUsersFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Collections.ObjectModel.ObservableCollection<string> UserNamesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> UserNames {
            get {
                return this.UserNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.UserNamesField, value) != true)) {
                    this.UserNamesField = value;
                    this.RaisePropertyChanged("UserNames");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ViewportFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.T" +
        "ypes")]
    public class ViewportFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private MyTrax.GCLiveV6.LatLngPoint BottomRightField;
        
        private MyTrax.GCLiveV6.LatLngPoint TopLeftField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MyTrax.GCLiveV6.LatLngPoint BottomRight {
            get {
                return this.BottomRightField;
            }
            set {
                if ((object.ReferenceEquals(this.BottomRightField, value) != true)) {
                    this.BottomRightField = value;
                    this.RaisePropertyChanged("BottomRight");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MyTrax.GCLiveV6.LatLngPoint TopLeft {
            get {
                return this.TopLeftField;
            }
            set {
                if ((object.ReferenceEquals(this.TopLeftField, value) != true)) {
                    this.TopLeftField = value;
                    this.RaisePropertyChanged("TopLeft");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BookmarksExcludeFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF." +
        "API.Geocaching.Types")]
    public class BookmarksExcludeFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Collections.ObjectModel.ObservableCollection<int> BookmarkListIDsField;
        
        private bool ExcludeIgnoreListField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<int> BookmarkListIDs {
            get {
                return this.BookmarkListIDsField;
            }
            set {
                if ((object.ReferenceEquals(this.BookmarkListIDsField, value) != true)) {
                    this.BookmarkListIDsField = value;
                    this.RaisePropertyChanged("BookmarkListIDs");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExcludeIgnoreList {
            get {
                return this.ExcludeIgnoreListField;
            }
            set {
                if ((this.ExcludeIgnoreListField.Equals(value) != true)) {
                    this.ExcludeIgnoreListField = value;
                    this.RaisePropertyChanged("ExcludeIgnoreList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TrackableCountFilter", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching.Ty" +
        "pes")]
    public class TrackableCountFilter : MyTrax.GCLiveV6.BaseGeocacheFilter {
        
        private System.Nullable<int> MinTrackablesField;
        
        private System.Nullable<int> MaxTrackablesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MinTrackables {
            get {
                return this.MinTrackablesField;
            }
            set {
                if ((this.MinTrackablesField.Equals(value) != true)) {
                    this.MinTrackablesField = value;
                    this.RaisePropertyChanged("MinTrackables");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Nullable<int> MaxTrackables {
            get {
                return this.MaxTrackablesField;
            }
            set {
                if ((this.MaxTrackablesField.Equals(value) != true)) {
                    this.MaxTrackablesField = value;
                    this.RaisePropertyChanged("MaxTrackables");
                }
            }
        }
    }
}
