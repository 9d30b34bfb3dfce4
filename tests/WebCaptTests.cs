/*
 * Tests that a component loads a local or remote URL into a hidden WebView2 and captures the page,
 * and that a save manager turns that capture into image files or network sends. Page writes a
 * green test page into a per-test temp folder, and WithView hosts a WebView2 in a form on the UI
 * thread. Drive pumps the component's control loop from a WinForms timer until a condition holds.
 * Save combines these to prepare, start and drive one save. The tests then check the image size
 * and pixels, the file signatures, trimming, the timestamp, the MD5 sidecar, hand-off to a
 * connection pool, and navigate-error and pause reporting.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ExtMediaServerLib;
using Lorrabex.Tools;
using Lorrabex.WebCapt;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

namespace HtmlImageOut.Tests
{
    /// <summary>
    /// WebImageSaveManager and WebHtmlCapture2 on a WebView2 (Chromium behind it), driven from a
    /// WinForms timer as CaptureWindowsControl2 does.
    /// </summary>
    [Collection("UI")]
    public class WebCaptTests
    {
        /// <summary>
        /// Matches the rgb(0,200,0) body background that Page writes, so pixels outside any test
        /// content should have this colour.
        /// </summary>
        private static readonly Color clrPage = Color.FromArgb(0, 200, 0);
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own fresh folder
        /// for pages, images and browser user data.
        /// </summary>
        private readonly string strDir = UiThread.NewTempFolder();

        /// <summary>
        /// Records each line the save manager logs, prefixed with its logging space, so Save can
        /// poll for the success message.
        /// </summary>
        private class LogSink : ILogingTool
        {
            public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
            public int mOutputLog(LogingSpace OutputSpace, string strOutputText) { Lines.Enqueue(OutputSpace + " " + strOutputText); return 0; }
            public bool Has(string text) { return Lines.Any(l => l.Contains(text)); }
        }

        /// <summary>
        /// A zero body margin puts content at left 0 and top 0 on page pixel 0, which the pixel
        /// checks rely on. The file URI is returned for navigation.
        /// </summary>
        private string Page(string name, string body)
        {
            string strPath = Path.Combine(strDir, name);
            File.WriteAllText(strPath, "<html><body style=\"margin:0;background:rgb(0,200,0)\">" + body + "</body></html>");
            return new Uri(strPath).AbsoluteUri;
        }

        /// <summary>
        /// Turns off reloads and the initial wait so the first capture comes as soon as the page
        /// loads.
        /// </summary>
        private static WebHtmlCaptureParams Params(PageSizeMode mode, int width, int height, float zoom)
        {
            return new WebHtmlCaptureParams { psmPageSizeMode = mode, iPageWidth = width, iPageHeight = height, fZoomRatio = zoom, iLoadWaitMaxTime = 10000, iPageReloadInterval = 0, iInitialWaitingTime = 0, iImageCaptureInterval = 200 };
        }

        /// <summary>
        /// The WebView2 stays hidden at 50x50. The form that owns it is disposed once the body
        /// finishes, and every view in the test shares one user-data folder inside the test folder.
        /// </summary>
        private Task WithView(Func<WebView2, Task> body)
        {
            string strUserData = Path.Combine(strDir, "userdata");
            return UiThread.Run(async () =>
            {
                using (Form form = new Form())
                {
                    WebView2 view = new WebView2 { MinimumSize = new Size(20, 20), Size = new Size(50, 50), Visible = false };
                    form.Controls.Add(view);
                    // The core must be initialised before the body navigates or captures through
                    // the view.
                    await view.EnsureCoreWebView2Async(await CoreWebView2Environment.CreateAsync(null, strUserData, null));
                    await body(view);
                }
            });
        }

        /// <summary>
        /// Runs step on every timer tick until done returns true. It then makes sure no step is
        /// still running before it returns.
        /// </summary>
        private static async Task Drive(Func<Task> step, Func<bool> done, string what)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            bool bInStep = false, bStop = false;
            timer.Tick += async (s, e) =>
            {
                // The handler is async, so a tick could fire while the previous step is still
                // awaiting. Disabling the timer first keeps two loop passes from overlapping.
                timer.Enabled = false;
                bInStep = true;
                await step();
                bInStep = false;
                // Re-enabling only when not stopped keeps a step that ends after the finally block
                // from restarting the timer.
                timer.Enabled = !bStop;
            };
            timer.Start();
            try
            {
                await UiThread.WaitFor(done, what);
            }
            finally
            {
                bStop = true;
                timer.Stop();
                // Waits out a step that was mid-await when done became true, so it can't run
                // against a disposed manager or view.
                await UiThread.WaitFor(() => !bInStep, "the last step");
                timer.Dispose();
            }
        }

        /// <summary>
        /// Saves one image through WebImageSaveManager as CaptureWindowsControl2 prepares it
        /// </summary>
        private Task Save(string url, string path, WebHtmlCaptureParams cp, WebImageTrimmingParams trim = null, bool timestamp = false, bool md5 = false,
            SaveMode mode = SaveMode.ToFile, FileDataSendConnectionPool pool = null, Func<bool> done = null)
        {
            // By default, completion is the log line reporting a successful save of exactly this
            // path. Callers whose mode does not save to a file pass their own condition.
            LogSink log = new LogSink();
            return WithView(async view =>
            {
                using (WebImageSaveManager sman = new WebImageSaveManager())
                {
                    // A non-zero result from mPrepare fails the test before the loop is driven.
                    // When no trimming is given, a default WebImageTrimmingParams is passed.
                    Assert.Equal(0, sman.mPrepare(mode, pool, path, 300, timestamp, trim ?? new WebImageTrimmingParams(), md5, view, url, true, cp, log, null, null));
                    sman.mStartSave();
                    sman.mSetPageOperationMode(false);
                    await Drive(sman.mControlLoopAsync, done ?? (() => log.Has("画像保存成功 (" + path)), "a save of " + path);
                }
            });
        }

        private static Bitmap Load(string path)
        {
            // Reading the bytes into memory leaves the file unlocked, so a later Save can
            // overwrite the same path.
            return new Bitmap(new MemoryStream(File.ReadAllBytes(path)));
        }

        private static void AssertColor(Color expected, Color actual)
        {
            // Allows up to 6 per channel, so for example rgb(0,0,250) still counts as pure blue.
            Assert.True(Math.Abs(expected.R - actual.R) <= 6 && Math.Abs(expected.G - actual.G) <= 6 && Math.Abs(expected.B - actual.B) <= 6, "expected " + expected + " got " + actual);
        }

        [Fact]
        public async Task SavesThePageAtItsSizeInTheFormatOfThePath()
        {
            // The 600x900 blue block is larger than the fixed viewport, so any fixed capture is
            // blue throughout.
            string url = Page("block.html", "<div style=\"width:600px;height:900px;background:rgb(0,0,255)\"></div>");

            string png = Path.Combine(strDir, "fixed.png");
            await Save(url, png, Params(PageSizeMode.FixedSize, 320, 240, 1.0f));
            using (Bitmap bmp = Load(png))
            {
                Assert.Equal(new Size(320, 240), bmp.Size);
                AssertColor(Color.FromArgb(0, 0, 255), bmp.GetPixel(160, 120));
            }

            string auto = Path.Combine(strDir, "auto.png");
            // AutoSizeExtend grows the 200x200 page to the content and scales it by 1.5. For
            // example, 600x900 becomes 900x1350, and pixel (880,1330) near the far corner is still
            // blue.
            await Save(url, auto, Params(PageSizeMode.AutoSizeExtend, 200, 200, 1.5f));
            using (Bitmap bmp = Load(auto))
            {
                Assert.Equal(new Size(900, 1350), bmp.Size);
                AssertColor(Color.FromArgb(0, 0, 255), bmp.GetPixel(880, 1330));
            }

            string jpg = Path.Combine(strDir, "fixed.jpg");
            await Save(url, jpg, Params(PageSizeMode.FixedSize, 320, 240, 1.0f));
            // FF D8 is the JPEG start-of-image marker, showing that the .jpg extension picks the
            // format.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(jpg).Take(2).ToArray());

            string nadri = Path.Combine(strDir, "fixed.nadri");
            await Save(url, nadri, Params(PageSizeMode.FixedSize, 320, 240, 1.0f));
            // The .nadri extension yields a file whose first five bytes are the ASCII letters
            // NADRI.
            Assert.Equal("NADRI", Encoding.ASCII.GetString(File.ReadAllBytes(nadri), 0, 5));
        }

        [Fact]
        public async Task TrimmingTimestampAndMd5FileFollowTheOptions()
        {
            string url = Page("marker.html", "<div style=\"position:absolute;left:30px;top:10px;width:5px;height:5px;background:rgb(255,0,0)\"></div>");
            string png = Path.Combine(strDir, "trim.png");
            WebImageTrimmingParams trim = new WebImageTrimmingParams();
            // The expected 250x210 size and the red marker landing at (0,0) trace to these cuts:
            // 30 from the left, 10 from the top, 40 from the right (320-30-250) and 20 from the
            // bottom (240-10-210).
            trim.mSetTrimParam(10, 20, 30, 40);

            await Save(url, png, Params(PageSizeMode.FixedSize, 320, 240, 1.0f), trim, timestamp: true, md5: true);
            using (Bitmap bmp = Load(png))
            {
                Assert.Equal(new Size(250, 210), bmp.Size);
                AssertColor(Color.FromArgb(255, 0, 0), bmp.GetPixel(0, 0));
                // The marker is only 5 px wide, so (6,6) is already page green.
                AssertColor(clrPage, bmp.GetPixel(6, 6));
                // Scans the bottom-right area, x 125-249 and y 180-209, for any pixel far from
                // page green. Such a pixel can only come from the drawn timestamp.
                bool bCornerChanged = false;
                for (int x = 125; x < 250; x++)
                {
                    for (int y = 180; y < 210; y++)
                    {
                        Color c = bmp.GetPixel(x, y);
                        bCornerChanged |= Math.Abs(c.G - clrPage.G) > 30 || c.R > 30 || c.B > 30;
                    }
                }
                Assert.True(bCornerChanged, "the timestamp is drawn in the bottom-right corner");
            }
            // The sidecar must hold exactly the lowercase hex MD5 of the saved file, with no
            // dashes and nothing after it.
            string hash = BitConverter.ToString(MD5.Create().ComputeHash(File.ReadAllBytes(png))).Replace("-", "").ToLowerInvariant();
            Assert.Equal(hash, File.ReadAllText(png + ".md5.txt"));

            // Saving again to the same path without options gives the full size and no timestamp,
            // and it removes the sidecar left by the first save.
            await Save(url, png, Params(PageSizeMode.FixedSize, 320, 240, 1.0f));
            using (Bitmap bmp = Load(png))
            {
                Assert.Equal(new Size(320, 240), bmp.Size);
                AssertColor(clrPage, bmp.GetPixel(319, 239));
            }
            Assert.False(File.Exists(png + ".md5.txt"));
        }

        [Fact]
        public async Task ToExtClientHandsTheImageToTheConnectionPool()
        {
            string url = Page("plain.html", "");
            // Binding to port 0 and then releasing the listener yields a free port for the server.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            FileDataSendConnectionPool pool = new FileDataSendConnectionPool(10);
            ExtFileDataServer server = new ExtFileDataServer("127.0.0.1", port, 10, 50, 10000, null);
            // For each client, the handler polls every 20 ms until the requested source name is
            // known. It then sets up the connection and adds it to the pool that Save uses in
            // ToExtClient mode.
            server.NewClientConnected += e =>
            {
                ExtMediaConnection conn = e.GetConnectionHdr();
                string source = "";
                while (!conn.GetRequiredSourceName(ref source)) { Thread.Sleep(20); }
                conn.SetInitialMediaParameters(new[] { "file-data" }, "HtmlCapt0134", null, true);
                pool.AddConnection(conn);
            };
            server.StartServer();
            try
            {
                // The GET starts before the save but is not awaited, so a client is connected when
                // the image is ready to send.
                Task<HttpResponseMessage> get = new HttpClient().GetAsync("http://127.0.0.1:" + port + "/capture1/file-data");
                // Only the file name matters here, and it reappears in the Content-Disposition
                // header. Completion is the GET finishing rather than a log line.
                await Save(url, "Image.nadri", Params(PageSizeMode.FixedSize, 100, 80, 1.0f), mode: SaveMode.ToExtClient, pool: pool, done: () => get.IsCompleted);
                HttpResponseMessage res = await get;
                Assert.Equal(HttpStatusCode.OK, res.StatusCode);
                Assert.Equal("NADRI", Encoding.ASCII.GetString(await res.Content.ReadAsByteArrayAsync(), 0, 5));
                Assert.Contains("Image.nadri", res.Content.Headers.ContentDisposition.ToString());
            }
            finally
            {
                // Stops the server and disposes the pool even when an assertion fails.
                server.StopServer();
                pool.Dispose();
            }
        }

        [Fact]
        public async Task NavigateErrorAndOperationModeAreReported()
        {
            // The reserved port is released, so nothing listens there and navigation to it fails.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string deadUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            string url = Page("plain.html", "");

            await WithView(async view =>
            {
                using (WebHtmlCapture2 capture = new WebHtmlCapture2())
                {
                    // Preparing still returns 0 for the unreachable URL. The failure shows up only
                    // later, as NavigateError.
                    Assert.Equal(0, capture.mPrepare(view, null, deadUrl, true, Params(PageSizeMode.FixedSize, 100, 80, 1.0f)));
                    capture.mStartCapture();
                    await Drive(capture.mControlLoopAsync, () => capture.mGetExecuteResult() == WebHtmlCaptureExecuteResult.NavigateError, "a navigate error");

                    // no handler for the mode change is subscribed here
                    capture.mSetPageOperationMode(true);
                    // Pausing still reaches Paused when nobody is subscribed to
                    // eOperationModeChanged.
                    await Drive(capture.mControlLoopAsync, () => capture.mGetExecuteResult() == WebHtmlCaptureExecuteResult.Paused, "paused without a handler");
                    capture.mSetPageOperationMode(false);
                    // Resuming is checked only as leaving Paused, since the result that follows is
                    // not fixed here.
                    await Drive(capture.mControlLoopAsync, () => capture.mGetExecuteResult() != WebHtmlCaptureExecuteResult.Paused, "resumed without a handler");
                }
            });

            await WithView(async view =>
            {
                ConcurrentQueue<bool> modes = new ConcurrentQueue<bool>();
                using (WebHtmlCapture2 capture = new WebHtmlCapture2())
                {
                    capture.eOperationModeChanged += m => modes.Enqueue(m);
                    Assert.Equal(0, capture.mPrepare(view, null, url, true, Params(PageSizeMode.FixedSize, 100, 80, 1.0f)));
                    capture.mStartCapture();
                    // Waits for a first capture before pausing, so the bitmap lock while paused
                    // has an image to return.
                    await Drive(capture.mControlLoopAsync, capture.mGetIsCaptBitmapUpdated, "a capture");

                    capture.mSetPageOperationMode(true);
                    await Drive(capture.mControlLoopAsync, () => capture.mGetExecuteResult() == WebHtmlCaptureExecuteResult.Paused, "paused");
                    // Exactly one event, carrying true, is raised by entering operation mode.
                    Assert.Equal(new[] { true }, modes.ToArray());
                    DateTime dt = DateTime.Now;
                    // Each lock is paired with an unlock, and the bitmap can still be taken while
                    // paused.
                    capture.mLockAndGetCaptBitmap(ref dt);
                    capture.mUnlockCaptBitmap();

                    capture.mSetPageOperationMode(false);
                    await Drive(capture.mControlLoopAsync, capture.mGetIsCaptBitmapUpdated, "a capture after operation mode");
                    // Resuming raises false and produces a new capture.
                    Assert.Equal(new[] { true, false }, modes.ToArray());
                }
            });
        }
    }
}
