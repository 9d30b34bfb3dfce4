using System;
using System.Windows.Forms;

namespace HtmlImageOut
{
    /// <summary>
    /// Main window hosting five capture tabs. Each tab is driven by a CaptureWindowsControl2, and
    /// all five share one server control, one log manager and one image-save lock.
    /// </summary>
    internal class W_HtmlCaptMain2 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Appended directly to the executable path in _mShowManual, so that path must already end
        /// with a separator.
        /// </summary>
        private const string strMANUAL_FILE_NAME = "manual.pdf";
        /// <summary>
        /// The server, every ExtAuthParameter and the settings dialog all receive this one realm
        /// value.
        /// </summary>
        private const string strSERVER_REALM = "HtmlCapt0134";

        /// <summary>
        /// Limit checked separately in each of the two wait phases of _mAsyncOperationEndCheck,
        /// compared against Lorrabex.StopWatch.mGetTime.
        /// </summary>
        private const float fMAX_ASYNCOPERATIONEND_WAIT = 10000.0f;
        private System.Windows.Forms.Timer timerLoop;
        private System.Windows.Forms.Timer timerSettingSaveTimer;
        private string strWebView2UserDataFolder;
        private CaptureExtMediaServerControl ServerControl;
        private CaptureWindowsControl2[] CControl;
        private SettingManager SettingMan;
        private LogOutputManager LogMan;
        private Lorrabex.MemoryResourceManager mrImageSaveLock;
        private bool bAsyncOperation_InOperation_FormLoaded;

        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region コンストラクターとデストラクター
        /// <summary>
        /// コンストラクター
        /// </summary>
        public W_HtmlCaptMain2(SettingManager InSettingMan, string strInWebView2UserDataFolder)
        {
            // Must run first. It creates rtbLog and the tab pages used by _mInitialize, and sets
            // MinimumSize/MaximumSize, which the window-size clamp reads.
            InitializeComponent();

            _mInitialize(InSettingMan, strInWebView2UserDataFolder);
        }

        #endregion

        #region プロパティー

        #endregion

