/*
 * Owns the complete application settings: an array of per-capture SettingParam entries, one
 * CommonSettingParam and one WindowStatus. It manages their lifetime, copying, comparison and XML
 * form. mInitialize sizes and resets the array and makes sure the other two objects exist. mCopy
 * builds deep copies through each type's copy constructor, and mConfirmEqual compares all three
 * parts. mGetXmlElement writes a version attribute and up to three named children.
 * mSetFromXmlElement accepts only that version, resets everything and rebuilds the array with the
 * count found in the file. The mGet...Hdr methods return the live objects, so changes made through
 * them change this instance.
 */
using System;

namespace HtmlImageOut
{
    /**
     * @~Japanese
     * @brief ソフト用設定プロパティクラス
     */
    class SettingsProperty : IDisposable
    {
        /// 設定を保存するための配列
        private SettingParam[] spSettingParams;

        /// 共通設定パラメータ
        private CommonSettingParam cspCommonParams;

        /// ウィンドウ設定
        private WindowStatus wsWindowStatus;

        /// XmlIdの羅列
        private static class XmlId
        {
            public const string VersionID = "version";
            /// <summary>
            /// This is the container's own version. Each array entry also carries the SettingParam
            /// version, which the entry checks when it is read.
            /// </summary>
            public const string Version_01 = "p03_CaptNum_5";

            public const string SettingParamsName = "SettingParams";
            public const string CommonSettingParamName = "CommonSettingParam";
            public const string WindowStatusName = "WindowStatus";
        }

        /**
         * @~Japanese
         * @brief コンストラクタ
         */
        public SettingsProperty()
        {
            // Passing 0 leaves the array null, while the common settings and window status are
            // still created.
            mInitialize(0);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {

                // Each member is set to null after it is disposed, so a second Dispose call finds
                // nothing to do.
                if (spSettingParams != null)
                {
                    Lorrabex.ArrayDispose.mDispose(spSettingParams);
                    spSettingParams = null;
                }

                if (cspCommonParams != null)
                {
                    cspCommonParams.Dispose();
                    cspCommonParams = null;
                }
                if (wsWindowStatus != null)
                {
                    wsWindowStatus.Dispose();
                    wsWindowStatus = null;
                }
            }
        }

        /**
         * @brief コピーコンストラクタ
         */
        public SettingsProperty(SettingsProperty Object)
        {
            mCopy(Object);
        }

        public void mCopy(SettingsProperty Object)
        {
            // The current members are disposed first and then rebuilt from the source. Any member
            // that is null in the source stays null here.
            if (this.spSettingParams != null)
            {
                Lorrabex.ArrayDispose.mDispose(spSettingParams);
                spSettingParams = null;
            }

            if (Object.spSettingParams != null)
            {
                this.spSettingParams = new SettingParam[Object.spSettingParams.Length];
                for (int i = 0; i < this.spSettingParams.Length; i++)
                {
                    // Each entry is built by the SettingParam copy constructor, so the two
                    // containers never share an entry. Every source element must be non-null.
                    this.spSettingParams[i] = new SettingParam(Object.spSettingParams[i]);
                }
            }

            if (cspCommonParams != null)
            {
                this.cspCommonParams.Dispose();
                this.cspCommonParams = null;
            }

            if (Object.cspCommonParams != null)
            {
                this.cspCommonParams = new CommonSettingParam(Object.cspCommonParams);
            }

            if (wsWindowStatus != null)
            {
                this.wsWindowStatus.Dispose();
                this.wsWindowStatus = null;
            }

            if (Object.wsWindowStatus != null)
            {
                this.wsWindowStatus = new WindowStatus(Object.wsWindowStatus);
            }
        }

