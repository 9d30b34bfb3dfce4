using System;
using Microsoft.Web.WebView2.Core;

namespace Lorrabex.WebCapt
{
    /// <summary>
    /// Specifies the page size mode for the web context.
    /// <param name="psmPageSizeMode">Page size display mode.</param>
    /// <param name="iPageWidth">Specified page width at the time of display.</param>
    /// <param name="iPageHeight">Specified page height at display time specification.</param>
    /// <param name="fZoomRatio">Zoom rate of the page when the size is specified.</param>
    /// <param name="iLoadWaitMaxTime">Maximum waiting time until the navigation is completed. (AUTO only)</param>
    /// <param name="iPageReloadInterval">Maximum cycle for reload of page. (AUTO only)</param>
    /// <param name="iInitialWaitingTime">Waiting time until execution of JavaScript is completed. (AUTO only)</param>
    /// <param name="iImageCaptureInterval">Image capture interval. (AUTO only)</param>
    /// </summary>
    public class WebHtmlCaptureParams : IDisposable
    {
        #region　Public_member_variables

        /// <summary>
        /// All fields are public and unvalidated, so copies made with mCopy carry whatever values a
        /// caller has set, including zero or negative sizes.
        /// </summary>
        public PageSizeMode psmPageSizeMode;
        public int iPageWidth;
        public int iPageHeight;
        public float fZoomRatio;
        public int iLoadWaitMaxTime;
        public int iPageReloadInterval;
        public int iInitialWaitingTime;
        public int iImageCaptureInterval;

        #endregion // Public_member_variables

        #region Public_methods
        public WebHtmlCaptureParams()
        {
            mInitialize();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Nothing is held that needs releasing, so disposing leaves every field readable and
        /// unchanged.
        /// </summary>
        protected void Dispose(bool bDisposing)
        {
        }
        #endregion // Public_methods

        #region Public_methods
        public WebHtmlCaptureParams(WebHtmlCaptureParams Object)
        {
            mCopy(Object);
        }
        /// <summary>
        /// Copies field by field into this instance; a null argument throws NullReferenceException
        /// before any field changes.
        /// </summary>
        public void mCopy(WebHtmlCaptureParams Object)
        {

            psmPageSizeMode = Object.psmPageSizeMode;
            iPageWidth = Object.iPageWidth;
            iPageHeight = Object.iPageHeight;
            fZoomRatio = Object.fZoomRatio;
            iLoadWaitMaxTime = Object.iLoadWaitMaxTime;
            iPageReloadInterval = Object.iPageReloadInterval;
            iInitialWaitingTime = Object.iInitialWaitingTime;
            iImageCaptureInterval = Object.iImageCaptureInterval;
        }

        public void mInitialize()
        {
            psmPageSizeMode = PageSizeMode.AutoSizeExtend;
            iPageWidth = 100;
            iPageHeight = 100;
            // A negative zoom ratio is the default; this class never range-checks it, so any
            // interpretation of -1.0 lies with the code that reads it.
            fZoomRatio = -1.0f;
            // The four timing values are in milliseconds, as the defaults show: 30000 is 30
            // seconds and 300000 is 5 minutes.
            iLoadWaitMaxTime = 30000; /*!< 30sec.*/
            iPageReloadInterval = 300000; /*!< 5min.*/
            iInitialWaitingTime = 2000; /*!< 2sec.*/
            iImageCaptureInterval = 10000; /*!< 10sec.*/

        }
        #endregion // Public_methods

    }
}
