using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Lorrabex.Tools
{
    /// <summary>
    /// Class to set the ssl certificate validation callback on a 'using' scope; it accepts a
    /// certificate only when the standard validation found no policy error
    /// </summary>
    public class WebSslCertificateValidationOk : IDisposable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WebSslCertificateValidationOk()
        {
            // Replaces the process-wide callback for every request in the process, not just this
            // scope's, until Dispose runs.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(_OnRemoteCertificateValidationCallBack);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="bDisposing">True is disposing</param>
        protected void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                // Clears the callback instead of restoring any set before this scope. With null,
                // default validation applies.
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        /// <summary>
        /// Private method to return true only for a certificate without policy errors
        /// </summary>
        private bool _OnRemoteCertificateValidationCallBack(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Any policy error, such as a name mismatch or an untrusted chain, rejects the
            // certificate.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
