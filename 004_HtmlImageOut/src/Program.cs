/*
 * Starts the application. It allows one running instance through a named mutex and handles the
 * command-line switches. It then prepares the settings file under the local application-data
 * folder and runs the main form with those settings and a WebView2 user-data folder beside it. The
 * settings object is disposed before Main returns on both of its exits after it is created.
 * mDeleteUserDataFolder serves both the delete switch and the cleanup requested in the settings.
 */
#define DEBUG

using System;
using System.Windows.Forms;

using Lorrabex.Tools;

using Microsoft.Web.WebView2.WinForms;

namespace HtmlImageOut
{
    static class Program
    {
        const String strSETTING_FILE_PATH = "NORVIVAN\\WebPageCapt\\settings_v2.xml";
        const String strWEB_VIEW2_USER_DATA_FOLDER_PATH = "NORVIVAN\\WebPageCapt\\webview2_userdata";

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(String[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            //'-- 多重起動チェック
            System.Threading.Mutex mt = new System.Threading.Mutex(false, VersionInfo.strMutexName);
            // WaitOne with a timeout of 0 returns at once, and false means another process holds
            // the mutex. Because this comes before the switches are read, -delete_user_data_folder
            // does nothing while another instance is running.
            if (mt.WaitOne(0, false) == false)
            {
                MessageBox.Show(VersionInfo.strProductName + " はすでに起動しています。", VersionInfo.strProductName);
                return;
            }

            //'-- 起動モード
            int iPostProcessNo = mProcessArgs(args);

            if(iPostProcessNo == 1)
            {
                return;
            }

            //設定管理クラス
            SettingManager sr_SettingMan = new SettingManager();

            //+++ 設定ファイルに関して
            String strSettingsPath =  strGetLocalApplicationData() + "\\" + strSETTING_FILE_PATH;
            int iRet = sr_SettingMan.mPrepare(strSettingsPath, VersionInfo.iCaptureNum);
            // Only return codes 1 and 4 show a message; any other value continues silently.
            if (iRet == 1)
            {
                MessageBox.Show("設定ファイルの作成に失敗しました。", "エラー");
            }
            else if(iRet == 4)
            {
                MessageBox.Show("対応していない設定ファイルが見つかりました。新しく設定ファイルを作成します。","設定ファイルの作成");
            }

            //'--- ユーザーデータフォルダを消すよう指定されている場合は消す。
            if(sr_SettingMan.mGetCommonSettingsHdr().mGetAndResetRemoveUserDataFolder() == true)
            {
                // Up to three attempts, with a 3-second pause after each failure including the
                // last, so a lasting failure adds about 9 seconds before the error message.
                for(int i=0;i<3;i++)
                {
                    iRet = mDeleteUserDataFolder();
                    if(iRet == 0)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(3000);
                }
                if(iRet != 0)
                {
                    MessageBox.Show("ユーザーデータの削除に失敗しました。時間をおいて再試行してください。", "エラー");
                }
            }

            //'--- 設定ファイルを保存
            sr_SettingMan.mCheckSettingUpdateAndSave();



            // With -startup the form opens only if auto-start is on. The settings were prepared
            // and saved above in either case.
            if (iPostProcessNo == 2)
            {
                bool bAutoStart = false;
                int iOption = 0;
                sr_SettingMan.mGetCommonSettingsHdr().mGetAutoStart(ref bAutoStart, ref iOption);
                if(bAutoStart == false)
                {
                    sr_SettingMan.Dispose();
                    return;
                }
            }

            //'--- 起動
            Application.Run(new W_HtmlCaptMain2(sr_SettingMan, mGetWebView2UserDataFolder()));

            //'--- 起動後＝終了時処理
            sr_SettingMan.Dispose();
            mt.ReleaseMutex();
        }

        static String strGetLocalApplicationData()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }
        static String mGetWebView2UserDataFolder()
        {
            return strGetLocalApplicationData() + "\\" + strWEB_VIEW2_USER_DATA_FOLDER_PATH;
        }


        /// <summary>
        /// Returns 0 when some argument equals strTarget exactly, with case counting, and 1
        /// otherwise.
        /// </summary>
        static int mArgCheck(String strTarget, String[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (strTarget == args[i])
                {
                    return 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// Maps any non-zero result of the directory deletion to 2, and success to 0.
        /// </summary>
        static int mDeleteUserDataFolder()
        {
            if (FileControl.mDeleteDirectory(mGetWebView2UserDataFolder()) != 0)
            {
                return 2;
            }
            return 0;            
        }

        //-- 起動時の引数を処理する
        //--   return
        //--        0:通常起動
        //--        1:終了 
        //--        2:起動オプション確認
        static int mProcessArgs(String[] args)
        {

            //'--- ユーザーデータを消去
            if(mArgCheck("-delete_user_data_folder",args) == 0)
            {
                // The result is not checked; with this switch the program exits without opening
                // the form.
                mDeleteUserDataFolder();
                return 1;
            }

            // The delete switch is tested first, so it takes precedence when both switches are
            // given.
            if(mArgCheck("-startup",args) == 0)
            {
                return 2;
            }

            return 0;
        }

    }
}
