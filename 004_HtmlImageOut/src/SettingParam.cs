/*
 * Holds the settings for one capture: the page URL, the output path, page size and zoom, reload
 * and save timing, timestamp drawing, a trimming rectangle, and a flag for whether capture has
 * started. Each field is plain data, reached through grouped setter and getter methods whose int
 * results are 0 in every shown case. mInitialize sets the defaults, mCopy copies the fields,
 * mConfirmEqual compares them, and mGetXmlElement and mSetFromXmlElement write and read them as
 * attributes of one Params child under a version attribute. A new field has to be added to all
 * five of these, or copies, comparisons and saved files will leave it out.
 */
using System;

namespace HtmlImageOut
{
    /**
     * @~Japanese
     * @brief ウェブページに関する情報をまとめた基本クラス(キャプチャーごと)
     */
    class SettingParam : IDisposable
    {
        /// キャプチャ開始しているか
        private bool bCaptureStarted;

        /// URL
        private string strUrl;

        /// ファイル出力場所
        private string strSavePath;

        /// サーバにPushする
        private bool bSendToServer;

        /// ページサイズを自動調整するか？
        private bool bPageAutoSize;

        /// ページの幅
        private int iPageWidth;

        /// ページの高さ
        private int iPageHeight;

        /// ページの縮小率
        private int iZoomRatioPercent;

        /// リロードするか
        private bool bUseReloading;

        /// リロード間隔
        private int iReloadInterval;

        /// 画像を保存する間隔
        private int iImageSaveInterval;

        /// タイムスタンプをつけるか
        private bool bDrawTimeStamp;

        /// 取得開始までの猶予時間
        private int iInitialWaitingTime;

        /// トリミングが有効か
        private bool bUseTrimming;

        /// トリミング部分
        private int iTrim_Top;
        /// <summary>
        /// With iTrim_Top these form four independent margins; nothing in this class checks their
        /// range or that they fit inside the page width and height.
        /// </summary>
        private int iTrim_Bottom;
        private int iTrim_Left;
        private int iTrim_Right;

        /**
         * @~Japanese
         * @brief コンストラクタ
         */
        public SettingParam()
        {
            // The default constructor runs mInitialize, so a new instance and a reset instance
            // always hold the same defaults.
            mInitialize();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Every field is a value type or a string, so the disposing branch has nothing to release.
        /// </summary>
        protected void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
            }
        }

        /**
         * @~Japanese
         * @brief コピーコンストラクタ
         */
        public SettingParam(SettingParam Object)
        {
            // Object must be non-null, because mCopy reads its fields with no check, and a null
            // argument throws NullReferenceException.
            mCopy(Object);
        }

        /// コピー
        public void mCopy(SettingParam Object)
        {
            // Copies field by field. The two string fields share references with the source, but
            // .NET strings are immutable, so later changes to either instance never show in the
            // other.
            bCaptureStarted = Object.bCaptureStarted;
            strUrl = Object.strUrl;
            strSavePath = Object.strSavePath;
            bSendToServer = Object.bSendToServer;
            bPageAutoSize = Object.bPageAutoSize;
            iPageWidth = Object.iPageWidth;
            iPageHeight = Object.iPageHeight;
            iZoomRatioPercent = Object.iZoomRatioPercent;
            bUseReloading = Object.bUseReloading;
            iReloadInterval = Object.iReloadInterval;
            iImageSaveInterval = Object.iImageSaveInterval;
            bDrawTimeStamp = Object.bDrawTimeStamp;
            iInitialWaitingTime = Object.iInitialWaitingTime;

            // The trimming group is copied as well, including the margins when bUseTrimming is
            // false.
            bUseTrimming = Object.bUseTrimming;
            iTrim_Top = Object.iTrim_Top;
            iTrim_Bottom = Object.iTrim_Bottom;
            iTrim_Left = Object.iTrim_Left;
            iTrim_Right = Object.iTrim_Right;
        }

