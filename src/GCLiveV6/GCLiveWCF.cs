#pragma warning disable 1591

namespace MyTrax.GCLiveV6 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SaveUserWaypointResponse", Namespace="http://www.geocaching.com/Geocaching.Live/data")]
    public class SaveUserWaypointResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private StatusResponse StatusField;
        
        private UserWaypoint NewWaypointField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StatusResponse Status {
            get {
                return this.StatusField;
            }
            set {
                if ((object.ReferenceEquals(this.StatusField, value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public UserWaypoint NewWaypoint {
            get {
                return this.NewWaypointField;
            }
            set {
                if ((object.ReferenceEquals(this.NewWaypointField, value) != true)) {
                    this.NewWaypointField = value;
                    this.RaisePropertyChanged("NewWaypoint");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
            if ((handler != null)) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GetUsersGeocacheLogsRequest", Namespace="http://www.geocaching.com/Geocaching.Live/data")]
    public class GetUsersGeocacheLogsRequest : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string AccessTokenField;
        
        private string UsernameField;
        
        private DateRange RangeField;
        
        private System.Collections.ObjectModel.ObservableCollection<long> LogTypesField;
        
        private bool ExcludeArchivedField;
        
        private int StartIndexField;
        
        private int MaxPerPageField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccessToken {
            get {
                return this.AccessTokenField;
            }
            set {
                if ((object.ReferenceEquals(this.AccessTokenField, value) != true)) {
                    this.AccessTokenField = value;
                    this.RaisePropertyChanged("AccessToken");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Username {
            get {
                return this.UsernameField;
            }
            set {
                if ((object.ReferenceEquals(this.UsernameField, value) != true)) {
                    this.UsernameField = value;
                    this.RaisePropertyChanged("Username");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public DateRange Range {
            get {
                return this.RangeField;
            }
            set {
                if ((object.ReferenceEquals(this.RangeField, value) != true)) {
                    this.RangeField = value;
                    this.RaisePropertyChanged("Range");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Collections.ObjectModel.ObservableCollection<long> LogTypes {
            get {
                return this.LogTypesField;
            }
            set {
                if ((object.ReferenceEquals(this.LogTypesField, value) != true)) {
                    this.LogTypesField = value;
                    this.RaisePropertyChanged("LogTypes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool ExcludeArchived {
            get {
                return this.ExcludeArchivedField;
            }
            set {
                if ((this.ExcludeArchivedField.Equals(value) != true)) {
                    this.ExcludeArchivedField = value;
                    this.RaisePropertyChanged("ExcludeArchived");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public int StartIndex {
            get {
                return this.StartIndexField;
            }
            set {
                if ((this.StartIndexField.Equals(value) != true)) {
                    this.StartIndexField = value;
                    this.RaisePropertyChanged("StartIndex");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public int MaxPerPage {
            get {
                return this.MaxPerPageField;
            }
            set {
                if ((this.MaxPerPageField.Equals(value) != true)) {
                    this.MaxPerPageField = value;
                    this.RaisePropertyChanged("MaxPerPage");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
            if ((handler != null)) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DateRange", Namespace="http://www.geocaching.com/Geocaching.Live/data")]
    public class DateRange : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.Nullable<System.DateTime> EndDateField;
        
        private System.Nullable<System.DateTime> StartDateField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndDate {
            get {
                return this.EndDateField;
            }
            set {
                if ((this.EndDateField.Equals(value) != true)) {
                    this.EndDateField = value;
                    this.RaisePropertyChanged("EndDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartDate {
            get {
                return this.StartDateField;
            }
            set {
                if ((this.StartDateField.Equals(value) != true)) {
                    this.StartDateField = value;
                    this.RaisePropertyChanged("StartDate");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
            if ((handler != null)) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GetMoreGeocachesRequest", Namespace="http://www.geocaching.com/Geocaching.Live/data")]
    public class GetMoreGeocachesRequest : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string AccessTokenField;
        
        private bool IsLiteField;
        
        private int StartIndexField;
        
        private int MaxPerPageField;
        
        private System.Nullable<int> GeocacheLogCountField;
        
        private System.Nullable<int> TrackableLogCountField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccessToken {
            get {
                return this.AccessTokenField;
            }
            set {
                if ((object.ReferenceEquals(this.AccessTokenField, value) != true)) {
                    this.AccessTokenField = value;
                    this.RaisePropertyChanged("AccessToken");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsLite {
            get {
                return this.IsLiteField;
            }
            set {
                if ((this.IsLiteField.Equals(value) != true)) {
                    this.IsLiteField = value;
                    this.RaisePropertyChanged("IsLite");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StartIndex {
            get {
                return this.StartIndexField;
            }
            set {
                if ((this.StartIndexField.Equals(value) != true)) {
                    this.StartIndexField = value;
                    this.RaisePropertyChanged("StartIndex");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int MaxPerPage {
            get {
                return this.MaxPerPageField;
            }
            set {
                if ((this.MaxPerPageField.Equals(value) != true)) {
                    this.MaxPerPageField = value;
                    this.RaisePropertyChanged("MaxPerPage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.Nullable<int> GeocacheLogCount {
            get {
                return this.GeocacheLogCountField;
            }
            set {
                if ((this.GeocacheLogCountField.Equals(value) != true)) {
                    this.GeocacheLogCountField = value;
                    this.RaisePropertyChanged("GeocacheLogCount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public System.Nullable<int> TrackableLogCount {
            get {
                return this.TrackableLogCountField;
            }
            set {
                if ((this.TrackableLogCountField.Equals(value) != true)) {
                    this.TrackableLogCountField = value;
                    this.RaisePropertyChanged("TrackableLogCount");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
            if ((handler != null)) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SearchForGeocachesRequest", Namespace="http://www.geocaching.com/Geocaching.Live/data")]
    public class SearchForGeocachesRequest : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string AccessTokenField;
        
        private bool IsLiteField;
        
        private int MaxPerPageField;
        
        private System.Nullable<int> GeocacheLogCountField;
        
        private System.Nullable<int> TrackableLogCountField;
        
        private PointRadiusFilter PointRadiusField;
        
        private NotFoundByUsersFilter NotFoundByUsersField;
        
        private TerrainFilter TerrainField;
        
        private GeocacheNameFilter GeocacheNameField;
        
        private DifficultyFilter DifficultyField;
        
        private CacheCodeFilter CacheCodeField;
        
        private GeocacheTypeFilter GeocacheTypeField;
        
        private GeocacheContainerSizeFilter GeocacheContainerSizeField;
        
        private GeocacheExclusionsFilter GeocacheExclusionsField;
        
        private FavoritePointsFilter FavoritePointsField;
        
        private HiddenByUsersFilter HiddenByUsersField;
        
        private NotHiddenByUsersFilter NotHiddenByUsersField;
        
        private ViewportFilter ViewportField;
        
        private BookmarksExcludeFilter BookmarksExcludeField;
        
        private TrackableCountFilter TrackableCountField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccessToken {
            get {
                return this.AccessTokenField;
            }
            set {
                if ((object.ReferenceEquals(this.AccessTokenField, value) != true)) {
                    this.AccessTokenField = value;
                    this.RaisePropertyChanged("AccessToken");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsLite {
            get {
                return this.IsLiteField;
            }
            set {
                if ((this.IsLiteField.Equals(value) != true)) {
                    this.IsLiteField = value;
                    this.RaisePropertyChanged("IsLite");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxPerPage {
            get {
                return this.MaxPerPageField;
            }
            set {
                if ((this.MaxPerPageField.Equals(value) != true)) {
                    this.MaxPerPageField = value;
                    this.RaisePropertyChanged("MaxPerPage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<int> GeocacheLogCount {
            get {
                return this.GeocacheLogCountField;
            }
            set {
                if ((this.GeocacheLogCountField.Equals(value) != true)) {
                    this.GeocacheLogCountField = value;
                    this.RaisePropertyChanged("GeocacheLogCount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public System.Nullable<int> TrackableLogCount {
            get {
                return this.TrackableLogCountField;
            }
            set {
                if ((this.TrackableLogCountField.Equals(value) != true)) {
                    this.TrackableLogCountField = value;
                    this.RaisePropertyChanged("TrackableLogCount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public PointRadiusFilter PointRadius {
            get {
                return this.PointRadiusField;
            }
            set {
                if ((object.ReferenceEquals(this.PointRadiusField, value) != true)) {
                    this.PointRadiusField = value;
                    this.RaisePropertyChanged("PointRadius");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public NotFoundByUsersFilter NotFoundByUsers {
            get {
                return this.NotFoundByUsersField;
            }
            set {
                if ((object.ReferenceEquals(this.NotFoundByUsersField, value) != true)) {
                    this.NotFoundByUsersField = value;
                    this.RaisePropertyChanged("NotFoundByUsers");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public TerrainFilter Terrain {
            get {
                return this.TerrainField;
            }
            set {
                if ((object.ReferenceEquals(this.TerrainField, value) != true)) {
                    this.TerrainField = value;
                    this.RaisePropertyChanged("Terrain");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public GeocacheNameFilter GeocacheName {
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public DifficultyFilter Difficulty {
            get {
                return this.DifficultyField;
            }
            set {
                if ((object.ReferenceEquals(this.DifficultyField, value) != true)) {
                    this.DifficultyField = value;
                    this.RaisePropertyChanged("Difficulty");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=10)]
        public CacheCodeFilter CacheCode {
            get {
                return this.CacheCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.CacheCodeField, value) != true)) {
                    this.CacheCodeField = value;
                    this.RaisePropertyChanged("CacheCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=11)]
        public GeocacheTypeFilter GeocacheType {
            get {
                return this.GeocacheTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.GeocacheTypeField, value) != true)) {
                    this.GeocacheTypeField = value;
                    this.RaisePropertyChanged("GeocacheType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=12)]
        public GeocacheContainerSizeFilter GeocacheContainerSize {
            get {
                return this.GeocacheContainerSizeField;
            }
            set {
                if ((object.ReferenceEquals(this.GeocacheContainerSizeField, value) != true)) {
                    this.GeocacheContainerSizeField = value;
                    this.RaisePropertyChanged("GeocacheContainerSize");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=13)]
        public GeocacheExclusionsFilter GeocacheExclusions {
            get {
                return this.GeocacheExclusionsField;
            }
            set {
                if ((object.ReferenceEquals(this.GeocacheExclusionsField, value) != true)) {
                    this.GeocacheExclusionsField = value;
                    this.RaisePropertyChanged("GeocacheExclusions");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=14)]
        public FavoritePointsFilter FavoritePoints {
            get {
                return this.FavoritePointsField;
            }
            set {
                if ((object.ReferenceEquals(this.FavoritePointsField, value) != true)) {
                    this.FavoritePointsField = value;
                    this.RaisePropertyChanged("FavoritePoints");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=15)]
        public HiddenByUsersFilter HiddenByUsers {
            get {
                return this.HiddenByUsersField;
            }
            set {
                if ((object.ReferenceEquals(this.HiddenByUsersField, value) != true)) {
                    this.HiddenByUsersField = value;
                    this.RaisePropertyChanged("HiddenByUsers");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=16)]
        public NotHiddenByUsersFilter NotHiddenByUsers {
            get {
                return this.NotHiddenByUsersField;
            }
            set {
                if ((object.ReferenceEquals(this.NotHiddenByUsersField, value) != true)) {
                    this.NotHiddenByUsersField = value;
                    this.RaisePropertyChanged("NotHiddenByUsers");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=17)]
        public ViewportFilter Viewport {
            get {
                return this.ViewportField;
            }
            set {
                if ((object.ReferenceEquals(this.ViewportField, value) != true)) {
                    this.ViewportField = value;
                    this.RaisePropertyChanged("Viewport");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=18)]
        public BookmarksExcludeFilter BookmarksExclude {
            get {
                return this.BookmarksExcludeField;
            }
            set {
                if ((object.ReferenceEquals(this.BookmarksExcludeField, value) != true)) {
                    this.BookmarksExcludeField = value;
                    this.RaisePropertyChanged("BookmarksExclude");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=19)]
        public TrackableCountFilter TrackableCount {
            get {
                return this.TrackableCountField;
            }
            set {
                if ((object.ReferenceEquals(this.TrackableCountField, value) != true)) {
                    this.TrackableCountField = value;
                    this.RaisePropertyChanged("TrackableCount");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
            if ((handler != null)) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GetAnotherUsersProfileRequest", Namespace="http://www.geocaching.com/Geocaching.Live/data")]
    public class GetAnotherUsersProfileRequest : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string AccessTokenField;
        
        private long UserIDField;
        
        private UserProfileOptions ProfileOptionsField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccessToken {
            get {
                return this.AccessTokenField;
            }
            set {
                if ((object.ReferenceEquals(this.AccessTokenField, value) != true)) {
                    this.AccessTokenField = value;
                    this.RaisePropertyChanged("AccessToken");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long UserID {
            get {
                return this.UserIDField;
            }
            set {
                if ((this.UserIDField.Equals(value) != true)) {
                    this.UserIDField = value;
                    this.RaisePropertyChanged("UserID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public UserProfileOptions ProfileOptions {
            get {
                return this.ProfileOptionsField;
            }
            set {
                if ((object.ReferenceEquals(this.ProfileOptionsField, value) != true)) {
                    this.ProfileOptionsField = value;
                    this.RaisePropertyChanged("ProfileOptions");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
            if ((handler != null)) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserProfileOptions", Namespace="http://schemas.datacontract.org/2004/07/Tucson.Geocaching.WCF.API.Geocaching." +
        "Types")]
    public class UserProfileOptions : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool ChallengesDataField;
        
        private bool FavoritePointsDataField;
        
        private bool GeocacheDataField;
        
        private bool PublicProfileDataField;
        
        private bool SouvenirDataField;
        
        private bool TrackableDataField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ChallengesData {
            get {
                return this.ChallengesDataField;
            }
            set {
                if ((this.ChallengesDataField.Equals(value) != true)) {
                    this.ChallengesDataField = value;
                    this.RaisePropertyChanged("ChallengesData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FavoritePointsData {
            get {
                return this.FavoritePointsDataField;
            }
            set {
                if ((this.FavoritePointsDataField.Equals(value) != true)) {
                    this.FavoritePointsDataField = value;
                    this.RaisePropertyChanged("FavoritePointsData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GeocacheData {
            get {
                return this.GeocacheDataField;
            }
            set {
                if ((this.GeocacheDataField.Equals(value) != true)) {
                    this.GeocacheDataField = value;
                    this.RaisePropertyChanged("GeocacheData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PublicProfileData {
            get {
                return this.PublicProfileDataField;
            }
            set {
                if ((this.PublicProfileDataField.Equals(value) != true)) {
                    this.PublicProfileDataField = value;
                    this.RaisePropertyChanged("PublicProfileData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SouvenirData {
            get {
                return this.SouvenirDataField;
            }
            set {
                if ((this.SouvenirDataField.Equals(value) != true)) {
                    this.SouvenirDataField = value;
                    this.RaisePropertyChanged("SouvenirData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TrackableData {
            get {
                return this.TrackableDataField;
            }
            set {
                if ((this.TrackableDataField.Equals(value) != true)) {
                    this.TrackableDataField = value;
                    this.RaisePropertyChanged("TrackableData");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler _PC;
                System.ComponentModel.PropertyChangedEventHandler _PCB = this.PropertyChangedField;
                do {
                    _PC = _PCB;
                    _PCB = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField,
                        ((System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(_PC, value)), _PC);
                }
                while ((_PCB != _PC));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedField;
            if ((handler != null)) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

#pragma warning restore 1591
