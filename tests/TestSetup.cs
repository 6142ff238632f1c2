using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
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
            if (!UiThread.Run(() => { }).Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("the UI thread did not start");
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

        /// <summary>
        /// Calls handler on this UI thread's Idle passes until the returned handle is disposed. Mono
        /// raises Idle only after a message unless a timer runs, so one runs meanwhile.
        /// </summary>
        public static IDisposable WhileIdle(EventHandler handler)
        {
            var pulse = new System.Windows.Forms.Timer() { Interval = 100 };
            EventHandler idle = (s, e) => { handler(s, e); UiThread.Wake(); };
            pulse.Start();
            Application.Idle += idle;
            return new Restore(() => { Application.Idle -= idle; pulse.Dispose(); });
        }

        class Restore : IDisposable
        {
            readonly Action _Undo;
            public Restore(Action undo) { _Undo = undo; }
            public void Dispose() { _Undo(); }
        }


        /// <summary>
        /// A fresh, empty folder for the program's appsettings.cfg; returns the file's path.
        /// </summary>
        public static string NewSettingsFile()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewTempDir());
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Brasatra AG", "RMS-CONFIG", "appsettings.cfg");
        }

        /// <summary>
        /// Writes the program's settings file with the devices as its saved device list.
        /// </summary>
        public static void SaveDevice(string file, params Model.SaveDevice[] devices)
        {
            var settings = new Model.AppSettings();
            settings.SetDefaultLanguage();
            settings.DeviceList.AddRange(devices);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, wDevicePortable.PlattformImplementations.OSImpl.XMLSerialization.XMLSerialize(true, settings));
        }

        static Exception _StepFailure;

        /// <summary>
        /// Calls step on this UI thread every 100 ms, inside modal dialogs too, until it returns true.
        /// A step that throws or is not done within a minute closes the open dialogs, and
        /// ThrowStepFailure reports it.
        /// </summary>
        public static void Until(Func<bool> step)
        {
            int start = Environment.TickCount;
            var timer = new System.Windows.Forms.Timer() { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                try
                {
                    if (step())
                        return;
                    if (Environment.TickCount - start > 60000)
                        throw new TimeoutException("a UI step was not done within a minute");
                    timer.Start();
                }
                catch (Exception ex)
                {
                    _StepFailure = ex;
                    foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        f.Close();
                }
                UiThread.Wake();
            };
            timer.Start();
        }

        /// <summary>
        /// Pumps this UI thread's messages until done holds; fails after a minute.
        /// </summary>
        public static void Wait(Func<bool> done)
        {
            int start = Environment.TickCount;
            while (!done())
            {
                Assert.True(Environment.TickCount - start < 60000, "not done within a minute");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void ClickMenu(Form form, string menuItem)
        {
            Items(form.Controls.OfType<MenuStrip>().Single().Items).Single(i => i.Name == menuItem).PerformClick();
        }

        static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items)
        {
            return items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripMenuItem m ? Items(m.DropDownItems) : new ToolStripItem[0]));
        }

        /// <summary>
        /// Closes an open message box and returns its text; null when there is none.
        /// </summary>
        public static string CloseMessageBox()
        {
            var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            box?.Close();
            return (string)box?.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
        }

        /// <summary>
        /// The main window stays subscribed to the static language event after it is gone, which one
        /// program run per process never notices; the next run in this process must not call it.
        /// </summary>
        public static void ForgetClosedWindows()
        {
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            typeof(Model.LanguageData).GetField("LanguageChanged", flags).SetValue(null, null);
            typeof(Model.ValueFormatConvert).GetField("UnitFormatChanged", flags).SetValue(null, null);
        }

        public static void ThrowStepFailure()
        {
            Exception f = _StepFailure;
            _StepFailure = null;
            if (f != null)
                throw new Exception("in a UI step", f);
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
                try
                {
                    if (_Poster == null)
                    {
                        _Poster = new Control();
                        _ = _Poster.Handle;
                    }
                    action();
                    done.SetResult(true);
                }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task;
        }
        static Thread _UiThread;
        static Control _Poster;

        static readonly System.Reflection.MethodInfo _PostMessage = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI")
            .GetMethod("PostMessage", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic, null,
                new[] { typeof(IntPtr), typeof(Control).Assembly.GetType("System.Windows.Forms.Msg"), typeof(IntPtr), typeof(IntPtr) }, null);

        /// <summary>
        /// Posts an empty message to the UI thread. Mono's modal loop sees that its dialog closed only
        /// when its next message comes; a close from a timer or Idle handler brings none itself.
        /// </summary>
        public static void Wake()
        {
            _PostMessage.Invoke(null, new object[] { _Poster.Handle, Enum.ToObject(_PostMessage.GetParameters()[1].ParameterType, 0), IntPtr.Zero, IntPtr.Zero });
        }
    }
}