        /// 初期化
        public void mInitialize()
        {
            // The reset also clears the started flag, so a reinitialized entry always reads as not
            // capturing.
            bCaptureStarted = false;
            strUrl = "";
            strSavePath = "";
            bSendToServer = false;

            bPageAutoSize = false;
            // A fresh instance therefore describes a 1024 by 1024 page at zoom 100, with reloading
            // off but an interval of 600 kept, an image save interval of 60 and an initial wait of
            // 1. The units of these intervals are fixed by the code that reads them, not here.
            iPageWidth = 1024;
            iPageHeight = 1024;
            iZoomRatioPercent = 100;
            bUseReloading = false;
            iReloadInterval = 600;
            iImageSaveInterval = 60;
            bDrawTimeStamp = false;
            iInitialWaitingTime = 1;

            // Trimming starts disabled, with all four margins at zero.
            bUseTrimming = false;
            iTrim_Top = 0;
            iTrim_Bottom = 0;
            iTrim_Left = 0;
            iTrim_Right = 0;
        }

        /// 同一設定の確認
        public bool mConfirmEqual(SettingParam Object)
        {
            // Fields are compared in declaration order and the method returns false at the first
            // difference. Because the started flag is included, two otherwise identical settings
            // differ when only one of them is capturing.
            if (this.bCaptureStarted != Object.bCaptureStarted)
            {
                return false;
            }

            // The C# string != operator compares values ordinally and is case-sensitive, so "A"
            // and "a" count as different URLs. Two null strings count as equal.
            if (this.strUrl != Object.strUrl)
            {
                return false;
            }

            if (this.strSavePath != Object.strSavePath)
            {
                return false;
            }

            if (this.bSendToServer != Object.bSendToServer)
            {
                return false;
            }

            if (this.bPageAutoSize != Object.bPageAutoSize)
            {
                return false;
            }

            if (this.iPageWidth != Object.iPageWidth)
            {
                return false;
            }

            if (this.iPageHeight != Object.iPageHeight)
            {
                return false;
            }

            if (this.iZoomRatioPercent != Object.iZoomRatioPercent)
            {
                return false;
            }

            if (this.bUseReloading != Object.bUseReloading)
            {
                return false;
            }

            if (this.iReloadInterval != Object.iReloadInterval)
            {
                return false;
            }

            if (this.iImageSaveInterval != Object.iImageSaveInterval)
            {
                return false;
            }

            if (this.bDrawTimeStamp != Object.bDrawTimeStamp)
            {
                return false;
            }

            if (this.iInitialWaitingTime != Object.iInitialWaitingTime)
            {
                return false;
            }

            // The trimming fields are checked last, through the public helper, which callers can
            // also use on its own to test for a trim-only difference.
            if (!mConfirmEqual_TrimParams(Object))
            {
                return false;
            }

            return true;
        }

        /// トリム設定の比較
        public bool mConfirmEqual_TrimParams(SettingParam Object)
        {
            // The margins are compared even when trimming is disabled. Two entries that both have
            // trimming off but store different margins therefore compare as unequal.
            if (this.bUseTrimming != Object.bUseTrimming)
            {
                return false;
            }

            if (this.iTrim_Top != Object.iTrim_Top)
            {
                return false;
            }

            if (this.iTrim_Bottom != Object.iTrim_Bottom)
            {
                return false;
            }

            if (this.iTrim_Left != Object.iTrim_Left)
            {
                return false;
            }

            if (this.iTrim_Right != Object.iTrim_Right)
            {
                return false;
            }

            return true;
        }

        /// キャプチャ状態設定
        public int mSetCaptureState(bool bInCaptureStarted)
        {
            // Like every setter here it stores the value unchecked and returns 0.
            bCaptureStarted = bInCaptureStarted;
            return 0;
        }
        /// キャプチャー状態取得
        public bool mGetCaptureState()
        {
            return bCaptureStarted;
        }

