using Lorrabex.Tools;

namespace Lorrabex.WebCapt
{
    /// <summary>
    /// Tracks one navigation through its WebView2 events, keyed by the navigation ID that
    /// NavigationStarting accepts; events for any other ID are ignored until mInitialize starts a
    /// new sequence.
    /// </summary>
    internal class WebLoadState
    {
        /// <summary>mGetIsNavigationCompleted: finished normally.</summary>
        public const int NAVIGATETION_COMPLETED = 0;
        /// <summary>mGetIsNavigationCompleted: finished on an error page or failed.</summary>
        public const int NAVIGATETION_ERROR_HTTPSTATUS = 2;
        /// <summary>mGetIsNavigationCompleted: events out of order.</summary>
        public const int NAVIGATETION_ERROR = 4;

        #region Private_fields
        /// <summary>
        /// Initialized flag.
        /// </summary>
        private bool bInitialized;

        /// <summary>
        /// Error flag.
        /// </summary>
        private bool bError;

        /// <summary>
        /// ContentLoading Error page flag.
        /// </summary>
        private bool bErrorPageLoaded;

        /// <summary>
        /// NavigationCompleted Error flag.
        /// </summary>
        private bool bNavigationError;

        /// <summary>
        /// NavigationCompleted Error code.
        /// </summary>
        private int iErrorCode;
        #endregion // Private_fields

        #region WebLoadState_flags
        /// <summary>
        /// Current Navigation Id.
        /// </summary>
        private ulong ullCurrentNavigationId;

        /// <summary>
        /// NavigationStarting called flag.
        /// </summary>
         private bool bNavigationStarting;

        /// <summary>
        /// SourceChanged called flag.
        /// </summary>
        private bool bSourceChanged;

        /// <summary>
        /// ContentLoading called flag.
        /// </summary>
        private bool bContentLoading;

        /// <summary>
        /// HistoryChanged called flag.
        /// </summary>
        private bool bHistoryChanged;

        /// <summary>
        /// NavigationCompleted called flag.
        /// </summary>
        private bool bNavigationCompleted;
        #endregion // WebLoadState_flags

        #region Public_methods


        public WebLoadState()
        {
            mInitialize();
        }

        private int _mShowState()
        {

            Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetNavigationStarting State:\n" +
                "     Initialized: " + bInitialized.ToString() + "  Error: " + bError.ToString() +
                "  ID: " + ullCurrentNavigationId.ToString() +
                "    NavigationStarting: " + bNavigationStarting.ToString() +
                "    SourceChanged: " + bSourceChanged.ToString() +
                "    ContentLoading: " + bContentLoading.ToString() + "  ErrorPageLoaded: " + bErrorPageLoaded.ToString() +
                "    HistoryChanged: " + bHistoryChanged.ToString() +
                "    NavigationCompleted: " + bNavigationCompleted.ToString() + "  NavigationError: " + bNavigationError.ToString() + "  ErrorCode: " + iErrorCode.ToString());
            return 0;
        }

        /// <summary>
        /// Initialize fields in case of new navigation.
        /// </summary>
        public int mInitialize()
        {
            ullCurrentNavigationId = 0;
            bNavigationStarting = false;
            bSourceChanged = false;
            bContentLoading = false;
            bHistoryChanged = false;
            bNavigationCompleted = false;

            bErrorPageLoaded = false;
            bNavigationError = false;
            // An error code of -1 means NavigationCompleted has not yet been recorded for the
            // current navigation.
            iErrorCode = -1;

            // While this flag is set no navigation has been accepted, so every setter except
            // mSetNavigationStarting reports an out-of-order event.
            bInitialized = true;
            bError = false;

            return 0;
        }

        /// <summary>
        /// Sets navigation started status.If redirected and the navigation ID is the same, it is regarded as the same navigation.
        /// </summary>
        /// <param name="ullNavigationId">Navigation ID.</param>
        public int mSetNavigationStarting(ulong ullNavigationId)
        {
            // The first NavigationStarting after mInitialize claims the sequence and its ID; later
            // ones are accepted only when they repeat that ID.
            if (bInitialized)
            {
                Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetNavigationStarting New Docunent: " + ullNavigationId.ToString());
                bInitialized = false;
            }
            else
            {
                // A matching ID is a redirect and restarts the same sequence, while a different ID
                // is dropped so the first navigation keeps ownership.
                if (ullNavigationId == ullCurrentNavigationId)
                {
                    /* Redirected */
                    Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetNavigationStarting Redirected Docunent: " + ullNavigationId.ToString());
                }
                else
                {
                    /*Not begin new sequence, because navigation id is already set.*/
                    Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetNavigationStarting Navigation id is already set. -> Current:" + ullCurrentNavigationId.ToString() + " New:" + ullNavigationId.ToString());
                    return 0;
                }
            }
            ullCurrentNavigationId = ullNavigationId;
            this.bNavigationStarting = true;

            return 0;
        }

        /// <summary>
        /// Sets source change status.
        /// </summary>
        /// <param name="bSameDocument">Whether it is the same document as the current or not.</param>
        /// <returns>Status code.</returns>

