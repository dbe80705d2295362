/*
 * Declares the typed completion events for the client's favorite-point, bookmark-list, user,
 * trackable, search, field-note and cache-note operations. A caller subscribes to one of these
 * events, then starts the matching call. The event fires once with an args object holding the
 * result, any error, a cancelled flag and the caller's user state. The completion handlers shown
 * elsewhere in this class raise an event only if it has at least one handler when the call
 * finishes. If no handler is attached at that moment, the result and any error are dropped.
 */
namespace MyTrax.GCLiveV6 {
    using System;
    
    
    public partial class LiveClient : System.ServiceModel.ClientBase<ILive>, ILive {
        
        /// <summary>
        /// Attach handlers before the call starts, because a completion with no subscriber is not
        /// queued or replayed. Each event uses its own args type, so a handler gets that
        /// operation's typed result and not the raw object array.
        /// </summary>
        public event System.EventHandler<AddFavoritePointToCacheCompletedEventArgs> AddFavoritePointToCacheCompleted;

        public event System.EventHandler<RemoveFavoritePointFromCacheCompletedEventArgs> RemoveFavoritePointFromCacheCompleted;

        public event System.EventHandler<GetUsersFavoritePointsCompletedEventArgs> GetUsersFavoritePointsCompleted;

        public event System.EventHandler<GetUsersWhoFavoritedCacheCompletedEventArgs> GetUsersWhoFavoritedCacheCompleted;

        public event System.EventHandler<GetCacheIdsFavoritedByUserCompletedEventArgs> GetCacheIdsFavoritedByUserCompleted;

        public event System.EventHandler<GetCachesFavoritedByUserCompletedEventArgs> GetCachesFavoritedByUserCompleted;

        public event System.EventHandler<GetBookmarkListsForUserCompletedEventArgs> GetBookmarkListsForUserCompleted;

        public event System.EventHandler<GetBookmarkListsByUserIDCompletedEventArgs> GetBookmarkListsByUserIDCompleted;

        public event System.EventHandler<WindowsPhoneTileSearchCompletedEventArgs> WindowsPhoneTileSearchCompleted;

        public event System.EventHandler<RegisterWP7DeviceTileCompletedEventArgs> RegisterWP7DeviceTileCompleted;

        public event System.EventHandler<GetUsersCacheCountsCompletedEventArgs> GetUsersCacheCountsCompleted;

        public event System.EventHandler<GetUsersTrackablesCompletedEventArgs> GetUsersTrackablesCompleted;

        public event System.EventHandler<GetOwnedTrackablesCompletedEventArgs> GetOwnedTrackablesCompleted;

        public event System.EventHandler<GetUserGalleryCompletedEventArgs> GetUserGalleryCompleted;

        public event System.EventHandler<SaveUserWaypointCompletedEventArgs> SaveUserWaypointCompleted;

        public event System.EventHandler<GetUsersGeocacheLogsCompletedEventArgs> GetUsersGeocacheLogsCompleted;

        public event System.EventHandler<GetMoreGeocachesCompletedEventArgs> GetMoreGeocachesCompleted;

        public event System.EventHandler<SearchForGeocachesCompletedEventArgs> SearchForGeocachesCompleted;

        public event System.EventHandler<GetAnotherUsersProfileCompletedEventArgs> GetAnotherUsersProfileCompleted;

        public event System.EventHandler<CreateFieldNoteAndPublishCompletedEventArgs> CreateFieldNoteAndPublishCompleted;

        public event System.EventHandler<SearchForSouvenirsByPublicGuidCompletedEventArgs> SearchForSouvenirsByPublicGuidCompleted;

        /// <summary>
        /// Every event here takes the client as sender, so one handler can serve several LiveClient
        /// instances and still tell them apart.
        /// </summary>
        public event System.EventHandler<UpdateCacheNoteCompletedEventArgs> UpdateCacheNoteCompleted;
    }
}