        /// URL設定
        public int mSetUrl(string strInUrl)
        {
            strUrl = strInUrl;
            return 0;
        }
        /// URLを取得
        public string mGetUrl()
        {
            return strUrl;
        }
        /// 保存場所設定
        public int mSetSavePath(string strInSavePath)
        {
            strSavePath = strInSavePath;
            return 0;
        }
        /// 保存場所取得
        public string mGetSavePath()
        {
            return strSavePath;
        }
        /// サーバーへ画像送信
        public int mSetSendToServer(bool bInSendToServer)
        {
            bSendToServer = bInSendToServer;
            return 0;
        }
        /// サーバーへ画像送信かどうか
        public bool mGetIsSendToServer()
        {
            return bSendToServer;
        }
        /// ページサイズの自動調整
        public int mSetPageAutoSize(bool bInPageAutoSize)
        {
            bPageAutoSize = bInPageAutoSize;
            return 0;
        }
        /// ページの幅設定
        public int mSetPageWidth(int iInPageWidth)
        {
            // Width and height are not validated, so zero or negative sizes are stored as given.
            iPageWidth = iInPageWidth;
            return 0;
        }
        /// ページの高さ設定
        public int mSetPageHeight(int iInPageHeight)
        {
            iPageHeight = iInPageHeight;
            return 0;
        }
        /// ページの縮小率設定
        public int mSetZoomRatioPercent(int iInZoomRatioPercent)
        {
            // The zoom is kept as an integer percentage (default 100) and is not range-checked.
            iZoomRatioPercent = iInZoomRatioPercent;
            return 0;
        }
        /// ページのパラメータ設定
        public int mSetPageParams(
            string strInUrl, string strInSavePath, bool bInSendToServer,
            bool bInPageAutoSize, int iInPageWidth, int iInPageHeight, int iInZoomRatioPercent)
        {
            // Overwrites all seven page fields in one call. Auto-size, width, height and zoom have
            // no getters of their own, so mGetPageParams is the only way to read them back.
            strUrl = strInUrl;
            strSavePath = strInSavePath;
            bSendToServer = bInSendToServer;
            bPageAutoSize = bInPageAutoSize;
            iPageWidth = iInPageWidth;
            iPageHeight = iInPageHeight;
            iZoomRatioPercent = iInZoomRatioPercent;

            return 0;
        }
        /// ページのパラメータ取得
        public int mGetPageParams(
            ref string strOutUrl, ref string strOutSavePath, ref bool bOutSendToServer,
            ref bool bOutPageAutoSize, ref int iOutPageWidth, ref int iOutPageHeight, ref int iOutZoomRatioPercent)
        {
            // The ref parameters overwrite the caller's variables. C# requires each one to be
            // assigned before the call, even though its incoming value is ignored.
            strOutUrl = strUrl;
            strOutSavePath = strSavePath;
            bOutSendToServer = bSendToServer;
            bOutPageAutoSize = bPageAutoSize;
            iOutPageWidth = iPageWidth;
            iOutPageHeight = iPageHeight;
            iOutZoomRatioPercent = iZoomRatioPercent;

            return 0;
        }


