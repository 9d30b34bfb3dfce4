using System;
using System.Net;

namespace Lorrabex.Tools
{
    /// <summary>
    /// Class to change the Max HTTP Web connection on a 'using' scope
    /// </summary>
    public class WebHttpConnectionMaxChange : IDisposable
    {
        /// <summary>
        /// Member
        /// </summary>
        private int iDefaultLimit;

        /// <summary>
        /// Constructor
        /// </summary>
        public WebHttpConnectionMaxChange()
        {
            // Saves the process-wide limit before overwriting it so Dispose can put it back.
            // Nested scopes restore correctly only when disposed in reverse order.
            iDefaultLimit = ServicePointManager.DefaultConnectionLimit;
            ServicePointManager.DefaultConnectionLimit = 20;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iMaxConnection">Max HTTP connection count</param>
        public WebHttpConnectionMaxChange(int iMaxConnection)
        {
            iDefaultLimit = ServicePointManager.DefaultConnectionLimit;
            // The setter throws ArgumentOutOfRangeException for zero or negative values, which
            // happens after the old limit was saved.
            ServicePointManager.DefaultConnectionLimit = iMaxConnection;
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
                ServicePointManager.DefaultConnectionLimit = iDefaultLimit;
            }
        }
    }
}
