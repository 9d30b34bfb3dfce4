using System;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;

namespace Lorrabex.WebCapt
{
    using Lorrabex;
    using Lorrabex.Tools;

    using Lorrabex.WebCapt.WebBrowserExt;

    /// <summary>
    /// WEBページキャプチャー システム
    /// </summary>
    public class WebHtmlCapture : IDisposable
    {
        #region Private Definitions

        // Executing State
        private enum ExecuteState
        {
            #region Enums
            /// <summary>
            /// Normal flow: Initializing, Load, LoadWaiting, Refresh, RefreshWaiting, PageSet,
            /// InitialWaiting, then Capture and NextCaptureWaiting in turn.
            /// </summary>
            Initializing, // Initializing state

            Load, // Load wab page
            LoadWaiting, // Waiting loading completed

            Refresh, // Refresh wab page (for safty)
            RefreshWaiting, // Waiting completed refreshing

            PageSet, // Setting WebBrowser window

            /// <summary>
            /// A page-operation request takes precedence over this wait. When the wait ends, the
            /// reload timer starts, so the reload interval counts from here and not from Load.
            /// </summary>
            InitialWaiting, // Waiting contents updated

            Capture, // Capturing process run

            /// <summary>
            /// Goes to Load when the reload interval passes and to LoadWaiting2 on a page-set
            /// request. It goes to Capture once iImageCaptureInterval has passed since the last
            /// Capture step.
            /// </summary>
            NextCaptureWaiting, // Next image capturing waiting state

            /// <summary>
            /// Entered after a capture of a page with a navigate error. It goes to Load once
            /// iLoadWaitMaxTime has passed.
            /// </summary>
            LoadRetryWaiting, // Load retry waiting state

            /// <summary>
            /// Waits for the load to complete and for at least iWAITING2_MINWAIT, then runs
            /// PageSet. There is no timeout here.
            /// </summary>
            LoadWaiting2, // Waiting loading completed (sub)

            /// <summary>
            /// Entered from InitialWaiting or NextCaptureWaiting. Leaving operation mode goes
            /// through LoadWaiting2, so the page is sized and zoomed again.
            /// </summary>
            PageOperationInitialize, // Page operation initializing
            PageOperationMode, // Page operation mode

            /// <summary>
            /// Stays here for iERROR_ERROR_WAIT_TIME, then reloads from Load.
            /// </summary>
            Error, // Error state
            End // End state
            #endregion
        }

        // Executing internal params
        private const int iWAITING2_MINWAIT = 1000; // 1000 ms
        /// <summary>
        /// Delay before a reload after any failure that leads to the Error state.
        /// </summary>
        private const int iERROR_ERROR_WAIT_TIME = 30000; // 30 sec

        /// <summary>
        /// Upper bounds for the control size, applied through _mModifySize to both configured and
        /// measured sizes.
        /// </summary>
        private const int iBROWSER_MAX_WIDTH = 3200;
        private const int iBROWSER_MAX_HEIGHT = 3200;

        /// <summary>
        /// Every loop call traces the current state.
        /// </summary>
        private const bool bDEBUG_SHOW_STATE = true;

        #endregion

        #region Level07 -- External Definitions
        #region Fields
        // HTML browser controll handler
        private WebBrowserCustom Browser = null;

        // Loging tool
        private ILogingTool Log = null;

        // WEB URL/file path
        private string    strHtmlFilePath = "";

        // Page size setting (Size mode or eXtend size mode)
        private PageSizeMode psmPageSizeMode = PageSizeMode.AutoSizeExtend;
        // ex-size mode (width / height)
        private int    iPageWidth = 100;
        /// <summary>
        /// These defaults are replaced by mSetNewCaptureParams during mPrepare.
        /// </summary>
        private int    iPageHeight = 100;

        // zoom ratio (1.0 to 5.0), -1.0 : ignore do not set
        private float fZoomRatio = -1;

        // Try hide scrollbar
        private bool    bTryHideScrollBar = false;

        // Hide navigate error screen
        private bool    bHideNavigateErrorScreen = false;

        // max wait time (millisecond), 0 = infinite, 0~
        private int    iLoadWaitMaxTime = 5000;

        // Page reload interval (millisecond) (0(or minus value,means disable) ~ )
        private int    iPageReloadInterval = 300000;

        // Initial operate delay time (millisecond)
        private int iInitialWaitingTime = 2000;
        // Get image interval (millisecond)
        private int iImageCaptureInterval = 10000;

        #endregion
        #endregion

        #region Level06 -- Internal Definitions (Result Bitmap lock required)

        // Captured image timestamp
        private DateTime dtCaptureTimestamp = DateTime.MinValue;

        // The buffer that storing latest capture image.
        private Bitmap bmpCaptureImage = null; // thread contention required

        // The buffer that using for temporary.
        private Bitmap bmpTempImage = null;

        #endregion

        #region Level05 -- Internal Definitions (Resource lock required)

        // State change locker
        private MemoryResourceManager mrStateLock = new MemoryResourceManager(1); // thread contention required

        // Capture Bitmap locker
        private MemoryResourceManager mrBitmapLock = new MemoryResourceManager(1); // thread contention required

        // Status text lock
        private MemoryResourceManager mrBrowserStatusTextLock = new MemoryResourceManager(1); // thread contention required

        // Capture param locker
        private MemoryResourceManager mrCaptureParamLock = new MemoryResourceManager(1); // thread contention required

        #endregion

        #region Level04 -- Internal Definitions (Execute params)

        // Capture ulrose flag
        private bool bAllowCapture = false;

        // Page operation readly flag
        private bool bPageOperationRequired = false;

        // New bitmap readly flag
        private bool bNewBitmapPrepared = false;

        // executePageSet re-execute required flag
        private bool bRequireExecutePageSet = false;

        // Navigate error detected flag
        private bool bNavigateError = false;

        #endregion

        #region Level03 -- Internal Definitions (Execute params, read only)

        // Current execute state
        private ExecuteState esState = ExecuteState.Initializing;

        // Current browser status text
        private string strBrowserStatusText = "";

        #endregion

        #region Level02 -- Internal Definitions (Internal params)

        // Wait timer
        private StopWatch swWaitTimer = new StopWatch();

        // Reload timer
        private StopWatch swPageReloadTimer = new StopWatch();

        #endregion

