/*
 * Holds the settings shared by every pane: startup flags, the auto-start delay, the capture-finish
 * and error-screen switches, the MD5 hash-file switch, plus a nested web access object and a media
 * server settings object. A new instance gets its defaults from mInitialize. mCopy and
 * mConfirmEqual let a caller keep a snapshot and later tell whether anything changed.
 * mGetXmlElement writes every value under a versioned element, and mSetFromXmlElement reads them
 * back after first resetting everything to defaults. The proxy password passes through TextEncrypt
 * on both paths, so it sits encrypted in the XML and decrypted in memory.
 */
using System;
using System.Xml;
using Lorrabex.Tools;
using Lorrabex.Tools.XMLToolsAdv;
namespace HtmlImageOut
{
	/// <summary>
	/// すべてのペイン共通の設定情報
	/// </summary>
	internal class CommonSettingParam : IDisposable
	{
        /// <summary>
        /// Element and attribute names used by both mGetXmlElement and mSetFromXmlElement; the
        /// reader matches these exact strings, so renaming one means values saved under the old
        /// name are no longer picked up.
        /// </summary>
        private static class XmlId 
        {
            public const string VersionID = "version";
            /// <summary>
            /// Written as the version attribute and required on read: any other value read back
            /// makes mSetFromXmlElement throw XmlDataVersionException.
            /// </summary>
            public const string Version_01 = "csp01";
            public const string ParamsName = "Params";
            /// <summary>
            /// Attribute names on the Params element; mGetXmlElement writes ast from bAutoStartup,
            /// tfas from iTimeForAutoStart, scs from bSucceedCaptureState, hnes from
            /// bHideNavigateErrorScreen, cmd5 from bCreateMD5HashFile and dud from
            /// bRemoveUserDataStartup, and mSetFromXmlElement reads them back into the same fields.
            /// </summary>
            public const string ast = "ast";
            public const string tfas = "tfas";
            public const string scs = "scs";
            public const string hnes = "hnes";
            public const string cmd5 = "cmd5";
            public const string bv = "bv";
            public const string dud = "dud";

            // web_proxy_settings
            public const string TN_WEB_PROXY_SETTINGS = "web_proxy_settings";
            /// <summary>
            /// Attribute names on the web_proxy_settings element: one for each value taken from
            /// WebProxyInfo.mGetProxyParams, plus the two credential fields.
            /// </summary>
            public const string ID_USE_IE_SETTINGS = "use_ie_settings";
            public const string ID_USE_PROXY = "use_proxy";
            public const string ID_PROXY_ADDRESS = "proxy_address";
            public const string ID_PROXY_PORT = "proxy_port";
            public const string ID_PROXY_PASS_LOCAL_ADDRESS = "proxy_pass_local_address";
            public const string ID_PROXY_CREDENTIAL_USERNAME = "proxy_credential_username";
            public const string ID_PROXY_CREDENTIAL_PASSWORD = "proxy_credential_password";

            // media_server_settings
            public const string TN_MEDIA_SERVER_SETTINGS = "media_server_settings";
        }

        ///<summary> パスワード暗号化キー </summary>
        private const string strEncryptKey = "ENCRYPTION_KEY_PLACEHOLDER";

        #region メンバ変数

        ///<summary> アプリケーション起動時にユーザーデータをクリアするかどうか </summary>
        private bool bRemoveUserDataStartup;

        ///<summary> アプリケーション起動時に自動でキャプチャを開始するかどうか </summary>
		private bool bAutoStartup;

		///<summary> 自動起動までの待ち時間（秒） </summary>
		private int iTimeForAutoStart;

        ///<summary> キャプチャが成功したとき処理を終了する </summary>
        /// <remarks> キャプチャをIE画面で行っている場合，ページ遷移のたびにキャプチャをするのでCaptureImageをする場合はfalse，DocumentCompletedのタイミングでする場合はtrueとする</remarks>
        private bool bSucceedCaptureState;

        ///<summary> エラー画面を表示する </summary>
        /// <remarks> キャプチャが失敗したとき真 </remarks>
        private bool bHideNavigateErrorScreen;

