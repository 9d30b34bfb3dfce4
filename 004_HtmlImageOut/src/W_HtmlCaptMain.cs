/*
 * Runs the main window of a tool that loads a web page in a hidden WebView2 control and has a
 * WebImageSaveManager (SMan) save captured images to a file. Settings slot 0 and the common
 * settings of the given SettingManager hold every value. Handlers first write a changed value
 * there, then either rebuild SMan (_mNewCapture) or push new parameters into it
 * (_mSetNewParamToSMan), and then reload the controls from settings. A 200 ms timer drives SMan
 * and the log, and a 1000 ms timer saves changed settings. On load the browser emulation version
 * is checked and capture may resume.
 */
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Windows.Forms;

using Lorrabex.WebCapt;
using Lorrabex.Tools;
using System.IO;
using ExtMediaServerLib;
using System.Drawing;


namespace HtmlImageOut
{
    /// <summary>
    /// ウェブ画像キャプチャー・メインフォーム
    /// </summary>    
    class W_HtmlCaptMain : Form
    {
        //----------------------
        // Const
        //----------------------
        const int iLOAD_WAIT_MAX_TIME = 60000; //ページをロードする最大時間(ミリ秒) 既定の60秒に設定
        /// <summary>
        /// Fixed at 1000 ms. It is handed to the capture params as iImageCaptureInterval and also
        /// serves as the settings-save timer interval. It is separate from the user's save
        /// interval, which is kept in seconds in the settings.
        /// </summary>
        const int iIMAGE_CAPTURE_INTERVAL = 1000; //画像キャプチャーのインターバル

        //----------------------
        // Variable
        //----------------------
        private Timer timerLoop;
        /// <summary>
        /// Calls mCheckSettingUpdateAndSave about once a second, so settings reach storage while
        /// the app runs and not only on close.
        /// </summary>
        private Timer timerSettingSaveTimer;

        /// <summary>
        /// Created in _mInitialize and given to every new WebImageSaveManager. The form reads only
        /// its Source, to show the current URL.
        /// </summary>
        private WebView2 Browser = null;
        /// <summary>
        /// The current capture manager. It is null until the first _mNewCapture with a non-empty
        /// URL and save path. Each rebuild disposes it and may leave it null again, so every user
        /// must null-check it.
        /// </summary>
        private WebImageSaveManager SMan;
        /// <summary>
        /// Set when Return is handled in the URL box and cleared by any other key. Auto-repeated
        /// Return KeyDowns therefore fire GO only once until another key is pressed.
        /// </summary>
        private bool bUrlTextBoxLastKeyEnter;
        private SettingManager SettingMan;
        private LogOutputManager LogMan;


        //====================================
        // コンストラクターなど
        //====================================        
        //-------------------
        //コンストラクタ
        //-------------------
        public W_HtmlCaptMain( SettingManager InSettingMan )
        {
            // The designer controls must exist first, because _mInitialize hands rtbLog to the
            // LogOutputManager.
            InitializeComponent();
            _mInitialize(InSettingMan);
        }

        //--------------------
        //初期化
        //--------------------
        private void _mInitialize( SettingManager InSettingMan)
        {
            //---------------------
            //変数・インスタンスの初期化
            //---------------------
            if (null == this.components) { this.components = new System.ComponentModel.Container(); }

            //ログマネージャー
            LogMan = new LogOutputManager( this.rtbLog);

            //設定管理
            SettingMan = InSettingMan;

            //URL入力フィールド
            this.bUrlTextBoxLastKeyEnter = false;

            //ブラウザー画面
            Browser = new WebView2();
            // The browser is added to the form but kept invisible; the user sees the page only
            // through the manager's preview in pbxPreview.
            Browser.Location = new System.Drawing.Point(200, 200);
            Browser.MinimumSize = new Size(20, 20);
            Browser.Name = "webBrowser1";
            Browser.Size = new System.Drawing.Size(50, 50);
            Browser.TabIndex = 10;
            Browser.Visible = false;
            this.Controls.Add(Browser);

            //-------------------------
            //タイマー
            //-------------------------
            this.timerLoop = new System.Windows.Forms.Timer(this.components);
            this.timerLoop.Tick += new System.EventHandler(this.timerLoop_Tick);
            // 200 ms gives about five loop passes per second. Both timers stay off until
            // W_HtmlCaptMain_Load has done the version check and the optional capture resume.
            this.timerLoop.Interval = 200;
            this.timerLoop.Enabled = false;

            this.timerSettingSaveTimer = new System.Windows.Forms.Timer(this.components);
            this.timerSettingSaveTimer.Tick += new System.EventHandler(this.timerSettingSaveTimer_Tick);
            // Reuses the 1000 ms capture-interval constant, so the save check runs once per
            // second.
            this.timerSettingSaveTimer.Interval = W_HtmlCaptMain.iIMAGE_CAPTURE_INTERVAL;
            this.timerSettingSaveTimer.Enabled = false;

        }

        //----------------
        //後始末
        //----------------
        private void _mFinalize()
        {
            //タイマーの停止
            if (null != this.timerLoop) { this.timerLoop.Dispose(); }
            // Timers are released first so that no tick can reach SMan or LogMan while they are
            // being disposed below.
            if (null != this.timerSettingSaveTimer) { this.timerSettingSaveTimer.Dispose(); }

            //画像キャプチャーマネージャーの破棄
            if (null != SMan) { SMan.Dispose(); }

            //ログマネージャーの破棄
            LogMan.Dispose();
        }


        //-------------------------------------
        //バージョン情報取り扱い
        //-------------------------------------
        //IEVersion から BrowserVersion を返す
        private static BrowserVersion _mConvertCompBVersionFromRegBVersion(WebBrowserEmuVersionSet.IEVersion ievVersion)
        {
            // One-to-one mapping from the emulation enum to the capture library's enum for Ie_7
            // through Ie_11. Any other value, such as Unknown, is written to debug output and
            // falls back to Ie7_Comp.
            switch(ievVersion)
            {
                case WebBrowserEmuVersionSet.IEVersion.Ie_7: return BrowserVersion.Ie7_Comp;
                case WebBrowserEmuVersionSet.IEVersion.Ie_8: return BrowserVersion.Ie8_Comp;
                case WebBrowserEmuVersionSet.IEVersion.Ie_9: return BrowserVersion.Ie9_Comp;
                case WebBrowserEmuVersionSet.IEVersion.Ie_10: return BrowserVersion.Ie10_Comp;
                case WebBrowserEmuVersionSet.IEVersion.Ie_11: return BrowserVersion.Ie11_Comp;
                default:
                    Debug.mWriteComment(Debug.enSpace._DEBUG, "W_HtmlCaptMain._mConvertCompBVersionFromRegBVersion ievVersion is error. -> " + ievVersion);
                    return BrowserVersion.Ie7_Comp;
            }
        }

        //BrowserVersion から WebBrowserEmuVersionSet.IEVersion を返す
        private static WebBrowserEmuVersionSet.IEVersion _mConvertRegBVersionFromCompBVersion(BrowserVersion bvCompVersion)
        {
            // Inverse of the mapping above. Any value not listed, including Default, yields
            // Unknown, which _mCheckAndSetBrowserVersion treats as "use Ie_11".
            switch (bvCompVersion)
            {
                case BrowserVersion.Ie7_Comp: return WebBrowserEmuVersionSet.IEVersion.Ie_7;
                case BrowserVersion.Ie8_Comp: return WebBrowserEmuVersionSet.IEVersion.Ie_8;
                case BrowserVersion.Ie9_Comp: return WebBrowserEmuVersionSet.IEVersion.Ie_9;
                case BrowserVersion.Ie10_Comp: return WebBrowserEmuVersionSet.IEVersion.Ie_10;
                case BrowserVersion.Ie11_Comp: return WebBrowserEmuVersionSet.IEVersion.Ie_11;
                default:
                    Debug.mWriteComment(Debug.enSpace._DEBUG, "W_HtmlCaptMain._mConvertRegBVersionFromCompBVersion bvCompVersion is error. -> " + bvCompVersion); 
                    return WebBrowserEmuVersionSet.IEVersion.Unknown;
            }
        }

