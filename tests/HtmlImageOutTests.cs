/*
 * Drives the program's settings manager, main window, capture tab, image server and dialogs end to
 * end on a UI thread, each test working in a fresh temporary folder. Page writes a local HTML file
 * there and gives its file URL; WithMainWindow shows W_HtmlCaptMain2 on that folder's settings and
 * user data, waits until it has loaded and its loop timer runs, runs the test's steps, then closes
 * the form. Controls of the first tab are found by name through Tab1, and private fields and
 * methods are reached by name through UiThread.Field and UiThread.Call. Two tests start the built
 * program as a separate mono process with HOME set to the temporary folder, and ChromiumRunsOn
 * scans /proc to tell whether a browser on a given user-data folder is still alive.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace HtmlImageOut.Tests
{
    /// <summary>
    /// The program's jobs, through its classes as W_HtmlCaptMain2 joins them (Chromium behind the
    /// browser control, Xvfb for the windows).
    /// </summary>
    [Collection("UI")]
    public class HtmlImageOutTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test gets its own
        /// temporary folder, and all paths below sit under it.
        /// </summary>
        private readonly string strDir = UiThread.NewTempFolder();

        private string Page(string body)
        {
            string strPath = Path.Combine(strDir, "page.html");
            File.WriteAllText(strPath, "<html><body style=\"margin:0;background:rgb(0,200,0)\">" + body + "</body></html>");
            return new Uri(strPath).AbsoluteUri;
        }

        /// <summary>
        /// The settings subfolder does not exist at first; the first test shows that mPrepare
        /// creates the file there.
        /// </summary>
        private string SettingsPath { get { return Path.Combine(strDir, "settings", "settings_v2.xml"); } }

        private string UserData { get { return Path.Combine(strDir, "userdata"); } }

        /// <summary>
        /// Binding to port 0 lets the system choose an unused loopback port; the listener is
        /// stopped at once so the image server can take that number.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Each /proc/&lt;pid&gt;/cmdline holds a process's command line, and the browser is
        /// started with its user-data folder on it, so a match on the path means a browser on that
        /// folder is running. Entries with no cmdline file, and processes that end during the scan,
        /// throw and are skipped.
        /// </summary>
        private bool ChromiumRunsOn(string userData)
        {
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                try
                {
                    if (File.ReadAllText(Path.Combine(dir, "cmdline")).Contains(userData))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    // the process ended
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the main window on the settings, runs the work, closes the window as the user does
        /// </summary>
        private Task WithMainWindow(SettingManager sm, Func<W_HtmlCaptMain2, Task> work)
        {
            // The main window is created, shown and closed on the UI thread that UiThread.Run
            // supplies, so that the form's timers and posted events run there.
            return UiThread.Run(async () =>
            {
                W_HtmlCaptMain2 form = new W_HtmlCaptMain2(sm, UserData);
                form.Show();
                try
                {
                    // The window counts as ready only once its load flag has dropped back to false
                    // and timerLoop is running; a test that started earlier could act before the
                    // form has read its settings.
                    await UiThread.WaitFor(() => UiThread.Field<bool>(form, "bAsyncOperation_InOperation_FormLoaded") == false && UiThread.Field<System.Windows.Forms.Timer>(form, "timerLoop").Enabled, "the window to load");
                    await work(form);
                }
                finally
                {
                    // Closing in finally runs the form's close handling even when an assertion
                    // fails, so its browser and settings are let go in every case; the first test
                    // relies on this to check that Chromium has ended and the settings were saved.
                    form.Close();
                }
            });
        }

        private static Control Tab1(W_HtmlCaptMain2 form, string name)
        {
            // Only direct children of the form are searched for tabPageArea, then the whole first
            // tab page is searched for the name; a name that is not found throws at [0].
            return ((TabControl)form.Controls.Find("tabPageArea", false)[0]).TabPages[0].Controls.Find(name, true)[0];
        }

        [Fact]
        public async Task StartCreatesReadsAndReplacesSettingsThenTheWindowRestoresAndCloseSavesAndResumes()
        {
            string png = Path.Combine(strDir, "out.png");
            SettingManager sm = new SettingManager();
            // mPrepare's results as this test pins them: 2 when the file does not exist, which it
            // then creates; 0 when a file written by the program is read back; 4 for a file whose
            // version attribute is foreign.
            Assert.Equal(2, sm.mPrepare(SettingsPath, 5));
            Assert.True(File.Exists(SettingsPath));
            sm.mGetSettingsHdr(0).mSetUrl(Page(""));
            sm.mGetSettingsHdr(0).mSetSavePath(png);
            sm.mGetSettingsHdr(0).mSetCaptureState(true);
            sm.mGetSettingsHdr(0).mSetOptionParams(false, 0, 1, false, 0);
            // This window state, position and size are what the reopened window must show below.
            sm.mGetWindowSizeLocHdr().mUpdateWindowLocSize(FormWindowState.Normal, 40, 50, 1150, 920);
            Assert.Equal(0, sm.mCheckSettingUpdateAndSave());

            SettingManager back = new SettingManager();
            Assert.Equal(0, back.mPrepare(SettingsPath, 5));
            Assert.Equal(png, back.mGetSettingsHdr(0).mGetSavePath());
            File.WriteAllText(Path.Combine(strDir, "foreign.xml"), "<Settings version=\"other\" />");
            Assert.Equal(4, new SettingManager().mPrepare(Path.Combine(strDir, "foreign.xml"), 5));

            await WithMainWindow(back, async form =>
            {
                // The window shows five tabs, three top menu items and exactly one log box.
                Assert.Equal(5, ((TabControl)form.Controls.Find("tabPageArea", false)[0]).TabPages.Count);
                Assert.Equal(3, ((MenuStrip)form.Controls.Find("msMenu", false)[0]).Items.Count);
                Assert.NotNull(form.Controls.Find("rtbLog", false).Single());
                Assert.Equal(new Size(1150, 920), form.Size);
                Assert.Equal(new Point(40, 50), form.Location);
                // tab 1 was capturing, so the start resumes it and the image is written
                await UiThread.WaitFor(() => File.Exists(png), "the resumed capture");
                Assert.Equal("キャプチャー作動中", Tab1(form, "lbCaptureStatus").Text);
                // While the window is open the browser on the test's user-data folder is running;
                // once the form closes below, its process must be gone.
                Assert.True(ChromiumRunsOn(UserData));
            });
            Assert.False(ChromiumRunsOn(UserData));
            // The capture state of tab 1 is saved as still on, so the next start resumes it as
            // this window did.
            Assert.Contains("cp=\"true\"", File.ReadAllText(SettingsPath));
        }

        private static int RunProgram(string home, string args)
        {
            // The exe is started under mono; HOME is pointed at the test folder so that all the
            // program's per-user files land there, and MONO_IOMAP=all makes Mono ignore case and
            // map backslashes in paths.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HtmlImageOut.exe") + "\" " + args) { UseShellExecute = false };
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                // A program that does not end within 60 seconds fails the test rather than holding
                // it forever.
                Assert.True(p.WaitForExit(60000), "the program ends");
                return p.ExitCode;
            }
        }

        [Fact]
        public void StartupOptionEndsWithoutAutoStartAndUserDataIsDeletedOnRequest()
        {
            string home = strDir;
            // These are the places under HOME where the test expects the program to keep its
            // settings and its browser user data.
            string settings = Path.Combine(home, ".local/share/NORVIVAN/WebPageCapt/settings_v2.xml");
            string userData = Path.Combine(home, ".local/share/NORVIVAN/WebPageCapt/webview2_userdata");

            // With -startup and no auto-start set, the program exits with 0 on its own, having
            // written a settings file.
            Assert.Equal(0, RunProgram(home, "-startup"));
            Assert.True(File.Exists(settings));

            // The Default subfolder makes the user-data folder exist and hold something, so that
            // its removal can be seen.
            Directory.CreateDirectory(Path.Combine(userData, "Default"));
            Assert.Equal(0, RunProgram(home, "-delete_user_data_folder"));
            Assert.False(Directory.Exists(userData));

            // the settings dialog's remove button takes effect at the next start
            SettingManager sm = new SettingManager();
            Assert.Equal(0, sm.mPrepare(settings, 5));
            sm.mGetCommonSettingsHdr().mSetRemoveUserDataFolder(true);
            sm.mCheckSettingUpdateAndSave();
            Directory.CreateDirectory(Path.Combine(userData, "Default"));
            Assert.Equal(0, RunProgram(home, "-startup"));
            Assert.False(Directory.Exists(userData));
            // The removal flag is saved back as false once the folder is gone, so the folder is
            // deleted only at the one start that follows the request.
            Assert.Contains("dud=\"false\"", File.ReadAllText(settings));
        }

        [Fact]
        public async Task CaptureTabLoadsPreviewsSavesResizesAndCloses()
        {
            string png = Path.Combine(strDir, "tab.png");
            // The page body is exactly one 1000x800 blue box on green, with no margin, so the
            // page's own size is 1000x800.
            string url = Page("<div style=\"width:1000px;height:800px;background:rgb(0,0,255)\"></div>");
            SettingManager sm = new SettingManager();
            sm.mPrepare(SettingsPath, 5);
            sm.mGetSettingsHdr(0).mSetSavePath(png);
            sm.mGetSettingsHdr(0).mSetOptionParams(false, 0, 1, false, 0);

            await WithMainWindow(sm, async form =>
            {
                Control status = Tab1(form, "lbCaptureStatus");
                Tab1(form, "tbUrl").Text = url;
                ((Button)Tab1(form, "btUrlGo")).PerformClick();
                // Right after Go the status label already shows the stopped-capture text that the
                // tab shows again after Stop.
                Assert.Equal("ページ操作可能（キャプチャー停止中）", status.Text);

                string dialog = null;
                // The handler is given the dialog that the click opens; it records its type and
                // cancels it so PerformClick returns with no path chosen.
                using (UiThread.Answer(f => { dialog = f.GetType().Name; f.DialogResult = DialogResult.Cancel; return true; }))
                {
                    ((Button)Tab1(form, "btSetSavingFilePath")).PerformClick();
                }
                Assert.Equal("W_SelectSaveTo", dialog);

                ((Button)Tab1(form, "btPreview")).PerformClick();
                Assert.Equal("キャプチャープレビュー中", status.Text);
                CaptureWindowsControl2 tab = UiThread.Field<CaptureWindowsControl2[]>(form, "CControl")[0];
                // Previewing fills the tab's save manager with a new image but, as the next line
                // checks, writes no file.
                await UiThread.WaitFor(() => UiThread.Field<Lorrabex.WebCapt.WebImageSaveManager>(tab, "SMan").mGetIsNewPreviewImagePrepared(), "the preview");
                Assert.False(File.Exists(png));

                ((NumericUpDown)Tab1(form, "nudPageWidth")).Value = 320;
                ((NumericUpDown)Tab1(form, "nudPageHeight")).Value = 240;
                ((Button)Tab1(form, "btPageSetAgain")).PerformClick();
                ((Button)Tab1(form, "btStart")).PerformClick();
                Assert.Equal("キャプチャー作動中", status.Text);
                // The bytes are read into memory before decoding, so the file is not held open
                // while the program writes it again; waiting ends once the saved image has the
                // 320x240 page size set above.
                await UiThread.WaitFor(() => File.Exists(png) && Image.FromStream(new MemoryStream(File.ReadAllBytes(png))).Size == new Size(320, 240), "a 320x240 image");

                ((NumericUpDown)Tab1(form, "nudZoom")).Value = 50;
                ((CheckBox)Tab1(form, "cbAutoPageSize")).Checked = true;
                ((Button)Tab1(form, "btPageSetAgain")).PerformClick();
                // With auto page size the page takes the content's size, and at 50% zoom the
                // 1000x800 box gives 1000×0.5 = 500 by 800×0.5 = 400.
                await UiThread.WaitFor(() => Image.FromStream(new MemoryStream(File.ReadAllBytes(png))).Size == new Size(500, 400), "the auto-sized image at 50%");

                ((Button)Tab1(form, "btStop")).PerformClick();
                Assert.Equal("ページ操作可能（キャプチャー停止中）", status.Text);

                // The form grows 40 pixels wider and 30 lower, and each of the three controls must
                // still lie fully inside its parent's client area.
                form.Size = new Size(form.Width + 40, form.Height - 30);
                Control page = Tab1(form, "pbxPreview").Parent;
                foreach (string name in new[] { "pbxPreview", "lbCurrentUrl", "btSetUrlFromCurrentUrl" })
                    Assert.True(page.ClientRectangle.Contains(Tab1(form, name).Bounds), name + " " + Tab1(form, name).Bounds + " in " + page.ClientRectangle);

                Tab1(form, "tbUrl").Text = "";
                // The empty URL box is filled from the page now shown once the dialog raised by
                // the click is answered OK, so it must then hold the URL loaded earlier.
                using (UiThread.Answer(f => { f.DialogResult = DialogResult.OK; return true; }))
                {
                    ((Button)Tab1(form, "btSetUrlFromCurrentUrl")).PerformClick();
                }
                Assert.Equal(url, Tab1(form, "tbUrl").Text);

                ((Button)Tab1(form, "btUrlClose")).PerformClick();
                Assert.Equal("ページ未取得", status.Text);
            });
        }
    
        private static async Task<HttpStatusCode> GetWithDigest(string url, string user, string password)
        {
            // With Credentials set, HttpWebRequest answers the server's 401 challenge by itself,
            // so a digest exchange happens inside the one call.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Credentials = new NetworkCredential(user, password);
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)await request.GetResponseAsync())
                {
                    return response.StatusCode;
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // Error statuses such as 401 come as a WebException carrying the response, and its
                // code is given back instead; failures with no response still throw.
                return ((HttpWebResponse)ex.Response).StatusCode;
            }
        }

        [Fact]
        public async Task ImageServerServesTab1LocallyAndWantsDigestInNetworkMode()
        {
            int port = FreePort();
            string url = "http://127.0.0.1:" + port;
            SettingManager sm = new SettingManager();
            sm.mPrepare(SettingsPath, 5);
            sm.mGetSettingsHdr(0).mSetUrl(Page(""));
            sm.mGetSettingsHdr(0).mSetSendToServer(true);
            sm.mGetSettingsHdr(0).mSetCaptureState(true);
            sm.mGetSettingsHdr(0).mSetOptionParams(false, 0, 1, false, 0);
            MediaServerSettingParam server = sm.mGetCommonSettingsHdr().mGetServerSettingParam();
            // Local mode is given an empty address; only the port is used to reach it.
            server.mSetServerParams(MediaServerMode.LocalMode, "", port);
            sm.mGetCommonSettingsHdr().mSetServerSettingParam(server);

            await WithMainWindow(sm, async form =>
            {
                HttpClient client = new HttpClient();
                // Tab 1 is served at /capture1/file-data, and its body must begin with the five
                // ASCII bytes checked next.
                HttpResponseMessage res = await client.GetAsync(url + "/capture1/file-data");
                Assert.Equal(HttpStatusCode.OK, res.StatusCode);
                Assert.Equal("NADRI", Encoding.ASCII.GetString(await res.Content.ReadAsByteArrayAsync(), 0, 5));
                // A capture number beyond the window's tabs is answered with 404.
                Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(url + "/capture9/file-data")).StatusCode);

                string user = "", hash = "";
                // The add-user dialog is only filled in, never shown; mGetNewUser reads its boxes
                // and gives the user name and its hash for the server's user list.
                using (W_AddServerAuthUser add = new W_AddServerAuthUser())
                {
                    add.Controls.Find("tbUserName", true)[0].Text = "viewer";
                    add.Controls.Find("tbPassword", true)[0].Text = "secret";
                    add.mGetNewUser("HtmlCapt0134", ref user, ref hash);
                }
                server.mSetServerParams(MediaServerMode.NetworkMode, "127.0.0.1", port);
                server.mSetAuthParams(1, new[] { user }, new[] { hash });
                sm.mGetCommonSettingsHdr().mSetServerSettingParam(server);
                // The private _mSetupNewServer applies the changed server settings while the
                // window stays open.
                UiThread.Call(form, "_mSetupNewServer");

                // In network mode a request with no credentials, and one with the wrong password,
                // are both refused with 401; only the right password gets 200.
                Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync(url + "/capture1/file-data")).StatusCode);
                Assert.Equal(HttpStatusCode.Unauthorized, await GetWithDigest(url + "/capture1/file-data", "viewer", "wrong"));
                Assert.Equal(HttpStatusCode.OK, await GetWithDigest(url + "/capture1/file-data", "viewer", "secret"));
            });
        }

        [Fact]
        public async Task SettingsDialogRoundTripsRefusesBadPortsAndManagesUsers()
        {
            await UiThread.Run(async () =>
            {
                SettingManager sm = new SettingManager();
                sm.mPrepare(SettingsPath, 5);
                CommonSettingParam param = sm.mGetCommonSettingsHdr();
                param.mSetAutoStart(true, 10);
                param.mSetIsSucceededCaptureState(false);
                MediaServerSettingParam server = param.mGetServerSettingParam();
                server.mSetServerParams(MediaServerMode.NetworkMode, "127.0.0.1", 8081);
                // The dialog starts with two users, a and b, whose hashes are ha and hb.
                server.mSetAuthParams(2, new[] { "a", "b" }, new[] { "ha", "hb" });
                param.mSetServerSettingParam(server);

                using (W_Settings dialog = new W_Settings())
                {
                    dialog.mSetSettingParam(param, "HtmlCapt0134");
                    dialog.Show();
                    Control port = dialog.Controls.Find("tbServerPort", true)[0];
                    Button ok = (Button)dialog.Controls.Find("btOK", true)[0];
                    string message = null;
                    // A non-number, and 0 and 65536 just outside the TCP port range 1–65535, must
                    // each bring up the port message and leave DialogResult at None, so the dialog
                    // stays open.
                    foreach (string bad in new[] { "abc", "0", "65536" })
                    {
                        port.Text = bad;
                        using (UiThread.Answer(f => { message = UiThread.AllText(f); f.DialogResult = DialogResult.OK; return true; }))
                        {
                            ok.PerformClick();
                        }
                        Assert.Contains("サーバーのポート番号が不正です。", message);
                        Assert.Equal(DialogResult.None, dialog.DialogResult);
                        message = null;
                    }

                    bool refused = false, emptyTried = false;
                    TabControl tabs = (TabControl)dialog.Controls.Find("tabSettings", true)[0];
                    tabs.SelectedTab = (TabPage)dialog.Controls.Find("tabpServer", true)[0];
                    // The first time the add dialog arrives, a click on its OK button is queued
                    // with the name still empty; the refusal message that click raises comes to
                    // the non-add branch below, which records it. Until message is set the handler
                    // returns false and leaves the add dialog alone; after that it checks the
                    // dialog is still open with no result, fills in user c with password pc and
                    // queues the click that adds it.
                    using (UiThread.Answer(f =>
                    {
                        if (f is W_AddServerAuthUser)
                        {
                            // first an empty name (its message is answered below), then a real one
                            Button add = (Button)f.Controls.Find("btOk", true)[0];
                            if (!emptyTried)
                            {
                                emptyTried = true;
                                f.BeginInvoke(new Action(add.PerformClick));
                            }
                            if (message == null)
                            {
                                return false;
                            }
                            refused = f.Visible && f.DialogResult == DialogResult.None;
                            f.Controls.Find("tbUserName", true)[0].Text = "c";
                            f.Controls.Find("tbPassword", true)[0].Text = "pc";
                            f.BeginInvoke(new Action(add.PerformClick));
                            return true;
                        }
                        message = UiThread.AllText(f);
                        f.DialogResult = DialogResult.OK;
                        return true;
                    }))
                    {
                        ((Button)dialog.Controls.Find("btServerCredAdd", true)[0]).PerformClick();
                    }
                    Assert.True(refused, "an empty user name is refused and the dialog stays open");
                    ListBox users = (ListBox)dialog.Controls.Find("lbxServerUsers", true)[0];
                    // The list is a, b, c here: moving c up gives a, c, b; removing the first
                    // gives c, b; moving c down gives b, c, the names checked after reload, with
                    // hb staying paired with b.
                    users.SelectedIndex = 2;
                    ((Button)dialog.Controls.Find("btServerCredUp", true)[0]).PerformClick();
                    users.SelectedIndex = 0;
                    ((Button)dialog.Controls.Find("btServerCredRemove", true)[0]).PerformClick();
                    users.SelectedIndex = 0;
                    ((Button)dialog.Controls.Find("btServerCredDown", true)[0]).PerformClick();

                    port.Text = "8082";
                    ok.PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                    // The dialog's values are copied back into param, the object sm returned,
                    // which is what sm then saves.
                    dialog.mGetNewSettingParam(param);
                }
                Assert.Equal(0, sm.mCheckSettingUpdateAndSave());

                SettingManager back = new SettingManager();
                Assert.Equal(0, back.mPrepare(SettingsPath, 5));
                bool autoStart = false;
                int wait = 0;
                back.mGetCommonSettingsHdr().mGetAutoStart(ref autoStart, ref wait);
                Assert.True(autoStart);
                Assert.False(back.mGetCommonSettingsHdr().mGetIsSucceededCaptureState());
                MediaServerMode mode = MediaServerMode.Off;
                string address = "";
                int portNumber = 0, count = 0;
                string[] names = null, hashes = null;
                back.mGetCommonSettingsHdr().mGetServerSettingParam().mGetServerParams(ref mode, ref address, ref portNumber);
                back.mGetCommonSettingsHdr().mGetServerSettingParam().mGetAuthParams(ref count, ref names, ref hashes);
                Assert.Equal(MediaServerMode.NetworkMode, mode);
                Assert.Equal("127.0.0.1", address);
                Assert.Equal(8082, portNumber);
                Assert.Equal(new[] { "b", "c" }, names);
                Assert.Equal("hb", hashes[0]);
                // The new user's hash is made by the add dialog, so only its length of 32 is
                // checked.
                Assert.Equal(32, hashes[1].Length);
                await Task.CompletedTask;
            });
        }

        [Fact]
        public async Task HelpShowsTheVersionDialogAndReportsAManualItCannotOpen()
        {
            await UiThread.Run(async () =>
            {
                SettingManager sm = new SettingManager();
                sm.mPrepare(SettingsPath, 5);
                // The window is created but never shown, and the using block disposes it.
                using (W_HtmlCaptMain2 form = new W_HtmlCaptMain2(sm, UserData))
                {
                    string shown = null;
                    bool icon = false;
                    using (UiThread.Answer(f =>
                    {
                        shown = UiThread.AllText(f);
                        // The version dialog must hold exactly one PictureBox, and it must show an
                        // image.
                        icon = f.Controls.OfType<PictureBox>().Single().Image != null;
                        f.DialogResult = DialogResult.OK;
                        return true;
                    }))
                    {
                        // The private click handlers are called by name with a null sender, as
                        // their code is not reached through the menu here.
                        UiThread.Call(form, "MiVersionInfo_Click", null, EventArgs.Empty);
                    }
                    Assert.Contains("ウェブページキャプチャーツール for Nomoadカスタム版", shown);
                    Assert.Contains("バージョン 2.00.1", shown);
                    Assert.True(icon);

                    // Mono starts no viewer for a document (it answers "Access denied"), so the
                    // program's error message is what a user sees here.
                    Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "manual.pdf")));
                    string message = null;
                    using (UiThread.Answer(f => { message = UiThread.AllText(f); f.DialogResult = DialogResult.OK; return true; }))
                    {
                        UiThread.Call(form, "MiHelp_Click", null, EventArgs.Empty);
                    }
                    Assert.Contains("取扱説明書を開けませんでした。", message);
                }
                await Task.CompletedTask;
            });
        }
    }
}
