/*
 * Provides a fixed-size modal options dialog that edits the reload, capture, timestamp, wait-time
 * and trimming values of a SettingParam. mSetParams reads the values out through ref getters,
 * clamps each number into its spin box's Minimum..Maximum range, and then enables or disables the
 * two sub-panels to match their checkboxes. mGetNewParam later copies every control's current
 * state back into a SettingParam, reading them whether or not their panel is enabled. The OK and
 * Cancel buttons only set DialogResult, so the caller has to load values before showing the dialog
 * and read them back once it returns.
 */
using Lorrabex.Tools;
using System;
using System.Windows.Forms;

namespace HtmlImageOut
{
	internal class W_Options : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lbReloadInterval;
		private System.Windows.Forms.NumericUpDown nudReloadInterval;
		private System.Windows.Forms.CheckBox cbUseReloading;
		private System.Windows.Forms.Label lbReloadInterval_unit;
		private System.Windows.Forms.Label lbImageSaveInterval;
		private System.Windows.Forms.NumericUpDown nudImageSaveInterval;
		private System.Windows.Forms.Label lbImageSaveInterval_Unit;
		private System.Windows.Forms.CheckBox cbDrawTimestamp;
		private System.Windows.Forms.Label lbInitialWaitTime;
		private System.Windows.Forms.NumericUpDown nudInitialWaitTime;
		private System.Windows.Forms.Label lbInitialWaitTime_Unit;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOK;
		/// <summary>
		/// Groups the reload-interval label, spin box and unit label, so that one Enabled switch in
		/// _mControlCondition greys out all three together.
		/// </summary>
		private System.Windows.Forms.Panel pnReloadInterval;
		private System.Windows.Forms.GroupBox gbOptions;
		private System.Windows.Forms.GroupBox gbTrimming;
		private System.Windows.Forms.Label lbTrimmingUnit_Right;
		private System.Windows.Forms.Label lbTrimming_Right;
		private System.Windows.Forms.NumericUpDown nudTrimming_Right;
		private System.Windows.Forms.Label lbTrimmingUnit_Left;
		private System.Windows.Forms.Label lbTrimming_Left;
		private System.Windows.Forms.NumericUpDown nudTrimming_Left;
		private System.Windows.Forms.Label lbTrimmingUnit_Bottom;
		private System.Windows.Forms.Label lbTrimming_Bottom;
		private System.Windows.Forms.NumericUpDown nudTrimming_Bottom;
		private System.Windows.Forms.Label lbTrimmingUnit_Top;
		private System.Windows.Forms.Label lbTrimming_Top;
		private System.Windows.Forms.NumericUpDown nudTrimming_Top;
		private System.Windows.Forms.CheckBox cbUseTrimming;
		/// <summary>
		/// Holds all four edge spin boxes and their labels, so that cbUseTrimming can enable or
		/// disable them in a single step.
		/// </summary>
		private System.Windows.Forms.Panel pnTrimmingArea;

		//=====================================================
		/// <summary>初期化処理。</summary>
		private void _mInitialize()
		{
		}
	
		/// <summary>終了化処理。</summary>
		private void _mFinalize()
		{
		}

		/// <summary>設定状態に起す処理。</summary>
		private int _mControlCondition()
		{
			// Disabling a panel also disables its child controls, but their values are kept and
			// are still returned by mGetNewParam.
			if (cbUseReloading.Checked)
			{
				pnReloadInterval.Enabled = true;
			}
			else
			{
				pnReloadInterval.Enabled = false;
			}
			if (cbUseTrimming.Checked)
			{
				pnTrimmingArea.Enabled = true;
			}
			else
			{
				pnTrimmingArea.Enabled = false;
			}

			// Always returns 0, and every caller discards the result.
			return (0);
		}



