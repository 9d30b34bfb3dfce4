// Stand-in for the WebView2 control: the WinForms control. Its size is the page's viewport in
// device pixels and ZoomFactor is browser zoom; it paints nothing.
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private double dZoomFactor = 1.0;
        private Uri uriSource = new Uri("about:blank");
        private ChromiumBrowser cbBrowser = null;
        private string strTargetId = null;

        public CoreWebView2 CoreWebView2 { get; private set; }

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2SourceChangedEventArgs> SourceChanged;
        public event EventHandler<CoreWebView2ContentLoadingEventArgs> ContentLoading;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        /// <summary>
        /// Starts (or joins) the environment's Chromium and opens this control's page. Events come
        /// on the calling thread's SynchronizationContext.
        /// </summary>
        public async Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            // A second call returns at once whatever environment it is given, where WebView2
            // throws ArgumentException for a different one; no CoreWebView2InitializationCompleted
            // event is raised here either.
            if (CoreWebView2 != null)
            {
                return;
            }
            SynchronizationContext scCaller = SynchronizationContext.Current;
            CoreWebView2Environment env = environment ?? await CoreWebView2Environment.CreateAsync();
            ChromiumBrowser cb = await ChromiumBrowser.AcquireAsync(env.strUserDataFolder, env.strBrowserExecutableFolder);
            DevToolsConnection dtc = null;
            try
            {
                strTargetId = await cb.CreatePageAsync();
                dtc = await DevToolsConnection.ConnectAsync(cb.GetPageUri(strTargetId));
                CoreWebView2 core = new CoreWebView2(this, dtc, scCaller);
                await core.mInitializeAsync();
                cbBrowser = cb;
                CoreWebView2 = core;
                core.mApplyMetrics(Width, Height, dZoomFactor);
            }
            catch (Exception)
            {
                dtc?.Dispose();
                if (strTargetId != null)
                {
                    cb.ClosePage(strTargetId);
                }
                cb.Release();
                throw;
            }
        }

        /// <summary>The page shown</summary>
        public Uri Source
        {
            get { return uriSource; }
        }

        public double ZoomFactor
        {
            get { return dZoomFactor; }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentException("The zoom factor must be positive.", nameof(value));
                }
                dZoomFactor = value;
                CoreWebView2?.mApplyMetrics(Width, Height, dZoomFactor);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            CoreWebView2?.mApplyMetrics(Width, Height, dZoomFactor);
        }

        internal void mSetSource(string strUrl)
        {
            Uri uri;
            if (Uri.TryCreate(strUrl, UriKind.Absolute, out uri))
            {
                uriSource = uri;
            }
        }

        internal void mRaiseNavigationStarting(CoreWebView2NavigationStartingEventArgs e) { NavigationStarting?.Invoke(this, e); }
        internal void mRaiseSourceChanged(CoreWebView2SourceChangedEventArgs e) { SourceChanged?.Invoke(this, e); }
        internal void mRaiseContentLoading(CoreWebView2ContentLoadingEventArgs e) { ContentLoading?.Invoke(this, e); }
        internal void mRaiseNavigationCompleted(CoreWebView2NavigationCompletedEventArgs e) { NavigationCompleted?.Invoke(this, e); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && CoreWebView2 != null)
            {
                CoreWebView2.mClose();
                CoreWebView2 = null;
                cbBrowser.ClosePage(strTargetId);
                cbBrowser.Release();
                cbBrowser = null;
            }
            base.Dispose(disposing);
        }
    }
}
