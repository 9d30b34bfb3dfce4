/*
 * Runs one web-page capture session inside a parent control and form that are passed in: it builds
 * its widgets onto that control, reads page and option settings from a SettingParam, and drives a
 * WebImageSaveManager that loads the page and saves images. Button and value handlers first write
 * the new setting into SParam. They then rebuild the manager with _mNewCapture, push parameters
 * into the live one with _mSetNewParamToSMan, or switch its mode, and finish by refreshing the
 * widgets through _mSetToControl and _mSetControlCondition. A 200 ms timer, enabled by mPrepare,
 * lets the manager do its work and copies its status into the labels. coState outlives each
 * rebuild, so a new manager resumes the previous mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lorrabex;
using Lorrabex.WebCapt;
using Lorrabex.WebCapt.WebBrowserExt;
using Lorrabex.Tools;
using ExtMediaServerLib;

namespace HtmlImageOut
{
    internal class CaptureWindowsControl : IDisposable, ILogingTool
    {
        /// <summary>
        /// Longest page load wait in milliseconds, handed to the manager as iLoadWaitMaxTime.
        /// </summary>
        private const int iLOAD_WAIT_MAX_TIME = 60000;
        /// <summary>
        /// Milliseconds between image captures; _mCreateCaptParams also uses it to turn option
        /// values given in seconds into milliseconds.
        /// </summary>
        private const int iIMAGE_CAPTURE_INTERVAL = 1000;

        private Control ParentControl;
        private Form ParentForm;
        private System.Windows.Forms.Timer timerLoop;

        private IContainer Components;

        private FileDataSendConnectionPool extConnectionPool;
        private WebImageSaveManager SMan;
        /// <summary>
        /// Mode the user last chose; _mNewCapture reads it to put a rebuilt manager back into the
        /// same mode.
        /// </summary>
        private CaptureOpState coState;
        /// <summary>
        /// Set when Enter has been handled in the URL box; only a key other than Enter clears it,
        /// so held or repeated Enter presses navigate once.
        /// </summary>
        private bool bUrlTextBoxLastKeyEnter;
        private SettingParam SParam;
        private CommonSettingParam CSParam;
        private ILogingTool Log;
        /// <summary>
        /// Not used here except to pass it on to each new WebImageSaveManager.
        /// </summary>
        private MemoryResourceManager mrImageSaveLockHdr;
        /// <summary>
        /// Prefixed in brackets to every log line this object forwards, so several sessions can
        /// share one log.
        /// </summary>
        private string strCaptureName;

        /// <summary>
        /// Creates the timer and every widget and adds them to ParentControl, because this class is
        /// not a control itself. ParentControl and ParentForm must be set before the call, since
        /// placement goes through _mScaledPoint and _mScaledSize. The browser starts hidden at the
        /// same spot as the preview box, and the parent's Layout event is wired to LayoutRequired.
        /// The timer is registered in Components and left disabled until mPrepare.
        /// </summary>
        private int _mInitializeComponent()
        {
            this.timerLoop = new Timer(this.Components);

            // 
            // timerLoop
            // 
            this.timerLoop.Tick += new System.EventHandler(this.timerLoop_Tick);
            this.timerLoop.Interval = 200;
            this.timerLoop.Enabled = false;

            this.Browser = new Lorrabex.WebCapt.WebBrowserExt.WebBrowserCustom();

            // 
            // webBrowser1
            // 
            this.Browser.Location = _mScaledPoint(248, 90);
            this.Browser.MinimumSize = _mScaledSize(20, 20);
            this.Browser.Name = "webBrowser1";
            this.Browser.Size = _mScaledSize(50, 50);
            this.Browser.TabIndex = 10;
            this.Browser.Visible = false;
            this.ParentControl.Controls.Add(this.Browser);

            this.pnUpper= new System.Windows.Forms.Panel();
            this.btSetSavingFilePath= new System.Windows.Forms.Button();
            this.lbSavingFilePath= new System.Windows.Forms.Label();
            this.lbSetSavingFilePath= new System.Windows.Forms.Label();
            this.btUrlGo= new System.Windows.Forms.Button();
            this.btUrlClose= new System.Windows.Forms.Button();
            this.tbUrl= new System.Windows.Forms.TextBox();
            this.lbSetUrl= new System.Windows.Forms.Label();
            this.pnLeft= new System.Windows.Forms.Panel();
            this.gbOptions= new System.Windows.Forms.GroupBox();
            this.lbOptionSettings= new System.Windows.Forms.Label();
            this.btSetOptions= new System.Windows.Forms.Button();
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
            this.lbCaptureStatus= new System.Windows.Forms.Label();
            this.btStop = new System.Windows.Forms.Button();
            this.btStart = new System.Windows.Forms.Button();
            this.btPreview = new System.Windows.Forms.Button();
            this.pbxPreview = new System.Windows.Forms.PictureBox();
            this.lbBrowserStatus = new System.Windows.Forms.Label();
            this.lbCurrentUrl = new System.Windows.Forms.Label();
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
            // pnUpper
            // 
            this.pnUpper.Controls.Add(this.btSetSavingFilePath);
            this.pnUpper.Controls.Add(this.lbSavingFilePath);
            this.pnUpper.Controls.Add(this.lbSetSavingFilePath);
            this.pnUpper.Controls.Add(this.btUrlGo);
            this.pnUpper.Controls.Add(this.btUrlClose);
            this.pnUpper.Controls.Add(this.tbUrl);
            this.pnUpper.Controls.Add(this.lbSetUrl);
            this.pnUpper.Location = _mScaledPoint(8, 10);
            this.pnUpper.Name = "pnUpper";
            this.pnUpper.Size = _mScaledSize(887, 73);
            this.pnUpper.TabIndex = 0;
            // 
            // btSetSavingFilePath
            // 
            this.btSetSavingFilePath.Location = _mScaledPoint(782, 39);
            this.btSetSavingFilePath.Name = "btSetSavingFilePath";
            this.btSetSavingFilePath.Size = _mScaledSize(101, 23);
            this.btSetSavingFilePath.TabIndex = 5;
            this.btSetSavingFilePath.Text = "選択(&I)";
            this.btSetSavingFilePath.UseVisualStyleBackColor = true;
            this.btSetSavingFilePath.Click += new System.EventHandler(this.BtSetSavingFilePath_Click);
            // 
            // lbSavingFilePath
            // 
            this.lbSavingFilePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbSavingFilePath.Location = _mScaledPoint(190, 40);
            this.lbSavingFilePath.Name = "lbSavingFilePath";
            this.lbSavingFilePath.Size = _mScaledSize(584, 20);
            this.lbSavingFilePath.TabIndex = 4;
            this.lbSavingFilePath.Text = "label1";
            this.lbSavingFilePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbSetSavingFilePath
            // 
            this.lbSetSavingFilePath.AutoSize = true;
            this.lbSetSavingFilePath.Location = _mScaledPoint(17, 44);
            this.lbSetSavingFilePath.Name = "lbSetSavingFilePath";
            this.lbSetSavingFilePath.Size = _mScaledSize(129, 12);
            this.lbSetSavingFilePath.TabIndex = 3;
            this.lbSetSavingFilePath.Text = "キャプチャー画像の保存先";
            // 
            // btUrlGo
            // 
            this.btUrlGo.Location = _mScaledPoint(673, 7);
            this.btUrlGo.Name = "btUrlGo";
            this.btUrlGo.Size = _mScaledSize(101, 23);
            this.btUrlGo.TabIndex = 2;
            this.btUrlGo.Text = "取得(&G)";
            this.btUrlGo.UseVisualStyleBackColor = true;
            this.btUrlGo.Click += new System.EventHandler(this.BtUrlGo_Click);
            // 
            // btUrlClose
            // 
            this.btUrlClose.Location = _mScaledPoint(782, 7);
            this.btUrlClose.Name = "btUrlClose";
            this.btUrlClose.Size = _mScaledSize(101, 23);
            this.btUrlClose.TabIndex = 2;
            this.btUrlClose.Text = "閉じる(&N)";
            this.btUrlClose.UseVisualStyleBackColor = true;
            this.btUrlClose.Click += new System.EventHandler(this.BtUrlClose_Click);
            // 
            // tbUrl
            // 
            this.tbUrl.Location = _mScaledPoint(99, 9);
            this.tbUrl.Name = "tbUrl";
            this.tbUrl.Size = _mScaledSize(566, 19);
            this.tbUrl.TabIndex = 1;
            this.tbUrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbUrl_KeyDown);
            // 
            // lbSetUrl
            // 
            this.lbSetUrl.AutoSize = true;
            this.lbSetUrl.Location = _mScaledPoint(15, 12);
            this.lbSetUrl.Name = "lbSetUrl";
            this.lbSetUrl.Size = _mScaledSize(27, 12);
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
            this.pnLeft.Location = _mScaledPoint(8, 90);
            this.pnLeft.Name = "pnLeft";
            this.pnLeft.Size = _mScaledSize(233, 426);
            this.pnLeft.TabIndex = 2;
            // 
            // gbOptions
            // 
            this.gbOptions.Controls.Add(this.lbOptionSettings);
            this.gbOptions.Controls.Add(this.btSetOptions);
            this.gbOptions.Location = _mScaledPoint(3, 310);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = _mScaledSize(226, 107);
            this.gbOptions.TabIndex = 10;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "オプション";
            // 
            // lbOptionSettings
            // 
            this.lbOptionSettings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbOptionSettings.Location = _mScaledPoint(16, 20);
            this.lbOptionSettings.Name = "lbOptionSettings";
            this.lbOptionSettings.Size = _mScaledSize(196, 46);
            this.lbOptionSettings.TabIndex = 9;
            this.lbOptionSettings.Text = "設定値：";
            this.lbOptionSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btSetOptions
            // 
            this.btSetOptions.Location = _mScaledPoint(16, 76);
            this.btSetOptions.Name = "btSetOptions";
            this.btSetOptions.Size = _mScaledSize(196, 23);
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
            this.gbSize.Location = _mScaledPoint(3, 139);
            this.gbSize.Name = "gbSize";
            this.gbSize.Size = _mScaledSize(226, 165);
            this.gbSize.TabIndex = 4;
            this.gbSize.TabStop = false;
            this.gbSize.Text = "キャプチャーサイズ(&C)";
            // 
            // cbAutoPageSize
            // 
            this.cbAutoPageSize.AutoSize = true;
            this.cbAutoPageSize.Location = _mScaledPoint(26, 79);
            this.cbAutoPageSize.Name = "cbAutoPageSize";
            this.cbAutoPageSize.Size = _mScaledSize(93, 16);
            this.cbAutoPageSize.TabIndex = 6;
            this.cbAutoPageSize.Text = "サイズ自動拡張(&A)";
            this.cbAutoPageSize.UseVisualStyleBackColor = true;
            this.cbAutoPageSize.CheckedChanged += new System.EventHandler(this.CbAutoPageSize_CheckedChanged);
            // 
            // lbPercent_Zoom
            // 
            this.lbPercent_Zoom.AutoSize = true;
            this.lbPercent_Zoom.Location = _mScaledPoint(171, 107);
            this.lbPercent_Zoom.Name = "lbPercent_Zoom";
            this.lbPercent_Zoom.Size = _mScaledSize(11, 12);
            this.lbPercent_Zoom.TabIndex = 9;
            this.lbPercent_Zoom.Text = "%";
            // 
            // btPageSetAgain
            // 
            this.btPageSetAgain.Location = _mScaledPoint(16, 135);
            this.btPageSetAgain.Name = "btPageSetAgain";
            this.btPageSetAgain.Size = _mScaledSize(196, 23);
            this.btPageSetAgain.TabIndex = 10;
            this.btPageSetAgain.Text = "今すぐ更新(&U)";
            this.btPageSetAgain.UseVisualStyleBackColor = true;
            this.btPageSetAgain.Click += new System.EventHandler(this.BtPageSetAgain_Click);
            // 
            // nudZoom
            // 
            this.nudZoom.Location = _mScaledPoint(90, 105);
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
            this.nudZoom.Size = _mScaledSize(75, 19);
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
            this.lbSetZoom.Location = _mScaledPoint(23, 107);
            this.lbSetZoom.Name = "lbSetZoom";
            this.lbSetZoom.Size = _mScaledSize(50, 12);
            this.lbSetZoom.TabIndex = 7;
            this.lbSetZoom.Text = "ズーム(&Z)";
            // 
            // lbPixel_h
            // 
            this.lbPixel_h.AutoSize = true;
            this.lbPixel_h.Location = _mScaledPoint(171, 52);
            this.lbPixel_h.Name = "lbPixel_h";
            this.lbPixel_h.Size = _mScaledSize(42, 12);
            this.lbPixel_h.TabIndex = 5;
            this.lbPixel_h.Text = "ピクセル";
            // 
            // nudPageHeight
            // 
            this.nudPageHeight.Location = _mScaledPoint(90, 50);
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
            this.nudPageHeight.Size = _mScaledSize(75, 19);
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
            this.lbSetPageHeight.Location = _mScaledPoint(23, 52);
            this.lbSetPageHeight.Name = "lbSetPageHeight";
            this.lbSetPageHeight.Size = _mScaledSize(41, 12);
            this.lbSetPageHeight.TabIndex = 3;
            this.lbSetPageHeight.Text = "高さ(&H)";
            // 
            // lbPixel_w
            // 
            this.lbPixel_w.AutoSize = true;
            this.lbPixel_w.Location = _mScaledPoint(171, 27);
            this.lbPixel_w.Name = "lbPixel_w";
            this.lbPixel_w.Size = _mScaledSize(42, 12);
            this.lbPixel_w.TabIndex = 2;
            this.lbPixel_w.Text = "ピクセル";
            // 
            // nudPageWidth
            // 
            this.nudPageWidth.Location = _mScaledPoint(90, 25);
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
            this.nudPageWidth.Size = _mScaledSize(75, 19);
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
            this.lbSetPageWidth.Location = _mScaledPoint(23, 27);
            this.lbSetPageWidth.Name = "lbSetPageWidth";
            this.lbSetPageWidth.Size = _mScaledSize(34, 12);
            this.lbSetPageWidth.TabIndex = 0;
            this.lbSetPageWidth.Text = "幅(&W)";
            // 
            // lbCaptureStatus
            // 
            this.lbCaptureStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbCaptureStatus.Location = _mScaledPoint(20, 106);
            this.lbCaptureStatus.Name = "lbCaptureStatus";
            this.lbCaptureStatus.Size = _mScaledSize(196, 20);
            this.lbCaptureStatus.TabIndex = 3;
            this.lbCaptureStatus.Text = "キャプチャー状態：";
            this.lbCaptureStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btStop
            // 
            this.btStop.Location = _mScaledPoint(20, 70);
            this.btStop.Name = "btStop";
            this.btStop.Size = _mScaledSize(196, 23);
            this.btStop.TabIndex = 2;
            this.btStop.Text = "キャプチャー停止(&P)";
            this.btStop.UseVisualStyleBackColor = true;
            this.btStop.Click += new System.EventHandler(this.BtStop_Click);
            // 
            // btStart
            // 
            this.btStart.Location = _mScaledPoint(20, 41);
            this.btStart.Name = "btStart";
            this.btStart.Size = _mScaledSize(196, 23);
            this.btStart.TabIndex = 1;
            this.btStart.Text = "キャプチャー開始(&S)";
            this.btStart.UseVisualStyleBackColor = true;
            this.btStart.Click += new System.EventHandler(this.BtStart_Click);
            // 
            // btPreview
            // 
            this.btPreview.Location = _mScaledPoint(20, 12);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = _mScaledSize(196, 23);
            this.btPreview.TabIndex = 0;
            this.btPreview.Text = "プレビュー(&R)";
            this.btPreview.UseVisualStyleBackColor = true;
            this.btPreview.Click += new System.EventHandler(this.BtPreview_Click);
            // 
            // pbxPreview
            // 
            this.pbxPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbxPreview.Location = _mScaledPoint(248, 90);
            this.pbxPreview.Name = "pbxPreview";
            this.pbxPreview.Size = _mScaledSize(643, 417);
            this.pbxPreview.TabIndex = 3;
            this.pbxPreview.TabStop = false;
            this.pbxPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.PbxPreview_Paint);
            // 
            // lbBrowserStatus
            // 
            this.lbBrowserStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbBrowserStatus.Location = _mScaledPoint(8, 545);
            this.lbBrowserStatus.Name = "lbBrowserStatus";
            this.lbBrowserStatus.Size = _mScaledSize(883, 20);
            this.lbBrowserStatus.TabIndex = 6;
            this.lbBrowserStatus.Text = "ブラウザーステータス: ";
            this.lbBrowserStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbCurrentUrl
            // 
            this.lbCurrentUrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbCurrentUrl.Location = _mScaledPoint(8, 519);
            this.lbCurrentUrl.Name = "lbCurrentUrl";
            this.lbCurrentUrl.Size = _mScaledSize(883, 20);
            this.lbCurrentUrl.TabIndex = 5;
            this.lbCurrentUrl.Text = "現在のURL: ";
            this.lbCurrentUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CaptureWindowsControl
            // 
            this.ParentControl.Controls.Add(this.lbCurrentUrl);
            this.ParentControl.Controls.Add(this.lbBrowserStatus);
            this.ParentControl.Controls.Add(this.pbxPreview);
            this.ParentControl.Controls.Add(this.pnLeft);
            this.ParentControl.Controls.Add(this.pnUpper);
            this.ParentControl.Layout += new System.Windows.Forms.LayoutEventHandler(this.LayoutRequired);
            this.pnUpper.ResumeLayout(false);
            this.pnUpper.PerformLayout();
            this.pnLeft.ResumeLayout(false);
            this.gbOptions.ResumeLayout(false);
            this.gbSize.ResumeLayout(false);
            this.gbSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudZoom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPageHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPageWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxPreview)).EndInit();
            this.ParentControl.ResumeLayout(false);
            this.ParentControl.PerformLayout();
            this.ParentForm.PerformLayout();

            return 0;
        }

        private System.Drawing.Point _mScaledPoint(int iX, int iY)
        {
            // Design-time coordinates are taken to be for a 6 x 12 font unit; the form's
            // AutoScaleDimensions divided by this gives the scale factor.
            System.Drawing.SizeF sizefClient = new System.Drawing.SizeF(6F, 12F);
            float fAutoScaleDimensionWidth = ParentForm.AutoScaleDimensions.Width / sizefClient.Width;
            float fAutoScaleDimensionHeight = ParentForm.AutoScaleDimensions.Height / sizefClient.Height;

            // Adding 0.5 before the cast rounds to the nearest pixel for non-negative input. With
            // AutoScaleDimensions of 7 x 14 the factor is about 1.1667, so X 101 gives 117.83 +
            // 0.5, truncated to 118.
            return new System.Drawing.Point((int)(iX * fAutoScaleDimensionWidth + 0.5F),
                                        (int)(iY * fAutoScaleDimensionHeight + 0.5F));
        }

        /// <summary>
        /// Same scaling as _mScaledPoint, applied to a width and height; used for sizes and for
        /// margins subtracted in LayoutRequired.
        /// </summary>
        private System.Drawing.Size _mScaledSize(int iWidth, int iHeight)
        {
            System.Drawing.SizeF sizefClient = new System.Drawing.SizeF(6F, 12F);
            float fAutoScaleDimensionWidth = ParentForm.AutoScaleDimensions.Width / sizefClient.Width;
            float fAutoScaleDimensionHeight = ParentForm.AutoScaleDimensions.Height / sizefClient.Height;

            return new System.Drawing.Size((int)(iWidth * fAutoScaleDimensionWidth + 0.5F),
                                        (int)(iHeight * fAutoScaleDimensionHeight + 0.5F));
        }

        /// <summary>
        /// Shares its location with pbxPreview; only one of the two is visible at a time, chosen by
        /// _mSetPreviewOrOperation.
        /// </summary>
        private WebBrowserCustom Browser;

        private System.Windows.Forms.Panel pnUpper;
        private System.Windows.Forms.Button btSetSavingFilePath;
        private System.Windows.Forms.Label lbSavingFilePath;
        private System.Windows.Forms.Label lbSetSavingFilePath;
        private System.Windows.Forms.Button btUrlGo;
        private System.Windows.Forms.Button btUrlClose;
        private System.Windows.Forms.TextBox tbUrl;
        private System.Windows.Forms.Label lbSetUrl;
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
        private System.Windows.Forms.Button btPreview;
        /// <summary>
        /// Shows the manager's latest preview image; it is repainted when the manager reports a new
        /// one or the session closes.
        /// </summary>
        private System.Windows.Forms.PictureBox pbxPreview;
        private System.Windows.Forms.Label lbBrowserStatus;
        private System.Windows.Forms.Label lbCurrentUrl;
        private System.Windows.Forms.GroupBox gbOptions;
        private System.Windows.Forms.Label lbOptionSettings;

        /// <summary>
        /// Builds the widgets before storing the settings, so nothing called during construction
        /// may read SParam or SMan. No manager exists yet; one appears when mAutoStart or a button
        /// calls _mNewCapture.
        /// </summary>
        public CaptureWindowsControl(
                    Control InParentControl,
                    Form InParentForm,
                    IContainer InComponents,
                    SettingParam InSettingParamHdr,
                    CommonSettingParam InCommonSettingParamHdr,
                    FileDataSendConnectionPool InConnectionPool,
                    ILogingTool InLog,
                    MemoryResourceManager mrInImageSaveLock,
                    string strInCaptureName)
        {
            ParentControl = InParentControl;
            ParentForm = InParentForm;
            Components = InComponents;

            // Must come after ParentControl and ParentForm are set, because it adds widgets to
            // them and scales by the form.
            this._mInitializeComponent();

            // Begins with the preview box shown and the browser hidden.
            this._mSetPreviewOrOperation(false);

            SParam = InSettingParamHdr;
            CSParam = InCommonSettingParamHdr;
            extConnectionPool= InConnectionPool;
            Log = InLog;
            mrImageSaveLockHdr = mrInImageSaveLock;
            coState = CaptureOpState.Stopped;
            bUrlTextBoxLastKeyEnter = false;
            strCaptureName = strInCaptureName;
        }

        public void Dispose()
        {
	        this.Dispose(true);
        }

        /// <summary>
        /// Releases only the timer and the current manager. Widgets were added to ParentControl's
        /// collection and are left to it.
        /// </summary>
        protected void Dispose(bool bDisposing)
        {
	        if( bDisposing )
	        {
				if( timerLoop != null )
				{
                    timerLoop.Dispose();
				}

				if( SMan!=null )
				{
					SMan.Dispose();
				}
		    }
        }

        /// <summary>
        /// Starts the polling timer; until this is called, _mLoopProcess never runs.
        /// </summary>
        public int mPrepare()
        {
            timerLoop.Enabled = true;
            return 0;
        }

        /// <summary>
        /// Rebuilds and starts capture only when the stored capture flag is set; the Start button
        /// sets that flag and the Stop, Preview and Close buttons clear it.
        /// </summary>
        public int mAutoStart()
        {
            if( SParam.mGetCaptureState() )
            {
                _mNewCapture(true, false);
            }
            return 0;
        }

        /// <summary>
        /// Stopped lets the user operate the page in the browser, Started saves images, and Preview
        /// shows captured images without saving.
        /// </summary>
        private enum CaptureOpState
        {
            Stopped ,
            Started ,
            Preview
        }

        private void timerLoop_Tick(object sender, EventArgs e)
        {
            // Turning the timer off during the pass keeps a long pass from stacking ticks; turning
            // it back on restarts the 200 ms countdown from the end of each pass.
            timerLoop.Enabled = false;

            _mLoopProcess();

            timerLoop.Enabled = true;
        }

        /// <summary>
        /// Does nothing until a manager exists. Otherwise it copies the browser status and current
        /// URL into the labels, gives the manager one step, and repaints the preview only when a
        /// new image is ready.
        /// </summary>
        private int _mLoopProcess()
        {
            if(SMan!= null)
            {
                lbBrowserStatus.Text = SMan.mGetBrowserStatusText();
                Uri navc = Browser.Url;
                if (navc != null)
                {
                    lbCurrentUrl.Text = navc.ToString();
                }
                else
                {
                    lbCurrentUrl.Text = "";
                }

                SMan.mControlLoop();

                if(SMan.mGetIsNewPreviewImagePrepared() )
                {
                    pbxPreview.Refresh();
                }
            }

            return 0;
        }

        /// <summary>
        /// Replaces the manager with a new one built from the current settings. Asking to force
        /// both start and preview is rejected with 1. The old manager is disposed before the new
        /// settings are checked, so on a settings failure the result is 1 and SMan stays null. The
        /// new manager's mode comes from the flags or else from coState: with Started or
        /// bForceStart it starts, with Preview or bForcePreview it previews, and otherwise it
        /// stops.
        /// </summary>
        private int _mNewCapture(bool bForceStart, bool bForcePreview)
        {
            if (bForceStart)
            {
                if (bForcePreview)
                {
                    Debug.mWriteComment(Debug.enSpace.ConsoleApplicationSpace, "CaptureWindowsControl._mNewCapture args error.");
                    return 1;
                }
            }

            if(SMan != null)
            {
                SMan.Dispose();
                SMan = null;
            }

            // Shows the preview box until the new manager switches modes.
            this._mSetPreviewOrOperation(false);
            
            SaveMode smSaveMode = 0;
            WebHtmlCaptureParams CaptParams = null;
            string strNewUrl = "";
            string strSavePath = "";
            int iImageSaveInterval = 0;
            bool bWriteTimestamp = false;
            bool bCreateMD5HashFile = false;

            if(this._mCreateCaptParams(
                                            ref smSaveMode,
                                            ref CaptParams,
                                            ref strSavePath,
                                            ref strNewUrl,
                                            ref iImageSaveInterval,
                                            ref bWriteTimestamp,
                                            ref bCreateMD5HashFile
                                            ) != 0 )
            {
                return 1;
            }

            SMan = new WebImageSaveManager();
            // The save interval is converted from seconds to milliseconds, so 5 becomes 5000. This
            // object is passed as the logger and _mOperationModeChanged as the callback the
            // manager uses to swap between browser and preview.
            SMan.mPrepare(smSaveMode, 
                          extConnectionPool,
                          strSavePath, 
                          iImageSaveInterval * 1000,
                          bWriteTimestamp,
                          bCreateMD5HashFile,
                          Browser,
                          strNewUrl,
                          true,
                          CaptParams,
                          this,
                          new deleWebPageOperationModeChange(this._mOperationModeChanged),
                          mrImageSaveLockHdr);
            // The capture parameters are disposed immediately after being handed to the manager.
            CaptParams.Dispose();
            CaptParams = null;

            if(this.coState == CaptureOpState.Started || bForceStart)
            {
                this._mStartCapture();
            }
            else if( (this.coState == CaptureOpState.Preview) || bForcePreview)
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
        /// Drops the manager and resets to Stopped; the refresh repaints the preview box as plain
        /// gray because SMan is now null.
        /// </summary>
        private int _mCloseCapture()
        {
            if( SMan != null)
            {
                SMan.Dispose();
                SMan = null;
            }

            this._mSetPreviewOrOperation(false);
            pbxPreview.Refresh();
            coState = CaptureOpState.Stopped;
            return 0;
        }

        /// <summary>
        /// Saves images with page operation off. Like _mStopCapture and _mPreviewCapture, it leaves
        /// coState unchanged when there is no manager.
        /// </summary>
        private int _mStartCapture()
        {
            if (SMan != null)
            {
                SMan.mStartSave();
                SMan.mSetPageOperationMode(false);
                coState = CaptureOpState.Started;
            }

            return 0;
        }

        /// <summary>
        /// Stops saving and turns page operation on, so the user can interact with the page.
        /// </summary>
        private int _mStopCapture()
        {
            if(SMan!=null)
            {
                SMan.mStopSave();
                SMan.mSetPageOperationMode(true);
                this.coState = CaptureOpState.Stopped;
            }

            return 0;
        }

        /// <summary>
        /// Stops saving but keeps page operation off, so captured images keep appearing without
        /// being written.
        /// </summary>
        private int _mPreviewCapture()
        {
            if (SMan != null)
            {
                SMan.mStopSave();
                SMan.mSetPageOperationMode(false);
                coState = CaptureOpState.Preview;
            }

            return 0;
        }

        /// <summary>
        /// Updates the live manager without rebuilding it. Only the save mode, path, interval,
        /// timestamp flag and capture parameters are passed on; the URL and MD5 flag are not, and
        /// changing those takes _mNewCapture.
        /// </summary>
        private int _mSetNewParamToSMan()
        {
            if(SMan == null)
            {
                return 0;
            }

            SaveMode smSaveMode = 0;
            WebHtmlCaptureParams CaptParams = null;
            string strNewUrl = "";
            string strSavePath = "";
            int iImageSaveInterval = 0;
            bool bWriteTimestamp = false;
            bool bCreateMD5HashFile = false;

            this._mCreateCaptParams(
                                        ref smSaveMode,
                                        ref CaptParams,
                                        ref strSavePath,
                                        ref strNewUrl,
                                        ref iImageSaveInterval,
                                        ref bWriteTimestamp,
                                        ref bCreateMD5HashFile
                                        );

            SMan.mSetNewParams(smSaveMode,
                                strSavePath,
                                iImageSaveInterval * 1000,
                                bWriteTimestamp,
                                CaptParams);
            
            CaptParams.Dispose();
            CaptParams = null;

            return 0;
        }

        /// <summary>
        /// Reads the page and option settings and turns them into the manager's inputs. It returns
        /// 1 when the URL is empty, or when saving to file with an empty path. The out parameters
        /// are written only on success, so on failure the caller's defaults stay.
        /// </summary>
        private int _mCreateCaptParams(
                                        ref SaveMode smOutSaveMode,
                                        ref WebHtmlCaptureParams OutCaptParams,
                                        ref string strOutSavePath,
                                        ref string strOutUrl,
                                        ref int iOutImageSaveInterval,
                                        ref bool bOutWriteTimestamp,
                                        ref bool bOutCreateMD5HashFile
                                        )
        {
            const int iWAIT_MAX_TIME = iLOAD_WAIT_MAX_TIME;
            const int iCAPTURE_INTERVAL = iIMAGE_CAPTURE_INTERVAL;

            SettingParam ParamHdr = this.SParam;
            CommonSettingParam CSParamHdr = this.CSParam;
            
            string strNewUrl = "";
            string strNewSavePath = "";
            bool bSendToServer = false;
            bool bEasyPageSize = false;
            int iPageWidth = 100;
            int iPageHeight = 100;
            int iZoomRatioPercentage = 100;

            ParamHdr.mGetPageParams(
                              ref strNewUrl,
                              ref strNewSavePath,
                              ref bSendToServer,
                              ref bEasyPageSize,
                              ref iPageWidth,
                              ref iPageHeight,
                              ref iZoomRatioPercentage);

            bool bPageRepeat = false;
            int iPageReloadInterval = 0;
            int iImageSaveInterval = 0;
            bool bFixImageSavePeriod = false;
            int iInitialTimerWaitTime = 0;

            ParamHdr.mGetOptionParams(
                                            ref bPageRepeat,
                                            ref iPageReloadInterval,
                                            ref iImageSaveInterval,
                                            ref bFixImageSavePeriod,
                                            ref iInitialTimerWaitTime);

            bool bErrorPageHide = CSParamHdr.mGetNavigateErrorScreenSettings(); 
            bool bCreateMD5HashFile = CSParamHdr.mGetCreateMD5HashFile();

            if(strNewUrl == "")
            {
                Debug.mWriteComment(Debug.enSpace.ConsoleApplicationSpace, "CaptureWindowsControl._mCreateCaptParams strNewUrl is null.");
                return 1;
            }

            SaveMode smSaveMode = new SaveMode();
            // Sending to the server ignores the stored path and uses a fixed file name.
            if(bSendToServer)
            {
                smSaveMode = SaveMode.SaveModeServerOut;
                strNewSavePath = "Image.nadri";
            }
            else
            {
                smSaveMode = SaveMode.SaveModeOut;
                if (strNewSavePath == "")
                {
                    Debug.mWriteComment(Debug.enSpace.ConsoleApplicationSpace, "CaptureWindowsControl._mCreateCaptParams strSavePath is null.");
                    return 1;
                }
            }

            WebHtmlCaptureParams hcParams = new WebHtmlCaptureParams();

            if(bEasyPageSize)
            {
                hcParams.psmPageSizeMode = PageSizeMode.AutoExpandPageSize;
            }
            else
            {
                hcParams.psmPageSizeMode = PageSizeMode.FixPageSize;
            }
            hcParams.iPageWidth = iPageWidth;
            hcParams.iPageHeight = iPageHeight;
            // Zoom is stored as a whole percent: 150 gives a ratio of 1.5.
            hcParams.fZoomRatio = (float)iZoomRatioPercentage / 100;
            hcParams.bHideNavigateErrorScreen = bErrorPageHide;
            hcParams.iLoadWaitMaxTime = iWAIT_MAX_TIME;
            // A reload interval of -1 means no reload; otherwise seconds become milliseconds, so
            // 30 gives 30000.
            if (!bPageRepeat)
            {
                hcParams.iPageReloadInterval = -1;
            }
            else
            {
                hcParams.iPageReloadInterval = iPageReloadInterval * iCAPTURE_INTERVAL;
            }
            // The initial wait is also stored in seconds and converted the same way: 3 gives 3000.
            hcParams.iInitialWaitingTime = iInitialTimerWaitTime * iCAPTURE_INTERVAL;
            hcParams.iImageCaptureInterval = iCAPTURE_INTERVAL;

            smOutSaveMode = smSaveMode;
            OutCaptParams = hcParams;
            strOutSavePath = strNewSavePath;
            strOutUrl = strNewUrl;
            iOutImageSaveInterval = iImageSaveInterval;
            // The timestamp flag the manager receives is the option stored as bFixImageSavePeriod.
            bOutWriteTimestamp = bFixImageSavePeriod;
            bOutCreateMD5HashFile = bCreateMD5HashFile;

            return 0;
        }

        /// <summary>
        /// Picks a label text and background from SMan and coState; a missing manager takes
        /// priority over any state.
        /// </summary>
        private int _mUpdateCaptureStateText()
        {
            if (SMan == null)
            {
                this.lbCaptureStatus.Text = "ページ未取得";
                this.lbCaptureStatus.ForeColor = Color.Black;
                this.lbCaptureStatus.BackColor = Color.White;
            }
            else if (this.coState == CaptureOpState.Stopped)
            {
                this.lbCaptureStatus.Text = "ページ操作可能（キャプチャー停止中）";
                this.lbCaptureStatus.ForeColor = Color.Black;
                this.lbCaptureStatus.BackColor = Color.LightPink;
            }
            else if(this.coState == CaptureOpState.Started)
            {
                this.lbCaptureStatus.Text = "キャプチャー作動中";
                this.lbCaptureStatus.ForeColor = Color.Black;
                this.lbCaptureStatus.BackColor = Color.LightSkyBlue;
            }
            else if(this.coState == CaptureOpState.Preview )
            {
                this.lbCaptureStatus.Text = "キャプチャープレビュー中";
                this.lbCaptureStatus.ForeColor = Color.Black;
                this.lbCaptureStatus.BackColor = Color.Yellow;
            }
               
            return 0;
        }

        /// <summary>
        /// Builds a two-line summary of the reload and capture intervals; the interval values are
        /// shown in seconds as stored.
        /// </summary>
        private int _mUpdateOptionSettingText()
        {
            SettingParam OptionParamHdr = this.SParam;

            bool bPageRepeat = false;
            int iPageReloadInterval = 0;
            int iImageSaveInterval = 0;
            bool bFixImageSavePeriod = false;
            int iInitialTimerWaitTime = 0;
            OptionParamHdr.mGetOptionParams(
                                            ref bPageRepeat,
                                            ref iPageReloadInterval,
                                            ref iImageSaveInterval,
                                            ref bFixImageSavePeriod,
                                            ref iInitialTimerWaitTime);

            string strText = "";
            if(!bPageRepeat)
            {
                strText = strText + "ページの再読み込み: しない";
            }
            else
            {
                strText = strText + "ページの再読み込み: " + iPageReloadInterval.ToString() + "秒間隔";
            }

            strText = strText + "\r\nキャプチャー: " + iImageSaveInterval.ToString() + "秒間隔";

            this.lbOptionSettings.Text = strText;

            return 0;
        }

        /// <summary>
        /// Operation mode shows the browser at the preview box's current size and hides the box;
        /// the other mode does the reverse. The browser's size is only set when it is shown, and
        /// LayoutRequired keeps it in step after that.
        /// </summary>
        private int _mSetPreviewOrOperation(bool bOperationMode)
        {
            if(!bOperationMode)
            {
                this.Browser.Dock = DockStyle.None;
                this.Browser.Visible = false;
                this.pbxPreview.Visible = true;
            }
            else
            {
                this.Browser.Dock = DockStyle.None;
                this.Browser.Size = this.pbxPreview.Size;
                this.Browser.Visible = true;
                this.pbxPreview.Visible = false;
            }

            return 0;
        }

        /// <summary>
        /// Passed to each manager as its mode-change callback, so the manager decides when the
        /// browser or the preview is on screen.
        /// </summary>
        private void _mOperationModeChanged(bool bOperationMode)
        {
            if(bOperationMode)
            {
                this._mSetPreviewOrOperation(true);
            }
            else
            {
                this._mSetPreviewOrOperation(false);
            }

            return;
        }

        /// <summary>
        /// Copies the stored settings into the widgets and refreshes both status labels. Setting a
        /// value equal to the current one raises no change event. Because the change handlers save
        /// to SParam before calling this, the re-set value matches and the handlers do not loop.
        /// </summary>
        private int _mSetToControl()
        {
            SettingParam ParamHdr = this.SParam;

            string strNewUrl = "";
            string strNewSavePath = "";
            bool bSendToServer = false;
            bool bEasyPageSize = false;
            int iPageWidth = 100;
            int iPageHeight = 100;
            int iZoomRatioPercentage = 100;

            ParamHdr.mGetPageParams(
                              ref strNewUrl,
                              ref strNewSavePath,
                              ref bSendToServer,
                              ref bEasyPageSize,
                              ref iPageWidth,
                              ref iPageHeight,
                              ref iZoomRatioPercentage);

            this.tbUrl.Text = strNewUrl;

            if (bSendToServer)
            {
                lbSavingFilePath.Text = "サーバーを使用して送信";
            }
            else
            {
                lbSavingFilePath.Text = strNewSavePath;
            }

            // NumericUpDown rejects a value outside its Minimum and Maximum with an exception; it
            // is logged and the box keeps its old value. Width and height allow 100 to 3200, zoom
            // 50 to 200.
            try
            {
                this.nudPageWidth.Value = iPageWidth;
            }
            catch (Exception e1)
            {
                Debug.mWriteComment(Debug.enSpace.FormApplicationSpace, "CaptureWindowsControl._mSetToControl iPageWidth is error. -> " + e1.Message);
            }
            try
            {
                this.nudPageHeight.Value = iPageHeight;
            }
            catch (Exception e2)
            {
                Debug.mWriteComment(Debug.enSpace.FormApplicationSpace, "CaptureWindowsControl._mSetToControl iPageHeight is error. -> " + e2.Message);
            }

            this.cbAutoPageSize.Checked = bEasyPageSize;
            try
            {
                this.nudZoom.Value = iZoomRatioPercentage;
            }
            catch (Exception e3)
            {
                Debug.mWriteComment(Debug.enSpace.FormApplicationSpace, "CaptureWindowsControl._mSetToControl iZoomRatioPercent is error. -> " + e3.Message);
            }

            this._mUpdateOptionSettingText();

            this._mUpdateCaptureStateText();

            return 0;
        }

        /// <summary>
        /// Enables Preview, Start and Stop only when _mCreateCaptParams would accept the settings:
        /// a URL is set, and either server sending is chosen or a save path exists.
        /// </summary>
        private int _mSetControlCondition()
        {
            SettingParam ParamHdr = this.SParam;
            string strNewUrl = ParamHdr.mGetUrl();
            string strNewSavePath = ParamHdr.mGetSavePath();

            bool bSendToServer = ParamHdr.mGetIsSendToServer();
            
            bool bBadControlCondition = false;
            if (!(bSendToServer) && (strNewSavePath == ""))
            {
                bBadControlCondition = true;
            }

            if(strNewUrl == "" || bBadControlCondition == true)
            {
                this.btPreview.Enabled = false;
                this.btStart.Enabled = false;
                this.btStop.Enabled = false;
            }
            else
            {
                this.btPreview.Enabled = true;
                this.btStart.Enabled = true;
                this.btStop.Enabled = true;
            }

            return 0;
        }

        //--------------------------------------------
        // ILogingTool
        public int mOutputLog(LogingSpace OutputSpace, string strOutputText)
        {
            // This object is the logger handed to the manager, so every line it writes gets the
            // session name prefix before it is forwarded.
            string strNewOutputText = "[" + strCaptureName + "] " + strOutputText;
            if (Log != null)
            {
                Log.mOutputLog(OutputSpace, strNewOutputText);
            }
            return 0;
        }

        private void LayoutRequired(object sender, LayoutEventArgs e)
        {
            // The preview fills what is left after the fixed left column and the bottom rows. At
            // factor 1, a 900 x 600 parent gives a 641 x 440 preview. The parent's size and the
            // controls' current X and height are pixels already, so only the margins are scaled.
            pbxPreview.Size = new System.Drawing.Size(ParentControl.Width - _mScaledSize(259, 0).Width, ParentControl.Height - _mScaledSize(0, 160).Height);

            // A hidden browser keeps its old size; _mSetPreviewOrOperation resizes it when it is
            // shown.
            if (Browser.Visible)
            {
                Browser.Size = pbxPreview.Size;
            }

            // The two bottom rows stretch to the parent's width less a 19-unit margin and stay 58
            // and 32 units above the bottom edge.
            lbCurrentUrl.Size = new System.Drawing.Size(ParentControl.Width - _mScaledSize(19, 0).Width, lbCurrentUrl.Height);
            lbCurrentUrl.Location = new System.Drawing.Point(lbCurrentUrl.Location.X, ParentControl.Height - _mScaledPoint(0, 58).Y);
            lbBrowserStatus.Size = new System.Drawing.Size(ParentControl.Width - _mScaledSize(19, 0).Width, lbBrowserStatus.Height);
            lbBrowserStatus.Location = new System.Drawing.Point(lbBrowserStatus.Location.X, ParentControl.Height - _mScaledPoint(0, 32).Y);
        }

        /// <summary>
        /// Holding Enter repeats KeyDown; the flag lets only the first one select the text and
        /// trigger a navigation.
        /// </summary>
        private void TbUrl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (!bUrlTextBoxLastKeyEnter)
                {
                    bUrlTextBoxLastKeyEnter = true; // KeyDownイベントの二重発生対策
                    tbUrl.SelectAll();
                    btUrlGo.PerformClick();
                }
            }
            else
            {
                bUrlTextBoxLastKeyEnter = false;
            }
            return;
        }

        /// <summary>
        /// Stores the typed URL, then rebuilds the manager in whatever mode coState holds.
        /// </summary>
        private void BtUrlGo_Click(object sender, EventArgs e)
        {
            SParam.mSetUrl(tbUrl.Text);
            _mNewCapture(false, false);

            _mSetToControl();
            _mSetControlCondition();

            return;
        }

        /// <summary>
        /// Clearing the stored capture flag keeps mAutoStart from restarting this session later.
        /// </summary>
        private void BtUrlClose_Click(object sender, EventArgs e)
        {
            SParam.mSetCaptureState(false);
            _mCloseCapture();

            _mSetToControl();
            _mSetControlCondition();

            return;
        }

        /// <summary>
        /// The stored destination changes only on OK, and that also rebuilds the manager so it
        /// writes to the new place.
        /// </summary>
        private void BtSetSavingFilePath_Click(object sender, EventArgs e)
        {
            W_SelectSaveTo SaveToWindow = new W_SelectSaveTo();

            SaveToWindow.mSetSaveToParams(SParam.mGetIsSendToServer(),
                                          SParam.mGetSavePath());

            if (SaveToWindow.ShowDialog() == DialogResult.OK)
            {
                bool bSendToServer = false;
                string strNewSavePath = "";
                SaveToWindow.mGetNewSaveToParam(ref bSendToServer, ref strNewSavePath);

                SParam.mSetSendToServer(bSendToServer);
                SParam.mSetSavePath(strNewSavePath);

                _mNewCapture(false, false);

                _mSetToControl();
                _mSetControlCondition();
            }

            SaveToWindow.Dispose();

            return;
        }

        /// <summary>
        /// Reuses the existing manager when there is one; otherwise it builds one and forces
        /// preview. Either way the stored capture flag is cleared.
        /// </summary>
        private void BtPreview_Click(object sender, EventArgs e)
        {
            SParam.mSetCaptureState(false);
            if(SMan != null)
            {
                _mPreviewCapture();
            }
            else
            {
                _mNewCapture(false, true);
            }
            _mSetToControl();
            _mSetControlCondition();
            return;
        }

        /// <summary>
        /// Sets the stored capture flag so mAutoStart resumes capture, then starts the existing
        /// manager or builds a new one that is forced to start.
        /// </summary>
        private void BtStart_Click(object sender, EventArgs e)
        {
            SParam.mSetCaptureState(true);
            if (SMan != null)
            {
                _mStartCapture();
            }
            else
            {
                _mNewCapture(true, false);
            }
            _mSetToControl();
            _mSetControlCondition();
            return;
        }

        /// <summary>
        /// Does nothing to the manager if none exists, but still clears the stored flag and
        /// refreshes the widgets.
        /// </summary>
        private void BtStop_Click(object sender, EventArgs e)
        {
            SParam.mSetCaptureState(false);
            _mStopCapture();
            _mSetToControl();
            _mSetControlCondition();
            return;
        }

        /// <summary>
        /// Width, height, auto-size and zoom are pushed into the live manager without a rebuild, so
        /// the current mode and page stay.
        /// </summary>
        private void NudPageWidth_ValueChanged(object sender, EventArgs e)
        {
            SParam.mSetPageWidth((int)nudPageWidth.Value);
            _mSetNewParamToSMan();
            this._mSetToControl();
            this._mSetControlCondition();

            return;
        }

        private void NudPageHeight_ValueChanged(object sender, EventArgs e)
        {
            SParam.mSetPageHeight((int)nudPageHeight.Value);
            this._mSetNewParamToSMan();
            this._mSetToControl();
            this._mSetControlCondition();

            return;
        }

        private void CbAutoPageSize_CheckedChanged(object sender, EventArgs e)
        {
            SParam.mSetPageAutoSize(cbAutoPageSize.Checked);
            _mSetNewParamToSMan();
            _mSetToControl();
            _mSetControlCondition();

            return;
        }

        private void NudZoom_ValueChanged(object sender, EventArgs e)
        {
            SParam.mSetZoomRatioPercent((int)nudZoom.Value);
            _mSetNewParamToSMan();
            _mSetToControl();
            _mSetControlCondition();

            return;
        }

        /// <summary>
        /// Pushes the current settings and asks the manager to apply them now rather than at its
        /// next reload.
        /// </summary>
        private void BtPageSetAgain_Click(object sender, EventArgs e)
        {
            if (SMan == null)
            {
                return;
            }

            this._mSetNewParamToSMan();
            SMan.mUpdateParamsImmediately();

            return;
        }

        /// <summary>
        /// Options such as the reload interval are only read when a manager is built, so on OK an
        /// existing manager is rebuilt; with none, the settings are simply saved.
        /// </summary>
        private void BtSetOptions_Click(object sender, EventArgs e)
        {
            W_Options Window = new W_Options();

            Window.mSetParams(SParam);

            if (Window.ShowDialog() == DialogResult.OK)
            {
                Window.mGetNewParam(SParam);

                if(SMan != null)
                {
                    _mNewCapture(false, false);
                }

                _mSetToControl();
                _mSetControlCondition();
            }

            Window.Dispose();

            return;
        }

        /// <summary>
        /// Public rebuild from the current settings; it does nothing while no page has been loaded.
        /// </summary>
        public int mSetNewCapture()
        {
            if(SMan != null)
            {
                _mNewCapture(false, false);
            }

            return 0;
        }

        /// <summary>
        /// Clears the damaged area to dark gray, then lets the manager draw its image scaled into
        /// the whole box. With no manager the box stays gray.
        /// </summary>
        private void PbxPreview_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.DarkGray, e.ClipRectangle);

            if (SMan != null)
            {
                SMan.mDrawPreviewImage(e.Graphics, new Rectangle(0, 0, pbxPreview.Width, pbxPreview.Height));
            }
        }

        /// <summary>
        /// Public entry for other code that changes SParam and needs the widgets to match.
        /// </summary>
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
    }

}