        #region メソッド
        /// <summary>
        /// 初期化処理
        /// </summary>
        private void _mInitialize(SettingManager InSettingMan,
                string strInWebView2UserDataFolder)
        {
            //タイマーの決定
            if (components == null)
            {
                // InitializeComponent never creates the container, so it is made here for the
                // timers and the capture controls.
                components = new System.ComponentModel.Container();
            }
            // Registered in components, so components.Dispose also releases the timers.
            timerLoop = new System.Windows.Forms.Timer(components);
            timerLoop.Tick += new System.EventHandler(this.timerLoop_Tick);
            timerLoop.Interval = 200;   //0.2秒毎
            // Both timers start disabled and are enabled only at the end of Load, after every
            // capture control is prepared.
            timerLoop.Enabled = false;
            timerSettingSaveTimer = new System.Windows.Forms.Timer(components);
            timerSettingSaveTimer.Tick += new System.EventHandler(this.timerSettingSaveTimer_Tick);
            timerSettingSaveTimer.Interval = 1000;   //1秒毎
            timerSettingSaveTimer.Enabled = false;

            bAsyncOperation_InOperation_FormLoaded = false;
            strWebView2UserDataFolder = strInWebView2UserDataFolder;
            LogMan = new LogOutputManager(rtbLog);
            SettingMan = InSettingMan;
            // One instance shared by all five capture controls.
            mrImageSaveLock = new Lorrabex.MemoryResourceManager(1);

            //サーバー制御の作成
            ServerControl = new CaptureExtMediaServerControl();
            // Filled by mPrepare. Entry i goes to CControl[i], so it must hold at least five
            // entries.
            ExtMediaServerLib.FileDataSendConnectionPool[] hoFileDataConnectionPool = null;
            ServerControl.mPrepare(
                LogMan,
                new string[]
                {
                    "capture1",
                    "capture2",
                    "capture3",
                    "capture4",
                    "capture5",
                },
                strSERVER_REALM,
                ref hoFileDataConnectionPool);

            //各キャプチャー制御の作成と初期化
            CControl = new CaptureWindowsControl2[VersionInfo.iCaptureNum];
            // VersionInfo.iCaptureNum must be exactly 5. Fewer throws on these assignments; more
            // leaves null entries that every CControl loop dereferences.
            CControl[0] = new CaptureWindowsControl2(
                    tabCapt1, this, components,
                    strWebView2UserDataFolder,
                    SettingMan.mGetSettingsHdr(0), SettingMan.mGetCommonSettingsHdr(),
                    hoFileDataConnectionPool[0], LogMan, mrImageSaveLock,
                    "キャプチャー1");
            CControl[1] = new CaptureWindowsControl2(
                    tabCapt2, this, components,
                    strWebView2UserDataFolder,
                    SettingMan.mGetSettingsHdr(1), SettingMan.mGetCommonSettingsHdr(),
                    hoFileDataConnectionPool[1], LogMan, mrImageSaveLock,
                    "キャプチャー2");
            CControl[2] = new CaptureWindowsControl2(
                    tabCapt3, this, components,
                    strWebView2UserDataFolder,
                    SettingMan.mGetSettingsHdr(2), SettingMan.mGetCommonSettingsHdr(),
                    hoFileDataConnectionPool[2], LogMan, mrImageSaveLock,
                    "キャプチャー3");
            CControl[3] = new CaptureWindowsControl2(
                    tabCapt4, this, components,
                    strWebView2UserDataFolder,
                    SettingMan.mGetSettingsHdr(3), SettingMan.mGetCommonSettingsHdr(),
                    hoFileDataConnectionPool[3], LogMan, mrImageSaveLock,
                    "キャプチャー4");
            CControl[4] = new CaptureWindowsControl2(
                    tabCapt5, this, components,
                    strWebView2UserDataFolder,
                    SettingMan.mGetSettingsHdr(4), SettingMan.mGetCommonSettingsHdr(),
                    hoFileDataConnectionPool[4], LogMan, mrImageSaveLock,
                    "キャプチャー5");

            //ウインドウ情報の設定
            int iTop = 0, iLeft = 0, iWidth = 0, iHeight = 0;
            System.Windows.Forms.FormWindowState WindowState =
                System.Windows.Forms.FormWindowState.Normal;
            SettingMan.mGetWindowSizeLocHdr().
                    mGetWindowLocSize(ref WindowState, ref iLeft, ref iTop, ref iWidth, ref iHeight);

            // Clamp the stored size into MinimumSize..MaximumSize. A stored 0x0 becomes 950x774,
            // and a width of 12000 becomes 10000.
            if (iWidth < this.MinimumSize.Width)
            {
                iWidth = this.MinimumSize.Width;
            }
            if (this.MaximumSize.Width < iWidth)
            {
                iWidth = this.MaximumSize.Width;
            }
            if (iHeight < this.MinimumSize.Height)
            {
                iHeight = this.MinimumSize.Height;
            }
            if (this.MaximumSize.Height < iHeight)
            {
                iHeight = this.MaximumSize.Height;
            }

            // Size, location and state are each set in their own try, so one failure is only
            // logged and the rest still apply.
            try
            {
                this.Size = new System.Drawing.Size(iWidth, iHeight);
            }
            catch (Exception e)
            {
                Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.Captureing,
                        $"W_HtmlCaptMain2.{nameof(_mInitialize)} Window size change error. -> {e.Message}");
            }

            // Reads this.Size, so it must follow the size assignment above.
            var hoCorrectedWindowLocation = Lorrabex.FormsTools.mGetCorrectedWindowLocation(this.Size, new System.Drawing.Point(iLeft, iTop));