        /// 画像保存間隔を取得
        public int mGetImageSaveInterval()
        {
            // Of the option fields, only the image save interval has a getter of its own; the rest
            // come out through mGetOptionParams.
            return iImageSaveInterval;
        }
        /// オプションのパラメータ設定
        public int mSetOptionParams(bool bInUseReloading, int iInReloadInterval, int iInImageSaveInterval, bool bInDrawTimestamp, int iInInitialWaitingTime)
        {
            // The five option fields are always replaced together, so a caller changing one must
            // pass the current values of the other four.
            bUseReloading = bInUseReloading;
            iReloadInterval = iInReloadInterval;
            iImageSaveInterval = iInImageSaveInterval;
            bDrawTimeStamp = bInDrawTimestamp;
            iInitialWaitingTime = iInInitialWaitingTime;

            return 0;
        }
        /// オプションのパラメータ取得
        public int mGetOptionParams(ref bool bOutUseReloading, ref int iOutReloadInterval, ref int iOutImageSaveInterval, ref bool bOutDrawTimestamp, ref int iOutInitialWaitingTime)
        {
            bOutUseReloading = bUseReloading;
            iOutReloadInterval = iReloadInterval;
            iOutImageSaveInterval = iImageSaveInterval;
            bOutDrawTimestamp = bDrawTimeStamp;
            iOutInitialWaitingTime = iInitialWaitingTime;

            return 0;
        }
        /// トリミング有効かどうか
        public bool mGetIsUseTrimming()
        {
            return bUseTrimming;
        }
        /// トリミング設定
        public int mSetTrimmingParams(bool bInUseTrimming, int iInTrim_Top, int iInTrim_Bottom, int iInTrim_Left, int iInTrim_Right)
        {
            // The margins are stored even when bInUseTrimming is false, so turning trimming back
            // on later restores them.
            bUseTrimming = bInUseTrimming;
            iTrim_Top = iInTrim_Top;
            iTrim_Bottom = iInTrim_Bottom;
            iTrim_Left = iInTrim_Left;
            iTrim_Right = iInTrim_Right;

            return 0;
        }

        /// トリミング設定取得
        public int mGetTrimmingParams(ref bool bOutUseTrimming, ref int iOutTrim_Top, ref int iOutTrim_Bottom, ref int iOutTrim_Left, ref int iOutTrim_Right)
        {
            bOutUseTrimming = bUseTrimming;
            iOutTrim_Top = iTrim_Top;
            iOutTrim_Bottom = iTrim_Bottom;
            iOutTrim_Left = iTrim_Left;
            iOutTrim_Right = iTrim_Right;

            return 0;
        }

        /// XmlIdの羅列
        private static class XmlId
        {
            /// <summary>
            /// VersionID names the attribute on the outer element, and Version_01 is the only value
            /// mSetFromXmlElement accepts. The short names below are the attribute keys in saved
            /// files and are shared by writer and reader, so renaming one means existing files no
            /// longer supply that field.
            /// </summary>
            public const string VersionID = "version";
            public const string Version_01 = "sp01";

            public const string ParamsName = "Params";
            public const string cp = "cp";
            public const string url = "url";
            public const string sp = "sp";
            public const string sts = "sts";
            public const string aps = "aps";
            public const string pw = "pw";
            public const string ph = "ph";
            public const string zr = "zr";
            public const string uri = "uri";
            public const string ri = "ri";
            public const string isi = "isi";
            public const string dts = "dts";
            public const string iwt = "iwt";

            public const string utr = "utr";
            public const string trt = "trt";
            public const string trb = "trb";
            public const string trl = "trl";
            public const string trr = "trr";
        }

