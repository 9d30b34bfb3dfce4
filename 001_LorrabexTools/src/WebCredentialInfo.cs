namespace Lorrabex.Tools
{
    /// <summary>
    /// User name and password for a web access
    /// </summary>
    public class WebCredentialInfo
    {
        public string strCredUserName = "";
        public string strCredUserPass = "";
    }
}