        //-------------------------
        //バージョン調整
        //-------------------------
        //アプリのブラウザーバージョンの設定値と実際のバージョンを一致させる
        private int _mCheckAndSetBrowserVersion()
        {
            //--------------------
            // 手順：
            // A.レジストリの値を取得
            // B.レジストリがないか、アプリの設定と不一致なら、アプリの設定に合わせる。（合わなく出来ない時はログ出力)
            // C.アプリが「自動」の場合は、レジストリの一致値か、無い場合はIE11を採用する。
            //--------------------
            BrowserVersion bvSettingVersion = BrowserVersion.Default;

            //A.レジストリの値を取得
            WebBrowserEmuVersionSet.IEVersion ievRegistVersion = WebBrowserEmuVersionSet.IEVersion.Unknown;
            // Leaves ievRegistVersion at Unknown when no value can be read, which the checks below
            // treat as a mismatch.
            WebBrowserEmuVersionSet.mGetWebBrowserEmulationVersion(ref ievRegistVersion);

            //B.レジストリがないか、アプリの設定と不一致なら、アプリの設定に合わせる。（合わなく出来ない時はログ出力）
            bool bCheckIsNotMatching = false;
            // The target starts as the current value, so nothing is written unless one of the
            // branches below flags a mismatch.
            WebBrowserEmuVersionSet.IEVersion ievTargetVersion = ievRegistVersion;
            // bvSettingVersion is initialised to Default just above, so this branch takes the
            // target from the installed major version.
            if (bvSettingVersion == BrowserVersion.Default)
            {
                //アプリが「自動」の場合は、レジストリの一致値か、無い場合はIE11を採用する。
                WebBrowserEmuVersionSet.IEVersion ievCurrentIEMajorVersion = WebBrowserEmuVersionSet.IEVersion.Unknown;
                // Example: registry Ie_9 and installed Ie_11 give a mismatch, and Ie_11 is written
                // below. If the installed version cannot be read, Ie_11 is assumed.
                WebBrowserEmuVersionSet.mGetCurrentIEMajorVersion(ref ievCurrentIEMajorVersion);
                if (ievCurrentIEMajorVersion == WebBrowserEmuVersionSet.IEVersion.Unknown)
                {
                   //現在のIEのバージョンが分からないなら強制的に11
                   ievCurrentIEMajorVersion = WebBrowserEmuVersionSet.IEVersion.Ie_11;
                }

                //----------
                //レジストリの値が無いか、バージョンが違うなら、
                //現在のIEのバージョンと一致させる
                //----------
                if (ievRegistVersion == WebBrowserEmuVersionSet.IEVersion.Unknown)
                {
                    //レジストリが読み取れなかった場合は現在のIEのバージョンにする
                    bCheckIsNotMatching = true;
                    // An unreadable registry value is always replaced, even when the installed
                    // version was only assumed.
                    ievTargetVersion = ievCurrentIEMajorVersion;
                }
                else if (ievRegistVersion != ievCurrentIEMajorVersion)
                {
                    //現在のIEのバージョンと一致させる
                    bCheckIsNotMatching = true;
                    ievTargetVersion = ievCurrentIEMajorVersion;
                }
            }
            else
            {
                //-----------
                //アプリの設定が自動ではない場合
                //-----------

                //設定を対応バージョンに変換
                WebBrowserEmuVersionSet.IEVersion ievCandiVersion = _mConvertRegBVersionFromCompBVersion(bvSettingVersion);
                // A setting that cannot be converted is treated like Ie_11, the same fallback as
                // the automatic branch.
                if (ievCandiVersion == WebBrowserEmuVersionSet.IEVersion.Unknown)
                {
                    Debug.mWriteComment(Debug.enSpace._DEBUG, "W_HtmlCaptMain._mCheckAndSetBrowserVersion ievCandiVersion is error. -> " + bvSettingVersion);
                    ievCandiVersion = WebBrowserEmuVersionSet.IEVersion.Ie_11;
                }

                //対応バージョンが違うなら作り直す
                if (ievRegistVersion == WebBrowserEmuVersionSet.IEVersion.Unknown)
                {
                    bCheckIsNotMatching = true;
                    // Missing value: write the version chosen from the setting.
                    ievTargetVersion = ievCandiVersion;
                }
                else if (ievRegistVersion != ievCandiVersion)
                {
                    bCheckIsNotMatching = true;
                    ievTargetVersion = ievCandiVersion;
                }
            }

            //バージョン不一致
            if (bCheckIsNotMatching == true)
            {
                // A return of 0 means the write succeeded. Any other value only logs an error
                // telling the user to start with administrator rights next time, and loading
                // continues.
                int iRet = WebBrowserEmuVersionSet.mSetWebBrowserEmulationVersion(ievTargetVersion);
                if (iRet == 0) { LogMan.mOutputLog(LogingSpace._DEBUG, "使用するウェブブラウザのバージョンを設定しました： " + ievTargetVersion);}
                else
                {
                    LogMan.mOutputLog(LogingSpace._ERROR, "指定されたウェブブラウザのバージョンが一致しません。次回、管理者権限で起動してください");
                    Debug.mWriteComment(Debug.enSpace._DEBUG, "W_HtmlCaptMain._mCheckAndSetBrowserVersion mSetWebBrowserEmulationVersion is error. -> " + ievTargetVersion); 
                }
            }
            else
            {
                // No write was needed, so only the value already in effect is logged.
                LogMan.mOutputLog(LogingSpace._DEBUG, "使用するウェブブラウザのバージョン： " + ievRegistVersion);
            }
            // Returns 0 on every path; failures show only in the log and in debug output.
            return 0;
        }




        //---------------------
        // ループ制御
        //---------------------
        //基本的に毎秒5回呼び出される
        private int _mLoopProcess()
        {
            // With no manager, a tick does nothing except write the debug tick line.
            if (null != this.SMan)
            {
                // Status text is read before mControlLoop runs, so the label shows the state as it
                // was at the start of this pass.
                lbBrowserStatus.Text = this.SMan.mGetBrowserStatusText();

                Uri uCurrentUri = null;
                // Source can be null before any navigation, in which case the URL label is
                // emptied.
                uCurrentUri = this.Browser.Source;
                if (null != uCurrentUri) { this.lbCurrentUrl.Text = uCurrentUri.ToString(); } else { this.lbCurrentUrl.Text = ""; }
                // Gives the manager its periodic processing step. The form has no other call that
                // advances capture while it runs.
                SMan.mControlLoop();

                //プレビュー更新
                if (this.SMan.mGetIsNewPreviewImagePrepared()) { this.pbxPreview.Refresh(); }
            }

            // Written on every tick, whether or not a manager exists.
            Debug.mWriteComment(Debug.enSpace._TIMER_TICK, "【Timer ticks.】");
            return 0;
        }



        //-------------------------
        //キャプチャー制御
        //-------------------------
        //新規キャプチャーの実行。 bForceStart で強制的に設定値を無視して起動する
        private int _mNewCapture(bool bForceStart)
        {
            // The old manager is disposed and nulled before the settings are validated. If
            // validation fails below, SMan stays null and the status label shows stopped.
            if (null != SMan) { SMan.Dispose(); SMan = null; }
            WebHtmlCaptureParams wcpParams = null;
            string strSavePath = "";
            string strNewUrl = "";
            int iInt = 0;
            bool bVal = false;
            bool bHashFile = false;

            // Returns 1 when the URL or save path in settings is empty, leaving the form with no
            // manager.
            int iRet = _mCreateCaptParams(ref wcpParams, ref strSavePath, ref strNewUrl, ref iInt, ref bVal, ref bHashFile);
            if (iRet != 0) { return 1; }

            SMan = new WebImageSaveManager();
            // The user interval in seconds becomes milliseconds here, e.g. 5 becomes 5000. Default
            // trimming params are used. The browser and log manager are the form's own, shared
            // with the manager.
            SMan.mPrepare(SaveMode.ToFile, null, strSavePath, iInt * 1000, bVal, new WebImageTrimmingParams(), bHashFile, this.Browser, strNewUrl, true, wcpParams, this.LogMan, null, null);

            //設定値のキャプチャーインスタンスの後始末
            wcpParams.Dispose();
            // _mCreateCaptParams leaves disposal of the params to the caller, so they are released
            // once mPrepare has been given them.
            wcpParams = null;

            //キャプチャー動作
            if (SettingMan.mGetSettingsHdr(0).mGetCaptureState() || (bForceStart))
            {
                // Saving starts only if the stored capture state is on or the caller forces it.
                // Otherwise the manager is built but idle.
                SMan.mStartSave();
            }
            return 0;
        }

