using System;
using System.Windows.Forms;
using Microsoft.Win32;

using Lorrabex.Tools;

/**
 * @~Japanese
 * @namespace HtmlImageOut
 * @brief HTML Image Out アプリ
 */
namespace HtmlImageOut
{
	/**
	 * @~Japanese
     * @class WebBrowserEmuVersionSet
	 * @brief WebBrowser Control のエミュレーションバージョンを操作する
	 */
	public class WebBrowserEmuVersionSet
	{
		/**
		 * @~Japanese
	     * @enum IEVersion
		 * @brief IEEmulationVersion == WebBrowserEmulationVersion
		 */
		public enum IEVersion
		{
			/// 11000 (0x00002AF8) specific
			/// Internet Explorer 11. Webpages containing standards-based !DOCTYPE directives are displayed in IE11 Standards mode.
			Ie_11 = 11000,

			/// 10001 (0x00002711) specific
			/// Webpages containing standards-based !DOCTYPE directives are displayed in Internet Explorer 10 Standards mode.
			/// Default value for Internet Explorer 10.
			/// 10000
			/// Webpages containing standards-based !DOCTYPE directives are displayed in IE10 Standards mode. 
			Ie_10 = 10000,

			///9999 (0x0000270F) specific
			/// Webpages containing standards-based !DOCTYPE directives are displayed in Internet Explorer 9 Standards mode. 
			/// Default value for Internet Explorer 9.
			/// 9000
			/// Internet Explorer 9. Webpages containing standards-based !DOCTYPE directives are displayed in IE9 mode. 
			Ie_9 = 9000,

			/// 8888(0x000022B8) specific
			/// Webpages are displayed in IE8 Standards mode, regardless of the !DOCTYPE directive.
			/// Default value for applications hosting the WebBrowser Control.
			/// 8000
			/// Webpages are displayed in IE8 mode, regardless of the !DOCTYPE directive. 
			Ie_8 = 8000,

			///7778(0x00001E62) specific
			/// Webpages are displayed in IE7 Standards mode, regardless of the !DOCTYPE directive.
			/// Default value for Internet Explorer 7.
			/// 7000
			/// Webpages are displayed in IE7 Standards mode, regardless of the !DOCTYPE directive. 
			Ie_7 = 7000,

			/// 指定しない場合に使用。レジストリから削除する
			/// -1(0xFFFFFFFF) specific
			/// Uses the higher mode between IE10 Standards and Quirks mode.
			CurrentVersion = -1,

			/// 不明な値
			Unknown = -2,
		}

		/// レジストリエントリ定義：Value名 Version
		private const string strRKEYNAME_IEVERSION = @"SOFTWARE\Microsoft\Internet Explorer";
		/// レジストリエントリ定義：ここからエミュレーションレベルを取得
		private const string strVALUENAME_VERSION = "Version";
		/// レジストリエントリ定義：ここを優先的に
		private const string strVALUENAME_SVCVERSION = "svcVersion";

		/// レジストリエントリ定義
		private const string strRKEYNAME_EMULATION = @"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

		/// プロセス名取得
		private static string _mGetExecuteFileName()
		{
			return System.IO.Path.GetFileName(Application.ExecutablePath);
		}


		/**
		 * @~Japanese
		 * @brief 現在のバージョン情報を取得
		 * @param OutIEVersion バージョンについて
		 * @return 1: 失敗、0:正常
		 */
		public static int mGetCurrentIEMajorVersion(ref IEVersion OutIEVersion)
		{
			OutIEVersion = IEVersion.Unknown;

			string strVersion = "";
			RegistryKey regkey = null;

			try
			{
				// If the key is missing, OpenSubKey returns null and the next call throws, which
				// the catch reports as failure 1.
				regkey = Registry.LocalMachine.OpenSubKey(strRKEYNAME_IEVERSION);

				// まずは svcVersion をチェックして、ない場合に version を採用する
				//｢svcVersion｣ Internet Explorerのセキュリティ更新されたバージョン,cabで配布されたもの。
				//                   実バージョンではない、セキュリティリリース番号
				//｢Version｣    実際のInternet Explorerのバージョン,MSIでインストールされる。
				object objVersion = regkey.GetValue(strVALUENAME_SVCVERSION);
				if (objVersion == null)
				{
					objVersion = regkey.GetValue(strVALUENAME_VERSION);
				}

				if (objVersion != null)
				{
					strVersion = (string)objVersion;
				}
			}
			catch (Exception Ex)
			{
				Debug.mWriteComment(Debug.enSpace.Dll,
					"WebBrowserEmuVersionSet.mGetCurrentIEMajorVersion" +
					" OpenSubKey error. -> " + Ex.Message);

				return 1;
			}
			finally
			{
				if (regkey != null)
				{
					regkey.Dispose();
				}
				regkey = null;
			}

			if (strVersion == "")
			{
				return 1;
			}

			try
			{
				//とりあえず「.」を基準に分割してしまう
				string[] lstVersion = strVersion.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

				strVersion = lstVersion[0];
			}
			catch (Exception Ex)
			{
				Debug.mWriteComment(Debug.enSpace.Dll,
					"WebBrowserEmuVersionSet.mGetCurrentIEMajorVersion" +
					" strVersion not gotton. -> " + Ex.Message);
				return 1;
			}

			IEVersion enIeVersion = IEVersion.Unknown;

			switch (strVersion)
			{

				case "7":	//Ie 7.x
					enIeVersion = IEVersion.Ie_7;
					break;

				case "8":	//Ie 8.x
					enIeVersion = IEVersion.Ie_8;
					break;

				case "9":	//Ie 9.x
					enIeVersion = IEVersion.Ie_9;
					break;

				case "10":	//Ie 10.x
					enIeVersion = IEVersion.Ie_10;
					break;

				case "11":	//Ie 11.x
					enIeVersion = IEVersion.Ie_11;
					break;

				default:
					Debug.mWriteComment(Debug.enSpace.Dll,
						"WebBrowserEmuVersionSet.mGetCurrentIEMajorVersion" +
						" IE version is unknown. -> " + strVersion);

					OutIEVersion = IEVersion.Unknown;
					return 1;
			}

			OutIEVersion = enIeVersion;

			return 0;
		}

