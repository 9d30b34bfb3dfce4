namespace Lorrabex.Tools.COMTools
{
    /// <summary>
    /// Auto COM API Initialize/Uninitialize
    /// </summary>
    public class COMAutoInitialize : System.IDisposable
    {
        uint uiResult;
        bool bUninitialized = false;

        /// <summary>
        /// COMAutoInitialize constructor.
        /// </summary>
        /// <param name="bMTA">Multi THreaded Appartment</param>
        public COMAutoInitialize(bool bMTA)
        {
            BaseWrapper.CoInitializeInit enInit = BaseWrapper.CoInitializeInit.COINIT_MULTITHREADED;
            if (bMTA)
            {
                enInit = BaseWrapper.CoInitializeInit.COINIT_MULTITHREADED | BaseWrapper.CoInitializeInit.COINIT_DISABLE_OLE1DDE;
            }
            else
            {
                enInit = BaseWrapper.CoInitializeInit.COINIT_APARTMENTTHREADED | BaseWrapper.CoInitializeInit.COINIT_DISABLE_OLE1DDE;
            }

            uint uiRet = BaseWrapper.COMToolsWr.mCoInitialize(enInit);
            if (uiRet == BaseWrapper.Win32HResult.S_OK)
            {
                Debug.mWriteComment(Debug.enSpace.COMM, "COMAutoInitialize.COMAutoInitialize CoInitializeEx is Succeeded.");
            }
            else if ((int)uiRet > 0)
            {
                // A positive code means the thread was already set up; failure codes have the top
                // bit set and turn negative after the cast.
                Debug.mWriteComment(Debug.enSpace.WARN, "COMAutoInitialize.COMAutoInitialize CoInitializeEx is Already called.");
            }
            else
            {
                Debug.mWriteComment(Debug.enSpace.WARN, "COMAutoInitialize.COMAutoInitialize CoInitializeEx is Error.");
            }

            uiResult = uiRet;
        }

        ~COMAutoInitialize()
        {
            Dispose(false);
        }


        /// <summary>
        /// Dispose Execute from IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // Release already ran above, so the finalizer is skipped and does not run it a second
            // time.
            System.GC.SuppressFinalize(this);
        }

        protected void Dispose(bool bDisposing)
        {
            // Every successful call (S_OK, or S_FALSE when the thread was already set up) is
            // balanced once, on Dispose only: the finalizer runs on another thread, which this
            // instance never set up. A failed call (negative code) is not balanced.
            if (bDisposing && !bUninitialized && (int)uiResult >= 0)
            {
                BaseWrapper.COMToolsWr.mCoUninitialize();
                bUninitialized = true;
            }
            else
            {
                Debug.mWriteComment(Debug.enSpace.WARN, "COMAutoInitialize.~COMAutoInitialize CoInitializeEx is not called.");
            }
        }


        /// <summary>
        /// Returns the raw code from setup, which callers can use to tell success, already-set-up
        /// and failure apart.
        /// </summary>
        public uint mGetResult()
        {
            return uiResult;
        }
    }
}