        ///<summary> キャプチャファイルのMD5ハッシュファイルを作成する </summary>
        private bool bCreateMD5HashFile;

        ///<summary> Webアクセス設定 </summary>
        private WebAccessInfo waiAccessInfo;

        ///<summary> 配信サーバーの設定 </summary>
        private MediaServerSettingParam msspServerParam;

        #endregion

	    /// <summary>
	    /// コンストラクタ
	    /// </summary>
	    public CommonSettingParam()
        {
            // Set to null so that mInitialize takes its create branch and builds the nested
            // objects.
            waiAccessInfo = null;
            msspServerParam = null;

            mInitialize();
        }
        /// <summary>
        /// Only drops the nested references, without calling anything on them; most methods
        /// dereference these fields, so the instance must not be used after Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// With bDisposing false nothing is released.
        /// </summary>
        protected void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                waiAccessInfo = null;
                msspServerParam = null;
            }
            return;
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="Object"></param>
        public CommonSettingParam(CommonSettingParam Object)
        {
            // Nulled first so that mCopy constructs new nested objects from the source's, instead
            // of calling mCopy on objects that do not exist yet.
            waiAccessInfo = null;
            msspServerParam = null;

            mCopy(Object);
        }
        /// <summary>
        /// コピー
        /// </summary>
        /// <param name="Object"></param>
        public void mCopy(CommonSettingParam Object)
        {
            // Object and both of its nested objects must be non-null; the scalar fields are plain
            // value assignments.
            bRemoveUserDataStartup = Object.bRemoveUserDataStartup;
            bAutoStartup = Object.bAutoStartup;
            iTimeForAutoStart = Object.iTimeForAutoStart;
            bSucceedCaptureState = Object.bSucceedCaptureState;
            bHideNavigateErrorScreen = Object.bHideNavigateErrorScreen;
            bCreateMD5HashFile = Object.bCreateMD5HashFile;

            // An existing nested object is kept and overwritten through its mCopy, so the
            // reference this instance holds stays the same after construction; when the field is
            // null, a new object is built by the constructor that takes the source's object.
            if (waiAccessInfo == null)
            {
                waiAccessInfo = new WebAccessInfo(Object.waiAccessInfo);
            }
            else
            {
                waiAccessInfo.mCopy(Object.waiAccessInfo);
            }

            if (msspServerParam == null)
            {
                msspServerParam = new MediaServerSettingParam(Object.msspServerParam);
            }
            else
            {
                msspServerParam.mCopy(Object.msspServerParam);
            }
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public void mInitialize()
        {
            // Defaults: no user-data removal and no auto start at startup, a 10 second wait before
            // auto start, finish on a successful capture, error screen not hidden, and no MD5
            // file.
            bRemoveUserDataStartup = false;
            bAutoStartup = false;
            iTimeForAutoStart = 10;
            bSucceedCaptureState = true;
            bHideNavigateErrorScreen = false;
            bCreateMD5HashFile = false;

            // Same reuse-or-create pattern as mCopy: on later calls the existing nested objects
            // are reset in place rather than replaced.
            if (waiAccessInfo == null)
            {
                waiAccessInfo = new WebAccessInfo();
            }
            else
            {
                waiAccessInfo.mInitialize();
            }

            if (msspServerParam == null)
            {
                msspServerParam = new MediaServerSettingParam();
            }
            else
            {
                msspServerParam.mInitialize();
            }
        }


        /// <summary>
        /// 同一の設定値かどうか
        /// </summary>
        /// <param name="Object"></param>
        /// <returns>同じならtrue</returns>
        public bool mConfirmEqual(CommonSettingParam Object)
        {
            // Compares field by field and returns false at the first difference; Object and both
            // nested objects must be non-null. For example, two instances that differ only in
            // iTimeForAutoStart (10 against 30) pass the first two checks and return false at the
            // third.
            if (this.bRemoveUserDataStartup != Object.bRemoveUserDataStartup)
            {
                return (false);
            }
            if (this.bAutoStartup != Object.bAutoStartup)
            {
                return (false);
            }
            if (this.iTimeForAutoStart != Object.iTimeForAutoStart)
            {
                return (false);
            }
            if (this.bSucceedCaptureState != Object.bSucceedCaptureState)
            {
                return (false);
            }
            if (this.bHideNavigateErrorScreen != Object.bHideNavigateErrorScreen)
            {
                return (false);
            }
            if (this.bCreateMD5HashFile != Object.bCreateMD5HashFile)
            {
                return (false);
            }
            // The nested objects decide equality through their own mConfirmEqual, so what counts
            // as a change there is defined by those classes.
            if (this.waiAccessInfo.mConfirmEqual(Object.waiAccessInfo) == false)
            {
                return (false);
            }
            if(this.msspServerParam.mConfirmEqual(Object.msspServerParam) == false)
            {
                return(false);
            }
            return(true);
        }

        /// <summary>
        /// 起動時ユーザーデータフォルダをクリアするかを設定する
        /// </summary>
        /// <param name="bInRemoveUserDataStartup"></param>
        /// <returns></returns>
        public int mSetRemoveUserDataFolder(bool bInRemoveUserDataStartup)
        {
            // The setters here store the value as given and always return 0.
            bRemoveUserDataStartup = bInRemoveUserDataStartup;
            return (0);
        }
        /// <summary>
        /// 起動時ユーザーデータフォルダをクリアするかを取得する
        /// </summary>
        /// <returns></returns>
        public bool mGetIsRemoveUserDataFolder()
        {
            return (bRemoveUserDataStartup);
        }
        /// <summary>
        /// 起動時ユーザーデータフォルダをクリアするかを取得し、trueだった場合resetする
        /// </summary>
        /// <returns></returns>
        public bool mGetAndResetRemoveUserDataFolder()
        {
            // One-shot read: a stored true is returned once and cleared in memory, so the next
            // call returns false until the flag is set again by the setter or by reading XML.
            if (bRemoveUserDataStartup)
            {
                bRemoveUserDataStartup = false;
                return (true);
            }
            return (false);
        }
        /// <summary>
        /// 起動時自動動作の設定
        /// </summary>
        /// <param name="bInAutoStart"></param>
        /// <param name="iInTimeForAutoStart"></param>
        /// <returns></returns>
        public int mSetAutoStart(bool bInAutoStart, int iInTimeForAutoStart)
        {
            bAutoStartup = bInAutoStart;
            // The delay is stored without any check; mInitialize sets it to 10.
            iTimeForAutoStart = iInTimeForAutoStart;

            return (0);
        }
        /// <summary>
        /// 起動時自動動作の取得
        /// </summary>
        /// <param name="bOutAutoStart"></param>
        /// <param name="iOutTimeForAutoStart"></param>
        public void mGetAutoStart(ref bool bOutAutoStart, ref int iOutTimeForAutoStart)
        {
            // Both values come back through the ref parameters; their incoming values are ignored.
            bOutAutoStart = bAutoStartup;
            iOutTimeForAutoStart = iTimeForAutoStart;
        }
        /// <summary>
        /// キャプチャが成功したとき終了させるかどうかをセットする
        /// </summary>
        /// <param name="bInSucceedCaptureState"></param>
        /// <returns></returns>
        public int mSetIsSucceededCaptureState(bool bInSucceedCaptureState)
        {
            bSucceedCaptureState = bInSucceedCaptureState;
            return(0);
        }
        /// <summary>
        /// キャプチャが成功したとき終了するかどうかを取得する
        /// </summary>
        /// <returns></returns>
        public bool mGetIsSucceededCaptureState()
        {
	        return(bSucceedCaptureState);
        }

        /// <summary>
        /// NavigateErrorScreenを表示するかどうか
        /// </summary>
        /// <param name="bInHideNavigateErrorScreen"></param>
        /// <returns></returns>
        public int mSetNavigateErrorScreenSettings(bool bInHideNavigateErrorScreen)
        {
            bHideNavigateErrorScreen = bInHideNavigateErrorScreen;
            return(0);
        }
        /// <summary>
        /// NavigateErrorScreenを表示するかどうかの取得
        /// </summary>
        /// <returns></returns>
        public bool mGetNavigateErrorScreenSettings()
        {
            return (bHideNavigateErrorScreen);
        }
        /// <summary>
        /// キャプチャファイルのMD5ハッシュファイルを作成するかどうかをセットする
        /// </summary>
        /// <param name="bInCreateMD5HashFile"></param>
        /// <returns></returns>
        public int mSetCreateMD5HashFile(bool bInCreateMD5HashFile)
        {
            bCreateMD5HashFile = bInCreateMD5HashFile;
            return(0);
        }
        /// <summary>
        /// キャプチャファイルのMD5ハッシュファイルを作成するかどうかをを取得する
        /// </summary>
        /// <returns></returns>
        public bool mGetCreateMD5HashFile()
        {
	        return(bCreateMD5HashFile);
        }
        /// <summary>
        /// Webアクセス情報のセット
        /// </summary>
        /// <param name="waiInAccessInfo"></param>
        /// <returns></returns>
        public int mSetWebAccessInfo(WebAccessInfo waiInAccessInfo)
        {
            // A null argument is logged and reported with 1, leaving the stored settings
            // untouched.
            if(waiInAccessInfo == null)
            {
                Debug.mWriteComment(Debug.enSpace.PROGSPACE, "CommonSettingParam.mSetWebAccessInfo waiInAccessInfo is null.");
                return(1);
            }
            // The argument is copied into the held instance through mCopy rather than stored as a
            // reference, so this instance keeps the object it was constructed with.
            waiAccessInfo.mCopy(waiInAccessInfo);
            return(0);
        }
        /// <summary>
        /// Webアクセス情報の取得
        /// </summary>
        /// <returns></returns>
        public WebAccessInfo mGetWebAccessInfo()
        {
	        // Returns a new WebAccessInfo constructed from the held one, not the field itself; to
	        // change the stored settings, a caller passes an object back through
	        // mSetWebAccessInfo.
	        return(new WebAccessInfo(waiAccessInfo));
        }
        /// <summary>
        /// The media server settings follow the same pattern: the getter hands out a newly
        /// constructed object, and mSetServerSettingParam copies into the held one and returns 1
        /// for null.
        /// </summary>
        public MediaServerSettingParam mGetServerSettingParam()
        {
	        return(new MediaServerSettingParam(msspServerParam));
        }
        public int mSetServerSettingParam(MediaServerSettingParam msspInServerSettingParam)
        {
	        if(msspInServerSettingParam == null)
            {
                Debug.mWriteComment(Debug.enSpace.PROGSPACE, "CommonSettingParam.mSetServerSettingParam msspInServerSettingParam is null.");
		        return(1);
            }
	        msspServerParam.mCopy(msspInServerSettingParam);
	        return(0);
        }


        /// <summary>
        /// XmlDataElementの取得
        /// </summary>
        /// <param name="DocHdr"></param>
        /// <param name="OutElem"></param>
        /// <returns></returns>
        public int mGetXmlElement(XmlDocument DocHdr, XmlElement OutElem)
        {
            try
            {
                // Writes onto OutElem in a fixed layout: a version attribute, then a Params child
                // with the six flag and delay attributes, then web_proxy_settings, then
                // media_server_settings filled by the nested object. This method does not attach
                // OutElem to the document; the caller does that.
                XMLWrite.mAddAttribute(DocHdr, OutElem, XmlId.VersionID, XmlId.Version_01);

                XmlElement ParamElem = XMLWrite.mAddChildElement(DocHdr, OutElem, XmlId.ParamsName);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.ast, bAutoStartup);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.tfas, iTimeForAutoStart);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.scs,bSucceedCaptureState);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.hnes, bHideNavigateErrorScreen);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.cmd5, bCreateMD5HashFile);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.dud, bRemoveUserDataStartup);

                // web_proxy_settings
                WebProxyInfo wpi = waiAccessInfo.mGetProxyInfo();
                // If the proxy info supplies no credential object, wci stays null and the user
                // name and password attributes are written as empty strings.
                WebCredentialInfo wci = null;
                
                bool bIsUseIESetting = false;
                bool bUseProxy = false;
                string strAddress = "";
                string strPort = "";
                bool bIsPassLocalAddress = false;
                string strCreUserName = "";
                string strCreUserPass = "";

                wpi.mGetProxyParams(ref bIsUseIESetting,
                                    ref bUseProxy,
                                    ref strAddress,
                                    ref strPort,
                                    ref bIsPassLocalAddress,
                                    ref wci);

                // WebCredentialInfoの取得
                if(wci != null)
                {
                    // The user name is written as read. Only the password goes through
                    // TextEncrypt, and an empty password is written empty without encryption; the
                    // read path mirrors this by decrypting only non-empty text.
                    strCreUserName = wci.strCredUserName;
                    strCreUserPass = wci.strCredUserPass;
                    // パスワードを暗号化
                    if (strCreUserPass != "")
                    {
                        // Encrypts in place into strCreUserPass using strEncryptKey;
                        // mSetFromXmlElement decrypts with the same constant, so changing it would
                        // stop previously saved passwords from being recovered.
                        TextEncrypt.mGetEncryptText(strCreUserPass, strEncryptKey, ref strCreUserPass);
                    }
                }
                // ParamElem is reassigned to the next child; the Params element is already filled
                // and is not touched again.
                ParamElem = XMLWrite.mAddChildElement(DocHdr, OutElem,XmlId.TN_WEB_PROXY_SETTINGS);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.ID_USE_IE_SETTINGS, bIsUseIESetting);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.ID_USE_PROXY, bUseProxy);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.ID_PROXY_ADDRESS, strAddress);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.ID_PROXY_PORT, strPort);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.ID_PROXY_PASS_LOCAL_ADDRESS, bIsPassLocalAddress);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.ID_PROXY_CREDENTIAL_USERNAME, strCreUserName);
                XMLWrite.mAddAttribute(DocHdr, ParamElem, XmlId.ID_PROXY_CREDENTIAL_PASSWORD, strCreUserPass);
                wci = null;

                // media_server_settings
                ParamElem = XMLWrite.mAddChildElement(DocHdr, OutElem, XmlId.TN_MEDIA_SERVER_SETTINGS);
                // The media server object fills its own child element, and its attribute layout is
                // defined in that class.
                msspServerParam.mGetXmlElement(DocHdr, ParamElem);
            }
            catch (Exception ex)
            {
                // Any failure is logged and rethrown unchanged, so 0 is returned only after every
                // part was written; on failure the caller may be left with a partly filled
                // OutElem.
                Debug.mWriteComment(Debug.enSpace.PROGSPACE, "CommonSettingParam.mGetXmlElement Error -> " + ex.Message);
                throw;
            }
            return (0);
        }

        /// <summary>
        /// XmlDataElementからの設定
        /// </summary>
        /// <param name="InElem"></param>
        /// <returns></returns>
        public int mSetFromXmlElement(XmlElement InElem)
        {
            try
            {
                string strVersion = "";
                // The empty initial value is passed in as the third argument; anything read back
                // other than the Version_01 constant goes to the version-error branch.
                strVersion = XMLRead.mGetXMLAttValue(InElem, XmlId.VersionID, strVersion);

                if (strVersion == XmlId.Version_01)
                {
                    // Resets to defaults before reading, and only when the version matches, so a
                    // rejected element leaves the current values unchanged; a child element that
                    // is absent leaves its values at these defaults.
                    mInitialize();

                    // Walks the direct children in document order. Names not matched below are
                    // skipped, and a repeated element is applied again, so the last one wins.
                    for (XmlElement ChildElm = XMLRead.mGetFirstChild(InElem);
                        ChildElm != null;
                        ChildElm = XMLRead.mGetNextSibling(ChildElm))
                    {
                        string strElmName = XMLRead.mGetXMLElementName(ChildElm);

                        if (strElmName == XmlId.ParamsName)
                        {
                            bAutoStartup = XMLRead.mGetXMLAttValue(ChildElm, XmlId.ast, bAutoStartup);
                            iTimeForAutoStart = XMLRead.mGetXMLAttValue(ChildElm, XmlId.tfas, iTimeForAutoStart);
                            bSucceedCaptureState = XMLRead.mGetXMLAttValue(ChildElm, XmlId.scs, bSucceedCaptureState);
                            bHideNavigateErrorScreen = XMLRead.mGetXMLAttValue(ChildElm, XmlId.hnes, bHideNavigateErrorScreen);
                            bCreateMD5HashFile = XMLRead.mGetXMLAttValue(ChildElm, XmlId.cmd5, bCreateMD5HashFile);
                            bRemoveUserDataStartup = XMLRead.mGetXMLAttValue(ChildElm, XmlId.dud, bRemoveUserDataStartup);
                        }
                        else if (strElmName == XmlId.TN_WEB_PROXY_SETTINGS)
                        {
                            // web_proxy_settings

                            // 初期化
                            bool bIsUseIESetting = false;
                            bool bUseProxy = false;
                            string strAddress = "";
                            string strPort = "";
                            bool bIsPassLocalAddress = false;
                            string strCreUserName = "";
                            string strCreUserPass = "";

                            // Proxy values are read into locals that start at false or empty. They
                            // are then assembled into a new WebProxyInfo, which replaces the proxy
                            // part of the held access object through mSetProxyInfo.
                            bIsUseIESetting = XMLRead.mGetXMLAttValue(ChildElm, XmlId.ID_USE_IE_SETTINGS, bIsUseIESetting);
                            bUseProxy = XMLRead.mGetXMLAttValue(ChildElm, XmlId.ID_USE_PROXY, bUseProxy);
                            strAddress = XMLRead.mGetXMLAttValue(ChildElm, XmlId.ID_PROXY_ADDRESS, strAddress);
                            strPort = XMLRead.mGetXMLAttValue(ChildElm, XmlId.ID_PROXY_PORT, strPort);
                            bIsPassLocalAddress = XMLRead.mGetXMLAttValue(ChildElm, XmlId.ID_PROXY_PASS_LOCAL_ADDRESS, bIsPassLocalAddress);
                            strCreUserName = XMLRead.mGetXMLAttValue(ChildElm, XmlId.ID_PROXY_CREDENTIAL_USERNAME, strCreUserName);
                            strCreUserPass = XMLRead.mGetXMLAttValue(ChildElm, XmlId.ID_PROXY_CREDENTIAL_PASSWORD, strCreUserPass);

                            // パスワードを復号
                            if (strCreUserPass != "")
                            {
                                // Only non-empty text is decrypted, matching the write path, which
                                // stores an empty password without encryption.
                                TextEncrypt.mGetDecryptText(strCreUserPass, strEncryptKey, ref strCreUserPass);
                            }

                            WebCredentialInfo wci = null;
                            // A credential object is built only when a user name or password is
                            // present. When both are empty, wci stays null, which is the same
                            // state mGetXmlElement writes out as two empty attributes.
                            if ((strCreUserName != "") || (strCreUserPass != ""))
                            {
                                wci = new WebCredentialInfo();
                                wci.strCredUserName = strCreUserName;
                                wci.strCredUserPass = strCreUserPass;
                            }

                            WebProxyInfo wpi = new WebProxyInfo();
                            wpi.mSetProxyParams(bIsUseIESetting,
                                                bUseProxy,
                                                strAddress,
                                                strPort,
                                                bIsPassLocalAddress,
                                                wci);
                            waiAccessInfo.mSetProxyInfo(wpi);
                            wpi = null;
                        }
                        else if (strElmName == XmlId.TN_MEDIA_SERVER_SETTINGS)
                        {
                            // 配信サーバー設定
                            msspServerParam.mSetFromXmlElement(ChildElm);
                        }
                        else
                        {
                            // なにもしない
                        }
                    }
                }
                else
                {
                    Debug.mWriteComment(Debug.enSpace.PROGSPACE, "CommonSettingParam.mGetXmlElement Version error.");
                    // A version mismatch is thrown as XmlDataVersionException; the catch below
                    // logs it and rethrows the same exception, so callers can still tell it apart
                    // by type.
                    throw new XmlDataVersionException("CommonSettingParam : バージョンが異なります");
                }
            }
            catch (Exception ex)
            {
                // Every error, including the version exception, is logged and rethrown; 0 is
                // returned only after a complete read.
                Debug.mWriteComment(Debug.enSpace.PROGSPACE, "CommonSettingParam.mSetFromXmlElement XML Error. ->" + ex.Message);
                throw;
            }
            return (0);
        }
    }
}