        #region Level01 -- Constructor & Destructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public WebHtmlCapture()
        {
            // Starting

        }

        /// <summary>
        /// Default finalizer, Call the Dispose() function
        /// </summary>
        ~WebHtmlCapture()
        {
            // Ending
            Dispose(false);
        }

        /// <summary>
        /// Dispose the common resource for this instance.
        /// </summary>
        public void Dispose()
        {
            // Ending
            Dispose(true);
            // The managed cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the resource for this instance.
        /// </summary>
        /// <param name="bDisposing"></param>
        protected void Dispose(bool bDisposing)
        {
            // On the finalizer path nothing is touched, because the managed objects referenced
            // here may already have been finalized.
            if (bDisposing)
            {
                // Release the managed resource
                if (this.Browser != null)
                {
                    // The control's event list holds a reference to this instance, so the handler
                    // is detached before the reference is dropped.
                    this.Browser.NavigateError -= _mNavigateErrorOccured;
                }

                if (this.Browser != null)
                {
                    try
                    {
                        // The control is left on a blank page so the captured page is no longer
                        // loaded. A failure is only traced, so disposal goes on.
                        this.Browser.Navigate("about:blank");
                    }
                    catch (Exception)
                    {
                        Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture.Dispose A navigate error occured.");
                    }
                }
                // The control was handed in through mPrepare, and its caller keeps ownership.
                this.Browser = null; // Do not dispose (incase "deleting object is failed").

                // Initialize result image
                this.mrBitmapLock.mGetPermission();
                if (this.bmpCaptureImage != null)
                {
                    this.bmpCaptureImage.Dispose();
                    this.bmpCaptureImage = null;
                }
                if (this.bmpTempImage != null)
                {
                    this.bmpTempImage.Dispose();
                    this.bmpTempImage = null;
                }
                this.dtCaptureTimestamp = DateTime.MinValue;
                this.mrBitmapLock.mReturnPermission();

                // Release resource locker
                this.mrCaptureParamLock = null;
                // After Dispose no other public method may be called, because the lockers they use
                // are gone.
                this.mrBrowserStatusTextLock = null;
                this.mrBitmapLock = null;
                this.mrStateLock = null;

                // Release other instance
                this.swWaitTimer = null;
            }
        }
        #endregion

        #region Level02 -- External Events

        /// <summary>
        /// Raised with true when operation mode starts and false when it ends, always from the
        /// thread that runs mControlLoop.
        /// </summary>
        public event deleWebPageOperationModeChange eOperationModeChanged;

        #endregion

        #region Level03 -- Internal Functions

        /// <summary>
        /// Add log param (wrapper of ILogingTool)
        /// </summary>
        /// <param name="lsSpace"></param>
        /// <param name="strText"></param>
        /// <returns></returns>
        private int _mAddLog(LogingSpace lsSpace, string strText)
        {
            if (this.Log != null)
            {
                this.Log.mOutputLog(lsSpace, strText);
            }
            // Without a log tool the text is dropped. The result is always 0.
            return 0;
        }

        /// <summary>
        /// Modify size to valid value.
        /// </summary>
        /// <param name="iWidth"></param>
        /// <param name="iHeight"></param>
        private static void _mModifySize(ref int iWidth, ref int iHeight)
        {
            // Limits both sides to 2..3200. For example, 0x5000 becomes 2x3200. It is applied to
            // the configured size and to every measured document size before use.
            if (iWidth < 2)
            {
                iWidth = 2;
            }
            if (iWidth > WebHtmlCapture.iBROWSER_MAX_WIDTH)
            {
                iWidth = WebHtmlCapture.iBROWSER_MAX_WIDTH;
            }

            if (iHeight < 2)
            {
                iHeight = 2;
            }
            if (iHeight > WebHtmlCapture.iBROWSER_MAX_HEIGHT)
            {
                iHeight = WebHtmlCapture.iBROWSER_MAX_HEIGHT;
            }
        }

        /// <summary>
        /// Load process completed ?
        /// </summary>
        /// <returns></returns>
        private bool _mIsLoadCompleted()
        {
            // Both conditions are needed: a control that is not busy but has no document has not
            // loaded yet.
            if (this.Browser.IsBusy == false && this.Browser.Document != null)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Level04 -- Internal Functions (Primary)
        #endregion

        #region Level05 -- Internal Functions (Subroutine)

        /// <summary>
        /// Change execute state
        /// </summary>
        /// <param name="esNewState"></param>
        /// <returns></returns>
        private int _mChangeExecuteState(ExecuteState esNewState)
        {
            // Change state
            this.mrStateLock.mGetPermission();
            this.esState = esNewState;
            this.mrStateLock.mReturnPermission();

            // OK
            return 0;
        }

        /// <summary>
        /// Get execute state
        /// </summary>
        /// <returns></returns>
        private ExecuteState _mGetExecuteState()
        {
            this.mrStateLock.mGetPermission();
            ExecuteState esTemp = this.esState;
            this.mrStateLock.mReturnPermission();

            return esTemp;
        }

        /// <summary>
        /// Navigate error
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _mNavigateErrorOccured(object sender, WebBrowserNavigateErrorEventArgs e)
        {
            // Any reported status code marks the load as failed, even one below 300. The threshold
            // only changes the trace text. The flag stays set until the next Load clears it.
            if (e.prIStatusCode >= 300) // (IE Standard)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Trivial, "WebHtmlCapture._mNavigateErrorOccured A navigate error occured. -> [" + e.prIStatusCode.ToString() + ": " + e.prStrUrlValue + ", " + e.prStrFrame + "]");
                this.bNavigateError = true;
            }
            else
            {
                Debug.mWriteComment(Debug.enSpace.Library_Trivial, "WebHtmlCapture._mNavigateErrorOccured A navigate error(?) occured. -> [" + e.prIStatusCode.ToString() + ": " + e.prStrUrlValue + ", " + e.prStrFrame + "]");
                this.bNavigateError = true;
            }

            _mAddLog(LogingSpace.Information, "ページ読み込みエラー Code:" + e.prIStatusCode.ToString() + " (" + strHtmlFilePath + ")");
        }

        #endregion

        #region Level06 -- Internal Function (Execute State Subroutine)

        /// <summary>
        /// Execute Initialize
        /// </summary>
        /// <returns></returns>
        private int _mExe_Initializing()
        {
            // Includes a confirmation for a browser is createrd.
            if (this.Browser == null)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Ordinary, "WebHtmlCapture._mExe_Initializing Browser is null.");
                // The state stays Initializing, so this check repeats on every loop call until a
                // browser is present. The return code is not examined by _mExecute.
                return 128;
            }

