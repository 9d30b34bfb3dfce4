namespace HtmlImageOut
{
    /// <summary>
    /// キャプチャー画像サーバーの動作モード (設定ファイルには数値で保存)
    /// </summary>
    internal enum MediaServerMode
    {
        /// <summary>使用しない</summary>
        Off = 0,
        /// <summary>ローカル (127.0.0.1、認証なし)</summary>
        LocalMode = 1,
        /// <summary>ネットワーク (指定アドレス、Digest認証)</summary>
        NetworkMode = 2,
    }
}