        //キャプチャー動作スタート
        private int _mStartCapture()
        {
            // Does nothing when no manager exists. BtStart_Click handles that case by rebuilding
            // instead.
            if (null != SMan) { this.SMan.mStartSave(); }
            return 0;
        }

        //キャプチャー動作ストップ
        private int _mStopCapture()
        {
            // Pauses saving but keeps the manager, so the browser and preview stay alive.
            if (null != SMan) { this.SMan.mStopSave(); }
            return 0;
        }

        //既存のマネージャーに設定した値を載せる。
        //使用条件： 既に SMan が初期化されているなら使って良いっぽ。
        private int _mSetNewParamToSMan()
        {
            // With no manager the change stays only in settings and is applied when a manager is
            // next built.
            if (null == SMan) { return 0; }
            WebHtmlCaptureParams wcpParams = null;
            string strSavePath = "";
            string strNewUrl = "";
            int iInt = 0;
            bool bVal = false;
            bool bHashFile = false;

            // The return code is not checked here, unlike in _mNewCapture.
            _mCreateCaptParams(ref wcpParams, ref strSavePath, ref strNewUrl, ref iInt, ref bVal, ref bHashFile);

            // Unlike _mNewCapture, this keeps the current manager and browser. The URL and
            // hash-file flag are not passed, so a changed URL needs a full rebuild.
            SMan.mSetNewParams(SaveMode.ToFile, strSavePath, iInt * 1000, bVal, new WebImageTrimmingParams(), wcpParams);

            //ローカル設定値のキャプチャーインスタンスの後始末
            wcpParams.Dispose();
            // The caller owns the params, as with _mNewCapture.
            wcpParams = null;
            return 0;
        }



        //-------------------------
        //キャプチャー設定
        //-------------------------
        //設定値を、残りの引数に出力する。 OutCaptParams は別途破棄が必要
        private int _mCreateCaptParams(
            ref WebHtmlCaptureParams OutCaptParams,
            ref string strOutSavePath,
            ref string strOutUrl,
            ref int iOutImageSaveInterval,
            ref bool bOutWriteTimestamp,
            ref bool bOutCreateMD5HashFile )
        {
            // All values come from settings slot 0 plus the common settings; controls are never
            // read here.
            SettingParam setCurrent = SettingMan.mGetSettingsHdr(0);
            CommonSettingParam comParams = SettingMan.mGetCommonSettingsHdr();

            //アプリ設定
            string strUrl = "";
            string strSavePath = "";
            bool bAutoSize = false;
            bool bCaptureState = false;
            int iMaxPageWidth = 100;
            int iMaxPageHeight = 100;
            int iZoomRatioPercent = 100;
            // The capture state read here is not returned; callers read it separately through
            // mGetCaptureState.
            setCurrent.mGetPageParams(ref strUrl, ref strSavePath, ref bCaptureState, ref bAutoSize, ref iMaxPageWidth, ref iMaxPageHeight, ref iZoomRatioPercent);

            bool bUpdateEnable = false;
            int iUpdateIntervalSecond = 0;
            int iImageCaptureInterval = 0;
            bool bWriteTimestamp = false;
            int iInitialWaitTimeSecond = 0;
            setCurrent.mGetOptionParams(ref bUpdateEnable, ref iUpdateIntervalSecond, ref iImageCaptureInterval, ref bWriteTimestamp, ref iInitialWaitTimeSecond );

            bool bHideNavigateErrorScreen = comParams.mGetNavigateErrorScreenSettings();
            bool bCreateMD5HashFile = comParams.mGetCreateMD5HashFile();

            // On an empty URL or save path this returns 1 before assigning any output, so every
            // ref argument keeps the value the caller set.
            if (strUrl == "") { Debug.mWriteComment(Debug.enSpace._TIMER_TICK, "W_HtmlCaptMain._mCreateCaptParams strNewUrl is null."); return 1; }
            if (strSavePath == "") { Debug.mWriteComment(Debug.enSpace._TIMER_TICK, "W_HtmlCaptMain._mCreateCaptParams strSavePath is null."); return 1; }

            //キャプチャー設定作成
            WebHtmlCaptureParams wcpRetParams = new WebHtmlCaptureParams();
            // Auto size selects AutoSizeExtend; otherwise the fixed width and height below apply.
            if (bAutoSize) { wcpRetParams.psmPageSizeMode = PageSizeMode.AutoSizeExtend; }
            else { wcpRetParams.psmPageSizeMode = PageSizeMode.FixedSize; }
            wcpRetParams.iPageWidth = iMaxPageWidth;
            wcpRetParams.iPageHeight = iMaxPageHeight;
            // Percent to factor, e.g. 150 gives 1.5F. The nudZoom range of 50–200 limits this to
            // 0.5–2.0 for values set through the control.
            wcpRetParams.fZoomRatio = (float)(iZoomRatioPercent) / 100.0F;
            wcpRetParams.iLoadWaitMaxTime = iLOAD_WAIT_MAX_TIME; //Const
            // A disabled reload is encoded as -1. Otherwise seconds become milliseconds, e.g. 30
            // becomes 30000.
            if (!bUpdateEnable) { wcpRetParams.iPageReloadInterval = -1; } else { wcpRetParams.iPageReloadInterval = iUpdateIntervalSecond * 1000; }
            // The initial wait is also converted from seconds to milliseconds.
            wcpRetParams.iInitialWaitingTime = iInitialWaitTimeSecond * 1000;
            wcpRetParams.iImageCaptureInterval = W_HtmlCaptMain.iIMAGE_CAPTURE_INTERVAL; //Const
            //新しい設定値を返す
            OutCaptParams = wcpRetParams;
            strOutSavePath = strSavePath;
            strOutUrl = strUrl;
            // Returned in seconds; both callers multiply by 1000.
            iOutImageSaveInterval = iImageCaptureInterval;
            bOutWriteTimestamp = bWriteTimestamp;
            bOutCreateMD5HashFile = bCreateMD5HashFile;

            return 0;
        }


        //------------------
        //
        //------------------
        //キャプチャー状態ラベルの更新
        private int _mUpdateCaptureStateText()
        {
            // Three cases: no manager shows stopped in pink, mGetImageSaveState() equal to 0 shows
            // running in blue, and any other value shows stopped.
            if ( null == this.SMan) {

                this.lbCaptureStatus.Text = "キャプチャー停止中";
                this.lbCaptureStatus.ForeColor = System.Drawing.Color.Black;
                this.lbCaptureStatus.BackColor = System.Drawing.Color.LightPink;
            }
            else if (this.SMan.mGetImageSaveState() == 0)
            {
                this.lbCaptureStatus.Text = "キャプチャー作動中";
                this.lbCaptureStatus.ForeColor = System.Drawing.Color.Black;
                this.lbCaptureStatus.BackColor = System.Drawing.Color.LightSkyBlue;

            }
            else
            {
                this.lbCaptureStatus.Text = "キャプチャー停止中";
                this.lbCaptureStatus.ForeColor = System.Drawing.Color.Black;
                this.lbCaptureStatus.BackColor = System.Drawing.Color.LightPink;
            }
            return 0;
        }



        //オプション状態ラベルの更新
        private int _mUpdateOptionSettingText()
        {
            SettingParam setCurrent = SettingMan.mGetSettingsHdr(0);

            bool bUpdateEnable = false;
            int iUpdateIntervalSecond = 0;
            int iImageCaptureInterval = 0;
            bool bWriteTimestamp = false;
            int iInitialWaitTimeSecond = 0;
            // Only the reload flag, reload interval and save interval are shown; the other option
            // values are read but not displayed.
            setCurrent.mGetOptionParams(ref bUpdateEnable, ref iUpdateIntervalSecond, ref iImageCaptureInterval, ref bWriteTimestamp, ref iInitialWaitTimeSecond);

            string strText = "";
            // Builds two lines: reload off or its interval in seconds, then the image save
            // interval in seconds.
            if (!bUpdateEnable) { strText += "ページの再読み込み: しない"; }
            else { strText += "ページの再読み込み: " + iUpdateIntervalSecond.ToString() + "秒間隔"; }
            strText += "\r\n画像保存: " + iImageCaptureInterval.ToString() + "秒間隔";

            this.lbOptionSettings.Text = strText;

            return 0;
        }