        /**
         * @~Japanese
         * @brief 初期化
         */
        public void mInitialize(int iSettingParamNum)
        {
            // For a positive count the array ends up with exactly that many reset entries. For
            // example, an existing array of length 5 with a count of 3 is disposed and replaced by
            // 3 fresh entries.
            if (iSettingParamNum > 0)
            {
                if (spSettingParams == null)
                {
                    this.spSettingParams = new SettingParam[iSettingParamNum];
                }
                else
                {
                    // If the length already matches, the same array object is kept and only its
                    // entries are reset.
                    if (this.spSettingParams.Length != iSettingParamNum)
                    {
                        Lorrabex.ArrayDispose.mDispose(spSettingParams);
                        this.spSettingParams = new SettingParam[iSettingParamNum];
                    }
                }

                // Empty slots get new instances and existing entries are reset in place, so
                // handlers obtained earlier for those entries stay valid.
                for (int i = 0; i < this.spSettingParams.Length; i++)
                {
                    if (this.spSettingParams[i] == null)
                    {
                        this.spSettingParams[i] = new SettingParam();
                    }
                    else
                    {
                        this.spSettingParams[i].mInitialize();
                    }
                }
            }
            else
            {
                // A count of zero or less removes the array entirely. Callers must then handle a
                // null result from mGetSettingsHdr.
                if (spSettingParams != null)
                {
                    Lorrabex.ArrayDispose.mDispose(spSettingParams);
                    spSettingParams = null;
                }
            }

            // After this point the common settings and window status always exist. mConfirmEqual
            // and mGetXmlElement depend on this because they use both with no null check.
            if (cspCommonParams == null)
            {
                cspCommonParams = new CommonSettingParam();
            }
            else
            {
                cspCommonParams.mInitialize();
            }

            if (wsWindowStatus == null)
            {
                wsWindowStatus = new WindowStatus();
            }
            else
            {
                wsWindowStatus.mInitialize();
            }
        }

        public bool mConfirmEqual(SettingsProperty Object)
        {
            bool bEqual = true;

            // Two null arrays count as equal. One null array, or arrays of different lengths,
            // count as unequal.
            if ((spSettingParams != null) || (Object.spSettingParams != null))
            {
                if ((spSettingParams != null) && (Object.spSettingParams != null) &&
                (this.spSettingParams.Length == Object.spSettingParams.Length))
                {
                    for (int i = 0; i < this.spSettingParams.Length; i++)
                    {

                        // Compares the entries index by index and stops at the first difference.
                        // Every entry is expected to be non-null.
                        if (!this.spSettingParams[i].mConfirmEqual(Object.spSettingParams[i]))
                        {
                            bEqual = false;
                            break;
                        }
                    }
                }
                else
                {
                    bEqual = false;
                }
            }

            if (!bEqual)
            {
                return false;
            }

            // The common settings and window status are compared only after the arrays have
            // matched.
            if (!cspCommonParams.mConfirmEqual(Object.cspCommonParams))
            {
                return false;
            }

            if (!wsWindowStatus.mConfirmEqual(Object.wsWindowStatus))
            {
                return false;
            }

            return true;
        }

        /// 設定のハンドラを取得
        public SettingParam mGetSettingsHdr(int iSettingParamIndex)
        {
            // Returns null when there is no array or when the index is outside 0..Length-1. For
            // example, with 5 entries, index 5 or -1 gives null.
            if (spSettingParams == null)
            {
                return null;
            }

            if ((iSettingParamIndex < 0) || (spSettingParams.Length <= iSettingParamIndex))
            {
                return null;
            }

            // Returns the stored entry itself, not a copy, so a caller's setter calls change these
            // settings directly.
            return spSettingParams[iSettingParamIndex];
        }

        /// 共通設定のハンドラを取得
        public CommonSettingParam mGetCommonSettingsHdr()
        {
            // Returns the owned object, not a copy. Disposing it through this handler leaves this
            // container holding a disposed object.
            return cspCommonParams;
        }

