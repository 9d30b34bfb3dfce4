/*
 * A WinForms test form that captures a web page into an image file using a WebView2 control and a
 * save manager from the WebCapt library. The Go button disposes any earlier manager, builds fixed
 * capture parameters and prepares a new manager with the browser, the typed URL and the form
 * itself as logging tool, then starts saving. A 200 ms timer shows the browser status and current
 * URL, drives the manager's control loop, and repaints the preview box when the manager reports a
 * new preview image. Disposal releases the timer and manager before the designer container.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Lorrabex.Tools;
using Lorrabex.WebCapt;

namespace HtmlImageOut
{
	public class CaptTest : Form, ILogingTool
	{

		/**
		<summary>.ctor</summary>
		*/
		public CaptTest()
		{
			InitializeComponent();
			
			// Runs after InitializeComponent so the browser is added to a form whose designer
			// controls already exist.
			this._mInitialize();
		}



		/**
		<summary>Initialize.</summary>
		*/
		private void _mInitialize()
		{
			// InitializeComponent never assigns components, so the container is created here;
			// registering the timer with it lets Dispose(bool) release it too.
			if (this.components == null) { this.components = new System.ComponentModel.Container(); }

			//Create browser.
			this.Browser = new Microsoft.Web.WebView2.WinForms.WebView2();
			this.Browser.Location          = new System.Drawing.Point(806, 84);
			this.Browser.MinimumSize       = new System.Drawing.Size(20, 20);
			this.Browser.Name              = "webBrowser1";
			this.Browser.Size              = new System.Drawing.Size(250, 250);
			this.Browser.TabIndex          = 10;
			this.Controls.Add(this.Browser);

			//Create Loop timer.
			this.timerLoop          = new System.Windows.Forms.Timer(this.components);
			this.timerLoop.Tick    += new System.EventHandler(timerLoop_Tick);
			this.timerLoop.Interval = 200;
			// The timer starts at once, before any manager exists; until Go is clicked each tick
			// only writes the debug line.
			this.timerLoop.Enabled  = true;
		}


		/**
		<summary>Finalize.</summary>
		*/
		private void _mFinalize()
		{
			// Either field may still be null, for example if Go was never clicked.
			if (this.timerLoop != null) { this.timerLoop.Dispose(); }
			if (this.SMan != null) { this.SMan.Dispose(); }

		}




		/**
		<summary>Output Log.</summary>
		<param name="OutputSpace">Space to output log.</param>
		<param name="strOutputText">Log text.</param>
		<return>Return code. 0 : Success.</return>
		*/
		public int mOutputLog(Lorrabex.Tools.LogingSpace OutputSpace, string strOutputText)
		{
			// Every space gets the same "[LOG] " prefix; any value not matched goes to
			// Debug.enSpace.None.
			switch (OutputSpace)
			{
			case LogingSpace.Console:
				Lorrabex.Tools.Debug.mWriteComment(Debug.enSpace.AppConsole, "[LOG] " + strOutputText);
				break;

			case LogingSpace.Dbg:
				Lorrabex.Tools.Debug.mWriteComment(Debug.enSpace.DbgWin, "[LOG] " + strOutputText);
				break;

			case LogingSpace.Error:
				Lorrabex.Tools.Debug.mWriteComment(Debug.enSpace.ErrConsole, "[LOG] " + strOutputText);
				break;

			default:
				Lorrabex.Tools.Debug.mWriteComment(Debug.enSpace.None, "[LOG] " + strOutputText);
				break;
			}

			// Always returns 0, whatever the space or text.
			return 0;
		}









		/**
		<summary>Tick function of control timer.</summary>
		<param name="sender">Sender.</param>
		<param name="e">Event parameter.</param>
		*/
		private void timerLoop_Tick(object sender, System.EventArgs e)
		{
			// Stopping the timer while working means the 200 ms interval restarts only after this
			// tick's work, not during it.
			this.timerLoop.Enabled = false;

			if (this.SMan != null)
			{
				//Update browser status.
				this.lbBrowserStatus.Text = this.SMan.mGetBrowserStatusText();
				// Source can be null before any navigation, so the label is cleared instead.
				Uri urlCurrent = this.Browser.Source;
				if (urlCurrent != null) { this.lbCurrentUrl.Text = urlCurrent.ToString(); }
				else { this.lbCurrentUrl.Text = ""; }


				//Control image storing.
				this.SMan.mControlLoop();

				//Refresh preview.
				if (this.SMan.mGetIsNewPreviewImagePrepared()) { this.pbxPreview.Refresh(); }

			}


			Debug.mWriteComment(Debug.enSpace.DbgWin, "【Timer ticks.】");

			this.timerLoop.Enabled = true;
		}



		/**
		<summary>Click event function of btGo button.</summary>
		<param name="sender">Sender.</param>
		<param name="e">Event parameter.</param>
		*/
		private void btGo_Click(object sender, System.EventArgs e)
		{
			// The old capture is disposed before the empty-URL check, so clicking Go with an empty
			// box just stops the current capture and leaves SMan null.
			if (this.SMan != null)
			{
				this.SMan.Dispose();
				this.SMan = null;
			}

			if (this.tbUrl.Text == "") { return; }

			
			WebHtmlCaptureParams wcptTest = new WebHtmlCaptureParams();
			// A fixed 1024x600 page drawn at 1.5 zoom; the four timing values are passed as plain
			// integers.
			wcptTest.psmPageSizeMode = Lorrabex.WebCapt.PageSizeMode.FixedSize;
			wcptTest.iPageWidth = 1024;
			wcptTest.iPageHeight = 600;
			wcptTest.fZoomRatio = 1.5f;
			wcptTest.iLoadWaitMaxTime = 30000;
			wcptTest.iPageReloadInterval = 20000;
			wcptTest.iInitialWaitingTime = 500;
			wcptTest.iImageCaptureInterval = 1000;

			this.SMan = new Lorrabex.WebCapt.WebImageSaveManager();
			// The form passes itself as the logging tool, and the output path is fixed.
			this.SMan.mPrepare( Lorrabex.WebCapt.SaveMode.ToFile, 
								null, 
								"D:\\html_test.jpg", 
								5000, 
								false, 
								new WebImageTrimmingParams(), 
								false, 
								this.Browser, 
								this.tbUrl.Text, 
								true, 
								wcptTest, 
								this, 
								null, 
								null);

			// The parameters object is disposed once mPrepare has returned, before saving starts.
			wcptTest.Dispose();
			wcptTest = null;

			// After this call, the timer's mControlLoop calls carry the capture forward.
			this.SMan.mStartSave();
		}


		/**
		<summary>Paint function of pbxPreview.</summary>
		<param name="sender">Sender.</param>
		<param name="e">Event paramater.</param>
		*/
		private void PbxPreview_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (this.SMan != null)
			{
				// The preview is drawn into the box's full client rectangle; with no manager
				// nothing is drawn.
				this.SMan.mDrawPreviewImage(e.Graphics, new Rectangle(0, 0, this.pbxPreview.Width, this.pbxPreview.Height));
			}
		}



		/**
		<summary>Clean up resources.</summary>
		<param name="disposing">True if resource should be disposed.</param>
		*/
		protected override void Dispose(bool disposing)
		{
			// _mFinalize runs whether disposing is true or false, before the container and base
			// disposal.
			this._mFinalize();

			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}









		#region Windows Form Designer generated code

		/**
		<summary>Initialize components.</summary>
		*/
		private void InitializeComponent()
		{
			this.tbUrl = new System.Windows.Forms.TextBox();
			this.btGo = new System.Windows.Forms.Button();
			this.lbCurrentUrl = new System.Windows.Forms.Label();
			this.lbBrowserStatus = new System.Windows.Forms.Label();
			this.pbxPreview = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pbxPreview)).BeginInit();
			this.SuspendLayout();
			// 
			// tbUrl
			// 
			this.tbUrl.Location = new System.Drawing.Point(14, 12);
			this.tbUrl.Name = "tbUrl";
			this.tbUrl.Size = new System.Drawing.Size(788, 19);
			this.tbUrl.TabIndex = 0;
			// 
			// btGo
			// 
			this.btGo.Location = new System.Drawing.Point(810, 10);
			this.btGo.Name = "btGo";
			this.btGo.Size = new System.Drawing.Size(87, 23);
			this.btGo.TabIndex = 1;
			this.btGo.Text = "button1";
			this.btGo.UseVisualStyleBackColor = true;
			this.btGo.Click += new System.EventHandler(this.btGo_Click);
			// 
			// lbCurrentUrl
			// 
			this.lbCurrentUrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbCurrentUrl.Location = new System.Drawing.Point(14, 34);
			this.lbCurrentUrl.Name = "lbCurrentUrl";
			this.lbCurrentUrl.Size = new System.Drawing.Size(883, 20);
			this.lbCurrentUrl.TabIndex = 7;
			this.lbCurrentUrl.Text = "現在のURL: ";
			this.lbCurrentUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbBrowserStatus
			// 
			this.lbBrowserStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbBrowserStatus.Location = new System.Drawing.Point(14, 60);
			this.lbBrowserStatus.Name = "lbBrowserStatus";
			this.lbBrowserStatus.Size = new System.Drawing.Size(883, 20);
			this.lbBrowserStatus.TabIndex = 8;
			this.lbBrowserStatus.Text = "ブラウザーステータス: ";
			this.lbBrowserStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pbxPreview
			// 
			this.pbxPreview.Location = new System.Drawing.Point(15, 84);
			this.pbxPreview.Name = "pbxPreview";
			this.pbxPreview.Size = new System.Drawing.Size(882, 438);
			this.pbxPreview.TabIndex = 9;
			this.pbxPreview.TabStop = false;
			this.pbxPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.PbxPreview_Paint);
			// 
			// CaptTest
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(1008, 561);
			this.Controls.Add(this.pbxPreview);
			this.Controls.Add(this.lbCurrentUrl);
			this.Controls.Add(this.lbBrowserStatus);
			this.Controls.Add(this.btGo);
			this.Controls.Add(this.tbUrl);
			this.Name = "CaptTest";
			this.Text = "CaptTest";
			((System.ComponentModel.ISupportInitialize)(this.pbxPreview)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#region フィールド/プロパティ

		/// <summary>ブラウザー</summary>
		private Microsoft.Web.WebView2.WinForms.WebView2 Browser;

		/// <summary>ループ処理用タイマー。</summary>
		private System.Windows.Forms.Timer timerLoop;

		/// <summary>WEBイメージ保存管理インスタンス。</summary>
		private Lorrabex.WebCapt.WebImageSaveManager SMan;

		/// <summary>components</summary>
		private System.ComponentModel.IContainer components;

		/// <summary>tbUrl</summary>
		private System.Windows.Forms.TextBox tbUrl;

		/// <summary>btGo</summary>
		private System.Windows.Forms.Button btGo;

		/// <summary>lbCurrentUrl</summary>
		private System.Windows.Forms.Label lbCurrentUrl;

		/// <summary>lbBrowserStatus</summary>
		private System.Windows.Forms.Label lbBrowserStatus;

		/// <summary>pbxPreview</summary>
		private System.Windows.Forms.PictureBox pbxPreview;

		#endregion

	}
}
