/*
 * Keeps a proxy's flags, address, port and optional credentials behind ref-based get and set
 * methods. Both copy the credential object, so neither side can later change the other's user name
 * or password. mConfirmEqual compares every field and compares credentials by value.
 */
namespace Lorrabex.Tools
{
    /// <summary>
    /// Proxy settings of a web access
    /// </summary>
    public class WebProxyInfo
    {
        private bool bUseIESettings = false;
        private bool bUseProxy = false;
        private string strAddress = "";
        private string strPort = "";
        private bool bPassLocalAddress = false;
        private WebCredentialInfo wciCredential = null;

        /// <summary>
        /// Gets the settings; wciOutCredential is null when no credentials are set
        /// </summary>
        public int mGetProxyParams(ref bool bOutUseIESettings, ref bool bOutUseProxy, ref string strOutAddress, ref string strOutPort, ref bool bOutPassLocalAddress, ref WebCredentialInfo wciOutCredential)
        {
            bOutUseIESettings = bUseIESettings;
            bOutUseProxy = bUseProxy;
            strOutAddress = strAddress;
            strOutPort = strPort;
            bOutPassLocalAddress = bPassLocalAddress;
            wciOutCredential = _mCopyCredential(wciCredential);
            return 0;
        }

        /// <summary>
        /// Sets the settings; wciInCredential may be null
        /// </summary>
        public int mSetProxyParams(bool bInUseIESettings, bool bInUseProxy, string strInAddress, string strInPort, bool bInPassLocalAddress, WebCredentialInfo wciInCredential)
        {
            // The address and port strings are kept as given, with no check of their format or of
            // null.
            bUseIESettings = bInUseIESettings;
            bUseProxy = bInUseProxy;
            strAddress = strInAddress;
            strPort = strInPort;
            bPassLocalAddress = bInPassLocalAddress;
            wciCredential = _mCopyCredential(wciInCredential);
            return 0;
        }

        /// <summary>
        /// A null credential stays null; otherwise a new WebCredentialInfo with the same two
        /// strings is returned.
        /// </summary>
        private static WebCredentialInfo _mCopyCredential(WebCredentialInfo wciSource)
        {
            if (wciSource == null)
            {
                return null;
            }
            return new WebCredentialInfo { strCredUserName = wciSource.strCredUserName, strCredUserPass = wciSource.strCredUserPass };
        }

        /// <summary>
        /// Whether both hold the same settings
        /// </summary>
        public bool mConfirmEqual(WebProxyInfo Object)
        {
            // The strings compare by value, so two empty addresses match; a null Object throws
            // here.
            if (bUseIESettings != Object.bUseIESettings || bUseProxy != Object.bUseProxy || strAddress != Object.strAddress
                || strPort != Object.strPort || bPassLocalAddress != Object.bPassLocalAddress)
            {
                return false;
            }
            // When either credential is null, they are equal only if both are null; for example,
            // null against an object holding two empty strings gives false.
            if (wciCredential == null || Object.wciCredential == null)
            {
                return wciCredential == Object.wciCredential;
            }
            return wciCredential.strCredUserName == Object.wciCredential.strCredUserName
                && wciCredential.strCredUserPass == Object.wciCredential.strCredUserPass;
        }
    }
}