        public int mSetSourceChanged(bool bSameDocument)
        {
            // SourceChanged carries no navigation ID here, so once a sequence has started it is
            // accepted for any navigation.
            if (bInitialized)
            {
                Debug.mWriteComment(Debug.enSpace.web_warn, "WebLoadState.mSetSourceChanged Navigation not started.");
                // An event before NavigationStarting marks the whole sequence as failed; only
                // mInitialize clears bError.
                bError = true;
                return 1;
            }

            if (bSameDocument)
            {
                /*Navigation begun by the internal anchor etc. Same document*/
                Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetSourceChanged Same Docunent: " + ullCurrentNavigationId.ToString());
            }
            else
            {
                Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetSourceChanged New Docunent: " + ullCurrentNavigationId.ToString());
            }

            this.bSourceChanged = true;
            return 0;
        }
        /// <summary>
        /// Sets content loading completed status.
        /// </summary>
        /// <param name="ullNavigationId">Navigation ID.</param>
        /// <param name="bIsErrorPageLoaded">Error page load flag.</param>
        public int mSetContentLoading(ulong ullNavigationId, bool bIsErrorPageLoaded)
        {
            if (bInitialized)
            {
                Debug.mWriteComment(Debug.enSpace.web_warn, "WebLoadState.mSetContentLoading Initialized : " + ullNavigationId.ToString());
                bError = true;
                return 1;
            }

            // Events from a navigation other than the claimed one return 0 without touching any
            // flag, so a late event from an earlier load cannot change the result.
            if (ullNavigationId != this.ullCurrentNavigationId)
            {
                /*Not begin new sequence, because navigation id is already set.*/
                Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetContentLoading Navigation id is already set. -> Current:" + ullCurrentNavigationId.ToString() + " New:" + ullNavigationId.ToString());
                return 0;
            }

            // The error-page flag only ever goes from false to true within a sequence, so a later
            // normal ContentLoading does not clear it.
            if (bIsErrorPageLoaded)
            {
                bErrorPageLoaded = true;
                Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetContentLoading Error page loaded : " + ullNavigationId.ToString());
            }
            else
            {
                Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetContentLoading Normal page loaded : " + ullNavigationId.ToString());
            }
            this.bContentLoading = true;
            return 0;
        }

        /// <summary>
        /// Sets history change status.
        /// </summary>
        public int mSetHistoryChanged()
        {
            if (bInitialized)
            {
                Debug.mWriteComment(Debug.enSpace.web_warn, "WebLoadState.mSetHistoryChanged Navigation not started.");
                this.bError = true;
                return 1;
            }
            Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetHistoryChanged History changed.");
            // HistoryChanged is also accepted without an ID check once a sequence has started.
            this.bHistoryChanged = true; ; return 0;
        }

        /// <summary>
        /// Sets navigation completed status.
        /// </summary>
        /// <param name="ullNavigationId">Navigation ID.</param>
        /// <param name="bSucceeded">Navigation succeeded flag (true: succeeded, false: failure).</param>
        /// <param name="iInErrorCode">Error code.</param>
        public int mSetNavigationCompleted(ulong ullNavigationId, bool bSucceeded, int iInErrorCode)
        {
            if (bInitialized)
            {
                Debug.mWriteComment(Debug.enSpace.web_warn, "WebLoadState.mSetNavigationCompleted Initialized : " + ullNavigationId.ToString());
                this.bError = true;
                return 1;
            }

            if (ullNavigationId != ullCurrentNavigationId)
            {
                /*Not begin new sequence, because navigation id is already set.*/
                Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetNavigationCompleted Navigation id is already set. -> Current:" + ullCurrentNavigationId.ToString() + " New:" + ullNavigationId.ToString());
                return 0;
            }

            // A failed completion is kept apart from an error page, but both make
            // mGetIsNavigationCompleted return 2.
            if (!bSucceeded)
            {
                bNavigationError = true;
                Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetNavigationCompleted Navigation failure : " + ullNavigationId.ToString());
            }
            else
            {
                Debug.mWriteComment(Debug.enSpace.Web, "WebLoadState.mSetNavigationCompleted Navigation succeeded : " + ullNavigationId.ToString());
            }

            // The error code is stored even on success, so it always reflects the last completion
            // accepted for the current ID.
            this.iErrorCode = iInErrorCode;
            this.bNavigationCompleted = true;
            _mShowState();
            return 0;
        }

        /// <summary>
        /// Get navigation completed status.
        /// </summary>
        /// <returns>Current status code.</returns>
        public int mGetIsNavigationCompleted()
        {

            // Return codes: 4 means an event arrived out of order, 1 means still loading, 2 means
            // finished on an error page or with failure, and 0 means finished normally. The
            // out-of-order check comes first, so 4 is returned even after completion.
            if (this.bError == true)
            {
                return 4;
            }

            if (bNavigationCompleted)
            {
                if (bErrorPageLoaded || bNavigationError)
                {
                    return 2;
                }
                return 0;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// Get navigation error status.
        /// </summary>
        /// <returns>Current status code.</returns>
        public bool mGetIsNavigationError()
        {
            // This is true as soon as an error page has loaded, even before NavigationCompleted
            // arrives.
            if (bErrorPageLoaded || bNavigationError)
            {
                return true;
            }
            return false;
        }
        #endregion Public_methods
    }
}
