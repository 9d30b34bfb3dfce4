/*
 * Lists the browser compatibility modes that can be chosen, with Default first.
 */
namespace HtmlImageOut
{
    /// <summary>
    /// 使用するブラウザーのバージョン (互換モード)
    /// </summary>
    internal enum BrowserVersion
    {
        Default,
        Ie11_Comp,
        Ie10_Comp,
        Ie9_Comp,
        Ie8_Comp,
        Ie7_Comp,
    }
}