        //----------------------
        // 設定系の制御
        //----------------------
        //---------------------
        //設定をコントロールに反映
        //---------------------
        private int _mSetToControl()
        {
            SettingParam setCurrent = SettingMan.mGetSettingsHdr(0);

            bool bCaptureState = setCurrent.mGetCaptureState();

            //基本設定
            string strUrl = "";
            string strSavePath = "";
            bool bAutoSize = false;
            bool bCaptureState2 = false;
            int iMaxPageWidth = 100;
            int iMaxPageHeight = 100;
            int iZoomRatioPercent = 100;
            // The capture state read into bCaptureState2 is not used by this method.
            setCurrent.mGetPageParams(ref strUrl, ref strSavePath, ref bCaptureState2, ref bAutoSize, ref iMaxPageWidth, ref iMaxPageHeight, ref iZoomRatioPercent);
            this.tbUrl.Text = strUrl;
            this.lbSavingFilePath.Text = strSavePath;
            // Value throws outside the control's Minimum–Maximum (100–3200 for width and height).
            // The control then keeps its old value and the error goes only to debug output.
            // Setting Value raises ValueChanged only when it changes, and that handler writes the
            // same value back and calls this method again.
            try { nudPageWidth.Value = iMaxPageWidth; }
            catch (Exception ex) {
                Debug.mWriteComment(Debug.enSpace._DEBUG, "W_HtmlCaptMain._mSetToControl iPageWidth is error. -> " + ex.Message); }
            try { nudPageHeight.Value = iMaxPageHeight; }
            catch (Exception ex) {
                Debug.mWriteComment(Debug.enSpace._DEBUG, "W_HtmlCaptMain._mSetToControl iPageHeight is error. -> " + ex.Message); }
            // CheckedChanged fires only on an actual change, so reloading an unchanged value
            // causes no extra handler pass.
            cbAutoPageSize.Checked = bAutoSize;
            // Zoom accepts 50–200; stored values outside that range are rejected the same way.
            try { nudZoom.Value = iZoomRatioPercent; }
            catch (Exception ex) {
                Debug.mWriteComment(Debug.enSpace._DEBUG, "W_HtmlCaptMain._mSetToControl iZoomRatioPercent is error. -> " + ex.Message); }
            // Labels are refreshed last, after the controls, so they reflect the settings just
            // loaded.
            this._mUpdateOptionSettingText();
            this._mUpdateCaptureStateText();

            return 0;
        }


        //------------------
        //コントロールの状態を更新
        //------------------
        private int _mSetControlCondition()
        {
            SettingParam setCurrent = SettingMan.mGetSettingsHdr(0);

            string strUrl = setCurrent.mGetUrl();
            string strSavePath = setCurrent.mGetSavePath();

            // Start and Stop are enabled only when both the URL and the save path in settings are
            // non-empty, the same condition _mCreateCaptParams requires.
            if( (strUrl == "") || (strSavePath == ""))
            {
                this.btStart.Enabled = false;
                this.btStop.Enabled = false;
            }
            else
            {
                this.btStart.Enabled = true;
                this.btStop.Enabled = true;
            }
            return 0;
        }



        //====================================
        // ロード時の処理
        //====================================
        private void W_HtmlCaptMain_Load(object sender, EventArgs e)
        {
            this.Text = "ウェブページキャプチャーツール for Nomoadカスタム版";

            //バージョンが一致しているか確認
            this._mCheckAndSetBrowserVersion();

            //最後にスタートが成功していたら自動で実行する。
            if (   this.SettingMan.mGetCommonSettingsHdr().mGetIsSucceededCaptureState()
                && this.SettingMan.mGetSettingsHdr(0).mGetCaptureState())
            {
                // Resumes only when the common settings record that the last start succeeded and
                // slot 0 capture state is on. false is passed because that state is already on.
                this._mNewCapture(false);
            }
            //ループスタート
            this.timerLoop.Enabled = true;
            // Enabled only after the capture setup above, so the first ticks already see the
            // resumed manager if there is one.
            this.timerSettingSaveTimer.Enabled = true;

            // Controls are filled from settings last. Any resulting ValueChanged or CheckedChanged
            // handlers write the same values back.
            this._mSetToControl();
            this._mSetControlCondition();
        }

        //フォームが閉じる時
        private void W_HtmlCaptMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            //終了する前に設定を保存する
            this.SettingMan.mCheckSettingUpdateAndSave();
        }



        //====================================
        // 各種コントロール類
        //====================================
        #region LOOP

        //---------------------
        // タイマー ループ
        //---------------------
        private void timerLoop_Tick(object sender, EventArgs e)
        {
            // The timer is off while the pass runs and is re-enabled after it, so the 200 ms wait
            // counts from the end of each pass.
            this.timerLoop.Enabled = false;
            this._mLoopProcess();
            // The log manager's periodic step runs after capture processing, so log lines from
            // this pass are handled in the same tick.
            this.LogMan.mControlLoop();
            this.timerLoop.Enabled = true;

        }

        //設定保存タイマー
        private void timerSettingSaveTimer_Tick(object sender, EventArgs e)
        {
            // Same pause-and-resume pattern as timerLoop_Tick.
            this.timerSettingSaveTimer.Enabled = false;
            
            //必要に応じて設定を保存する
            this.SettingMan.mCheckSettingUpdateAndSave();
            this.timerSettingSaveTimer.Enabled = true;
        }
        #endregion LOOP
        #region MENU_HEADER