        /**
         * @~Japanese
         * @brief XmlElement形式を返す
         * @param DocHdr Xmlファイルのハンドル
         * @param OutElem Xml出力場所
         * @return  0：正常
         */
        public int mGetXmlElement(System.Xml.XmlDocument DocHdr, System.Xml.XmlElement OutElem)
        {
            // The prefix labels log lines written by this method.
            const string strDebugAdd = "SettingParam.mGetXmlElement";

            try
            {
                // The version goes on OutElem itself and the values go into a child element. This
                // lets the reader reject a file by its version before it looks at any child.
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, OutElem, XmlId.VersionID, XmlId.Version_01);
                
                System.Xml.XmlElement xeParamElem = Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddChildElement(DocHdr, OutElem, XmlId.ParamsName);
                // One attribute is written per field, with each field's own type passed to the
                // helper's overload.
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.cp, bCaptureStarted);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.url, strUrl);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.sp, strSavePath);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.sts, bSendToServer);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.aps, bPageAutoSize);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.pw, iPageWidth);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.ph, iPageHeight);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.zr, iZoomRatioPercent);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.uri, bUseReloading);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.ri, iReloadInterval);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.isi, iImageSaveInterval);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.dts, bDrawTimeStamp);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.iwt, iInitialWaitingTime);

                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.utr, bUseTrimming);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.trt, iTrim_Top);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.trb, iTrim_Bottom);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.trl, iTrim_Left);
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, xeParamElem, XmlId.trr, iTrim_Right);

            }
            catch (Exception Ex)
            {
                // The failure is logged and then rethrown with a bare throw, which keeps the
                // original stack trace. The return below is reached only when every write
                // succeeded.
                Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.File, strDebugAdd + " Error -> " + Ex.Message);
                throw;
            }

            return 0;
        }

        /**
        * @~Japanese
        * @brief XmlElement形式から値を抽出する
        * @param InElem 抽出するXmlElementのインスタンス(自分自身)
        * @return  0：正常
        * @exception XmlDataVersionException Xmlのバージョン情報に不正な値がある場合に発生
        */
        public int mSetFromXmlElement(System.Xml.XmlElement InElem)
        {
            string strDebugAdd = "SettingParam.mGetXmlElement";

            try
            {
                string strDataVersion = "";
                // The version is read before anything else. The empty string passed in is the
                // current value of strDataVersion, so a missing attribute cannot match Version_01
                // unless the helper returns something else.
                strDataVersion = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(InElem, XmlId.VersionID, strDataVersion);

                if (strDataVersion == XmlId.Version_01)
                {
                    // The reset comes after the version check, so a rejected file leaves the
                    // current values untouched. Each read below passes the field's current value
                    // as its third argument, and after this reset that value is the default rather
                    // than something left from an earlier load.
                    mInitialize();

                    //エレメントの走査
                    System.Xml.XmlElement xeChild = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetFirstChild(InElem);
                    // Every direct child is visited. If several Params elements appear, each is
                    // read in turn and the last one assigns its values last.
                    while (xeChild != null)
                    {
                        string strElementName = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLElementName(xeChild);
                        if (strElementName == XmlId.ParamsName)
                        {
                            // The keys match those written in mGetXmlElement, one for each field.
                            bCaptureStarted = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.cp, bCaptureStarted);
                            strUrl = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.url, strUrl);
                            strSavePath = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.sp, strSavePath);
                            bSendToServer = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.sts, bSendToServer);
                            bPageAutoSize = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.aps, bPageAutoSize);
                            iPageWidth = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.pw, iPageWidth);
                            iPageHeight = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.ph, iPageHeight);
                            iZoomRatioPercent = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.zr, iZoomRatioPercent);
                            bUseReloading = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.uri, bUseReloading);
                            iReloadInterval = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.ri, iReloadInterval);
                            iImageSaveInterval = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.isi, iImageSaveInterval);
                            bDrawTimeStamp = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.dts, bDrawTimeStamp);
                            iInitialWaitingTime = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.iwt, iInitialWaitingTime);

                            bUseTrimming = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.utr, bUseTrimming);
                            iTrim_Top = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.trt, iTrim_Top);
                            iTrim_Bottom = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.trb, iTrim_Bottom);
                            iTrim_Left = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.trl, iTrim_Left);
                            iTrim_Right = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(xeChild, XmlId.trr, iTrim_Right);

                        }
                        else
                        {
                            //知らないものは何もしない
                        }

                        // Moves to the next sibling. Once it returns null the loop ends.
                        xeChild = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetNextSibling(xeChild);
                    }
                }
                else
                {
                    Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.File, strDebugAdd + " Version error.");
                    // A version mismatch is logged here and then logged a second time by the catch
                    // below, which rethrows the same XmlDataVersionException.
                    throw new Lorrabex.Tools.XMLToolsAdv.XmlDataVersionException("SettingParam : バージョンが異なります");
                }
            }
            catch (Exception Ex)
            {
                // Any exception, including one from an attribute read, is logged and rethrown.
                // Because mInitialize has already run, a failure partway through leaves some
                // fields loaded and the rest at their defaults.
                Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.File, "SettingParam.mSetFromXmlElement XML Error. ->" + Ex.Message);
                throw;
            }

            // Returns 0 only when the whole element was read.
            return 0;
        }
    }
}
