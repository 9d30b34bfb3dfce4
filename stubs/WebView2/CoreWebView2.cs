// Stand-in for the WebView2 control: one page of the shared Chromium, driven over the DevTools
// protocol. Main-frame loads become WebView2's events, in its order, on the caller's thread.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using WebView2Control = Microsoft.Web.WebView2.WinForms.WebView2;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        private readonly WebView2Control wvOwner;
        private readonly DevToolsConnection dtcPage;
        private readonly SynchronizationContext scEvents;
        private Task tMetrics = Task.CompletedTask;
        private int iWidth = 1;
        private int iHeight = 1;

        // navigation state, touched only on the receive task
        private string strMainFrameId = null;
        private ulong ulLastNavigationId = 0;
        private string strLoaderId = null;
        private int iHttpStatus = 0;
        private string strNetError = null;
        private bool bErrorPage = false;

        /// <summary>
        /// Nothing in this stub reads these settings, so changing them leaves the page as it was,
        /// unlike WebView2, where IsZoomControlEnabled for example turns zooming by keyboard and
        /// mouse wheel on or off.
        /// </summary>
        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();

        public event EventHandler<object> HistoryChanged;

        internal CoreWebView2(WebView2Control owner, DevToolsConnection conn, SynchronizationContext context)
        {
            wvOwner = owner;
            dtcPage = conn;
            scEvents = context;
            dtcPage.EventReceived += _mOnEvent;
        }

        internal async Task mInitializeAsync()
        {
            await dtcPage.SendAsync("Page.enable").ConfigureAwait(false);
            await dtcPage.SendAsync("Network.enable").ConfigureAwait(false);
            JObject joTree = await dtcPage.SendAsync("Page.getFrameTree").ConfigureAwait(false);
            strMainFrameId = (string)joTree["frameTree"]["frame"]["id"];
        }

        /// <summary>
        /// The page sees a viewport of size ÷ zoom CSS pixels at a device pixel ratio of zoom
        /// </summary>
        internal void mApplyMetrics(int iNewWidth, int iNewHeight, double dZoom)
        {
            iWidth = Math.Max(1, iNewWidth);
            iHeight = Math.Max(1, iNewHeight);
            tMetrics = dtcPage.SendAsync("Emulation.setDeviceMetricsOverride", new JObject
            {
                ["width"] = (int)Math.Ceiling(iWidth / dZoom),
                ["height"] = (int)Math.Ceiling(iHeight / dZoom),
                ["deviceScaleFactor"] = dZoom,
                ["mobile"] = false,
            });
        }

        private void _mPost(Action act)
        {
            // With no SynchronizationContext captured, the handlers run on the DevTools receive
            // task itself, not on a UI thread as with WebView2.
            if (scEvents != null)
            {
                scEvents.Post(_ => act(), null);
            }
            else
            {
                act();
            }
        }

        private bool _mIsMainFrame(JToken jtFrameId)
        {
            return (string)jtFrameId == strMainFrameId;
        }

        private void _mOnEvent(string strMethod, JObject joParams)
        {
            switch (strMethod)
            {
                case "Page.frameStartedNavigating":
                    if (_mIsMainFrame(joParams["frameId"]) && (string)joParams["navigationType"] != "sameDocument")
                    {
                        ulong ulId = ++ulLastNavigationId;
                        strLoaderId = (string)joParams["loaderId"];
                        iHttpStatus = 0;
                        strNetError = null;
                        bErrorPage = false;
                        _mPost(() => wvOwner.mRaiseNavigationStarting(new CoreWebView2NavigationStartingEventArgs { NavigationId = ulId }));
                    }
                    break;
                case "Network.responseReceived":
                    if ((string)joParams["requestId"] == strLoaderId)
                    {
                        iHttpStatus = (int)joParams["response"]["status"];
                    }
                    break;
                case "Network.loadingFailed":
                    if ((string)joParams["requestId"] == strLoaderId)
                    {
                        strNetError = (string)joParams["errorText"];
                    }
                    break;
                case "Page.frameNavigated":
                    {
                        JObject joFrame = (JObject)joParams["frame"];
                        if (joFrame["parentId"] == null)
                        {
                            strMainFrameId = (string)joFrame["id"];
                            string strUrl = (string)(joFrame["unreachableUrl"] ?? joFrame["url"]);
                            bErrorPage = joFrame["unreachableUrl"] != null || iHttpStatus >= 400;
                            ulong ulId = ulLastNavigationId;
                            bool bIsErrorPage = bErrorPage;
                            _mPost(() =>
                            {
                                wvOwner.mSetSource(strUrl);
                                wvOwner.mRaiseSourceChanged(new CoreWebView2SourceChangedEventArgs { IsNewDocument = true });
                                wvOwner.mRaiseContentLoading(new CoreWebView2ContentLoadingEventArgs { NavigationId = ulId, IsErrorPage = bIsErrorPage });
                                HistoryChanged?.Invoke(this, null);
                            });
                        }
                    }
                    break;
                case "Page.navigatedWithinDocument":
                    if (_mIsMainFrame(joParams["frameId"]))
                    {
                        string strUrl = (string)joParams["url"];
                        _mPost(() =>
                        {
                            wvOwner.mSetSource(strUrl);
                            wvOwner.mRaiseSourceChanged(new CoreWebView2SourceChangedEventArgs { IsNewDocument = false });
                            HistoryChanged?.Invoke(this, null);
                        });
                    }
                    break;
                case "Page.frameStoppedLoading":
                    if (_mIsMainFrame(joParams["frameId"]))
                    {
                        ulong ulId = ulLastNavigationId;
                        CoreWebView2WebErrorStatus wesStatus = _mGetErrorStatus();
                        bool bSuccess = !bErrorPage && strNetError == null;
                        _mPost(() => wvOwner.mRaiseNavigationCompleted(new CoreWebView2NavigationCompletedEventArgs { NavigationId = ulId, IsSuccess = bSuccess, WebErrorStatus = bSuccess ? CoreWebView2WebErrorStatus.Unknown : wesStatus }));
                    }
                    break;
            }
        }

        private CoreWebView2WebErrorStatus _mGetErrorStatus()
        {
            if (strNetError == null)
            {
                switch (iHttpStatus)
                {
                    case 401: return CoreWebView2WebErrorStatus.ValidAuthenticationCredentialsRequired;
                    case 407: return CoreWebView2WebErrorStatus.ValidProxyAuthenticationCredentialsRequired;
                    default: return iHttpStatus >= 400 ? CoreWebView2WebErrorStatus.ErrorHttpInvalidServerResponse : CoreWebView2WebErrorStatus.Unknown;
                }
            }
            // Every certificate error becomes CertificateIsInvalid, while WebView2 tells expired,
            // revoked and wrong-name certificates apart; net errors not listed below become
            // UnexpectedError.
            if (strNetError.Contains("ERR_CERT_")) return CoreWebView2WebErrorStatus.CertificateIsInvalid;
            switch (strNetError)
            {
                case "net::ERR_CONNECTION_REFUSED": return CoreWebView2WebErrorStatus.CannotConnect;
                case "net::ERR_NAME_NOT_RESOLVED": return CoreWebView2WebErrorStatus.HostNameNotResolved;
                case "net::ERR_CONNECTION_RESET": return CoreWebView2WebErrorStatus.ConnectionReset;
                case "net::ERR_CONNECTION_ABORTED": return CoreWebView2WebErrorStatus.ConnectionAborted;
                case "net::ERR_CONNECTION_CLOSED":
                case "net::ERR_EMPTY_RESPONSE": return CoreWebView2WebErrorStatus.ErrorHttpInvalidServerResponse;
                case "net::ERR_TIMED_OUT":
                case "net::ERR_CONNECTION_TIMED_OUT": return CoreWebView2WebErrorStatus.Timeout;
                case "net::ERR_ADDRESS_UNREACHABLE": return CoreWebView2WebErrorStatus.ServerUnreachable;
                case "net::ERR_ABORTED": return CoreWebView2WebErrorStatus.OperationCanceled;
                default: return CoreWebView2WebErrorStatus.UnexpectedError;
            }
        }

        /// <summary>
        /// Starts loading the URL; an URL that is not absolute is refused
        /// </summary>
        public void Navigate(string uri)
        {
            Uri uriTarget;
            if (!Uri.TryCreate(uri, UriKind.Absolute, out uriTarget))
            {
                throw new ArgumentException("The URI is not valid.", nameof(uri));
            }
            _mFireAndForget(dtcPage.SendAsync("Page.navigate", new JObject { ["url"] = uriTarget.AbsoluteUri }));
        }

        public void Reload()
        {
            _mFireAndForget(dtcPage.SendAsync("Page.reload"));
        }

        private static void _mFireAndForget(Task t)
        {
            t.ContinueWith(tDone => System.Diagnostics.Trace.WriteLine("WebView2 stand-in: " + tDone.Exception.InnerException.Message), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// The script's value as JSON; "null" for undefined or when it throws
        /// </summary>
        public async Task<string> ExecuteScriptAsync(string javaScript)
        {
            JObject joResult = await dtcPage.SendAsync("Runtime.evaluate", new JObject { ["expression"] = javaScript, ["returnByValue"] = true }).ConfigureAwait(false);
            JToken jtValue = joResult["result"]?["value"];
            if (joResult["exceptionDetails"] != null || jtValue == null)
            {
                return "null";
            }
            return jtValue.ToString(Formatting.None);
        }

        /// <summary>
        /// Writes an image of exactly the control's size
        /// </summary>
        public async Task CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat imageFormat, Stream imageStream)
        {
            int iCaptWidth = iWidth;
            int iCaptHeight = iHeight;
            try
            {
                await tMetrics.ConfigureAwait(false);
            }
            catch (Exception)
            {
                // the capture shows what the page has
            }
            // The capture is a DevTools screenshot drawn unscaled at the top left of a white
            // bitmap of the control's size, not what a control shows on screen as in WebView2.
            JObject joResult = await dtcPage.SendAsync("Page.captureScreenshot", new JObject { ["format"] = "png" }).ConfigureAwait(false);
            byte[] bytPng = Convert.FromBase64String((string)joResult["data"]);
            using (Bitmap bmpShot = new Bitmap(new MemoryStream(bytPng)))
            using (Bitmap bmpOut = new Bitmap(iCaptWidth, iCaptHeight))
            {
                using (Graphics g = Graphics.FromImage(bmpOut))
                {
                    g.Clear(Color.White);
                    g.DrawImageUnscaled(bmpShot, 0, 0);
                }
                bmpOut.Save(imageStream, imageFormat == CoreWebView2CapturePreviewImageFormat.Jpeg ? ImageFormat.Jpeg : ImageFormat.Png);
            }
        }

        internal void mClose()
        {
            dtcPage.EventReceived -= _mOnEvent;
            dtcPage.Dispose();
        }
    }
}
