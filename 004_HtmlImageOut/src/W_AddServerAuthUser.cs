/*
 * Dialog that asks for a user name and password. OK closes it only when the name is not empty, and
 * the caller then reads the name and the MD5 hex hash of "name:realm:password" through
 * mGetNewUser.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Lorrabex.Tools;

namespace HtmlImageOut
{
    /// <summary>
    /// サーバー認証ユーザーの追加ダイアログ
    /// </summary>
    internal class W_AddServerAuthUser : Form
    {
        private Label lbUserName;
        private TextBox tbUserName;
        private Label lbPassword;
        private TextBox tbPassword;
        private Button btOk;
        private Button btCancel;

        public W_AddServerAuthUser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 入力されたユーザー名と、ハッシュ (HTTP Digest の HA1: "ユーザー名:レルム:パスワード" の MD5、小文字16進)
        /// </summary>
        public int mGetNewUser(string strRealm, ref string strOutUserName, ref string strOutHash)
        {
            strOutUserName = tbUserName.Text;
            // For example, user "a", realm "r" and password "p" hash the UTF-8 bytes of "a:r:p";
            // the new stream starts at position 0, so the whole text is hashed.
            strOutHash = FileHelper.mGetStreamHashMD5HexString(new MemoryStream(Encoding.UTF8.GetBytes(tbUserName.Text + ":" + strRealm + ":" + tbPassword.Text)));
            return 0;
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            if (tbUserName.Text == "")
            {
                MessageBox.Show("ユーザー名を入力してください。", "エラー");
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lbUserName = new Label();
            this.tbUserName = new TextBox();
            this.lbPassword = new Label();
            this.tbPassword = new TextBox();
            this.btOk = new Button();
            this.btCancel = new Button();

            this.lbUserName.Location = new Point(12, 15);
            this.lbUserName.Size = new Size(90, 20);
            this.lbUserName.Text = "ユーザー名(&U)";
            this.tbUserName.Location = new Point(110, 12);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new Size(200, 20);
            this.lbPassword.Location = new Point(12, 45);
            this.lbPassword.Size = new Size(90, 20);
            this.lbPassword.Text = "パスワード(&P)";
            this.tbPassword.Location = new Point(110, 42);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new Size(200, 20);
            this.tbPassword.UseSystemPasswordChar = true;
            this.btOk.Location = new Point(154, 78);
            this.btOk.Name = "btOk";
            this.btOk.Size = new Size(75, 25);
            this.btOk.Text = "OK";
            this.btOk.Click += new EventHandler(this.btOk_Click);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(235, 78);
            this.btCancel.Size = new Size(75, 25);
            this.btCancel.Text = "キャンセル";

            this.AcceptButton = this.btOk;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(324, 115);
            this.Controls.AddRange(new Control[] { this.lbUserName, this.tbUserName, this.lbPassword, this.tbPassword, this.btOk, this.btCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "サーバー認証ユーザーの追加";
        }
    }
}