            // Browser control param settings
            this.Browser.ScriptErrorsSuppressed = true;

             // Next state
            _mChangeExecuteState(ExecuteState.Load);

            // OK
            return 0;
        }
        
        /// <summary>
        /// Execute Load
        /// </summary>
        /// <returns></returns>
        private int _mExe_Load()
        {
            // Load Result
            bool bLoadError = false;

            // NavigateError Captured flag reset
            this.bNavigateError = false;

            // Log
            this._mAddLog(LogingSpace.ProcessStatus, "ページ読み込み開始 (" + this.strHtmlFilePath + ")");

            // Load the HTML page
            try
            {
                // Navigation only starts the load; completion is polled in LoadWaiting. The
                // navigate-error flag is cleared before this call, so an error from the previous
                // page does not carry over.
                this.Browser.Navigate(this.strHtmlFilePath);
            }
            catch (Exception e)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_Load Browser is not navigated. -> "+e.Message);
                bLoadError = true;
            }

            // Error check
            if (bLoadError)
            {
                //Error
                this._mAddLog(LogingSpace.Information, "ページ読み込みエラー (" + this.strHtmlFilePath + ")");

                // Wait timer restart
                this.swWaitTimer.mStart();

                // Next state
                _mChangeExecuteState(ExecuteState.Error);
            }
            else
            {
                // Wait timer restart
                this.swWaitTimer.mStart();

                // Next state
                _mChangeExecuteState(ExecuteState.LoadWaiting);
            }

