namespace HtmlImageOut
{
    partial class W_SelectSaveTo
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            _mFinalize();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region コンポーネント デザイナで生成されたコード
        
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.rbSaveToFile = new System.Windows.Forms.RadioButton();
            this.pnFileSettings = new System.Windows.Forms.Panel();
            this.btSetSavingFilePath = new System.Windows.Forms.Button();
            this.lbSavingFilePath = new System.Windows.Forms.Label();
            this.rbUseServer = new System.Windows.Forms.RadioButton();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btClearSavingFilePath = new System.Windows.Forms.Button();
            this.pnFileSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbSaveToFile
            // 
            this.rbSaveToFile.AutoSize = true;
            this.rbSaveToFile.Location = new System.Drawing.Point(41, 29);
            this.rbSaveToFile.Name = "rbSaveToFile";
            this.rbSaveToFile.Size = new System.Drawing.Size(124, 16);
            this.rbSaveToFile.TabIndex = 0;
            this.rbSaveToFile.TabStop = true;
            this.rbSaveToFile.Text = "ファイルに保存する(&F)";
            this.rbSaveToFile.UseVisualStyleBackColor = true;
            this.rbSaveToFile.CheckedChanged += new System.EventHandler(this.rbSaveToFile_CheckedChanged);
            // 
            // pnFileSettings
            // 
            this.pnFileSettings.Controls.Add(this.btClearSavingFilePath);
            this.pnFileSettings.Controls.Add(this.btSetSavingFilePath);
            this.pnFileSettings.Controls.Add(this.lbSavingFilePath);
            this.pnFileSettings.Location = new System.Drawing.Point(59, 51);
            this.pnFileSettings.Name = "pnFileSettings";
            this.pnFileSettings.Size = new System.Drawing.Size(419, 86);
            this.pnFileSettings.TabIndex = 1;
            // 
            // btSetSavingFilePath
            // 
            this.btSetSavingFilePath.Location = new System.Drawing.Point(208, 38);
            this.btSetSavingFilePath.Name = "btSetSavingFilePath";
            this.btSetSavingFilePath.Size = new System.Drawing.Size(111, 23);
            this.btSetSavingFilePath.TabIndex = 1;
            this.btSetSavingFilePath.Text = "参照(&R)";
            this.btSetSavingFilePath.UseVisualStyleBackColor = true;
            this.btSetSavingFilePath.Click += new System.EventHandler(this.btSetSavingFilePath_Click);
            // 
            // lbSavingFilePath
            // 
            this.lbSavingFilePath.AutoEllipsis = true;
            this.lbSavingFilePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbSavingFilePath.Location = new System.Drawing.Point(12, 10);
            this.lbSavingFilePath.Name = "lbSavingFilePath";
            this.lbSavingFilePath.Size = new System.Drawing.Size(384, 25);
            this.lbSavingFilePath.TabIndex = 0;
            this.lbSavingFilePath.Text = "label1";
            this.lbSavingFilePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbUseServer
            // 
            this.rbUseServer.AutoSize = true;
            this.rbUseServer.Location = new System.Drawing.Point(41, 148);
            this.rbUseServer.Name = "rbUseServer";
            this.rbUseServer.Size = new System.Drawing.Size(130, 16);
            this.rbUseServer.TabIndex = 2;
            this.rbUseServer.TabStop = true;
            this.rbUseServer.Text = "サーバーを使用する(&S)";
            this.rbUseServer.UseVisualStyleBackColor = true;
            this.rbUseServer.CheckedChanged += new System.EventHandler(this.rbUseServer_CheckedChanged);
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(314, 211);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(395, 211);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 4;
            this.btCancel.Text = "キャンセル";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btClearSavingFilePath
            // 
            this.btClearSavingFilePath.Location = new System.Drawing.Point(321, 38);
            this.btClearSavingFilePath.Name = "btClearSavingFilePath";
            this.btClearSavingFilePath.Size = new System.Drawing.Size(75, 23);
            this.btClearSavingFilePath.TabIndex = 2;
            this.btClearSavingFilePath.Text = "解除(&C)";
            this.btClearSavingFilePath.UseVisualStyleBackColor = true;
            this.btClearSavingFilePath.Click += new System.EventHandler(this.btClearSavingFilePath_Click);
            // 
            // W_SelectSaveTo
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(482, 246);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.rbUseServer);
            this.Controls.Add(this.pnFileSettings);
            this.Controls.Add(this.rbSaveToFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "W_SelectSaveTo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "画像の保存先";
            this.pnFileSettings.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.RadioButton rbSaveToFile;
        private System.Windows.Forms.Panel pnFileSettings;
        private System.Windows.Forms.Button btSetSavingFilePath;
        private System.Windows.Forms.Label lbSavingFilePath;
        private System.Windows.Forms.RadioButton rbUseServer;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btClearSavingFilePath;
    }
}