		//=====================================================
		//
		/// <summary>プロパティの内容を表示する。</summary>
		//
		public int mSetParams (SettingParam Params)
		{
			// Leaves every control untouched and returns 128 after writing a debug message.
			if (Params == null)
			{
				Debug.mWriteComment(Debug.enSpace.iPublic, "W_Options.mSetParams Params is null.");
				return (128);
			}

			bool			bOptionParam_UseReloading		= false;						//!< リロードを行う？
			int				iOptionParam_ReloadInterval		= 0;							//!< 再読込の間隔(秒)
			int				iOptionParam_ImageSaveInterval	= 0;							//!< キャプチャーの間隔(秒)
			bool			bOptionParam_UseTimeStamp		= false;
			int				iOptionParam_InitialWaitTime	= 0;							//!< Webページの読み込み完了後、キャプチャーまでの待機時間(秒)
			// The locals must be assigned before they can be passed by ref, and the getter's
			// return value is ignored.
			_ = Params.mGetOptionParams(ref bOptionParam_UseReloading,		ref iOptionParam_ReloadInterval,
									ref iOptionParam_ImageSaveInterval,     ref bOptionParam_UseTimeStamp, 
									ref iOptionParam_InitialWaitTime       );

			bool			bTrimmingParam_UseTrimming		= false;						//!< トリミングを有効？
			int				iTrimmingParam_Top				= 0;							//!< 上端
			int				iTrimmingParam_Bottom			= 0;							//!< 下端
			int				iTrimmingParam_Left				= 0;							//!< 左端
			int				iTrimmingParam_Right				= 0;							//!< 右端
			_ = Params.mGetTrimmingParams(ref bTrimmingParam_UseTrimming, ref iTrimmingParam_Top,
									ref iTrimmingParam_Bottom,	ref iTrimmingParam_Left, ref iTrimmingParam_Right);

			//表示更新
			cbUseReloading.Checked = bOptionParam_UseReloading;

			// Assigning NumericUpDown.Value outside Minimum..Maximum throws, so each value is
			// clamped first. With this control's range of 5..3600, a stored 2 shows as 5 and 7200
			// shows as 3600.
			if (iOptionParam_ReloadInterval < nudReloadInterval.Minimum)
			{
				nudReloadInterval.Value = nudReloadInterval.Minimum;
			}
			else
			{
				if (nudReloadInterval.Maximum < iOptionParam_ReloadInterval)
				{
					nudReloadInterval.Value = nudReloadInterval.Maximum;
				}
				else
				{
					nudReloadInterval.Value = iOptionParam_ReloadInterval;
				}
			}

			// The range here is 2..600, so a stored 0 shows as 2 and 900 shows as 600.
			if (iOptionParam_ImageSaveInterval < nudImageSaveInterval.Minimum)
			{
				nudImageSaveInterval.Value = nudImageSaveInterval.Minimum;
			}
			else
			{
				if (nudImageSaveInterval.Maximum < iOptionParam_ImageSaveInterval)
				{
					nudImageSaveInterval.Value = nudImageSaveInterval.Maximum;
				}
				else
				{
					nudImageSaveInterval.Value = iOptionParam_ImageSaveInterval;
				}
			}

			cbDrawTimestamp.Checked = bOptionParam_UseTimeStamp;

			// Minimum is never set, so it keeps the control default of 0 while Maximum is 5. A
			// stored 10 shows as 5.
			if (iOptionParam_InitialWaitTime < nudInitialWaitTime.Minimum)
			{
				nudInitialWaitTime.Value = nudInitialWaitTime.Minimum;
			}
			else
			{
				if (nudInitialWaitTime.Maximum < iOptionParam_InitialWaitTime)
				{
					nudInitialWaitTime.Value = nudInitialWaitTime.Maximum;
				}
				else
				{
					nudInitialWaitTime.Value = iOptionParam_InitialWaitTime;
				}
			}

			// Setting Checked raises CheckedChanged only when the value actually changes, which is
			// why _mControlCondition is still called explicitly at the end to sync both panels.
			cbUseTrimming.Checked = bTrimmingParam_UseTrimming;

			// The value is converted to decimal once and reused for both comparisons. Every
			// trimming spin box runs 0..10000, so a stored -3 shows as 0 and 12000 shows as 10000.
			decimal iWkValue = (decimal)iTrimmingParam_Top;
			if (iWkValue < nudTrimming_Top.Minimum)
			{
				nudTrimming_Top.Value = nudTrimming_Top.Minimum;
			}
			else
			{
				if (nudTrimming_Top.Maximum < iWkValue)
				{
					nudTrimming_Top.Value = nudTrimming_Top.Maximum;
				}
				else
				{
					nudTrimming_Top.Value = iWkValue;
				}
			}

			iWkValue = (decimal)iTrimmingParam_Bottom;
			if (iWkValue < nudTrimming_Bottom.Minimum)
			{
				nudTrimming_Bottom.Value = nudTrimming_Bottom.Minimum;
			}
			else
			{
				if (nudTrimming_Bottom.Maximum < iWkValue)
				{
					nudTrimming_Bottom.Value = nudTrimming_Bottom.Maximum;
				}
				else
				{
					nudTrimming_Bottom.Value = iWkValue;
				}
			}

			iWkValue = (decimal)iTrimmingParam_Left;
			if (iWkValue < nudTrimming_Left.Minimum)
			{
				nudTrimming_Left.Value = nudTrimming_Left.Minimum;
			}
			else
			{
				if (nudTrimming_Left.Maximum < iWkValue)
				{
					nudTrimming_Left.Value = nudTrimming_Left.Maximum;
				}
				else
				{
					nudTrimming_Left.Value = iWkValue;
				}
			}

			iWkValue = (decimal)iTrimmingParam_Right;
			if (iWkValue < nudTrimming_Right.Minimum)
			{
				nudTrimming_Right.Value = nudTrimming_Right.Minimum;
			}
			else
			{
				if (nudTrimming_Right.Maximum < iWkValue)
				{
					nudTrimming_Right.Value = nudTrimming_Right.Maximum;
				}
				else
				{
					nudTrimming_Right.Value = iWkValue;
				}
			}

			//画面状態起す
			_ = _mControlCondition();

			return (0);
		}


