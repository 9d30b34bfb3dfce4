/*
 * Drives a WebView2 control through a polled state machine that loads a page, reloads it, sizes it
 * and then takes repeated PNG snapshots into a pair of swapped bitmaps. Each awaited call to
 * mControlLoopAsync runs one step for the current state, using a copy of the capture parameters
 * taken under a lock. Steps move on when the navigation event handlers mark loading done in
 * wlsLoadState, or when a stopwatch passes a limit. mPrepare must supply the control before the
 * machine leaves Initializing. Callers steer it through volatile flags and read the latest image
 * between mLockAndGetCaptBitmap and mUnlockCaptBitmap, which hold the bitmap lock.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Drawing;

using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

using Lorrabex.Tools;


namespace Lorrabex.WebCapt {
	/// <summary>
	/// Implements IDisposable so the page can be unloaded and both bitmaps released; the WebView2
	/// control itself is left to its owner.
	/// </summary>
	public class WebHtmlCapture2: IDisposable {
		/// <summary>
		/// Raised with true when PageOperationInitialize runs and with false when PageOperationMode
		/// sees the operation request cleared; it is invoked from whichever context runs
		/// mControlLoopAsync.
		/// </summary>
		public event deleWebPageOperationModeChange eOperationModeChanged;

		/// <summary>
		/// The main cycle is Initializing, Load, LoadWaiting, Refresh, RefreshWaiting, PageSet,
		/// InitialWaiting, then Capture alternating with NextCaptureWaiting; Error and
		/// LoadRetryWaiting lead back to Load, and LoadWaiting2 leads back to PageSet without
		/// reloading.
		/// </summary>
		private enum ExecuteState {
			Initializing,
			Load,
			LoadWaiting,
			Refresh,
			RefreshWaiting,
			PageSet,
			InitialWaiting,
			Capture,
			NextCaptureWaiting,
			LoadRetryWaiting,
			LoadWaiting2,
			PageOperationInitialize,
			PageOperationMode,
			Error,
			End
		};

		private const int iWAITING2_MINWAIT = 1000;
		private const int iERROR_ERROR_WAIT_TIME = 30000;
		/// <summary>
		/// _mModifySize clamps both dimensions into the range 2 to these maxima before any resize
		/// of the control.
		/// </summary>
		private const int iBROWSER_MAX_WIDTH = 3200;
		private const int iBROWSER_MAX_HEIGHT = 3200;
        private const bool bDEBUG_SHOW_STATE = true;

        #region メンバ変数
        /// <summary>
        /// Set once by mPrepare; a second mPrepare is rejected while this is non-null.
        /// </summary>
        private WebView2 View;

		private ILogingTool Log;

		private string strHtmlFilePath;
		private bool bTryHideScrollBar;
		/// <summary>
		/// Read and written only under mrCaptureParamLock, and updated in place through mCopy so
		/// the reference never changes.
		/// </summary>
		private WebHtmlCaptureParams cpCaptParams;
		/// <summary>
		/// Cache of the last zoom written to the control, so applying the same ratio on every step
		/// does not touch ZoomFactor again.
		/// </summary>
		private float fCurrentZoomRatio;
		private DateTime dtCaptureTimestamp;
		/// <summary>
		/// bmpCaptureImage is the published frame readers get; bmpTempImage is the back buffer a
		/// capture fills before the two are swapped under mrBitmapLock.
		/// </summary>
		private Bitmap bmpCaptureImage;
		private Bitmap bmpTempImage;

		/// <summary>
		/// Each manager is created with a count of 1 and used as a lock bracketed by mGetPermission
		/// and mReturnPermission.
		/// </summary>
		private MemoryResourceManager mrStateLock;
		private MemoryResourceManager mrBitmapLock;
		private MemoryResourceManager mrBrowserStatusTextLock;
		private MemoryResourceManager mrCaptureParamLock;

		/// <summary>
		/// Written by the public setters and read by the loop steps without a lock, hence volatile.
		/// </summary>
		private volatile bool bAllowCapture;
		private volatile bool bPageOperationRequired;
		private volatile bool bNewBitmapPrepared;
		private volatile bool bRequireExecutePageSet;

		/// <summary>
		/// Accessed only through _mChangeExecuteState and _mGetExecuteState, which hold
		/// mrStateLock.
		/// </summary>
		private	ExecuteState			esState;

		private string					strBrowserStatusText;
		/// <summary>
		/// Filled by the five navigation handlers and reset by mInitialize just before each
		/// Navigate or Reload, so completion from an earlier navigation cannot satisfy a later
		/// wait.
		/// </summary>
		private WebLoadState			wlsLoadState;

		/// <summary>
		/// Restarted on entry to each state that waits or times out; what it measures depends on
		/// the current state.
		/// </summary>
		private StopWatch				swWaitTimer;	// 操作まち時間経過を計る

		/// <summary>
		/// Started only when InitialWaiting moves to Capture, so the reload interval counts from
		/// the first capture after a load.
		/// </summary>
		private StopWatch				swPageReloadTimer;		// 再度の読み込みを行うタイミング
		#endregion


		public WebHtmlCapture2() {
			View = null;
			Log = null;
			strHtmlFilePath = "";
			bTryHideScrollBar = false;
			cpCaptParams = new WebHtmlCaptureParams();
			fCurrentZoomRatio = 1.0f;
			dtCaptureTimestamp = DateTime.MinValue;
			bmpCaptureImage = null;
			bmpTempImage = null;

			mrStateLock = new MemoryResourceManager( 1 );
			mrBitmapLock = new MemoryResourceManager( 1 );
			mrBrowserStatusTextLock = new MemoryResourceManager( 1 );
			mrCaptureParamLock = new MemoryResourceManager( 1 );

			bAllowCapture = false;
			bPageOperationRequired = false;
			bNewBitmapPrepared = false;
			bRequireExecutePageSet = false;

			esState = ExecuteState.Initializing;

			strBrowserStatusText = "";
			wlsLoadState = new WebLoadState();

			swWaitTimer = new StopWatch();
			swPageReloadTimer = new StopWatch();
		}

        /// <summary>
        /// Dispose(false) does nothing, because all of the release work sits under bDisposing.
        /// </summary>
        ~WebHtmlCapture2() {
			Dispose( false );
		}

		public void Dispose() {
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// The handlers are unhooked before navigating to about:blank, so that navigation does not
		/// update wlsLoadState. The WebView2 control is not disposed here; it stays with the caller
		/// of mPrepare.
		/// </summary>
		protected void Dispose( bool bDisposing ) {
			if( bDisposing ) {
                if ( View != null ) {
                    View.NavigationStarting -= _mNavigateStartingOccured;
                    View.SourceChanged		-= _mSourceChangedOccured;
                    View.ContentLoading     -= _mContentLoadingOccured;
                    View.CoreWebView2.HistoryChanged -= _mHistoryChangedOccured;
                    View.NavigationCompleted -= _mNavigateCompletedOccured;
                }

                if ( View != null ) {
                    try {
                        // Navigating to about:blank unloads the captured page; a failure here is
                        // only written to debug output.
                        View.CoreWebView2.Navigate( "about:blank" );
                    } catch ( Exception ) {
                        Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2.Dispose A navigate error occured." );
                    }
                }

                // Taking mrBitmapLock orders the release after a swap in _mExe_Capture_Async or a
                // caller's hold between mLockAndGetCaptBitmap and mUnlockCaptBitmap.
                mrBitmapLock.mGetPermission();
                if( bmpCaptureImage != null ) { bmpCaptureImage.Dispose(); bmpCaptureImage = null; }
                if( bmpTempImage != null ) { bmpTempImage.Dispose(); bmpTempImage = null; }
                mrBitmapLock.mReturnPermission();

                Log = null;
            }
		}

		/// <summary>
		/// Does nothing when Log is null, that is before mPrepare or after Dispose; it always
		/// returns 0.
		/// </summary>
		private int _mAddLog( LogingSpace lsSpace, string strText ) {
			if( Log != null ) Log.mOutputLog( lsSpace, strText );

			return 0;
		}

		/// <summary>
		/// Example: width 1 becomes 2, height 5000 becomes 3200, and 800 stays 800.
		/// </summary>
		private static void _mModifySize( ref int iWidth, ref int iHeight ) {
			if( iWidth < 2 ) iWidth = 2;
			if( iWidth > iBROWSER_MAX_WIDTH ) iWidth = iBROWSER_MAX_WIDTH;

			if( iHeight < 2 ) iHeight = 2;
			if( iHeight > iBROWSER_MAX_HEIGHT ) iHeight = iBROWSER_MAX_HEIGHT;
		}

		/// <summary>
		/// Error outcomes count as completed so that the waiting states move on. Only the
		/// HTTP-status error is later reported as a navigate error, by _mIsNavigateError.
		/// </summary>
		private bool _mIsLoadCompleted() {
			int iComp = wlsLoadState.mGetIsNavigationCompleted();
			switch( iComp ) {
				case WebLoadState.NAVIGATETION_COMPLETED:
				case WebLoadState.NAVIGATETION_ERROR:
				case WebLoadState.NAVIGATETION_ERROR_HTTPSTATUS:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Only the HTTP-status outcome counts here; other navigation errors are treated as
		/// ordinary completion.
		/// </summary>
		private bool _mIsNavigateError() {
			if( wlsLoadState.mGetIsNavigationCompleted() == WebLoadState.NAVIGATETION_ERROR_HTTPSTATUS ) return true;
			return false;
		}

		private int  _mChangeExecuteState( ExecuteState esNewState ) {
			mrStateLock.mGetPermission();
				esState = esNewState;
			mrStateLock.mReturnPermission();

			return 0;
		}

		private ExecuteState _mGetExecuteState() {
			ExecuteState esRet;

			mrStateLock.mGetPermission();
				esRet = esState;
            mrStateLock.mReturnPermission();

			return esRet;
		}

		/// <summary>
		/// Example: with the cache at 1.0, a request for 1.5 writes ZoomFactor and the next 1.5
		/// skips it. The cache is updated even when the write throws, so a failed write is not
		/// retried until the ratio changes.
		/// </summary>
		private int _mSetNewZoomRatio( float fNewZoomRatio ) {
			if( fNewZoomRatio != fCurrentZoomRatio ) {
				try {
					View.ZoomFactor = fNewZoomRatio;
				} catch( Exception e ) {
					Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mSetNewZoomRatio Browser Zoom is not set. -> " + e.Message );
				}

				fCurrentZoomRatio = fNewZoomRatio;
			}

			return 0;
		}

		private void _mNavigateStartingOccured( object sender, CoreWebView2NavigationStartingEventArgs e ) {
			wlsLoadState.mSetNavigationStarting( e.NavigationId );
		}

		private void _mSourceChangedOccured( object sender, CoreWebView2SourceChangedEventArgs e ) {
			// The handler passes the negation of IsNewDocument to mSetSourceChanged.
			wlsLoadState.mSetSourceChanged( !e.IsNewDocument );
		}

		private void _mContentLoadingOccured( object sender, CoreWebView2ContentLoadingEventArgs e ) {
			wlsLoadState.mSetContentLoading( e.NavigationId, e.IsErrorPage );
		}

		private void _mHistoryChangedOccured( object sender, object e ) {
			wlsLoadState.mSetHistoryChanged();
		}

		private void _mNavigateCompletedOccured( object sender, CoreWebView2NavigationCompletedEventArgs e ) {
			wlsLoadState.mSetNavigationCompleted( e.NavigationId, e.IsSuccess, (int)e.WebErrorStatus );
		}

		private int _mExe_Initializing() {
			if( View == null ) {
				Debug.mWriteComment( Debug.enSpace.Other, "WebHtmlCapture2._mExe_Initializing View is null." );
				return 128;
			}

			// While View is null this returns 128 and the state stays Initializing, so every call
			// retries until mPrepare has set View.
			_mChangeExecuteState( ExecuteState.Load );

			return 0;
		}

		/// <summary>
		/// Clears the load state before Navigate so that LoadWaiting only sees events from this
		/// navigation. Either outcome restarts swWaitTimer: Error counts its retry delay from it
		/// and LoadWaiting its timeout.
		/// </summary>
		private int _mExe_Load() {
			bool bFailed = false;
			_mAddLog( LogingSpace.Debug, "ページ読み込み開始 (" + strHtmlFilePath + ")" );
			wlsLoadState.mInitialize();
			try {
                View.CoreWebView2.Navigate( strHtmlFilePath );
            } catch (Exception e) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_Load View is not navigated. -> " + e.Message );
				bFailed = true;
			}

			if( bFailed ) {
				_mAddLog( LogingSpace.Error, "ページ読み込みエラー (" + strHtmlFilePath + ")" );
				swWaitTimer.mStart();
				_mChangeExecuteState( ExecuteState.Error );
			} else {
				swWaitTimer.mStart();
				_mChangeExecuteState( ExecuteState.LoadWaiting );
			}

			return 0;
		}

		/// <summary>
		/// A timeout goes back to Load, which navigates again, rather than to Error. Example: with
		/// iLoadWaitMaxTime 10000, a page not done after more than 10000 on the timer is requested
		/// anew.
		/// </summary>
		private int _mExe_LoadWaiting( int iLoadWaitMaxTime ) {
			if( _mIsLoadCompleted() ) {
				_mChangeExecuteState( ExecuteState.Refresh );
				return 0;
			}

			if( swWaitTimer.mGetTime() > iLoadWaitMaxTime ) {
				_mAddLog( LogingSpace.Error, "ページの読み込みに時間がかかっています (" + strHtmlFilePath + ")" );
				_mChangeExecuteState( ExecuteState.Load );
				return 0;
			}

            return 0;
		}

        /// <summary>
        /// After the first load completes the page is reloaded once, with the load state cleared
        /// first so RefreshWaiting waits for the reload's own completion.
        /// </summary>
        private int _mExe_Refresh() {
			wlsLoadState.mInitialize();
			bool bFailed = false;
			try {
				View.CoreWebView2.Reload();
			} catch( Exception e ) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_Refresh Browser is not refreshed. -> " + e.Message );
				bFailed = true;
			}

			if( bFailed ) {
				_mAddLog( LogingSpace.Error, "ページリフレッシュエラー (" + strHtmlFilePath + ")" );
				swWaitTimer.mStart();
				_mChangeExecuteState( ExecuteState.Error );
				return 0;
			}

			_mAddLog( LogingSpace.Trace, "ページ読み込み完了 (" + strHtmlFilePath + ")" );

			swWaitTimer.mStart();
			_mChangeExecuteState( ExecuteState.RefreshWaiting );

			return 0;
		}

		/// <summary>
		/// Mirrors LoadWaiting: completion leads to PageSet, and a timeout starts over from Load.
		/// </summary>
		private int _mExe_RefreshWaiting( int iLoadWaitMaxTime ) {
			if( _mIsLoadCompleted() ) {
				_mAddLog( LogingSpace.Trace, "ページリフレッシュ完了 (" + strHtmlFilePath + ")" );
				_mChangeExecuteState( ExecuteState.PageSet );
				return 0;
			}

			if( swWaitTimer.mGetTime() > iLoadWaitMaxTime ) {
				_mAddLog( LogingSpace.Error, "ページのリフレッシュに時間がかかっています (" + strHtmlFilePath + ")" );
				_mChangeExecuteState( ExecuteState.Load );
				return 0;
			}

			return 0;
		}

		/// <summary>
		/// Applies zoom, optional scrollbar hiding, a scroll to the top and the control size, then
		/// starts the initial wait; any sizing failure sends the machine to Error.
		/// </summary>
		private async Task<int> _mExe_PageSet_Async( PageSizeMode psmPageSizeMode, int iPageWidth, int iPageHeight, float fZoomRatio ) {
			string strErrorText = "";
			bool bFailed = false;

			// Cleared at the start, so a request arriving during the awaits below stays set and is
			// honoured from the next NextCaptureWaiting.
			bRequireExecutePageSet = false;

			_mSetNewZoomRatio( fZoomRatio );

			if( bTryHideScrollBar ) {
				string strRet = "";
				try {
                    // Forces overflow to scroll on the body and appends a style element that hides
                    // WebKit scrollbars; a script failure is only logged and the step continues.
                    strRet = await View.CoreWebView2.ExecuteScriptAsync( "document.querySelector('body').style.overflow='scroll';var style=document.createElement('style');style.type='text/css';style.innerHTML='::-webkit-scrollbar{display:none}';document.getElementsByTagName('body')[0].appendChild(style)" );
                    Debug.mWriteComment( Debug.enSpace.WebCaptLibDetail, "WebHtmlCapture2._mExe_PageSet Disable Scroll Bar : [" + strRet + "]" );
				} catch( Exception e ) {
					Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_PageSet Document.Body.Style is not set. -> " + e.Message );
				}
			}

			string strText = "";
			try {
				strText = await View.CoreWebView2.ExecuteScriptAsync( "window.scroll(0,0);" );
                Debug.mWriteComment( Debug.enSpace.WebCaptLibDetail, "WebHtmlCapture2._mExe_PageSet Scroll to Top : [" + strText + "]" );
			} catch( Exception e ) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_PageSet Browser Scroll is not set. -> [" + strText + "] " + e.Message );
			}

			int iNewWidth = 0;
			int iNewHeight = 0;
			iNewWidth = iPageWidth;
			iNewHeight = iPageHeight;

			// The configured size is applied first even in AutoSizeExtend, so the document is laid
			// out at that width before its scroll size is measured.
			_mModifySize( ref iNewWidth, ref iNewHeight );

			try {
				View.Size = new Size( iNewWidth, iNewHeight );
			} catch( Exception e ) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_PageSet View Size is not set. -> " + e.Message );
				strErrorText = "サイズセットエラー: " + e.Message;
				bFailed = true;
			}

			if( !bFailed && psmPageSizeMode == PageSizeMode.AutoSizeExtend ) {
				strText = "";
				int iWidth = 0;

				string strHeight = "";
				int iHeight = 0;
				try {
					strText = await View.CoreWebView2.ExecuteScriptAsync( "document.documentElement.scrollWidth.toString();" );
					strHeight = await View.CoreWebView2.ExecuteScriptAsync( "document.documentElement.scrollHeight.toString();" );
					// ExecuteScriptAsync returns the result as JSON, so the string from toString()
					// arrives wrapped in quotes, which are removed before parsing.
					strText = strText.Replace( "\"", "" );
					strHeight = strHeight.Replace( "\"", "" );
					Debug.mWriteComment( Debug.enSpace.WebCaptLibDetail, "WebHtmlCapture2._mExe_PageSet Scroll Size : [" + strText + "] [" + strHeight + "]" );

					// A value that fails to parse leaves 0, which _mModifySize later raises to 2.
					// Example: scrollWidth 1000 at zoom 1.25 gives 1250.5, cast to 1250;
					// scrollHeight 2800 gives 3500, clamped to 3200.
					int.TryParse( strText, out iWidth );
					iNewWidth = (int)(iWidth * fZoomRatio + 0.5f);

					int.TryParse( strHeight, out iHeight );
					iNewHeight = (int)(iHeight * fZoomRatio + 0.5f);
					Debug.mWriteComment( Debug.enSpace.WebCaptLibDetail, "WebHtmlCapture2._mExe_PageSet Document Size : [" + iNewWidth.ToString() + "] [" + iNewHeight.ToString() + "]" );

				} catch( Exception e ) {
					Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_PageSet Document Rectangle is not gotton. -> " + e.Message );
					strErrorText = "サイズ取得エラー: " + e.Message;
					bFailed = true;
				}

				_mModifySize( ref iNewWidth, ref iNewHeight );

				if( !bFailed ) { 
					try {
						View.Size = new Size( iNewWidth, iNewHeight );
					} catch( Exception e ) {
						Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_PageSet View Size is not set. -> " + e.Message );
						strErrorText = "サイズ再セットエラー: " + e.Message;
						bFailed = true;
					}
				}
			}

			if( bFailed ) {
				_mAddLog( LogingSpace.Error, "ページの表示設定に失敗しました。(" + strHtmlFilePath + " -> " + strErrorText + ")" );
				swWaitTimer.mStart();
				_mChangeExecuteState( ExecuteState.Error );
				return 0;
			}

			swWaitTimer.mStart();
			_mChangeExecuteState( ExecuteState.InitialWaiting );

			return 0;
		}

		/// <summary>
		/// The operation-mode request is checked before the wait, so it pre-empts the first
		/// capture. A negative wait moves to Capture at once.
		/// </summary>
		private int _mExe_InitialWait( int iInitialWaitingTime ) {
			if( bPageOperationRequired ) {
				_mChangeExecuteState( ExecuteState.PageOperationInitialize );
				return 0;
			}

			if( iInitialWaitingTime < 0 || swWaitTimer.mGetTime() > iInitialWaitingTime ) {
				swPageReloadTimer.mStart();
				_mChangeExecuteState( ExecuteState.Capture );
			}

			return 0;
		}

		/// <summary>
		/// When capture is disallowed no image is taken; the timer is restarted and the machine
		/// parks in a waiting state, with a navigate error routed to LoadRetryWaiting.
		/// </summary>
		private async Task<int> _mExe_Capture_Async( PageSizeMode psmPageSizeMode, float fZoomRatio ) {
			if( !bAllowCapture ) {		// 画像キャプチャーを止めているとき（つまり、別スレッドによって画像を取らせないようにしているとき）
				swWaitTimer.mStart();
				if( _mIsNavigateError() ) {
					_mChangeExecuteState( ExecuteState.LoadRetryWaiting );
				} else {
					_mChangeExecuteState( ExecuteState.NextCaptureWaiting );
				}
				return 0;
			}

			string strErrorText = "";
			bool bFailed = false;

			Bitmap bmpTmp = null;
			MemoryStream msImageStream = null;

			try {
				msImageStream = new MemoryStream();
				// The PNG goes into a memory stream and is decoded; it is then copied into
				// bmpTempImage so the copy no longer depends on the stream, and both the stream
				// and the decoded bitmap are disposed below.
				await View.CoreWebView2.CapturePreviewAsync( CoreWebView2CapturePreviewImageFormat.Png, msImageStream );
				bmpTmp = new Bitmap( msImageStream );

				// Only the back buffer is replaced here; readers see bmpCaptureImage, so no lock
				// is taken.
				if( bmpTempImage != null ) {
					bmpTempImage.Dispose();
					bmpTempImage = null;
				}
				bmpTempImage = new Bitmap( bmpTmp );

			} catch( Exception e ) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_Capture The bitmap is not captured. " + e.Message );
				strErrorText = "ビットマップ生成エラー: " + e.Message;
				bFailed = true;
			}

			if( bmpTmp != null ) bmpTmp.Dispose();
			if( msImageStream != null ) msImageStream.Dispose();


			/*		bFailed = true; となっていた場合は、安全のためにここから中の処理はスキップする。		*/


			if ( !bFailed && psmPageSizeMode == PageSizeMode.AutoSizeExtend ) {
				int iNewWidth = 0;
				int iNewHeight = 0;

				string strWidth = "";
				int iWidth = 0;

				string strHeight = "";
				int iHeight = 0;
				try {
					strWidth = await View.CoreWebView2.ExecuteScriptAsync( "document.documentElement.scrollWidth.toString();" );
					strHeight = await View.CoreWebView2.ExecuteScriptAsync( "document.documentElement.scrollHeight.toString();" );
					strWidth = strWidth.Replace( "\"", "" );
					strHeight = strHeight.Replace( "\"", "" );
					Debug.mWriteComment( Debug.enSpace.WebCaptLibDetail, "WebHtmlCapture2._mExe_Capture Scroll Size : [" + strWidth + "] [" + strHeight + "]" );

					int.TryParse( strWidth, out iWidth );
					iNewWidth = (int)( iWidth * fZoomRatio + 0.5f );

					int.TryParse( strHeight, out iHeight );
					iNewHeight = (int)( iHeight * fZoomRatio + 0.5f );
					Debug.mWriteComment( Debug.enSpace.WebCaptLibDetail, "WebHtmlCapture2._mExe_Capture Document Size : [" + iNewWidth.ToString() + "] [" + iNewHeight.ToString() + "]" );

				} catch( Exception e ) {
					Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_Capture Document Rectangle is not gotton. -> " + e.Message );
					strErrorText = "ページサイズ取得エラー(2): " + e.Message;
					bFailed = true;
				}

				if( !bFailed ) {
					_mModifySize( ref iNewWidth, ref iNewHeight );
					// bmpTempImage still holds the frame just captured, so its size is the one
					// compared.
					if( iNewWidth != bmpTempImage.Width || iNewHeight != bmpTempImage.Height ) {
						Debug.mWriteComment( Debug.enSpace.WebCaptLibDetail, "WebHtmlCapture2._mExe_Capture the document size changed. -> [" + iNewWidth.ToString() + "," + iNewHeight.ToString() + "]" );
					}
				}
			}

			// The new frame is published and the previous one becomes the next back buffer. The
			// timestamp and the updated flag are set under the same lock, so a reader gets a
			// matching pair.
			if( !bFailed ) {
				mrBitmapLock.mGetPermission();

				Bitmap bmpTemp = bmpCaptureImage;
				bmpCaptureImage = bmpTempImage;
				bmpTempImage = bmpTemp;
				dtCaptureTimestamp = DateTime.Now;
				bNewBitmapPrepared = true;

				mrBitmapLock.mReturnPermission();
			} else {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_Capture The bitmap is not captured." );
			}

			if( bFailed ) {
				_mAddLog( LogingSpace.Error, "WEBブラウザ画面のキャプチャーに失敗しました。(" + strHtmlFilePath + " -> " + strErrorText + ")" );
				swWaitTimer.mStart();
				_mChangeExecuteState( ExecuteState.Error );
				return 0;
			}

			swWaitTimer.mStart();

			// A page that returned an HTTP error status is still captured, and afterwards the
			// machine waits to reload instead of continuing to capture.
			if( _mIsNavigateError() ) {
				_mChangeExecuteState( ExecuteState.LoadRetryWaiting );
			} else {
				_mAddLog( LogingSpace.Debug, "キャプチャー成功 (" + strHtmlFilePath + ")" );
				_mChangeExecuteState( ExecuteState.NextCaptureWaiting );
			}

			return 0;
		}

		/// <summary>
		/// Checks run in a fixed priority order: operation request, reload interval, page-set
		/// request, capture disabled, then the capture interval. Example: with
		/// iImageCaptureInterval 1000, Capture follows once more than 1000 has passed since the
		/// last capture restarted swWaitTimer.
		/// </summary>
		private int _mExe_NextCaptureWaiting( int iPageReloadInterval, int iImageCaptureInterval ) {
			if( bPageOperationRequired ) {
				_mChangeExecuteState( ExecuteState.PageOperationInitialize );
				return 0;
			}

			// A reload interval of 0 or below turns periodic reloading off.
			if( iPageReloadInterval > 0 && swPageReloadTimer.mGetTime() > iPageReloadInterval ) {
				_mChangeExecuteState( ExecuteState.Load );
				return 0;
			}

			if( bRequireExecutePageSet ) {
				_mAddLog( LogingSpace.Trace, "ページの表示再設定 (" + strHtmlFilePath + ")" );
				swWaitTimer.mStart();
				// Goes through LoadWaiting2 so PageSet is reapplied after a short pause, without
				// reloading the page.
				_mChangeExecuteState( ExecuteState.LoadWaiting2 );
				return 0;
			}

			// With capture disabled, Capture immediately returns here after restarting the timer,
			// so these flags keep being polled on every step.
			if( !bAllowCapture ) {
				_mChangeExecuteState( ExecuteState.Capture );
				return 0;
			}

			if( swWaitTimer.mGetTime() > iImageCaptureInterval ) {
				_mChangeExecuteState( ExecuteState.Capture );
				return 0;
			}

			return 0;
		}

		/// <summary>
		/// Waits iLoadWaitMaxTime from the capture of the error page before navigating again,
		/// unless the operation mode is requested first.
		/// </summary>
		private int _mExe_LoadRetryWaiting( int iLoadWaitMaxTime ) {
			if( bPageOperationRequired ) {
				_mChangeExecuteState( ExecuteState.PageOperationInitialize );
				return 0;
			}

			if( swWaitTimer.mGetTime() > iLoadWaitMaxTime ) {
				_mChangeExecuteState( ExecuteState.Load );
				return 0;
			}

			return 0;
		}

		/// <summary>
		/// This state is entered after mExecutePageSetAgain or when leaving operation mode. It goes
		/// to PageSet without reloading, once loading has completed and at least iWAITING2_MINWAIT
		/// ms have passed since the timer was started.
		/// </summary>
		private int _mExe_LoadWaiting2() {
			if( _mIsLoadCompleted() ) {
				// 一定の時間待つ
				if( swWaitTimer.mGetTime() > iWAITING2_MINWAIT ) {
					_mChangeExecuteState( ExecuteState.PageSet );
				}
			}

			return 0;
		}

		/// <summary>
		/// Resets the body overflow so the user can scroll, then raises the mode-change event with
		/// true and parks in PageOperationMode.
		/// </summary>
		private async Task<int> _mExe_PageOperationInitialize_Async() {
			if( bTryHideScrollBar ) {
				string strRet = "";
				try {
					strRet = await View.CoreWebView2.ExecuteScriptAsync( "document.body.style.overflow = \"\";" );
					Debug.mWriteComment( Debug.enSpace.WebCaptLibDetail, "WebHtmlCapture2._mExe_PageOperationInitialize Initialize Scroll Bar : [" + strRet + "]" );
				} catch( Exception e ) {
					Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2._mExe_PageOperationInitialize Document.Body.Style is not set. -> " + e.Message );
				}
			}


			eOperationModeChanged?.Invoke( true );


			_mChangeExecuteState( ExecuteState.PageOperationMode );

			return 0;
		}

		/// <summary>
		/// Stays here while bPageOperationRequired is set, applying the zoom ratio on every step.
		/// Once it is cleared, the event is raised with false and LoadWaiting2 leads back to
		/// PageSet, which redoes the sizing and scrollbar setup.
		/// </summary>
		private int _mExe_PageOperationMode( float fZoomRatio ) {
			if( !bPageOperationRequired ) {
				eOperationModeChanged?.Invoke( false );

				swWaitTimer.mStart();
				_mChangeExecuteState( ExecuteState.LoadWaiting2 );
			}

			_mSetNewZoomRatio( fZoomRatio );

			return 0;
		}

		/// <summary>
		/// Every failure path starts swWaitTimer before entering Error, so the retry from Load
		/// comes iERROR_ERROR_WAIT_TIME after the failure.
		/// </summary>
		private int _mExe_Error() {
			if( swWaitTimer.mGetTime() > iERROR_ERROR_WAIT_TIME ) {
				_mChangeExecuteState( ExecuteState.Load );
			}

			return 0;
		}

		private int _mExe_End() {
			return 0;
		}

		/// <summary>
		/// Reads the state once and copies all parameters under mrCaptureParamLock, so a concurrent
		/// mSetNewCaptureParams cannot mix old and new values within one step. A transition made by
		/// a step takes effect on the next call.
		/// </summary>
		private async Task<int> _mExecuteAsync() {
			ExecuteState esCurrentState = _mGetExecuteState();
			Debug.mWriteComment( Debug.enSpace.WebCaptLibDetail, "WebHtmlCapture2._mExecute Cuurent State : " + esCurrentState.ToString() );
			mrCaptureParamLock.mGetPermission();

				PageSizeMode psmPageSizeMode	= cpCaptParams.psmPageSizeMode;
				int iPageWidth							= cpCaptParams.iPageWidth;
				int iPageHeight							= cpCaptParams.iPageHeight;
				float fZoomRatio						= cpCaptParams.fZoomRatio;
				int iLoadWaitMaxTime					= cpCaptParams.iLoadWaitMaxTime;
				int iPageReloadInterval					= cpCaptParams.iPageReloadInterval;
				int iInitialWaitingTime					= cpCaptParams.iInitialWaitingTime;
				int iImageCaptureInterval				= cpCaptParams.iImageCaptureInterval;

			mrCaptureParamLock.mReturnPermission();

			switch( esCurrentState ) {
				case ExecuteState.Initializing: _mExe_Initializing(); break;
				case ExecuteState.Load: _mExe_Load(); break;
				case ExecuteState.LoadWaiting: _mExe_LoadWaiting( iLoadWaitMaxTime ); break;
				case ExecuteState.Refresh: _mExe_Refresh(); break;
				case ExecuteState.RefreshWaiting: _mExe_RefreshWaiting( iLoadWaitMaxTime ); break;
				case ExecuteState.PageSet: await _mExe_PageSet_Async( psmPageSizeMode, iPageWidth, iPageHeight, fZoomRatio ); break;
				case ExecuteState.InitialWaiting: _mExe_InitialWait( iInitialWaitingTime ); break;
				case ExecuteState.Capture: await _mExe_Capture_Async( psmPageSizeMode, fZoomRatio ); break;
				case ExecuteState.NextCaptureWaiting: _mExe_NextCaptureWaiting( iPageReloadInterval, iImageCaptureInterval ); break;
				case ExecuteState.LoadRetryWaiting: _mExe_LoadRetryWaiting( iLoadWaitMaxTime ); break;
				case ExecuteState.LoadWaiting2: _mExe_LoadWaiting2(); break;
				case ExecuteState.PageOperationInitialize: await _mExe_PageOperationInitialize_Async(); break;
				case ExecuteState.PageOperationMode: _mExe_PageOperationMode( fZoomRatio ); break;
				case ExecuteState.Error: _mExe_Error(); break;
				case ExecuteState.End: _mExe_End(); break;

				default: Debug.mWriteComment( Debug.enSpace.Other, "WebHtmlCapture2._mExecute The ExecuteState is error." ); break;
			}

            mrBrowserStatusTextLock.mGetPermission();
            mrBrowserStatusTextLock.mReturnPermission();

            return 0;
		}


        /// <summary>
        /// Returns 1 for a null control, an empty path, an existing View or rejected parameters,
        /// and 0 otherwise. View.CoreWebView2 is used directly, so the control's core must already
        /// be created. The parameters are checked last: after a 1 from that check View stays set,
        /// so new parameters have to come through mSetNewCaptureParams.
        /// </summary>
        public int mPrepare( WebView2 InViewHdr, ILogingTool InLog, string strInHtmlFilePath, bool bInTryHideScrollBar, WebHtmlCaptureParams cpInCaptParams ) {
			if( InViewHdr == null ) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2.mPrepare InViewHdr is null." );
				return 1;
			}

			if( strInHtmlFilePath == "" ) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2.mPrepare strInHtmlFilePath is empty." );
				return 1;
			}

			if( View != null ) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2.mPrepare View is already prepared." );
				return 1;
			}

			View = InViewHdr;
			Log = InLog;
			strHtmlFilePath = strInHtmlFilePath;
			bTryHideScrollBar = bInTryHideScrollBar;

			// The cache is seeded from the control, so the first _mSetNewZoomRatio writes only
			// when the requested ratio differs.
			fCurrentZoomRatio = (float)( View.ZoomFactor );

			// The handlers write wlsLoadState; Dispose removes the same five.
			View.NavigationStarting += _mNavigateStartingOccured;
			View.SourceChanged		+= _mSourceChangedOccured;
			View.ContentLoading     += _mContentLoadingOccured;
			View.CoreWebView2.HistoryChanged += _mHistoryChangedOccured;
			View.NavigationCompleted += _mNavigateCompletedOccured;

			if( mSetNewCaptureParams( cpInCaptParams ) != 0 ) {
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Takes effect at the next Capture or NextCaptureWaiting step; a capture already in
		/// progress finishes.
		/// </summary>
		public int mStartCapture() {
			bAllowCapture = true;
			return 0;
		}

		public int mStopCapture() {
			bAllowCapture = false;
			return 0;
		}

		/// <summary>
		/// Only InitialWaiting, NextCaptureWaiting and LoadRetryWaiting look at the request, so it
		/// is not acted on during the load and refresh states.
		/// </summary>
		public int mSetPageOperationMode( bool bOperationMode ) {
			bPageOperationRequired = bOperationMode;
			return 0;
		}

		/// <summary>
		/// FixedSize needs both dimensions to be at least 20; the other size modes skip that check.
		/// Negative times are rejected, while iPageReloadInterval is not checked. An accepted copy
		/// is used from the next loop step.
		/// </summary>
		public int mSetNewCaptureParams( WebHtmlCaptureParams cpInCaptParams ) {
			if( cpInCaptParams.psmPageSizeMode == PageSizeMode.FixedSize ) {
				if( cpInCaptParams.iPageWidth < 20 || cpInCaptParams.iPageHeight < 20 ) {
					Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2.mPrepare iPageWidth or iPageHeight is error." );
					return 1;
				}
			}

			if( cpInCaptParams.iLoadWaitMaxTime < 0 ) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2.mPrepare iLoadWaitMaxTime is error." );
				return 1;
			}

			if( cpInCaptParams.iInitialWaitingTime < 0 ) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2.mPrepare iInitialWaitingTime is error." );
				return 1;
			}

			if( cpInCaptParams.iImageCaptureInterval < 0 ) {
				Debug.mWriteComment( Debug.enSpace.WebCaptLib, "WebHtmlCapture2.mPrepare iImageCaptureInterval is error." );
				return 1;
			}

			mrCaptureParamLock.mGetPermission();
			cpCaptParams.mCopy( cpInCaptParams );
			mrCaptureParamLock.mReturnPermission();

			return 0;
		}

		/// <summary>
		/// Honoured only in NextCaptureWaiting, and cleared when PageSet starts.
		/// </summary>
		public int mExecutePageSetAgain() {
			bRequireExecutePageSet = true;
			return 0;
		}

		/// <summary>
		/// Each call performs exactly one state step, so the caller drives the machine by calling
		/// this repeatedly.
		/// </summary>
		public async Task<int> mControlLoopAsync() {
			await _mExecuteAsync();
			return 0;
		}

		/// <summary>
		/// A navigate error is reported only in the loading and capturing states;
		/// PageOperationMode, Error and End map directly.
		/// </summary>
		public WebHtmlCaptureExecuteResult mGetExecuteResult() {
			ExecuteState esCurrentState = _mGetExecuteState();
			WebHtmlCaptureExecuteResult wcrResult;

			switch( esCurrentState ) {
				case ExecuteState.Initializing:
					wcrResult = WebHtmlCaptureExecuteResult.NotStarted;
				break;

				case ExecuteState.Load:
				case ExecuteState.LoadWaiting:
				case ExecuteState.Refresh:
				case ExecuteState.RefreshWaiting:
				case ExecuteState.PageSet:
				case ExecuteState.InitialWaiting:
					if( _mIsNavigateError() ) {
						wcrResult = WebHtmlCaptureExecuteResult.NavigateError;
					} else {
						wcrResult = WebHtmlCaptureExecuteResult.Starting;
					}
				break;

				case ExecuteState.Capture:
				case ExecuteState.NextCaptureWaiting:
				case ExecuteState.LoadRetryWaiting:
				case ExecuteState.LoadWaiting2:
				case ExecuteState.PageOperationInitialize:
					if( _mIsNavigateError() ) {
						wcrResult = WebHtmlCaptureExecuteResult.NavigateError;
					} else {
						wcrResult = WebHtmlCaptureExecuteResult.Started;
					}
				break;

				case ExecuteState.PageOperationMode:
					wcrResult = WebHtmlCaptureExecuteResult.Paused;
				break;

				case ExecuteState.Error:
					wcrResult = WebHtmlCaptureExecuteResult.Error;
				break;

				case ExecuteState.End:
					wcrResult = WebHtmlCaptureExecuteResult.Ended;
				break;

				default:
					Debug.mWriteComment( Debug.enSpace.Other, "WebHtmlCapture2.mGetExecuteResult esCurrentState is error." );
					wcrResult = WebHtmlCaptureExecuteResult.Error;
				break;
			}

			return wcrResult;
		}

		/// <summary>
		/// Set on each successful swap and cleared by mUnlockCaptBitmap.
		/// </summary>
		public bool mGetIsCaptBitmapUpdated() {
			return bNewBitmapPrepared;
		}

		/// <summary>
		/// Returns with mrBitmapLock still held, and the result is null until the first capture.
		/// The bitmap stays owned by this object and becomes the back buffer after a later swap, so
		/// the caller must copy what it needs before calling mUnlockCaptBitmap.
		/// </summary>
		public Bitmap mLockAndGetCaptBitmap( ref DateTime dtOutTimeStamp ) {
			mrBitmapLock.mGetPermission();
				dtOutTimeStamp = dtCaptureTimestamp;
				return bmpCaptureImage;
			// まだ終了していないので注意
		}

		/// <summary>
		/// Call once after each mLockAndGetCaptBitmap; it also clears the updated flag, marking the
		/// current frame as read.
		/// </summary>
		public int mUnlockCaptBitmap() {
			bNewBitmapPrepared = false;
			mrBitmapLock.mReturnPermission();
			return 0;
		}

		public string mGetBrowserStatusText() {
			string strText;
			mrBrowserStatusTextLock.mGetPermission();
				strText = strBrowserStatusText;
			mrBrowserStatusTextLock.mReturnPermission();
			return strText;
		}
	}
}
