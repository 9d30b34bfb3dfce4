/*
 * Holds one proxy setting and never shares it. Getting, setting and copying all go through
 * _mCopyProxyInfo, which reads the source's parameters and writes them into the target, so callers
 * always receive and hand over copies.
 */
namespace Lorrabex.Tools
{
    /// <summary>
    /// Settings of a web access (its proxy)
    /// </summary>
    public class WebAccessInfo
    {
        private WebProxyInfo wpiProxyInfo;

        public WebAccessInfo()
        {
            mInitialize();
        }

        /// <summary>
        /// mInitialize must run first so that mCopy has a WebProxyInfo to write into.
        /// </summary>
        public WebAccessInfo(WebAccessInfo Object)
        {
            mInitialize();
            mCopy(Object);
        }

        public void mInitialize()
        {
            wpiProxyInfo = new WebProxyInfo();
        }

        public void mCopy(WebAccessInfo Object)
        {
            mSetProxyInfo(Object.wpiProxyInfo);
        }

        public bool mConfirmEqual(WebAccessInfo Object)
        {
            // Equality rests on the proxy settings alone, as they are the only state.
            return wpiProxyInfo.mConfirmEqual(Object.wpiProxyInfo);
        }

        /// <summary>
        /// A copy of the proxy settings
        /// </summary>
        public WebProxyInfo mGetProxyInfo()
        {
            WebProxyInfo wpiCopy = new WebProxyInfo();
            _mCopyProxyInfo(wpiProxyInfo, wpiCopy);
            return wpiCopy;
        }

        /// <summary>
        /// Sets a copy of the proxy settings
        /// </summary>
        public int mSetProxyInfo(WebProxyInfo wpiInProxyInfo)
        {
            _mCopyProxyInfo(wpiInProxyInfo, wpiProxyInfo);
            return 0;
        }

        private static void _mCopyProxyInfo(WebProxyInfo wpiFrom, WebProxyInfo wpiTo)
        {
            bool bUseIE = false, bUseProxy = false, bPassLocal = false;
            string strAddress = "", strPort = "";
            WebCredentialInfo wci = null;
            // mGetProxyParams already returns a new credential object and mSetProxyParams copies
            // it again, so the target shares no credential with the source.
            wpiFrom.mGetProxyParams(ref bUseIE, ref bUseProxy, ref strAddress, ref strPort, ref bPassLocal, ref wci);
            wpiTo.mSetProxyParams(bUseIE, bUseProxy, strAddress, strPort, bPassLocal, wci);
        }
    }
}