		//=====================================================
		//
		/// <summary>更新値を取得する。</summary>
		//
		public int mGetNewParam (SettingParam OutParams)
		{
			// Returns 128 without writing anything to OutParams.
			if (OutParams == null)
			{
				Debug.mWriteComment(Debug.enSpace.iPublic, "W_Options.mGetNewParam OutParams is null.");
				return (128);
			}

			bool	bOptionParam_UseReloading		= cbUseReloading.Checked;
			// The decimal to int casts truncate toward zero, and the spin boxes' ranges keep every
			// result within int.
			int		iOptionParam_ReloadInterval		= (int)nudReloadInterval.Value;
			int		iOptionParam_ImageSaveInterval	= (int)nudImageSaveInterval.Value;
			bool	bOptionParam_UseTimeStamp		= cbDrawTimestamp.Checked;
			int		iOptionParam_InitialWaitTime	= (int)nudInitialWaitTime.Value;

			// Values are written even when their panel is disabled, and the setter's return value
			// is ignored.
			_ = OutParams.mSetOptionParams(bOptionParam_UseReloading, iOptionParam_ReloadInterval,
									iOptionParam_ImageSaveInterval, bOptionParam_UseTimeStamp,
									iOptionParam_InitialWaitTime		);

			bool	bTrimmingParam_UseTrimming		= cbUseTrimming.Checked;
			int		iTrimmingParam_Top				= (int)nudTrimming_Top.Value;
			int		iTrimmingParam_Bottom			= (int)nudTrimming_Bottom.Value;
			int		iTrimmingParam_Left				= (int)nudTrimming_Left.Value;
			int		iTrimmingParam_Right				= (int)nudTrimming_Right.Value;

			_ = OutParams.mSetTrimmingParams(bTrimmingParam_UseTrimming, iTrimmingParam_Top,
										iTrimmingParam_Bottom, iTrimmingParam_Left, iTrimmingParam_Right);

			return (0);
		}