        //----------
        // ファイル系のハンドラー
        //----------
        //アプリケーション終了(メニュー)
        private void MiExit_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which saves the settings one last time.
            Close();
        }


        //----------
        // 設定
        //----------
        private void MiSettings_Click(object sender, EventArgs e)
        {
            //設定を取り込む
            CommonSettingParam comCurrent = this.SettingMan.mGetCommonSettingsHdr();

            //開く
            W_Settings frmSettings = new W_Settings();
            frmSettings.mSetSettingParam(comCurrent, "");
            // Modal dialog; nothing below runs until it closes.
            DialogResult dr = frmSettings.ShowDialog();
            if (dr == DialogResult.OK)
            {
                //設定を確認
                CommonSettingParam comCancelSetting = new CommonSettingParam(this.SettingMan.mGetCommonSettingsHdr());
                // A copy of the common settings is taken just before this line, so the dialog can
                // write directly into the live object while the old values stay available for
                // comparison.
                frmSettings.mGetNewSettingParam(comCurrent);
                
                //アカウント情報に変更があればキャプチャーを作り直す
                bool bIsCaptureRebuild = false;
                WebAccessInfo waiNew = comCurrent.mGetWebAccessInfo();
                WebAccessInfo waiCancel = comCancelSetting.mGetWebAccessInfo();
                // Only a change in web access info forces a rebuild. Other common values, such as
                // the hash-file flag, reach the manager at its next rebuild.
                if( !waiNew.mConfirmEqual(waiCancel) ) { bIsCaptureRebuild = true; }
                waiCancel = null;

                //古い設定はもういらない
                comCancelSetting.Dispose(); comCancelSetting = null;

                //マネージャーが居ればキャプチャーを作り直す
                if( (bIsCaptureRebuild) && (null != SMan) )
                {
                    // Rebuilds only if a manager already exists. false means saving resumes only
                    // if the stored capture state is on.
                    this._mNewCapture(false);
                }
                this._mSetToControl();
                this._mSetControlCondition();
            }
            // Released on both the OK and the cancel path.
            frmSettings.Dispose();
        }


            //----------
            // ヘルプ系のハンドラー
            //----------
            //ヘルプ(メニュー)
            private void MiHelp_Click(object sender, EventArgs e)
        {

        }

        //バージョン情報(メニュー)
        private void MiVersionInfo_Click(object sender, EventArgs e)
        {
            W_Version frmVersion = new W_Version();
            frmVersion.mPrepare("ウェブページキャプチャーツール for Nomoadカスタム版", "1.00", "Copyright (c) 2020 NORVIVAN all right reserved.", null);
            frmVersion.ShowDialog();
            // Modal dialog, released after it closes.
            frmVersion.Dispose();
        }

        #endregion MENU_HEADER
        #region CONTROL_UPPER
        //---------------
        // 上部パネル
        //---------------
        #region URL_CONTROL
        //-----------------------
        // URLフィールド・URLロードボタン
        //----------------------
        //Enterで移動

        //キーが押下された際の処理
        private void TbUrl_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key other than Return clears the flag, which arms Return again.
            if (e.KeyCode == Keys.Return)
            {
                //戻るキー
                if (!this.bUrlTextBoxLastKeyEnter)
                {
                    this.bUrlTextBoxLastKeyEnter = true;
                    // Selecting all the text lets the next typing replace the URL.
                    this.tbUrl.SelectAll(); //カラー選択
                    // Runs BtUrlGo_Click as if GO had been pressed.
                    this.btUrlGo.PerformClick(); //GOを実行

                }
            }
            else
            {
                //その他キー
                this.bUrlTextBoxLastKeyEnter = false;

            }
        }

        //GOボタンがクリックされた際の処理
        private void BtUrlGo_Click(object sender, EventArgs e)
        {
            // The URL must be stored first, because _mNewCapture reads it from settings and not
            // from the text box.
            this.SettingMan.mGetSettingsHdr(0).mSetUrl(this.tbUrl.Text);
            // A new URL always rebuilds the manager, but saving restarts only if the stored
            // capture state is on.
            this._mNewCapture(false);
            this._mSetToControl();
            this._mSetControlCondition();
        }
        #endregion URL_CONTROL
        #region SAVE_FILE_PATH

        //-----------------------
        // 保存先テキスト
        //-----------------------
        //保存先セットボタンが押された
        private void BtSetSavingFilePath_Click(object sender, EventArgs e)
        {
            string strTmpFullText = lbSavingFilePath.Text;
            string strTmpFileName = "";
            string strTmpDirectory = "";
            try
            {
                // Path methods can throw on malformed text. Either part then falls back to empty,
                // and the dialog opens with its defaults.
                strTmpFileName = Path.GetFileName(strTmpFullText);
            }
            catch(Exception)
            {
                strTmpFileName = "";
            }
            try
            {
                strTmpDirectory = Path.GetDirectoryName(strTmpFullText);
            }
            catch (Exception)
            {
                strTmpDirectory = "";
            }

            SaveFileDialog sfd = new SaveFileDialog();
            //画像に限らす、すべてのファイルに変更  ※関連付けをしない画像ファイルのプレビューも可能な為
            sfd.Filter = "JPEG画像ファイル( *.jpg )|*.jpg|全てのファイル( *.* )|*.*";
            // FilterIndex is 1-based, so the JPEG filter is preselected.
            sfd.FilterIndex = 1;
            sfd.FileName = strTmpFileName;
            sfd.InitialDirectory = strTmpDirectory;

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                string strTmpSelectedPath = sfd.FileName;
                // An empty selection changes nothing.
                if (strTmpSelectedPath != "")
                {
                    // Same order as GO: store the path, rebuild, then reload the controls.
                    this.SettingMan.mGetSettingsHdr(0).mSetSavePath(strTmpSelectedPath);
                    this._mNewCapture(false);
                    this._mSetToControl();
                    this._mSetControlCondition();
                }
            }

            //ダイアログの後始末
            sfd.Dispose();

        }
        #endregion SAVE_FILE_PATH
        #region CAPTURE_RUN_STOP

        //---------------
        // キャプチャースタートストップボタン
        //---------------
        //キャプチャースタートボタン
        private void BtStart_Click(object sender, EventArgs e)
        {
            //設定を行う
            this.SettingMan.mGetSettingsHdr(0).mSetCaptureState(true);

            //キャプチャーマネージャーが存在するなら開始する。マネージャーが破棄されているならキャプチャーを作り直す
            if (null != SMan)
            {
                // An existing manager just resumes saving with its current parameters.
                this._mStartCapture(); 
            }
            else
            {
                // No manager exists, for example because an earlier build failed on an empty
                // setting. This rebuilds and forces a start, though the state was set on just
                // above.
                this._mNewCapture( true ); 
            }
            this._mSetToControl();
            this._mSetControlCondition();
        }

        //キャプチャーストップボタン
        private void BtStop_Click(object sender, EventArgs e)
        {
            //設定を行う
            this.SettingMan.mGetSettingsHdr(0).mSetCaptureState(false);

            // Stop keeps the manager, so Start can resume it later without a rebuild.
            this._mStopCapture();
            this._mSetToControl();
            this._mSetControlCondition();
        }
        #endregion CAPTURE_RUN_STOP
        #endregion CONTROL_UPPER
        #region CONTROL_LEFT
        //------------------
        // 左パネル
        //------------------
        #region PAGE_SIZE
        //ページサイズ幅の変更
        private void NudPageWidth_ValueChanged(object sender, EventArgs e)
        {
            //設定を行う
            this.SettingMan.mGetSettingsHdr(0).mSetPageWidth((int)this.nudPageWidth.Value);

            // Applies to a live manager without rebuilding it. The page is not reloaded here;
            // BtPageSetAgain_Click pushes the values in immediately.
            this._mSetNewParamToSMan();
            this._mSetToControl();
            this._mSetControlCondition();
        }

        //ページサイズ高さの変更
        private void NudPageHeight_ValueChanged(object sender, EventArgs e)
        {
            //設定を行う
            this.SettingMan.mGetSettingsHdr(0).mSetPageHeight((int)nudPageHeight.Value);

            // Same flow as the width change.
            this._mSetNewParamToSMan();
            this._mSetToControl();
            this._mSetControlCondition();
        }

        //自動サイズのチェック変更
        private void CbAutoPageSize_CheckedChanged(object sender, EventArgs e)
        {
            //設定を行う
            this.SettingMan.mGetSettingsHdr(0).mSetPageAutoSize(cbAutoPageSize.Checked);

            // Same flow; switches between AutoSizeExtend and FixedSize in the next parameters.
            this._mSetNewParamToSMan();
            this._mSetToControl();
            this._mSetControlCondition();
        }


        //ズームの倍率変更
        private void NudZoom_ValueChanged(object sender, EventArgs e)
        {
            //設定を行う
            this.SettingMan.mGetSettingsHdr(0).mSetZoomRatioPercent((int)this.nudZoom.Value);

            // Same flow; the percent becomes a factor in _mCreateCaptParams.
            this._mSetNewParamToSMan();
            this._mSetToControl();
            this._mSetControlCondition();
        }



        //ページサイズやズームの今すぐ更新
        private void BtPageSetAgain_Click(object sender, EventArgs e)
        {
            // Without a manager there is nothing to update, and the settings were already stored
            // by the change handlers.
            if (null == this.SMan) { return; }
            // Loads the current settings into the manager before forcing them onto the browser
            // below.
            this._mSetNewParamToSMan();

            //キャプチャー用ブラウザインスタンスに無理やり値を入力する。
            this.SMan.mUpdateParamsImmediately();
        }
        #endregion PAGE_SIZE
        #region OPTIONS

        //--------------------------
        // オプション設定
        //--------------------------
        //オプションセットボタンが押下
        private void BtSetOptions_Click(object sender, EventArgs e)
        {
            W_Options frmOptions = new W_Options();
            // The dialog reads slot 0. On OK, mGetNewParam writes the new values back into that
            // same object.
            frmOptions.mSetParams( this.SettingMan.mGetSettingsHdr(0) );
            DialogResult dr = frmOptions.ShowDialog();
            if (dr == DialogResult.OK)
            {
                // After the write-back, an existing manager is rebuilt so that reload, wait and
                // interval changes take effect.
                frmOptions.mGetNewParam(this.SettingMan.mGetSettingsHdr(0));
                //キャプチャーマネージャーが居れば、キャプチャーを作り直す
                if (null != this.SMan) { this._mNewCapture(false); }
                this._mSetToControl();
                this._mSetControlCondition();
            }


            //本インスタンスの後始末
            frmOptions.Dispose();
        }


        #endregion OPTIONS
        #endregion CONTROL_LEFT
        #region CONTROL_CENTER
        //-------------------
        // 中央プレビュー
        //-------------------
        //プレビューを更新
        private void PbxPreview_Paint(object sender, PaintEventArgs e)
        {
            if (null != this.SMan)
            {
                // Draws the manager's latest image into the whole picture box area. Nothing is
                // drawn while no manager exists. _mLoopProcess triggers this through Refresh when
                // a new image is ready.
                this.SMan.mDrawPreviewImage( e.Graphics, new System.Drawing.Rectangle( 0,0,this.pbxPreview.Width, this.pbxPreview.Height ) );
            }
        }
        #endregion CONTROL_CENTER

        #region DESIGNER
        //-------------------
        // フォームデザイナー
        //-------------------
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnUpper;
        private System.Windows.Forms.MenuStrip msMenu;
        private System.Windows.Forms.Button btSetSavingFilePath;
        private System.Windows.Forms.Label lbSavingFilePath;
        private System.Windows.Forms.Label lbSetSavingFilePath;
        private System.Windows.Forms.Button btUrlGo;
        private System.Windows.Forms.TextBox tbUrl;
        private System.Windows.Forms.Label lbSetUrl;
        private System.Windows.Forms.ToolStripMenuItem stmiFile;
        private System.Windows.Forms.ToolStripMenuItem miExit;
        private System.Windows.Forms.ToolStripMenuItem stmiHelp;
        private System.Windows.Forms.ToolStripMenuItem miHelp;
        private System.Windows.Forms.ToolStripMenuItem miVersionInfo;
        private System.Windows.Forms.Panel pnLeft;
        private System.Windows.Forms.Button btSetOptions;
        private System.Windows.Forms.Button btPageSetAgain;
        private System.Windows.Forms.Label lbPercent_Zoom;
        private System.Windows.Forms.NumericUpDown nudZoom;
        private System.Windows.Forms.Label lbSetZoom;
        private System.Windows.Forms.GroupBox gbSize;
        private System.Windows.Forms.CheckBox cbAutoPageSize;
        private System.Windows.Forms.Label lbPixel_h;
        private System.Windows.Forms.NumericUpDown nudPageHeight;
        private System.Windows.Forms.Label lbSetPageHeight;
        private System.Windows.Forms.Label lbPixel_w;
        private System.Windows.Forms.NumericUpDown nudPageWidth;
        private System.Windows.Forms.Label lbSetPageWidth;
        private System.Windows.Forms.Label lbCaptureStatus;
        private System.Windows.Forms.Button btStop;
        private System.Windows.Forms.Button btStart;
        private System.Windows.Forms.PictureBox pbxPreview;
        private System.Windows.Forms.Label lbBrowserStatus;
        private System.Windows.Forms.Label lbCurrentUrl;
        private System.Windows.Forms.ToolStripMenuItem stmiSettings;
        private System.Windows.Forms.ToolStripMenuItem miSettings;
        private System.Windows.Forms.GroupBox gbOptions;
        private System.Windows.Forms.Label lbOptionSettings;
        /// <summary>
        /// Handed to LogOutputManager in _mInitialize, which writes the log into it.
        /// </summary>
        private System.Windows.Forms.RichTextBox rtbLog;

        //後始末
        protected override void Dispose(bool disposing)
        {
            // _mFinalize runs for every call, whatever disposing is, before the components
            // container and the base form are released.
            _mFinalize();
            if (disposing && (null != this.components))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each NumericUpDown gets its Value before its ValueChanged handler is attached, so the
        /// designer defaults (800, 600, 100) never reach the settings. The real values arrive later
        /// through _mSetToControl.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnUpper = new System.Windows.Forms.Panel();
            this.btSetSavingFilePath = new System.Windows.Forms.Button();
            this.lbSavingFilePath = new System.Windows.Forms.Label();
            this.lbSetSavingFilePath = new System.Windows.Forms.Label();
            this.btUrlGo = new System.Windows.Forms.Button();
            this.tbUrl = new System.Windows.Forms.TextBox();
            this.lbSetUrl = new System.Windows.Forms.Label();
            this.msMenu = new System.Windows.Forms.MenuStrip();
            this.stmiFile = new System.Windows.Forms.ToolStripMenuItem();
            this.miExit = new System.Windows.Forms.ToolStripMenuItem();
            this.stmiSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.miSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.stmiHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miVersionInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.pnLeft = new System.Windows.Forms.Panel();
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.lbOptionSettings = new System.Windows.Forms.Label();
            this.btSetOptions = new System.Windows.Forms.Button();
            this.gbSize = new System.Windows.Forms.GroupBox();
            this.cbAutoPageSize = new System.Windows.Forms.CheckBox();
            this.lbPercent_Zoom = new System.Windows.Forms.Label();
            this.btPageSetAgain = new System.Windows.Forms.Button();
            this.nudZoom = new System.Windows.Forms.NumericUpDown();
            this.lbSetZoom = new System.Windows.Forms.Label();
            this.lbPixel_h = new System.Windows.Forms.Label();
            this.nudPageHeight = new System.Windows.Forms.NumericUpDown();
            this.lbSetPageHeight = new System.Windows.Forms.Label();
            this.lbPixel_w = new System.Windows.Forms.Label();
            this.nudPageWidth = new System.Windows.Forms.NumericUpDown();
            this.lbSetPageWidth = new System.Windows.Forms.Label();
            this.lbCaptureStatus = new System.Windows.Forms.Label();
            this.btStop = new System.Windows.Forms.Button();
            this.btStart = new System.Windows.Forms.Button();
            this.pbxPreview = new System.Windows.Forms.PictureBox();
            this.lbBrowserStatus = new System.Windows.Forms.Label();
            this.lbCurrentUrl = new System.Windows.Forms.Label();
            this.rtbLog = new System.Windows.Forms.RichTextBox();
            this.pnUpper.SuspendLayout();
            this.msMenu.SuspendLayout();
            this.pnLeft.SuspendLayout();
            this.gbOptions.SuspendLayout();
            this.gbSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudZoom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPageHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPageWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // pnUpper
            // 
            this.pnUpper.Controls.Add(this.btSetSavingFilePath);
            this.pnUpper.Controls.Add(this.lbSavingFilePath);
            this.pnUpper.Controls.Add(this.lbSetSavingFilePath);
            this.pnUpper.Controls.Add(this.btUrlGo);
            this.pnUpper.Controls.Add(this.tbUrl);
            this.pnUpper.Controls.Add(this.lbSetUrl);
            this.pnUpper.Location = new System.Drawing.Point(14, 27);
            this.pnUpper.Name = "pnUpper";
            this.pnUpper.Size = new System.Drawing.Size(887, 73);
            this.pnUpper.TabIndex = 0;
            // 
            // btSetSavingFilePath
            // 
            this.btSetSavingFilePath.Location = new System.Drawing.Point(782, 39);
            this.btSetSavingFilePath.Name = "btSetSavingFilePath";
            this.btSetSavingFilePath.Size = new System.Drawing.Size(101, 23);
            this.btSetSavingFilePath.TabIndex = 5;
            this.btSetSavingFilePath.Text = "選択(&I)";
            this.btSetSavingFilePath.UseVisualStyleBackColor = true;
            this.btSetSavingFilePath.Click += new System.EventHandler(this.BtSetSavingFilePath_Click);
            // 
            // lbSavingFilePath
            // 
            this.lbSavingFilePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbSavingFilePath.Location = new System.Drawing.Point(190, 40);
            this.lbSavingFilePath.Name = "lbSavingFilePath";
            this.lbSavingFilePath.Size = new System.Drawing.Size(584, 20);
            this.lbSavingFilePath.TabIndex = 4;
            this.lbSavingFilePath.Text = "label1";
            this.lbSavingFilePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbSetSavingFilePath
            // 
            this.lbSetSavingFilePath.AutoSize = true;
            this.lbSetSavingFilePath.Location = new System.Drawing.Point(17, 44);
            this.lbSetSavingFilePath.Name = "lbSetSavingFilePath";
            this.lbSetSavingFilePath.Size = new System.Drawing.Size(129, 12);
            this.lbSetSavingFilePath.TabIndex = 3;
            this.lbSetSavingFilePath.Text = "キャプチャー画像の保存先";
            // 
            // btUrlGo
            // 
            this.btUrlGo.Location = new System.Drawing.Point(782, 7);
            this.btUrlGo.Name = "btUrlGo";
            this.btUrlGo.Size = new System.Drawing.Size(101, 23);
            this.btUrlGo.TabIndex = 2;
            this.btUrlGo.Text = "GO(&G)";
            this.btUrlGo.UseVisualStyleBackColor = true;
            this.btUrlGo.Click += new System.EventHandler(this.BtUrlGo_Click);
            // 
            // tbUrl
            // 
            this.tbUrl.Location = new System.Drawing.Point(69, 9);
            this.tbUrl.Name = "tbUrl";
            this.tbUrl.Size = new System.Drawing.Size(705, 19);
            this.tbUrl.TabIndex = 1;
            this.tbUrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbUrl_KeyDown);
            // 
            // lbSetUrl
            // 
            this.lbSetUrl.AutoSize = true;
            this.lbSetUrl.Location = new System.Drawing.Point(15, 12);
            this.lbSetUrl.Name = "lbSetUrl";
            this.lbSetUrl.Size = new System.Drawing.Size(27, 12);
            this.lbSetUrl.TabIndex = 0;
            this.lbSetUrl.Text = "URL";
            // 
            // msMenu
            // 
            this.msMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.msMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stmiFile,
            this.stmiSettings,
            this.stmiHelp});
            this.msMenu.Location = new System.Drawing.Point(0, 0);
            this.msMenu.Name = "msMenu";
            this.msMenu.Padding = new System.Windows.Forms.Padding(7, 2, 0, 2);
            this.msMenu.Size = new System.Drawing.Size(915, 24);
            this.msMenu.TabIndex = 1;
            this.msMenu.Text = "menuStrip1";
            // 
            // stmiFile
            // 
            this.stmiFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miExit});
            this.stmiFile.Name = "stmiFile";
            this.stmiFile.Size = new System.Drawing.Size(67, 20);
            this.stmiFile.Text = "ファイル(&F)";
            // 
            // miExit
            // 
            this.miExit.Name = "miExit";
            this.miExit.Size = new System.Drawing.Size(192, 22);
            this.miExit.Text = "アプリケーションの終了(&X)";
            this.miExit.Click += new System.EventHandler(this.MiExit_Click);
            // 
            // stmiSettings
            // 
            this.stmiSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSettings});
            this.stmiSettings.Name = "stmiSettings";
            this.stmiSettings.Size = new System.Drawing.Size(57, 20);
            this.stmiSettings.Text = "設定(&S)";
            // 
            // miSettings
            // 
            this.miSettings.Name = "miSettings";
            this.miSettings.Size = new System.Drawing.Size(112, 22);
            this.miSettings.Text = "設定(&S)";
            this.miSettings.Click += new System.EventHandler(this.MiSettings_Click);
            // 
            // stmiHelp
            // 
            this.stmiHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miHelp,
            this.miVersionInfo});
            this.stmiHelp.Name = "stmiHelp";
            this.stmiHelp.Size = new System.Drawing.Size(65, 20);
            this.stmiHelp.Text = "ヘルプ(&H)";
            // 
            // miHelp
            // 
            this.miHelp.Name = "miHelp";
            this.miHelp.Size = new System.Drawing.Size(158, 22);
            this.miHelp.Text = "ヘルプ(&H)";
            this.miHelp.Click += new System.EventHandler(this.MiHelp_Click);
            // 
            // miVersionInfo
            // 
            this.miVersionInfo.Name = "miVersionInfo";
            this.miVersionInfo.Size = new System.Drawing.Size(158, 22);
            this.miVersionInfo.Text = "バージョン情報(&A)";
            this.miVersionInfo.Click += new System.EventHandler(this.MiVersionInfo_Click);
            // 
            // pnLeft
            // 
            this.pnLeft.Controls.Add(this.gbOptions);
            this.pnLeft.Controls.Add(this.gbSize);
            this.pnLeft.Controls.Add(this.lbCaptureStatus);
            this.pnLeft.Controls.Add(this.btStop);
            this.pnLeft.Controls.Add(this.btStart);
            this.pnLeft.Location = new System.Drawing.Point(14, 106);
            this.pnLeft.Name = "pnLeft";
            this.pnLeft.Size = new System.Drawing.Size(233, 397);
            this.pnLeft.TabIndex = 2;
            // 
            // gbOptions
            // 
            this.gbOptions.Controls.Add(this.lbOptionSettings);
            this.gbOptions.Controls.Add(this.btSetOptions);
            this.gbOptions.Location = new System.Drawing.Point(3, 281);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = new System.Drawing.Size(226, 107);
            this.gbOptions.TabIndex = 10;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "オプション";
            // 
            // lbOptionSettings
            // 
            this.lbOptionSettings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbOptionSettings.Location = new System.Drawing.Point(16, 20);
            this.lbOptionSettings.Name = "lbOptionSettings";
            this.lbOptionSettings.Size = new System.Drawing.Size(196, 46);
            this.lbOptionSettings.TabIndex = 9;
            this.lbOptionSettings.Text = "設定値：";
            this.lbOptionSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btSetOptions
            // 
            this.btSetOptions.Location = new System.Drawing.Point(16, 76);
            this.btSetOptions.Name = "btSetOptions";
            this.btSetOptions.Size = new System.Drawing.Size(196, 23);
            this.btSetOptions.TabIndex = 8;
            this.btSetOptions.Text = "オプション(&O)";
            this.btSetOptions.UseVisualStyleBackColor = true;
            this.btSetOptions.Click += new System.EventHandler(this.BtSetOptions_Click);
            // 
            // gbSize
            // 
            this.gbSize.Controls.Add(this.cbAutoPageSize);
            this.gbSize.Controls.Add(this.lbPercent_Zoom);
            this.gbSize.Controls.Add(this.btPageSetAgain);
            this.gbSize.Controls.Add(this.nudZoom);
            this.gbSize.Controls.Add(this.lbSetZoom);
            this.gbSize.Controls.Add(this.lbPixel_h);
            this.gbSize.Controls.Add(this.nudPageHeight);
            this.gbSize.Controls.Add(this.lbSetPageHeight);
            this.gbSize.Controls.Add(this.lbPixel_w);
            this.gbSize.Controls.Add(this.nudPageWidth);
            this.gbSize.Controls.Add(this.lbSetPageWidth);
            this.gbSize.Location = new System.Drawing.Point(3, 110);
            this.gbSize.Name = "gbSize";
            this.gbSize.Size = new System.Drawing.Size(226, 165);
            this.gbSize.TabIndex = 3;
            this.gbSize.TabStop = false;
            this.gbSize.Text = "キャプチャーサイズ(&C)";
            // 
            // cbAutoPageSize
            // 
            this.cbAutoPageSize.AutoSize = true;
            this.cbAutoPageSize.Location = new System.Drawing.Point(26, 79);
            this.cbAutoPageSize.Name = "cbAutoPageSize";
            this.cbAutoPageSize.Size = new System.Drawing.Size(93, 16);
            this.cbAutoPageSize.TabIndex = 6;
            this.cbAutoPageSize.Text = "サイズ自動(&A)";
            this.cbAutoPageSize.UseVisualStyleBackColor = true;
            this.cbAutoPageSize.CheckedChanged += new System.EventHandler(this.CbAutoPageSize_CheckedChanged);
            // 
            // lbPercent_Zoom
            // 
            this.lbPercent_Zoom.AutoSize = true;
            this.lbPercent_Zoom.Location = new System.Drawing.Point(171, 107);
            this.lbPercent_Zoom.Name = "lbPercent_Zoom";
            this.lbPercent_Zoom.Size = new System.Drawing.Size(11, 12);
            this.lbPercent_Zoom.TabIndex = 9;
            this.lbPercent_Zoom.Text = "%";
            // 
            // btPageSetAgain
            // 
            this.btPageSetAgain.Location = new System.Drawing.Point(16, 135);
            this.btPageSetAgain.Name = "btPageSetAgain";
            this.btPageSetAgain.Size = new System.Drawing.Size(196, 23);
            this.btPageSetAgain.TabIndex = 10;
            this.btPageSetAgain.Text = "今すぐ更新(&U)";
            this.btPageSetAgain.UseVisualStyleBackColor = true;
            this.btPageSetAgain.Click += new System.EventHandler(this.BtPageSetAgain_Click);
            // 
            // nudZoom
            // 
            this.nudZoom.Location = new System.Drawing.Point(90, 105);
            this.nudZoom.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            this.nudZoom.Minimum = new decimal(new int[] { 50, 0, 0, 0 });
            this.nudZoom.Name = "nudZoom";
            this.nudZoom.Size = new System.Drawing.Size(75, 19);
            this.nudZoom.TabIndex = 8;
            this.nudZoom.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudZoom.ValueChanged += new System.EventHandler(this.NudZoom_ValueChanged);
            // 
            // lbSetZoom
            // 
            this.lbSetZoom.AutoSize = true;
            this.lbSetZoom.Location = new System.Drawing.Point(23, 107);
            this.lbSetZoom.Name = "lbSetZoom";
            this.lbSetZoom.Size = new System.Drawing.Size(50, 12);
            this.lbSetZoom.TabIndex = 7;
            this.lbSetZoom.Text = "ズーム(&Z)";
            // 
            // lbPixel_h
            // 
            this.lbPixel_h.AutoSize = true;
            this.lbPixel_h.Location = new System.Drawing.Point(171, 52);
            this.lbPixel_h.Name = "lbPixel_h";
            this.lbPixel_h.Size = new System.Drawing.Size(42, 12);
            this.lbPixel_h.TabIndex = 5;
            this.lbPixel_h.Text = "ピクセル";
            // 
            // nudPageHeight
            // 
            this.nudPageHeight.Location = new System.Drawing.Point(90, 50);
            this.nudPageHeight.Maximum = new decimal(new int[] { 3200, 0, 0, 0 });
            this.nudPageHeight.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudPageHeight.Name = "nudPageHeight";
            this.nudPageHeight.Size = new System.Drawing.Size(75, 19);
            this.nudPageHeight.TabIndex = 4;
            this.nudPageHeight.Value = new decimal(new int[] { 600, 0, 0, 0 });
            this.nudPageHeight.ValueChanged += new System.EventHandler(this.NudPageHeight_ValueChanged);
            // 
            // lbSetPageHeight
            // 
            this.lbSetPageHeight.AutoSize = true;
            this.lbSetPageHeight.Location = new System.Drawing.Point(23, 52);
            this.lbSetPageHeight.Name = "lbSetPageHeight";
            this.lbSetPageHeight.Size = new System.Drawing.Size(41, 12);
            this.lbSetPageHeight.TabIndex = 3;
            this.lbSetPageHeight.Text = "高さ(&H)";
            // 
            // lbPixel_w
            // 
            this.lbPixel_w.AutoSize = true;
            this.lbPixel_w.Location = new System.Drawing.Point(171, 27);
            this.lbPixel_w.Name = "lbPixel_w";
            this.lbPixel_w.Size = new System.Drawing.Size(42, 12);
            this.lbPixel_w.TabIndex = 2;
            this.lbPixel_w.Text = "ピクセル";
            // 
            // nudPageWidth
            // 
            this.nudPageWidth.Location = new System.Drawing.Point(90, 25);
            this.nudPageWidth.Maximum = new decimal(new int[] { 3200, 0, 0, 0 });
            this.nudPageWidth.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudPageWidth.Name = "nudPageWidth";
            this.nudPageWidth.Size = new System.Drawing.Size(75, 19);
            this.nudPageWidth.TabIndex = 1;
            this.nudPageWidth.Value = new decimal(new int[] { 800, 0, 0, 0 });
            this.nudPageWidth.ValueChanged += new System.EventHandler(this.NudPageWidth_ValueChanged);
            // 
            // lbSetPageWidth
            // 
            this.lbSetPageWidth.AutoSize = true;
            this.lbSetPageWidth.Location = new System.Drawing.Point(23, 27);
            this.lbSetPageWidth.Name = "lbSetPageWidth";
            this.lbSetPageWidth.Size = new System.Drawing.Size(34, 12);
            this.lbSetPageWidth.TabIndex = 0;
            this.lbSetPageWidth.Text = "幅(&W)";
            // 
            // lbCaptureStatus
            // 
            this.lbCaptureStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbCaptureStatus.Location = new System.Drawing.Point(20, 77);
            this.lbCaptureStatus.Name = "lbCaptureStatus";
            this.lbCaptureStatus.Size = new System.Drawing.Size(196, 20);
            this.lbCaptureStatus.TabIndex = 2;
            this.lbCaptureStatus.Text = "キャプチャー状態：";
            this.lbCaptureStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btStop
            // 
            this.btStop.Location = new System.Drawing.Point(20, 41);
            this.btStop.Name = "btStop";
            this.btStop.Size = new System.Drawing.Size(196, 23);
            this.btStop.TabIndex = 1;
            this.btStop.Text = "キャプチャー停止(&P)";
            this.btStop.UseVisualStyleBackColor = true;
            this.btStop.Click += new System.EventHandler(this.BtStop_Click);
            // 
            // btStart
            // 
            this.btStart.Location = new System.Drawing.Point(20, 12);
            this.btStart.Name = "btStart";
            this.btStart.Size = new System.Drawing.Size(196, 23);
            this.btStart.TabIndex = 0;
            this.btStart.Text = "キャプチャー開始(&S)";
            this.btStart.UseVisualStyleBackColor = true;
            this.btStart.Click += new System.EventHandler(this.BtStart_Click);
            // 
            // pbxPreview
            // 
            this.pbxPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbxPreview.Location = new System.Drawing.Point(254, 106);
            this.pbxPreview.Name = "pbxPreview";
            this.pbxPreview.Size = new System.Drawing.Size(643, 388);
            this.pbxPreview.TabIndex = 3;
            this.pbxPreview.TabStop = false;
            this.pbxPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.PbxPreview_Paint);
            // 
            // lbBrowserStatus
            // 
            this.lbBrowserStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbBrowserStatus.Location = new System.Drawing.Point(14, 532);
            this.lbBrowserStatus.Name = "lbBrowserStatus";
            this.lbBrowserStatus.Size = new System.Drawing.Size(883, 20);
            this.lbBrowserStatus.TabIndex = 6;
            this.lbBrowserStatus.Text = "ブラウザーステータス: ";
            this.lbBrowserStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbCurrentUrl
            // 
            this.lbCurrentUrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbCurrentUrl.Location = new System.Drawing.Point(14, 506);
            this.lbCurrentUrl.Name = "lbCurrentUrl";
            this.lbCurrentUrl.Size = new System.Drawing.Size(883, 20);
            this.lbCurrentUrl.TabIndex = 5;
            this.lbCurrentUrl.Text = "現在のURL: ";
            this.lbCurrentUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rtbLog
            // 
            this.rtbLog.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtbLog.Location = new System.Drawing.Point(14, 562);
            this.rtbLog.Name = "rtbLog";
            this.rtbLog.ReadOnly = true;
            this.rtbLog.Size = new System.Drawing.Size(883, 87);
            this.rtbLog.TabIndex = 7;
            this.rtbLog.Text = "";
            // 
            // W_HtmlCaptMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(915, 661);
            this.Controls.Add(this.rtbLog);
            this.Controls.Add(this.lbCurrentUrl);
            this.Controls.Add(this.lbBrowserStatus);
            this.Controls.Add(this.pbxPreview);
            this.Controls.Add(this.pnLeft);
            this.Controls.Add(this.pnUpper);
            this.Controls.Add(this.msMenu);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.msMenu;
            this.MaximizeBox = false;
            this.Name = "W_HtmlCaptMain";
            this.Text = "_";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.W_HtmlCaptMain_FormClosing);
            this.Load += new System.EventHandler(this.W_HtmlCaptMain_Load);
            this.pnUpper.ResumeLayout(false);
            this.pnUpper.PerformLayout();
            this.msMenu.ResumeLayout(false);
            this.msMenu.PerformLayout();
            this.pnLeft.ResumeLayout(false);
            this.gbOptions.ResumeLayout(false);
            this.gbSize.ResumeLayout(false);
            this.gbSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudZoom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPageHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPageWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion DESIGNER

    }
}
