/*
 * Runs an external file-data media server and sorts its client connections into pools. mPrepare
 * copies the source names and realm and builds a waiting pool, one send pool per source name and a
 * pool for unsupported sources, then hands the send pools back to the caller. mSetParam stores the
 * server settings and stops, then restarts or leaves stopped, the server, whose thread delivers
 * new clients to _mClientConnected and so into the waiting pool. mControlParam, called on a timer,
 * moves confirmed connections into the send pool at the index of their requested source name or
 * into the unsupported pool, then disconnects and disposes connections that any pool reports as
 * needing it. mPrepare must run before a server starts, because the callback and the timer work
 * dereference the pools it creates; log text from the server library goes through mOutputLog,
 * which discards it until mPrepare sets the logger.
 */
using nom = Lorrabex.Tools;
using ext = ExtServerLib;
using ndb = Lorrabex.Tools.Debug;
using extmedia = ExtMediaServerLib;
using System;
using ExtMediaServerLib;


namespace HtmlImageOut
{
    /// <summary>
    /// 外部メディアサーバー制御
    /// </summary>
    internal class CaptureExtMediaServerControl : IDisposable, ext.Log.IServerCommLog
    {
        /// <summary>
        /// メディア名称: ファイルデータ
        /// </summary>
        private const string strMEDIA_NAME = "file-data";

        /// <summary>
        /// 最大接続数
        /// </summary>
        private const int iMAX_CONNECTION = 100;

        /// <summary>
        /// メディア用格納箱数
        /// </summary>
        private const int iMEDIA_STOCK_NUM = 50;

        /// <summary>
        /// メッセージメモリー格納用文字数
        /// </summary>
        private const int iMESSAGE_CHAR_NUM = 10000;

        /// <summary>
        /// 制御対象ソース名称配列(処理中の履歴値)
        /// </summary>
        private string[] SourceNames = null;

        /// <summary>
        /// レルム(処理中の履歴値)
        /// </summary>
        private string strRealm = "";

        /// <summary>
        /// サーバー使用フラグ(設定値)
        /// </summary>
        private bool bUseServer = false;

        /// <summary>
        /// IPv4 アドレス（設定用文字列）
        /// </summary>
        private string strServerIp = "";

        /// <summary>
        /// TCP ポート番号（設定値）
        /// </summary>
        private int iServerPort = -1;

        /// <summary>
        /// 認証情報（設定値）
        /// </summary>
        private ext.ExtAuthParameter[] AuthParams = null;

        /// <summary>
        /// 認証省略フラグ（設定値）
        /// </summary>
        private bool bBypassAuth = false;

        /// <summary>
        /// 外部メディアサーバー本体
        /// </summary>
        private extmedia.ExtFileDataServer extServer = null;

        /// <summary>
        /// 外部メディア接続確認待ち
        /// </summary>
        private extmedia.SourceNameWaitConnectionPool extWaitingPool = null;

        /// <summary>
        /// 外部メディア送信プール
        /// </summary>
        private extmedia.FileDataSendConnectionPool[] extConnectionPools = null;

        /// <summary>
        /// 外部メディアソース対象外。
        /// </summary>
        private extmedia.ExtMediaConnectionPool extSourceNotSupportedPool = null;

        /// <summary>
        /// ログ記録クラス。
        /// </summary>
        private nom.ILogingTool Log = null;

        /// <summary>
        /// デストラクタ呼び出し完了フラグ
        /// </summary>
        private bool bDisposed = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CaptureExtMediaServerControl()
        {
            // Every field is set back to its declared initial value, so a new instance has no
            // pools, no server and no logger until mPrepare and mSetParam run.
            SourceNames = null;
            strRealm = "";
            bUseServer = false;
            strServerIp = "";
            iServerPort = -1;
            AuthParams = null;
            bBypassAuth = false;
            extServer = null;
            extWaitingPool = null;
            extConnectionPools = null;
            extSourceNotSupportedPool = null;
            Log = null;                          // 準備処理(mPrepare)にて設定される想定
        }