		//=====================================================
		//
		/// <summary>constructor</summary>
		//
		public W_Options()
		{
			// InitializeComponent has to run first so that the controls exist before any further
			// setup touches them.
			InitializeComponent();
			_mInitialize();
		}

		//=====================================================
		//
		/// <summary>[再読込みを使用する]変更イベント</summary>
		//
		private void CbUseReloading_CheckedChanged(object sender, EventArgs e)
		{
			//設定状態に起す
			_ = _mControlCondition();
		}

		//=====================================================
		//
		/// <summary>[トリミングを有効にする]変更イベント</summary>
		//
		private void cbUseTrimming_CheckedChanged(object sender, EventArgs e)
		{
			//設定状態に起す
			_ = _mControlCondition();
		}

		//=====================================================
		//
		/// <summary>後始末</summary>
		//
		protected override void Dispose(bool disposing)
		{
			// Runs before the base disposal and whatever the disposing flag is.
			_mFinalize();

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//=====================================================
		//
		/// <summary>クライアント領域部分の作成と配置</summary>
		//
		private void InitializeComponent()
		{
			this.lbReloadInterval = new System.Windows.Forms.Label();
			this.nudReloadInterval = new System.Windows.Forms.NumericUpDown();
			this.cbUseReloading = new System.Windows.Forms.CheckBox();
			this.lbReloadInterval_unit = new System.Windows.Forms.Label();
			this.lbImageSaveInterval = new System.Windows.Forms.Label();
			this.nudImageSaveInterval = new System.Windows.Forms.NumericUpDown();
			this.lbImageSaveInterval_Unit = new System.Windows.Forms.Label();
			this.cbDrawTimestamp = new System.Windows.Forms.CheckBox();
			this.lbInitialWaitTime = new System.Windows.Forms.Label();
			this.nudInitialWaitTime = new System.Windows.Forms.NumericUpDown();
			this.lbInitialWaitTime_Unit = new System.Windows.Forms.Label();
			this.btCancel = new System.Windows.Forms.Button();
			this.btOK = new System.Windows.Forms.Button();
			this.pnReloadInterval = new System.Windows.Forms.Panel();
			this.gbOptions = new System.Windows.Forms.GroupBox();
			this.gbTrimming = new System.Windows.Forms.GroupBox();
			this.pnTrimmingArea = new System.Windows.Forms.Panel();
			this.lbTrimming_Top = new System.Windows.Forms.Label();
			this.lbTrimmingUnit_Right = new System.Windows.Forms.Label();
			this.nudTrimming_Top = new System.Windows.Forms.NumericUpDown();
			this.lbTrimming_Right = new System.Windows.Forms.Label();
			this.lbTrimmingUnit_Top = new System.Windows.Forms.Label();
			this.nudTrimming_Right = new System.Windows.Forms.NumericUpDown();
			this.nudTrimming_Bottom = new System.Windows.Forms.NumericUpDown();
			this.lbTrimmingUnit_Left = new System.Windows.Forms.Label();
			this.lbTrimming_Bottom = new System.Windows.Forms.Label();
			this.lbTrimming_Left = new System.Windows.Forms.Label();
			this.lbTrimmingUnit_Bottom = new System.Windows.Forms.Label();
			this.nudTrimming_Left = new System.Windows.Forms.NumericUpDown();
			this.cbUseTrimming = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.nudReloadInterval)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudImageSaveInterval)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudInitialWaitTime)).BeginInit();
			this.pnReloadInterval.SuspendLayout();
			this.gbOptions.SuspendLayout();
			this.gbTrimming.SuspendLayout();
			this.pnTrimmingArea.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudTrimming_Top)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTrimming_Right)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTrimming_Bottom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTrimming_Left)).BeginInit();
			this.SuspendLayout();
			// 
			// lbReloadInterval
			// 
			this.lbReloadInterval.AutoSize = true;
			this.lbReloadInterval.Location = new System.Drawing.Point(41, 5);
			this.lbReloadInterval.Name = "lbReloadInterval";
			this.lbReloadInterval.Size = new System.Drawing.Size(149, 12);
			this.lbReloadInterval.TabIndex = 1;
			this.lbReloadInterval.Text = "Webページ再読み込み間隔(&I)";
			// 
			// nudReloadInterval
			// 
			this.nudReloadInterval.Location = new System.Drawing.Point(217, 3);
			this.nudReloadInterval.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
			this.nudReloadInterval.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.nudReloadInterval.Name = "nudReloadInterval";
			this.nudReloadInterval.Size = new System.Drawing.Size(54, 19);
			this.nudReloadInterval.TabIndex = 2;
			this.nudReloadInterval.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
			// 
			// cbUseReloading
			// 
			this.cbUseReloading.AutoSize = true;
			this.cbUseReloading.Location = new System.Drawing.Point(17, 22);
			this.cbUseReloading.Name = "cbUseReloading";
			this.cbUseReloading.Size = new System.Drawing.Size(273, 16);
			this.cbUseReloading.TabIndex = 0;
			this.cbUseReloading.Text = "指定された間隔でWebページの再読み込みを行う(&R)";
			this.cbUseReloading.UseVisualStyleBackColor = true;
			this.cbUseReloading.CheckedChanged += new System.EventHandler(this.CbUseReloading_CheckedChanged);
			// 
			// lbReloadInterval_unit
			// 
			this.lbReloadInterval_unit.AutoSize = true;
			this.lbReloadInterval_unit.Location = new System.Drawing.Point(277, 5);
			this.lbReloadInterval_unit.Name = "lbReloadInterval_unit";
			this.lbReloadInterval_unit.Size = new System.Drawing.Size(17, 12);
			this.lbReloadInterval_unit.TabIndex = 3;
			this.lbReloadInterval_unit.Text = "秒";
			// 
			// lbImageSaveInterval
			// 
			this.lbImageSaveInterval.AutoSize = true;
			this.lbImageSaveInterval.Location = new System.Drawing.Point(17, 98);
			this.lbImageSaveInterval.Name = "lbImageSaveInterval";
			this.lbImageSaveInterval.Size = new System.Drawing.Size(108, 12);
			this.lbImageSaveInterval.TabIndex = 4;
			this.lbImageSaveInterval.Text = "キャプチャーの間隔(&S)";
			// 
			// nudImageSaveInterval
			// 
			this.nudImageSaveInterval.Location = new System.Drawing.Point(236, 96);
			this.nudImageSaveInterval.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
			this.nudImageSaveInterval.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.nudImageSaveInterval.Name = "nudImageSaveInterval";
			this.nudImageSaveInterval.Size = new System.Drawing.Size(54, 19);
			this.nudImageSaveInterval.TabIndex = 5;
			this.nudImageSaveInterval.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// lbImageSaveInterval_Unit
			// 
			this.lbImageSaveInterval_Unit.AutoSize = true;
			this.lbImageSaveInterval_Unit.Location = new System.Drawing.Point(296, 98);
			this.lbImageSaveInterval_Unit.Name = "lbImageSaveInterval_Unit";
			this.lbImageSaveInterval_Unit.Size = new System.Drawing.Size(17, 12);
			this.lbImageSaveInterval_Unit.TabIndex = 6;
			this.lbImageSaveInterval_Unit.Text = "秒";
			// 
			// cbDrawTimestamp
			// 
			this.cbDrawTimestamp.AutoSize = true;
			this.cbDrawTimestamp.Location = new System.Drawing.Point(17, 143);
			this.cbDrawTimestamp.Name = "cbDrawTimestamp";
			this.cbDrawTimestamp.Size = new System.Drawing.Size(167, 16);
			this.cbDrawTimestamp.TabIndex = 7;
			this.cbDrawTimestamp.Text = "タイムスタンプを画像に記入(&T)";
			this.cbDrawTimestamp.UseVisualStyleBackColor = true;
			// 
			// lbInitialWaitTime
			// 
			this.lbInitialWaitTime.AutoSize = true;
			this.lbInitialWaitTime.Location = new System.Drawing.Point(15, 187);
			this.lbInitialWaitTime.Name = "lbInitialWaitTime";
			this.lbInitialWaitTime.Size = new System.Drawing.Size(210, 12);
			this.lbInitialWaitTime.TabIndex = 8;
			this.lbInitialWaitTime.Text = "Webページ読み込み完了後の待ち時間(&W)";
			// 
			// nudInitialWaitTime
			// 
			this.nudInitialWaitTime.Location = new System.Drawing.Point(235, 185);
			this.nudInitialWaitTime.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.nudInitialWaitTime.Name = "nudInitialWaitTime";
			this.nudInitialWaitTime.Size = new System.Drawing.Size(54, 19);
			this.nudInitialWaitTime.TabIndex = 9;
			this.nudInitialWaitTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// lbInitialWaitTime_Unit
			// 
			this.lbInitialWaitTime_Unit.AutoSize = true;
			this.lbInitialWaitTime_Unit.Location = new System.Drawing.Point(295, 187);
			this.lbInitialWaitTime_Unit.Name = "lbInitialWaitTime_Unit";
			this.lbInitialWaitTime_Unit.Size = new System.Drawing.Size(17, 12);
			this.lbInitialWaitTime_Unit.TabIndex = 10;
			this.lbInitialWaitTime_Unit.Text = "秒";
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(313, 402);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 12;
			this.btCancel.Text = "キャンセル";
			this.btCancel.UseVisualStyleBackColor = true;
			// 
			// btOK
			// 
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(232, 402);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 11;
			this.btOK.Text = "決定";
			this.btOK.UseVisualStyleBackColor = true;
			// 
			// pnReloadInterval
			// 
			this.pnReloadInterval.Controls.Add(this.lbReloadInterval);
			this.pnReloadInterval.Controls.Add(this.nudReloadInterval);
			this.pnReloadInterval.Controls.Add(this.lbReloadInterval_unit);
			this.pnReloadInterval.Location = new System.Drawing.Point(19, 44);
			this.pnReloadInterval.Name = "pnReloadInterval";
			this.pnReloadInterval.Size = new System.Drawing.Size(330, 36);
			this.pnReloadInterval.TabIndex = 1;
			// 
			// gbOptions
			// 
			this.gbOptions.Controls.Add(this.cbUseReloading);
			this.gbOptions.Controls.Add(this.pnReloadInterval);
			this.gbOptions.Controls.Add(this.lbImageSaveInterval);
			this.gbOptions.Controls.Add(this.lbInitialWaitTime_Unit);
			this.gbOptions.Controls.Add(this.nudImageSaveInterval);
			this.gbOptions.Controls.Add(this.nudInitialWaitTime);
			this.gbOptions.Controls.Add(this.lbImageSaveInterval_Unit);
			this.gbOptions.Controls.Add(this.lbInitialWaitTime);
			this.gbOptions.Controls.Add(this.cbDrawTimestamp);
			this.gbOptions.Location = new System.Drawing.Point(12, 12);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = new System.Drawing.Size(376, 234);
			this.gbOptions.TabIndex = 0;
			this.gbOptions.TabStop = false;
			this.gbOptions.Text = "オプションの設定";
			// 
			// gbTrimming
			// 
			this.gbTrimming.Controls.Add(this.pnTrimmingArea);
			this.gbTrimming.Controls.Add(this.cbUseTrimming);
			this.gbTrimming.Location = new System.Drawing.Point(12, 264);
			this.gbTrimming.Name = "gbTrimming";
			this.gbTrimming.Size = new System.Drawing.Size(376, 123);
			this.gbTrimming.TabIndex = 1;
			this.gbTrimming.TabStop = false;
			this.gbTrimming.Text = "キャプチャー画像のトリミング";
			// 
			// pnTrimmingArea
			// 
			this.pnTrimmingArea.Controls.Add(this.lbTrimming_Top);
			this.pnTrimmingArea.Controls.Add(this.lbTrimmingUnit_Right);
			this.pnTrimmingArea.Controls.Add(this.nudTrimming_Top);
			this.pnTrimmingArea.Controls.Add(this.lbTrimming_Right);
			this.pnTrimmingArea.Controls.Add(this.lbTrimmingUnit_Top);
			this.pnTrimmingArea.Controls.Add(this.nudTrimming_Right);
			this.pnTrimmingArea.Controls.Add(this.nudTrimming_Bottom);
			this.pnTrimmingArea.Controls.Add(this.lbTrimmingUnit_Left);
			this.pnTrimmingArea.Controls.Add(this.lbTrimming_Bottom);
			this.pnTrimmingArea.Controls.Add(this.lbTrimming_Left);
			this.pnTrimmingArea.Controls.Add(this.lbTrimmingUnit_Bottom);
			this.pnTrimmingArea.Controls.Add(this.nudTrimming_Left);
			this.pnTrimmingArea.Location = new System.Drawing.Point(17, 45);
			this.pnTrimmingArea.Name = "pnTrimmingArea";
			this.pnTrimmingArea.Size = new System.Drawing.Size(344, 72);
			this.pnTrimmingArea.TabIndex = 13;
			// 
			// lbTrimming_Top
			// 
			this.lbTrimming_Top.AutoSize = true;
			this.lbTrimming_Top.Location = new System.Drawing.Point(18, 9);
			this.lbTrimming_Top.Name = "lbTrimming_Top";
			this.lbTrimming_Top.Size = new System.Drawing.Size(17, 12);
			this.lbTrimming_Top.TabIndex = 1;
			this.lbTrimming_Top.Text = "上";
			// 
			// lbTrimmingUnit_Right
			// 
			this.lbTrimmingUnit_Right.AutoSize = true;
			this.lbTrimmingUnit_Right.Location = new System.Drawing.Point(286, 43);
			this.lbTrimmingUnit_Right.Name = "lbTrimmingUnit_Right";
			this.lbTrimmingUnit_Right.Size = new System.Drawing.Size(42, 12);
			this.lbTrimmingUnit_Right.TabIndex = 12;
			this.lbTrimmingUnit_Right.Text = "ピクセル";
			// 
			// nudTrimming_Top
			// 
			this.nudTrimming_Top.Location = new System.Drawing.Point(49, 7);
			this.nudTrimming_Top.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.nudTrimming_Top.Name = "nudTrimming_Top";
			this.nudTrimming_Top.Size = new System.Drawing.Size(61, 19);
			this.nudTrimming_Top.TabIndex = 2;
			// 
			// lbTrimming_Right
			// 
			this.lbTrimming_Right.AutoSize = true;
			this.lbTrimming_Right.Location = new System.Drawing.Point(188, 43);
			this.lbTrimming_Right.Name = "lbTrimming_Right";
			this.lbTrimming_Right.Size = new System.Drawing.Size(17, 12);
			this.lbTrimming_Right.TabIndex = 10;
			this.lbTrimming_Right.Text = "右";
			// 
			// lbTrimmingUnit_Top
			// 
			this.lbTrimmingUnit_Top.AutoSize = true;
			this.lbTrimmingUnit_Top.Location = new System.Drawing.Point(116, 9);
			this.lbTrimmingUnit_Top.Name = "lbTrimmingUnit_Top";
			this.lbTrimmingUnit_Top.Size = new System.Drawing.Size(42, 12);
			this.lbTrimmingUnit_Top.TabIndex = 3;
			this.lbTrimmingUnit_Top.Text = "ピクセル";
			// 
			// nudTrimming_Right
			// 
			this.nudTrimming_Right.Location = new System.Drawing.Point(219, 41);
			this.nudTrimming_Right.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.nudTrimming_Right.Name = "nudTrimming_Right";
			this.nudTrimming_Right.Size = new System.Drawing.Size(61, 19);
			this.nudTrimming_Right.TabIndex = 11;
			// 
			// nudTrimming_Bottom
			// 
			this.nudTrimming_Bottom.Location = new System.Drawing.Point(219, 7);
			this.nudTrimming_Bottom.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.nudTrimming_Bottom.Name = "nudTrimming_Bottom";
			this.nudTrimming_Bottom.Size = new System.Drawing.Size(61, 19);
			this.nudTrimming_Bottom.TabIndex = 5;
			// 
			// lbTrimmingUnit_Left
			// 
			this.lbTrimmingUnit_Left.AutoSize = true;
			this.lbTrimmingUnit_Left.Location = new System.Drawing.Point(116, 43);
			this.lbTrimmingUnit_Left.Name = "lbTrimmingUnit_Left";
			this.lbTrimmingUnit_Left.Size = new System.Drawing.Size(42, 12);
			this.lbTrimmingUnit_Left.TabIndex = 9;
			this.lbTrimmingUnit_Left.Text = "ピクセル";
			// 
			// lbTrimming_Bottom
			// 
			this.lbTrimming_Bottom.AutoSize = true;
			this.lbTrimming_Bottom.Location = new System.Drawing.Point(188, 9);
			this.lbTrimming_Bottom.Name = "lbTrimming_Bottom";
			this.lbTrimming_Bottom.Size = new System.Drawing.Size(17, 12);
			this.lbTrimming_Bottom.TabIndex = 4;
			this.lbTrimming_Bottom.Text = "下";
			// 
			// lbTrimming_Left
			// 
			this.lbTrimming_Left.AutoSize = true;
			this.lbTrimming_Left.Location = new System.Drawing.Point(18, 43);
			this.lbTrimming_Left.Name = "lbTrimming_Left";
			this.lbTrimming_Left.Size = new System.Drawing.Size(17, 12);
			this.lbTrimming_Left.TabIndex = 7;
			this.lbTrimming_Left.Text = "左";
			// 
			// lbTrimmingUnit_Bottom
			// 
			this.lbTrimmingUnit_Bottom.AutoSize = true;
			this.lbTrimmingUnit_Bottom.Location = new System.Drawing.Point(286, 9);
			this.lbTrimmingUnit_Bottom.Name = "lbTrimmingUnit_Bottom";
			this.lbTrimmingUnit_Bottom.Size = new System.Drawing.Size(42, 12);
			this.lbTrimmingUnit_Bottom.TabIndex = 6;
			this.lbTrimmingUnit_Bottom.Text = "ピクセル";
			// 
			// nudTrimming_Left
			// 
			this.nudTrimming_Left.Location = new System.Drawing.Point(49, 41);
			this.nudTrimming_Left.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.nudTrimming_Left.Name = "nudTrimming_Left";
			this.nudTrimming_Left.Size = new System.Drawing.Size(61, 19);
			this.nudTrimming_Left.TabIndex = 8;
			// 
			// cbUseTrimming
			// 
			this.cbUseTrimming.AutoSize = true;
			this.cbUseTrimming.Location = new System.Drawing.Point(17, 23);
			this.cbUseTrimming.Name = "cbUseTrimming";
			this.cbUseTrimming.Size = new System.Drawing.Size(141, 16);
			this.cbUseTrimming.TabIndex = 0;
			this.cbUseTrimming.Text = "トリミングを有効にする(&U)";
			this.cbUseTrimming.UseVisualStyleBackColor = true;
			this.cbUseTrimming.CheckedChanged += new System.EventHandler(this.cbUseTrimming_CheckedChanged);
			// 
			// W_Options
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(400, 437);
			this.Controls.Add(this.gbTrimming);
			this.Controls.Add(this.gbOptions);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "W_Options";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "オプション";
			((System.ComponentModel.ISupportInitialize)(this.nudReloadInterval)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudImageSaveInterval)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudInitialWaitTime)).EndInit();
			this.pnReloadInterval.ResumeLayout(false);
			this.pnReloadInterval.PerformLayout();
			this.gbOptions.ResumeLayout(false);
			this.gbOptions.PerformLayout();
			this.gbTrimming.ResumeLayout(false);
			this.gbTrimming.PerformLayout();
			this.pnTrimmingArea.ResumeLayout(false);
			this.pnTrimmingArea.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudTrimming_Top)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTrimming_Right)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTrimming_Bottom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTrimming_Left)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