            try
            {
                this.Location = hoCorrectedWindowLocation;
            }
            catch (Exception e)
            {
                Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.Captureing,
                        $"W_HtmlCaptMain2::{nameof(_mInitialize)} Window position change error. -> {e.Message}");
            }

            try
            {
                // Applied last, after the normal bounds are in place.
                this.WindowState = WindowState;
            }
            catch (Exception e)
            {
                Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.Captureing,
                        $"W_HtmlCaptMain2::{nameof(_mInitialize)} FWindowState change error. -> {e.Message}");
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        private void _mFinalize()
        {
            // Capture controls are disposed first. They hold connection pools from ServerControl
            // and the shared LogMan, and both of those are disposed after them.
            Lorrabex.ArrayDispose.mDispose(CControl);
            CControl = null;

            ServerControl.Dispose();
            ServerControl = null;
            mrImageSaveLock = null;

            LogMan.Dispose();

            if (timerLoop != null)
            {
                timerLoop.Dispose();
            }
            if (timerSettingSaveTimer != null)
            {
                timerSettingSaveTimer.Dispose();
            }
        }

        /// <summary>
        /// WebBrowserEmuVersionをブラウザバージョン(Comp)に変換
        /// </summary>
        private static BrowserVersion _mConvertCompBVersionFromRegBVersion(WebBrowserEmuVersionSet.IEVersion ievVersion)
        {
            // Any unmapped value is logged and falls back to Ie7_Comp, whereas the reverse
            // conversion returns Unknown.
            switch (ievVersion)
            {
                case WebBrowserEmuVersionSet.IEVersion.Ie_7:
                    return BrowserVersion.Ie7_Comp;
                case WebBrowserEmuVersionSet.IEVersion.Ie_8:
                    return BrowserVersion.Ie8_Comp;
                case WebBrowserEmuVersionSet.IEVersion.Ie_9:
                    return BrowserVersion.Ie9_Comp;
                case WebBrowserEmuVersionSet.IEVersion.Ie_10:
                    return BrowserVersion.Ie10_Comp;
                case WebBrowserEmuVersionSet.IEVersion.Ie_11:
                    return BrowserVersion.Ie11_Comp;
                default:
                    Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.Capture,
                            $"{nameof(W_HtmlCaptMain2)}.{nameof(_mConvertCompBVersionFromRegBVersion)} ievVersion is error. -> {ievVersion}");
                    return BrowserVersion.Ie7_Comp;
            }
        }

        /// <summary>
        /// ブラウザバージョン(Comp)をWebBrowserEmuVersionに変換
        /// </summary>
        private static WebBrowserEmuVersionSet.IEVersion _mConvertRegBVersionFromCompBVersion(BrowserVersion bvCompVersion)
        {
            // Unmapped values are logged and give IEVersion.Unknown rather than a real version.
            switch(bvCompVersion)
            {
                case BrowserVersion.Ie7_Comp:
                    return WebBrowserEmuVersionSet.IEVersion.Ie_7;
                case BrowserVersion.Ie8_Comp:
                    return WebBrowserEmuVersionSet.IEVersion.Ie_8;
                case BrowserVersion.Ie9_Comp:
                    return WebBrowserEmuVersionSet.IEVersion.Ie_9;
                case BrowserVersion.Ie10_Comp:
                    return WebBrowserEmuVersionSet.IEVersion.Ie_10;
                case BrowserVersion.Ie11_Comp:
                    return WebBrowserEmuVersionSet.IEVersion.Ie_11;
                default:
                    Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.Capture,
                            $"{nameof(W_HtmlCaptMain2)}.{nameof(_mConvertRegBVersionFromCompBVersion)} bvCompVersion is error. -> {bvCompVersion}");
                    return WebBrowserEmuVersionSet.IEVersion.Unknown;
            }
        }

        /// <summary>
        /// 新しいサーバーのセットアップ
        /// </summary>
        private int _mSetupNewServer()
        {
            //サーバーのパラメーターを取得
            MediaServerSettingParam hoServerParam = SettingMan.mGetCommonSettingsHdr().mGetServerSettingParam();
            MediaServerMode hsmMode = MediaServerMode.NetworkMode;
            string strHostName = "";
            int iPortNum = -1;
            hoServerParam.mGetServerParams(ref hsmMode, ref strHostName, ref iPortNum);

            int iNumAuth = 0;
            string[] strUserIds = null;
            string[] strPasswords = null;
            hoServerParam.mGetAuthParams(ref iNumAuth, ref strUserIds, ref strPasswords);
            // strUserIds and strPasswords must each hold at least iNumAuth entries, paired by
            // index. iNumAuth 0 yields an empty array.
            ExtServerLib.ExtAuthParameter[] hoExtAuthParameters = new ExtServerLib.ExtAuthParameter[iNumAuth];
            for (int i = 0; i < hoExtAuthParameters.Length; i++)
            {
                hoExtAuthParameters[i] = new ExtServerLib.ExtAuthParameter(strUserIds[i], strSERVER_REALM, strPasswords[i]);
            }

            // Local access is allowed only in LocalMode.
            bool bLocalModeAllow = false;
            if (hsmMode == MediaServerMode.LocalMode)
            {
                bLocalModeAllow = true;
            }

            // Called at Load and again after the settings dialog returns OK. Always returns 0.
            ServerControl.mSetParam(hsmMode, strHostName, iPortNum, hoExtAuthParameters, bLocalModeAllow);
            return 0;
        }

        /// <summary>
        /// 取扱説明書を開く
        /// </summary>
        private int _mShowManual()
        {
            string strFilePath = "";
            Lorrabex.Tools.FilePath.mGetExecutePath(ref strFilePath);

            strFilePath += strMANUAL_FILE_NAME;
            try
            {
                // Returns 2 if the file cannot be opened, after showing a message and logging;
                // otherwise returns 0.
                System.Diagnostics.Process.Start(strFilePath, "");
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("取扱説明書を開けませんでした。", "取扱説明書を開く");
                Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.General,
                        $"{nameof(W_HtmlCaptMain2)}.{nameof(_mShowManual)} manual open failed");
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// 各情報を画面に書き出し
        /// </summary>
        private int _mSetToControl()
        {
            for (int i = 0; i < CControl.Length; i++)
            {
                CControl[i].mSetToControl();
            }
            return 0;
        }

        /// <summary>
        /// 画面の状態を設定
        /// </summary>
        private int _mSetControlCondition()
        {
            for (int i = 0; i < CControl.Length; i++)
            {
                CControl[i].mSetControlCondition();
            }
            return 0;
        }
        #endregion

        #region イベントハンドラー
        /// <summary>
        /// async void: the awaits below yield to the message loop, so the form can start closing
        /// mid-preparation. bAsyncOperation_InOperation_FormLoaded marks that span for
        /// _mAsyncOperationEndCheck.
        /// </summary>
        private async void W_HtmlCaptMain2_Load(object sender, EventArgs e)
        {
            this.Text = VersionInfo.strProductName;

            _mSetupNewServer();

            //非同期処理に入る一つ目のポイント
            bAsyncOperation_InOperation_FormLoaded = true;
            // 子コントロールを無効化する (Mono では表示前のフォーム自体を無効化すると入力を受け付けなくなるため)
            foreach (Control ctl in this.Controls) { ctl.Enabled = false; }
            // Prepared one after another, never concurrently.
            for (int i = 0; i < CControl.Length; i++)
            {
                await CControl[i].mPrepareAsync();
            }
            // Reached only if every mPrepareAsync completes. If one throws, controls stay disabled
            // and the flag stays set, so closing waits out the full limit.
            foreach (Control ctl in this.Controls) { ctl.Enabled = true; }
            bAsyncOperation_InOperation_FormLoaded = false;

            //非同期処理を抜ける一つ目のポイント

            //キャプチャー自動開始
            if (SettingMan.mGetCommonSettingsHdr().mGetIsSucceededCaptureState())
            {
                // Auto start happens only when the stored capture state reports success.
                for (int i = 0; i < CControl.Length; i++)
                {
                    CControl[i].mAutoStart();
                }
                // Selects every tab once, then returns to the first.
                for (int i = 0; i < CControl.Length; i++)
                {
                    tabPageArea.SelectedIndex = i;
                }
                tabPageArea.SelectedIndex = 0;
            }


            // Timers start only now, so neither tick handler runs during preparation.
            timerLoop.Enabled = true;
            timerSettingSaveTimer.Enabled = true;
            _mSetToControl();
            _mSetControlCondition();
        }

        /// <summary>
        /// 非同期操作が完了するまで待つ
        /// </summary>
        private bool _mAsyncOperationEndCheck()
        {
            // Two phases: first wait for Load's preparation to finish, then poll until no capture
            // control reports an operation in progress. Returns false on timeout in either phase.
            Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.Captureing,
                    $"W_HtmlCaptMain2._mAsyncOperationEndCheck Waiting for Async oeration completed.");

            float fMaxWaitingTime = fMAX_ASYNCOPERATIONEND_WAIT;
            var hoStopWatch = new Lorrabex.StopWatch();
            hoStopWatch.mStart();
            while (this.bAsyncOperation_InOperation_FormLoaded)
            {
                System.Threading.Thread.Sleep(50);
                // DoEvents lets queued UI-thread work run, including Load's await continuations.
                // Sleeping alone would keep the flag set until the timeout.
                System.Windows.Forms.Application.DoEvents();

                //タイムアウトチェック
                if(hoStopWatch.mGetTime() > fMaxWaitingTime)
                {
                    return false;
                }
            }
            if (CControl != null)
            {
                // mStart is called again before the second phase's own timeout check.
                hoStopWatch.mStart();
                do
                {
                    bool bRequiredAsyncCheck = false;
                    for(int i = 0; i < CControl.Length; i++)
                    {
                        // A nonzero result from any one control keeps the loop waiting.
                        if(CControl[i].mCheckAsyncOperationInProgress() != 0)
                        {
                            bRequiredAsyncCheck = true;
                            break;
                        }
                    }
                    if(!bRequiredAsyncCheck)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(50);
                    System.Windows.Forms.Application.DoEvents();

                    //タイムアウトチェック
                    if(hoStopWatch.mGetTime() > fMaxWaitingTime)
                    {
                        return false;
                    }
                }
                while(true);
            }

            return true;
        }

        /// <summary>
        /// Asks every control to end its async work, then waits. On timeout, Environment.Exit ends
        /// the process at once and the final settings save is skipped.
        /// </summary>
        private void W_HtmlCaptMain2_FormClosing(object sender, FormClosingEventArgs e)
        {
            //非同期操作を停止させる
            if (CControl != null)
            {
                for (int i = 0; i < CControl.Length; i++)
                {
                    CControl[i].mRequireAsyncOperationEnd();
                }
            }

            //非同期操作完了まで待機
            if(!_mAsyncOperationEndCheck())
            {
                // pinvokeしてるやつ一個でも残ってたら閉じてもProcessEndしないので, 強制コード.
                System.Environment.Exit(0);
            }

            SettingMan.mCheckSettingUpdateAndSave();
        }

        private void W_HtmlCaptMain2_ResizeEnd(object sender, EventArgs e)
        {
            SettingMan.mGetWindowSizeLocHdr().
                    mUpdateWindowLocSize(this.WindowState, this.Location.X, this.Location.Y, this.Width, this.Height);
        }

        /// <summary>
        /// Move and ResizeEnd both record the current state and bounds, so the position is stored
        /// even without a drag-resize.
        /// </summary>
        private void W_HtmlCaptMain2_Move(object sender, EventArgs e)
        {
            SettingMan.mGetWindowSizeLocHdr().
                    mUpdateWindowLocSize(this.WindowState, this.Location.X, this.Location.Y, this.Width, this.Height);
        }

        private void W_HtmlCaptMain2_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            // Offsets reproduce the designer layout at the 950x774 minimum size: 950-40 gives a
            // width of 910, 774-171 gives a tab height of 603, and 774-138 puts the log top at
            // 636.
            tabPageArea.Size = new System.Drawing.Size(this.Width - 40, this.Height - 171);

            rtbLog.Width = this.Width - 40;
            rtbLog.Location = new System.Drawing.Point(rtbLog.Location.X, this.Height - 138);
        }

        /// <summary>
        /// メインループ
        /// </summary>
        private void timerLoop_Tick(object sender, EventArgs e)
        {
            // Disabled while working, so a slow tick or a DoEvents during it cannot re-enter. The
            // next interval counts from the end of this tick.
            timerLoop.Enabled = false;

            LogMan.mControlLoop();
            ServerControl.mControlParam();

            timerLoop.Enabled = true;
        }

        private void timerSettingSaveTimer_Tick(object sender, EventArgs e)
        {
            // Same pattern as timerLoop: checks for changed settings about once per second.
            timerSettingSaveTimer.Enabled = false;

            SettingMan.mCheckSettingUpdateAndSave();

            timerSettingSaveTimer.Enabled = true;
        }

        private void MiExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MiSettings_Click(object sender, EventArgs e)
        {
            CommonSettingParam hoParam = SettingMan.mGetCommonSettingsHdr();
            W_Settings hoSetForm = new W_Settings();
            hoSetForm.mSetSettingParam(hoParam, strSERVER_REALM);

            System.Windows.Forms.DialogResult eDialogResult = hoSetForm.ShowDialog();

            //ユーザーデータのパスチェックを削除, "設定"から開いた場合に復帰
            if (!hoParam.mGetIsRemoveUserDataFolder())
            {
                // Updated on both OK and Cancel, but only while the flag is unset, so this dialog
                // never clears it.
                hoParam.mSetRemoveUserDataFolder(hoSetForm.mGetIsRemoveUserDataStartupSelected());
            }

            if (eDialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // New values go into the shared settings first, because _mSetupNewServer reads
                // them from SettingMan.
                hoSetForm.mGetNewSettingParam(hoParam);
                _mSetupNewServer();
                for (int i = 0; i < CControl.Length; i++)
                {
                    CControl[i].mSetNewCapture();
                }
                _mSetToControl();
                _mSetControlCondition();
            }
            hoSetForm.Dispose();
        }

        private void MiHelp_Click(object sender, EventArgs e)
        {
            _mShowManual();
        }

        private void MiVersionInfo_Click(object sender, EventArgs e)
        {
            // 48x48 copy to match the version dialog's icon box. Disposed after the dialog closes.
            System.Drawing.Icon hoFormIcon = new System.Drawing.Icon(this.Icon, 48, 48);

            W_Version hoVersionForm = new W_Version();
            hoVersionForm.mPrepare(VersionInfo.strProductName, VersionInfo.strProductVersion,
                    VersionInfo.strCopyRight, hoFormIcon);
            hoVersionForm.ShowDialog();
            hoVersionForm.Dispose();

            hoFormIcon.Dispose();
        }
        #endregion

        #region Windowsフォーム デザイナーで生成されたコード
        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // Runs on every Dispose call regardless of disposing, and before the container
            // releases the timers.
            _mFinalize();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(W_HtmlCaptMain2));
            this.msMenu = new System.Windows.Forms.MenuStrip();
            this.stmiFile = new System.Windows.Forms.ToolStripMenuItem();
            this.miExit = new System.Windows.Forms.ToolStripMenuItem();
            this.stmiSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.miSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.stmiHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miVersionInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.rtbLog = new System.Windows.Forms.RichTextBox();
            this.tabPageArea = new System.Windows.Forms.TabControl();
            this.tabCapt1 = new System.Windows.Forms.TabPage();
            this.tabCapt2 = new System.Windows.Forms.TabPage();
            this.tabCapt3 = new System.Windows.Forms.TabPage();
            this.tabCapt4 = new System.Windows.Forms.TabPage();
            this.tabCapt5 = new System.Windows.Forms.TabPage();
            this.msMenu.SuspendLayout();
            this.tabPageArea.SuspendLayout();
            this.SuspendLayout();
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
            this.msMenu.Size = new System.Drawing.Size(934, 24);
            this.msMenu.TabIndex = 2;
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
            this.miSettings.Size = new System.Drawing.Size(180, 22);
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
            this.miHelp.Size = new System.Drawing.Size(180, 22);
            this.miHelp.Text = "取扱説明書を開く(&H)";
            this.miHelp.Click += new System.EventHandler(this.MiHelp_Click);
            // 
            // miVersionInfo
            // 
            this.miVersionInfo.Name = "miVersionInfo";
            this.miVersionInfo.Size = new System.Drawing.Size(180, 22);
            this.miVersionInfo.Text = "バージョン情報(&A)";
            this.miVersionInfo.Click += new System.EventHandler(this.MiVersionInfo_Click);
            // 
            // rtbLog
            // 
            this.rtbLog.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtbLog.Location = new System.Drawing.Point(12, 636);
            this.rtbLog.Name = "rtbLog";
            this.rtbLog.ReadOnly = true;
            this.rtbLog.Size = new System.Drawing.Size(910, 87);
            this.rtbLog.TabIndex = 8;
            this.rtbLog.Text = "";
            // 
            // tabPageArea
            // 
            this.tabPageArea.Controls.Add(this.tabCapt1);
            this.tabPageArea.Controls.Add(this.tabCapt2);
            this.tabPageArea.Controls.Add(this.tabCapt3);
            this.tabPageArea.Controls.Add(this.tabCapt4);
            this.tabPageArea.Controls.Add(this.tabCapt5);
            this.tabPageArea.Location = new System.Drawing.Point(12, 27);
            this.tabPageArea.Name = "tabPageArea";
            this.tabPageArea.SelectedIndex = 0;
            this.tabPageArea.Size = new System.Drawing.Size(910, 603);
            this.tabPageArea.TabIndex = 9;
            // 
            // tabCapt1
            // 
            this.tabCapt1.Location = new System.Drawing.Point(4, 22);
            this.tabCapt1.Name = "tabCapt1";
            this.tabCapt1.Padding = new System.Windows.Forms.Padding(3);
            this.tabCapt1.Size = new System.Drawing.Size(902, 577);
            this.tabCapt1.TabIndex = 0;
            this.tabCapt1.Text = "キャプチャー1";
            this.tabCapt1.UseVisualStyleBackColor = true;
            // 
            // tabCapt2
            // 
            this.tabCapt2.Location = new System.Drawing.Point(4, 22);
            this.tabCapt2.Name = "tabCapt2";
            this.tabCapt2.Padding = new System.Windows.Forms.Padding(3);
            this.tabCapt2.Size = new System.Drawing.Size(902, 577);
            this.tabCapt2.TabIndex = 1;
            this.tabCapt2.Text = "キャプチャー2";
            this.tabCapt2.UseVisualStyleBackColor = true;
            // 
            // tabCapt3
            // 
            this.tabCapt3.Location = new System.Drawing.Point(4, 22);
            this.tabCapt3.Name = "tabCapt3";
            this.tabCapt3.Padding = new System.Windows.Forms.Padding(3);
            this.tabCapt3.Size = new System.Drawing.Size(902, 577);
            this.tabCapt3.TabIndex = 2;
            this.tabCapt3.Text = "キャプチャー3";
            this.tabCapt3.UseVisualStyleBackColor = true;
            // 
            // tabCapt4
            // 
            this.tabCapt4.Location = new System.Drawing.Point(4, 22);
            this.tabCapt4.Name = "tabCapt4";
            this.tabCapt4.Padding = new System.Windows.Forms.Padding(3);
            this.tabCapt4.Size = new System.Drawing.Size(902, 577);
            this.tabCapt4.TabIndex = 3;
            this.tabCapt4.Text = "キャプチャー4";
            this.tabCapt4.UseVisualStyleBackColor = true;
            // 
            // tabCapt5
            // 
            this.tabCapt5.Location = new System.Drawing.Point(4, 22);
            this.tabCapt5.Name = "tabCapt5";
            this.tabCapt5.Padding = new System.Windows.Forms.Padding(3);
            this.tabCapt5.Size = new System.Drawing.Size(902, 577);
            this.tabCapt5.TabIndex = 4;
            this.tabCapt5.Text = "キャプチャー5";
            this.tabCapt5.UseVisualStyleBackColor = true;
            // 
            // W_HtmlCaptMain2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(934, 735);
            this.Controls.Add(this.tabPageArea);
            this.Controls.Add(this.rtbLog);
            this.Controls.Add(this.msMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(10000, 10000);
            this.MinimumSize = new System.Drawing.Size(950, 774);
            this.Name = "W_HtmlCaptMain2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "_";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.W_HtmlCaptMain2_FormClosing);
            this.Load += new System.EventHandler(this.W_HtmlCaptMain2_Load);
            this.ResizeEnd += new System.EventHandler(this.W_HtmlCaptMain2_ResizeEnd);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.W_HtmlCaptMain2_Layout);
            this.Move += new System.EventHandler(this.W_HtmlCaptMain2_Move);
            this.msMenu.ResumeLayout(false);
            this.msMenu.PerformLayout();
            this.tabPageArea.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

        private System.Windows.Forms.MenuStrip msMenu;
        private System.Windows.Forms.ToolStripMenuItem stmiFile;
        private System.Windows.Forms.ToolStripMenuItem miExit;
        private System.Windows.Forms.ToolStripMenuItem stmiSettings;
        private System.Windows.Forms.ToolStripMenuItem miSettings;
        private System.Windows.Forms.ToolStripMenuItem stmiHelp;
        private System.Windows.Forms.ToolStripMenuItem miHelp;
        private System.Windows.Forms.ToolStripMenuItem miVersionInfo;
        private System.Windows.Forms.RichTextBox rtbLog;
        private System.Windows.Forms.TabControl tabPageArea;
        private System.Windows.Forms.TabPage tabCapt1;
        private System.Windows.Forms.TabPage tabCapt2;
        private System.Windows.Forms.TabPage tabCapt3;
        private System.Windows.Forms.TabPage tabCapt4;
        private System.Windows.Forms.TabPage tabCapt5;
    }
}
