using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// The program keeps units, language and OSImpl in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// What the program does before any of its code runs: the platform hooks and the English texts.
    /// </summary>
    public static class TestSetup
    {
        static TestSetup()
        {
            UiThread.Run(() => new System.Windows.Forms.Control().CreateControl()).Wait();
            wDeviceWin.OSInit.InitWindows();
            Model.LanguageData.LoadLanguageData("en");
        }

        public static void Init() { }

        /// <summary>
        /// The bench serves stubs/update.xml; a test that wants no update offer takes it away for a while.
        /// </summary>
        public static IDisposable WithoutUpdateOffer()
        {
            string file = Path.Combine(Environment.GetEnvironmentVariable("BENCH_DIR") ?? "/tmp/rms-bench", "www", "div", "me", "rmsconfig", "update.xml");
            if (!File.Exists(file))
                return new Restore(() => { });
            File.Move(file, file + ".off");
            return new Restore(() => File.Move(file + ".off", file));
        }

        class Restore : IDisposable
        {
            readonly Action _Undo;
            public Restore(Action undo) { _Undo = undo; }
            public void Dispose() { _Undo(); }
        }


        public static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rms-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    /// <summary>
    /// Mono's WinForms posts the quit message to the thread that set its X11 driver up, so that
    /// thread is one long-lived STA thread, and every start of the program runs on it.
    /// </summary>
    public static class UiThread
    {
        static readonly BlockingCollection<Action> _UiWork = new BlockingCollection<Action>();

        public static Task Run(Action action)
        {
            lock (_UiWork)
            {
                if (_UiThread == null)
                {
                    _UiThread = new Thread(() => { foreach (var work in _UiWork.GetConsumingEnumerable()) work(); }) { IsBackground = true };
                    _UiThread.SetApartmentState(ApartmentState.STA);
                    _UiThread.Start();
                }
            }
            var done = new TaskCompletionSource<bool>();
            _UiWork.Add(() =>
            {
                try { action(); done.SetResult(true); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task;
        }
        static Thread _UiThread;
    }
}
