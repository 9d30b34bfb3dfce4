namespace HtmlImageOut
{
    /// バージョン情報
    class VersionInfo {
        public const string strProductName = "ウェブページキャプチャーツール for Nomoadカスタム版";
        public const string strProductVersion = "2.00.1";
        public const string strCopyRight = "Copyright (c) 2022 NORVIVAN,LLC all right reserved.";

        //多重起動しないために必要なグローバルミューテックス
        public const string strMutexName = "HtmlImageOut";

        //キャプチャー個数
        public const int iCaptureNum = 5;
    }
}