        /// ウィンドウのサイズ設定
        public WindowStatus mGetWindowSizeLocHdr()
        {
            return wsWindowStatus;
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
            const string strDebugAdd = "SettingProperty.mGetXmlElement";

            try
            {
                // The version is written on OutElem before any child, matching the order the
                // reader checks.
                Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddAttribute(DocHdr, OutElem, XmlId.VersionID, XmlId.Version_01);

                System.Xml.XmlElement xeParentElem;

                //文章保存
                if (this.spSettingParams != null)
                {
                    // The array element records its length, and each entry goes into an indexed
                    // data child. When the array is null, no SettingParams element is written, and
                    // loading such a file leaves the array null.
                    xeParentElem = Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddArrayChildElement(DocHdr, OutElem, XmlId.SettingParamsName, this.spSettingParams.Length);
                    for (int i = 0; i < this.spSettingParams.Length; i++)
                    {
                        System.Xml.XmlElement xeTemp;

                        xeTemp = Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddArrayDataChildElement(DocHdr, xeParentElem, i);
                        this.spSettingParams[i].mGetXmlElement(DocHdr, xeTemp);
                    }
                }

                xeParentElem = Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddChildElement(DocHdr, OutElem, XmlId.CommonSettingParamName);
                // The common settings and window status are always written, each into its own
                // named child.
                this.cspCommonParams.mGetXmlElement(DocHdr, xeParentElem);

                xeParentElem = Lorrabex.Tools.XMLToolsAdv.XMLWrite.mAddChildElement(DocHdr, OutElem, XmlId.WindowStatusName);
                this.wsWindowStatus.mGetXmlElement(DocHdr, xeParentElem);
            }
            catch (Exception Ex)
            {
                // The failure is logged and rethrown. The return value 0 therefore always means
                // the whole tree was written.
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
            string strDebugAdd = "SettingProperty.mGetXmlElement";

            try
            {
                string strDataVersion = "";
                // The version attribute is read first. Any other value, including a missing one,
                // goes to the rejection branch and leaves the current settings unchanged.
                strDataVersion = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLAttValue(InElem, XmlId.VersionID, strDataVersion);

                if (strDataVersion == XmlId.Version_01)
                {

                    // Sets the array to null and resets the common settings and window status in
                    // place before any child is read. This runs only after the version has
                    // matched.
                    mInitialize(0);

                    //エレメントの走査
                    System.Xml.XmlElement xeChild = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetFirstChild(InElem);
                    while (xeChild != null)
                    {
                        string strElementName = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetXMLElementName(xeChild);
                        if (strElementName == XmlId.SettingParamsName)
                        {
                            int iSettingParamNum = 0;
                            // The helper gives both the entry count recorded in the file and the
                            // first item. The new array takes its size from the file, not from any
                            // fixed capture count.
                            System.Xml.XmlElement xeTemp = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetArrayChild(xeChild, ref iSettingParamNum);
                            SettingParam[] spTempSettingParams = new SettingParam[iSettingParamNum];
                            for (int i = 0; i < iSettingParamNum; i++)
                            {
                                // Every slot is filled with defaults first, so an index that the
                                // file leaves out keeps default values.
                                spTempSettingParams[i] = new SettingParam();
                            }
                            while (xeTemp != null)
                            {
                                System.Xml.XmlElement xeTempChild = null;
                                int iSettingParamIndex = 0;
                                // This call is the only statement that changes xeTemp, through its
                                // ref parameter, so the loop depends on it to advance and finally
                                // yield null. The index it returns chooses which pre-built entry
                                // is filled.
                                if (Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetIsArrayDataChild(ref xeTemp, iSettingParamNum, ref iSettingParamIndex, ref xeTempChild))
                                {
                                    spTempSettingParams[iSettingParamIndex].mSetFromXmlElement(xeTempChild);
                                }
                            }
                            {
                                // Replaces the array. The old one is normally null after
                                // mInitialize(0), unless an earlier SettingParams element in the
                                // same file had already filled it.
                                Lorrabex.ArrayDispose.mDispose(spSettingParams);
                                spSettingParams = spTempSettingParams;
                            }
                        }
                        else if (strElementName == XmlId.CommonSettingParamName)
                        {
                            // Reads into the object that mInitialize guaranteed, instead of
                            // creating a new one.
                            this.cspCommonParams.mSetFromXmlElement(xeChild);
                        }
                        else if (strElementName == XmlId.WindowStatusName)
                        {
                            this.wsWindowStatus.mSetFromXmlElement(xeChild);
                        }
                        // Children with any other name are passed over without being read.
                        xeChild = Lorrabex.Tools.XMLToolsAdv.XMLRead.mGetNextSibling(xeChild);
                    }
                }
                else
                {
                    Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.File, strDebugAdd + " Version error.");
                    // A version mismatch is logged here and logged again by the catch below before
                    // it is rethrown.
                    throw new Lorrabex.Tools.XMLToolsAdv.XmlDataVersionException("SettingProperty : バージョンが異なります");
                }
            }
            catch (Exception Ex)
            {
                // Logs and rethrows every failure. An entry that fails midway stops the load,
                // leaving the parts already read in place.
                Lorrabex.Tools.Debug.mWriteComment(Lorrabex.Tools.Debug.enSpace.File, "SettingProperty.mSetFromXmlElement XML Error. ->" + Ex.Message);
                throw;
            }

            return 0;
        }
    }
}
