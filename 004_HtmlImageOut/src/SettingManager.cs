/*
 * Keeps the settings file and two SettingsProperty snapshots in step. mPrepare stores the file
 * path, loads the file into CurrentSettings, or resets to defaults and writes a new file when it
 * is missing, unreadable or of another version, and then copies CurrentSettings into
 * PreviousSetting. While the program runs, the mGet...Hdr methods hand out settings objects by
 * delegating to CurrentSettings. After all threads end, mCheckSettingUpdateAndSave compares the
 * two snapshots and writes the file only when they differ. All file work uses the path set in
 * mPrepare, so mPrepare must be called first.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Lorrabex.Tools;
using Lorrabex.Tools.XMLToolsAdv;
namespace HtmlImageOut
{
	/// <summary>
	/// 設定の管理クラス
	/// </summary>
	/// <remarks>すべての設定とウィンドウの情報を保持する</remarks>
	internal class SettingManager : IDisposable
	{
		#region メンバ

		///<summary>設定ファイルのパス</summary>
		private string strSettingFilePath;

		/// <summary>現行設定</summary>
		private SettingsProperty CurrentSettings;

		/// <summary>ほぞん時の設定</summary>
		private SettingsProperty PreviousSetting;

		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SettingManager()
		{
			// The path stays empty until mPrepare supplies the real one.
			strSettingFilePath = "";
            CurrentSettings = new SettingsProperty();
            PreviousSetting = new SettingsProperty();
        }

        public void Dispose()
        {
            Dispose(true);
        }
        protected void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                // Both snapshots are disposed and nulled, so the manager can't be used afterwards.
                CurrentSettings.Dispose();
                CurrentSettings = null;

                PreviousSetting.Dispose();
                PreviousSetting = null;
            }
            return;
        }

        #region XMLへの保存と取得

        /// <summary>
        /// 持っている情報をXmlElementで返す
        /// </summary>
        /// <param name="DocHdr"></param>
        /// <param name="OutElem"></param>
        /// <returns></returns>
        private int _mGetXmlElement(XmlDocument DocHdr, XmlElement OutElem)
        {
            try
            {
                CurrentSettings.mGetXmlElement(DocHdr, OutElem);
            }
            catch (Exception)
            {
                // Rethrows unchanged, so exceptions from CurrentSettings reach
                // _mSaveToSettingFile, which logs them.
                throw;
            }
            return (0);
        }

        /// <summary>
        /// XmlElementをセットする
        /// </summary>
        /// <param name="InElem"></param>
        /// <returns></returns>
        private int _mSetFromXmlElement(XmlElement InElem)
        {
            try
            {
                CurrentSettings.mSetFromXmlElement(InElem);
            }
            catch (Exception)
            {
                // Rethrows unchanged so that _mLoadFromSettingFile can still catch
                // XmlDataVersionException by its type.
                throw;
            }
            return (0);

        }
        
        /// <summary>
        /// 設定ファイルから情報を読み込む
        /// </summary>
        /// <returns></returns>
        private int _mLoadFromSettingFile()
        {
            // Return codes: 0 when loaded, 1 when the file can't be opened or parsed or reading
            // its content fails, 2 when the content has another version.
            XmlDocument DocHdr = new XmlDocument();

            try
            {
                DocHdr.Load(strSettingFilePath);
            }
            catch (Exception ex)
            {
                Debug.mWriteComment(Debug.enSpace.FILESPACE, "SettingManager._mLoadFromSettingFile Loading Error -> " + ex.Message);
                DocHdr = null;
                return (1);
            }

            XmlElement MainElem = DocHdr.DocumentElement;

            try
            {
                // The XmlDataVersionException catch must stay ahead of the general one, because C#
                // rejects a catch of a derived type after its base; this order is what lets
                // mPrepare tell a version mismatch (2) from other failures (1).
                _mSetFromXmlElement(MainElem);
            }
            catch (XmlDataVersionException ex)
            {
                Debug.mWriteComment(Debug.enSpace.PROGSPACE, "SettingManager._mLoadFromSettingFile File version error -> " + ex.Message);
                DocHdr = null;
                return (2);
            }
            catch (Exception ex)
            {
                Debug.mWriteComment(Debug.enSpace.PROGSPACE, "SettingManager._mLoadFromSettingFile File loading error -> " + ex.Message);
                DocHdr = null;
                return(1);
            }

            DocHdr = null;

            return (0);
        }

        /// <summary>
        /// 設定ファイルに書き込む
        /// </summary>
        /// <returns></returns>
        private int _mSaveToSettingFile()
        {
            // Builds a fresh document each time: a UTF-8 declaration, then a Settings root that is
            // filled by CurrentSettings and appended only after filling succeeds. Returns 0 on
            // success and 1 on any failure, each failure logged.
            XmlDocument DocHdr = new XmlDocument();

            // XML宣言
            XmlDeclaration xmldecl;
            xmldecl = DocHdr.CreateXmlDeclaration("1.0", "UTF-8", null);
            DocHdr.AppendChild(xmldecl);

            XmlElement MainElem = DocHdr.CreateElement("Settings");

                // XMLブロックの作成
                try
                {
                    _mGetXmlElement(DocHdr, MainElem);
                }
                catch (Exception ex)
                {
                    Debug.mWriteComment(Debug.enSpace.PROGSPACE, "SettingManager::_mLoadFromSettingFile _mGetXmlElement error -> " + ex.Message);
                    DocHdr = null;
                    return (1);
                }

            DocHdr.AppendChild(MainElem);

            //ファイルパスからディレクトリを作る
            string strFileName = strSettingFilePath;

            // The directory is taken from the file path and created if needed;
            // DirectoryInfo.Create does nothing when the directory already exists, so repeated
            // saves don't fail here.
            string strSavedDir = FilePath.mGetDirectoryPathFromFilePath(strFileName);


            // Save Directory checking
            DirectoryInfo SaveDirInfo;
            try
            {
                SaveDirInfo = new DirectoryInfo(strSavedDir);
            }
            catch (Exception ex)
            {
                Debug.mWriteComment(Debug.enSpace.PROGSPACE, "SettingManager::_mLoadFromSettingFile File saving error -> " + ex.Message);
                DocHdr = null;
                return (1);
            }

            try
            {
                SaveDirInfo.Create();
            }
            catch (Exception ex)
            {
                Debug.mWriteComment(Debug.enSpace.PROGSPACE, "SettingManager::_mLoadFromSettingFile File saving error -> " + ex.Message);
                DocHdr = null;
                return (1);
            }
            // Save file
            try
            {
                // Save overwrites any existing file at the path.
                DocHdr.Save(strFileName);
            }
            catch (Exception ex)
            {
                Debug.mWriteComment(Debug.enSpace.PROGSPACE, "SettingManager::_mLoadFromSettingFile File saving error -> " + ex.Message);
                DocHdr = null;
                return (1);
            }

            DocHdr = null;

            return (0);
        }

        #endregion

        /// <summary>
        /// インスタンス生成後の前処理
        /// </summary>
        /// <remarks>設定ファイルが読み込み可能で正しくデータを取得できる場合は設定値を更新する</remarks>
        /// <remarks>設定ファイルが読み込み不可能の場合は設定値を初期化して保存する</remarks>
        /// <param name="strInSettingFilePath">設定ファイルの場所を指定</param>
        /// <param name="iSettingParamNum">設定項目数を指定</param>
        /// <returns></returns>
        public int mPrepare(string strInSettingFilePath, int iSettingParamNum)
        {
            // Return codes: 0 when loaded; 2 when the file was missing or unreadable and defaults
            // were written; 4 when the version did not match and defaults were written over the
            // old file; 1 when the defaults could not be saved. For example, a file with another
            // version makes _mLoadFromSettingFile return 2, the flag is set, defaults are saved
            // and 4 is returned.
            strSettingFilePath = strInSettingFilePath;

            int iRet = _mLoadFromSettingFile();
            if (iRet != 0)
            {
                bool bVersionErrorFlag = false;
                if (iRet == 2)
                {
                    bVersionErrorFlag = true;
                }

                // iSettingParamNum is used only here, on the fallback path.
                CurrentSettings.mInitialize(iSettingParamNum);

                if (_mSaveToSettingFile() != 0)
                {
                    Debug.mWriteComment(Debug.enSpace.PROGSPACE, "SettingManager.mPrepare _mSaveToSettingFile error.");
                    return (1);
                }
                // PreviousSetting is copied only after the file has been written from
                // CurrentSettings, so the later comparison sees just the changes made after this
                // point.
                PreviousSetting.mCopy(CurrentSettings);

                if (bVersionErrorFlag == true)
                {
                    return (4);
                }
                return (2);
            }
            PreviousSetting.mCopy(CurrentSettings);
            return (0);

        }

        /// <summary>
        /// 個別設定の取得
        /// </summary>
        /// <param name="iSettingIndex"></param>
        /// <returns></returns>
        public SettingParam mGetSettingsHdr(int iSettingIndex)
        {
            // Delegates to CurrentSettings, which decides what the index means and how an
            // out-of-range index is handled.
            return (CurrentSettings.mGetSettingsHdr(iSettingIndex));
        }
        /// <summary>
        /// 共通設定の取得
        /// </summary>
        /// <returns></returns>
        public CommonSettingParam mGetCommonSettingsHdr()
        {
	        return(CurrentSettings.mGetCommonSettingsHdr());
        }
        /// <summary>
        /// ウィンドウのサイズと位置情報の取得
        /// </summary>
        /// <returns></returns>
        public WindowStatus mGetWindowSizeLocHdr()
        {
            return (CurrentSettings.mGetWindowSizeLocHdr());
        }

        /// <summary>
	    /// すべてのスレッドが終了後に呼ばれる
	    /// </summary>
	    /// <remarks>
	    /// 設定が変更されていれば保存する
	    /// </remarks>
        public int mCheckSettingUpdateAndSave()
        {
            bool bIsSaved = false;

            // PreviousSetting holds what the file holds since mPrepare, so only an edit saves.
            if (CurrentSettings.mConfirmEqual(PreviousSetting) == false)
            {
                // 1 means the save failed; PreviousSetting is left as it was, so a later call
                // would try the save again.
                if (_mSaveToSettingFile() != 0)
                {
                    Debug.mWriteComment(Debug.enSpace.PROGSPACE, "SettingManager.mCheckSettingUpdateAndSave _mSaveToSettingFile error.");
                    return (1);
                }

                PreviousSetting.mCopy(CurrentSettings);

                bIsSaved = true;
            }

            // Returns 0 when the file was written and 2 when nothing had changed.
            if (bIsSaved == true)
            {
	            return(0);
            }
            else
            {
	            return(2);
            }
        }

        #endregion
   
	}
}
