/*
 * Declares a public completion event for each named service operation on the WCF client, each
 * typed with its own event-args class so a handler gets that operation's result through the
 * standard (sender, e) signature. Callers attach handlers with += before starting an operation.
 * Each field-like event stays null until a handler is added, and combined handlers run in the
 * order they were added.
 */
namespace MyTrax.GCLiveV6 {
    public partial class LiveClient : System.ServiceModel.ClientBase<ILive>, ILive{
        /// <summary>
        /// Because each event has a distinct args type, a handler written for one operation's
        /// result will not compile against another operation's event.
        /// </summary>
        public event System.EventHandler<GetStatusMessagesCompletedEventArgs> GetStatusMessagesCompleted;
        public event System.EventHandler<GetImagesForGeocacheCompletedEventArgs> GetImagesForGeocacheCompleted;
        public event System.EventHandler<GetWptLogTypesCompletedEventArgs> GetWptLogTypesCompleted;
        public event System.EventHandler<GetGeocacheTypesCompletedEventArgs> GetGeocacheTypesCompleted;
        public event System.EventHandler<GetGeocacheDataTypesCompletedEventArgs> GetGeocacheDataTypesCompleted;
        public event System.EventHandler<GetPocketQueryListCompletedEventArgs> GetPocketQueryListCompleted;
        public event System.EventHandler<GetPocketQueryDataCompletedEventArgs> GetPocketQueryDataCompleted;
        public event System.EventHandler<GetPocketQueryUrlsCompletedEventArgs> GetPocketQueryUrlsCompleted;
        public event System.EventHandler<GetPocketQueryZippedFileCompletedEventArgs> GetPocketQueryZippedFileCompleted;
        public event System.EventHandler<GetTrackablesByTrackingNumberCompletedEventArgs> GetTrackablesByTrackingNumberCompleted;
        public event System.EventHandler<GetTrackablesByTBCodeCompletedEventArgs> GetTrackablesByTBCodeCompleted;
        public event System.EventHandler<GetTrackablesInCacheCompletedEventArgs> GetTrackablesInCacheCompleted;
        public event System.EventHandler<GetTrackableTravelListCompletedEventArgs> GetTrackableTravelListCompleted;
        public event System.EventHandler<GetAttributeTypesDataCompletedEventArgs> GetAttributeTypesDataCompleted;
        public event System.EventHandler<GetUserCredentialsCompletedEventArgs> GetUserCredentialsCompleted;
        public event System.EventHandler<DeleteCacheNoteCompletedEventArgs> DeleteCacheNoteCompleted;
        public event System.EventHandler<GetGeocacheLogsByCacheCodeCompletedEventArgs> GetGeocacheLogsByCacheCodeCompleted;
        public event System.EventHandler<GetTrackableLogsByTBCodeCompletedEventArgs> GetTrackableLogsByTBCodeCompleted;
        public event System.EventHandler<GetUsersCacheNotesCompletedEventArgs> GetUsersCacheNotesCompleted;
        public event System.EventHandler<GetUserWaypointsCompletedEventArgs> GetUserWaypointsCompleted;
        public event System.EventHandler<DeleteUserWaypointCompletedEventArgs> DeleteUserWaypointCompleted;
        /// <summary>
        /// A handler that is never removed with -= keeps its subscriber referenced for as long as
        /// this client lives.
        /// </summary>
        public event System.EventHandler<GetCacheByTileGuidCompletedEventArgs> GetCacheByTileGuidCompleted;
    }
}
