using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace HtmlImageOut.Tests
{
    /// <summary>
    /// One WinForms UI thread (on the X display) shared by the window tests, which run one at a time.
    /// </summary>
    public static class UiThread
    {
        private static readonly Control ctlMarshal = _mStart();

        private static Control _mStart()
        {
            Control ctl = null;
            ManualResetEventSlim mreReady = new ManualResetEventSlim();
            Thread th = new Thread(() =>
            {
                ctl = new Control();
                IntPtr h = ctl.Handle;
                mreReady.Set();
                Application.Run();
            }) { IsBackground = true, Name = "UI" };
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
            mreReady.Wait();
            return ctl;
        }

        /// <summary>
        /// Runs the work on the UI thread, its awaits continuing there
        /// </summary>
        public static Task<T> Run<T>(Func<Task<T>> work)
        {
            TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
            ctlMarshal.BeginInvoke(new Action(async () =>
            {
                try
                {
                    tcs.SetResult(await work());
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            }));
            return tcs.Task;
        }

        public static Task Run(Func<Task> work)
        {
            return Run(async () => { await work(); return 0; });
        }

        /// <summary>
        /// Awaits until the condition holds, failing after the timeout
        /// </summary>
        public static async Task WaitFor(Func<bool> condition, string what, int timeoutMs = 30000)
        {
            DateTime dtEnd = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                Assert.True(DateTime.Now < dtEnd, "timed out waiting for " + what);
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// A new empty folder in the temporary folder
        /// </summary>
        public static string NewTempFolder()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "htmlimageout_tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            return strDir;
        }
    }

    [CollectionDefinition("UI", DisableParallelization = true)]
    public class UiCollection
    {
    }
}
