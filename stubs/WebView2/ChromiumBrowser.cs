// Stand-in for the WebView2 control: one headless Chromium process per user-data folder, shared by
// every control made on that folder and ended with the last of them or with the program.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.Web.WebView2.Core
{
    internal class ChromiumBrowser
    {
        private static readonly Dictionary<string, ChromiumBrowser> dicBrowsers = new Dictionary<string, ChromiumBrowser>();

        private readonly string strUserDataFolder;
        private readonly string strExecutable;
        private Process prcChromium;
        private DevToolsConnection dtcBrowser;
        private Uri uriBrowser;
        private Task tStart;
        private int iRefCount = 0;

        static ChromiumBrowser()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => _mEndAll();
            AppDomain.CurrentDomain.DomainUnload += (s, e) => _mEndAll();
        }

        private ChromiumBrowser(string strFolder, string strExecutableFolder)
        {
            strUserDataFolder = strFolder;
            // browserExecutableFolder is taken as the folder holding an executable named chromium,
            // and an empty one leaves chromium to be found on the PATH; WebView2 instead expects
            // the folder of a WebView2 runtime there.
            strExecutable = string.IsNullOrEmpty(strExecutableFolder) ? "chromium" : Path.Combine(strExecutableFolder, "chromium");
        }

        /// <summary>
        /// The running browser of the folder, started when there is none
        /// </summary>
        public static async Task<ChromiumBrowser> AcquireAsync(string strFolder, string strExecutableFolder)
        {
            ChromiumBrowser cb;
            lock (dicBrowsers)
            {
                if (!dicBrowsers.TryGetValue(strFolder, out cb))
                {
                    cb = new ChromiumBrowser(strFolder, strExecutableFolder);
                    dicBrowsers[strFolder] = cb;
                    cb.tStart = Task.Run(cb._mStartAsync);
                }
                cb.iRefCount++;
            }
            try
            {
                await cb.tStart.ConfigureAwait(false);
            }
            catch (Exception)
            {
                cb.Release();
                throw;
            }
            return cb;
        }

        private async Task _mStartAsync()
        {
            Directory.CreateDirectory(strUserDataFolder);
            // The pages run in a headless Chromium with the sandbox and GPU turned off, so nothing
            // appears on screen, unlike the WebView2 control, which displays its page in the
            // window.
            ProcessStartInfo psi = new ProcessStartInfo(strExecutable,
                "--remote-debugging-port=0 --headless --no-sandbox --disable-gpu --disable-quic --no-first-run --disable-background-networking"
                + " --disable-component-update --disable-sync --user-data-dir=\"" + strUserDataFolder + "\" about:blank")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            TaskCompletionSource<Uri> tcsListening = new TaskCompletionSource<Uri>(TaskCreationOptions.RunContinuationsAsynchronously);
            prcChromium = new Process { StartInfo = psi, EnableRaisingEvents = true };
            prcChromium.ErrorDataReceived += (s, e) =>
            {
                Match m = Regex.Match(e.Data ?? "", "DevTools listening on (ws://\\S+)");
                if (m.Success)
                {
                    tcsListening.TrySetResult(new Uri(m.Groups[1].Value));
                }
            };
            prcChromium.OutputDataReceived += (s, e) => { };
            prcChromium.Exited += (s, e) => tcsListening.TrySetException(new InvalidOperationException("Chromium ended before it listened."));
            prcChromium.Start();
            prcChromium.BeginErrorReadLine();
            prcChromium.BeginOutputReadLine();
            if (await Task.WhenAny(tcsListening.Task, Task.Delay(30000)).ConfigureAwait(false) != tcsListening.Task)
            {
                throw new TimeoutException("Chromium did not open its DevTools port.");
            }
            uriBrowser = await tcsListening.Task.ConfigureAwait(false);
            dtcBrowser = await DevToolsConnection.ConnectAsync(uriBrowser).ConfigureAwait(false);
        }

        /// <summary>
        /// Opens a new page; gives its id
        /// </summary>
        public async Task<string> CreatePageAsync()
        {
            JObject joResult = await dtcBrowser.SendAsync("Target.createTarget", new JObject { ["url"] = "about:blank", ["newWindow"] = true }).ConfigureAwait(false);
            return (string)joResult["targetId"];
        }

        public Uri GetPageUri(string strTargetId)
        {
            return new Uri("ws://" + uriBrowser.Authority + "/devtools/page/" + strTargetId);
        }

        public void ClosePage(string strTargetId)
        {
            try
            {
                dtcBrowser.SendAsync("Target.closeTarget", new JObject { ["targetId"] = strTargetId }).Wait(2000);
            }
            catch (Exception)
            {
                // the browser is gone
            }
        }

        /// <summary>
        /// One user less; the last one ends the browser
        /// </summary>
        public void Release()
        {
            lock (dicBrowsers)
            {
                if (--iRefCount > 0)
                {
                    return;
                }
                dicBrowsers.Remove(strUserDataFolder);
            }
            _mEnd();
        }

        private void _mEnd()
        {
            try
            {
                dtcBrowser?.SendAsync("Browser.close").Wait(3000);
            }
            catch (Exception)
            {
                // closing drops the connection
            }
            try
            {
                if (prcChromium != null && !prcChromium.WaitForExit(5000))
                {
                    prcChromium.Kill();
                    prcChromium.WaitForExit(5000);
                }
            }
            catch (Exception)
            {
                // already ended
            }
            dtcBrowser?.Dispose();
        }

        private static void _mEndAll()
        {
            List<ChromiumBrowser> lstAll;
            lock (dicBrowsers)
            {
                lstAll = new List<ChromiumBrowser>(dicBrowsers.Values);
                dicBrowsers.Clear();
            }
            foreach (ChromiumBrowser cb in lstAll)
            {
                cb._mEnd();
            }
        }
    }
}
