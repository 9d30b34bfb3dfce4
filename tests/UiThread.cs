using System;
using System.IO;
using System.Linq;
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
        /// Hands each modal dialog that opens from now on to answer (on the UI thread) until it returns true
        /// </summary>
        public static System.Windows.Forms.Timer Answer(Func<Form, bool> answer)
        {
            System.Collections.Generic.HashSet<Form> seen = new System.Collections.Generic.HashSet<Form>(Application.OpenForms.Cast<Form>());
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // marked before answering, so a dialog that answer opens is answered in a nested tick
                    if (f.Visible && seen.Add(f) && !answer(f))
                    {
                        seen.Remove(f);
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Every text a form shows: its title, its controls' texts and its own string fields (a
        /// message box draws its message itself)
        /// </summary>
        public static string AllText(Form form)
        {
            System.Collections.Generic.IEnumerable<string> texts = form.Controls.Cast<Control>().Select(c => c.Text)
                .Concat(form.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(form)));
            return form.Text + " " + string.Join(" ", texts);
        }

        /// <summary>
        /// A private field of an object
        /// </summary>
        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
        }

        /// <summary>
        /// Calls a private method of an object
        /// </summary>
        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(target, args);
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
