namespace MyTrax.GCLiveV6 {
    using System;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class LiveClient : System.ServiceModel.ClientBase<ILive>, ILive {
        private BeginOperationDelegate onBeginGetMembershipTypesDelegate;
        private EndOperationDelegate onEndGetMembershipTypesDelegate;
        private System.Threading.SendOrPostCallback onGetMembershipTypesCompletedDelegate;
        private BeginOperationDelegate onBeginGetAPILimitsDelegate;
        private EndOperationDelegate onEndGetAPILimitsDelegate;
        private System.Threading.SendOrPostCallback onGetAPILimitsCompletedDelegate;
        private BeginOperationDelegate onBeginGetSiteStatsDelegate;
        private EndOperationDelegate onEndGetSiteStatsDelegate;
        private System.Threading.SendOrPostCallback onGetSiteStatsCompletedDelegate;
        private BeginOperationDelegate onBeginGetServerDetailsDelegate;
        private EndOperationDelegate onEndGetServerDetailsDelegate;
        private System.Threading.SendOrPostCallback onGetServerDetailsCompletedDelegate;
        private BeginOperationDelegate onBeginGetStatusMessagesDelegate;
        private EndOperationDelegate onEndGetStatusMessagesDelegate;
        private System.Threading.SendOrPostCallback onGetStatusMessagesCompletedDelegate;
        private BeginOperationDelegate onBeginGetImagesForGeocacheDelegate;
        private EndOperationDelegate onEndGetImagesForGeocacheDelegate;
        private System.Threading.SendOrPostCallback onGetImagesForGeocacheCompletedDelegate;
        private BeginOperationDelegate onBeginGetWptLogTypesDelegate;
        private EndOperationDelegate onEndGetWptLogTypesDelegate;
        private System.Threading.SendOrPostCallback onGetWptLogTypesCompletedDelegate;
        private BeginOperationDelegate onBeginGetGeocacheTypesDelegate;
        private EndOperationDelegate onEndGetGeocacheTypesDelegate;
        private System.Threading.SendOrPostCallback onGetGeocacheTypesCompletedDelegate;
        private BeginOperationDelegate onBeginGetGeocacheDataTypesDelegate;
        private EndOperationDelegate onEndGetGeocacheDataTypesDelegate;
        private System.Threading.SendOrPostCallback onGetGeocacheDataTypesCompletedDelegate;
        private BeginOperationDelegate onBeginGetPocketQueryListDelegate;
        private EndOperationDelegate onEndGetPocketQueryListDelegate;
        private System.Threading.SendOrPostCallback onGetPocketQueryListCompletedDelegate;
        private BeginOperationDelegate onBeginGetPocketQueryDataDelegate;
        private EndOperationDelegate onEndGetPocketQueryDataDelegate;
        private System.Threading.SendOrPostCallback onGetPocketQueryDataCompletedDelegate;
        private BeginOperationDelegate onBeginGetPocketQueryUrlsDelegate;
        private EndOperationDelegate onEndGetPocketQueryUrlsDelegate;
        private System.Threading.SendOrPostCallback onGetPocketQueryUrlsCompletedDelegate;
        private BeginOperationDelegate onBeginGetPocketQueryZippedFileDelegate;
        private EndOperationDelegate onEndGetPocketQueryZippedFileDelegate;
        private System.Threading.SendOrPostCallback onGetPocketQueryZippedFileCompletedDelegate;
        private BeginOperationDelegate onBeginGetTrackablesByTrackingNumberDelegate;
        private EndOperationDelegate onEndGetTrackablesByTrackingNumberDelegate;
        private System.Threading.SendOrPostCallback onGetTrackablesByTrackingNumberCompletedDelegate;
        private BeginOperationDelegate onBeginGetTrackablesByTBCodeDelegate;
        private EndOperationDelegate onEndGetTrackablesByTBCodeDelegate;
        private System.Threading.SendOrPostCallback onGetTrackablesByTBCodeCompletedDelegate;
        private BeginOperationDelegate onBeginGetTrackablesInCacheDelegate;
        private EndOperationDelegate onEndGetTrackablesInCacheDelegate;
        private System.Threading.SendOrPostCallback onGetTrackablesInCacheCompletedDelegate;
        private BeginOperationDelegate onBeginGetTrackableTravelListDelegate;
        private EndOperationDelegate onEndGetTrackableTravelListDelegate;
        private System.Threading.SendOrPostCallback onGetTrackableTravelListCompletedDelegate;
        private BeginOperationDelegate onBeginGetAttributeTypesDataDelegate;
        private EndOperationDelegate onEndGetAttributeTypesDataDelegate;
        private System.Threading.SendOrPostCallback onGetAttributeTypesDataCompletedDelegate;
        private BeginOperationDelegate onBeginGetUserCredentialsDelegate;
        private EndOperationDelegate onEndGetUserCredentialsDelegate;
        private System.Threading.SendOrPostCallback onGetUserCredentialsCompletedDelegate;
        private BeginOperationDelegate onBeginDeleteCacheNoteDelegate;
        private EndOperationDelegate onEndDeleteCacheNoteDelegate;
        private System.Threading.SendOrPostCallback onDeleteCacheNoteCompletedDelegate;
        private BeginOperationDelegate onBeginGetGeocacheLogsByCacheCodeDelegate;
        private EndOperationDelegate onEndGetGeocacheLogsByCacheCodeDelegate;
        private System.Threading.SendOrPostCallback onGetGeocacheLogsByCacheCodeCompletedDelegate;
        private BeginOperationDelegate onBeginGetTrackableLogsByTBCodeDelegate;
        private EndOperationDelegate onEndGetTrackableLogsByTBCodeDelegate;
        private System.Threading.SendOrPostCallback onGetTrackableLogsByTBCodeCompletedDelegate;
        private BeginOperationDelegate onBeginGetUsersCacheNotesDelegate;
        private EndOperationDelegate onEndGetUsersCacheNotesDelegate;
        private System.Threading.SendOrPostCallback onGetUsersCacheNotesCompletedDelegate;
        private BeginOperationDelegate onBeginGetUserWaypointsDelegate;
        private EndOperationDelegate onEndGetUserWaypointsDelegate;
        private System.Threading.SendOrPostCallback onGetUserWaypointsCompletedDelegate;
        private BeginOperationDelegate onBeginDeleteUserWaypointDelegate;
        private EndOperationDelegate onEndDeleteUserWaypointDelegate;
        private System.Threading.SendOrPostCallback onDeleteUserWaypointCompletedDelegate;
        private BeginOperationDelegate onBeginGetCacheByTileGuidDelegate;
        private EndOperationDelegate onEndGetCacheByTileGuidDelegate;
        private System.Threading.SendOrPostCallback onGetCacheByTileGuidCompletedDelegate;
        private BeginOperationDelegate onBeginAddFavoritePointToCacheDelegate;
        private EndOperationDelegate onEndAddFavoritePointToCacheDelegate;
        private System.Threading.SendOrPostCallback onAddFavoritePointToCacheCompletedDelegate;
        private BeginOperationDelegate onBeginRemoveFavoritePointFromCacheDelegate;
        private EndOperationDelegate onEndRemoveFavoritePointFromCacheDelegate;
        private System.Threading.SendOrPostCallback onRemoveFavoritePointFromCacheCompletedDelegate;
        private BeginOperationDelegate onBeginGetUsersFavoritePointsDelegate;
        private EndOperationDelegate onEndGetUsersFavoritePointsDelegate;
        private System.Threading.SendOrPostCallback onGetUsersFavoritePointsCompletedDelegate;
        private BeginOperationDelegate onBeginGetUsersWhoFavoritedCacheDelegate;
        private EndOperationDelegate onEndGetUsersWhoFavoritedCacheDelegate;
        private System.Threading.SendOrPostCallback onGetUsersWhoFavoritedCacheCompletedDelegate;
        private BeginOperationDelegate onBeginGetCacheIdsFavoritedByUserDelegate;
        private EndOperationDelegate onEndGetCacheIdsFavoritedByUserDelegate;
        private System.Threading.SendOrPostCallback onGetCacheIdsFavoritedByUserCompletedDelegate;
        private BeginOperationDelegate onBeginGetCachesFavoritedByUserDelegate;
        private EndOperationDelegate onEndGetCachesFavoritedByUserDelegate;
        private System.Threading.SendOrPostCallback onGetCachesFavoritedByUserCompletedDelegate;
        private BeginOperationDelegate onBeginGetBookmarkListsForUserDelegate;
        private EndOperationDelegate onEndGetBookmarkListsForUserDelegate;
        private System.Threading.SendOrPostCallback onGetBookmarkListsForUserCompletedDelegate;
        private BeginOperationDelegate onBeginGetBookmarkListsByUserIDDelegate;
        private EndOperationDelegate onEndGetBookmarkListsByUserIDDelegate;
        private System.Threading.SendOrPostCallback onGetBookmarkListsByUserIDCompletedDelegate;
        private BeginOperationDelegate onBeginWindowsPhoneTileSearchDelegate;
        private EndOperationDelegate onEndWindowsPhoneTileSearchDelegate;
        private System.Threading.SendOrPostCallback onWindowsPhoneTileSearchCompletedDelegate;
        private BeginOperationDelegate onBeginRegisterWP7DeviceTileDelegate;
        private EndOperationDelegate onEndRegisterWP7DeviceTileDelegate;
        private System.Threading.SendOrPostCallback onRegisterWP7DeviceTileCompletedDelegate;
        private BeginOperationDelegate onBeginGetUsersCacheCountsDelegate;
        private EndOperationDelegate onEndGetUsersCacheCountsDelegate;
        private System.Threading.SendOrPostCallback onGetUsersCacheCountsCompletedDelegate;
        private BeginOperationDelegate onBeginGetUsersTrackablesDelegate;
        private EndOperationDelegate onEndGetUsersTrackablesDelegate;
        private System.Threading.SendOrPostCallback onGetUsersTrackablesCompletedDelegate;
        private BeginOperationDelegate onBeginGetOwnedTrackablesDelegate;
        private EndOperationDelegate onEndGetOwnedTrackablesDelegate;
        private System.Threading.SendOrPostCallback onGetOwnedTrackablesCompletedDelegate;
        private BeginOperationDelegate onBeginGetUserGalleryDelegate;
        private EndOperationDelegate onEndGetUserGalleryDelegate;
        private System.Threading.SendOrPostCallback onGetUserGalleryCompletedDelegate;
        private BeginOperationDelegate onBeginSaveUserWaypointDelegate;
        private EndOperationDelegate onEndSaveUserWaypointDelegate;
        private System.Threading.SendOrPostCallback onSaveUserWaypointCompletedDelegate;
        private BeginOperationDelegate onBeginGetUsersGeocacheLogsDelegate;
        private EndOperationDelegate onEndGetUsersGeocacheLogsDelegate;
        private System.Threading.SendOrPostCallback onGetUsersGeocacheLogsCompletedDelegate;
        private BeginOperationDelegate onBeginGetMoreGeocachesDelegate;
        private EndOperationDelegate onEndGetMoreGeocachesDelegate;
        private System.Threading.SendOrPostCallback onGetMoreGeocachesCompletedDelegate;
        private BeginOperationDelegate onBeginSearchForGeocachesDelegate;
        private EndOperationDelegate onEndSearchForGeocachesDelegate;
        private System.Threading.SendOrPostCallback onSearchForGeocachesCompletedDelegate;
        private BeginOperationDelegate onBeginGetAnotherUsersProfileDelegate;
        private EndOperationDelegate onEndGetAnotherUsersProfileDelegate;
        private System.Threading.SendOrPostCallback onGetAnotherUsersProfileCompletedDelegate;
        private BeginOperationDelegate onBeginCreateFieldNoteAndPublishDelegate;
        private EndOperationDelegate onEndCreateFieldNoteAndPublishDelegate;
        private System.Threading.SendOrPostCallback onCreateFieldNoteAndPublishCompletedDelegate;
        private BeginOperationDelegate onBeginSearchForSouvenirsByPublicGuidDelegate;
        private EndOperationDelegate onEndSearchForSouvenirsByPublicGuidDelegate;
        private System.Threading.SendOrPostCallback onSearchForSouvenirsByPublicGuidCompletedDelegate;
        private BeginOperationDelegate onBeginUpdateCacheNoteDelegate;
        private EndOperationDelegate onEndUpdateCacheNoteDelegate;
        private System.Threading.SendOrPostCallback onUpdateCacheNoteCompletedDelegate;
        private BeginOperationDelegate onBeginGetYourUserProfileDelegate;
        private EndOperationDelegate onEndGetYourUserProfileDelegate;
        private System.Threading.SendOrPostCallback onGetYourUserProfileCompletedDelegate;
        private BeginOperationDelegate onBeginUploadImageToGeocacheLogDelegate;
        private EndOperationDelegate onEndUploadImageToGeocacheLogDelegate;
        private System.Threading.SendOrPostCallback onUploadImageToGeocacheLogCompletedDelegate;
        private BeginOperationDelegate onBeginCreateTrackableLogDelegate;
        private EndOperationDelegate onEndCreateTrackableLogDelegate;
        private System.Threading.SendOrPostCallback onCreateTrackableLogCompletedDelegate;
        private BeginOperationDelegate onBeginGetBookmarkListByGuidDelegate;
        private EndOperationDelegate onEndGetBookmarkListByGuidDelegate;
        private System.Threading.SendOrPostCallback onGetBookmarkListByGuidCompletedDelegate;
        private BeginOperationDelegate onBeginAddGeocachesToBookmarkListDelegate;
        private EndOperationDelegate onEndAddGeocachesToBookmarkListDelegate;
        private System.Threading.SendOrPostCallback onAddGeocachesToBookmarkListCompletedDelegate;
        private BeginOperationDelegate onBeginGetGeocacheStatusDelegate;
        private EndOperationDelegate onEndGetGeocacheStatusDelegate;
        private System.Threading.SendOrPostCallback onGetGeocacheStatusCompletedDelegate;
        private BeginOperationDelegate onBeginOpenDelegate;
        private EndOperationDelegate onEndOpenDelegate;
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        private BeginOperationDelegate onBeginCloseDelegate;
        private EndOperationDelegate onEndCloseDelegate;
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public LiveClient() {
        }
        
        public LiveClient(string endpointConfigurationName) : 
                base(new System.ServiceModel.Description.ServiceEndpoint(System.ServiceModel.Description.ContractDescription.GetContract(typeof(ILive)), LiveBinding(), null)) {
        }
        
        public LiveClient(string endpointConfigurationName, string remoteAddress) : 
                base(LiveBinding(), new System.ServiceModel.EndpointAddress(remoteAddress)) {
        }
        
        public LiveClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(LiveBinding(), remoteAddress) {
        }
        
        private static System.ServiceModel.BasicHttpBinding LiveBinding() {
            return new System.ServiceModel.BasicHttpBinding() { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue, ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max };
        }
        
        public LiveClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Net.CookieContainer CookieContainer {
            get {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    return httpCookieContainerManager.CookieContainer;
                }
                else {
                    return null;
                }
            }
            set {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else {
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an " +
                            "HttpCookieContainerBindingElement.");
                }
            }
        }

        public event System.EventHandler<GetMembershipTypesCompletedEventArgs> GetMembershipTypesCompleted;
        
        public event System.EventHandler<GetAPILimitsCompletedEventArgs> GetAPILimitsCompleted;
        
        public event System.EventHandler<GetSiteStatsCompletedEventArgs> GetSiteStatsCompleted;
        
        public event System.EventHandler<GetServerDetailsCompletedEventArgs> GetServerDetailsCompleted;
    }
}
