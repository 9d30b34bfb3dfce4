/*
 * Shows a fixed-size About dialog with an icon, three labels and an OK button that closes it with
 * DialogResult.OK; mPrepare fills them, and without it the title and labels stay empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HtmlImageOut
{
    /// <summary>
    /// バージョン情報ダイアログ
    /// </summary>
    internal class W_Version : Form
    {
        private PictureBox pbxIcon;
        private Label lbName;
        private Label lbVersion;
        private Label lbCopyright;
        private Button btOk;

        public W_Version()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 表示内容の設定 (アイコンは null 可)
        /// </summary>
        public int mPrepare(string strName, string strVersion, string strCopyright, Icon icoIcon)
        {
            this.Text = "バージョン情報";
            this.lbName.Text = strName;
            this.lbVersion.Text = "バージョン " + strVersion;
            this.lbCopyright.Text = strCopyright;
            // ToBitmap draws the icon as a bitmap, and Zoom scales it to fit the 48 by 48 box.
            this.pbxIcon.Image = (icoIcon != null) ? icoIcon.ToBitmap() : null;
            return 0;
        }

        private void InitializeComponent()
        {
            this.pbxIcon = new PictureBox();
            this.lbName = new Label();
            this.lbVersion = new Label();
            this.lbCopyright = new Label();
            this.btOk = new Button();

            this.pbxIcon.Location = new Point(16, 16);
            this.pbxIcon.Size = new Size(48, 48);
            this.pbxIcon.SizeMode = PictureBoxSizeMode.Zoom;
            this.lbName.Location = new Point(80, 16);
            this.lbName.Size = new Size(360, 20);
            this.lbVersion.Location = new Point(80, 40);
            this.lbVersion.Size = new Size(360, 20);
            this.lbCopyright.Location = new Point(80, 64);
            this.lbCopyright.Size = new Size(360, 20);
            this.btOk.DialogResult = DialogResult.OK;
            this.btOk.Location = new Point(365, 96);
            this.btOk.Size = new Size(75, 25);
            this.btOk.Text = "OK";

            this.AcceptButton = this.btOk;
            this.ClientSize = new Size(456, 134);
            this.Controls.AddRange(new Control[] { this.pbxIcon, this.lbName, this.lbVersion, this.lbCopyright, this.btOk });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
