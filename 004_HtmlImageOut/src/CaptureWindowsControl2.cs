/*
 * Hosts a WebView2 browser and its settings controls inside a parent control, and drives a
 * WebImageSaveManager that captures the loaded page as images, either to a file path or through a
 * connection pool. Each user action first writes to SettingParam. It then creates, reconfigures or
 * switches the manager between stopped, preview and started, and finally reloads the controls from
 * the settings. A 200 ms WinForms timer repeatedly awaits the manager's control loop and repaints
 * the preview, and it stays off during each await so runs never overlap. Shutdown flags let the
 * owner stop that loop and ask whether an await is still pending.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

using ExtServerLib;
using ExtMediaServerLib;
using Lorrabex;
using Lorrabex.Tools;
using Lorrabex.WebCapt;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace HtmlImageOut
{
	/// <summary>
	/// Builds its controls into a caller-supplied parent rather than being a control itself, and
	/// reports log lines through ILogingTool with its capture name added.
	/// </summary>
	internal class CaptureWindowsControl2 : IDisposable, ILogingTool
	{
		public void Dispose()
		{
			this.Dispose(true);
		}
		/// <summary>
		/// Releases the timer and the current capture manager; the child controls were added to
		/// ParentControl and are not disposed here.
		/// </summary>
		protected void Dispose(bool bDisposing)
		{
			if(bDisposing)
			{
				if(this.timerLoop != null)
					{ this.timerLoop.Dispose(); }

				if(this.SMan != null)
					{ this.SMan.Dispose(); }
			}
		}


		private enum CaptureOpState : int
		{
			Stopped = 0,
			Started,
			Preview
		}

		/// <summary>
		/// Maximum page-load wait handed to the capture parameters, in milliseconds.
		/// </summary>
		private const int iLOAD_WAIT_MAX_TIME = 60000;
		/// <summary>
		/// Doubles as the seconds-to-milliseconds factor for every interval read from settings, so
		/// a setting of 5 becomes 5000.
		/// </summary>
		private const int iIMAGE_CAPTURE_INTERVAL = 1000;

		private Control ParentControl = null;
		private Form ParentForm = null;
		private IContainer Components = null;
		private System.Windows.Forms.Timer timerLoop;
		private string strWebView2UserDataFolder = null;


		private WebView2 View = null;

		private FileDataSendConnectionPool extConnectionPool = null;

		private WebImageSaveManager SMan = null;
		/// <summary>
		/// Survives manager re-creation, so rebuilding the manager (new URL, new save path) resumes
		/// in the same mode.
		/// </summary>
		private CaptureOpState coState = CaptureOpState.Stopped;
		/// <summary>
		/// Guards against Enter auto-repeat in the URL box, so holding the key fires one navigation
		/// only.
		/// </summary>
		private bool bUrlTextBoxLastKeyEnter = false;

		private SettingParam SParam;
		private CommonSettingParam CSParam;
		private ILogingTool Log = null;
		private MemoryResourceManager mrImageSaveLockHdr = null;
		private string strCaptureName;

		/// <summary>
		/// Set once by mRequireAsyncOperationEnd; the timer handler then stops re-arming itself.
		/// </summary>
		private bool bAsyncOperation_EndRequired = false;
		/// <summary>
		/// True only while a timer tick is awaiting the capture loop; read by
		/// mCheckAsyncOperationInProgress.
		/// </summary>
		private bool bAsyncOperation_InOperation_LoopTimer = false;
		private bool bAsyncOperation_InOperation_PrepareAsync = false;

		private Panel pnViewWrapper;
		private Panel pnUpper;
		private Button btSetSavingFilePath;
		private Label lbSavingFilePath;
		private Label lbSetSavingFilePath;
		private Button btUrlGo;
		private Button btUrlClose;
		private TextBox tbUrl;
		private Label lbSetUrl;
		private Panel pnLeft;
		private Button btSetOptions;
		private Button btPageSetAgain;
		private Label lbPercent_Zoom;
		private NumericUpDown nudZoom;
		private Label lbSetZoom;
		private GroupBox gbSize;
		private CheckBox cbAutoPageSize;
		private Label lbPixel_h;
		private NumericUpDown nudPageHeight;
		private Label lbSetPageHeight;
		private Label lbPixel_w;
		private NumericUpDown nudPageWidth;
		private Label lbSetPageWidth;
		private Label lbCaptureStatus;
		private Button btStop;
		private Button btStart;
		private Button btPreview;
		private PictureBox pbxPreview;
		private Button btSetUrlFromCurrentUrl;
		private Label lbCurrentUrl;
		private GroupBox gbOptions;
		private Label lbOptionSettings;

		public CaptureWindowsControl2(Control InParentControl
			, Form InParentForm
			, IContainer InComponents
			, string strInWebView2UserDataFolder
			, SettingParam InSettingParamHdr
			, CommonSettingParam InCommonSettingParamHdr
			, FileDataSendConnectionPool InConnectionPool
			, ILogingTool InLog
			, MemoryResourceManager mrInImageSaveLock
			, string strInCaptureName)
		{
			// ParentForm must be assigned before _mInitializeComponent, because the scaling
			// helpers it calls read ParentForm.AutoScaleDimensions.
			this.ParentControl = InParentControl;
			this.ParentForm = InParentForm;
			this.Components = InComponents;
			this._mInitializeComponent();
			// Needs View and pbxPreview, so it can only run after _mInitializeComponent has
			// created them.
			this._mSetPreviewOrOperation(false);
			this.strWebView2UserDataFolder = strInWebView2UserDataFolder;
			this.SParam = InSettingParamHdr;
			this.CSParam = InCommonSettingParamHdr;
			this.extConnectionPool = InConnectionPool;
			this.Log = InLog;
			this.mrImageSaveLockHdr = mrInImageSaveLock;

			this.coState = CaptureOpState.Stopped;
			this.bUrlTextBoxLastKeyEnter = false;

			this.strCaptureName = strInCaptureName;

			this.bAsyncOperation_EndRequired = false;
			this.bAsyncOperation_InOperation_LoopTimer = false;
			this.bAsyncOperation_InOperation_PrepareAsync = false;
		}

		/// <summary>
		/// Converts design coordinates laid out for a 6x12 font unit to the parent form's
		/// AutoScaleDimensions. If the form reports 12x24, both rates are 2.0 and (248, 90) becomes
		/// (496, 180); the added 0.5 makes the int cast round to nearest for non-negative values.
		/// </summary>
		private Point _mScaledPoint(int iX, int iY)
		{
			SizeF szfBase = new SizeF(6, 12);
			float fScaleRateX = ParentForm.AutoScaleDimensions.Width / szfBase.Width;
			float fScaleRateY = ParentForm.AutoScaleDimensions.Height / szfBase.Height;

			return new Point(
				(int)(iX * fScaleRateX + 0.5f),
				(int)(iY * fScaleRateY + 0.5f)
			);
		}
		/// <summary>
		/// Same scaling as _mScaledPoint, applied to a width and height; a design size of (887, 73)
		/// at rates 1.5 and 1.5 gives (1331, 110).
		/// </summary>
		private Size _mScaledSize(int iWidth, int iHeight)
		{
			SizeF szfBase = new SizeF(6, 12);
			float fScaleRateX = ParentForm.AutoScaleDimensions.Width / szfBase.Width;
			float fScaleRateY = ParentForm.AutoScaleDimensions.Height / szfBase.Height;

			return new Size(
				(int)(iWidth * fScaleRateX + 0.5f),
				(int)(iHeight * fScaleRateY + 0.5f)
			);
		}

		/// <summary>
		/// Creates the timer and all child controls, positions them through the scaling helpers and
		/// attaches them to ParentControl under suspended layout. Each NumericUpDown gets its Value
		/// before its ValueChanged handler is attached, so the initial 100, 600 and 800 do not fire
		/// settings writes. pbxPreview and pnViewWrapper share the same scaled location, and
		/// pbxPreview is added to the parent earlier, which puts it in front in the WinForms
		/// z-order and lets it cover the web view while visible.
		/// </summary>
		private int _mInitializeComponent()
		{
			this.timerLoop = new System.Windows.Forms.Timer(this.Components);
			this.timerLoop.Tick += new EventHandler(this.timerLoop_Tick);
			this.timerLoop.Interval = 200;
			this.timerLoop.Enabled = false;

			this.View = new WebView2();
			this.pnViewWrapper = new Panel();
			this.pnUpper = new Panel();
			this.btSetSavingFilePath = new Button();
			this.lbSavingFilePath = new Label();
			this.lbSetSavingFilePath = new Label();
			this.btUrlGo = new Button();
			this.btUrlClose = new Button();
			this.tbUrl = new TextBox();
			this.lbSetUrl = new Label();
			this.pnLeft = new Panel();
			this.gbOptions = new GroupBox();
			this.lbOptionSettings = new Label();
			this.btSetOptions = new Button();
			this.gbSize = new GroupBox();
			this.cbAutoPageSize = new CheckBox();
			this.lbPercent_Zoom = new Label();
			this.btPageSetAgain = new Button();
			this.nudZoom = new NumericUpDown();
			this.lbSetZoom = new Label();
			this.lbPixel_h = new Label();
			this.nudPageHeight = new NumericUpDown();
			this.lbSetPageHeight = new Label();
			this.lbPixel_w = new Label();
			this.nudPageWidth = new NumericUpDown();
			this.lbSetPageWidth = new Label();
			this.lbCaptureStatus = new Label();
			this.btStop = new Button();
			this.btStart = new Button();
			this.btPreview = new Button();
			this.pbxPreview = new PictureBox();
			this.btSetUrlFromCurrentUrl = new Button();
			this.lbCurrentUrl = new Label();

			this.pnViewWrapper.SuspendLayout();
			this.pnUpper.SuspendLayout();
			this.pnLeft.SuspendLayout();
			this.gbOptions.SuspendLayout();
			this.gbSize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudZoom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPageHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPageWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbxPreview)).BeginInit();
			this.ParentControl.SuspendLayout();

			// 
			// pnViewWrapper
			// 
			this.pnViewWrapper.Controls.Add(this.View);
			this.pnViewWrapper.Location = this._mScaledPoint(248, 90);
			this.pnViewWrapper.Name = "pnViewWrapper";
			this.pnViewWrapper.Size = this._mScaledSize(887, 73);
			this.pnViewWrapper.TabIndex = 999;
			this.pnViewWrapper.TabStop = false;

			// 
			// webView2_1
			// 
			this.View.Location = this._mScaledPoint(0, 0);
			this.View.MinimumSize = this._mScaledSize(20, 20);
			this.View.Name = "webView2_1";
			this.View.Size = this._mScaledSize(50, 50);
			this.View.TabIndex = 10;
			this.View.Visible = false;

			//
			// pnUpper
			//
			this.pnUpper.Controls.Add(this.btSetSavingFilePath);
			this.pnUpper.Controls.Add(this.lbSavingFilePath);
			this.pnUpper.Controls.Add(this.lbSetSavingFilePath);
			this.pnUpper.Controls.Add(this.btUrlGo);
			this.pnUpper.Controls.Add(this.btUrlClose);
			this.pnUpper.Controls.Add(this.tbUrl);
			this.pnUpper.Controls.Add(this.lbSetUrl);
			this.pnUpper.Location = this._mScaledPoint(8, 10);
			this.pnUpper.Name = "pnUpper";
			this.pnUpper.Size = this._mScaledSize(887, 73);
			this.pnUpper.TabIndex = 0;

			// 
			// btSetSavingFilePath
			// 
			this.btSetSavingFilePath.Location = this._mScaledPoint(782, 39);
			this.btSetSavingFilePath.Name = "btSetSavingFilePath";
			this.btSetSavingFilePath.Size = this._mScaledSize(101, 23);
			this.btSetSavingFilePath.TabIndex = 5;
			this.btSetSavingFilePath.Text = "選択(&I)";
			this.btSetSavingFilePath.UseVisualStyleBackColor = true;
			this.btSetSavingFilePath.Click += new System.EventHandler(this.BtSetSavingFilePath_Click);
			// 
			// lbSavingFilePath
			// 
			this.lbSavingFilePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbSavingFilePath.Location = this._mScaledPoint(190, 40);
			this.lbSavingFilePath.Name = "lbSavingFilePath";
			this.lbSavingFilePath.Size = this._mScaledSize(584, 20);
			this.lbSavingFilePath.TabIndex = 4;
			this.lbSavingFilePath.Text = "";
			this.lbSavingFilePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbSetSavingFilePath
			// 
			this.lbSetSavingFilePath.AutoSize = true;
			this.lbSetSavingFilePath.Location = this._mScaledPoint(17, 44);
			this.lbSetSavingFilePath.Name = "lbSetSavingFilePath";
			this.lbSetSavingFilePath.Size = this._mScaledSize(129, 12);
			this.lbSetSavingFilePath.TabIndex = 3;
			this.lbSetSavingFilePath.Text = "キャプチャー画像の保存先";
			// 
			// btUrlGo
			// 
			this.btUrlGo.Location = this._mScaledPoint(673, 7);
			this.btUrlGo.Name = "btUrlGo";
			this.btUrlGo.Size = this._mScaledSize(101, 23);
			this.btUrlGo.TabIndex = 2;
			this.btUrlGo.Text = "取得(&G)";
			this.btUrlGo.UseVisualStyleBackColor = true;
			this.btUrlGo.Click += new System.EventHandler(this.BtUrlGo_Click);
			// 
			// btUrlClose
			// 
			this.btUrlClose.Location = this._mScaledPoint(782, 7);
			this.btUrlClose.Name = "btUrlClose";
			this.btUrlClose.Size = this._mScaledSize(101, 23);
			this.btUrlClose.TabIndex = 2;
			this.btUrlClose.Text = "閉じる(&N)";
			this.btUrlClose.UseVisualStyleBackColor = true;
			this.btUrlClose.Click += new System.EventHandler(this.BtUrlClose_Click);
			// 
			// tbUrl
			// 
			this.tbUrl.Location = this._mScaledPoint(99, 9);
			this.tbUrl.Name = "tbUrl";
			this.tbUrl.Size = this._mScaledSize(566, 19);
			this.tbUrl.TabIndex = 1;
			this.tbUrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbUrl_KeyDown);
			// 
			// lbSetUrl
			// 
			this.lbSetUrl.AutoSize = true;
			this.lbSetUrl.Location = this._mScaledPoint(15, 12);
			this.lbSetUrl.Name = "lbSetUrl";
			this.lbSetUrl.Size = this._mScaledSize(27, 12);
			this.lbSetUrl.TabIndex = 0;
			this.lbSetUrl.Text = "ページURL";


			// 
			// pnLeft
			// 
			this.pnLeft.Controls.Add(this.gbOptions);
			this.pnLeft.Controls.Add(this.gbSize);
			this.pnLeft.Controls.Add(this.lbCaptureStatus);
			this.pnLeft.Controls.Add(this.btStop);
			this.pnLeft.Controls.Add(this.btStart);
			this.pnLeft.Controls.Add(this.btPreview);
			this.pnLeft.Location = this._mScaledPoint(8, 90);
			this.pnLeft.Name = "pnLeft";
			this.pnLeft.Size = this._mScaledSize(233, 426);
			this.pnLeft.TabIndex = 2;

			// 
			// gbOptions
			// 
			this.gbOptions.Controls.Add(this.lbOptionSettings);
			this.gbOptions.Controls.Add(this.btSetOptions);
			this.gbOptions.Location = this._mScaledPoint(3, 310);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = this._mScaledSize(226, 107);
			this.gbOptions.TabIndex = 10;
			this.gbOptions.TabStop = false;
			this.gbOptions.Text = "オプション";
			// 
			// lbOptionSettings
			// 
			this.lbOptionSettings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbOptionSettings.Location = this._mScaledPoint(16, 20);
			this.lbOptionSettings.Name = "lbOptionSettings";
			this.lbOptionSettings.Size = this._mScaledSize(196, 46);
			this.lbOptionSettings.TabIndex = 9;
			this.lbOptionSettings.Text = "設定値：";
			this.lbOptionSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btSetOptions
			// 
			this.btSetOptions.Location = this._mScaledPoint(16, 76);
			this.btSetOptions.Name = "btSetOptions";
			this.btSetOptions.Size = this._mScaledSize(196, 23);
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
			this.gbSize.Location = this._mScaledPoint(3, 139);
			this.gbSize.Name = "gbSize";
			this.gbSize.Size = this._mScaledSize(226, 165);
			this.gbSize.TabIndex = 4;
			this.gbSize.TabStop = false;
			this.gbSize.Text = "キャプチャーサイズ(&C)";

			// 
			// cbAutoPageSize
			// 
			this.cbAutoPageSize.AutoSize = true;
			this.cbAutoPageSize.Location = this._mScaledPoint(26, 79);
			this.cbAutoPageSize.Name = "cbAutoPageSize";
			this.cbAutoPageSize.Size = this._mScaledSize(93, 16);
			this.cbAutoPageSize.TabIndex = 6;
			this.cbAutoPageSize.Text = "サイズ自動拡張(&A)";
			this.cbAutoPageSize.UseVisualStyleBackColor = true;
			this.cbAutoPageSize.CheckedChanged += new System.EventHandler(this.CbAutoPageSize_CheckedChanged);
			// 
			// lbPercent_Zoom
			// 
			this.lbPercent_Zoom.AutoSize = true;
			this.lbPercent_Zoom.Location = this._mScaledPoint(171, 107);
			this.lbPercent_Zoom.Name = "lbPercent_Zoom";
			this.lbPercent_Zoom.Size = this._mScaledSize(11, 12);
			this.lbPercent_Zoom.TabIndex = 9;
			this.lbPercent_Zoom.Text = "%";
			// 
			// btPageSetAgain
			// 
			this.btPageSetAgain.Location = this._mScaledPoint(16, 135);
			this.btPageSetAgain.Name = "btPageSetAgain";
			this.btPageSetAgain.Size = this._mScaledSize(196, 23);
			this.btPageSetAgain.TabIndex = 10;
			this.btPageSetAgain.Text = "今すぐ更新(&U)";
			this.btPageSetAgain.UseVisualStyleBackColor = true;
			this.btPageSetAgain.Click += new System.EventHandler(this.BtPageSetAgain_Click);
			// 
			// nudZoom
			// 
			this.nudZoom.Location = this._mScaledPoint(90, 105);
			this.nudZoom.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this.nudZoom.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.nudZoom.Name = "nudZoom";
			this.nudZoom.Size = this._mScaledSize(75, 19);
			this.nudZoom.TabIndex = 8;
			this.nudZoom.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.nudZoom.ValueChanged += new System.EventHandler(this.NudZoom_ValueChanged);
			// 
			// lbSetZoom
			// 
			this.lbSetZoom.AutoSize = true;
			this.lbSetZoom.Location = this._mScaledPoint(23, 107);
			this.lbSetZoom.Name = "lbSetZoom";
			this.lbSetZoom.Size = this._mScaledSize(50, 12);
			this.lbSetZoom.TabIndex = 7;
			this.lbSetZoom.Text = "ズーム(&Z)";
			// 
			// lbPixel_h
			// 
			this.lbPixel_h.AutoSize = true;
			this.lbPixel_h.Location = this._mScaledPoint(171, 52);
			this.lbPixel_h.Name = "lbPixel_h";
			this.lbPixel_h.Size = this._mScaledSize(42, 12);
			this.lbPixel_h.TabIndex = 5;
			this.lbPixel_h.Text = "ピクセル";
			// 
			// nudPageHeight
			// 
			this.nudPageHeight.Location = this._mScaledPoint(90, 50);
			this.nudPageHeight.Maximum = new decimal(new int[] {
            3200,
            0,
            0,
            0});
			this.nudPageHeight.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.nudPageHeight.Name = "nudPageHeight";
			this.nudPageHeight.Size = this._mScaledSize(75, 19);
			this.nudPageHeight.TabIndex = 4;
			this.nudPageHeight.Value = new decimal(new int[] {
            600,
            0,
            0,
            0});
			this.nudPageHeight.ValueChanged += new System.EventHandler(this.NudPageHeight_ValueChanged);
			// 
			// lbSetPageHeight
			// 
			this.lbSetPageHeight.AutoSize = true;
			this.lbSetPageHeight.Location = this._mScaledPoint(23, 52);
			this.lbSetPageHeight.Name = "lbSetPageHeight";
			this.lbSetPageHeight.Size = this._mScaledSize(41, 12);
			this.lbSetPageHeight.TabIndex = 3;
			this.lbSetPageHeight.Text = "高さ(&H)";
			// 
			// lbPixel_w
			// 
			this.lbPixel_w.AutoSize = true;
			this.lbPixel_w.Location = this._mScaledPoint(171, 27);
			this.lbPixel_w.Name = "lbPixel_w";
			this.lbPixel_w.Size = this._mScaledSize(42, 12);
			this.lbPixel_w.TabIndex = 2;
			this.lbPixel_w.Text = "ピクセル";
			// 
			// nudPageWidth
			// 
			this.nudPageWidth.Location = this._mScaledPoint(90, 25);
			this.nudPageWidth.Maximum = new decimal(new int[] {
            3200,
            0,
            0,
            0});
			this.nudPageWidth.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.nudPageWidth.Name = "nudPageWidth";
			this.nudPageWidth.Size = this._mScaledSize(75, 19);
			this.nudPageWidth.TabIndex = 1;
			this.nudPageWidth.Value = new decimal(new int[] {
            800,
            0,
            0,
            0});
			this.nudPageWidth.ValueChanged += new System.EventHandler(this.NudPageWidth_ValueChanged);
			// 
			// lbSetPageWidth
			// 
			this.lbSetPageWidth.AutoSize = true;
			this.lbSetPageWidth.Location = this._mScaledPoint(23, 27);
			this.lbSetPageWidth.Name = "lbSetPageWidth";
			this.lbSetPageWidth.Size = this._mScaledSize(34, 12);
			this.lbSetPageWidth.TabIndex = 0;
			this.lbSetPageWidth.Text = "幅(&W)";


			// 
			// lbCaptureStatus
			// 
			this.lbCaptureStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbCaptureStatus.Location = this._mScaledPoint(20, 106);
			this.lbCaptureStatus.Name = "lbCaptureStatus";
			this.lbCaptureStatus.Size = this._mScaledSize(196, 20);
			this.lbCaptureStatus.TabIndex = 3;
			this.lbCaptureStatus.Text = "キャプチャー状態：";
			this.lbCaptureStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btStop
			// 
			this.btStop.Location = this._mScaledPoint(20, 70);
			this.btStop.Name = "btStop";
			this.btStop.Size = this._mScaledSize(196, 23);
			this.btStop.TabIndex = 2;
			this.btStop.Text = "キャプチャー停止(&P)";
			this.btStop.UseVisualStyleBackColor = true;
			this.btStop.Click += new System.EventHandler(this.BtStop_Click);
			// 
			// btStart
			// 
			this.btStart.Location = this._mScaledPoint(20, 41);
			this.btStart.Name = "btStart";
			this.btStart.Size = this._mScaledSize(196, 23);
			this.btStart.TabIndex = 1;
			this.btStart.Text = "キャプチャー開始(&S)";
			this.btStart.UseVisualStyleBackColor = true;
			this.btStart.Click += new System.EventHandler(this.BtStart_Click);
			// 
			// btPreview
			// 
			this.btPreview.Location = this._mScaledPoint(20, 12);
			this.btPreview.Name = "btPreview";
			this.btPreview.Size = this._mScaledSize(196, 23);
			this.btPreview.TabIndex = 0;
			this.btPreview.Text = "プレビュー(&R)";
			this.btPreview.UseVisualStyleBackColor = true;
			this.btPreview.Click += new System.EventHandler(this.BtPreview_Click);


			// 
			// pbxPreview
			// 
			this.pbxPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbxPreview.Location = this._mScaledPoint(248, 90);
			this.pbxPreview.Name = "pbxPreview";
			this.pbxPreview.Size = this._mScaledSize(643, 417);
			this.pbxPreview.TabIndex = 3;
			this.pbxPreview.TabStop = false;
			this.pbxPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.PbxPreview_Paint);


			// 
			// btSetUrlFromCurrentUrl
			// 
			this.btSetUrlFromCurrentUrl.Location = this._mScaledPoint(8, 545);
			this.btSetUrlFromCurrentUrl.Name = "btSetUrlFromCurrentUrl";
			this.btSetUrlFromCurrentUrl.Size = this._mScaledSize(283, 23);
			this.btSetUrlFromCurrentUrl.TabIndex = 6;
			this.btSetUrlFromCurrentUrl.Text = "現在のページをキャプチャーURLに指定(&C)";
			this.btSetUrlFromCurrentUrl.UseVisualStyleBackColor = true;
			this.btSetUrlFromCurrentUrl.Click += new System.EventHandler(this.BtSetUrlFromCurrentUrl_Click);
			// 
			// lbCurrentUrl
			// 
			this.lbCurrentUrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbCurrentUrl.Location = this._mScaledPoint(8, 519);
			this.lbCurrentUrl.Name = "lbCurrentUrl";
			this.lbCurrentUrl.Size = this._mScaledSize(883, 20);
			this.lbCurrentUrl.TabIndex = 5;
			this.lbCurrentUrl.Text = "現在のURL: ";
			this.lbCurrentUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			this.ParentControl.Controls.Add(this.lbCurrentUrl);
			this.ParentControl.Controls.Add(this.btSetUrlFromCurrentUrl);
			this.ParentControl.Controls.Add(this.pbxPreview);
			this.ParentControl.Controls.Add(this.pnLeft);
			this.ParentControl.Controls.Add(this.pnUpper);
			this.ParentControl.Controls.Add(this.pnViewWrapper);

			this.ParentControl.Layout += new LayoutEventHandler(this.LayoutRequired);

			this.pnUpper.ResumeLayout(false);
			this.pnUpper.PerformLayout();
			this.pnLeft.ResumeLayout(false);
			this.gbOptions.ResumeLayout(false);
			this.gbSize.ResumeLayout(false);
			this.gbSize.PerformLayout();
			this.pnViewWrapper.ResumeLayout(false);
			this.pnViewWrapper.PerformLayout();

			((System.ComponentModel.ISupportInitialize)(this.nudZoom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPageHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPageWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbxPreview)).EndInit();
			this.ParentControl.ResumeLayout(false);
			this.ParentControl.PerformLayout();

			this.ParentForm.PerformLayout();

			return 0;
		}
		/// <summary>
		/// Called once per timer tick: mirrors the browser's current address into the label, lets
		/// the manager do its step, and repaints the preview only when the manager reports a new
		/// image.
		/// </summary>
		private async Task<int> _mLoopProcessAsync()
		{
			if(this.SMan != null)
			{
				System.Uri uriCurrent = this.View.Source;
				if(uriCurrent != null)
					{ this.lbCurrentUrl.Text = uriCurrent.ToString(); }
				else
					{ this.lbCurrentUrl.Text = ""; }
				// While this await is pending the UI thread keeps handling events, so a click can
				// dispose the manager and set SMan to null before control returns.
				await this.SMan.mControlLoopAsync();
				if(this.SMan == null)
					{ return 0; }
				if(this.SMan.mGetIsNewPreviewImagePrepared())
					{ this.pbxPreview.Refresh(); }
			}
			return 0;
		}
		/// <summary>
		/// Rebuilds the capture manager from the current settings and picks its mode. Forced start
		/// wins; otherwise a previous Started state restarts unless preview is forced, a previous
		/// Preview state or a forced preview previews, and anything else stops. For example,
		/// pressing Go while in Preview calls (false, false) and lands in Preview again.
		/// </summary>
		private int _mNewCapture(bool bForceStart, bool bForcePreview)
		{
			// Asking for both start and preview is rejected before the old manager is touched.
			if(bForceStart == true &&
				bForcePreview == true)
			{
				Debug.mWriteComment(Debug.enSpace.lGUIResult, "CaptureWindowsControl._mNewCapture args error.");
				return 1;
			}


			// The old manager is always discarded first, so a failure in _mCreateCaptParams below
			// leaves SMan null and the view in preview layout.
			if(this.SMan != null)
			{
				this.SMan.Dispose();
				this.SMan = null;
			}
			this._mSetPreviewOrOperation(false);


			SaveMode smSaveMode = SaveMode.ToFile;
			WebHtmlCaptureParams CaptParams = null;
			string strSavePath = "", strUrl = "";
			int iImageSaveInterval = 0;
			bool bWriteTimestamp = false;
			WebImageTrimmingParams tpTrimmingParams = new WebImageTrimmingParams();
			bool bCreateMD5HashFile = false;
			int iResult = this._mCreateCaptParams(ref smSaveMode
				, ref CaptParams
				, ref strSavePath
				, ref strUrl
				, ref iImageSaveInterval
				, ref bWriteTimestamp
				, ref tpTrimmingParams
				, ref bCreateMD5HashFile);
			if(iResult != 0)
				{ return 1; }


			this.SMan = new WebImageSaveManager();
			// Settings hold the save interval in seconds; it is multiplied up to milliseconds
			// here.
			this.SMan.mPrepare(smSaveMode
				, this.extConnectionPool
				, strSavePath
				, iImageSaveInterval * CaptureWindowsControl2.iIMAGE_CAPTURE_INTERVAL
				, bWriteTimestamp
				, tpTrimmingParams
				, bCreateMD5HashFile
				, this.View
				, strUrl
				, true
				, CaptParams
				, this
				, this._mOperationModeChanged
				, mrImageSaveLockHdr);

			// The parameter object is disposed as soon as mPrepare returns; this method keeps no
			// reference to it.
			CaptParams.Dispose();
			CaptParams = null;


			if(bForceStart == true ||
				(this.coState == CaptureOpState.Started && bForcePreview == false))
			{
				this._mStartCapture();
			}
			else if(this.coState == CaptureOpState.Preview ||
				bForcePreview == true)
			{
				this._mPreviewCapture();
			}
			else
			{
				this._mStopCapture();
			}

			return 0;
		}
		/// <summary>
		/// Unlike _mStopCapture, this sets Stopped even when no manager exists, and repaints the
		/// preview so the old image is cleared to grey.
		/// </summary>
		private int _mCloseCapture()
		{
			if(this.SMan != null)
			{
				this.SMan.Dispose();
				this.SMan = null;
			}
			this._mSetPreviewOrOperation(false);
			this.pbxPreview.Refresh();
			this.coState = CaptureOpState.Stopped;
			return 0;
		}
		/// <summary>
		/// Started means saving on and page interaction off. With no manager, this and the two
		/// methods below change nothing, not even coState.
		/// </summary>
		private int _mStartCapture()
		{
			if(this.SMan != null)
			{
				this.SMan.mStartSave();
				this.SMan.mSetPageOperationMode(false);
				this.coState = CaptureOpState.Started;
			}
			return 0;
		}
		/// <summary>
		/// Stopped means saving off and the page left operable by the user.
		/// </summary>
		private int _mStopCapture()
		{
			if(this.SMan != null)
			{
				this.SMan.mStopSave();
				this.SMan.mSetPageOperationMode(true);
				this.coState = CaptureOpState.Stopped;
			}
			return 0;
		}
		/// <summary>
		/// Preview means saving off but the page still locked into capture mode, so images are
		/// produced without being stored.
		/// </summary>
		private int _mPreviewCapture()
		{
			if(this.SMan != null)
			{
				this.SMan.mStopSave();
				this.SMan.mSetPageOperationMode(false);
				this.coState = CaptureOpState.Preview;
			}
			return 0;
		}
		/// <summary>
		/// Pushes changed settings into the running manager without recreating it. Returns 0 when
		/// there is no manager, and 1 when the settings cannot form valid parameters.
		/// </summary>
		private int _mSetNewParamToSMan()
		{
			if(this.SMan == null)
				{ return 0; }

			SaveMode smSaveMode = SaveMode.ToFile;
			WebHtmlCaptureParams CaptParams = null;
			string strSavePath = "", strUrl = "";
			int iImageSaveInterval = 0;
			bool bWriteTimestamp = false;
			WebImageTrimmingParams tpTrimmingParams = new WebImageTrimmingParams();
			bool bCreateMD5HashFile = false;
			int iResult = this._mCreateCaptParams(ref smSaveMode
				, ref CaptParams
				, ref strSavePath
				, ref strUrl
				, ref iImageSaveInterval, ref bWriteTimestamp
				, ref tpTrimmingParams
				, ref bCreateMD5HashFile);
			if(iResult != 0)
				{ return 1; }

			this.SMan.mSetNewParams(smSaveMode
				, strSavePath
				, iImageSaveInterval * CaptureWindowsControl2.iIMAGE_CAPTURE_INTERVAL
				, bWriteTimestamp
				, tpTrimmingParams
				, CaptParams);


			CaptParams.Dispose();
			CaptParams = null;

			return 0;
		}
		/// <summary>
		/// Reads page, option, trimming and common settings and turns them into manager parameters.
		/// On failure it returns 1 before assigning any ref output and before creating a parameter
		/// object, so the caller's values stay as they were.
		/// </summary>
		private int _mCreateCaptParams(ref SaveMode smOutSaveMode
			, ref WebHtmlCaptureParams OutCaptParams
			, ref string strOutSavePath
			, ref string strOutUrl
			, ref int iOutImageSaveInterval
			, ref bool bOutWriteTimestamp
			, ref WebImageTrimmingParams tpOutTrimmingParams
			, ref bool bOutCreateMD5HashFile)
		{
			SettingParam xSParam = this.SParam;
			CommonSettingParam xCSParam = this.CSParam;

			string strTSPUrl = "", strTSPSavePath = "";
			bool bTSPIsSendToServer = false;
			bool bTSPPageAutoSize = false;
			int iTSPPageWidth = 100, iTSPPageHeight = 100, iTSPZoomRatioPercentage = 100;
			xSParam.mGetPageParams(ref strTSPUrl
				, ref strTSPSavePath
				, ref bTSPIsSendToServer
				, ref bTSPPageAutoSize
				, ref iTSPPageWidth
				, ref iTSPPageHeight
				, ref iTSPZoomRatioPercentage);

			bool bTSPIsPageReload = false;
			int iTSPReloadInterval = 0, iTSPImageSaveInterval = 0;
			bool bTSUseTimestamp = false;
			int iTSInitialWaitingTime = 0;
			xSParam.mGetOptionParams(ref bTSPIsPageReload
				, ref iTSPReloadInterval, ref iTSPImageSaveInterval
				, ref bTSUseTimestamp
				, ref iTSInitialWaitingTime);

			bool bTSIsUseTrimming = false;
			int iTSTrimming_Top = 0, iTSTrimming_Bottom = 0;
			int iTSTrimming_Left = 0, iTSTrimming_Right = 0;
			xSParam.mGetTrimmingParams(ref bTSIsUseTrimming
				, ref iTSTrimming_Top, ref iTSTrimming_Bottom
				, ref iTSTrimming_Left, ref iTSTrimming_Right);

			bool bTSCreateMD5HashFile = xCSParam.mGetCreateMD5HashFile();


			// An empty URL makes the settings unusable in either save mode.
			if(strTSPUrl == "")
			{
				Debug.mWriteComment(Debug.enSpace.lGUIResult, "CaptureWindowsControl._mCreateCaptParams strNewUrl is null.");
				return 1;
			}

			SaveMode smSaveMode = SaveMode.ToFile;
			// In server mode a fixed name replaces the configured path; only file mode requires a
			// non-empty path.
			if(bTSPIsSendToServer == true)
			{
				smSaveMode = SaveMode.ToExtClient;
				strTSPSavePath = "Image.nadri";
			}
			else
			{
				smSaveMode = SaveMode.ToFile;

				if(strTSPSavePath == "")
				{
					Debug.mWriteComment(Debug.enSpace.lGUIResult, "CaptureWindowsControl._mCreateCaptParams strSavePath is null.");
					return 1;
				}
			}

			WebHtmlCaptureParams CaptParams = new WebHtmlCaptureParams();
			if(bTSPPageAutoSize == false)
			{
				CaptParams.psmPageSizeMode = PageSizeMode.FixedSize;
			}
			else
			{
				CaptParams.psmPageSizeMode = PageSizeMode.AutoSizeExtend;
			}
			CaptParams.iPageWidth = iTSPPageWidth;
			CaptParams.iPageHeight = iTSPPageHeight;
			// Percent to factor: a setting of 150 gives 1.5.
			CaptParams.fZoomRatio = (float)iTSPZoomRatioPercentage / 100.0f;
			CaptParams.iLoadWaitMaxTime = CaptureWindowsControl2.iLOAD_WAIT_MAX_TIME;
			if(bTSPIsPageReload == false)
			{
				// -1 marks reloading as disabled; otherwise a 30-second setting becomes 30000 ms.
				CaptParams.iPageReloadInterval = -1;
			}
			else
			{
				CaptParams.iPageReloadInterval = iTSPReloadInterval * CaptureWindowsControl2.iIMAGE_CAPTURE_INTERVAL;
			}
			CaptParams.iInitialWaitingTime = iTSInitialWaitingTime * CaptureWindowsControl2.iIMAGE_CAPTURE_INTERVAL;
			CaptParams.iImageCaptureInterval = CaptureWindowsControl2.iIMAGE_CAPTURE_INTERVAL;


			smOutSaveMode = smSaveMode;
			OutCaptParams = CaptParams;
			strOutSavePath = strTSPSavePath;
			strOutUrl = strTSPUrl;
			iOutImageSaveInterval = iTSPImageSaveInterval;
			bOutWriteTimestamp = bTSUseTimestamp;
			// With trimming off the trimming object is reset rather than left holding earlier
			// margins.
			if(bTSIsUseTrimming == true)
			{
				tpOutTrimmingParams.mSetTrimParam(iTSTrimming_Top, iTSTrimming_Bottom
					, iTSTrimming_Left, iTSTrimming_Right);
			}
			else
			{
				tpOutTrimmingParams.mInitialize();
			}

			bOutCreateMD5HashFile = bTSCreateMD5HashFile;

			return 0;
		}
		/// <summary>
		/// Shows one of four texts and colours: white when no page is loaded, then pink, blue or
		/// yellow for Stopped, Started and Preview.
		/// </summary>
		private int _mUpdateCaptureStateText()
		{
			if(this.SMan == null)
			{
				this.lbCaptureStatus.Text		= "ページ未取得";
				this.lbCaptureStatus.ForeColor	= System.Drawing.Color.Black;
				this.lbCaptureStatus.BackColor	= System.Drawing.Color.White;
			}
			else
			{
				switch(this.coState)
				{
				case CaptureOpState.Stopped:
					this.lbCaptureStatus.Text		= "ページ操作可能（キャプチャー停止中）";
					this.lbCaptureStatus.ForeColor	= System.Drawing.Color.Black;
					this.lbCaptureStatus.BackColor	= System.Drawing.Color.LightPink;
					break;
				case CaptureOpState.Started:
					this.lbCaptureStatus.Text		= "キャプチャー作動中";
					this.lbCaptureStatus.ForeColor	= System.Drawing.Color.Black;
					this.lbCaptureStatus.BackColor	= System.Drawing.Color.LightSkyBlue;
					break;
				case CaptureOpState.Preview:
					this.lbCaptureStatus.Text		= "キャプチャープレビュー中";
					this.lbCaptureStatus.ForeColor	= System.Drawing.Color.Black;
					this.lbCaptureStatus.BackColor	= System.Drawing.Color.Yellow;
					break;
				}
				
			}
			return 0;
		}
		/// <summary>
		/// Builds the multi-line summary with CRLF separators: reload line, capture interval line,
		/// and a trimming line only when trimming is enabled.
		/// </summary>
		private int _mUpdateOptionSettingText()
		{
			SettingParam xSParam = this.SParam;

			bool bTSIsPageReload = false;
			int iTSReloadInterval = 0, iTSImageSaveInterval = 0;
			bool bTSUseTimestamp = false;
			int iTSInitialWaitingTime = 0;
			xSParam.mGetOptionParams(ref bTSIsPageReload
				, ref iTSReloadInterval, ref iTSImageSaveInterval
				, ref bTSUseTimestamp
				, ref iTSInitialWaitingTime);

			bool bTSIsUseTrimming = xSParam.mGetIsUseTrimming();

			string strOptionSettings = "";
			if(bTSIsPageReload == false)
			{
				strOptionSettings = strOptionSettings + "ページの再読み込み: しない";
			}
			else
			{
				strOptionSettings = strOptionSettings + "ページの再読み込み: " + iTSReloadInterval.ToString() + "秒間隔";
			}
			strOptionSettings = strOptionSettings + "\r\nキャプチャー: " + iTSImageSaveInterval.ToString() + "秒間隔";
			if(bTSIsUseTrimming == true)
			{
				strOptionSettings = strOptionSettings + "\r\nトリミング: 有効";
			}
			this.lbOptionSettings.Text = strOptionSettings;

			return 0;
		}
		/// <summary>
		/// false shows the preview picture box in front of the browser; true sizes the browser to
		/// the preview area and hides the picture box so the page can be used directly.
		/// </summary>
		private int _mSetPreviewOrOperation(bool bOperationMode)
		{
			if(bOperationMode == false)
			{
				this.View.Dock = DockStyle.None;
				this.View.Visible = true;
				this.pbxPreview.Visible = true;
			}
			else
			{
				this.View.Dock = DockStyle.None;
				this.View.Size = this.pbxPreview.Size;
				this.View.Visible = true;
				this.pbxPreview.Visible = false;
			}
			return 0;
		}
		/// <summary>
		/// Handed to the manager in mPrepare as its mode-change callback, so the manager decides
		/// when the layout switches.
		/// </summary>
		private void _mOperationModeChanged(bool bOperationMode)
		{
			if(bOperationMode == true)
			{
				this._mSetPreviewOrOperation(true);
			}
			else
			{
				this._mSetPreviewOrOperation(false);
			}
		}

		/// <summary>
		/// Copies settings into the controls, then refreshes both summary labels.
		/// </summary>
		private int _mSetToControl()
		{
			SettingParam xSParam = this.SParam;

			string strTSPUrl = "", strTSPSavePath = "";
			bool bTSPIsSendToServer = false;
			bool bTSPPageAutoSize = false;
			int iTSPPageWidth = 100, iTSPPageHeight = 100, iTSPZoomRatioPercentage = 100;
			xSParam.mGetPageParams(ref strTSPUrl
				, ref strTSPSavePath
				, ref bTSPIsSendToServer
				, ref bTSPPageAutoSize
				, ref iTSPPageWidth
				, ref iTSPPageHeight
				, ref iTSPZoomRatioPercentage);


			this.tbUrl.Text = strTSPUrl;
			if(bTSPIsSendToServer == true)
			{
				this.lbSavingFilePath.Text = "サーバーを使用して送信";
			}
			else
			{
				this.lbSavingFilePath.Text = strTSPSavePath;
			}
			try
			{
				// Setting Value raises ValueChanged only when the number changes, so the handler's
				// call back into this method ends after one round. A stored width outside
				// 100..3200, such as 5000, throws here; the error is logged and the box keeps its
				// old value.
				this.nudPageWidth.Value = (decimal)iTSPPageWidth;
			}
			catch(Exception e)
			{
				Debug.mWriteComment(Debug.enSpace.lError, "CaptureWindowsControl._mSetToControl iPageWidth is error. -> " + e.Message);
			}
			try
			{
				this.nudPageHeight.Value = (decimal)iTSPPageHeight;
			}
			catch(Exception e)
			{
				Debug.mWriteComment(Debug.enSpace.lError, "CaptureWindowsControl._mSetToControl iPageHeight is error. -> " + e.Message);
			}
			this.cbAutoPageSize.Checked = bTSPPageAutoSize;
			try
			{
				this.nudZoom.Value = (decimal)iTSPZoomRatioPercentage;
			}
			catch(Exception e)
			{
				Debug.mWriteComment(Debug.enSpace.lError, "CaptureWindowsControl._mSetToControl iZoomRatioPercent is error. -> " + e.Message);
			}
			this._mUpdateOptionSettingText();
			this._mUpdateCaptureStateText();

			return 0;
		}
		/// <summary>
		/// Keeps Preview, Start and Stop disabled until both a URL and, outside server mode, a save
		/// path are set.
		/// </summary>
		private int _mSetControlCondition()
		{
			SettingParam xSParam = this.SParam;

			string strTSPUrl = xSParam.mGetUrl();
			string strTSPSavePath = xSParam.mGetSavePath();
			bool bTSPIsSendToServer = xSParam.mGetIsSendToServer();

			bool bBlankSaveFilePath = false;
			if(bTSPIsSendToServer == false &&
				strTSPSavePath == "")
			{
				bBlankSaveFilePath = true;
			}

			// URLと、Embedサーバーを使用する場合以外の出力先のどちらかが空なら、無効
			if(strTSPUrl == "" ||
				bBlankSaveFilePath == true)
			{
				this.btPreview.Enabled = false;
				this.btStart.Enabled = false;
				this.btStop.Enabled = false;
			}
			// 他の条件では有効
			else
			{
				this.btPreview.Enabled = true;
				this.btStart.Enabled = true;
				this.btStop.Enabled = true;
			}

			return 0;
		}
		public int mOutputLog(LogingSpace OutputSpace, string strOutputText)
		{
			// Prefixes the capture name, so "load done" from capture "A" becomes "[A] load done".
			string strCapturedOutputText = "[" + this.strCaptureName + "] " + strOutputText;

			if(this.Log != null)
				{ this.Log.mOutputLog(OutputSpace, strCapturedOutputText); }
			return 0;
		}
		/// <summary>
		/// The timer is switched off at entry and back on only after the await, so at most one loop
		/// step runs at a time and the next starts at least 200 ms later.
		/// </summary>
		private async void timerLoop_Tick(object sender, EventArgs e)
		{
			this.timerLoop.Enabled = false;

			if(this.bAsyncOperation_EndRequired == true)
			{
				// Returning here leaves the timer disabled, so the loop stops for good once an end
				// is requested.
				return;
			}

			this.bAsyncOperation_InOperation_LoopTimer = true;

			await this._mLoopProcessAsync();

			this.bAsyncOperation_InOperation_LoopTimer = false;

			this.timerLoop.Enabled = true;
		}
		/// <summary>
		/// Widths and heights are derived from the parent's size, less the fixed design margins
		/// scaled like the other layout numbers. The web view only follows the preview size while
		/// capture is stopped, so a running capture keeps its page size.
		/// </summary>
		private void LayoutRequired(object sender, LayoutEventArgs e)
		{
			// At a scale of 1 with a 1200x700 parent, the preview becomes 941x540.
			this.pbxPreview.Size = new Size(
				this.ParentControl.Width - this._mScaledSize(259, 0).Width,
				this.ParentControl.Height - this._mScaledSize(0, 90 + 70).Height
			);
			this.pnViewWrapper.Size = this.pbxPreview.Size;
			if(this.coState == CaptureOpState.Stopped)
				{ this.View.Size = this.pbxPreview.Size; }

			this.lbCurrentUrl.Size = new Size(
				this.ParentControl.Width - this._mScaledSize(19, 0).Width,
				this.lbCurrentUrl.Height
			);
			// The URL label and the button below it are anchored to the parent's bottom edge, 58
			// and 32 scaled units above it.
			this.lbCurrentUrl.Location = new Point(
				this._mScaledPoint(8, 0).X,
				this.ParentControl.Height - this._mScaledPoint(0, 58).Y
			);
			this.btSetUrlFromCurrentUrl.Location = new Point(
				this._mScaledPoint(8, 0).X,
				this.ParentControl.Height - this._mScaledPoint(0, 32).Y
			);
		}
		private void TbUrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				// Any other key clears the flag, so the next Enter navigates again.
				if(this.bUrlTextBoxLastKeyEnter == false)
				{
					this.bUrlTextBoxLastKeyEnter = true;
					this.tbUrl.SelectAll();
					this.btUrlGo.PerformClick();
				}
			}
			else
			{
				this.bUrlTextBoxLastKeyEnter = false;
			}
		}
		/// <summary>
		/// Stores the URL first, because _mNewCapture reads it back from the settings.
		/// </summary>
		private void BtUrlGo_Click(object sender, System.EventArgs e)
		{
			this.SParam.mSetUrl(this.tbUrl.Text);
			this._mNewCapture(false, false);
			this._mSetToControl();
			this._mSetControlCondition();
		}
		private void BtUrlClose_Click(object sender, System.EventArgs e)
		{
			// Clearing the stored capture state keeps mAutoStart from restarting this capture next
			// time.
			this.SParam.mSetCaptureState(false);
			this._mCloseCapture();
			this._mSetToControl();
			this._mSetControlCondition();
		}
		private void BtSetSavingFilePath_Click(object sender, System.EventArgs e)
		{
			W_SelectSaveTo o = new W_SelectSaveTo();

			o.mSetSaveToParams(this.SParam.mGetIsSendToServer()
				, this.SParam.mGetSavePath());
			DialogResult drOpResult = o.ShowDialog();

			// Only a confirmed dialog changes settings and rebuilds the manager; Cancel leaves
			// everything as it was.
			if(drOpResult == DialogResult.OK)
			{
				bool bNewIsSendToServer = false;
				string strNewSavePath = "";
				o.mGetNewSaveToParam(ref bNewIsSendToServer, ref strNewSavePath);

				this.SParam.mSetSendToServer(bNewIsSendToServer);
				this.SParam.mSetSavePath(strNewSavePath);

				this._mNewCapture(false, false);
				this._mSetToControl();
				this._mSetControlCondition();
			}
			o.Dispose();
		}
		/// <summary>
		/// Reuses an existing manager and only switches its mode; a new one is built only when none
		/// exists.
		/// </summary>
		private void BtPreview_Click(object sender, System.EventArgs e)
		{
			this.SParam.mSetCaptureState(false);
			if(this.SMan != null)
			{
				this._mPreviewCapture();
			}
			else
			{
				this._mNewCapture(false, true);
			}
			this._mSetToControl();
			this._mSetControlCondition();
		}
		private void BtStart_Click(object sender, System.EventArgs e)
		{
			// Stored as true so that mAutoStart starts capturing again on the next launch.
			this.SParam.mSetCaptureState(true);
			if(this.SMan != null)
			{
				this._mStartCapture();
			}
			else
			{
				this._mNewCapture(true, false);
			}
			this._mSetToControl();
			this._mSetControlCondition();
		}
		private void BtStop_Click(object sender, System.EventArgs e)
		{
			this.SParam.mSetCaptureState(false);
			this._mStopCapture();
			this._mSetToControl();
			this._mSetControlCondition();
		}
		/// <summary>
		/// This and the three handlers below write one setting and push it into the running manager
		/// without recreating it.
		/// </summary>
		private void NudPageWidth_ValueChanged(object sender, System.EventArgs e)
		{
			this.SParam.mSetPageWidth((int)nudPageWidth.Value);
			this._mSetNewParamToSMan();
			this._mSetToControl();
			this._mSetControlCondition();
		}
		private void NudPageHeight_ValueChanged(object sender, System.EventArgs e)
		{
			this.SParam.mSetPageHeight((int)nudPageHeight.Value);
			this._mSetNewParamToSMan();
			this._mSetToControl();
			this._mSetControlCondition();
		}
		private void CbAutoPageSize_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SParam.mSetPageAutoSize(cbAutoPageSize.Checked);
			this._mSetNewParamToSMan();
			this._mSetToControl();
			this._mSetControlCondition();
		}
		private void NudZoom_ValueChanged(object sender, System.EventArgs e)
		{
			this.SParam.mSetZoomRatioPercent((int)nudZoom.Value);
			this._mSetNewParamToSMan();
			this._mSetToControl();
			this._mSetControlCondition();
		}
		/// <summary>
		/// Does nothing without a manager; otherwise it pushes the current settings and asks the
		/// manager to apply them at once.
		/// </summary>
		private void BtPageSetAgain_Click(object sender, System.EventArgs e)
		{
			if(this.SMan == null)
				{ return; }

			this._mSetNewParamToSMan();
			this.SMan.mUpdateParamsImmediately();
		}
		private void BtSetOptions_Click(object sender, System.EventArgs e)
		{
			W_Options o = new W_Options();

			o.mSetParams(this.SParam);
			DialogResult drOpResult = o.ShowDialog();

			if(drOpResult == DialogResult.OK)
			{
				// Edits go to a copy so the old and new settings can be compared before the live
				// object is overwritten.
				SettingParam tspNewParams = new SettingParam(this.SParam);
				o.mGetNewParam(tspNewParams);

				bool bNeedNewCapCreate = !(tspNewParams.mConfirmEqual(this.SParam));
				bool bTrimNotEqual = !(tspNewParams.mConfirmEqual_TrimParams(this.SParam));

				this.SParam.mCopy(tspNewParams);


				if(this.SMan != null)
				{
					// A trimming difference takes the in-place update path even when other options
					// also differ. When only non-trimming options differ, the manager is rebuilt.
					// When nothing differs, the manager is left alone.
					if(bNeedNewCapCreate == true && bTrimNotEqual == false)
					{
						this._mNewCapture(false, false);
					}
					else if(bTrimNotEqual == true)
					{
						this._mSetNewParamToSMan();
						this.SMan.mUpdateParamsImmediately();
					}
				}

				this._mSetToControl();
				this._mSetControlCondition();
			}
			o.Dispose();
		}
		private void BtSetUrlFromCurrentUrl_Click(object sender, System.EventArgs e)
		{
			// The label shows the page only while a manager holds one; before that it shows its caption.
			if(this.SMan != null && MessageBox.Show("現在のページをキャプチャーURLに指定します。", "確認", MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				// Only the settings are updated; the running capture keeps its old URL until it is
				// rebuilt.
				this.tbUrl.Text = this.lbCurrentUrl.Text;
				this.SParam.mSetUrl(this.tbUrl.Text);
			}
		}
		private void PbxPreview_Paint(object sender, PaintEventArgs e)
		{
			// Grey fills the area first, so the box stays grey when there is no manager or no
			// image yet.
			e.Graphics.FillRectangle(Brushes.DarkGray, e.ClipRectangle);
			if(this.SMan != null)
			{
				this.SMan.mDrawPreviewImage(e.Graphics, new System.Drawing.Rectangle(0, 0, this.pbxPreview.Width, this.pbxPreview.Height));
			}
		}
		/// <summary>
		/// Enables the timer before initialising WebView2; ticks do nothing until a manager exists.
		/// Returns 1 if environment creation or initialisation throws, and 0 otherwise.
		/// </summary>
		public async Task<int> mPrepareAsync()
		{
			this.timerLoop.Enabled = true;

			try
			{
				this.bAsyncOperation_InOperation_PrepareAsync = true;


				string strCreateUserFolder = null;
				// An empty or null folder passes null, which lets WebView2 choose its default user
				// data location.
				if(!string.IsNullOrEmpty(this.strWebView2UserDataFolder))
					{ strCreateUserFolder = this.strWebView2UserDataFolder; }


				CoreWebView2Environment cwe = await CoreWebView2Environment.CreateAsync(null, strCreateUserFolder, null);

				// 初期化が完了するのを待つ
				await this.View.EnsureCoreWebView2Async(cwe);

				Debug.mWriteComment(Debug.enSpace.lGUIResult, "CaptureWindowsControl2.mPrepare CoreWebView2 Created.");
				this.View.CoreWebView2.Settings.IsPasswordAutosaveEnabled = true;
				this.View.CoreWebView2.Settings.IsPinchZoomEnabled = false;
				this.View.CoreWebView2.Settings.IsZoomControlEnabled = false;
			}
			catch (Exception e)
			{
				Debug.mWriteComment(Debug.enSpace.lError, "CaptureWindowsControl2.mPrepareAsync CoreWebView2 create failed. -> " + e.Message);
				return 1;
			}
			finally
			{
				// Cleared on success and on failure alike, so mCheckAsyncOperationInProgress
				// cannot stay stuck at 1 after a failed start.
				this.bAsyncOperation_InOperation_PrepareAsync = false;
			}

			return 0;
		}
		/// <summary>
		/// Starts capture only when the stored capture state is true, which BtStart_Click sets and
		/// the preview, stop and close handlers clear.
		/// </summary>
		public int mAutoStart()
		{
			if(this.SParam.mGetCaptureState() == true)
			{
				this._mNewCapture(true, false);
			}
			return 0;
		}
		/// <summary>
		/// Rebuilds the manager from current settings only if one already exists, keeping the
		/// current mode.
		/// </summary>
		public int mSetNewCapture()
		{
			if(this.SMan != null)
			{
				this._mNewCapture(false, false);
			}
			return 0;
		}
		public int mSetToControl()
		{
			this._mSetToControl();
			return 0;
		}
		public int mSetControlCondition()
		{
			this._mSetControlCondition();
			return 0;
		}
		/// <summary>
		/// After this call the timer stops at its next tick; mPrepareAsync does not check it.
		/// </summary>
		public int mRequireAsyncOperationEnd()
		{
			this.bAsyncOperation_EndRequired = true;
			return 0;
		}
		/// <summary>
		/// Returns 1 while a timer tick or mPrepareAsync is still awaiting, and 0 once neither is.
		/// </summary>
		public int mCheckAsyncOperationInProgress()
		{
			bool bIsInProcess = false;
			if(this.bAsyncOperation_InOperation_LoopTimer == true)
				{ bIsInProcess = true; }
			if(this.bAsyncOperation_InOperation_PrepareAsync == true)
				{ bIsInProcess = true; }

			if(bIsInProcess == true)
			{
				return 1;
			}

			return 0;
		}
	}
}
