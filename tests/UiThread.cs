using System;
using System.Threading;
using System.Windows.Forms;

namespace ECG.Tests
{
    /// <summary>
    /// One long-lived UI thread for every test that opens a form: under Mono, completions of
    /// background operations go to the first thread that used WinForms, so this thread starts
    /// when the test assembly loads, before any test touches WinForms.
    /// </summary>
    static class UiThread
    {
        static Control invoker;
        static readonly object sync = new object();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Start() => Invoke(() => { });

        public static void Invoke(Action a)
        {
            lock (sync)
            {
                if (invoker == null)
                {
                    ManualResetEvent ready = new ManualResetEvent(false);
                    Thread t = new Thread(() =>
                    {
                        invoker = new Control();
                        invoker.CreateControl();
                        ready.Set();
                        Application.Run();
                    }) { IsBackground = true };
                    t.SetApartmentState(ApartmentState.STA);
                    t.Start();
                    ready.WaitOne();
                }
            }
            Exception err = null;
            invoker.Invoke((MethodInvoker)(() => { try { a(); } catch (Exception ex) { err = ex; } }));
            if (err != null) throw new Exception(err.Message, err);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    sealed class ModuleInitializerAttribute : Attribute { }
}