		/**
		 * @~Japanese
		 * @brief 現在のWebBrowserエミュレーションレベルを取得
		 * @param OutEmuIEVersion [OUT] 現在のエミュレーションレベル
		 * @return 1: 失敗、0:正常
		 */
		public static int mGetWebBrowserEmulationVersion(ref IEVersion OutEmuIEVersion)
		{
			OutEmuIEVersion = IEVersion.Unknown;

			//ブラウザーエミュレーションの設定読み取り
			string strExecuteFileName = _mGetExecuteFileName();

			Nullable<int> iRegValue = null;
			RegistryKey regkey = null;
			try
			{
				// A missing key gives null here, and the resulting exception is caught and
				// reported as failure 1.
				regkey = Registry.CurrentUser.OpenSubKey(strRKEYNAME_EMULATION);

				object objValue = regkey.GetValue(strExecuteFileName);

				//LM の場合,HKEY_CLASSES_ROOT\VirtualStore\MACHINE\SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl配下にレジストリを追加してしまう
				// FEATURE_BROWSER_EMULATION は HKCU だけ見ているので 仮想化環境では動かないかも

				if (objValue != null && regkey.GetValueKind(strExecuteFileName) == RegistryValueKind.DWord)
				{
					iRegValue = (Int32)objValue;
				}
			}
			catch (Exception Ex)
			{
				Debug.mWriteComment(Debug.enSpace.Dll,
					"WebBrowserEmuVersionSet.mGetWebBrowserEmulationVersion" +
					" OpenSubKey error. -> " + Ex.Message);

				return 1;
			}
			finally
			{
				if (regkey != null)
				{
					regkey.Dispose();
				}
				regkey = null;
			}

			if (iRegValue == null)
			{
				return 1;
			}

			//レジストリ値をIEVersionに変換する
			IEVersion enIEVersion = IEVersion.Unknown;

			// The emulation codes listed in the enum with other values, such as 11001, fall to
			// default and return failure, as does -1.
			switch ((IEVersion)iRegValue)
			{

				case IEVersion.Ie_7:	//Ie 7.x
					enIEVersion = IEVersion.Ie_7;
					break;

				case IEVersion.Ie_8:	//Ie 8.x
					enIEVersion = IEVersion.Ie_8;
					break;

				case IEVersion.Ie_9:	//Ie 9.x
					enIEVersion = IEVersion.Ie_9;
					break;

				case IEVersion.Ie_10:	//Ie 10.x
					enIEVersion = IEVersion.Ie_10;
					break;

				case IEVersion.Ie_11:	//Ie 11.x
					enIEVersion = IEVersion.Ie_11;
					break;

				default:
					OutEmuIEVersion = IEVersion.Unknown;
					return 1;
			}

			OutEmuIEVersion = enIEVersion;

			return 0;

		}

        /**
		 * @~Japanese
		 * @brief WebBrowserのエミュレーションバージョンを設定する
		 * @param InIEVersion バージョン
		 * @return 1: 失敗、0:正常
		 */
	    public static int mSetWebBrowserEmulationVersion(IEVersion InIEVersion)
		{
			//ブラウザーエミュレーションの設定読み取り
			string strExecuteFileName = _mGetExecuteFileName();

			RegistryKey regkey = null;
			try
			{
				// CreateSubKey opens the key or creates it, so the first run works under the
				// current user without administrator rights.
				regkey = Registry.CurrentUser.CreateSubKey(strRKEYNAME_EMULATION);

				// The value name is the executable file name alone, so a renamed executable loses
				// its setting.
				regkey.SetValue(strExecuteFileName, (Int32)InIEVersion, RegistryValueKind.DWord);
			}
			catch (Exception Ex)
			{
				Debug.mWriteComment(Debug.enSpace.Dll,
					"WebBrowserEmuVersionSet.mSetWebBrowserEmulationVersion" +
					" CreateSubKey error. -> " + Ex.Message);

				return 1;
			}
			finally
			{
				if (regkey != null)
				{
					regkey.Dispose();
				}
				regkey = null;
			}

			return 0;
		}

		/**
		 * @~Japanese
		 * @brief WebBrowserのエミュレーションバージョンを消す
		 * @return 1: 失敗、0:正常
		 */
		public static int mDeleteWebBrowserEmulationVersion()
		{
			//ブラウザーエミュレーションの設定読み取り
			string strExecuteFileName = _mGetExecuteFileName();

			RegistryKey regkey = null;
			try
			{
				regkey = Registry.CurrentUser.OpenSubKey(strRKEYNAME_EMULATION, true);

				if (regkey != null)
				{
					// With false as the second argument, a missing value is not an error, so
					// deleting twice still returns 0.
					regkey.DeleteValue(strExecuteFileName, false);
				}
			}
			catch (Exception Ex)
			{
				Debug.mWriteComment(Debug.enSpace.Dll,
					"WebBrowserEmuVersionSet.mDeleteWebBrowserEmulationVersion" +
					" OpenSubKey error. -> " + Ex.Message);

				return 1;
			}
			finally
			{
				if (regkey != null)
				{
					regkey.Dispose();
				}
				regkey = null;
			}

			return 0;
		}
	}
}