            // OK
            return 0;
        }

        /// <summary>
        /// Execute loadwaiting
        /// </summary>
        /// <returns></returns>
        private int _mExe_LoadWaiting()
        {
            // Check load process OK ?
            if (this._mIsLoadCompleted())
            {
                // Config Hide navigate error page to retry load ( Avoid block up if URL not exist. )
                if (this.bHideNavigateErrorScreen && this.bNavigateError)
                {
                    // At error waiting
                    if (this.swWaitTimer.mGetTime() > this.iLoadWaitMaxTime)
                    {
                        // Retry
                        this._mChangeExecuteState(ExecuteState.Load);
                        // Reloading goes through Load, which clears the error flag and restarts
                        // the wait timer.
                        return 0;
                    }
                    // With error screens hidden, a completed error page is not accepted. The state
                    // holds until iLoadWaitMaxTime, counted from Load, has passed, and then
                    // reloads.
                    return 0;
                }

                // Next state
                _mChangeExecuteState(ExecuteState.Refresh);
            }
            // Wait time out ? (0 = infinite)
            else if (this.iLoadWaitMaxTime > 0 && this.swWaitTimer.mGetTime() > this.iLoadWaitMaxTime)
            {
                // Log
                this._mAddLog(LogingSpace.Information, "ページの読み込みに時間がかかっています (" + this.strHtmlFilePath + ")");

                // Retry from start - re load
                _mChangeExecuteState(ExecuteState.Load);
            }

            // OK
            return 0;
        }

        /// <summary>
        /// Execute Refresh
        /// </summary>
        /// <returns></returns>
        private int _mExe_Refresh()
        {
            // Load Result
            bool bLoadError =false;

            // Execute refresh
            try
            {
                // Completely reloads without using cached content, so the capture shows the
                // current page.
                this.Browser.Refresh(WebBrowserRefreshOption.Completely); // Forced Force refresh, If error occured on page load, refleshed autometlically 
            }
            catch (Exception e)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_Refresh Browser is not refreshed. -> " + e.Message);
                bLoadError = true;
            }

            // Error check
            if (bLoadError)
            {
                // Error
                this._mAddLog(LogingSpace.Information, "ページリフレッシュエラー (" + this.strHtmlFilePath + ")");

                // Wait timer restart
                this.swWaitTimer.mStart();

                // Next state
                _mChangeExecuteState(ExecuteState.Error);
                return 0;
            }

            // Log
            this._mAddLog(LogingSpace.ModelingStatus, "ページ読み込み完了 (" + this.strHtmlFilePath + ")");

            // Wait timer restart
            this.swWaitTimer.mStart();

            // Next state
            _mChangeExecuteState(ExecuteState.RefreshWaiting);

            // OK
            return 0;
        }

        /// <summary>
        /// Execute Refresh waiting
        /// </summary>
        /// <returns></returns>
        private int _mExe_RefreshWaiting()
        {
            // Waiting load process completed
            if (this._mIsLoadCompleted())
            {
                // Config Hide navigate error page to retry load ( Avoid block up if URL not exist. )
                if (this.bHideNavigateErrorScreen && this.bNavigateError)
                {
                    // At error waiting
                    if (this.swWaitTimer.mGetTime() > this.iLoadWaitMaxTime)
                    {
                        // Retry
                        this._mChangeExecuteState(ExecuteState.Load);
                        // The same error-page retry as in LoadWaiting applies after the refresh.
                        // The timer now counts from the refresh.
                        return 0;
                    }
                    return 0;
                }

                // Log
                this._mAddLog(LogingSpace.ModelingStatus, "ページリフレッシュ完了 (" + this.strHtmlFilePath + ")");

                // Next State
                this._mChangeExecuteState(ExecuteState.PageSet);
            }
            // Wait is time out ? (0 = infinite)
            else if (this.iLoadWaitMaxTime > 0 && this.swWaitTimer.mGetTime() > this.iLoadWaitMaxTime)
            {
                // Log
                this._mAddLog(LogingSpace.Information, "ページのリフレッシュに時間がかかっています (" + this.strHtmlFilePath + ")");

                // Retry
                this._mChangeExecuteState(ExecuteState.Load);
            }

            // OK
            return 0;
        }

        /// <summary>
        /// Execute PageSet
        /// </summary>
        /// <returns></returns>
        private int _mExe_PageSet()
        {
            // Error message
            string strExceptionOccuredMessage = "";
            bool bExceptionOccured = false;

            // Reset flag
            this.bRequireExecutePageSet = false;


            if (this.bTryHideScrollBar)
            {
                // Hide vertical scroll bar
                try
                {
                    // The inline body style is replaced, not added to.
                    this.Browser.Document.Body.Style = "-ms-overflow-style:none;overflow-x:hidden;overflow-y:hidden;";
                }
                catch (Exception e)
                {
                    Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_PageSet Document.Body.Style is not set. -> " + e.Message);
                }
            }

            // Zoom Setting
            try
            {
                // Apply zoom ratio
                int iZoomValue = (int)(((this.fZoomRatio) * 100.0f) + 0.5f);
                // Note : The x64 emu does not support 180 higher value, if will be reset to 100!??
                SHDocVw.WebBrowser WebBrowserCOM = (SHDocVw.WebBrowser)this.Browser.ActiveXInstance;
                // The zoom is passed as a whole percentage, so fZoomRatio 1.25 becomes 125. The
                // call runs through the COM object because the managed control has no zoom
                // property. A failure is only traced and sizing continues.
                WebBrowserCOM.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, (object)iZoomValue, IntPtr.Zero);
            }
            catch (Exception e)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_PageSet Browser Zoom is not set. -> " + e.Message);
                // Igore!
            }

            // Scroll to [0,0]
            try
            {
                // The capture draws the visible area, so the page is scrolled back to its top left
                // first.
                this.Browser.Document.Window.ScrollTo(new System.Drawing.Point(0, 0));
            }
            catch (Exception e)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_PageSet Browser Scroll is not set. -> " + e.Message);
            }

            // Make initial window size
            int iPageResizeWidth = 0;
            int iPageResizeHeight = 0;

            #region Initial settings
            //
            // "ScrollRectangle" is X,Y,Width,Height but this library must not set the X, Y value - to resize.
            //
            iPageResizeWidth = this.iPageWidth;
            iPageResizeHeight = this.iPageHeight;
            #endregion

            // Modify the size to valid value.
            WebHtmlCapture._mModifySize(ref iPageResizeWidth, ref iPageResizeHeight);

            // Apply initial size
            try
            {
                // The configured size is applied before the body is measured, so ScrollRectangle
                // reflects a layout at that width. In SizeConstant mode this is the final size.
                this.Browser.Size = new System.Drawing.Size(iPageResizeWidth, iPageResizeHeight);
            }
            catch (Exception e)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_PageSet Browser Size is not set. -> " + e.Message);
                strExceptionOccuredMessage = "サイズセットエラー: "+e.Message;
                bExceptionOccured = true;
                 // -> Throw to error state
            }

            // Adjusting window size
            if ((bExceptionOccured == false) && (this.psmPageSizeMode == PageSizeMode.AutoSizeExtend))
            {
                // As result of Initialize set, The Document rectangle size was gatton as [0, 0, (InitialWidth-17 -> -17)px, (InitialHeight-17 -> -17)px]
                // The -17 is incalled Y-scroll bar width and X-scroll bar height
                // Apply and resize the width and height value to years(X,Y) value.
                try
                {
                    // The document size is scaled by the zoom ratio and rounded, then clamped. For
                    // example, a 980x2400 body at zoom 1.5 gives 1470x3600, which is clamped to
                    // 1470x3200.
                    // A ratio of -1 (ignore) leaves the zoom unset, so the size is taken at 100%.
                    float fSizeRatio = (this.fZoomRatio > 0) ? this.fZoomRatio : 1.0F;
                    iPageResizeWidth = (int)(this.Browser.Document.Body.ScrollRectangle.Width * fSizeRatio + 0.5F);
                    iPageResizeHeight = (int)(this.Browser.Document.Body.ScrollRectangle.Height * fSizeRatio + 0.5F);
                }
                catch (Exception e)
                {
                    Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_PageSet Document Rectangle is not gotton. -> " + e.Message);
                    strExceptionOccuredMessage = "サイズ取得エラー: " + e.Message;
                    bExceptionOccured = true;
                    // -> Throw to error state
                }

                // Modify the size to valid value.
                WebHtmlCapture._mModifySize(ref iPageResizeWidth, ref iPageResizeHeight);

                // Apply valid size (set again)
                if (bExceptionOccured == false)
                {
                    try
                    {
                        this.Browser.Size = new System.Drawing.Size(iPageResizeWidth, iPageResizeHeight);
                    }
                    catch (Exception e)
                    {
                        Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_PageSet Browser Size is not set. -> " + e.Message);
                        strExceptionOccuredMessage = "サイズ再セットエラー: " + e.Message;
                        bExceptionOccured = true;
                        // -> Throw to error state
                    }
                }
            }

            // Page size set error Ckeck
            if (bExceptionOccured == true)
            {
                // Error
                this._mAddLog(LogingSpace.Information, "ページの表示設定に失敗しました。(" + this.strHtmlFilePath + " -> " + strExceptionOccuredMessage + ")");

                // Wait timer restart
                this.swWaitTimer.mStart();

                // Next state
                _mChangeExecuteState(ExecuteState.Error);
                // Returning here skips InitialWaiting. The Error state reloads after
                // iERROR_ERROR_WAIT_TIME.
                return 0;
            }

            // Wait timer restart
            this.swWaitTimer.mStart();

            // Next state
            _mChangeExecuteState(ExecuteState.InitialWaiting);

            // OK
            return 0;
        }

        /// <summary>
        /// Execute Initial Wait
        /// </summary>
        /// <returns></returns>
        private int _mExe_InitialWait()
        {
            // User require operate ?
            if (this.bPageOperationRequired)
            {
                // Start page operation initialize
                this._mChangeExecuteState(ExecuteState.PageOperationInitialize);

                // OK
                return 0;
            }

            // Waiting time expired (and also process if disable)
            if ((this.iInitialWaitingTime < 0) || (this.swWaitTimer.mGetTime() > this.iInitialWaitingTime))
            {
                // Reaload timer restart
                this.swPageReloadTimer.mStart();

                // Next state
                _mChangeExecuteState(ExecuteState.Capture);
            }

            // OK
            return 0;
        }

        /// <summary>
        /// Execute Capture (Capturing now)
        /// </summary>
        /// <returns></returns>
        private int _mExe_Capture()
        {
            // Capture enabled state check.
            if (this.bAllowCapture == false)
            {
                //No capture mode.

                // Wait timer restart
                this.swWaitTimer.mStart();

                // Next state
                // Navigate error recovery state process
                if (this.bNavigateError)
                {
                    // With capture disabled, no bitmap is touched and the flow alternates between
                    // Capture and NextCaptureWaiting. The reload, page-set and operation-mode
                    // checks keep running.
                    _mChangeExecuteState(ExecuteState.LoadRetryWaiting);
                }
                else
                {
                    _mChangeExecuteState(ExecuteState.NextCaptureWaiting);
                }

                // OK
                return 0;
            }

            // Error message
            string strExceptionOccuredMessage = "";
            bool bExceptionOccured = false;

            // Update Result Capture Image (Capturing)
            // Bitmap Exclusive start
            this.mrBitmapLock.mGetPermission();

            // Get control size
            // NOTE: The Browser.Width and ActiveXInstance/Document.Window.Rectangle.Size are NOT equals.
            int iTempWidth = this.Browser.Width;
            // The bitmap size comes from the control's own size, not from the document or window
            // rectangle.
            int iTempHeight = this.Browser.Height;

            // Prepare result bitmap
            if (this.bmpCaptureImage != null)
            {
                // Both buffers are dropped together, so they always share one size, which the swap
                // below relies on. Their size follows the control, not the document; a change from
                // 1024x768 to 1024x3200 replaces both.
                if ((this.bmpCaptureImage.Width != iTempWidth) || (this.bmpCaptureImage.Height != iTempHeight))
                {
                    // Requre reset buffer
                    this.bmpCaptureImage.Dispose();
                    this.bmpCaptureImage = null;
                    this.bmpTempImage.Dispose();
                    this.bmpTempImage = null;
                }
            }
            // On a failed allocation both buffers are disposed, so either both exist or neither
            // does. The next Capture after the Error wait tries again from nothing.
            if (this.bmpCaptureImage == null)
            {
                try
                {
                    this.bmpCaptureImage = new Bitmap(iTempWidth, iTempHeight);
                    this.bmpTempImage = new Bitmap(iTempWidth, iTempHeight);
                }
                catch (Exception e)
                {
                    Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_Capture The bmpCaptureImage not created. -> " + e.Message);
                    // The publish step and callers must not see only one buffer, so a partial
                    // allocation is released.
                    if (this.bmpCaptureImage != null)
                    {
                        this.bmpCaptureImage.Dispose();
                        this.bmpCaptureImage = null;
                    }
                    if (this.bmpTempImage != null)
                    {
                        this.bmpTempImage.Dispose();
                        this.bmpTempImage = null;
                    }
                    strExceptionOccuredMessage = "ビットマップ生成エラー: " + e.Message;
                    bExceptionOccured = true;
                    // -> Throw to error state
                }
            }

            // Drawing is skipped when allocation failed; the error is already recorded.
            if (this.bmpCaptureImage != null)
            {
                // Create graphic access handler
                System.Drawing.Graphics graTemp = null;
                try
                {
                    graTemp = System.Drawing.Graphics.FromImage(this.bmpTempImage);
                }
                catch (Exception e)
                {
                    Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_Capture The graGra not created. -> " + e.Message);
                    strExceptionOccuredMessage = "グラフィックス取得エラー: " + e.Message;
                    bExceptionOccured = true;
                    // -> Throw to error state
                }

                // A return value other than zero from the draw counts as a failed capture, and the
                // swap is skipped.
                if (graTemp != null)
                {
                    // Drawing to server side for captureing (OleViewObjectDrawTools)
                    if (OleViewObjectDrawTools.mDrawOleContent(this.Browser.ActiveXInstance, graTemp, new Rectangle(0, 0, this.bmpTempImage.Width, this.bmpTempImage.Height)) != 0)
                    {
                        Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_Capture The mDrawOleContent not work.");
                        strExceptionOccuredMessage = "mDrawOleContent failes";
                        bExceptionOccured = true;
                        // -> Throw to error state
                    }

                    // Dispose handler
                    graTemp.Dispose();
                    // The Graphics is released before the swap, so the drawn bitmap is not held by
                    // it.
                    graTemp = null;
                }
            }

            // Try adjust document size and capture a subject. (if new document size not match with Width,Height)
            // ex. PageMode than frameset, AutoSizeExtend ....
            if ( bExceptionOccured == false )
            {
                // The document is measured again after drawing. A mismatch with the bitmap size is
                // only traced: the capture is still published and the control is not resized here.
                // A new resize happens only through mExecutePageSetAgain or a full reload.
                if (psmPageSizeMode == PageSizeMode.AutoSizeExtend)
                {
                    // Get current contents document size
                    int iScrollWidth = 0;
                    int iScrollHeight = 0;
                    
                    try
                    {
                        float fSizeRatio = (this.fZoomRatio > 0) ? this.fZoomRatio : 1.0F;
                        iScrollWidth    = (int)(Browser.Document.Body.ScrollRectangle.Width * fSizeRatio + 0.5F);
                        iScrollHeight   = (int)(Browser.Document.Body.ScrollRectangle.Height * fSizeRatio + 0.5F);
                    }
                    catch (Exception e)
                    {
                        Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_Capture Document Rectangle is not gotton. -> " + e.Message);
                        strExceptionOccuredMessage = "ページサイズ取得エラー(2): " + e.Message;
                        bExceptionOccured = true;
                        // -> Throw to error state
                    }

                    // Capture size
                    if (bExceptionOccured == false)
                    {
                        // Modify the size to valid value.
                        WebHtmlCapture._mModifySize(ref iScrollWidth, ref iScrollHeight);

                        // Capture size compair
                        if (((iScrollWidth != this.bmpTempImage.Width)) || (iScrollHeight != this.bmpTempImage.Height))
                        {
                            // the page size is changed.

                            // Now skip re-capture may can do previously capture result
                            Debug.mWriteComment(Debug.enSpace.Library_Trivial, "WebHtmlCapture._mExe_Capture the document size changed. -> [" + iScrollWidth.ToString() + "," + iScrollHeight.ToString() + "]");
                        }
                    }
                }
            }

            // Capture success ?
            if (bExceptionOccured == false)
            {
                // Image change (Swap temp<->capture)
                System.Drawing.Bitmap bmpTemp = this.bmpCaptureImage;
                // Swapping rather than copying publishes the finished image in one step under the
                // bitmap lock. The old image becomes the next drawing target, so only the two
                // bitmaps made at the last size change are ever reused.
                this.bmpCaptureImage = this.bmpTempImage;
                this.bmpTempImage = bmpTemp;

                // Capture timestamp
                this.dtCaptureTimestamp = DateTime.Now;

                // New bitmap updated flag
                this.bNewBitmapPrepared = true;
            }
            else
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_Capture The bitmap is not captured.");
            }

            // Release bitmap exclusive
            this.mrBitmapLock.mReturnPermission();

            // Capture command failed ?
            if ( bExceptionOccured == true )
            {
                // Error
                this._mAddLog(LogingSpace.Information, "WEBブラウザ画面のキャプチャーに失敗しました。(" + this.strHtmlFilePath + " -> "+ strExceptionOccuredMessage + ")");

                // Wait timer restart
                this.swWaitTimer.mStart();

                // Next state
                _mChangeExecuteState(ExecuteState.Error);
                // A failed capture goes to Error, and a full reload follows after the error wait.
                return 0;
            }

            // Wait timer restart
            this.swWaitTimer.mStart();

            // Next state
            // Navigate error recovery state process
            if (this.bNavigateError)
            {
                // A page that loaded with a navigate error is still captured and published, and a
                // reload follows after iLoadWaitMaxTime in LoadRetryWaiting.
                _mChangeExecuteState(ExecuteState.LoadRetryWaiting);
            }
            else
            {
                // Success is logged only for captures without a navigate error.
                this._mAddLog(LogingSpace.ProcessStatus, "キャプチャー成功 (" + this.strHtmlFilePath + ")");
                _mChangeExecuteState(ExecuteState.NextCaptureWaiting);
            }

            // OK
            return 0;
        }

        /// <summary>
        /// Execute Next Capture Waiting
        /// </summary>
        /// <returns></returns>
        private int _mExe_NextCaptureWaiting()
        {
            // User require operate ?
            if (this.bPageOperationRequired)
            {
                // Start page operation initialize
                this._mChangeExecuteState(ExecuteState.PageOperationInitialize);

                // OK
                return 0;
            }

            // Wait page reload interval expired (and accept disable)
            if ((this.iPageReloadInterval > 0) && (this.swPageReloadTimer.mGetTime() > this.iPageReloadInterval))
            {
                // Next state
                _mChangeExecuteState(ExecuteState.Load);

                // OK
                return 0;
            }

            // Execute page set is requested ?
            if (this.bRequireExecutePageSet)
            {
                // Log
                this._mAddLog(LogingSpace.ModelingStatus, "ページの表示再設定 (" + this.strHtmlFilePath + ")");

                // Wait timer restart
                this.swWaitTimer.mStart();

                // Next state
                _mChangeExecuteState(ExecuteState.LoadWaiting2);

                // OK
                return 0;
            }

            // Capture enabled state check.
            if (this.bAllowCapture == false)
            {
                // Next state
                _mChangeExecuteState(ExecuteState.Capture);

                // OK
                return 0;
            }

            // Capture interval over check
            if (this.swWaitTimer.mGetTime() > this.iImageCaptureInterval)
            {
                // Next state
                _mChangeExecuteState(ExecuteState.Capture);

                // OK
                return 0;
            }

            // OK
            return 0;
        }

        /// <summary>
        /// Execute Navigate Retry Waitig
        /// </summary>
        /// <returns></returns>
        private int _mExe_LoadRetryWaiting()
        {
            // Waiting expired for if condition not changed
            if (this.swWaitTimer.mGetTime() > this.iLoadWaitMaxTime)
            {
                // Retry (changed b property)
                _mChangeExecuteState(ExecuteState.Load);

                // OK
                return 0;
            }

            // OK
            return 0;
        }

        /// <summary>
        /// Execute LoadWaiting2
        /// </summary>
        /// <returns></returns>
        private int _mExe_LoadWaiting2()
        {
            // Check load process OK ?
            if ( (_mIsLoadCompleted() ) && (this.swWaitTimer.mGetTime() > iWAITING2_MINWAIT))
            {
                // Next State
                _mChangeExecuteState(ExecuteState.PageSet);
            }

            // OK
            return 0;
        }

        #region Page Operation Control - Modes

        /// <summary>
        /// Execute PageOperationInitialize
        /// </summary>
        /// <returns></returns>
        private int _mExe_PageOperationInitialize()
        {
            // 2015.0629 Hide Scroll bar show
            if (this.bTryHideScrollBar)
            {
                // Show scroll bar
                try
                {
                    // Clearing removes the whole inline body style, not only the overflow entries,
                    // so scroll bars are usable during manual operation. PageSet sets the hiding
                    // style again afterwards.
                    this.Browser.Document.Body.Style = ""; // Clear style
                }
                catch (Exception e)
                {
                    Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture._mExe_PageOperationInitialize Document.Body.Style is not set. -> " + e.Message);
                }
            }

            // Event invoke
            this.eOperationModeChanged?.Invoke(true);

            // Next state
            _mChangeExecuteState(ExecuteState.PageOperationMode);

            // OK
            return 0;
        }

        /// <summary>
        /// Execute PageOperationMode
        /// </summary>
        /// <returns></returns>
        private int _mExe_PageOperationMode()
        {
            // Exit page operation ?
            if (this.bPageOperationRequired == false)
            {
                // Event invoke
                this.eOperationModeChanged?.Invoke(false);

                // Wait timer restart
                this.swWaitTimer.mStart();

                // Next state
                _mChangeExecuteState(ExecuteState.LoadWaiting2);
            }

            // OK
            return 0;
        }

        #endregion
        #endregion

        #region Execute State - Errors

        /// <summary>
        /// Execute Error state
        /// </summary>
        /// <returns></returns>
        private int _mExe_Error()
        {
            // Wait until time out
            if (this.swWaitTimer.mGetTime() > WebHtmlCapture.iERROR_ERROR_WAIT_TIME)
            {
                // Retry
                _mChangeExecuteState(ExecuteState.Load);
            }

            // OK
            return 0;
        }
        #endregion

        #region Execute State - End

        /// <summary>
        /// Execute End
        /// </summary>
        /// <returns></returns>
        private int _mExe_End()
        {
            // Do nothing (Halt)

            // OK
            return 0;
        }

        #endregion

        #region Level07 -- Internal Functions (Overall)

        /// <summary>
        /// Execure Control
        /// </summary>
        /// <returns></returns>
        private int _mExecute()
        {
            // Capture the execute state
            ExecuteState esCurrentState = this._mGetExecuteState();

            // Debug trace
            if (WebHtmlCapture.bDEBUG_SHOW_STATE)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Trivial, "WebHtmlCapture._mExecute Cuurent State : " + esCurrentState.ToString());
            }

            // Control lock
            mrCaptureParamLock.mGetPermission();

            // Execute control
            switch (esCurrentState)
            {
                #region Function Branch
                // Each loop call runs exactly one handler while mrCaptureParamLock is held, so
                // parameters written by mSetNewCaptureParams on another thread never change
                // partway through a step. A handler changes state at most once, and the new state
                // runs on the next call.
                case ExecuteState.Initializing:
                    this._mExe_Initializing();
                    break;

                case ExecuteState.Load:
                    this._mExe_Load();
                    break;
                case ExecuteState.LoadWaiting:
                    this._mExe_LoadWaiting();
                    break;

                case ExecuteState.Refresh:
                    this._mExe_Refresh();
                    break;
                case ExecuteState.RefreshWaiting:
                    this._mExe_RefreshWaiting();
                    break;

                case ExecuteState.PageSet:
                    this._mExe_PageSet();
                    break;

                case ExecuteState.InitialWaiting:
                    this._mExe_InitialWait();
                    break;

                case ExecuteState.Capture:
                    this._mExe_Capture();
                    break;
                case ExecuteState.NextCaptureWaiting:
                    this._mExe_NextCaptureWaiting();
                    break;

                case ExecuteState.LoadRetryWaiting:
                    this._mExe_LoadRetryWaiting();
                    break;

                case ExecuteState.LoadWaiting2:
                    this._mExe_LoadWaiting2();
                    break;

                case ExecuteState.PageOperationInitialize:
                    this._mExe_PageOperationInitialize();
                    break;
                case ExecuteState.PageOperationMode:
                    this._mExe_PageOperationMode();
                    break;

                case ExecuteState.Error:
                    this._mExe_Error();
                    break;
                case ExecuteState.End:
                    this._mExe_End();
                    break;

                // Unknown states are only traced, and the state is left unchanged.
                default:
                    Debug.mWriteComment(Debug.enSpace.Library_Ordinary, "WebHtmlCapture._mExecute The ExecuteState is error.");
                    break;
                    #endregion
            }


            // Release
            mrCaptureParamLock.mReturnPermission();

            // Cache the Browser StatusText
            if (this.Browser != null)
            {
                // The status text is copied under its own lock after the step, so
                // mGetBrowserStatusText can be called from another thread without touching the
                // control.
                this.mrBrowserStatusTextLock.mGetPermission();

                string strTemp = this.Browser.StatusText;
                // A null status keeps the previously cached text.
                if (strTemp != null)
                {
                    this.strBrowserStatusText = strTemp;
                }

                this.mrBrowserStatusTextLock.mReturnPermission();
            }

            // OK
            return 0;
        }

        #endregion

        #region Public閉じ内Functions ==========
        /// <summary>
        /// Prepare and reset browser
        /// </summary>
        /// <param name="InBrowserHdr"></param>
        /// <param name="InLog"></param>
        /// <param name="strInHtmlFilePath"></param>
        /// <param name="bInTryHideScrollBar"></param>
        /// <param name="cpInCaptParams"></param>
        /// <returns></returns>
        public int mPrepare(WebBrowserCustom InBrowserHdr, ILogingTool InLog, string strInHtmlFilePath, bool bInTryHideScrollBar, WebHtmlCaptureParams cpInCaptParams)
        {
            // Throw error if browser is null.
            if (InBrowserHdr == null)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture.mPrepare InBrowserHdr is null.");
                return 1;
            }
            // Throw error if filepath is empty.
            if (strInHtmlFilePath == "")
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture.mPrepare strInHtmlFilePath is empty.");
                return 1;
            }
            // An instance is prepared only once. Another call returns 1 while a browser is held.
            if (this.Browser != null)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture.mPrepare Browser is already prepared.");
                return 1;
            }

            // Cache the browser handler
            this.Browser = InBrowserHdr;

            // Cache the Log param
            this.Log = InLog;

            // Set a URL
            this.strHtmlFilePath = strInHtmlFilePath;

            // Try hide scrollbar
            this.bTryHideScrollBar = bInTryHideScrollBar;

            // Register catcher for Browser.NavigateError
            this.Browser.NavigateError += this._mNavigateErrorOccured;

            // Cache the control parameter set
            if (this.mSetNewCaptureParams(cpInCaptParams) != 0)
            {
                // Browser and the error handler stay registered even when the parameters are
                // rejected. Valid parameters can then be set with mSetNewCaptureParams.
                return 1;
            }

            // OK
            return 0;
        }

        /// <summary>
        /// Capture run (forMiddle)
        /// </summary>
        /// <returns></returns>
        public int mStartCapture()
        {
            // These flags are written without a lock and take effect on the next loop call.
            this.bAllowCapture = true;
            return 0;
        }

        /// <summary>
        /// Capture stop
        /// </summary>
        /// <returns></returns>
        public int mStopCapture()
        {
            this.bAllowCapture = false;
            return 0;
        }

        /// <summary>
        /// Set Page Operation mode
        /// </summary>
        /// <param name="bOperationMode"></param>
        /// <returns></returns>
        public int mSetPageOperationMode(bool bOperationMode)
        {
            // Entry and exit are noticed only in InitialWaiting, NextCaptureWaiting and
            // PageOperationMode. Other states finish their work first.
            this.bPageOperationRequired = bOperationMode;
            return 0;
        }

        /// <summary>
        /// Set New caputre paramters
        /// </summary>
        /// <param name="cpInCaptParams"></param>
        /// <returns></returns>
        public int mSetNewCaptureParams(WebHtmlCaptureParams cpInCaptParams)
        {
            // Check params
            if (cpInCaptParams.psmPageSizeMode == PageSizeMode.SizeConstant)
            {
                // The 20-pixel minimum is enforced only for SizeConstant. In AutoSizeExtend the
                // width and height only seed the first layout and are clamped to at least 2.
                if ((cpInCaptParams.iPageWidth < 20) || (cpInCaptParams.iPageHeight < 20))
                {
                    Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture.mPrepare iPageWidth or iPageHeight is error.");
                    return 1;
                }
            }
            // Negative times are rejected. iPageReloadInterval is not checked because zero or a
            // negative value disables reloading.
            if (cpInCaptParams.iLoadWaitMaxTime < 0)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture.mPrepare iLoadWaitMaxTime is error.");
                return 1;
            }
            if (cpInCaptParams.iInitialWaitingTime < 0)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture.mPrepare iInitialWaitingTime is error.");
                return 1;
            }
            if (cpInCaptParams.iImageCaptureInterval < 0)
            {
                Debug.mWriteComment(Debug.enSpace.Library_Complex, "WebHtmlCapture.mPrepare iImageCaptureInterval is error.");
                return 1;
            }

            // Lock control params
            this.mrCaptureParamLock.mGetPermission();

            // Set new page size paramaters
            this.psmPageSizeMode = cpInCaptParams.psmPageSizeMode;
            // All checks run before the lock is taken, so a rejected set leaves every current
            // parameter unchanged.
            this.iPageWidth = cpInCaptParams.iPageWidth;
            this.iPageHeight = cpInCaptParams.iPageHeight;

            // Set new zoom ratio
            this.fZoomRatio = cpInCaptParams.fZoomRatio;

            // Set new hide navigate error screen
            this.bHideNavigateErrorScreen = cpInCaptParams.bHideNavigateErrorScreen;

            // Set new LaodMaxWait time
            this.iLoadWaitMaxTime = cpInCaptParams.iLoadWaitMaxTime;

            // Set new Page reload interval
            this.iPageReloadInterval = cpInCaptParams.iPageReloadInterval;

            // Set new InitialWaitingTime
            this.iInitialWaitingTime = cpInCaptParams.iInitialWaitingTime;

            // Set new ImageCaptureInterval
            this.iImageCaptureInterval = cpInCaptParams.iImageCaptureInterval;

            // Release control params
            mrCaptureParamLock.mReturnPermission();

            // OK
            return 0;
        }

        /// <summary>
        /// Execure page set agein
        /// </summary>
        /// <returns></returns>
        public int mExecutePageSetAgain()
        {
            // The request is read only in NextCaptureWaiting, after the reload check. PageSet
            // clears it, so several requests before then cause one resize.
            this.bRequireExecutePageSet = true;

            return 0;
        }

        /// <summary>
        /// Loop control
        /// </summary>
        /// <returns></returns>
        public int mControlLoop()
        {
            _mExecute();
            return 0;
        }

        /// <summary>
        /// Get State
        /// </summary>
        /// <returns></returns>
        public WebHtmlCaptureExecuteResult mGetExecuteResult()
        {
            // Capture the execute state
            ExecuteState esCurrentState = this._mGetExecuteState();

            // Transform the type
            WebHtmlCaptureExecuteResult wherTemp;
            switch (esCurrentState)
            {
                #region Function Branch
                case ExecuteState.Initializing:
                    wherTemp = WebHtmlCaptureExecuteResult.NotStarted;
                    break;

                case ExecuteState.Load:
                case ExecuteState.LoadWaiting:
                case ExecuteState.Refresh:
                case ExecuteState.RefreshWaiting:
                case ExecuteState.PageSet:
                case ExecuteState.InitialWaiting:
                    // While the navigate-error flag is set, every loading and capturing state
                    // reports NavigateError instead of Starting or Started.
                    if (this.bNavigateError)
                    {
                        wherTemp = WebHtmlCaptureExecuteResult.NavigateError;
                    }
                    else
                    {
                        wherTemp = WebHtmlCaptureExecuteResult.Starting;
                    }
                    break;

                case ExecuteState.Capture:
                case ExecuteState.NextCaptureWaiting:
                case ExecuteState.LoadRetryWaiting:
                case ExecuteState.LoadWaiting2:
                case ExecuteState.PageOperationInitialize:
                    if (this.bNavigateError)
                    {
                        wherTemp = WebHtmlCaptureExecuteResult.NavigateError;
                    }
                    else
                    {
                        wherTemp = WebHtmlCaptureExecuteResult.Started;
                    }
                    break;

                // Only PageOperationMode reports Paused. PageOperationInitialize still reports
                // Started for its single step.
                case ExecuteState.PageOperationMode:
                    wherTemp = WebHtmlCaptureExecuteResult.Paused;
                    break;

                case ExecuteState.Error:
                    wherTemp = WebHtmlCaptureExecuteResult.Error;
                    break;
                case ExecuteState.End:
                    wherTemp = WebHtmlCaptureExecuteResult.Ended;
                    break;

                // An unknown state is reported as Error.
                default:
                    Debug.mWriteComment(Debug.enSpace.Library_Ordinary, "WebHtmlCapture.mGetExecuteResult esCurrentState is error.");
                    wherTemp = WebHtmlCaptureExecuteResult.Error;
                    break;
                    #endregion
            }

            return wherTemp;
        }

        /// <summary>
        /// Get ReadyBitmapStatus
        /// </summary>
        /// <returns></returns>
        public bool mGetIsCaptBitmapUpdated()
        {
            // The flag is cleared only in mUnlockCaptBitmap, so a caller that never unlocks keeps
            // seeing true and keeps holding the bitmap lock.
            return this.bNewBitmapPrepared;
        }

        /// <summary>
        /// Get ready page updated Captureimage (later call "UnlockBitmap")
        /// </summary>
        /// <returns></returns>
        public Bitmap mLockAndGetCaptBitmap(ref DateTime dtOutTimeStamp)
        {
            // Bitmap resource permission
            this.mrBitmapLock.mGetPermission();

            // Now permission of Bitmap resource holder by caller

            // Timestamp capture
            dtOutTimeStamp = this.dtCaptureTimestamp;

            // Result
            return this.bmpCaptureImage;
        }
        
        /// <summary>
        /// Release page updated captureimage
        /// </summary>
        /// <returns></returns>
        public int mUnlockCaptBitmap()
        {
            // New bitmap flag release
            this.bNewBitmapPrepared = false;

            // Release permission
            mrBitmapLock.mReturnPermission();
            
            // OK
            return 0;
        }

        /// <summary>
        /// Get Current browser status text
        /// </summary>
        /// <returns></returns>
        public string mGetBrowserStatusText()
        {
            mrBrowserStatusTextLock.mGetPermission();

            string strTemp = strBrowserStatusText;

            mrBrowserStatusTextLock.mReturnPermission();

            return strTemp;
        }

        #endregion
    }
}