        #region "IDisposable"

        /// <summary>
        /// 終了処理
        /// </summary>
        public void Dispose()
        {
            // The class declares no finalizer, so this is the only caller, and it always takes the
            // disposing path that releases the server and pools.
            Dispose(true);
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <param name="bDisposing"></param>
        protected virtual void Dispose(bool bDisposing)
        {
            // Any call after the first returns here, so Dispose can safely be repeated.
            if (bDisposed)
            {
                return;
            }
            if (bDisposing == true)
            {
                if (extServer != null)
                {
                    // The server is stopped before any pool is emptied and disposed only after all
                    // of them, the same order _mStopServer uses.
                    extServer.StopServer();
                }
                if (extSourceNotSupportedPool != null)
                {
                    extSourceNotSupportedPool.DisconnectAll();
                }
                if (extConnectionPools != null)
                {
                    for (int i= 0; i< extConnectionPools.Length; i++)
                    {
                        extConnectionPools[i].DisconnectAll();
                        extConnectionPools[i].Dispose();
                    }
                }
                // mPrepare gave the caller this same array instance, so the caller's references
                // now point at pools that were disconnected and disposed above.
                extConnectionPools = null;
                if (extWaitingPool != null)
                {
                    extWaitingPool.DisconnectAll();
                    extWaitingPool.Dispose();
                }
                if (extServer != null)
                {
                    extServer.Dispose();
                    extServer = null;
                }
            }
            // The flag is set on both paths, so even a call with false blocks any later cleanup.
            bDisposed = true;
        }
        #endregion

        /// <summary>
        /// （外部スレッドからの呼び出し）外部メディア接続時
        /// </summary>
        /// <param name="e"></param>
        private void _mClientConnected(ExtMediaServerLib.ExtMediaClientConnectedEventArgs e)
        {
            extmedia.ExtMediaConnection Connection = null;
            try
            {
                // The handle is taken before AddConnection so that, if adding throws, the catch
                // block still holds it and can dispose it.
                Connection = e.GetConnectionHdr();
                // True means the waiting pool, sized to iMAX_CONNECTION (100), took ownership, so
                // the local is cleared to keep the catch block from disposing a pooled connection;
                // false means the pool is full.
                if (extWaitingPool.AddConnection(Connection) == true)
                {
                    // valid.               
                    Connection = null;
                }
                else
                {
                    // 管理できる最大数を超えたのでエラー
                    mOutputLog(ext.Log.LogingSpace.Error, "接続最大数（" + iMAX_CONNECTION.ToString() + "）を超えているため接続に失敗しました。");
                    // The field is cleared before Dispose, so if Dispose throws, the catch block
                    // finds null and does not dispose the same connection a second time.
                    extmedia.ExtMediaConnection temp = Connection;
                    Connection = null;
                    temp.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                mOutputLog(ext.Log.LogingSpace.Error, "接続に失敗しました。" + ex.Message);
                // Only a connection that was never handed to the waiting pool is still referenced
                // here.
                if (Connection != null)
                {
                    try
                    {
                        Connection.Dispose();
                    }
                    catch (System.Exception ex2)
                    {
                        // A failed dispose is reported twice, once to the debug output and once to
                        // the server log.
                        ndb.mWriteComment(ndb.enSpace.Information, "CaptureExtMediaServerControl._mClientConnected connection dispose error. -> " + ex2.Message);
                        mOutputLog(ext.Log.LogingSpace.Error, "接続の切断に失敗しました(dispose)。" + ex2.Message);
                    }
                    Connection = null;
                }
            }
        }

        /// <summary>
        /// （内部・外部スレッド両方からの呼び出し）外部メディアサーバーを終了
        /// </summary>
        /// <returns></returns>
        private int _mStopServer()
        {
            // Called before a new server is created and after a failed start; connections are
            // disconnected but the pools are kept, so the pools from mPrepare stay usable for the
            // next server, and the result is always Success.
            if (extServer != null)
            {
                mOutputLog(ext.Log.LogingSpace.Normal, "キャプチャー画像サーバーを終了します");
                extServer.StopServer();
            }
            if (extSourceNotSupportedPool != null)
            {
                extSourceNotSupportedPool.DisconnectAll();
            }
            if (extConnectionPools != null)
            {
                for (int i = 0; i < extConnectionPools.Length; i++)
                {
                    extConnectionPools[i].DisconnectAll();
                }
            }
            if (extWaitingPool != null)
            {
                extWaitingPool.DisconnectAll();
            }
            if (extServer != null)
            {
                // Clearing extServer makes mControlParam skip all pool work until mSetParam
                // creates a new server.
                extServer.Dispose();
                extServer = null;
            }
            return ext.Status.Success;
        }

        /// <summary>
        /// 外部メディアサーバー作成準備処理(UIスレッド)
        /// </summary>
        /// <param name="inLog">ログ記録クラス。</param>
        /// <param name="inSourceNames">いずれかの、対象とするソース名。</param>
        /// <param name="inRealm">レルム。</param>
        /// <param name="outConnectionPoolHdrs">送信ソース再生？</param>
        /// <returns></returns>
        public int mPrepare(nom.ILogingTool inLog, string[] inSourceNames, string inRealm, ref extmedia.FileDataSendConnectionPool[] outConnectionPoolHdrs)
        {
            // Each precondition failure returns the literal 128 rather than an ext.Status value
            // and leaves every field unchanged.
            if (inSourceNames == null)
            {
                ndb.mWriteComment(ndb.enSpace.Error, "CaptureExtMediaServerControl.mPrepare inSourceNames is null.");
                return 128;
            }
            // The caller must pass a null array; it is filled only when preparation succeeds.
            if (outConnectionPoolHdrs != null)
            {
                ndb.mWriteComment(ndb.enSpace.Error, "CaptureExtMediaServerControl.mPrepare outConnectionPoolHdrs is not null.");
                return 128;
            }
            // A non-null waiting pool means mPrepare already ran, and Dispose never clears it, so
            // each instance can be prepared once only.
            if (extWaitingPool != null)
            {
                ndb.mWriteComment(ndb.enSpace.Error, "CaptureExtMediaServerControl.mPrepare already prepared.");
                return 128;
            }

            // The logger is set here, before any server exists, so every message from a started
            // server has a destination.
            Log = inLog;        // サーバー使用中は変更することが出来ないので、サーバー起動前提の今のタイミングで項目を移動。

            // Names are copied one by one so later changes to the caller's array do not change
            // matching; position i here always pairs with send pool i.
            SourceNames = new string[inSourceNames.Length];
            for (int i = 0; i < SourceNames.Length; i++)
            {
                SourceNames[i] = inSourceNames[i];
            }
            strRealm = inRealm;

            // Every pool gets a capacity of iMAX_CONNECTION, 100 connections.
            extWaitingPool = new extmedia.SourceNameWaitConnectionPool(iMAX_CONNECTION);
            // Example: source names {"cam1","cam2"} give two send pools, index 0 serving "cam1"
            // and index 1 serving "cam2".
            extConnectionPools = new extmedia.FileDataSendConnectionPool[SourceNames.Length];
            for (int i = 0; i < extConnectionPools.Length; i++)
            {
                extConnectionPools[i] = new extmedia.FileDataSendConnectionPool(iMAX_CONNECTION);
            }
            extSourceNotSupportedPool = new extmedia.ExtMediaConnectionPool(iMAX_CONNECTION);


            // The caller gets the same array instance, not a copy, so both sides share the pool
            // objects.
            outConnectionPoolHdrs = extConnectionPools;
            return ext.Status.Success;
        }

        /// <summary>
        /// 開始時パラメータ設定(UIスレッド)
        /// </summary>
        /// <param name="msServerMode"></param>
        /// <param name="strInServerNetworkIp"></param>
        /// <param name="iInServerPort"></param>
        /// <param name="InAuthParams"></param>
        /// <param name="bInBypassAuth"></param>
        /// <returns></returns>
        public int mSetParam(MediaServerMode msServerMode, string strInServerNetworkIp, int iInServerPort, ext.ExtAuthParameter[] InAuthParams, bool bInBypassAuth)
        {
            // Only Off disables the server; every other mode starts one.
            bool bWillUseServer = false;
            if (msServerMode != MediaServerMode.Off)
            {
                bWillUseServer = true;
            }
            // Modes other than NetworkMode bind to the loopback address and ignore the given IP.
            string strNewServerIp = "127.0.0.1";
            if (msServerMode == MediaServerMode.NetworkMode)
            {
                strNewServerIp = strInServerNetworkIp;
            }

            bUseServer = bWillUseServer;
            strServerIp = strNewServerIp;
            iServerPort = iInServerPort;
            // Each auth entry is copied through its copy constructor, so later changes by the
            // caller do not reach connections; a null input leaves AuthParams null.
            if (InAuthParams != null)
            {
                AuthParams = new ext.ExtAuthParameter[InAuthParams.Length];
                for (int i = 0; i < AuthParams.Length; i++)
                {
                    AuthParams[i] = new ext.ExtAuthParameter(InAuthParams[i]);
                }
            }
            else
            {
                AuthParams = null;
            }
            bBypassAuth = bInBypassAuth;

            bool bHasError = false;

            // The settings above are stored even when starting later fails.
            if (bWillUseServer)
            {
                // サーバーを起動準備に入る
                _mStopServer();         // 初回は呼び出されてもなにも起きない想定。

                try
                {
                    // Passing this as the library's log target routes the server's messages
                    // through mOutputLog.
                    extServer = new extmedia.ExtFileDataServer(strServerIp, iServerPort, iMAX_CONNECTION, iMEDIA_STOCK_NUM, iMESSAGE_CHAR_NUM, this);
                    // The handler is attached before StartServer, so clients accepted once the
                    // server runs reach the waiting pool.
                    extServer.NewClientConnected += _mClientConnected;
                    mOutputLog(ext.Log.LogingSpace.Normal, "キャプチャー画像サーバーを開始します");
                    extServer.StartServer();
                }
                catch (System.Exception ex)
                {
                    mOutputLog(ext.Log.LogingSpace.Error, "サーバーを開始できませんでした。" + ex.Message);
                    bHasError = true;
                    // A partly built server is stopped and disposed, leaving extServer null, so
                    // timer calls do nothing until the next successful mSetParam.
                    _mStopServer();
                }
            }
            else
            {
                // With the server off, any running server is shut down and its connections are
                // dropped, but the pools stay.
                _mStopServer();
            }
            if (bHasError)
            {
                return ext.Status.Error;
            }
            return ext.Status.Success;
        }

        /// <summary>
        /// 外部メディア接続確認待ち切り替え処理(ソース名マッチ有)の下請け(処理中のスレッドから呼び出しされる)
        /// </summary>
        /// <param name="confirmed"></param>
        /// <returns></returns>
        private int _mSub_ProcessWaitingConnection_AddToMatchedPool(extmedia.ExtMediaConnection confirmed)
        {
            try
            {
                // A false result is only written to debug output; matching then goes on with
                // whatever value the call left in the string.
                string strNeedSourceName = "";
                if (confirmed.GetRequiredSourceName(ref strNeedSourceName) == false)
                {
                    // ここからの呼び出しで、これで失敗することは有り得ない
                    ndb.mWriteComment(ndb.enSpace.Error, "CaptureExtMediaServerControl._mSub_ProcessWaitingConnection_AddToMatchedPool GetRequiredSourceName fairure.");
                }

                // Linear search with the first match winning; example: names {"cam1","cam2"} and a
                // request for "cam2" give index 1, while a name listed twice only ever feeds its
                // first pool.
                int iAvailableIndex = -1;
                for (int j = 0; j < SourceNames.Length; j++)
                {
                    if (strNeedSourceName == SourceNames[j])
                    {
                        iAvailableIndex = j;
                        break;
                    }
                }
                if (iAvailableIndex != -1)
                {
                    // Matched clients are offered the single media name strMEDIA_NAME.
                    string[] available_media_names = new string[1];
                    available_media_names[0] = strMEDIA_NAME;
                    // With bypass on, no auth list is sent and the flag is true; otherwise the
                    // copied AuthParams from mSetParam are sent with false.
                    if (bBypassAuth)
                    {
                        confirmed.SetInitialMediaParameters(available_media_names, strRealm, null, true);
                    }
                    else
                    {
                        confirmed.SetInitialMediaParameters(available_media_names, strRealm, AuthParams, false);
                    }

                    // 利用可能。
                    if (extConnectionPools[iAvailableIndex].AddConnection(confirmed) != true)
                    {
                        // A full send pool returns Error, and _mProcessWaitingConnection then
                        // disposes the connection.
                        mOutputLog(ext.Log.LogingSpace.Error, "接続最大数（" + iMAX_CONNECTION.ToString() + "）を超えているため接続に失敗しました。[B1]");
                        return ext.Status.Error;
                    }
                }
                else
                {
                    // 利用できない
                    confirmed.SendSourceNotAvailable();
                    // An unmatched client is told its source is unavailable and is held in the
                    // unsupported pool until that pool reports it for disconnection.
                    if (extSourceNotSupportedPool.AddConnection(confirmed) != true)
                    {
                        mOutputLog(ext.Log.LogingSpace.Error, "接続最大数（" + iMAX_CONNECTION.ToString() + "）を超えているため接続に失敗しました。[B2]");
                        return ext.Status.Error;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Error2 is handled like Error by the caller: any result other than Success gets
                // the connection disposed.
                mOutputLog(ext.Log.LogingSpace.Error, "接続に失敗しました。[C] " + ex.Message);
                return ext.Status.Error2;
            }
            return ext.Status.Success;
        }

        /// <summary>
        /// 外部メディア接続確認待ち切り替え処理(メインスレッド・内部スレッドから呼び出しされる)
        /// </summary>
        /// <returns></returns>
        private int _mProcessWaitingConnection()
        {
            extmedia.ExtMediaConnection[] Confirmed = null;
            try
            {
                // Each connection the waiting pool reports as confirmed ends up either held by one
                // of the other pools or disposed here.
                Confirmed = extWaitingPool.PutConfirmedConnections();
                if (Confirmed != null)
                {
                    for (int i = 0; i < Confirmed.Length; i++)
                    {
                        int iRet = _mSub_ProcessWaitingConnection_AddToMatchedPool(Confirmed[i]);
                        // A failed hand-off is disposed and its entry cleared, so the catch block
                        // below skips it.
                        if (iRet != ext.Status.Success)
                        {
                            // 破棄
                            Confirmed[i].Dispose();
                            Confirmed[i] = null;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                mOutputLog(ext.Log.LogingSpace.Error, "接続に失敗しました。[A] " + ex.Message);
                // After an exception, every remaining entry is disposed; the null-conditional call
                // passes over entries already cleared.
                if (Confirmed != null)
                {
                    for (int i= 0; i < Confirmed.Length; i++)
                    {
                        Confirmed[i]?.Dispose();
                    }
                }
                return ext.Status.Error;
            }
            return ext.Status.Success;
        }

        /// <summary>
        /// 外部メディア終了処理(メインスレッド・内部スレッドから呼び出しされる)
        /// </summary>
        /// <returns></returns>
        private int _mProcessEndingConnection()
        {
            extmedia.ExtMediaConnection[] Ending = null;

            // Pools are swept in order: waiting pool, each send pool, then the unsupported pool;
            // each reported connection is disconnected and then disposed.
            Ending = extWaitingPool.PutDisconnectRequiredConnections();
            if (Ending != null)
            {
                for (int j = 0; j < Ending.Length; j++)
                {
                    Ending[j].Disconnect();
                    Ending[j].Dispose();
                }
            }

            // There is no try block in this method, so an exception from any Disconnect or Dispose
            // skips the rest of the sweep and reaches mControlParam's caller.
            if (extConnectionPools != null)
            {
                for (int i = 0; i < extConnectionPools.Length; i++)
                {
                    Ending = extConnectionPools[i].PutDisconnectRequiredConnections();
                    if (Ending != null)
                    {
                        for (int j = 0; j < Ending.Length; j++)
                        {
                            Ending[j].Disconnect();
                            Ending[j].Dispose();
                        }
                    }
                }
            }

            Ending = extSourceNotSupportedPool.PutDisconnectRequiredConnections();
            if (Ending != null)
            {
                for (int j = 0; j < Ending.Length; j++)
                {
                    Ending[j].Disconnect();
                    Ending[j].Dispose();
                }
            }
            return ext.Status.Success;
        }

        /// <summary>
        /// 外部メディアサーバーの制御(タイマー呼び出し)。
        /// </summary>
        /// <returns></returns>
        public int mControlParam()
        {
            // A null server means it is off, failed to start or was stopped, and each timer call
            // does nothing.
            if (extServer == null)
            {
                // サーバー不使用
                return ext.Status.Success;
            }

            // 接続確認待ちの処理
            _mProcessWaitingConnection();

            // 切断が必要な処理
            _mProcessEndingConnection(); 
            // Confirmed connections are sorted before the disconnect sweep, so a connection placed
            // in a pool on this tick can already be swept from it; results of both steps are
            // ignored and the method always returns Success.
            return ext.Status.Success;
        }

        /// <summary>
        /// （外部スレッド呼び出し可）  ログを出力する (ログ出力)。
        /// </summary>
        /// <param name="OutputSpace"></param>
        /// <param name="strOutputText"></param>
        /// <returns></returns>
        public int mOutputLog(ext.Log.LogingSpace OutputSpace, string strOutputText)
        {
            // Messages that arrive while Log is null, before mPrepare, are dropped and still
            // reported as Success.
            if (Log != null)
            {
                nom.LogingSpace ls = nom.LogingSpace.Normal;
                // Each library level maps to the tool level of the same name, for example Error to
                // Error and Details2 to Details2.
                switch (OutputSpace)
                {
                    case ext.Log.LogingSpace.Normal:
                        ls = nom.LogingSpace.Normal;
                        break;
                    case ext.Log.LogingSpace.Error:
                        ls = nom.LogingSpace.Error;
                        break;
                    case ext.Log.LogingSpace.Information:
                        ls = nom.LogingSpace.Information;
                        break;
                    case ext.Log.LogingSpace.Log:
                        ls = nom.LogingSpace.Log;
                        break;
                    case ext.Log.LogingSpace.Details1:
                        ls = nom.LogingSpace.Details1;
                        break;
                    case ext.Log.LogingSpace.Details2:
                        ls = nom.LogingSpace.Details2;
                        break;
                    case ext.Log.LogingSpace.Details3:
                        ls = nom.LogingSpace.Details3;
                        break;
                    // Any level value not listed falls back to Log.
                    default:
                        ls = nom.LogingSpace.Log;
                        break;
                }
                Log.mOutputLog(ls, strOutputText);
            }
            // Success is returned whether or not anything was written.
            return ext.Status.Success;
        }
    }
}
