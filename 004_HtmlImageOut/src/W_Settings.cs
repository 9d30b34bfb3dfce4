/*
 * Handles the events of the settings dialog. Checkbox and radio changes re-run the shared helpers
 * that enable or show the dependent proxy and server controls. The user-list buttons edit
 * lbxServerUsers in place, and OK checks the server port before closing. Two small item classes
 * carry values in the combo box and list box, and their ToString gives the shown text.
 * mSetSettingParam should run before users are added, because the add handler passes the strRealm
 * it stores.
 */
using System;
using System.Windows.Forms;

namespace HtmlImageOut
{
    internal partial class W_Settings : Form
    {
        /// <summary>
        /// Combo box item pairing a BrowserVersion with its display label.
        /// </summary>
        private class cbx_Item_BrowserVersion
        {
            public      BrowserVersion  bvVersion;
            public      string          strVersion;

            /// <summary>
            /// The combo box draws items through ToString, so only the label is shown.
            /// </summary>
            public override string ToString()
            {
                return strVersion;
            }
        }

        /// <summary>
        /// List box item holding a user name with the hash from W_AddServerAuthUser;
        /// mGetNewSettingParam reads both back in list order.
        /// </summary>
        private class lbx_Item_ServerAuthUsers
        {
            public      string          strUserName;
            public      string          strHash;

            /// <summary>
            /// Only the name is displayed; the hash stays hidden in the item.
            /// </summary>
            public override string ToString()
            {
                return strUserName;
            }
        }

        // CheckedChanged: cbProxyUseIESettings
        private void CbProxyUseIESettings_CheckedChanged(object sender, EventArgs e)
        {
            // Recomputes every proxy control's enabled state from both checkboxes, so either
            // handler gives the same result.
            _mSetProxyControlCondition();
        }

        // CheckedChanged: cbProxyUse
        private void CbProxyUse_CheckedChanged(object sender, EventArgs e)
        {
            _mSetProxyControlCondition();
        }

        // Click:btRemoveUserData
        private void btRemoveUserData_Click(object sender, EventArgs e)
        {
            // Only records the choice; nothing is deleted here, and the caller reads the flag
            // through mGetIsRemoveUserDataStartupSelected.
            DialogResult res = MessageBox.Show("次回起動時にユーザーデータを削除します。続行しますか？","確認", MessageBoxButtons.YesNo);
            if(res == DialogResult.Yes)
            {
                // Nothing in this file sets the flag back, so a later No keeps an earlier Yes.
                bRemoveUserDataStartupSelected = true;
            }
        }


        // CheckedChanged:rbServerOff
        private void rbServerOff_CheckedChanged(object sender, EventArgs e)
        {
            // All three radio handlers share one helper, which reads whichever button is now
            // checked.
            _mSetServerControlCondition();
        }
        // CheckedChanged:rbServerSendLocal
        private void rbServerSendLocal_CheckedChanged(object sender, EventArgs e)
        {
            _mSetServerControlCondition();
        }
        // CheckedChanged:rbServerSendNetwork
        private void rbServerSendNetwork_CheckedChanged(object sender, EventArgs e)
        {
            _mSetServerControlCondition();
        }

        // Click:btServerDefaultPort
        private void btServerDefaultPort_Click(object sender, EventArgs e)
        {
            tbServerPort.Text           = iDEFAULT_SERVER_PORT.ToString();
        }

        // Click:btOK
        private void btOK_Click(object sender, EventArgs e)
        {
            int iTmpPort = -1;
            // A non-numeric entry, such as an empty box, fails here.
            bool bRes = int.TryParse(tbServerPort.Text, out iTmpPort);
            if(bRes == false)
            {
                MessageBox.Show("サーバーのポート番号が不正です。", "エラー");
                tbServerPort.Text   = iDEFAULT_SERVER_PORT.ToString();
                // Returning without setting DialogResult keeps the dialog open, with the default
                // port restored for the user to review.
                return;
            }
            // Accepts only 1 to 65535; for example 0 or 70000 is rejected and the text is reset to
            // 7544.
            if((iTmpPort < 1) || ( 65535 < iTmpPort))
            {
                MessageBox.Show("サーバーのポート番号が不正です。", "エラー");
                tbServerPort.Text           = iDEFAULT_SERVER_PORT.ToString();
                return;
            }
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }


