using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace HtmlImageOut
{
    internal partial class W_Settings
    {
        private readonly int iMAX_SERVER_MAX_AUTH      = 10;
        private readonly int iDEFAULT_SERVER_PORT      = 7544;

        private String strRealm;
        private bool bRemoveUserDataStartupSelected;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabSettings;
        private System.Windows.Forms.TabPage tabpEnvironment;
        private System.Windows.Forms.TabPage tabpWebProxy;
        private System.Windows.Forms.GroupBox gbProxyCred;
        private System.Windows.Forms.TextBox tbProxyCredPass;
        private System.Windows.Forms.Label lbProxyCredPass;
        private System.Windows.Forms.TextBox tbProxyCredUser;
        private System.Windows.Forms.Label lbProxyCredUser;
        private System.Windows.Forms.CheckBox cbProxyPassLocalAddress;
        private System.Windows.Forms.TextBox tbProxyPort;
        private System.Windows.Forms.Label lbProxyPort;
        private System.Windows.Forms.TextBox tbProxyAddress;
        private System.Windows.Forms.Label lbProxyAddress;
        private System.Windows.Forms.CheckBox cbProxyUse;
        private System.Windows.Forms.CheckBox cbProxyUseIESettings;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.ComboBox cbxBrowserVersion;
        private System.Windows.Forms.Label vbBrowserVersion;
        private System.Windows.Forms.CheckBox cbHideNavigateError;
        private System.Windows.Forms.CheckBox cbSucceedCapt;
        private System.Windows.Forms.CheckBox cbAppStartup;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnProxy;
        private System.Windows.Forms.CheckBox cbCreateMd5HashFile;
        private System.Windows.Forms.TabPage tabpServer;
        private System.Windows.Forms.GroupBox gbServerUsers;
        private System.Windows.Forms.Button btServerCredDown;
        private System.Windows.Forms.Button btServerCredUp;
        private System.Windows.Forms.Button btServerCredRemove;
        private System.Windows.Forms.Button btServerCredAdd;
        private System.Windows.Forms.ListBox lbxServerUsers;
        private System.Windows.Forms.Panel pnServerUsage;
        private System.Windows.Forms.Panel pnServerPort;
        private System.Windows.Forms.TextBox tbServerPort;
        private System.Windows.Forms.Label lbServerPort;
        private System.Windows.Forms.Panel pnServerAddress;
        private System.Windows.Forms.TextBox tbServerAddress;
        private System.Windows.Forms.Label lbServerAddress;
        private System.Windows.Forms.RadioButton rbServerSendNetwork;
        private System.Windows.Forms.RadioButton rbServerSendLocal;
        private System.Windows.Forms.RadioButton rbServerOff;
        private System.Windows.Forms.Button btServerDefaultPort;
        private System.Windows.Forms.Button btRemoveUserData;

        public W_Settings()
        {
            InitializeComponent();

            _mInitialize();
        }

        private void _mInitialize()
        {
            _mCreateList_BrowserVersion();

            // Specify initial values
            bRemoveUserDataStartupSelected = false;
        }

        private void _mFinalize()
        {
        }

        // Create items of "使用するブラウザーのバージョン" combo box
        private int _mCreateList_BrowserVersion()
        {
            cbxBrowserVersion.Items.Clear();

            cbx_Item_BrowserVersion bvv = null;

            bvv = new cbx_Item_BrowserVersion();
            bvv.bvVersion = BrowserVersion.Default;
            bvv.strVersion = "デフォルト";
            cbxBrowserVersion.Items.Add(bvv);

            bvv = new cbx_Item_BrowserVersion();
            bvv.bvVersion = BrowserVersion.Ie11_Comp;
            bvv.strVersion = "Internet Explorer 11 互換";
            cbxBrowserVersion.Items.Add(bvv);
            bvv = new cbx_Item_BrowserVersion();
            bvv.bvVersion = BrowserVersion.Ie10_Comp;
            bvv.strVersion = "Internet Explorer 10 互換";
            cbxBrowserVersion.Items.Add(bvv);
            bvv = new cbx_Item_BrowserVersion();
            bvv.bvVersion = BrowserVersion.Ie9_Comp;
            bvv.strVersion = "Internet Explorer 9 互換";
            cbxBrowserVersion.Items.Add(bvv);
            bvv = new cbx_Item_BrowserVersion();
            bvv.bvVersion = BrowserVersion.Ie8_Comp;
            bvv.strVersion = "Internet Explorer 8 互換";
            cbxBrowserVersion.Items.Add(bvv);
            bvv = new cbx_Item_BrowserVersion();
            bvv.bvVersion = BrowserVersion.Ie7_Comp;
            bvv.strVersion = "Internet Explorer 7 互換";
            cbxBrowserVersion.Items.Add(bvv);

            return 0;
        }

        // Set contorl's diplay setting for proxy tab
        private int _mSetProxyControlCondition()
        {
            if(cbProxyUseIESettings.Checked == true)
            {
                // If "ブラウザの設定を使用する" is enabled, disable other control input
                cbProxyUse.Enabled = false;
                tbProxyAddress.Enabled = false;
                tbProxyPort.Enabled = false;
                cbProxyPassLocalAddress.Enabled = false;
                gbProxyCred.Enabled = false;
            }
            else
            {
                // If "プロキシサーバを使用する" is disabled, disable other control input
                cbProxyUse.Enabled = true;
                if(cbProxyUse.Checked == false)
                {
                    tbProxyAddress.Enabled = false;
                    tbProxyPort.Enabled = false;
                    cbProxyPassLocalAddress.Enabled = false;
                    gbProxyCred.Enabled = false;
                }
                else
                {
                    tbProxyAddress.Enabled = true;
                    tbProxyPort.Enabled = true;
                    cbProxyPassLocalAddress.Enabled = true;
                    gbProxyCred.Enabled = true;
                }
            }

            return 0;
        }

        // Set contorl's diplay setting for server tab
        private int _mSetServerControlCondition()
        {
            if(rbServerOff.Checked == true)
            {
                // If "サーバーを使用しない" is checked, hide not necessary contorol
                pnServerAddress.Visible = false;
                pnServerPort.Visible = false;
            }
            else if(rbServerSendLocal.Checked == true)
            {
                // If "このPC上でデータを受信する" is checked, hide not necessary contorol
                pnServerAddress.Visible = false;
                pnServerPort.Visible = true;
            }
            else if(rbServerSendNetwork.Checked == true)
            {
                // If "ネットワーク上のPC でデータを受信する" is checked, hide not necessary contorol
                pnServerAddress.Visible = true;
                pnServerPort.Visible = true;
            }
            else
            {
                pnServerAddress.Visible = false;
                pnServerPort.Visible = false;
            }

            return 0;
        }

        // Set contorl's diplay setting for server auth user tab
        private int _mSetServerAuthControlCondition()
        {
            if(lbxServerUsers.Items.Count < iMAX_SERVER_MAX_AUTH)
            {
                // If number of auth users don't reach max number, set add users button enable
                btServerCredAdd.Enabled = true;
            }
            else
            {
                // If number of auth users reach max number, set add users button disable
                btServerCredAdd.Enabled = false;
            }

            if(lbxServerUsers.SelectedIndex != -1)
            {
                // If users is selected, set remove users button enable
                btServerCredRemove.Enabled = true;
            }
            else
            {
                // If users isn't selected, set remove users button disable
                btServerCredRemove.Enabled = false;
            }

            if(lbxServerUsers.SelectedIndex != -1 && lbxServerUsers.SelectedIndex > 0)
            {
                // If selected users isn't first one, set rank up button enable
                btServerCredUp.Enabled = true;
            }
            else
            {
                // If selected users is first one, set rank up button disable
                btServerCredUp.Enabled = false;
            }

            if(lbxServerUsers.SelectedIndex != -1 && lbxServerUsers.SelectedIndex != (lbxServerUsers.Items.Count -1))
            {
                // If selected users isn't last one, set rank down button enable
                btServerCredDown.Enabled = true;
            }
            else
            {
                // If selected users is last one, set rank down button disable
                btServerCredDown.Enabled = false;
            }

            return 0;
        }

        // Set the value settings to each control
        public int mSetSettingParam(CommonSettingParam Params, String strInRealm)
        {
            if(Params == null)
            {
                Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.IN_HOUSE, "W_Settings.mSetSettingParam Params is null.");
                return 128;
            }

            strRealm = strInRealm;

            // -----------------------------------------------------------
            // Environment setting

            bool    bIsAppStartup = false;
            int     iDelayTime = 10;

            // Get values from paramter
            Params.mGetAutoStart(ref bIsAppStartup, ref iDelayTime);
            // Reflect to the control
            cbAppStartup.Checked = bIsAppStartup;

            cbSucceedCapt.Checked = Params.mGetIsSucceededCaptureState();

            cbHideNavigateError.Checked = Params.mGetNavigateErrorScreenSettings();

            cbCreateMd5HashFile.Checked = Params.mGetCreateMD5HashFile();

            // -----------------------------------------------------------
            // Web proxy settings

            // Get WebAccessInfo object from paramter
            Lorrabex.Tools.WebAccessInfo _waWebAccessInfo = Params.mGetWebAccessInfo();

            bool bUseIESettings                  = false;
            bool bUseProxy                      = false;
            String strProxyAddress              = "";
            String strProxyPort                 = "";
            bool bNoProxyUseForLocalAddress     = false;
            Lorrabex.Tools.WebCredentialInfo wciCredInfo =  null;

            // Acquire webproxt configuration to WebAccessInfo object
            _waWebAccessInfo.mGetProxyInfo().mGetProxyParams(ref bUseIESettings, ref bUseProxy, ref strProxyAddress, ref strProxyPort, ref bNoProxyUseForLocalAddress, ref wciCredInfo);

            // Reflect to the control
            cbProxyUseIESettings.Checked = bUseIESettings;

            cbProxyUse.Checked      = bUseProxy;
            tbProxyAddress.Text     = strProxyAddress;
            tbProxyPort.Text        = strProxyPort;
            cbProxyPassLocalAddress.Checked     = bNoProxyUseForLocalAddress;
            if(wciCredInfo != null)
            {
                tbProxyCredUser.Text    = wciCredInfo.strCredUserName;
                tbProxyCredPass.Text    = wciCredInfo.strCredUserPass;
            }
            else
            {
                tbProxyCredUser.Text    = "";
                tbProxyCredPass.Text    = "";
            }
            wciCredInfo = null;

            // Set the display condition of Proxy page
            _mSetProxyControlCondition();

            // -----------------------------------------------------------
            // Server settings

            // Get MediaServerSettingParam object from paramter
            MediaServerSettingParam _MediaSettingParam = Params.mGetServerSettingParam();

            MediaServerMode  _ServerMode = MediaServerMode.Off; 
            string _Address = "";
            int _Port = -1;
            // Get MediaServerSettingParam soubject
            _MediaSettingParam.mGetServerParams(ref _ServerMode, ref _Address, ref _Port);
            // Reflect to controls
            if(_ServerMode == MediaServerMode.Off)
            {
                rbServerOff.Checked         = true;
            }
            else if(_ServerMode == MediaServerMode.LocalMode)
            {
                rbServerSendLocal.Checked    = true;
            }
            else if(_ServerMode == MediaServerMode.NetworkMode)
            {
                rbServerSendNetwork.Checked  = true;
            }
            tbServerAddress.Text        = _Address;
            if(_Port < 0)
            {
                tbServerPort.Text           = iDEFAULT_SERVER_PORT.ToString();
            }
            else
            {
                tbServerPort.Text           = _Port.ToString();
            }

            // Draw the auth users from MediaServerSettingParam soubject
            int iAuthUsers = 0;
            String[] strAuthName = null;
            String[] strAuthHash = null;

            _MediaSettingParam.mGetAuthParams(ref iAuthUsers, ref strAuthName, ref strAuthHash);
            lbxServerUsers.Items.Clear();

            lbx_Item_ServerAuthUsers _lbx_Item_ServerAuthUsers = null;
            if((strAuthName != null) && (strAuthHash != null))
            {
                for (int i = 0; i < iMAX_SERVER_MAX_AUTH; i++)
                {
                    if ((i >= strAuthName.Length) || (i >= strAuthHash.Length))
                    {
                        break;
                    }
                    _lbx_Item_ServerAuthUsers = new lbx_Item_ServerAuthUsers();
                    if (strAuthName[i] != null)
                    {
                        _lbx_Item_ServerAuthUsers.strUserName = strAuthName[i];
                    }
                    else
                    {
                        _lbx_Item_ServerAuthUsers.strUserName = "";
                    }

                    if (strAuthHash[i] != null)
                    {
                        _lbx_Item_ServerAuthUsers.strHash = strAuthHash[i];
                    }
                    else
                    {
                        _lbx_Item_ServerAuthUsers.strHash = "";
                    }
                    lbxServerUsers.Items.Add(_lbx_Item_ServerAuthUsers);
                }
            }

            // Set the display condition of Server page
            _mSetServerControlCondition();
            _mSetServerAuthControlCondition();

            return 0;
        }

        // Set output parameters using the control's values
        public int mGetNewSettingParam(CommonSettingParam OutParams)
        {
            if(OutParams == null)
            {
                Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.IN_HOUSE, "W_Settings.mGetNewSettingParam OutParams is null.");
                return 128;
            }

            // -----------------------------------------------------------
            // Environment setting

            OutParams.mSetAutoStart(cbAppStartup.Checked, 10);
            OutParams.mSetIsSucceededCaptureState(cbSucceedCapt.Checked);
            OutParams.mSetNavigateErrorScreenSettings(cbHideNavigateError.Checked);
            OutParams.mSetCreateMD5HashFile(cbCreateMd5HashFile.Checked);

            // -----------------------------------------------------------
            // Web proxy settings

            bool bUseIESettings                  = false;
            bool bUseProxy                      = false;
            String strProxyAddress              = "";
            String strProxyPort                 = "";
            bool bNoProxyUseForLocalAddress     = false;
            String strTmpProxyCredUser          = "";
            String strTmpProxyCredPass          = "";

            // Read values from Web proxy tab using control
            bUseIESettings                   = cbProxyUseIESettings.Checked;
            bUseProxy                       = cbProxyUse.Checked;
            strProxyAddress                 = tbProxyAddress.Text;
            strProxyPort                    = tbProxyPort.Text;
            bNoProxyUseForLocalAddress      = cbProxyPassLocalAddress.Checked;
            strTmpProxyCredUser             = tbProxyCredUser.Text;
            strTmpProxyCredPass             = tbProxyCredPass.Text;

            // Create input object for mSetProxyParams
            Lorrabex.Tools.WebCredentialInfo wciCredInfo =  null;
            if((strTmpProxyCredUser != "") || (strTmpProxyCredPass != ""))
            {
                wciCredInfo = new Lorrabex.Tools.WebCredentialInfo();
                wciCredInfo.strCredUserName = strTmpProxyCredUser;
                wciCredInfo.strCredUserPass = strTmpProxyCredPass;
            }

            Lorrabex.Tools.WebProxyInfo wpiProxyInfo = new Lorrabex.Tools.WebProxyInfo();
            wpiProxyInfo.mSetProxyParams(bUseIESettings, bUseProxy, strProxyAddress, strProxyPort, bNoProxyUseForLocalAddress, wciCredInfo);

            // Set webproxy configuration to WebAccessInfo object
            Lorrabex.Tools.WebAccessInfo waWebAccessInfo = new Lorrabex.Tools.WebAccessInfo();
            waWebAccessInfo.mSetProxyInfo(wpiProxyInfo);
            OutParams.mSetWebAccessInfo(waWebAccessInfo);

            // Release an object
            wciCredInfo = null;
            waWebAccessInfo = null;
            wpiProxyInfo = null;

            // -----------------------------------------------------------
            // Server settings

            MediaServerSettingParam _MediaSettingParam = new MediaServerSettingParam();

            // Read values from Server tab using control
            MediaServerMode _ServerMode = MediaServerMode.Off;
            if(rbServerOff.Checked == true)
            {
                _ServerMode                 = MediaServerMode.Off;
            }
            else if(rbServerSendLocal.Checked == true)
            {
                _ServerMode                 = MediaServerMode.LocalMode;
            }
            else if(rbServerSendNetwork.Checked == true)
            {
                _ServerMode                 = MediaServerMode.NetworkMode;
            }

            int _Port = -1;
            if(int.TryParse(tbServerPort.Text,out _Port) == false)
            {
                _Port = -1;
            }
            _MediaSettingParam.mSetServerParams(_ServerMode, tbServerAddress.Text, _Port);


            // Make auth users list
            String[] strAuthName = null;
            String[] strAuthHash = null;
            int _AuthUsers = lbxServerUsers.Items.Count;
            if(_AuthUsers > 0)
            {
                strAuthName = new String[_AuthUsers];
                strAuthHash = new String[_AuthUsers];
                for(int i = 0; i < _AuthUsers; i++)
                {
                    strAuthName[i] = ((lbx_Item_ServerAuthUsers)lbxServerUsers.Items[i]).strUserName;
                    strAuthHash[i] = ((lbx_Item_ServerAuthUsers)lbxServerUsers.Items[i]).strHash;
                }
            }
            _MediaSettingParam.mSetAuthParams(_AuthUsers, strAuthName, strAuthHash);

            OutParams.mSetServerSettingParam(_MediaSettingParam);

            return 0;
        }

        public bool mGetIsRemoveUserDataStartupSelected()
        {
            return bRemoveUserDataStartupSelected;
        }

        protected override void Dispose(bool disposing)
        {
            _mFinalize();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabSettings = new System.Windows.Forms.TabControl();
            this.tabpEnvironment = new System.Windows.Forms.TabPage();
            this.btRemoveUserData = new System.Windows.Forms.Button();
            this.cbCreateMd5HashFile = new System.Windows.Forms.CheckBox();
            this.cbxBrowserVersion = new System.Windows.Forms.ComboBox();
            this.vbBrowserVersion = new System.Windows.Forms.Label();
            this.cbHideNavigateError = new System.Windows.Forms.CheckBox();
            this.cbSucceedCapt = new System.Windows.Forms.CheckBox();
            this.cbAppStartup = new System.Windows.Forms.CheckBox();
            this.tabpWebProxy = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.pnProxy = new System.Windows.Forms.Panel();
            this.cbProxyUseIESettings = new System.Windows.Forms.CheckBox();
            this.gbProxyCred = new System.Windows.Forms.GroupBox();
            this.tbProxyCredPass = new System.Windows.Forms.TextBox();
            this.lbProxyCredPass = new System.Windows.Forms.Label();
            this.tbProxyCredUser = new System.Windows.Forms.TextBox();
            this.lbProxyCredUser = new System.Windows.Forms.Label();
            this.cbProxyUse = new System.Windows.Forms.CheckBox();
            this.cbProxyPassLocalAddress = new System.Windows.Forms.CheckBox();
            this.lbProxyAddress = new System.Windows.Forms.Label();
            this.tbProxyPort = new System.Windows.Forms.TextBox();
            this.tbProxyAddress = new System.Windows.Forms.TextBox();
            this.lbProxyPort = new System.Windows.Forms.Label();
            this.tabpServer = new System.Windows.Forms.TabPage();
            this.gbServerUsers = new System.Windows.Forms.GroupBox();
            this.btServerCredDown = new System.Windows.Forms.Button();
            this.btServerCredUp = new System.Windows.Forms.Button();
            this.btServerCredRemove = new System.Windows.Forms.Button();
            this.btServerCredAdd = new System.Windows.Forms.Button();
            this.lbxServerUsers = new System.Windows.Forms.ListBox();
            this.pnServerUsage = new System.Windows.Forms.Panel();
            this.pnServerPort = new System.Windows.Forms.Panel();
            this.btServerDefaultPort = new System.Windows.Forms.Button();
            this.tbServerPort = new System.Windows.Forms.TextBox();
            this.lbServerPort = new System.Windows.Forms.Label();
            this.pnServerAddress = new System.Windows.Forms.Panel();
            this.tbServerAddress = new System.Windows.Forms.TextBox();
            this.lbServerAddress = new System.Windows.Forms.Label();
            this.rbServerSendNetwork = new System.Windows.Forms.RadioButton();
            this.rbServerSendLocal = new System.Windows.Forms.RadioButton();
            this.rbServerOff = new System.Windows.Forms.RadioButton();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.tabSettings.SuspendLayout();
            this.tabpEnvironment.SuspendLayout();
            this.tabpWebProxy.SuspendLayout();
            this.pnProxy.SuspendLayout();
            this.gbProxyCred.SuspendLayout();
            this.tabpServer.SuspendLayout();
            this.gbServerUsers.SuspendLayout();
            this.pnServerUsage.SuspendLayout();
            this.pnServerPort.SuspendLayout();
            this.pnServerAddress.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.tabpEnvironment);
            this.tabSettings.Controls.Add(this.tabpWebProxy);
            this.tabSettings.Controls.Add(this.tabpServer);
            this.tabSettings.Location = new System.Drawing.Point(12, 12);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.SelectedIndex = 0;
            this.tabSettings.Size = new System.Drawing.Size(583, 241);
            this.tabSettings.TabIndex = 0;
            // 
            // tabpEnvironment
            // 
            this.tabpEnvironment.Controls.Add(this.btRemoveUserData);
            this.tabpEnvironment.Controls.Add(this.cbCreateMd5HashFile);
            this.tabpEnvironment.Controls.Add(this.cbxBrowserVersion);
            this.tabpEnvironment.Controls.Add(this.vbBrowserVersion);
            this.tabpEnvironment.Controls.Add(this.cbHideNavigateError);
            this.tabpEnvironment.Controls.Add(this.cbSucceedCapt);
            this.tabpEnvironment.Controls.Add(this.cbAppStartup);
            this.tabpEnvironment.Location = new System.Drawing.Point(4, 22);
            this.tabpEnvironment.Name = "tabpEnvironment";
            this.tabpEnvironment.Padding = new System.Windows.Forms.Padding(3);
            this.tabpEnvironment.Size = new System.Drawing.Size(575, 215);
            this.tabpEnvironment.TabIndex = 0;
            this.tabpEnvironment.Text = "環境設定";
            this.tabpEnvironment.UseVisualStyleBackColor = true;
            // 
            // btRemoveUserData
            // 
            this.btRemoveUserData.Location = new System.Drawing.Point(20, 168);
            this.btRemoveUserData.Name = "btRemoveUserData";
            this.btRemoveUserData.Size = new System.Drawing.Size(223, 23);
            this.btRemoveUserData.TabIndex = 6;
            this.btRemoveUserData.Text = "ブラウザのユーザーデータを削除(&R)";
            this.btRemoveUserData.UseVisualStyleBackColor = true;
            this.btRemoveUserData.Click += new System.EventHandler(this.btRemoveUserData_Click);
            // 
            // cbCreateMd5HashFile
            // 
            this.cbCreateMd5HashFile.AutoSize = true;
            this.cbCreateMd5HashFile.Location = new System.Drawing.Point(20, 112);
            this.cbCreateMd5HashFile.Name = "cbCreateMd5HashFile";
            this.cbCreateMd5HashFile.Size = new System.Drawing.Size(185, 16);
            this.cbCreateMd5HashFile.TabIndex = 5;
            this.cbCreateMd5HashFile.Text = "MD5ハッシュファイルを作成する(&M)";
            this.cbCreateMd5HashFile.UseVisualStyleBackColor = true;
            // 
            // cbxBrowserVersion
            // 
            this.cbxBrowserVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxBrowserVersion.FormattingEnabled = true;
            this.cbxBrowserVersion.Location = new System.Drawing.Point(258, 168);
            this.cbxBrowserVersion.Name = "cbxBrowserVersion";
            this.cbxBrowserVersion.Size = new System.Drawing.Size(223, 20);
            this.cbxBrowserVersion.TabIndex = 4;
            this.cbxBrowserVersion.Visible = false;
            // 
            // vbBrowserVersion
            // 
            this.vbBrowserVersion.AutoSize = true;
            this.vbBrowserVersion.Location = new System.Drawing.Point(258, 143);
            this.vbBrowserVersion.Name = "vbBrowserVersion";
            this.vbBrowserVersion.Size = new System.Drawing.Size(306, 12);
            this.vbBrowserVersion.TabIndex = 3;
            this.vbBrowserVersion.Text = "使用するブラウザーのバージョン （再起動後有効となります） (&V) ";
            this.vbBrowserVersion.Visible = false;
            // 
            // cbHideNavigateError
            // 
            this.cbHideNavigateError.AutoSize = true;
            this.cbHideNavigateError.Enabled = false;
            this.cbHideNavigateError.Location = new System.Drawing.Point(20, 81);
            this.cbHideNavigateError.Name = "cbHideNavigateError";
            this.cbHideNavigateError.Size = new System.Drawing.Size(312, 16);
            this.cbHideNavigateError.TabIndex = 2;
            this.cbHideNavigateError.Text = "ページのエラー時にキャプチャー画像を保存しないようにする(&H)";
            this.cbHideNavigateError.UseVisualStyleBackColor = true;
            this.cbHideNavigateError.Visible = false;
            // 
            // cbSucceedCapt
            // 
            this.cbSucceedCapt.AutoSize = true;
            this.cbSucceedCapt.Location = new System.Drawing.Point(20, 50);
            this.cbSucceedCapt.Name = "cbSucceedCapt";
            this.cbSucceedCapt.Size = new System.Drawing.Size(238, 16);
            this.cbSucceedCapt.TabIndex = 1;
            this.cbSucceedCapt.Text = "次回起動時にキャプチャー状態を維持する(&K)";
            this.cbSucceedCapt.UseVisualStyleBackColor = true;
            // 
            // cbAppStartup
            // 
            this.cbAppStartup.AutoSize = true;
            this.cbAppStartup.Location = new System.Drawing.Point(20, 19);
            this.cbAppStartup.Name = "cbAppStartup";
            this.cbAppStartup.Size = new System.Drawing.Size(232, 16);
            this.cbAppStartup.TabIndex = 0;
            this.cbAppStartup.Text = "PCログオン後、自動的にソフトを起動する(&S)";
            this.cbAppStartup.UseVisualStyleBackColor = true;
            // 
            // tabpWebProxy
            // 
            this.tabpWebProxy.Controls.Add(this.label1);
            this.tabpWebProxy.Controls.Add(this.pnProxy);
            this.tabpWebProxy.Location = new System.Drawing.Point(4, 22);
            this.tabpWebProxy.Name = "tabpWebProxy";
            this.tabpWebProxy.Padding = new System.Windows.Forms.Padding(3);
            this.tabpWebProxy.Size = new System.Drawing.Size(575, 215);
            this.tabpWebProxy.TabIndex = 1;
            this.tabpWebProxy.Text = "Webプロキシ";
            this.tabpWebProxy.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 186);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(208, 12);
            this.label1.TabIndex = 17;
            this.label1.Text = "プロキシは、Windowsの設定を使用します。";
            // 
            // pnProxy
            // 
            this.pnProxy.Controls.Add(this.cbProxyUseIESettings);
            this.pnProxy.Controls.Add(this.gbProxyCred);
            this.pnProxy.Controls.Add(this.cbProxyUse);
            this.pnProxy.Controls.Add(this.cbProxyPassLocalAddress);
            this.pnProxy.Controls.Add(this.lbProxyAddress);
            this.pnProxy.Controls.Add(this.tbProxyPort);
            this.pnProxy.Controls.Add(this.tbProxyAddress);
            this.pnProxy.Controls.Add(this.lbProxyPort);
            this.pnProxy.Location = new System.Drawing.Point(6, 6);
            this.pnProxy.Name = "pnProxy";
            this.pnProxy.Size = new System.Drawing.Size(563, 167);
            this.pnProxy.TabIndex = 16;
            this.pnProxy.Visible = false;
            // 
            // cbProxyUseIESettings
            // 
            this.cbProxyUseIESettings.AutoSize = true;
            this.cbProxyUseIESettings.Location = new System.Drawing.Point(3, 16);
            this.cbProxyUseIESettings.Name = "cbProxyUseIESettings";
            this.cbProxyUseIESettings.Size = new System.Drawing.Size(161, 16);
            this.cbProxyUseIESettings.TabIndex = 8;
            this.cbProxyUseIESettings.Text = "ブラウザの設定を使用する(&S)";
            this.cbProxyUseIESettings.UseVisualStyleBackColor = true;
            this.cbProxyUseIESettings.CheckedChanged += new System.EventHandler(this.CbProxyUseIESettings_CheckedChanged);
            // 
            // gbProxyCred
            // 
            this.gbProxyCred.Controls.Add(this.tbProxyCredPass);
            this.gbProxyCred.Controls.Add(this.lbProxyCredPass);
            this.gbProxyCred.Controls.Add(this.tbProxyCredUser);
            this.gbProxyCred.Controls.Add(this.lbProxyCredUser);
            this.gbProxyCred.Location = new System.Drawing.Point(325, 68);
            this.gbProxyCred.Name = "gbProxyCred";
            this.gbProxyCred.Size = new System.Drawing.Size(196, 82);
            this.gbProxyCred.TabIndex = 15;
            this.gbProxyCred.TabStop = false;
            this.gbProxyCred.Text = "プロキシサーバーへの認証";
            // 
            // tbProxyCredPass
            // 
            this.tbProxyCredPass.Location = new System.Drawing.Point(92, 47);
            this.tbProxyCredPass.Name = "tbProxyCredPass";
            this.tbProxyCredPass.PasswordChar = '*';
            this.tbProxyCredPass.Size = new System.Drawing.Size(92, 19);
            this.tbProxyCredPass.TabIndex = 3;
            // 
            // lbProxyCredPass
            // 
            this.lbProxyCredPass.AutoSize = true;
            this.lbProxyCredPass.Location = new System.Drawing.Point(13, 50);
            this.lbProxyCredPass.Name = "lbProxyCredPass";
            this.lbProxyCredPass.Size = new System.Drawing.Size(69, 12);
            this.lbProxyCredPass.TabIndex = 2;
            this.lbProxyCredPass.Text = "パスワード(&W)";
            // 
            // tbProxyCredUser
            // 
            this.tbProxyCredUser.Location = new System.Drawing.Point(92, 22);
            this.tbProxyCredUser.Name = "tbProxyCredUser";
            this.tbProxyCredUser.Size = new System.Drawing.Size(92, 19);
            this.tbProxyCredUser.TabIndex = 1;
            // 
            // lbProxyCredUser
            // 
            this.lbProxyCredUser.AutoSize = true;
            this.lbProxyCredUser.Location = new System.Drawing.Point(13, 25);
            this.lbProxyCredUser.Name = "lbProxyCredUser";
            this.lbProxyCredUser.Size = new System.Drawing.Size(73, 12);
            this.lbProxyCredUser.TabIndex = 0;
            this.lbProxyCredUser.Text = "ユーザー名(&U)";
            // 
            // cbProxyUse
            // 
            this.cbProxyUse.AutoSize = true;
            this.cbProxyUse.Location = new System.Drawing.Point(3, 51);
            this.cbProxyUse.Name = "cbProxyUse";
            this.cbProxyUse.Size = new System.Drawing.Size(169, 16);
            this.cbProxyUse.TabIndex = 9;
            this.cbProxyUse.Text = "プロキシサーバーを使用する(&P)";
            this.cbProxyUse.UseVisualStyleBackColor = true;
            this.cbProxyUse.CheckedChanged += new System.EventHandler(this.CbProxyUse_CheckedChanged);
            // 
            // cbProxyPassLocalAddress
            // 
            this.cbProxyPassLocalAddress.AutoSize = true;
            this.cbProxyPassLocalAddress.Location = new System.Drawing.Point(31, 139);
            this.cbProxyPassLocalAddress.Name = "cbProxyPassLocalAddress";
            this.cbProxyPassLocalAddress.Size = new System.Drawing.Size(279, 16);
            this.cbProxyPassLocalAddress.TabIndex = 14;
            this.cbProxyPassLocalAddress.Text = "ローカルアドレスに対してプロキシサーバーを通さない(&T)";
            this.cbProxyPassLocalAddress.UseVisualStyleBackColor = true;
            // 
            // lbProxyAddress
            // 
            this.lbProxyAddress.AutoSize = true;
            this.lbProxyAddress.Location = new System.Drawing.Point(29, 82);
            this.lbProxyAddress.Name = "lbProxyAddress";
            this.lbProxyAddress.Size = new System.Drawing.Size(95, 12);
            this.lbProxyAddress.TabIndex = 10;
            this.lbProxyAddress.Text = "プロキシアドレス(&A)";
            // 
            // tbProxyPort
            // 
            this.tbProxyPort.Location = new System.Drawing.Point(140, 104);
            this.tbProxyPort.Name = "tbProxyPort";
            this.tbProxyPort.Size = new System.Drawing.Size(77, 19);
            this.tbProxyPort.TabIndex = 13;
            // 
            // tbProxyAddress
            // 
            this.tbProxyAddress.Location = new System.Drawing.Point(140, 79);
            this.tbProxyAddress.Name = "tbProxyAddress";
            this.tbProxyAddress.Size = new System.Drawing.Size(149, 19);
            this.tbProxyAddress.TabIndex = 11;
            // 
            // lbProxyPort
            // 
            this.lbProxyPort.AutoSize = true;
            this.lbProxyPort.Location = new System.Drawing.Point(29, 107);
            this.lbProxyPort.Name = "lbProxyPort";
            this.lbProxyPort.Size = new System.Drawing.Size(73, 12);
            this.lbProxyPort.TabIndex = 12;
            this.lbProxyPort.Text = "ポート番号(&N)";
            // 
            // tabpServer
            // 
            this.tabpServer.Controls.Add(this.gbServerUsers);
            this.tabpServer.Controls.Add(this.pnServerUsage);
            this.tabpServer.Location = new System.Drawing.Point(4, 22);
            this.tabpServer.Name = "tabpServer";
            this.tabpServer.Padding = new System.Windows.Forms.Padding(3);
            this.tabpServer.Size = new System.Drawing.Size(575, 215);
            this.tabpServer.TabIndex = 2;
            this.tabpServer.Text = "サーバー設定";
            this.tabpServer.UseVisualStyleBackColor = true;
            // 
            // gbServerUsers
            // 
            this.gbServerUsers.Controls.Add(this.btServerCredDown);
            this.gbServerUsers.Controls.Add(this.btServerCredUp);
            this.gbServerUsers.Controls.Add(this.btServerCredRemove);
            this.gbServerUsers.Controls.Add(this.btServerCredAdd);
            this.gbServerUsers.Controls.Add(this.lbxServerUsers);
            this.gbServerUsers.Location = new System.Drawing.Point(326, 12);
            this.gbServerUsers.Name = "gbServerUsers";
            this.gbServerUsers.Size = new System.Drawing.Size(243, 189);
            this.gbServerUsers.TabIndex = 1;
            this.gbServerUsers.TabStop = false;
            this.gbServerUsers.Text = "ユーザー一覧";
            // 
            // btServerCredDown
            // 
            this.btServerCredDown.Location = new System.Drawing.Point(153, 153);
            this.btServerCredDown.Name = "btServerCredDown";
            this.btServerCredDown.Size = new System.Drawing.Size(75, 23);
            this.btServerCredDown.TabIndex = 4;
            this.btServerCredDown.Text = "下へ(&D)";
            this.btServerCredDown.UseVisualStyleBackColor = true;
            this.btServerCredDown.Click += new System.EventHandler(this.btServerCredDown_Click);
            // 
            // btServerCredUp
            // 
            this.btServerCredUp.Location = new System.Drawing.Point(153, 124);
            this.btServerCredUp.Name = "btServerCredUp";
            this.btServerCredUp.Size = new System.Drawing.Size(75, 23);
            this.btServerCredUp.TabIndex = 3;
            this.btServerCredUp.Text = "上へ(&U)";
            this.btServerCredUp.UseVisualStyleBackColor = true;
            this.btServerCredUp.Click += new System.EventHandler(this.btServerCredUp_Click);
            // 
            // btServerCredRemove
            // 
            this.btServerCredRemove.Location = new System.Drawing.Point(153, 47);
            this.btServerCredRemove.Name = "btServerCredRemove";
            this.btServerCredRemove.Size = new System.Drawing.Size(75, 23);
            this.btServerCredRemove.TabIndex = 2;
            this.btServerCredRemove.Text = "削除(&R)";
            this.btServerCredRemove.UseVisualStyleBackColor = true;
            this.btServerCredRemove.Click += new System.EventHandler(this.btServerCredRemove_Click);
            // 
            // btServerCredAdd
            // 
            this.btServerCredAdd.Location = new System.Drawing.Point(153, 18);
            this.btServerCredAdd.Name = "btServerCredAdd";
            this.btServerCredAdd.Size = new System.Drawing.Size(75, 23);
            this.btServerCredAdd.TabIndex = 1;
            this.btServerCredAdd.Text = "追加(&A)";
            this.btServerCredAdd.UseVisualStyleBackColor = true;
            this.btServerCredAdd.Click += new System.EventHandler(this.btServerCredAdd_Click);
            // 
            // lbxServerUsers
            // 
            this.lbxServerUsers.FormattingEnabled = true;
            this.lbxServerUsers.ItemHeight = 12;
            this.lbxServerUsers.Location = new System.Drawing.Point(6, 18);
            this.lbxServerUsers.Name = "lbxServerUsers";
            this.lbxServerUsers.Size = new System.Drawing.Size(141, 160);
            this.lbxServerUsers.TabIndex = 0;
            this.lbxServerUsers.SelectedIndexChanged += new System.EventHandler(this.lbxServerUsers_SelectedIndexChanged);
            // 
            // pnServerUsage
            // 
            this.pnServerUsage.Controls.Add(this.pnServerPort);
            this.pnServerUsage.Controls.Add(this.pnServerAddress);
            this.pnServerUsage.Controls.Add(this.rbServerSendNetwork);
            this.pnServerUsage.Controls.Add(this.rbServerSendLocal);
            this.pnServerUsage.Controls.Add(this.rbServerOff);
            this.pnServerUsage.Location = new System.Drawing.Point(3, 14);
            this.pnServerUsage.Name = "pnServerUsage";
            this.pnServerUsage.Size = new System.Drawing.Size(323, 187);
            this.pnServerUsage.TabIndex = 0;
            // 
            // pnServerPort
            // 
            this.pnServerPort.Controls.Add(this.btServerDefaultPort);
            this.pnServerPort.Controls.Add(this.tbServerPort);
            this.pnServerPort.Controls.Add(this.lbServerPort);
            this.pnServerPort.Location = new System.Drawing.Point(3, 148);
            this.pnServerPort.Name = "pnServerPort";
            this.pnServerPort.Size = new System.Drawing.Size(314, 25);
            this.pnServerPort.TabIndex = 4;
            // 
            // btServerDefaultPort
            // 
            this.btServerDefaultPort.Location = new System.Drawing.Point(170, 2);
            this.btServerDefaultPort.Name = "btServerDefaultPort";
            this.btServerDefaultPort.Size = new System.Drawing.Size(144, 23);
            this.btServerDefaultPort.TabIndex = 4;
            this.btServerDefaultPort.Text = "デフォルトのポート番号(&I)";
            this.btServerDefaultPort.UseVisualStyleBackColor = true;
            this.btServerDefaultPort.Click += new System.EventHandler(this.btServerDefaultPort_Click);
            // 
            // tbServerPort
            // 
            this.tbServerPort.Location = new System.Drawing.Point(102, 3);
            this.tbServerPort.Name = "tbServerPort";
            this.tbServerPort.Size = new System.Drawing.Size(47, 19);
            this.tbServerPort.TabIndex = 3;
            // 
            // lbServerPort
            // 
            this.lbServerPort.AutoSize = true;
            this.lbServerPort.Location = new System.Drawing.Point(17, 6);
            this.lbServerPort.Name = "lbServerPort";
            this.lbServerPort.Size = new System.Drawing.Size(72, 12);
            this.lbServerPort.TabIndex = 2;
            this.lbServerPort.Text = "ポート番号(&P)";
            // 
            // pnServerAddress
            // 
            this.pnServerAddress.Controls.Add(this.tbServerAddress);
            this.pnServerAddress.Controls.Add(this.lbServerAddress);
            this.pnServerAddress.Location = new System.Drawing.Point(3, 116);
            this.pnServerAddress.Name = "pnServerAddress";
            this.pnServerAddress.Size = new System.Drawing.Size(303, 25);
            this.pnServerAddress.TabIndex = 3;
            // 
            // tbServerAddress
            // 
            this.tbServerAddress.Location = new System.Drawing.Point(120, 3);
            this.tbServerAddress.Name = "tbServerAddress";
            this.tbServerAddress.Size = new System.Drawing.Size(152, 19);
            this.tbServerAddress.TabIndex = 1;
            // 
            // lbServerAddress
            // 
            this.lbServerAddress.AutoSize = true;
            this.lbServerAddress.Location = new System.Drawing.Point(17, 6);
            this.lbServerAddress.Name = "lbServerAddress";
            this.lbServerAddress.Size = new System.Drawing.Size(96, 12);
            this.lbServerAddress.TabIndex = 0;
            this.lbServerAddress.Text = "サーバーアドレス(&S)";
            // 
            // rbServerSendNetwork
            // 
            this.rbServerSendNetwork.AutoSize = true;
            this.rbServerSendNetwork.Location = new System.Drawing.Point(19, 71);
            this.rbServerSendNetwork.Name = "rbServerSendNetwork";
            this.rbServerSendNetwork.Size = new System.Drawing.Size(222, 16);
            this.rbServerSendNetwork.TabIndex = 2;
            this.rbServerSendNetwork.TabStop = true;
            this.rbServerSendNetwork.Text = "ネットワーク上のPC でデータを受信する(&N)";
            this.rbServerSendNetwork.UseVisualStyleBackColor = true;
            this.rbServerSendNetwork.CheckedChanged += new System.EventHandler(this.rbServerSendNetwork_CheckedChanged);
            // 
            // rbServerSendLocal
            // 
            this.rbServerSendLocal.AutoSize = true;
            this.rbServerSendLocal.Location = new System.Drawing.Point(19, 45);
            this.rbServerSendLocal.Name = "rbServerSendLocal";
            this.rbServerSendLocal.Size = new System.Drawing.Size(172, 16);
            this.rbServerSendLocal.TabIndex = 1;
            this.rbServerSendLocal.TabStop = true;
            this.rbServerSendLocal.Text = "このPC上でデータを受信する(&L)";
            this.rbServerSendLocal.UseVisualStyleBackColor = true;
            this.rbServerSendLocal.CheckedChanged += new System.EventHandler(this.rbServerSendLocal_CheckedChanged);
            // 
            // rbServerOff
            // 
            this.rbServerOff.AutoSize = true;
            this.rbServerOff.Location = new System.Drawing.Point(19, 19);
            this.rbServerOff.Name = "rbServerOff";
            this.rbServerOff.Size = new System.Drawing.Size(141, 16);
            this.rbServerOff.TabIndex = 0;
            this.rbServerOff.TabStop = true;
            this.rbServerOff.Text = "サーバーを使用しない(&O)";
            this.rbServerOff.UseVisualStyleBackColor = true;
            this.rbServerOff.CheckedChanged += new System.EventHandler(this.rbServerOff_CheckedChanged);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(520, 259);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 4;
            this.btCancel.Text = "キャンセル";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(439, 259);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "決定";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // W_Settings
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(607, 294);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.tabSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "W_Settings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "設定";
            this.tabSettings.ResumeLayout(false);
            this.tabpEnvironment.ResumeLayout(false);
            this.tabpEnvironment.PerformLayout();
            this.tabpWebProxy.ResumeLayout(false);
            this.tabpWebProxy.PerformLayout();
            this.pnProxy.ResumeLayout(false);
            this.pnProxy.PerformLayout();
            this.gbProxyCred.ResumeLayout(false);
            this.gbProxyCred.PerformLayout();
            this.tabpServer.ResumeLayout(false);
            this.gbServerUsers.ResumeLayout(false);
            this.pnServerUsage.ResumeLayout(false);
            this.pnServerUsage.PerformLayout();
            this.pnServerPort.ResumeLayout(false);
            this.pnServerPort.PerformLayout();
            this.pnServerAddress.ResumeLayout(false);
            this.pnServerAddress.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