        // Click:btServerCredAdd
        private void btServerCredAdd_Click(object sender, EventArgs e)
        {
            // Ask new auth user name and pass
            W_AddServerAuthUser _W_AddServerAuthUser = new W_AddServerAuthUser();
            DialogResult res = _W_AddServerAuthUser.ShowDialog();
            if(res != DialogResult.OK)
            {
                _W_AddServerAuthUser.Dispose();
                return;
            }
            String strUserName = "";
            String strHash = "";
            _W_AddServerAuthUser.mGetNewUser(strRealm, ref strUserName, ref strHash);
            _W_AddServerAuthUser.Dispose();

            // Rejects the user when 10 are already listed, after the user has filled in the
            // dialog.
            if(lbxServerUsers.Items.Count > (iMAX_SERVER_MAX_AUTH-1))
            {
                MessageBox.Show("ERROR", "エラー");
                return;
            }

            lbx_Item_ServerAuthUsers _lbx_Item_ServerAuthUsers = new lbx_Item_ServerAuthUsers();
            _lbx_Item_ServerAuthUsers.strUserName = strUserName;
            _lbx_Item_ServerAuthUsers.strHash = strHash;
            lbxServerUsers.Items.Add(_lbx_Item_ServerAuthUsers);
            // Selecting the new item fires SelectedIndexChanged, which refreshes the button
            // states.
            lbxServerUsers.SelectedIndex = lbxServerUsers.Items.Count -1;
        }


        // Click:btServerCredRemove
        private void btServerCredRemove_Click(object sender, EventArgs e)
        {
            if(lbxServerUsers.SelectedIndex == -1)
            {
                MessageBox.Show("ERROR", "エラー");
                return;
            }
            lbxServerUsers.Items.RemoveAt(lbxServerUsers.SelectedIndex);
        }

        // Click:btServerCredUp
        private void btServerCredUp_Click(object sender, EventArgs e)
        {
            int _index = lbxServerUsers.SelectedIndex;
            if(_index == -1)
            {
                MessageBox.Show("ERROR", "エラー");
                return;
            }

            lbx_Item_ServerAuthUsers _lbx_Item_ServerAuthUsers = (lbx_Item_ServerAuthUsers)lbxServerUsers.Items[_index];
            lbxServerUsers.Items.RemoveAt(_index);
            // The up button is disabled for the first item, so the index here is at least 1. For
            // example, the item at index 2 moves to index 1.
            lbxServerUsers.Items.Insert(_index -1 , _lbx_Item_ServerAuthUsers);
            lbxServerUsers.SelectedIndex = _index -1;
        }

        // Click:btServerCredDown
        private void btServerCredDown_Click(object sender, EventArgs e)
        {
            int _index = lbxServerUsers.SelectedIndex;
            if (_index == -1)
            {
                MessageBox.Show("ERROR", "エラー");
                return;
            }

            lbx_Item_ServerAuthUsers _lbx_Item_ServerAuthUsers = (lbx_Item_ServerAuthUsers)lbxServerUsers.Items[_index];
            lbxServerUsers.Items.RemoveAt(_index);
            lbxServerUsers.Items.Insert(_index + 1, _lbx_Item_ServerAuthUsers);
            // Selection follows the moved item. The down button is disabled for the last item, so
            // index + 1 stays within the list.
            lbxServerUsers.SelectedIndex = _index + 1;
        }

        // SelectedIndexChanged: lbxServerUsers
        private void lbxServerUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            _mSetServerAuthControlCondition();
        }
    }
}
